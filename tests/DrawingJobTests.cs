/*
 * Drives the program's main form through whole user jobs on PDFs made for each test: opening,
 * measuring with the tools, calibrating, undo and redo, zoom and pan, thumbnails, rotation,
 * saving, autosave recovery and files that fail to open. Every test goes through the shared
 * TestDrawing helper. The helper makes the PDFs in its folder and opens them in the form. It also
 * turns page points into mouse clicks, answers the dialogs a step raises and reads the summary
 * rows. xUnit builds a new instance for each test, so each test gets its own helper from the field
 * initializer and releases it through Dispose.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using TallComponents.PDF;
using Welretix.ElementData;
using Welretix.ElementData.Interfaces;
using Welretix.UI;
using Orientation = TallComponents.PDF.Orientation;
using Path = System.IO.Path;
using Xunit;

namespace Welretix.Tests
{
    // The jobs of a drawing, done in the program's own main form as a user does them: open a PDF
    // made here, measure with the mouse on the pages viewer, and read the summary list.
    public class DrawingJobTests : IDisposable
    {
        /// <summary>
        /// One helper per test instance: it holds the form, the Folder the files are written to,
        /// and the steps the tests use to drive them.
        /// </summary>
        private readonly TestDrawing _drawing = new TestDrawing();

        public void Dispose()
        {
            // xUnit calls this after each test, so the helper is released whatever the test left
            // open.
            _drawing.Dispose();
        }

        [Fact]
        public void OpenADrawing()
        {
            // Two pages sizes in points, landscape then portrait; the null second argument is the
            // password, which the encrypted tests below fill in.
            string path = _drawing.MakePdf("plan.pdf", null, new SizeF(842, 595), new SizeF(595, 842));
            MainForm form = _drawing.Open(path);

            // The title takes the file's name without its extension.
            Assert.Equal("plan - WelreTix", form.Text);
            // Get reaches the form's member of that name, here the loaded PDF document.
            Document document = _drawing.Get<Document>("document");
            Assert.Equal(2, document.Pages.Count);
            // Width in points, to one decimal place.
            Assert.Equal(842, document.Pages[0].Width, 1);
            // the first page is shown whole, fitted to the view
            PointF topLeft = _drawing.ClientOf(0, 0), bottomRight = _drawing.ClientOf(842, 595);
            // Both corners of the first page land inside the viewer's client area, so no edge is
            // cut off.
            Assert.True(_drawing.Viewer.ClientRectangle.Contains(Point.Round(topLeft)) && _drawing.Viewer.ClientRectangle.Contains(Point.Round(bottomRight)));
            // The page also spans more than 80% of the view's width, so it is fitted rather than
            // shown small.
            Assert.True(bottomRight.X - topLeft.X > _drawing.Viewer.ClientSize.Width * 0.8);
            Assert.Equal(0, _drawing.Viewer.CurrentPageIndex);
            // The thumbnails hold the same two pages as the viewer.
            Assert.Equal(2, _drawing.Get<QSThumbnailsViewer>("thumbnailsViewer1").Document.Pages.Count);
            // Drawing tools are usable once a document is open; the failed-open test checks the
            // opposite.
            Assert.True(_drawing.Get<DevComponents.DotNetBar.ButtonItem>("buttonPathTool").Enabled);
        }

        [Fact]
        public void MeasureAPathAnAreaALineAndACountAtAPageScale()
        {
            _drawing.Open(_drawing.MakePdf("plan.pdf"));
            // 1:100 is picked from the scale list, without calibrating; the autosave test shows
            // this counts as a single, provisional scale.
            _drawing.SetPageScale(100);

            // 144 points = 2 inches on paper = 5.08 m at 1:100
            _drawing.Press("buttonPathTool");
            // Click takes page points and turns them into viewer clicks, so the expected lengths
            // depend only on page geometry: two legs of 72 points each.
            _drawing.Click(100, 100);
            _drawing.Click(172, 100);
            _drawing.Click(172, 172);
            // a 72-point square: 1 square inch = 6.4516 m²
            _drawing.Press("buttonAreaTool");
            // The fifth click returns to the first point and closes the outline.
            foreach (PointF p in new[] { new PointF(300, 100), new PointF(372, 100), new PointF(372, 172), new PointF(300, 172), new PointF(300, 100) })
                _drawing.Click(p.X, p.Y);
            // 144 points in one segment, the same length as the two legs of the path.
            _drawing.Press("buttonSingleLineTool");
            _drawing.Click(100, 300);
            _drawing.Click(244, 300);
            // Each click drops one marker.
            _drawing.Press("buttonItemCount");
            _drawing.Click(500, 300);
            _drawing.Click(520, 300);
            _drawing.Click(540, 300);
            _drawing.Press("buttonSelectTool");

            // clicks land on whole pixels: the values agree to a pixel's width
            _drawing.AssertRows("5.08 m", "6.4516 m²", "5.08 m", "3 No.");
        }

        [Fact]
        public void CalibrateByDrawingALineOfKnownLength()
        {
            _drawing.Open(_drawing.MakePdf("plan.pdf"));
            _drawing.Press("buttonCalibrationTool");
            _drawing.Click(100, 100);
            // the second click ends the line: the program asks for its real length, 2 m; an empty
            // length is refused, and the dialog stays for another
            TextBox length = null;
            // Answer performs the click and hands each matching dialog, in the order it appears,
            // to the next handler, returning the text each showed: the calibration form with an
            // empty length, the message box refusing it, then the calibration form again.
            var asked = TestDrawing.Answer(f => f is CustomCalibrationForm || TestDrawing.IsMessageBox(f), () => _drawing.Click(172, 100), dialog =>
            {
                // The unit is set first, so the length is read in metres.
                dialog.Controls.OfType<ComboBox>().Single().SelectedItem = LengthUnits.Metres;
                // The box is kept so the third handler can fill the same field on the dialog that
                // stays open.
                length = dialog.Controls.OfType<TextBox>().Single();
                length.Text = "";
                TestDrawing.ClickButton("OK")(dialog);
            }, TestDrawing.ClickButton("OK"), dialog =>
            {
                length.Text = "2";
                TestDrawing.ClickButton("OK")(dialog);
            });
            // asked[0] is the calibration prompt, asked[1] the refusal of the empty length.
            Assert.Contains("Enter the actual measured length", asked[0]);
            Assert.Contains("Please enter the dimension as a numeric value", asked[1]);

            // 72 points are 2 m: the page's scale is 2000 mm / 25.4 mm
            Assert.Equal(2000 / 25.4, _drawing.Form.MainFormData.TallPdfView.ScaleSettings(0).PageScale.Value, 1);
            // the line is listed among the page's calibrations
            ListView calibrations = _drawing.Get<ucDimensionsView>("summaryView").Controls.OfType<ListView>().Single(l => l.GetType().Name == "ucCalibrationView");
            // Sub-items 1 and 2 hold the length and its unit, joined here to read "2 m".
            Assert.Equal("2 m", calibrations.Items.Cast<ListViewItem>().Single().SubItems[1].Text + " " + calibrations.Items[0].SubItems[2].Text);
            // A 144-point line is twice the calibrated 72 points, so it measures 4 m.
            _drawing.Press("buttonSingleLineTool");
            _drawing.Click(100, 300);
            _drawing.Click(244, 300);
            _drawing.Press("buttonSelectTool");
            _drawing.AssertRows("4 m");
        }

        // A path of three points, 5.08 m at 1:100.
        private void DrawPath()
        {
            _drawing.SetPageScale(100);
            // No tool change at the end: the path stays in progress, so callers can go on drawing
            // or undo its points.
            _drawing.Press("buttonPathTool");
            _drawing.Click(100, 100);
            _drawing.Click(172, 100);
            _drawing.Click(172, 172);
        }

        [Fact]
        public void UndoAndRedoADrawnPoint()
        {
            _drawing.Open(_drawing.MakePdf("plan.pdf"));
            DrawPath();
            _drawing.AssertRows("5.08 m");

            // Undo takes back the third point: one 72-point leg remains, 2.54 m.
            _drawing.Press("buttonUndo");
            _drawing.AssertRows("2.54 m");
            // The path tool itself is left with two points, so the tool's state was rolled back,
            // not only the row.
            Assert.Equal(2, ((PathTool)_drawing.Controller.Tools.Tools.Single(t => t.GetType() == typeof(PathTool))).Measurement.PathPoints.Count);
            _drawing.Press("buttonRedo");
            _drawing.AssertRows("5.08 m");
            // the path goes on from the point redone
            _drawing.Click(100, 172);
            // The added leg from (172,172) to (100,172) is 72 points more: 5.08 + 2.54 = 7.62 m.
            _drawing.Press("buttonSelectTool");
            _drawing.AssertRows("7.62 m");

            // an area's third point undone, then Escape drops the area of one side: nothing is
            // left to redo, and Undo takes back the path's last point
            _drawing.Press("buttonAreaTool");
            // Two sides drawn; undoing the third point leaves one side.
            foreach (PointF p in new[] { new PointF(300, 300), new PointF(372, 300), new PointF(372, 372) })
                _drawing.Click(p.X, p.Y);
            _drawing.Press("buttonUndo");
            // Raise fires the form's KeyDown event directly with the given key.
            TestDrawing.Raise(_drawing.Form, "KeyDown", new KeyEventArgs(Keys.Escape));
            _drawing.Press("buttonSelectTool");
            _drawing.AssertRows("7.62 m");
            // Redo is greyed: the dropped area left nothing to redo.
            Assert.False(_drawing.Get<ButtonItem>("buttonRedo").Enabled);
            _drawing.Press("buttonUndo");
            // Undo reaches back past the dropped area to the path's last leg: 7.62 − 2.54 = 5.08
            // m.
            _drawing.AssertRows("5.08 m");
        }

        [Fact]
        public void EditInTheContextMenuReopensAPathAnAreaAndACount()
        {
            _drawing.Open(_drawing.MakePdf("plan.pdf"));
            DrawPath();
            _drawing.Press("buttonAreaTool");
            foreach (PointF p in new[] { new PointF(300, 100), new PointF(372, 100), new PointF(372, 172), new PointF(300, 172), new PointF(300, 100) })
                _drawing.Click(p.X, p.Y);
            _drawing.Press("buttonItemCount");
            _drawing.Click(500, 300);
            _drawing.Click(520, 300);
            _drawing.Press("buttonSelectTool");

            // right click on the shape, Edit, a click on the page, Escape
            Action<double, double, double, double> addByEdit = (x, y, toX, toY) =>
            {
                // ContextMenu right-clicks at the page point and picks the menu item by its text.
                _drawing.ContextMenu(x, y, "Edit");
                _drawing.Click(toX, toY);
                TestDrawing.Raise(_drawing.Form, "KeyDown", new KeyEventArgs(Keys.Escape));
            };
            // (136,100) is the middle of the path's first leg; (100,172) adds a leg 72 points long
            // from its end at (172,172).
            addByEdit(136, 100, 100, 172);   // the path goes on from its end
            // The new point is 36 points left of the side at x 300, so it adds a triangle on that
            // 72-point side: 72 × 36 / 2 = 1296 square points, a quarter of 5184, 1.6129 m²;
            // 6.4516 + 1.6129 = 8.0645.
            addByEdit(336, 136, 264, 136);   // a point on the area's outline: a triangle of a quarter square inch more
            addByEdit(500, 300, 540, 300);   // a third marker
            // The count had two markers; the edit adds a third.
            _drawing.AssertRows("7.62 m", "8.0645 m²", "3 No.");
        }

        [Fact]
        public void CtrlZAndCtrlYDoNothingPastTheEnds()
        {
            _drawing.Open(_drawing.MakePdf("plan.pdf"));
            DrawPath();
            _drawing.Press("buttonSelectTool");
            // more presses than there are actions: the greyed buttons' keys do nothing
            for (int i = 0; i < 10; i++)
                TestDrawing.Raise(_drawing.Form, "KeyDown", new KeyEventArgs(Keys.Control | Keys.Z));
            // All three points are undone and no row is left.
            _drawing.AssertRows();
            for (int i = 0; i < 10; i++)
                TestDrawing.Raise(_drawing.Form, "KeyDown", new KeyEventArgs(Keys.Control | Keys.Y));
            // Redo brings the whole path back; the extra Ctrl+Y presses past the end change
            // nothing.
            _drawing.AssertRows("5.08 m");
        }

        [Fact]
        public void ZoomAndPanStillHitTheSamePagePoint()
        {
            _drawing.Open(_drawing.MakePdf("plan.pdf"));
            _drawing.SetPageScale(100);
            TallPdfView view = _drawing.Form.MainFormData.TallPdfView;
            // ClientOf turns a page point into viewer client coordinates at the current zoom and
            // position.
            PointF at = _drawing.ClientOf(100, 300);
            // The starting zoom is kept to check the two steps below.
            double zoom = _drawing.Viewer.ZoomFactor;

            // the zoom-in tool zooms where it is clicked, keeping that point under the mouse once
            // the page is larger than the view
            _drawing.Press("buttonZoomIn");
            _drawing.ClickClient(at);
            // Read again after the first step, because the point may move on screen while the page
            // still fits the view; the second click aims at where (100,300) is now.
            at = _drawing.ClientOf(100, 300);
            _drawing.ClickClient(at);
            // Each click multiplies the zoom by 1.25, so from 1.0 two clicks give 1.5625, checked
            // to six decimals.
            Assert.Equal(zoom * 1.25 * 1.25, _drawing.Viewer.ZoomFactor, 6);
            // After the second step the same client point still maps to page (100,300), to the
            // nearest point.
            Assert.Equal(100, view.Client2Page(at).PageX, 0);
            Assert.Equal(300, view.Client2Page(at).PageY, 0);

            // a drag on an empty spot with the selection tool pans the page with the mouse
            _drawing.Press("buttonSelectTool");
            // Two points make a drag: press at the first, release at the second, 40 left and 30
            // up.
            _drawing.ClickClient(at, new PointF(at.X - 40, at.Y - 30));
            // The page moved with the mouse, so the same page point is now under the release
            // position.
            at = new PointF(at.X - 40, at.Y - 30);
            Assert.Equal(100, view.Client2Page(at).PageX, 0);
            Assert.Equal(300, view.Client2Page(at).PageY, 0);
            Assert.Equal(TallComponents.Interaction.WinForms.CursorMode.Custom, _drawing.Viewer.CursorMode);

            _drawing.Press("buttonSingleLineTool");
            // The line starts from the client point after zoom and pan and ends on a page point;
            // its 144 points still give 5.08 m at 1:100.
            _drawing.ClickClient(at);
            _drawing.Click(244, 300);
            _drawing.Press("buttonSelectTool");
            _drawing.AssertRows("5.08 m");
        }

        [Fact]
        public void TheMagnetSnapsToLinesButNotToShortStrokes()
        {
            // a page with a stroke shorter than the lines the magnet takes (25 points) and a long line
            string path = Path.Combine(_drawing.Folder, "strokes.pdf");
            // PDFsharp writes the two strokes as vector lines on a landscape page the size used
            // elsewhere.
            using (PdfSharp.Pdf.PdfDocument document = new PdfSharp.Pdf.PdfDocument())
            {
                PdfSharp.Pdf.PdfPage page = document.AddPage();
                page.Width = PdfSharp.Drawing.XUnit.FromPoint(842);
                page.Height = PdfSharp.Drawing.XUnit.FromPoint(595);
                using (PdfSharp.Drawing.XGraphics g = PdfSharp.Drawing.XGraphics.FromPdfPage(page))
                {
                    // 20 points long, under the 25 the magnet needs.
                    g.DrawLine(PdfSharp.Drawing.XPens.Black, 400, 150, 420, 150);
                    // 600 points along y 300.
                    g.DrawLine(PdfSharp.Drawing.XPens.Black, 100, 300, 700, 300);
                }
                document.Save(path);
            }
            _drawing.Open(path);
            _drawing.Press("buttonMagnet");
            _drawing.Press("buttonPathTool");
            // Three points below the short stroke: the point should stay near 153 and not snap to
            // 150.
            _drawing.Click(410, 153);
            // Three points below the long line: the magnet moves this point onto it.
            _drawing.Click(600, 303);
            _drawing.Press("buttonSelectTool");
            var points = ((PathTool)_drawing.Controller.Tools.Tools.Single()).Measurement.PathPoints;
            // Between 152 and 154, so no snap to the short stroke at 150.
            Assert.InRange(points[0].PageY, 152, 154);
            Assert.Equal(300, points[1].PageY, 0);
        }

        // A click (press, release) on the middle of the page's thumbnail, as Mono delivers it: the
        // control holds the mouse capture from the press to the release.
        private void ClickThumbnail(int page)
        {
            QSThumbnailsViewer thumbnails = _drawing.Get<QSThumbnailsViewer>("thumbnailsViewer1");
            Page shown = _drawing.Get<Document>("document").Pages[page];
            // The page's centre, in page points.
            PointF[] at = { new PointF((float)shown.Width / 2, (float)shown.Height / 2) };
            // Multiply prepends by default, so points go through page-to-document first, then
            // document-to-client.
            using (Matrix toClient = thumbnails.DocumentToClientTransform.CreateGdiMatrix())
            {
                toClient.Multiply(thumbnails.GetPageToDocumentTransform(shown).CreateGdiMatrix());
                toClient.TransformPoints(at);
            }
            // WndProc is protected, so reflection is used to feed the control raw mouse messages.
            MethodInfo wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic);
            // The message packs y into the high 16 bits and x into the low 16: a point at (120,
            // 80) gives 80 << 16 | 120.
            IntPtr where = (IntPtr)(((int)at[0].Y << 16) | (int)at[0].X);
            foreach (int message in new[] { 0x201, 0x202 })   // WM_LBUTTONDOWN, WM_LBUTTONUP
                wndProc.Invoke(thumbnails, new object[] { Message.Create(thumbnails.Handle, message, (IntPtr)(message == 0x201 ? 1 : 0), where) });
            // Lets the work queued by the click run, such as turning the page, before the test
            // checks it.
            Application.DoEvents();
        }

        [Fact]
        public void TurnToAnotherPageFromTheThumbnailsAndFindItsScaleAndMeasurements()
        {
            // Two pages, the second one portrait.
            _drawing.Open(_drawing.MakePdf("plan.pdf", null, new SizeF(842, 595), new SizeF(595, 842)));
            _drawing.SetPageScale(100);
            _drawing.Press("buttonSingleLineTool");
            _drawing.Click(100, 300);
            _drawing.Click(244, 300);
            _drawing.Press("buttonSelectTool");
            ComboBoxItem scale = _drawing.Get<ComboBoxItem>("comboBoxPageScale");
            WarningBox warning = _drawing.Get<WarningBox>("warningBox");

            ClickThumbnail(1);
            Assert.Equal(1, _drawing.Viewer.CurrentPageIndex);
            // page 2 has no scale yet, nor measurements
            Assert.True(double.IsNaN(((ScaleComboBoxItem)scale.SelectedItem).ActualScaleFactor));
            Assert.Contains("Scale has not been set", warning.Text);
            _drawing.AssertRows();
            // a scale chosen for page 2 is followed
            _drawing.SetPageScale(50);
            Assert.Contains("Scale is provisional", warning.Text);
            _drawing.Press("buttonSingleLineTool");
            // The extra argument aims the clicks at the second page, the one now shown.
            _drawing.Click(100, 300, 1);
            _drawing.Click(244, 300, 1);
            _drawing.Press("buttonSelectTool");
            // 144 points at 1:50: 2 inches × 25.4 × 50 = 2540 mm.
            _drawing.AssertRows("2.54 m");
            // page 1's line hidden with its kind stays out of page 2's list
            _drawing.Get<CheckBoxItem>("chkShowLines").Checked = false;
            _drawing.AssertRows("2.54 m");
            _drawing.Get<CheckBoxItem>("chkShowLines").Checked = true;

            ClickThumbnail(0);
            Assert.Equal(0, _drawing.Viewer.CurrentPageIndex);
            // Back on page 1, the ribbon shows its 1:100 again.
            Assert.Equal(100, ((ScaleComboBoxItem)scale.SelectedItem).ActualScaleFactor);
            _drawing.AssertRows("5.08 m");
            // page 1's scale given to page 2 leaves the ribbon on page 1's (its drawing's opacity here)
            _drawing.Get<SliderItem>("sliderPdfAlpha").Value = 50;
            // After the apply-to press, page 1's opacity still reads the 50 just set.
            _drawing.Press("buttonCalibrateApplyTo");
            Assert.Equal(50, _drawing.Form.MainFormData.TallPdfView.ScaleSettings(0).PdfAlpha);
        }

        [Fact]
        public void TheThumbnailsFrameTheWholePageShownTurnedOrNot()
        {
            _drawing.Open(_drawing.MakePdf("plan.pdf", null, new SizeF(842, 595), new SizeF(595, 842)));
            QSThumbnailsViewer thumbnails = _drawing.Get<QSThumbnailsViewer>("thumbnailsViewer1");
            Page page = _drawing.Get<Document>("document").Pages[0];
            // Checked once as opened and once after a clockwise turn.
            foreach (string turn in new[] { null, "buttonRotateClockwise" })
            {
                if (turn != null)
                    _drawing.Press(turn);
                // The whole page is shown before the frame is checked.
                _drawing.Press("buttonZoomAll");
                // the frame painted in the thumbnails is the page's thumbnail
                using (Bitmap painted = new Bitmap(thumbnails.Width, thumbnails.Height))
                    thumbnails.DrawToBitmap(painted, thumbnails.ClientRectangle);
                // The private frame field is read by reflection; it is in document coordinates,
                // like the slot built below.
                RectangleF frame = (RectangleF)typeof(QSThumbnailsViewer).GetField("viewRect", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(thumbnails);
                PointF[] corners = { new PointF(0, 0), new PointF((float)page.Width, (float)page.Height) };
                thumbnails.GetPageToDocumentTransform(page).CreateGdiMatrix().TransformPoints(corners);
                // Min and max are used because a turn can swap which corner comes first.
                RectangleF slot = RectangleF.FromLTRB(Math.Min(corners[0].X, corners[1].X), Math.Min(corners[0].Y, corners[1].Y), Math.Max(corners[0].X, corners[1].X), Math.Max(corners[0].Y, corners[1].Y));
                // Each edge must agree within half a unit; on failure the message prints both
                // rectangles.
                Assert.True(Math.Abs(frame.Left - slot.Left) < 0.5 && Math.Abs(frame.Top - slot.Top) < 0.5 && Math.Abs(frame.Right - slot.Right) < 0.5 && Math.Abs(frame.Bottom - slot.Bottom) < 0.5, frame + " " + slot);
            }
        }

        [Fact]
        public void RotateAPageMeasureItAndKeepTheTurnOnSave()
        {
            string path = _drawing.MakePdf("plan.pdf");
            _drawing.Open(path);
            _drawing.Press("buttonRotateClockwise");
            Page page = _drawing.Get<Document>("document").Pages[0];
            Assert.Equal(Orientation.Rotate90, page.Orientation);

            // the page stands on its side: a line along the page runs down the screen
            PointF start = _drawing.ClientOf(100, 300), end = _drawing.ClientOf(244, 300);
            // Start and end share x to the whole pixel, so the line runs straight down the screen.
            Assert.Equal(start.X, end.X, 0);
            Assert.True(end.Y > start.Y);
            _drawing.SetPageScale(100);
            _drawing.Press("buttonSingleLineTool");
            _drawing.Click(100, 300);
            _drawing.Click(244, 300);
            _drawing.AssertRows("5.08 m");

            // The turn is written into the saved PDF, where the reopen finds it.
            _drawing.Press("buttonSave");
            _drawing.Open(path);
            Assert.Equal(Orientation.Rotate90, _drawing.Get<Document>("document").Pages[0].Orientation);
        }

        [Fact]
        public void SaveReopenAndFindTheSameMeasurements()
        {
            string path = _drawing.MakePdf("plan.pdf");
            _drawing.Open(path);
            DrawPath();
            _drawing.Press("buttonCalibrationTool");
            _drawing.Click(100, 300);
            TestDrawing.Answer(f => f is CustomCalibrationForm, () => _drawing.Click(244, 300), dialog =>
            {
                dialog.Controls.OfType<ComboBox>().Single().SelectedItem = LengthUnits.Millimetres;
                dialog.Controls.OfType<TextBox>().Single().Text = "5080";
                TestDrawing.ClickButton("OK")(dialog);
            });
            _drawing.Press("buttonSelectTool");
            // The calibration line matches the path's length and is given its 1:100 length, so the
            // scale holds and the path reads in the calibration's millimetres.
            _drawing.AssertRows("5080 mm");
            // Kept to compare with the scale after reopening.
            double scale = _drawing.Form.MainFormData.TallPdfView.ScaleSettings(0).PageScale.Value;
            _drawing.Press("buttonSave");
            // Saving clears the dirty flag.
            Assert.False(_drawing.Controller.IsDirty);

            _drawing.Press("buttonClose");
            // Closing drops the form's data and empties the rows.
            Assert.Null(_drawing.Form.MainFormData);
            Assert.Empty(_drawing.Rows());
            // Closing after a save also removes the autosave file.
            Assert.False(File.Exists(Path.ChangeExtension(path, ".qs~")));

            _drawing.Open(path);
            _drawing.AssertRows("5080 mm");
            Assert.Equal(scale, _drawing.Form.MainFormData.TallPdfView.ScaleSettings(0).PageScale.Value, 6);
            // Tool names in drawing order, leaving out the user-defined calibration tools.
            Assert.Equal(new[] { "Path", "Calibration Line" }, _drawing.Controller.Tools.Tools.Where(t => !(t is CalibrationToolUserDefined)).Select(t => t.GetName()));
            // A freshly opened saved file has no unsaved changes.
            Assert.False(_drawing.Controller.IsDirty);
        }

        [Fact]
        public void TheDrawingsDataInBinaryFormReadsBackAsItAndNothingElse()
        {
            _drawing.Open(_drawing.MakePdf("plan.pdf"));
            _drawing.SetPageScale(100);
            DataSerializer read = new DataSerializer();
            // A serialiser over the open view, stamped "1.0", writes the data as a string, which
            // is read back in.
            read.DeserialiseBinary(new DataSerializer(null, _drawing.Form.MainFormData.TallPdfView, "1.0").SerialiseBinary());
            PageScale scale = read.Data.PageScales.Single();
            // Page index, unit, scale and version, compared together.
            Assert.Equal(new object[] { 0, "Metres", 100.0, "1.0" }, new object[] { scale.PageNo, scale.UnitOfMeasure, scale.Scale, read.Data.QSVersion });

            // another object in its place is refused before it is made
            using (MemoryStream other = new MemoryStream())
            {
                // BinaryFormatter writes an ArrayList, a type other than the drawing data, encoded
                // as Base64 like the serialiser's output.
                new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(other, new System.Collections.ArrayList { "data" });
                // Reading it throws SerializationException.
                Assert.Throws<System.Runtime.Serialization.SerializationException>(() => read.DeserialiseBinary(Convert.ToBase64String(other.ToArray())));
            }
        }

        [Fact]
        public void RecoverAnAutosave()
        {
            // The autosave sits beside the drawing with the .qs~ extension.
            string path = _drawing.MakePdf("plan.pdf"), autosave = Path.ChangeExtension(path, ".qs~");
            _drawing.Open(path);
            DrawPath();
            // the autosave timer's tick writes <drawing>.qs~
            typeof(Timer).GetMethod("OnTick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(_drawing.Get<Timer>("timerAutoSave"), new object[] { EventArgs.Empty });
            // The content is kept to be put back after the close removes the file.
            string saved = File.ReadAllText(autosave);
            // the program ends without a save (closing drops the autosave, a crash leaves it)
            TestDrawing.Answer(TestDrawing.IsMessageBox, () => _drawing.Press("buttonClose"), TestDrawing.ClickButton("No"));
            Assert.False(File.Exists(autosave));
            // The file is written back, as a crash would leave it.
            File.WriteAllText(autosave, saved);

            // Opening finds the autosave and asks once; "Yes" loads it.
            var asked = TestDrawing.Answer(TestDrawing.IsMessageBox, () => _drawing.Open(path), TestDrawing.ClickButton("Yes"));
            Assert.Contains("Do you want to load auto-saved measurements for this plan?", asked.Single());
            _drawing.AssertRows("5.08 m");
            // Recovered measurements count as unsaved changes.
            Assert.True(_drawing.Controller.IsDirty);
            // the scale chosen from the list is still the only source: provisional, not confirmed
            Assert.Equal(CalibrationStatus.OneScale, _drawing.Form.MainFormData.TallPdfView.ScaleSettings(0).GetCalibrationStatus());
        }

        [Fact]
        public void AnEncryptedDrawingAsksForItsPassword()
        {
            string path = _drawing.MakePdf("secret.pdf", "open sesame");
            // Each handler fills the password box and presses OK.
            Action<Form> wrong = dialog => { dialog.Controls.OfType<TextBox>().Single().Text = "guess"; TestDrawing.ClickButton("OK")(dialog); };
            Action<Form> right = dialog => { dialog.Controls.OfType<TextBox>().Single().Text = "open sesame"; TestDrawing.ClickButton("OK")(dialog); };
            Func<Form, bool> passwordForm = f => f is Welretix.Dialogs.PasswordForm;
            // a wrong password is asked again; Cancel leaves nothing open
            var asked = TestDrawing.Answer(passwordForm, () => _drawing.Open(path), wrong, TestDrawing.ClickButton("Cancel"));
            Assert.Contains("The password is not correct", asked[1]);
            Assert.Null(_drawing.Form.MainFormData);
            // An open with FileShare.None succeeds only when no handle to the file is left.
            using (File.Open(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }

            TestDrawing.Answer(passwordForm, () => _drawing.Open(path), right);
            Assert.Equal("secret - WelreTix", _drawing.Form.Text);
            // MakePdf with a password made a single-page file.
            Assert.Equal(1, _drawing.Get<Document>("document").Pages.Count);
        }

        [Fact]
        public void AnEncryptedDrawingIsSavedWithItsPassword()
        {
            string path = _drawing.MakePdf("secret.pdf", "open sesame");
            Func<Form, bool> passwordForm = f => f is Welretix.Dialogs.PasswordForm;
            Action<Form> right = dialog => { dialog.Controls.OfType<TextBox>().Single().Text = "open sesame"; TestDrawing.ClickButton("OK")(dialog); };
            TestDrawing.Answer(passwordForm, () => _drawing.Open(path), right);
            DrawPath();
            _drawing.Press("buttonSelectTool");
            _drawing.Press("buttonSave");
            Assert.False(_drawing.Controller.IsDirty);

            _drawing.Press("buttonClose");
            // the saved file asks for the same password and holds the path
            Assert.Contains("password", TestDrawing.Answer(passwordForm, () => _drawing.Open(path), right).Single());
            _drawing.AssertRows("5.08 m");
        }

        [Fact]
        public void AFileThatCannotBeOpenedSaysSoAndLeavesNothingOpen()
        {
            string path = Path.Combine(_drawing.Folder, "notes.pdf");
            // Plain text under a .pdf name.
            File.WriteAllText(path, "These are not drawings.");
            var said = TestDrawing.Answer(TestDrawing.IsMessageBox, () => _drawing.Open(path), TestDrawing.ClickButton("OK"));

            Assert.Contains("Invalid PDF file.", said.Single());
            Assert.Null(_drawing.Form.MainFormData);
            Assert.Equal("WelreTix", _drawing.Form.Text);
            // Tools stay greyed with no document.
            Assert.False(_drawing.Get<DevComponents.DotNetBar.ButtonItem>("buttonPathTool").Enabled);
            // the file is not held open
            using (File.Open(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }

            // a drawing another program holds: the error is reported, OK, and nothing is open
            string held = _drawing.MakePdf("plan.pdf");
            // The drawing is held exclusively while the program tries to open it.
            using (File.Open(held, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                TestDrawing.AtDialog("Error report", "xdotool key Return", () => _drawing.Open(held));
            // The report log in the helper's folder names the path that failed.
            Assert.Contains("whilst attempting to open " + held, File.ReadAllText(Path.Combine(_drawing.Folder, "error-reports.log")));
            Assert.Null(_drawing.Form.MainFormData);
            Assert.Equal("WelreTix", _drawing.Form.Text);
        }
    }
}
