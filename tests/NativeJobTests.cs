using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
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
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "welretix-native-" + Guid.NewGuid().ToString("N"));
        private readonly string[] _settings = { "XDG_CONFIG_HOME", "WELRETIX_HOME", "WELRETIX_CATEGORY_DIR", "WELRETIX_SERVER_DIR", "WELRETIX_DOWNLOAD_DIR" };
        private readonly string[] _old;
        private readonly LengthUnits[] _available = LengthUnits.AvailableUnits;
        private MainForm _form;

        public NativeJobTests()
        {
            _old = _settings.Select(Environment.GetEnvironmentVariable).ToArray();
            foreach (string name in _settings)
                Environment.SetEnvironmentVariable(name, Path.Combine(_folder, name));
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            if (_form != null)
                _form.Dispose();
            for (int i = 0; i < _settings.Length; i++)
                Environment.SetEnvironmentVariable(_settings[i], _old[i]);
            LengthUnits.AvailableUnits = _available;
            Directory.Delete(_folder, true);
        }

        private string Pdf(string folder, string name)
        {
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, name);
            using (PdfDocument document = new PdfDocument())
            {
                PdfPage page = document.AddPage();
                page.Width = XUnit.FromPoint(842);
                page.Height = XUnit.FromPoint(595);
                using (XGraphics g = XGraphics.FromPdfPage(page))
                    g.DrawRectangle(XPens.Black, 20, 20, 802, 555);
                document.Save(path);
            }
            return path;
        }

        // The program started with its settings (as Program starts it) in the given mode, a drawing open.
        private MainForm Open(string path, eOperationMode mode = eOperationMode.STANDARD)
        {
            _form = Program.Start(new string[0]);
            if (mode != eOperationMode.STANDARD)
            {
                _form.Dispose();
                _form = new MainForm(mode);
            }
            _form.Size = new Size(1200, 850);
            _form.Show();
            Application.DoEvents();
            if (path != null)
                _form.OpenFile(path);
            Application.DoEvents();
            return _form;
        }

        private T Get<T>(string name)
        {
            return (T)typeof(MainForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(_form);
        }

        private void Press(string button)
        {
            Get<BaseItem>(button).PerformClick();
            Application.DoEvents();
        }

        private Controller Controller { get { return _form.MainFormData.Controller; } }

        // Mouse on the pages viewer at page points: a click, or a drag to a second point.
        private void Mouse(double x, double y, double? toX = null, double? toY = null)
        {
            Control viewer = Get<Control>("pagesViewer");
            PointF at = _form.MainFormData.TallPdfView.Page2Client(new PagePoint(0, x, y));
            PointF to = toX == null ? at : _form.MainFormData.TallPdfView.Page2Client(new PagePoint(0, toX.Value, toY.Value));
            Action<string, MouseButtons, PointF> raise = (what, button, p) =>
            {
                typeof(Control).GetMethod("On" + what, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(viewer,
                    new object[] { new MouseEventArgs(button, what == "MouseMove" ? 0 : 1, (int)Math.Round(p.X), (int)Math.Round(p.Y), 0) });
                Application.DoEvents();
            };
            raise("MouseMove", MouseButtons.None, at);
            raise("MouseDown", MouseButtons.Left, at);
            raise("MouseMove", MouseButtons.Left, to);
            raise("MouseUp", MouseButtons.Left, to);
        }

        private void Select(string combo, object item)
        {
            Get<ComboBoxItem>(combo).SelectedItem = item;
            Application.DoEvents();
        }

        // The user at the dialog titled `title` (another process, or a modal form of the program):
        // xdotool waits for it and puts the pointer over it, then the shell commands run ($W the
        // dialog), while `action` (which opens it and waits for it) runs here.
        private static void AtDialog(string title, string commands, Action action)
        {
            string find = "xdotool search --onlyvisible --name '^" + title + "$' 2>/dev/null";
            // A dialog left open (the user's steps failed) is closed, so the test fails and does not hang.
            string script = "for i in $(seq 150); do W=$(" + find + " | head -1); test ${#W} -gt 0 && break; sleep 0.2; done;"
                + " test ${#W} -gt 0 && sleep 0.5 && xdotool mousemove --window $W 20 60 && sleep 0.3 && " + commands
                + "; S=$?; for i in $(seq 50); do " + find + " >/dev/null || exit $S; sleep 0.2; done;"
                + " pkill -f WelretixDialogs.exe; exit 1";
            Process user = Process.Start(new ProcessStartInfo("sh", "-c \"" + script + "\"") { UseShellExecute = false });
            action();
            bool ended = user.WaitForExit(20000);
            if (!ended)
                user.Kill();
            Assert.True(ended && user.ExitCode == 0, "the user at " + title);
        }

        // The annotation editor's OK button.
        private const string AnnotationOK = "sleep 0.3 && xdotool mousemove --window $W 398 297 click 1";

        [Fact]
        public void AddAnAnnotationEditItAndDeleteItByEmptyingItsText()
        {
            Open(Pdf(_folder, "plan.pdf"));
            Press("buttonAnnotationTool");
            AtDialog("Annotation", "xdotool type --delay 60 Hello && " + AnnotationOK, () => Mouse(100, 100, 300, 160));
            AnnotationTool note = Controller.Tools.Tools.OfType<AnnotationTool>().Single();
            Assert.Equal("Hello", note.Measurement.AnnotationText);
            Assert.Contains("Hello", note.Measurement.Material);

            // Edit Text in the note's context menu: the editor starts from the note's own text.
            Controller.ActiveTool = note;
            MethodInfo menu = typeof(MainForm).GetMethod("GenerateContextMenu", BindingFlags.Instance | BindingFlags.NonPublic);
            Action edit = () =>
            {
                menu.Invoke(_form, new object[] { new Point(300, 300) });
                Get<ContextMenuStrip>("_contextMenu").Items.Cast<ToolStripItem>().Single(i => i.Text == "Edit Text").PerformClick();
            };
            AtDialog("Annotation", "xdotool key End type --delay 60 ' there' && " + AnnotationOK, edit);
            Assert.Equal("Hello there", note.Measurement.AnnotationText);

            AtDialog("Annotation", "xdotool key ctrl+a BackSpace && " + AnnotationOK, edit);
            Assert.Empty(Controller.Tools.Tools.OfType<AnnotationTool>());
        }

        [Fact]
        public void CategoriesLoadOnOpenFilterTheMeasurementsAndAreEdited()
        {
            string lists = Environment.GetEnvironmentVariable("WELRETIX_CATEGORY_DIR");
            Directory.CreateDirectory(lists);
            File.WriteAllText(Path.Combine(lists, "Finishes.txt"), "Walls\nDoors\n");
            File.WriteAllText(Path.Combine(lists, "last-list"), "Finishes");
            Open(Pdf(_folder, "plan.pdf"), eOperationMode.ElementMeasuring);
            ucCategoryList list = Get<ucCategoryList>("ucCategoryList1");
            Assert.Equal("Finishes", Controller.DocumentCategoryID);
            Assert.Equal(new[] { "(Unassigned)", "Doors", "Walls" }, list.Items.Cast<Category>().Select(c => c.Description));

            Press("buttonItemCount");
            Mouse(100, 100);
            Mouse(120, 100);
            Press("buttonSelectTool");
            IMeasurementTool count = Controller.Tools.Tools.Single();
            count.IMeasurement.Category = "Walls";
            list.SetItemChecked(2, false);
            Assert.True(count.Hidden);
            list.SetItemChecked(2, true);
            Assert.False(count.Hidden);

            // Edit category list: a category added on a new line.
            AtDialog("Category list", "xdotool mousemove --window $W 200 150 click 1 key ctrl+End Return type Windows"
                + " && sleep 0.3 && xdotool mousemove --window $W 278 357 click 1", () => Press("buttonItemEditCategory"));
            Assert.Equal(new[] { "(Unassigned)", "Doors", "Walls", "Windows" }, list.Items.Cast<Category>().Select(c => c.Description));
            Assert.Equal("Walls\nDoors\nWindows\n", File.ReadAllText(Path.Combine(lists, "Finishes.txt")));
        }

        [Fact]
        public void CalibrationLengthIsTypedKeyByKey()
        {
            Open(Pdf(_folder, "plan.pdf"));
            Select("comboBoxUnits", LengthUnits.Metres);
            Press("buttonCalibrationTool");
            Mouse(100, 100);
            // The box starts selected: a letter is refused, the first digit replaces the text.
            AtDialog("Calibration", "xdotool type --delay 100 x2.5"
                + " && sleep 0.3 && xdotool key Return", () => Mouse(172, 100));
            // 72 points (1 inch) are 2.5 m
            Assert.InRange(_form.MainFormData.TallPdfView.ScaleSettings(0).PageScale.Value, 2500 / 25.4 * 0.99, 2500 / 25.4 * 1.01);
        }

        [Fact]
        public void DalvolioGetsLengthsInMillimetresAndCounts()
        {
            string receiver = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(NativeJobTests).Assembly.Location),
                "../../../../stubs/DalvolioReceiver/dalvolio-receiver"));
            using (Process dalvolio = Process.Start(new ProcessStartInfo(receiver, "-n 2") { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                Assert.Equal("ready", dalvolio.StandardOutput.ReadLine());
                Open(Pdf(_folder, "plan.pdf"), eOperationMode.DALVOLIO);
                ComboBoxItem scales = Get<ComboBoxItem>("comboBoxPageScale");
                Select("comboBoxPageScale", scales.Items.Cast<object>().First(i => i.ToString() == "1:100"));
                Select("comboBoxUnits", LengthUnits.Millimetres);
                Press("buttonPathTool");
                Mouse(100, 100);
                Mouse(244, 100);
                Press("buttonSelectTool");
                Mouse(170, 100);
                Press("buttonItemDalvolio");
                Press("buttonItemCount");
                Mouse(100, 300);
                Mouse(120, 300);
                Mouse(140, 300);
                Press("buttonSelectTool");
                Mouse(120, 300);
                Press("buttonItemDalvolio");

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
