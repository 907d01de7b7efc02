using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Welretix.ElementData;
using Welretix.UI;
using Xunit;
using Path = System.IO.Path;

namespace Welretix.Tests
{
    // The jobs that reach the native libraries (stubs/native, on LD_LIBRARY_PATH), done in the
    // program's own main form: its ribbon buttons and mouse on the pages viewer, and the dialogs the
    // libraries show (other processes) driven with xdotool as a user would, the pointer over them.
    public class NativeJobTests : IDisposable
    {
        private readonly TestDrawing _drawing = new TestDrawing();

        public void Dispose()
        {
            _drawing.Dispose();
        }

        // The annotation editor's OK button.
        private const string AnnotationOK = "sleep 0.3 && xdotool mousemove --window $W 398 297 click 1";

        [Fact]
        public void AddAnAnnotationEditItAndDeleteItByEmptyingItsText()
        {
            _drawing.Open(_drawing.MakePdf("plan.pdf"));
            _drawing.Press("buttonAnnotationTool");
            TestDrawing.AtDialog("Annotation", "xdotool type --delay 60 Hello && " + AnnotationOK,
                () => _drawing.ClickClient(_drawing.ClientOf(100, 100), _drawing.ClientOf(300, 160)));
            AnnotationTool note = _drawing.Controller.Tools.Tools.OfType<AnnotationTool>().Single();
            Assert.Equal("Hello", note.Measurement.AnnotationText);
            Assert.Contains("Hello", note.Measurement.Material);
            Assert.Equal(Color.Black.ToArgb(), note.Colour.Value.ToArgb());   // the text's colour in the editor

            // Edit Text in the note's context menu: the editor starts from the note's own text.
            _drawing.Controller.ActiveTool = note;
            MethodInfo menu = typeof(MainForm).GetMethod("GenerateContextMenu", BindingFlags.Instance | BindingFlags.NonPublic);
            Action edit = () =>
            {
                menu.Invoke(_drawing.Form, new object[] { new Point(300, 300) });
                _drawing.Get<ContextMenuStrip>("_contextMenu").Items.Cast<ToolStripItem>().Single(i => i.Text == "Edit Text").PerformClick();
            };
            TestDrawing.AtDialog("Annotation", "xdotool key End type --delay 60 ' there' && " + AnnotationOK, edit);
            Assert.Equal("Hello there", note.Measurement.AnnotationText);

            TestDrawing.AtDialog("Annotation", "xdotool key ctrl+a BackSpace && " + AnnotationOK, edit);
            Assert.Empty(_drawing.Controller.Tools.Tools.OfType<AnnotationTool>());
        }

        [Fact]
        public void TurnANoteFromItsContextMenuAndKeepItsAngleOnSave()
        {
            string path = _drawing.MakePdf("plan.pdf");
            _drawing.Open(path);
            _drawing.Press("buttonAnnotationTool");
            TestDrawing.AtDialog("Annotation", "xdotool type --delay 60 Hello && " + AnnotationOK,
                () => _drawing.ClickClient(_drawing.ClientOf(100, 100), _drawing.ClientOf(300, 160)));
            _drawing.Press("buttonSelectTool");
            _drawing.Press("buttonSave");

            // The note fits its text (from 100, 100 to about 137, 113). A quarter turn about its first
            // corner: it then lies left of that corner, downwards.
            _drawing.ContextMenu(110, 106, "Rotate Right");
            Assert.Equal(90, _drawing.Controller.Tools.Tools.OfType<AnnotationTool>().Single().Measurement.RotationAngle);
            Assert.True(_drawing.Controller.IsDirty);
            _drawing.ContextMenu(95, 120, "Rotate Right");
            _drawing.Press("buttonSave");

            _drawing.Open(path);
            Assert.Equal(180, _drawing.Controller.Tools.Tools.OfType<AnnotationTool>().Single().Measurement.RotationAngle);
        }

        [Fact]
        public void ANoteOnATurnedPageIsSizedToItsText()
        {
            _drawing.Open(_drawing.MakePdf("plan.pdf"));
            // A quarter turn, then a half turn: the note's text turns with the page, and its box lies
            // along it as on a page not turned (from its first corner, about 37 points along, 13 across).
            foreach (PointF at in new[] { new PointF(300, 300), new PointF(500, 400) })
            {
                _drawing.Press("buttonRotateClockwise");
                _drawing.Press("buttonAnnotationTool");
                PointF from = _drawing.ClientOf(at.X, at.Y);
                TestDrawing.AtDialog("Annotation", "xdotool type --delay 60 Hello && " + AnnotationOK,
                    () => _drawing.ClickClient(from, new PointF(from.X + 100, from.Y + 40)));
                Annotation note = _drawing.Controller.Tools.Tools.OfType<AnnotationTool>().Last().Measurement;
                Assert.InRange(note.EndPagePoint.PageX - note.StartPagePoint.PageX, 30, 45);
                Assert.InRange(note.EndPagePoint.PageY - note.StartPagePoint.PageY, 8, 20);
            }
        }

        [Fact]
        public void CategoriesLoadOnOpenFilterTheMeasurementsAndAreEdited()
        {
            string lists = Environment.GetEnvironmentVariable("WELRETIX_CATEGORY_DIR");
            Directory.CreateDirectory(lists);
            File.WriteAllText(Path.Combine(lists, "Finishes.txt"), "Walls\nDoors\n");
            File.WriteAllText(Path.Combine(lists, "last-list"), "Finishes");
            _drawing.Open(_drawing.MakePdf("plan.pdf"), eOperationMode.ElementMeasuring);
            ucCategoryList list = _drawing.Get<ucCategoryList>("ucCategoryList1");
            Assert.Equal("Finishes", _drawing.Controller.DocumentCategoryID);
            Assert.Equal(new[] { "(Unassigned)", "Doors", "Walls" }, list.Items.Cast<Category>().Select(c => c.Description));

            _drawing.Press("buttonItemCount");
            _drawing.Click(100, 100);
            _drawing.Click(120, 100);
            _drawing.Press("buttonSelectTool");
            IMeasurementTool count = _drawing.Controller.Tools.Tools.Single();
            count.IMeasurement.Category = "Walls";
            list.SetItemChecked(2, false);
            Assert.True(count.Hidden);
            list.SetItemChecked(2, true);
            Assert.False(count.Hidden);

            // Edit category list: a category added on a new line.
            TestDrawing.AtDialog("Category list", "xdotool mousemove --window $W 200 150 click 1 key ctrl+End Return type Windows"
                + " && sleep 0.3 && xdotool mousemove --window $W 278 357 click 1", () => _drawing.Press("buttonItemEditCategory"));
            Assert.Equal(new[] { "(Unassigned)", "Doors", "Walls", "Windows" }, list.Items.Cast<Category>().Select(c => c.Description));
            Assert.Equal("Walls\nDoors\nWindows\n", File.ReadAllText(Path.Combine(lists, "Finishes.txt")));
        }

        [Fact]
        public void AReportedErrorIsShownToTheUser()
        {
            _drawing.Open(_drawing.MakePdf("plan.pdf"));
            // The list exported into a folder that does not exist: the report's message shows, OK.
            string csv = Path.Combine(_drawing.Folder, "gone", "list.csv");
            TestDrawing.AtDialog("Error report", "xdotool key Return",
                () => TestDrawing.Answer(f => f.Text == "Save As", () => _drawing.Press("buttonItemExportAll"), TestDrawing.SaveAs(csv)));
            Assert.Contains("whilst exporting the measurements", File.ReadAllText(Path.Combine(_drawing.Folder, "error-reports.log")));
        }

        [Fact]
        public void CalibrationLengthIsTypedKeyByKey()
        {
            _drawing.Open(_drawing.MakePdf("plan.pdf"));
            _drawing.SetUnits(LengthUnits.Metres);
            _drawing.Press("buttonCalibrationTool");
            _drawing.Click(100, 100);
            // The box starts selected: a letter is refused, the first digit replaces the text; with
            // all the decimals typed (2 in metres) Home still takes the caret to the start.
            TestDrawing.AtDialog("Calibration", "xdotool type --delay 100 x3.50 && xdotool key --delay 100 Home Delete"
                + " && xdotool type 2 && sleep 0.3 && xdotool key Return", () => _drawing.Click(172, 100));
            // 72 points (1 inch) are 2.5 m
            Assert.InRange(_drawing.Form.MainFormData.TallPdfView.ScaleSettings(0).PageScale.Value, 2500 / 25.4 * 0.99, 2500 / 25.4 * 1.01);
        }

        [Fact]
        public void DalvolioGetsLengthsInMillimetresAndCounts()
        {
            using (Process dalvolio = TestDrawing.StartDalvolio(2))
            {
                _drawing.Open(_drawing.MakePdf("plan.pdf"), eOperationMode.DALVOLIO);
                _drawing.SetPageScale(100);
                _drawing.SetUnits(LengthUnits.Millimetres);
                _drawing.Press("buttonPathTool");
                _drawing.Click(100, 100);
                _drawing.Click(244, 100);
                _drawing.Press("buttonSelectTool");
                _drawing.Click(170, 100);
                _drawing.Press("buttonItemDalvolio");
                _drawing.Press("buttonItemCount");
                _drawing.Click(100, 300);
                _drawing.Click(120, 300);
                _drawing.Click(140, 300);
                _drawing.Press("buttonSelectTool");
                _drawing.Click(120, 300);
                _drawing.Press("buttonItemDalvolio");

                Assert.True(dalvolio.WaitForExit(10000));
                // 144 points at 1:100 are 5080 mm, to a pixel's width
                string[] length = dalvolio.StandardOutput.ReadLine().Split(' ');
                Assert.Equal(new[] { "length", "unit", "1" }, new[] { length[0], length[2], length[3] });
                Assert.InRange(int.Parse(length[1]), 5050, 5110);
                Assert.Equal("count 3 unit 1", dalvolio.StandardOutput.ReadLine());
            }
        }
    }
}
