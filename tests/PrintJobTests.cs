using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using UglyToad.PdfPig;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Graphics;
using Welretix.UI;
using Xunit;

namespace Welretix.Tests
{
    // Printing at scale from the Scale & Print tab, to the PDF printer that test.sh installs (CUPS
    // with cups-pdf, the default printer, writing each job as a PDF in ~/PDF), read back with PdfPig.
    public class PrintJobTests : IDisposable
    {
        private readonly TestDrawing _drawing = new TestDrawing();

        public void Dispose()
        {
            _drawing.Dispose();
        }

        // A 842 × 595 pt drawing at 1:100 (measured: with a 144 pt line, 5.08 m), on the Scale & Print tab.
        private PrintTool OpenMeasuredDrawing(bool measured = true)
        {
            _drawing.Open(_drawing.MakePdf("plan.pdf"));
            _drawing.SetPageScale(100);
            if (measured)
            {
                _drawing.Press("buttonSingleLineTool");
                _drawing.Click(100, 300);
                _drawing.Click(244, 300);
                _drawing.Press("buttonSelectTool");
            }
            _drawing.Get<RibbonTabItem>("ribbonTabScalePrint").Checked = true;
            Application.DoEvents();
            return _drawing.Form.MainFormData.PrintTool;
        }

        // Presses the button, answers the print dialog with OK and returns the PDF printed.
        private static PdfDocument Print(Action press)
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");
            DateTime start = DateTime.Now.AddSeconds(-1);
            TestDrawing.Answer(f => f.Text == "Print", press, TestDrawing.ClickButton("OK"));
            for (int i = 0; i < 300; i++)
            {
                FileInfo printed = Directory.Exists(folder) ? new DirectoryInfo(folder).GetFiles("*.pdf").FirstOrDefault(f => f.LastWriteTime >= start) : null;
                if (printed != null && i > 0)
                {
                    Thread.Sleep(500); // written in full
                    byte[] pdf = File.ReadAllBytes(printed.FullName);
                    File.Delete(printed.FullName);
                    return PdfDocument.Open(pdf);
                }
                Thread.Sleep(100);
            }
            throw new TimeoutException("nothing printed to " + folder);
        }

        [Fact]
        public void PrintAtOneToAHundredOnA4()
        {
            PrintTool tool = OpenMeasuredDrawing();
            Assert.Equal(100, tool.PrintScale);
            Assert.Equal("A4", _drawing.Get<LabelItem>("labelPaperSize").Text);
            _drawing.Get<TextBoxItem>("textBoxColumns").Text = "2";
            Application.DoEvents();

            // one sheet a tile; the footer ("Print ratio: 1:100") and the labels are printed as images
            // (the translucent boxes behind them are not PostScript), the drawing and measurements as lines
            using (PdfDocument printed = Print(() => _drawing.Press("buttonPrint")))
            {
                Assert.Equal(2, printed.NumberOfPages);
                foreach (Page page in printed.GetPages())
                {
                    Assert.Equal(595, page.Width, 1.0);
                    Assert.Equal(842, page.Height, 1.0);
                    Assert.NotEmpty(page.GetImages());
                }
                // the 5.08 m line, 144 pt on the drawing at 1:100, is 144 pt long on the paper at 1:100
                var lines = printed.GetPage(1).Paths.Where(p => p.IsStroked).Select(p => PdfSubpath.GetBoundingRectangle(p).Value);
                Assert.Contains(lines, r => Math.Abs(r.Width - 144) < 1 && r.Height < 1);
                // the second sheet at the same scale: its footer where the first one's is
                Assert.Equal(Footer(printed.GetPage(1)).Bottom, Footer(printed.GetPage(2)).Bottom, 0);
                Assert.Equal(Footer(printed.GetPage(1)).Left, Footer(printed.GetPage(2)).Left, 0);
            }
        }

        // the footer: the sheet's lowest image
        private static PdfRectangle Footer(Page page)
        {
            return page.GetImages().Select(i => i.Bounds).OrderBy(b => b.Bottom).First();
        }

        [Fact]
        public void PrintLandscape()
        {
            OpenMeasuredDrawing();
            _drawing.Press("buttonOrientationHorizontal");

            // a landscape sheet with the 5.08 m line 144 pt long (1:100), the ribbon still on Landscape
            using (PdfDocument printed = Print(() => _drawing.Press("buttonPrint")))
            {
                Page page = printed.GetPage(1);
                Assert.Equal(842, page.Width, 1.0);
                Assert.Equal(595, page.Height, 1.0);
                var lines = page.Paths.Where(p => p.IsStroked).Select(p => PdfSubpath.GetBoundingRectangle(p).Value);
                Assert.Contains(lines, r => Math.Abs(r.Width - 144) < 1 && r.Height < 1);
            }
            Assert.True(_drawing.Get<ButtonItem>("buttonOrientationHorizontal").Checked);
        }

        [Fact]
        public void FitWidthAndBestFitShowTheFittedScale()
        {
            PrintTool tool = OpenMeasuredDrawing(false);
            ComboBoxItem list = _drawing.Get<ComboBoxItem>("comboPrintScale");
            _drawing.Press("buttonItemPrintFitWidth");
            _drawing.Press("buttonItemPrintBestFit");

            // 842 pt wide at 1:100 across the 6.27 in of A4 within normal margins: 1:187, listed once
            Assert.Equal(187, tool.PrintScale);
            Assert.Equal("1:187", list.SelectedItem.ToString());
            Assert.Single(list.Items.Cast<object>(), i => i.ToString() == "1:187");
        }

        [Fact]
        public void DraggingThePrintAreaInThePreviewMovesIt()
        {
            PrintTool tool = OpenMeasuredDrawing(false);
            _drawing.Press("buttonPrintZoomIn");
            _drawing.Click(421, 297);
            // back on the tab, zoomed in and in its select (PanGrab) mode
            _drawing.Get<RibbonTabItem>("ribbonTabHome").Checked = true;
            _drawing.Get<RibbonTabItem>("ribbonTabScalePrint").Checked = true;
            Application.DoEvents();
            Assert.Equal(TallComponents.Interaction.WinForms.CursorMode.PanGrab, _drawing.Viewer.CursorMode);
            RectangleF before = tool.PrintPageRect;
            double left = _drawing.Viewer.VisibleLeft, zoom = _drawing.Viewer.ZoomFactor;
            PointF inside = _drawing.ClientOf(before.X + 100, before.Y + 100);
            _drawing.ClickClient(inside, new PointF(inside.X + 40, inside.Y + 20));

            Assert.Equal(left, _drawing.Viewer.VisibleLeft);
            Assert.Equal(before.X + 40 / zoom, tool.PrintPageRect.X, 0);
            Assert.Equal(before.Y + 20 / zoom, tool.PrintPageRect.Y, 0);
            Assert.Equal(before.Size, tool.PrintPageRect.Size);

            // off the sheet the drag pans
            PointF outside = _drawing.ClientOf(tool.PrintPageRect.Right + 50, before.Y + 100);
            _drawing.ClickClient(outside, new PointF(outside.X - 40, outside.Y));
            Assert.Equal(left + 40 / zoom, _drawing.Viewer.VisibleLeft, 0);
        }

        [Fact]
        public void MarginPresetAndLandscapeChangeThePageSettingsAndAreKept()
        {
            PrintTool tool = OpenMeasuredDrawing(false);
            _drawing.Press("buttonMarginsNarrow");
            _drawing.Press("buttonOrientationHorizontal");

            PageSettings settings = tool.PageSettings.GetInternalSettings();
            Assert.True(settings.Landscape && tool.PageSettings.Landscape);
            Assert.Equal(new Rectangle(0, 0, 1169, 827), tool.PageSettings.Bounds);
            Assert.Equal(new[] { 50, 50, 50, 50 }, new[] { settings.Margins.Left, settings.Margins.Right, settings.Margins.Top, settings.Margins.Bottom });
            Assert.True(_drawing.Get<ButtonItem>("buttonMarginsNarrow").Checked && _drawing.Get<ButtonItem>("buttonOrientationHorizontal").Checked);
            // the print page is the paper within the margins (less the footer) at 1:100, in points
            Assert.Equal((1169 - 100) * 0.72, tool.PrintPageRect.Width, 1);
            Assert.Equal((827 - 100 - 15) * 0.72, tool.PrintPageRect.Height, 1);

            // the margins are kept in the settings for the next start
            string path = Path.Combine(_drawing.Folder, "plan.pdf");
            TestDrawing.Answer(TestDrawing.IsMessageBox, _drawing.Form.Close, TestDrawing.ClickButton("No"));
            _drawing.Form.Dispose();
            _drawing.Form = null;
            _drawing.Open(path);
            Assert.Equal(50, Program.ConfigSettings.CurrentMargin.Left);
            Assert.Equal(50, _drawing.Form.MainFormData.PrintTool.PageSettings.Margins.Top);
        }

        [Fact]
        public void PrintToFileWritesThePageWithItsMeasurementsAsAPdf()
        {
            OpenMeasuredDrawing();
            string file = Path.Combine(_drawing.Folder, "page.pdf");
            TestDrawing.Answer(f => f.Text == "Save As", () => _drawing.Press("buttonItemPrintToFile"), TestDrawing.SaveAs(file));

            using (PdfDocument written = PdfDocument.Open(file))
            {
                Page page = written.GetPage(1);
                Assert.Equal(1, written.NumberOfPages);
                Assert.Equal(842, page.Width, 1.0);
                Assert.Equal(595, page.Height, 1.0);
                Assert.Single(page.GetImages());
            }
        }
    }
}
