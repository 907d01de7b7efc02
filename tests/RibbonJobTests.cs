using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Advanced;
using Welretix.ElementData;
using Welretix.ElementData.Interfaces;
using Welretix.UI;
using Xunit;
using Path = System.IO.Path;
using Timer = System.Windows.Forms.Timer;

namespace Welretix.Tests
{
    // The ribbon's controls doing their jobs through the main form's own handlers, on a drawing
    // opened as the program opens it: a PDF (made with PDFsharp) of A4 landscape pages, each with a
    // horizontal and a vertical line through the middle of the page (y 297.5 and x 421).
    public class RibbonJobTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "welretix-ribbon-" + Guid.NewGuid().ToString("N"));
        private readonly Dictionary<string, string> _oldEnvironment = new Dictionary<string, string>();
        private readonly LengthUnits[] _available = LengthUnits.AvailableUnits;
        private readonly Dictionary<LengthUnits, int> _precision = LengthUnits.ImperialUnits.Concat(LengthUnits.MetricUnits).ToDictionary(u => u, u => u.Precision);
        private MainForm _form;

        public RibbonJobTests()
        {
            Directory.CreateDirectory(_folder);
            SetEnvironment("XDG_CONFIG_HOME", _folder);
            SetEnvironment("WELRETIX_HOME", _folder);
        }

        public void Dispose()
        {
            if (_form != null)
                _form.Dispose();
            foreach (KeyValuePair<string, string> old in _oldEnvironment)
                Environment.SetEnvironmentVariable(old.Key, old.Value);
            LengthUnits.AvailableUnits = _available;
            LengthUnits.Feet.FractionalDisplay = LengthUnits.Inches.FractionalDisplay = false;
            foreach (KeyValuePair<LengthUnits, int> precision in _precision)
                precision.Key.Precision = precision.Value;
            Directory.Delete(_folder, true);
        }

        private void SetEnvironment(string name, string value)
        {
            if (!_oldEnvironment.ContainsKey(name))
                _oldEnvironment[name] = Environment.GetEnvironmentVariable(name);
            Environment.SetEnvironmentVariable(name, value);
        }

        #region The user's hands

        private string MakePdf(string name, int pages = 1, string text = null)
        {
            string path = Path.Combine(_folder, name);
            using (PdfDocument document = new PdfDocument())
            {
                for (int i = 0; i < pages; i++)
                {
                    PdfPage page = document.AddPage();
                    page.Width = XUnit.FromPoint(842);
                    page.Height = XUnit.FromPoint(595);
                    using (XGraphics g = XGraphics.FromPdfPage(page))
                    {
                        g.DrawLine(XPens.Black, 50, 297.5, 792, 297.5);
                        g.DrawLine(XPens.Black, 421, 50, 421, 545);
                    }
                    if (text != null)
                    {
                        // In Helvetica, a standard font (PDFsharp's XFont needs font files).
                        PdfDictionary font = new PdfDictionary(document);
                        font.Elements["/Type"] = new PdfName("/Font");
                        font.Elements["/Subtype"] = new PdfName("/Type1");
                        font.Elements["/BaseFont"] = new PdfName("/Helvetica");
                        document.Internals.AddObject(font);
                        PdfDictionary fonts = new PdfDictionary(document);
                        fonts.Elements["/FS"] = font.Reference;
                        page.Resources.Elements["/Font"] = fonts;
                        page.Contents.AppendContent().CreateStream(System.Text.Encoding.ASCII.GetBytes("BT /FS 12 Tf 60 30 Td (" + text + ") Tj ET"));
                    }
                }
                document.Save(path);
            }
            return path;
        }

        private MainForm Open(string path, eOperationMode mode = eOperationMode.STANDARD)
        {
            if (mode == eOperationMode.STANDARD)
                _form = Program.Start(new string[0]);
            else
            {
                Program.Start(new string[0]).Dispose();   // the settings of this test's folder
                LengthUnits.InitialiseUnitList(mode);
                _form = new MainForm(mode);
            }
            _form.Size = new Size(1200, 850);
            _form.Show();
            Application.DoEvents();
            _form.OpenFile(path);
            Application.DoEvents();
            return _form;
        }

        private T Get<T>(string name)
        {
            return (T)typeof(MainForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(_form);
        }

        private void Press(string item)
        {
            Get<BaseItem>(item).PerformClick();
            Application.DoEvents();
        }

        private Controller Controller
        {
            get { return _form.MainFormData.Controller; }
        }

        private static void Raise(Control control, string what, EventArgs e)
        {
            typeof(Control).GetMethod("On" + what, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { e });
            Application.DoEvents();
        }

        private void Mouse(string what, PointF at, MouseButtons button)
        {
            Raise(Get<Control>("pagesViewer"), what, new MouseEventArgs(button, what == "MouseMove" ? 0 : 1, (int)Math.Round(at.X), (int)Math.Round(at.Y), 0));
        }

        private PointF ClientOf(double x, double y, int page = 0)
        {
            return _form.MainFormData.TallPdfView.Page2Client(new PagePoint(page, x, y));
        }

        // A left click at a page point, or a drag from it to another.
        private void Click(double x, double y, double? toX = null, double? toY = null)
        {
            PointF at = ClientOf(x, y);
            Mouse("MouseMove", at, MouseButtons.None);
            Mouse("MouseDown", at, MouseButtons.Left);
            if (toX.HasValue)
            {
                at = ClientOf(toX.Value, toY.Value);
                Mouse("MouseMove", at, MouseButtons.Left);
            }
            Mouse("MouseUp", at, MouseButtons.Left);
        }

        private void SetPageScale(double ratio)
        {
            ComboBoxItem combo = Get<ComboBoxItem>("comboBoxPageScale");
            combo.SelectedItem = combo.Items.Cast<object>().First(i => i.ToString() == "1:" + ratio);
            Application.DoEvents();
        }

        private void Select(string unitName)
        {
            ComboBoxItem combo = Get<ComboBoxItem>("comboBoxUnits");
            combo.SelectedItem = combo.Items.Cast<LengthUnits>().First(u => u.Name == unitName);
            Application.DoEvents();
        }

        // A path of the given page points, finished by going back to the select tool.
        private PathTool DrawPath(params double[] xy)
        {
            Press("buttonPathTool");
            for (int i = 0; i < xy.Length; i += 2)
                Click(xy[i], xy[i + 1]);
            Press("buttonSelectTool");
            return Controller.Tools.Tools.OfType<PathTool>().Last();
        }

        private List<PathTool> Paths()
        {
            return Controller.Tools.Tools.OfType<PathTool>().Where(t => !(t is CalibrationTool)).ToList();
        }

        private SummaryView List
        {
            get { return Get<ucDimensionsView>("summaryView").SummaryView; }
        }

        private List<string> Values()
        {
            return List.Items.Cast<ListViewItem>().Select(i => i.SubItems[2].Text).ToList();
        }

        private static IEnumerable<Control> All(Control control)
        {
            foreach (Control child in control.Controls)
            {
                yield return child;
                foreach (Control grandChild in All(child))
                    yield return grandChild;
            }
        }

        private static void PressButton(Control dialog, string text)
        {
            All(dialog).OfType<Button>().First(b => b.Text.Replace("&", "") == text).PerformClick();
        }

        // Runs the action; the first modal form it opens for which `which` holds is answered.
        private static void Answer(Func<Form, bool> which, Action<Form> answer, Action action)
        {
            bool answered = false;
            using (Timer timer = new Timer { Interval = 50 })
            {
                timer.Tick += delegate
                {
                    Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f.Visible && which(f));
                    if (dialog == null)
                        return;
                    timer.Stop();
                    answered = true;
                    answer(dialog);
                };
                timer.Start();
                action();
            }
            Assert.True(answered, "no dialog was shown");
        }

        // The file dialog's answer: the path typed as the file name, then Save.
        private static Action<Form> SaveAs(string path)
        {
            return dialog =>
            {
                All(dialog).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                PressButton(dialog, "Save");
            };
        }

        private string ExportTo(string item)
        {
            string csv = Path.Combine(_folder, item + ".csv");
            Answer(f => f.Text == "Save As", SaveAs(csv), () => Press(item));
            return File.ReadAllText(csv);
        }

        // xdotool, for the windows of other programs (the native stand-ins' dialogs).
        private static string XDo(string arguments)
        {
            ProcessStartInfo start = new ProcessStartInfo("xdotool", arguments) { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process process = Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output.Trim();
            }
        }

        // Waits for the window titled `title` and then does what the user does in it (xdotool commands,
        // "{0}" being the window), from another thread while the program waits for it.
        private static Thread UserAt(string title, params string[] steps)
        {
            Thread thread = new Thread(() =>
            {
                string window = string.Empty;
                for (int i = 0; i < 300 && window.Length == 0; i++)
                {
                    Thread.Sleep(100);
                    window = XDo("search --name \"^" + title + "$\"").Split('\n')[0];
                }
                Thread.Sleep(1000);
                foreach (string step in steps)
                {
                    XDo(string.Format(step, window));
                    Thread.Sleep(300);
                }
            });
            thread.IsBackground = true;
            thread.Start();
            return thread;
        }

        #endregion

        #region Tools and editing

        [Fact]
        public void CountToolCountsTheClicks()
        {
            Open(MakePdf("plan.pdf"));
            Press("buttonItemCount");
            Assert.True(Get<ButtonItem>("buttonItemCount").Checked);
            Click(100, 100);
            Click(150, 100);
            Click(200, 100);
            Press("buttonSelectTool");

            CountTool count = Controller.Tools.Tools.OfType<CountTool>().Single();
            Assert.Equal(3, count.Measurement.Points.Count);
            Assert.Equal(new[] { "3" }, Values());
        }

        [Fact]
        public void ZoomAreaFillsTheViewWithTheDraggedRectangle()
        {
            Open(MakePdf("plan.pdf"));
            QSPagesViewer viewer = Get<QSPagesViewer>("pagesViewer");
            double before = viewer.ZoomFactor;

            Press("buttonZoomArea");
            Assert.True(Get<ButtonItem>("buttonZoomArea").Checked);
            PointF from = ClientOf(300, 200), to = ClientOf(420, 260);
            Click(300, 200, 420, 260);

            double expected = before * Math.Min(viewer.ClientSize.Width / Math.Abs(to.X - from.X), viewer.ClientSize.Height / Math.Abs(to.Y - from.Y));
            Assert.InRange(viewer.ZoomFactor, expected * 0.97, expected * 1.03);
            PointF centre = ClientOf(360, 230);
            Assert.InRange(centre.X, viewer.ClientSize.Width / 2 - 15, viewer.ClientSize.Width / 2 + 15);
            Assert.Empty(Controller.Tools.Tools);
            Assert.True(Get<ButtonItem>("buttonZoomArea").Checked);
        }

        [Fact]
        public void DeleteRemovesTheSelectedMeasurementAndBackspaceTheListsRows()
        {
            Open(MakePdf("plan.pdf"));
            SetPageScale(100);
            DrawPath(100, 100, 244, 100);
            DrawPath(100, 400, 244, 400);
            Click(170, 100);
            Assert.True(Get<ButtonItem>("buttonDelete").Enabled);

            Press("buttonDelete");
            Assert.Equal(400, Paths().Single().Measurement.PathPoints[0].PageY, 0);
            Assert.Single(Values());

            List.Items[0].Selected = true;
            Raise(List, "KeyDown", new KeyEventArgs(Keys.Back));
            Assert.Empty(Paths());
            Assert.Empty(Values());
        }

        [Fact]
        public void ClearAllEmptiesThePageOnly()
        {
            Open(MakePdf("plan.pdf", 2));
            SetPageScale(100);
            DrawPath(100, 100, 244, 100);
            Paths().Single().PageIndex = 1;   // as if drawn on the second page
            DrawPath(100, 200, 244, 200);

            Press("buttonClearAll");
            Assert.Equal(1, Controller.Tools.Tools.Single().PageIndex);
            Assert.Null(_form.MainFormData.TallPdfView.ScaleSettings(0).PageScale);
        }

        [Fact]
        public void MagnetSnapsToTheDrawingsLinesAndSetSquareKeepsTheNextPointSquareToThem()
        {
            Open(MakePdf("plan.pdf"));
            Press("buttonMagnet");
            Press("buttonSetSquare");
            Assert.True(Get<ButtonItem>("buttonMagnet").Checked && Get<ButtonItem>("buttonSetSquare").Checked);

            List<PagePoint> points = DrawPath(200, 300, 260, 450).Measurement.PathPoints;
            Assert.Equal(297.5, points[0].PageY, 0);
            Assert.Equal(points[0].PageX, points[1].PageX, 0);
            Assert.InRange(points[1].PageY, 440, 460);

            Press("buttonMagnet");
            Press("buttonSetSquare");
            points = DrawPath(200, 303, 260, 450).Measurement.PathPoints;
            Assert.InRange(points[0].PageY, 302, 304);
            Assert.Equal(260, points[1].PageX, 0);
        }

        [Fact]
        public void TransformFlipsThePagesMeasurements()
        {
            Open(MakePdf("plan.pdf"));
            List<PagePoint> points = DrawPath(100, 50, 200, 50).Measurement.PathPoints;
            ComboBoxItem transformation = Get<ComboBoxItem>("comboBoxTransformation");
            transformation.SelectedItem = eRotationType.FLIP_X;

            PagePoint start = new PagePoint(0, points[0].PageX, points[0].PageY);

            Press("buttonItemTransform");
            Assert.Equal(842 - start.PageX, points[0].PageX, 3);
            Assert.Equal(start.PageY, points[0].PageY, 3);
        }

        [Fact]
        public void ApplyToGivesTheOtherPagesThePagesScale()
        {
            Open(MakePdf("plan.pdf", 3));
            Assert.True(Get<ButtonItem>("buttonCalibrateApplyTo").Visible);
            SetPageScale(200);
            Select("Metres");

            Press("buttonCalibrateApplyTo");
            for (int page = 1; page < 3; page++)
            {
                IScaleSettings settings = _form.MainFormData.TallPdfView.ScaleSettings(page);
                Assert.Equal(200, settings.PageScale);
                Assert.Same(LengthUnits.Metres, settings.LengthUnits);
            }
        }

        [Fact]
        public void CheckShowsTheConflictingScalesAndRemovesTheOneChosen()
        {
            // The page says its scale (found when it opens), the user picks another.
            Open(MakePdf("plan.pdf", 1, "Scale 1:50 @ A4"));
            Assert.Equal(50, _form.MainFormData.TallPdfView.ScaleSettings(0).PageScale);
            SetPageScale(100);
            WarningBox warning = Get<WarningBox>("warningBox");
            Button check = All(warning).OfType<Button>().Single(b => b.Text == "Check...");
            Assert.True(check.Visible);

            string shown = null;
            Answer(f => f.Text == "Check the scale", dialog =>
            {
                ListView sources = All(dialog).OfType<ListView>().Single();
                shown = string.Join("|", All(dialog).OfType<Label>().Select(l => l.Text)) + "|" +
                    string.Join("|", sources.Items.Cast<ListViewItem>().Select(i => i.Text + " " + i.SubItems[1].Text));
                sources.Items.Cast<ListViewItem>().First(i => i.SubItems[1].Text.StartsWith("Auto-detected")).Selected = true;
                PressButton(dialog, "Remove");
            }, () => check.PerformClick());

            Assert.Contains("conflict", shown);
            Assert.Contains("1:50 Auto-detected from text on plan", shown);
            Assert.Contains("1:100 ", shown);
            IScaleSettings settings = _form.MainFormData.TallPdfView.ScaleSettings(0);
            Assert.Equal(100, settings.PageScale);
            Assert.Equal(CalibrationStatus.OneScale, settings.GetCalibrationStatus());
            Assert.Contains("provisional", warning.Text);
        }

        #endregion

        #region Files

        [Fact]
        public void SaveAsWritesTheDrawingWithItsMeasurementsToTheNewFile()
        {
            string path = MakePdf("plan.pdf");
            Open(path);
            SetPageScale(100);
            DrawPath(100, 100, 244, 100);
            string copy = Path.Combine(_folder, "copy.pdf");

            Answer(f => f.Text == "Save As", SaveAs(copy), () => Press("buttonPearlSaveAs"));
            Assert.Equal(copy, _form.MainFormData.DocumentName);
            Assert.StartsWith("copy - ", _form.Text);
            Assert.False(Controller.IsDirty);

            Press("buttonItemFileClose");
            _form.OpenFile(copy);
            Assert.Single(Paths());
        }

        [Fact]
        public void CloseAsksToSaveAChangedDrawing()
        {
            Open(MakePdf("plan.pdf"));
            DrawPath(100, 100, 244, 100);

            Answer(f => f.Text == MainForm.AppName && All(f).OfType<Button>().Any(b => b.Text.Replace("&", "") == "No"),
                dialog => PressButton(dialog, "No"), () => Press("buttonClose"));
            Assert.Null(_form.MainFormData);
            Assert.Equal(MainForm.AppName, _form.Text);
            Assert.False(Get<ButtonItem>("buttonClose").Enabled);
        }

        [Fact]
        public void DownloadOpensTheDrawingFetched()
        {
            string server = Path.Combine(_folder, "server"), downloads = Path.Combine(_folder, "downloads");
            Directory.CreateDirectory(server);
            File.Move(MakePdf("site.pdf"), Path.Combine(server, "site.pdf"));
            SetEnvironment("WELRETIX_SERVER_DIR", server);
            SetEnvironment("WELRETIX_DOWNLOAD_DIR", downloads);
            Open(MakePdf("plan.pdf"));

            // The download list shows the server's drawings, the first chosen: OK.
            Thread user = UserAt("Download a drawing", "mousemove --window {0} 338 318 click 1");
            Press("buttonItemDownload");
            user.Join(5000);
            Assert.Equal(Path.Combine(downloads, "site.pdf"), _form.MainFormData.DocumentName);
            Assert.StartsWith("site - ", _form.Text);
        }

        #endregion

        #region Export

        [Fact]
        public void ExportsWriteTheListAndTheSummariesAsCsv()
        {
            string pdf = MakePdf("plan.pdf");
            Open(pdf);
            SetPageScale(100);
            Select("Metres");
            PathTool shown = DrawPath(100, 100, 244, 100);
            PathTool hidden = DrawPath(100, 400, 172, 400);
            hidden.Hidden = true;

            string header = "\"Dim\",\"Units\",\"Element\",\"Details\"";
            string all = ExportTo("buttonItemExportAll");
            Assert.Equal(new[] { header, "\"5.08\",\"m\",\"Path\",\"\"", "\"2.54\",\"m\",\"Path\",\"\"" }, Lines(all));
            Assert.Equal(all, ExportTo("buttonItemFileExportAll"));
            string visible = ExportTo("buttonItemExportVisible");
            Assert.Equal(new[] { header, "\"5.08\",\"m\",\"Path\",\"\"" }, Lines(visible));
            Assert.Equal(visible, ExportTo("buttonItemFileExportVisible"));

            // A summary of the first path (made from the measurement's context menu).
            Controller.ActiveTool = shown;
            Answer(f => f.Text == "Measurement Summary", dialog =>
            {
                All(dialog).OfType<TextBox>().Single().Text = "Walls";
                PressButton(dialog, "OK");
            }, () => typeof(MainForm).GetMethod("OnCreateSummary", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(_form, new object[] { null, EventArgs.Empty }));
            string summary = ExportTo("buttonExportSummary");
            Assert.StartsWith("Item,Sub Item,Length (m),Area (m²),Volume", summary);
            Assert.Contains("Walls,,5.08", summary);

            // Export itself hands the list and the summaries to the outside system.
            Press("buttonRibbonExport");
            string exported = File.ReadAllText(Path.ChangeExtension(pdf, ".export.txt"));
            Assert.StartsWith(all.TrimEnd(), exported);
            Assert.Contains("\"Walls\",,\"5.08\"", exported);
        }

        private static string[] Lines(string text)
        {
            return text.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
        }

        #endregion

        #region Colours and display

        [Fact]
        public void ColourSwatchColoursNewAndSelectedAreas()
        {
            Open(MakePdf("plan.pdf"));
            Press("buttonAreaTool");
            foreach (int[] p in new[] { new[] { 100, 100 }, new[] { 200, 100 }, new[] { 200, 200 }, new[] { 100, 100 } })
                Click(p[0], p[1]);
            Press("buttonSelectTool");
            AreaTool area = Controller.Tools.Tools.OfType<AreaTool>().Single();
            Controller.ActiveTool = area;
            Control swatch = Get<Control>("colorCombControlAreaColour");
            Color before = swatch.BackColor;

            Answer(f => f.Text == "Color", dialog =>
            {
                Control colour = All(dialog).First(c => c.GetType().Name == "SmallColorControl" && c.BackColor != before);
                Raise(colour, "MouseDown", new MouseEventArgs(MouseButtons.Left, 1, 2, 2, 0));
                Raise(colour, "Click", EventArgs.Empty);
                PressButton(dialog, "OK");
            }, () => Raise(swatch, "Click", EventArgs.Empty));

            Assert.NotEqual(before, swatch.BackColor);
            Assert.Equal(swatch.BackColor, Program.ConfigSettings.LastUsedAreaColour.Value);
            Assert.Equal(swatch.BackColor, area.Colour);
        }

        [Fact]
        public void PrecisionAndFractionsShowInTheList()
        {
            Open(MakePdf("plan.pdf"));
            SetPageScale(100);
            Select("Metres");
            DrawPath(100, 100, 244, 100);   // 2 inches at 1:100 = 5.08 m
            ComboBoxItem precision = Get<ComboBoxItem>("comboBoxUnitPrecision");

            precision.SelectedItem = "1";
            Assert.Equal(new[] { "5.1" }, Values());
            Assert.Equal(1, Program.ConfigSettings.UnitPrecision);

            Get<SwitchButtonItem>("switchButtonUnits").Value = true;
            Select("Feet");
            precision.SelectedItem = "3";
            Assert.Matches(@"^16\.6\d\d$", Values().Single());   // 16.667 to a pixel
            Get<CheckBoxItem>("chkFractionalDisplay").Checked = true;
            Assert.Matches("^16' 8", Values().Single());
            Assert.True(Program.ConfigSettings.FractionalDisplay);
        }

        [Fact]
        public void LabelTogglesAreKept()
        {
            Open(MakePdf("plan.pdf"));
            Get<CheckBoxItem>("chkShowPathMeasurements").Checked = !Program.ConfigSettings.ShowPathMeasurements;
            bool shown = Program.ConfigSettings.ShowPathMeasurements;
            Assert.Equal(shown, Get<CheckBoxItem>("chkShowPathMeasurements").Checked);
            Get<CheckBoxItem>("chkShowHeight").Checked = !Program.ConfigSettings.ShowHeight;
            Assert.Contains("<ShowPathMeasurements>" + shown.ToString().ToLower() + "</ShowPathMeasurements>", File.ReadAllText(Program.SettingsFile));
        }

        #endregion

        #region Categories and Dalvolio

        [Fact]
        public void OpenCategoryListMakesItTheDrawings()
        {
            string lists = Path.Combine(_folder, "categories");
            SetEnvironment("WELRETIX_CATEGORY_DIR", lists);
            string file = Path.Combine(_folder, "Finishes.txt");
            File.WriteAllText(file, "Walls\nDoors\n");
            Open(MakePdf("plan.pdf"));

            // The file dialog: the file's path typed as its name, then Enter.
            Thread user = UserAt("Import a category list", "mousemove --window {0} 200 100", "type --delay 20 " + file, "key Return");
            Press("buttonItemOpenCategory");
            user.Join(5000);

            Assert.Equal("Finishes", Controller.DocumentCategoryID);
            Assert.True(Controller.IsDirty);
            Assert.Equal(new[] { "(Unassigned)", "Doors", "Walls" }, Get<ucCategoryList>("ucCategoryList1").Items.Cast<Category>().Select(c => c.Description));
            Assert.True(File.Exists(Path.Combine(lists, "Finishes.txt")));
        }

        [Fact]
        public void DalvolioGetsTheSelectedPath()
        {
            string receiver = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(RibbonJobTests).Assembly.Location),
                "../../../../stubs/DalvolioReceiver/dalvolio-receiver"));
            ProcessStartInfo start = new ProcessStartInfo(receiver, "-n 1") { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process dalvolio = Process.Start(start))
            {
                Assert.Equal("ready", dalvolio.StandardOutput.ReadLine());
                Open(MakePdf("plan.pdf"), eOperationMode.Repair);
                Assert.True(Get<RibbonBar>("ribbonBarDalvolio").Visible);
                SetPageScale(100);
                Select("Metres");
                DrawPath(100, 100, 244, 100);
                Click(170, 100);
                Assert.True(Get<ButtonItem>("buttonItemDalvolio").Enabled);

                Press("buttonItemDalvolio");
                Assert.True(dalvolio.WaitForExit(10000));
                Assert.Equal("length 508 unit 4 = 5.08 m", dalvolio.StandardOutput.ReadLine());
            }
        }

        #endregion
    }
}
