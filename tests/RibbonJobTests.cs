/*
 * Tests that drive the main form's ribbon, page and lists the way a user does, each on its own
 * TestDrawing created by the field initializer and disposed in Dispose. A test opens a generated
 * PDF with _drawing.Open, presses ribbon items by designer name with Press, and clicks page
 * coordinates with Click; drags go through ClientOf and ClickClient in client pixels. Modal
 * dialogs are answered by TestDrawing.Answer, one answer per dialog in the order they appear, and
 * its result is indexed in that order. The assertions read the shared state the form keeps: the
 * controller's Tools and ActiveTools, the rows of _drawing.List and Program.ConfigSettings. Some
 * tests move the real pointer with xdotool.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using Welretix.ElementData;
using Welretix.ElementData.Interfaces;
using Welretix.UI;
using Xunit;
using Path = System.IO.Path;

namespace Welretix.Tests
{
    // The ribbon's controls doing their jobs through the main form's own handlers, on a drawing
    // opened as the program opens it: TestDrawing's PDF of A4 landscape pages, each with a
    // horizontal and a vertical line through the middle of the page (y 297.5 and x 421).
    public class RibbonJobTests : IDisposable
    {
        private readonly TestDrawing _drawing = new TestDrawing();

        public void Dispose()
        {
            _drawing.Dispose();
        }

        #region The user's hands

        // A path of the given page points, finished by going back to the select tool.
        private PathTool DrawPath(params double[] xy)
        {
            // Path points go in as x, y pairs, so xy needs an even length; an odd one would read
            // past its end at xy[i + 1].
            _drawing.Press("buttonPathTool");
            for (int i = 0; i < xy.Length; i += 2)
                _drawing.Click(xy[i], xy[i + 1]);
            // Pressing the select tool ends the path; the path tool is the last PathTool in Tools
            // because a new tool is appended.
            _drawing.Press("buttonSelectTool");
            return _drawing.Controller.Tools.Tools.OfType<PathTool>().Last();
        }

        private List<PathTool> Paths()
        {
            // CalibrationTool is itself a PathTool, so it is filtered out to leave only the
            // measurements the user drew.
            return _drawing.Controller.Tools.Tools.OfType<PathTool>().Where(t => !(t is CalibrationTool)).ToList();
        }

        private List<string> Values()
        {
            // Column 2 of each row is the measurement's shown value, the text compared with
            // numbers such as "5.08" below.
            return _drawing.List.Items.Cast<ListViewItem>().Select(i => i.SubItems[2].Text).ToList();
        }

        // A click on a cell of the measurement list; the column's in-place editor.
        private Control ClickCell(int row, int column)
        {
            // The click is raised 5 pixels inside the cell's left edge and halfway down, so it
            // lands in that column's cell; the list then shows the column's editor, which is
            // returned.
            Rectangle cell = _drawing.List.Items[row].SubItems[column].Bounds;
            TestDrawing.Raise(_drawing.List, "MouseClick", new MouseEventArgs(MouseButtons.Left, 1, cell.X + 5, cell.Y + cell.Height / 2, 0));
            return _drawing.List.Editors[column];
        }

        // A summary of the measurement, named, made from its context menu's Create Summary.
        private void Summarise(IMeasurementTool tool, string name)
        {
            // OnCreateSummary works on the active tool, so the tool is made active first; the
            // private handler is invoked with a null sender.
            _drawing.Controller.ActiveTool = tool;
            Assert.Single(TestDrawing.Answer(f => f.Text == "Measurement Summary",
                () => typeof(MainForm).GetMethod("OnCreateSummary", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(_drawing.Form, new object[] { null, EventArgs.Empty }), dialog =>
            {
                // The summary dialog has exactly one TextBox, the name; Single fails if that
                // changes.
                TestDrawing.All(dialog).OfType<TextBox>().Single().Text = name;
                TestDrawing.ClickButton("OK")(dialog);
            }));
        }

        private string ExportTo(string item)
        {
            // The CSV is named after the button and kept in the drawing's folder, so each export
            // writes its own file; Assert.Single checks one Save As dialog appeared.
            string csv = Path.Combine(_drawing.Folder, item + ".csv");
            Assert.Single(TestDrawing.Answer(f => f.Text == "Save As", () => _drawing.Press(item), TestDrawing.SaveAs(csv)));
            return File.ReadAllText(csv);
        }

        #endregion

        #region Tools and editing

        [Fact]
        public void CountToolCountsTheClicks()
        {
            _drawing.Open(_drawing.MakePdf("plan.pdf"));
            _drawing.Press("buttonItemCount");
            Assert.True(_drawing.Get<ButtonItem>("buttonItemCount").Checked);
            _drawing.Click(100, 100);
            _drawing.Click(150, 100);
            _drawing.Click(200, 100);
            _drawing.Press("buttonSelectTool");

            CountTool count = _drawing.Controller.Tools.Tools.OfType<CountTool>().Single();
            // Each click adds one marker, with no closing click needed, and the list's value is
            // the number of markers.
            Assert.Equal(3, count.Measurement.Points.Count);
            Assert.Equal(new[] { "3" }, Values());
        }

        [Fact]
        public void ZoomAreaFillsTheViewWithTheDraggedRectangle()
        {
            _drawing.Open(_drawing.MakePdf("plan.pdf"));
            QSPagesViewer viewer = _drawing.Viewer;
            // The zoom before the drag is the base for the expected factor.
            double before = viewer.ZoomFactor;

            _drawing.Press("buttonZoomArea");
            Assert.True(_drawing.Get<ButtonItem>("buttonZoomArea").Checked);
            // A rectangle of 120 by 60 page points whose centre is page point (360, 230).
            PointF from = _drawing.ClientOf(300, 200), to = _drawing.ClientOf(420, 260);
            _drawing.ClickClient(from, to);

            // The zoom grows by the smaller ratio of view size to dragged size, so the whole
            // rectangle fits: a view of 800 by 600 pixels and a drag of 200 by 60 gives min(4, 10)
            // = 4 times the old zoom. The range allows 3% either way.
            double expected = before * Math.Min(viewer.ClientSize.Width / Math.Abs(to.X - from.X), viewer.ClientSize.Height / Math.Abs(to.Y - from.Y));
            Assert.InRange(viewer.ZoomFactor, expected * 0.97, expected * 1.03);
            PointF centre = _drawing.ClientOf(360, 230);
            // The rectangle's centre must end within 15 pixels of the view's horizontal middle.
            Assert.InRange(centre.X, viewer.ClientSize.Width / 2 - 15, viewer.ClientSize.Width / 2 + 15);
            // Zooming adds no measurement, and the zoom button stays checked for a further drag.
            Assert.Empty(_drawing.Controller.Tools.Tools);
            Assert.True(_drawing.Get<ButtonItem>("buttonZoomArea").Checked);
        }

        // A click on the pages viewer below the page, as Mono delivers it: the viewer holds the mouse
        // from the press to the release.
        private void ClickBesideThePage()
        {
            // Page point (421, 700) lies below the landscape A4 page, whose height is twice the
            // 297.5 of its middle line, 595.
            PointF at = _drawing.ClientOf(421, 700);
            // WndProc is called directly so each message reaches the viewer at once, without going
            // through the message queue.
            MethodInfo wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic);
            // The message's lParam packs client y in the high 16 bits and x in the low 16: x 300,
            // y 500 gives (500 << 16) | 300 = 32768300.
            IntPtr where = (IntPtr)(((int)at.Y << 16) | (int)at.X);
            foreach (int message in new[] { 0x201, 0x202 })   // WM_LBUTTONDOWN, WM_LBUTTONUP
                wndProc.Invoke(_drawing.Viewer, new object[] { Message.Create(_drawing.Viewer.Handle, message, (IntPtr)(message == 0x201 ? 1 : 0), where) });
            // Lets anything the two messages posted be handled before the recorded actions are
            // counted.
            Application.DoEvents();
        }

        [Fact]
        public void AMoveLetGoIsRecordedOnceThoughAClickBesideThePageOrEscapeFollows()
        {
            _drawing.Open(_drawing.MakePdf("plan.pdf"));
            PathTool path = DrawPath(100, 100, 244, 100);
            _drawing.Press("buttonItemCount");
            _drawing.Click(400, 400);
            _drawing.Click(450, 400);
            _drawing.Press("buttonSelectTool");
            CountTool count = _drawing.Controller.Tools.Tools.OfType<CountTool>().Single();
            // A note spanning page points (600, 100) to (700, 150), so (650, 125), used below, is
            // inside it.
            Annotation text = new Annotation(0) { Material = "Note", AnnotationText = "Note", FontSettings = new FontSettings() };
            text.AddPoint(new PagePoint(0, 600, 100), true);
            text.AddPoint(new PagePoint(0, 700, 150), true);
            // Built with the same selection handler as the drawn tools, so selecting and dragging
            // it works as for them.
            AnnotationTool note = new AnnotationTool(_drawing.Form.MainFormData.TallPdfView, text, _drawing.Controller.SelectionChangedHandler, path.Version);
            _drawing.Controller.Tools.Tools.Add(note);   // a note that came with the drawing
            IActionRecorder recorder = _drawing.Form.MainFormData.TallPdfView.ActionRecorder;

            // The path's end, the count's second marker and the note dragged down and let go (the move
            // recorded then), then a click beside the page and Escape (the tools' end of an edit):
            // nothing more is recorded, and one Undo takes the move back.
            Func<IMeasurementTool, PagePoint> moved = t => t == path ? path.Measurement.PathPoints[1] : t == count ? count.Measurement.Points[1] : text.Points[0];
            foreach (IMeasurementTool tool in new IMeasurementTool[] { path, count, note })
            {
                PointF from = moved(tool).PointF;
                if (tool == note)
                    from = new PointF(650, 125);   // inside the note, which moves whole
                // Each drag moves 150 points straight down the page.
                PointF to = new PointF(from.X, from.Y + 150);
                _drawing.Click(from.X, from.Y);
                _drawing.ClickClient(_drawing.ClientOf(from.X, from.Y), _drawing.ClientOf(to.X, to.Y));
                // The moved point must be within 2 points of 150 below its start; the note's first
                // corner starts at y 100, so it must end between 248 and 252.
                Assert.InRange(moved(tool).PageY, (tool == note ? 100 : from.Y) + 148, (tool == note ? 100 : from.Y) + 152);
                // Counted after the drag, so only what the click beside the page and Escape record
                // is compared.
                int actions = recorder.Actions.Count;
                ClickBesideThePage();
                tool.KeyPressed(Keys.Escape);
                Assert.Equal(actions, recorder.Actions.Count);
                _drawing.Press("buttonUndo");
                // Undo must put the point back to its start, compared to whole points.
                Assert.Equal(tool == note ? 100 : from.Y, moved(tool).PageY, 0);
            }
        }

        [Fact]
        public void BackspaceThatEmptiesTheLaterOfTwoSelectedCountsDeletesIt()
        {
            _drawing.Open(_drawing.MakePdf("plan.pdf"));
            _drawing.Press("buttonItemCount");
            // The first count gets two markers and the second, added after it, one.
            _drawing.Click(100, 100);
            _drawing.Click(150, 100);
            _drawing.Press("buttonSelectTool");
            _drawing.Press("buttonItemCount");
            _drawing.Click(100, 300);
            _drawing.Press("buttonSelectTool");
            List<CountTool> counts = _drawing.Controller.Tools.Tools.OfType<CountTool>().ToList();

            // The first selected and the second added to the selection (a Ctrl+click in the dimension
            // summary mode), then Edit in the second's menu, a marker added to it, and Backspace twice.
            _drawing.Controller.ActiveTool = counts[0];
            // AddActiveTool extends the selection rather than replacing it, so both counts are
            // selected.
            _drawing.Controller.AddActiveTool(counts[1]);
            // The private GenerateContextMenu builds the menu for the second, last selected count;
            // its Edit item lets that count take markers again.
            typeof(MainForm).GetMethod("GenerateContextMenu", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(_drawing.Form, new object[] { new Point(300, 300) });
            _drawing.Get<ContextMenuStrip>("_contextMenu").Items.Cast<ToolStripItem>().Single(i => i.Text == "Edit").PerformClick();
            _drawing.Click(150, 300);
            Assert.Equal(2, counts[1].Measurement.Points.Count);
            TestDrawing.Raise(_drawing.Form, "KeyDown", new KeyEventArgs(Keys.Back));
            // The first Backspace removes the added marker and the second the count's only other
            // one, which empties the later count and deletes it; the first count keeps both its
            // markers.
            TestDrawing.Raise(_drawing.Form, "KeyDown", new KeyEventArgs(Keys.Back));
            Assert.Equal(new IMeasurementTool[] { counts[0] }, _drawing.Controller.Tools.Tools);
            Assert.Equal(2, counts[0].Measurement.Points.Count);
        }

        [Fact]
        public void DeleteRemovesTheSelectedMeasurementAndBackspaceTheListsRows()
        {
            _drawing.Open(_drawing.MakePdf("plan.pdf"));
            _drawing.SetPageScale(100);
            DrawPath(100, 100, 244, 100);
            DrawPath(100, 400, 244, 400);
            // A click at (170, 100), on the first path between its ends, selects it.
            _drawing.Click(170, 100);
            Assert.True(_drawing.Get<ButtonItem>("buttonDelete").Enabled);

            _drawing.Press("buttonDelete");
            // The path left is the one drawn at y 400.
            Assert.Equal(400, Paths().Single().Measurement.PathPoints[0].PageY, 0);
            Assert.Single(Values());

            _drawing.List.Items[0].Selected = true;
            // In the list Backspace deletes the selected rows' measurements, as Delete does for
            // the selection on the page.
            TestDrawing.Raise(_drawing.List, "KeyDown", new KeyEventArgs(Keys.Back));
            Assert.Empty(Paths());
            Assert.Empty(Values());
        }

        [Fact]
        public void ASummaryLosesADeletedMeasurementAndGetsItBackOnUndo()
        {
            _drawing.Open(_drawing.MakePdf("plan.pdf"));
            _drawing.SetPageScale(100);
            _drawing.SetUnits(LengthUnits.Metres);
            // 144 points is 2 inches; at 1:100 that is 200 inches, 5.08 m.
            PathTool wall = DrawPath(100, 100, 244, 100);
            Summarise(wall, "Walls");
            // The summary view holds one ListView; its first row is the summary, with its name as
            // Text and its total in the second column.
            ListView tree = TestDrawing.All(_drawing.Get<ucDimensionsView>("summaryView").DimensionSummaryView).OfType<ListView>().Single();
            Func<string> walls = () => tree.Items[0].Text + " " + tree.Items[0].SubItems[1].Text;
            Assert.Equal("Walls 5.08", walls());

            _drawing.Click(170, 100);
            _drawing.Press("buttonDelete");
            // Deleting the measurement keeps the summary but drops its total to 0.
            Assert.Equal("Walls 0", walls());
            _drawing.Press("buttonUndo");
            Assert.Equal("Walls 5.08", walls());
        }

        [Fact]
        public void KeysWorkAgainAfterACellEditIsCancelled()
        {
            _drawing.Open(_drawing.MakePdf("plan.pdf"));
            _drawing.SetPageScale(100);
            DrawPath(100, 100, 244, 100);
            const int element = 5;
            Control editor = ClickCell(0, element);
            // Escape, sent as a key press to the editor, cancels the edit without changing the
            // description.
            TestDrawing.Raise(editor, "KeyPress", new KeyPressEventArgs((char)Keys.Escape));

            // the edit is over: the keys are the program's again, Ctrl+Z undoes
            TestDrawing.Raise(_drawing.Form, "KeyDown", new KeyEventArgs(Keys.Control | Keys.Z));
            // Redo can only be enabled if Ctrl+Z reached the form and undid the drawing.
            Assert.True(_drawing.Get<ButtonItem>("buttonRedo").Enabled);
        }

        [Fact]
        public void CellEditorsOpenOverTheListAgainAndAgain()
        {
            _drawing.Open(_drawing.MakePdf("plan.pdf"));
            _drawing.SetPageScale(100);
            DrawPath(100, 100, 244, 100);
            DrawPath(100, 400, 244, 400);
            const int element = 5;
            Control editor = ClickCell(0, element);
            editor.Text = "Wall";
            // Enter commits the editor's text as the first path's description.
            TestDrawing.Raise(editor, "KeyPress", new KeyPressEventArgs('\r'));
            Assert.Equal("Wall", Paths()[0].Measurement.Description);

            // the next editor shows too: the user's click on it lands in it, not in the list below
            editor = ClickCell(1, element);
            bool reached = false;
            editor.MouseDown += delegate { reached = true; };
            Point centre = editor.PointToScreen(new Point(editor.Width / 2, editor.Height / 2));
            // xdotool moves the real pointer to the editor's screen centre, waiting for the move
            // with --sync, then clicks; the test waits up to 10 seconds for it to finish.
            Process.Start("xdotool", "mousemove --sync " + centre.X + " " + centre.Y + " click 1").WaitForExit(10000);
            // Polls up to 100 times, 20 ms apart (about 2 seconds), handling messages so the
            // MouseDown handler gets its chance to run.
            for (int i = 0; i < 100 && !reached; i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            Assert.True(reached);
        }

        [Fact]
        public void HideAndShowOneMeasurementFromItsContextMenu()
        {
            _drawing.Open(_drawing.MakePdf("plan.pdf"));
            _drawing.SetPageScale(100);
            _drawing.SetUnits(LengthUnits.Metres);
            DrawPath(100, 100, 244, 100);
            // 72 points, 1 inch: 2.54 m at 1:100.
            PathTool path = DrawPath(100, 400, 172, 400);

            // Page point (136, 400) is halfway along the second path, so the menu is that path's.
            _drawing.ContextMenu(136, 400, "Hide");
            Assert.True(path.Hidden);
            Assert.StartsWith("Hidden", _drawing.List.Items[1].ToolTipText);
            // The visible-only export holds the header and the first path's row only: 2 lines.
            Assert.Equal(2, Lines(ExportTo("buttonItemExportVisible")).Length);
            _drawing.Press("buttonUndo");
            Assert.False(path.Hidden);
            Assert.StartsWith("Visible", _drawing.List.Items[1].ToolTipText);

            // A hidden measurement selected (in the list) is offered Show.
            _drawing.Press("buttonRedo");
            // Selected through the controller, as a list selection does, since a hidden
            // measurement is not clicked on the page.
            _drawing.Controller.ActiveTool = path;
            typeof(MainForm).GetMethod("GenerateContextMenu", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(_drawing.Form, new object[] { new Point(300, 300) });
            _drawing.Get<ContextMenuStrip>("_contextMenu").Items.Cast<ToolStripItem>().Single(i => i.Text == "Show").PerformClick();
            Assert.False(path.Hidden);
        }

        [Fact]
        public void DeleteIsEnabledExactlyWhileSomethingIsSelected()
        {
            _drawing.Open(_drawing.MakePdf("plan.pdf"));
            DrawPath(100, 100, 244, 100);
            ButtonItem delete = _drawing.Get<ButtonItem>("buttonDelete");
            // A click at (170, 300), away from the path, selects nothing, so Delete stays
            // disabled.
            _drawing.Click(170, 300);
            Assert.False(delete.Enabled);

            _drawing.Click(170, 100, 0, MouseButtons.Right);   // selected by a right-click, its menu open
            Assert.True(delete.Enabled);
            TestDrawing.CloseMenus();
            // Closed (the change not saved), then the next drawing opened: nothing is selected.
            Assert.Single(TestDrawing.Answer(TestDrawing.IsMessageBox, () => _drawing.Press("buttonClose"), TestDrawing.ClickButton("No")));
            Assert.False(delete.Enabled);
            _drawing.Open(_drawing.MakePdf("other.pdf"));
            Assert.False(delete.Enabled);
        }

        [Fact]
        public void ARowOrASummaryClickedInTheListsSelectsOnThePage()
        {
            _drawing.Open(_drawing.MakePdf("plan.pdf"));
            _drawing.SetPageScale(100);
            PathTool first = DrawPath(100, 100, 244, 100), second = DrawPath(100, 400, 244, 400);
            Summarise(first, "Walls");

            // Cleared first so that only row 1, the second path, is selected when the click is
            // raised.
            _drawing.List.SelectedItems.Clear();
            _drawing.List.Items[1].Selected = true;
            TestDrawing.Raise(_drawing.List, "MouseClick", new MouseEventArgs(MouseButtons.Left, 1, 10, 10, 0));
            Assert.Equal(new IMeasurementTool[] { second }, _drawing.Controller.ActiveTools);

            // A right-click on the summary selects its measurement and opens the measurement's menu.
            ListView tree = TestDrawing.All(_drawing.Get<ucDimensionsView>("summaryView").DimensionSummaryView).OfType<ListView>().Single();
            tree.Items[0].Selected = true;
            // 20 pixels right of and 5 below the row's top left corner, a point inside the
            // summary's row.
            Point node = tree.Items[0].Bounds.Location + new Size(20, 5);
            TestDrawing.Raise(tree, "MouseClick", new MouseEventArgs(MouseButtons.Right, 1, node.X, node.Y, 0));
            Assert.Equal(new IMeasurementTool[] { first }, _drawing.Controller.ActiveTools);
            ContextMenuStrip menu = _drawing.Get<ContextMenuStrip>("_contextMenu");
            Assert.True(menu.Visible && menu.Items.Cast<ToolStripItem>().Any(i => i.Text == "Delete"));
            TestDrawing.CloseMenus();
        }

        [Fact]
        public void ClearAllEmptiesThePageOnly()
        {
            // Two A4 pages, so a measurement can sit on a page other than the one shown.
            _drawing.Open(_drawing.MakePdf("plan.pdf", null, TestDrawing.A4, TestDrawing.A4));
            _drawing.SetPageScale(100);
            DrawPath(100, 100, 244, 100);
            Paths().Single().PageIndex = 1;   // as if drawn on the second page
            DrawPath(100, 200, 244, 200);

            _drawing.Press("buttonClearAll");
            // Clear All removes only the shown page's path, leaving the one moved to page index 1,
            // and clears page 0's scale.
            Assert.Equal(1, _drawing.Controller.Tools.Tools.Single().PageIndex);
            Assert.Null(_drawing.Form.MainFormData.TallPdfView.ScaleSettings(0).PageScale);
        }

        [Fact]
        public void MagnetSnapsToTheDrawingsLinesAndSetSquareKeepsTheNextPointSquareToThem()
        {
            _drawing.Open(_drawing.MakePdf("plan.pdf"));
            _drawing.Press("buttonMagnet");
            _drawing.Press("buttonSetSquare");
            Assert.True(_drawing.Get<ButtonItem>("buttonMagnet").Checked && _drawing.Get<ButtonItem>("buttonSetSquare").Checked);

            // The magnet pulls the first click at y 300 onto the horizontal line at y 297.5; the
            // set square then keeps the second point on the vertical through the first, near the y
            // clicked.
            List<PagePoint> points = DrawPath(200, 300, 260, 450).Measurement.PathPoints;
            Assert.Equal(297.5, points[0].PageY, 0);
            Assert.Equal(points[0].PageX, points[1].PageX, 0);
            Assert.InRange(points[1].PageY, 440, 460);

            // pressed again, both are off: the points stay where they are clicked
            _drawing.Press("buttonMagnet");
            _drawing.Press("buttonSetSquare");
            Assert.False(_drawing.Get<ButtonItem>("buttonMagnet").Checked || _drawing.Get<ButtonItem>("buttonSetSquare").Checked);
            // With both off, (300, 303) and (360, 450) stay within a point of where they are
            // clicked.
            points = DrawPath(300, 303, 360, 450).Measurement.PathPoints;
            Assert.InRange(points[0].PageY, 302, 304);
            Assert.InRange(points[1].PageX, 359, 361);
        }

        [Fact]
        public void TransformFlipsThePagesMeasurements()
        {
            _drawing.Open(_drawing.MakePdf("plan.pdf"));
            List<PagePoint> points = DrawPath(100, 50, 200, 50).Measurement.PathPoints;
            // Ctrl+Alt+R shows the Repair bar with the transformation and its button
            RibbonBar repair = _drawing.Get<RibbonBar>("ribbonBarRepair");
            Assert.False(repair.Visible);
            TestDrawing.Raise(_drawing.Form, "KeyDown", new KeyEventArgs(Keys.Control | Keys.Alt | Keys.R));
            Assert.True(repair.Visible);
            // The Repair bar has one combo box, the transformation, and one button that applies
            // it.
            repair.Items.OfType<ComboBoxItem>().Single().SelectedItem = eRotationType.FLIP_X;

            // A copy of the start, because the path's point itself is moved by the transform.
            PagePoint start = new PagePoint(0, points[0].PageX, points[0].PageY);

            repair.Items.OfType<ButtonItem>().Single().PerformClick();
            // A flip in x mirrors across the page width of 842: x 100 becomes 742, y unchanged, to
            // 3 decimals.
            Assert.Equal(842 - start.PageX, points[0].PageX, 3);
            Assert.Equal(start.PageY, points[0].PageY, 3);
        }

        [Fact]
        public void ApplyToGivesTheOtherPagesThePagesScale()
        {
            // Three pages, so Apply To has pages 1 and 2 to change.
            _drawing.Open(_drawing.MakePdf("plan.pdf", null, TestDrawing.A4, TestDrawing.A4, TestDrawing.A4));
            Assert.True(_drawing.Get<ButtonItem>("buttonCalibrateApplyTo").Visible);
            _drawing.SetPageScale(200);
            _drawing.SetUnits(LengthUnits.Metres);

            _drawing.Press("buttonCalibrateApplyTo");
            for (int page = 1; page < 3; page++)
            {
                IScaleSettings settings = _drawing.Form.MainFormData.TallPdfView.ScaleSettings(page);
                // Each other page must take page 0's scale of 200 and the very same Metres
                // instance.
                Assert.Equal(200, settings.PageScale);
                Assert.Same(LengthUnits.Metres, settings.LengthUnits);
            }
        }

        [Fact]
        public void CheckShowsTheConflictingScalesAndRemovesTheOneChosen()
        {
            // The page says its scale (found when it opens), the user picks another.
            _drawing.PageText = "Scale 1:50 @ A4";
            _drawing.Open(_drawing.MakePdf("plan.pdf"));
            Assert.Equal(50, _drawing.Form.MainFormData.TallPdfView.ScaleSettings(0).PageScale);
            _drawing.SetPageScale(100);
            WarningBox warning = _drawing.Get<WarningBox>("warningBox");
            // The warning box's Check button shows only while the page has conflicting scales.
            Button check = TestDrawing.All(warning).OfType<Button>().Single(b => b.Text == "Check...");
            Assert.True(check.Visible);

            string shown = null;
            Assert.Single(TestDrawing.Answer(f => f.Text == "Check the scale", () => check.PerformClick(), dialog =>
            {
                ListView sources = TestDrawing.All(dialog).OfType<ListView>().Single();
                // The dialog's labels, then each source row as scale and source, all joined by "|"
                // for the asserts below.
                shown = string.Join("|", TestDrawing.All(dialog).OfType<Label>().Select(l => l.Text)) + "|" +
                    string.Join("|", sources.Items.Cast<ListViewItem>().Select(i => i.Text + " " + i.SubItems[1].Text));
                // The auto-detected 1:50 is removed, leaving the user's 1:100, so the page has one
                // scale that the warning calls provisional.
                sources.Items.Cast<ListViewItem>().First(i => i.SubItems[1].Text.StartsWith("Auto-detected")).Selected = true;
                TestDrawing.ClickButton("Remove")(dialog);
            }));

            Assert.Contains("conflict", shown);
            Assert.Contains("1:50 Auto-detected from text on plan", shown);
            Assert.Contains("1:100 ", shown);
            IScaleSettings settings = _drawing.Form.MainFormData.TallPdfView.ScaleSettings(0);
            Assert.Equal(100, settings.PageScale);
            Assert.Equal(CalibrationStatus.OneScale, settings.GetCalibrationStatus());
            Assert.Contains("provisional", warning.Text);
        }

        #endregion

        #region Files

        [Fact]
        public void SaveAsWritesTheDrawingWithItsMeasurementsToTheNewFile()
        {
            string path = _drawing.MakePdf("plan.pdf");
            _drawing.Open(path);
            _drawing.SetPageScale(100);
            DrawPath(100, 100, 244, 100);
            string copy = Path.Combine(_drawing.Folder, "copy.pdf");
            // the autosave timer ticks: plan.qs~
            typeof(Timer).GetMethod("OnTick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(_drawing.Get<Timer>("timerAutoSave"), new object[] { EventArgs.Empty });

            Assert.Single(TestDrawing.Answer(f => f.Text == "Save As", () => _drawing.Press("buttonPearlSaveAs"), TestDrawing.SaveAs(copy)));
            Assert.Equal(copy, _drawing.Form.MainFormData.DocumentName);
            Assert.StartsWith("copy - ", _drawing.Form.Text);
            // After Save As the drawing is on the new file and counts as saved.
            Assert.False(_drawing.Controller.IsDirty);
            // the autosave follows the drawing to its new name
            Assert.True(File.Exists(Path.ChangeExtension(copy, ".qs~")));
            Assert.False(File.Exists(Path.ChangeExtension(path, ".qs~")));

            _drawing.Press("buttonItemFileClose");
            // Closed and opened again from the copy; the one path read back shows the measurements
            // were written to it.
            _drawing.Form.OpenFile(copy);
            Assert.Single(Paths());
        }

        [Fact]
        public void SaveAsWaitsForTheShapeBeingDrawn()
        {
            _drawing.Open(_drawing.MakePdf("plan.pdf"));
            _drawing.Press("buttonAreaTool");
            _drawing.Click(100, 100);
            // Two clicks leave the area unfinished, still being drawn.
            _drawing.Click(200, 100);
            string copy = Path.Combine(_drawing.Folder, "copy.pdf");

            // The Save As dialog is answered with the copy's path, then the message box with OK;
            // said[1] is that message.
            var said = TestDrawing.Answer(f => f.Text == "Save As" || TestDrawing.IsMessageBox(f), () => _drawing.Press("buttonPearlSaveAs"), TestDrawing.SaveAs(copy), TestDrawing.ClickButton("OK"));
            Assert.Contains("Please complete the Area", said[1]);
            Assert.False(File.Exists(copy));
            // The title still names plan, so the drawing was not saved anywhere.
            Assert.StartsWith("plan - ", _drawing.Form.Text);
        }

        [Fact]
        public void SaveAsToAPathThatCannotBeOpenedKeepsTheDrawingOnItsFile()
        {
            string path = _drawing.MakePdf("plan.pdf");
            _drawing.Open(path);
            DrawPath(100, 100, 244, 100);

            var said = TestDrawing.Answer(f => f.Text == "Save As" || TestDrawing.IsMessageBox(f), () => _drawing.Press("buttonPearlSaveAs"),
                TestDrawing.SaveAs(Path.Combine(_drawing.Folder, "nowhere", "copy.pdf")), TestDrawing.ClickButton("OK"));
            Assert.Contains("nowhere", said[1]);
            Assert.Equal(path, _drawing.Form.MainFormData.DocumentName);
            // The drawing stays on plan.pdf, and a plain Save to it clears the changed state.
            _drawing.Press("buttonSave");
            Assert.False(_drawing.Controller.IsDirty);
        }

        [Fact]
        public void CloseAsksToSaveAChangedDrawing()
        {
            _drawing.Open(_drawing.MakePdf("plan.pdf"));
            DrawPath(100, 100, 244, 100);

            // Only a form titled with the program's name that has a No button matches; "&" is
            // stripped because the button text may carry a mnemonic.
            Assert.Single(TestDrawing.Answer(f => f.Text == MainForm.AppName && TestDrawing.All(f).OfType<Button>().Any(b => b.Text.Replace("&", "") == "No"),
                () => _drawing.Press("buttonClose"), TestDrawing.ClickButton("No")));
            Assert.Null(_drawing.Form.MainFormData);
            Assert.Equal(MainForm.AppName, _drawing.Form.Text);
            Assert.False(_drawing.Get<ButtonItem>("buttonClose").Enabled);
        }

        [Fact]
        public void DownloadOpensTheDrawingFetched()
        {
            string server = Path.Combine(_drawing.Folder, "server"), downloads = Path.Combine(_drawing.Folder, "downloads");
            Directory.CreateDirectory(server);
            // The PDF is moved into the server folder, so the drawing can only arrive by being
            // downloaded.
            File.Move(_drawing.MakePdf("site.pdf"), Path.Combine(server, "site.pdf"));
            _drawing.Open(null);

            // With no drawing open, all with the mouse: File ▾, Download (the second entry); the download
            // list shows the server's drawings, the first chosen: OK.
            Control file = TestDrawing.All(_drawing.Form).OfType<CheckBox>().Single(c => c.Text == "File ▾");
            // The bottom centre of the File ▾ box; the script clicks 5 pixels above it, then after
            // a second 40 right and 35 down, on Download.
            Point at = file.PointToScreen(new Point(file.Width / 2, file.Height));
            string menu = string.Format("xdotool mousemove {0} {1} click 1 sleep 1 mousemove {2} {3} click 1", at.X, at.Y - 5, at.X + 40, at.Y + 35);
            TestDrawing.AtDialog("Download a drawing", "xdotool mousemove --window $W 338 318 click 1", () =>
            {
                // Run through sh so the whole xdotool sequence runs as one command line, without
                // waiting for it.
                Process.Start("sh", "-c \"" + menu + "\"");
                // Waits up to 300 × 50 ms, 15 seconds, for a drawing to open, handling messages
                // meanwhile.
                for (int i = 0; i < 300 && _drawing.Form.MainFormData == null; i++)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(50);
                }
            });
            // The fetched drawing is opened from the downloads folder, not from the server folder.
            Assert.Equal(Path.Combine(downloads, "site.pdf"), _drawing.Form.MainFormData.DocumentName);
            Assert.StartsWith("site - ", _drawing.Form.Text);
        }

        [Fact]
        public void RecentDocumentsAreOfferedInTheFileMenu()
        {
            string plan = _drawing.MakePdf("plan.pdf");
            _drawing.Open(plan);
            DrawPath(100, 100, 244, 100);
            // Saving is what puts the drawing in the recent list.
            _drawing.Press("buttonSave");
            ButtonItem recent = _drawing.Get<ButtonItem>("buttonItemRecentDocuments");
            // The list is under the application button and enabled once it has an entry.
            Assert.True(recent.Parent == _drawing.Get<BaseItem>("applicationButton1") && recent.Enabled);
            Assert.Equal(new[] { plan }, recent.SubItems.Select(i => i.Text));

            // After a restart, with another drawing open: the saved one opens from the menu.
            _drawing.Press("buttonItemFileClose");
            _drawing.Form.Dispose();
            // Disposing the form and clearing Form makes the next Open build a new form, as a
            // restart would.
            _drawing.Form = null;
            _drawing.Open(_drawing.MakePdf("other.pdf"));
            recent = _drawing.Get<ButtonItem>("buttonItemRecentDocuments");
            Assert.Equal(new[] { plan }, recent.SubItems.Select(i => i.Text));
            recent.SubItems[0].PerformClick();
            Assert.Equal(plan, _drawing.Form.MainFormData.DocumentName);
            Assert.Single(Paths());
        }

        #endregion

        #region Export

        [Fact]
        public void ExportsWriteTheListAndTheSummariesAsCsv()
        {
            string pdf = _drawing.MakePdf("plan.pdf");
            _drawing.Open(pdf);
            _drawing.SetPageScale(100);
            _drawing.SetUnits(LengthUnits.Metres);
            PathTool shown = DrawPath(100, 100, 244, 100);
            PathTool hidden = DrawPath(100, 400, 172, 400);
            // Hidden directly on the tool, without the menu.
            hidden.Hidden = true;

            string header = "\"Dim\",\"Units\",\"Element\",\"Details\"";
            string all = ExportTo("buttonItemExportAll");
            // One row per measurement in drawing order, 5.08 m then 2.54 m, with every field
            // quoted.
            Assert.Equal(new[] { header, "\"5.08\",\"m\",\"Path\",\"\"", "\"2.54\",\"m\",\"Path\",\"\"" }, Lines(all));
            // The ribbon's and the file menu's exports give the same text.
            Assert.Equal(all, ExportTo("buttonItemFileExportAll"));
            string visible = ExportTo("buttonItemExportVisible");
            Assert.Equal(new[] { header, "\"5.08\",\"m\",\"Path\",\"\"" }, Lines(visible));
            Assert.Equal(visible, ExportTo("buttonItemFileExportVisible"));

            // A summary of the first path (made from the measurement's context menu).
            _drawing.Controller.ActiveTool = shown;
            // OK without a name is refused (the message has the dialog's title), the dialog stays for it.
            var asked = TestDrawing.Answer(f => f.Text == "Measurement Summary",
                () => typeof(MainForm).GetMethod("OnCreateSummary", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(_drawing.Form, new object[] { null, EventArgs.Empty }),
                TestDrawing.ClickButton("OK"), TestDrawing.ClickButton("OK"), dialog =>
            {
                TestDrawing.All(dialog).OfType<TextBox>().Single().Text = "Walls";
                TestDrawing.ClickButton("OK")(dialog);
            });
            Assert.Contains("Please enter a name for the summary", asked[1]);
            string summary = ExportTo("buttonExportSummary");
            // The summary export has its own header, with units in the column names.
            Assert.StartsWith("Item,Sub Item,Length (m),Area (m²),Volume", summary);
            Assert.Contains("\"Walls\",,\"5.08\"", summary);

            // Export only opens its menu; External System, in either Export menu, hands the list and
            // the summaries to the outside system.
            string export = Path.ChangeExtension(pdf, ".export.txt");
            _drawing.Press("buttonRibbonExport");
            TestDrawing.CloseMenus();
            Assert.False(File.Exists(export));
            _drawing.Press("buttonItemExportSystem");
            string exported = File.ReadAllText(export);
            // The list part is compared without its trailing line break, since the summaries
            // follow it in this file.
            Assert.StartsWith(all.TrimEnd(), exported);
            Assert.Contains("\"Walls\",,\"5.08\"", exported);
            // Deleted so that the file menu's export has to write it again, with the same text.
            File.Delete(export);
            _drawing.Press("buttonItemFileExportSystem");
            Assert.Equal(exported, File.ReadAllText(export));
        }

        private static string[] Lines(string text)
        {
            // Splits on CRLF or LF and drops empty lines, so a final line break adds no element.
            return text.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
        }

        #endregion

        #region Colours and display

        [Fact]
        public void ColourSwatchColoursNewAndSelectedAreas()
        {
            _drawing.Open(_drawing.MakePdf("plan.pdf"));
            _drawing.Press("buttonAreaTool");
            // Four clicks, the last back at the first point, close a triangle.
            foreach (int[] p in new[] { new[] { 100, 100 }, new[] { 200, 100 }, new[] { 200, 200 }, new[] { 100, 100 } })
                _drawing.Click(p[0], p[1]);
            _drawing.Press("buttonSelectTool");
            AreaTool area = _drawing.Controller.Tools.Tools.OfType<AreaTool>().Single();
            _drawing.Controller.ActiveTool = area;
            Control swatch = _drawing.Get<Control>("colorCombControlAreaColour");
            Color before = swatch.BackColor;
            // The swatch clicked, and one of the dialog's colours (not an empty custom one) other
            // than its own and the area swatch's picked.
            Func<Control, Color> colourOf = c => (Color)c.GetType().GetProperty("InternalColor").GetValue(c);
            Action<Control> pick = clicked => Assert.Single(TestDrawing.Answer(f => f.Text == "Color", () => TestDrawing.Raise(clicked, "Click", EventArgs.Empty), dialog =>
            {
                // Alpha 255 leaves out empty custom slots; the clicked and the area swatch's
                // colours are left out so the change can be seen.
                Control colour = TestDrawing.All(dialog).First(c => c.GetType().Name == "SmallColorControl" && colourOf(c).A == 255
                    && colourOf(c).ToArgb() != clicked.BackColor.ToArgb() && colourOf(c).ToArgb() != swatch.BackColor.ToArgb());
                // MouseDown then Click, as a user's press on the cell gives.
                TestDrawing.Raise(colour, "MouseDown", new MouseEventArgs(MouseButtons.Left, 1, 2, 2, 0));
                TestDrawing.Raise(colour, "Click", EventArgs.Empty);
                TestDrawing.ClickButton("OK")(dialog);
            }));

            pick(swatch);
            Assert.NotEqual(before, swatch.BackColor);
            // The chosen colour is kept in the settings and given to the selected area.
            Assert.Equal(swatch.BackColor, Program.ConfigSettings.LastUsedAreaColour.Value);
            Assert.Equal(swatch.BackColor, area.Colour);

            // The count swatch leaves the selected area as it is.
            Control countSwatch = _drawing.Get<Control>("colorCombControlCount");
            // Picking for the count swatch must leave the selected area's colour alone.
            pick(countSwatch);
            Assert.Equal(countSwatch.BackColor, Program.ConfigSettings.LastUsedCountColour.Value);
            Assert.Equal(swatch.BackColor, area.Colour);
        }

        [Fact]
        public void WeightBoxShowsTheWeightPicked()
        {
            _drawing.Open(_drawing.MakePdf("plan.pdf"));
            Control box = _drawing.Get<Control>("LineWeightInput");
            // A click on the text box inside the weight box opens the line width dialog.
            TestDrawing.Answer(f => f is Welretix.Dialogs.LineWidthForm, () => TestDrawing.Raise(TestDrawing.All(box).OfType<TextBox>().Single(), "Click", EventArgs.Empty), dialog =>
            {
                TestDrawing.All(dialog).OfType<ListBox>().Single().SelectedItem = 5;
                TestDrawing.ClickButton("OK")(dialog);
            });
            Assert.Equal(5, Program.ConfigSettings.LineWidth);
            Assert.Equal("5", box.Controls[0].Text);
        }

        [Fact]
        public void HeightBoxRefusesANonNumberAndTakesTheNextEntry()
        {
            _drawing.Open(_drawing.MakePdf("plan.pdf"));
            _drawing.SetUnits(LengthUnits.Metres);
            Control box = _drawing.Get<Control>("WallHeightInput");
            Func<string, Action<Form>> type = text => dialog =>
            {
                // Each answer fills the dialog's one TextBox and presses OK.
                dialog.Controls.OfType<TextBox>().Single().Text = text;
                TestDrawing.ClickButton("OK")(dialog);
            };
            // The Height dialog comes back after the refusal: "abc" with OK, the message with OK,
            // then "2.5" with OK.
            var asked = TestDrawing.Answer(f => f.Text == "Height", () => TestDrawing.Raise(TestDrawing.All(box).OfType<TextBox>().Single(), "Click", EventArgs.Empty),
                type("abc"), TestDrawing.ClickButton("OK"), type("2.5"));
            Assert.Contains("Please enter the height as a numeric value", asked[1]);
            // 2.5 entered in metres is kept as 2500.
            Assert.Equal(2500, Program.ConfigSettings.Height, 6);
            Assert.Equal("2.5", box.Controls[0].Text);
        }

        [Fact]
        public void UntickingAKindUnderShowAllHidesItsMeasurements()
        {
            _drawing.Open(_drawing.MakePdf("plan.pdf"));
            PathTool path = DrawPath(100, 100, 244, 100);
            _drawing.Press("buttonSingleLineTool");
            _drawing.Click(100, 300);
            _drawing.Click(244, 300);
            _drawing.Press("buttonSelectTool");
            SingleLineTool line = _drawing.Controller.Tools.Tools.OfType<SingleLineTool>().Single();
            Assert.True(_drawing.Get<CheckBoxItem>("chkShowAll").Checked);

            // Unticking lines hides only the single line, not the path.
            _drawing.Get<CheckBoxItem>("chkShowLines").Checked = false;
            Assert.True(line.Hidden);
            Assert.False(path.Hidden);
            _drawing.Get<CheckBoxItem>("chkShowLines").Checked = true;
            Assert.False(line.Hidden);
        }

        [Fact]
        public void PrecisionAndFractionsShowInTheList()
        {
            _drawing.Open(_drawing.MakePdf("plan.pdf"));
            _drawing.SetPageScale(100);
            _drawing.SetUnits(LengthUnits.Metres);
            DrawPath(100, 100, 244, 100);   // 2 inches at 1:100 = 5.08 m
            ComboBoxItem precision = _drawing.Get<ComboBoxItem>("comboBoxUnitPrecision");

            // At one place 5.08 shows as 5.1, and the choice goes into the settings.
            precision.SelectedItem = "1";
            Assert.Equal(new[] { "5.1" }, Values());
            Assert.Equal(1, Program.ConfigSettings.UnitPrecision);

            _drawing.Get<SwitchButtonItem>("switchButtonUnits").Value = true;
            // 5.08 m is 16.667 ft; the pattern allows the last two digits to differ by a pixel's
            // worth.
            _drawing.SetUnits(LengthUnits.Feet);
            precision.SelectedItem = "3";
            Assert.Matches(@"^16\.6\d\d$", Values().Single());   // 16.667 to a pixel
            _drawing.Get<CheckBoxItem>("chkFractionalDisplay").Checked = true;
            // In fractions 0.667 ft shows as 8 inches: 16' 8.
            Assert.Matches("^16' 8", Values().Single());
            Assert.True(Program.ConfigSettings.FractionalDisplay);
        }

        [Fact]
        public void PrecisionAppliesAfterARestart()
        {
            string path = _drawing.MakePdf("plan.pdf");
            _drawing.Open(path);
            _drawing.Get<ComboBoxItem>("comboBoxUnitPrecision").SelectedItem = "3";
            _drawing.Form.Close();
            _drawing.Form = null;
            // Metres is put back to 2 places as a new process would have it, so only the saved
            // precision can make it 3 again.
            LengthUnits.Metres.Precision = 2;   // as a new start has it

            _drawing.Open(path);
            _drawing.SetPageScale(100);
            DrawPath(100, 100, 244, 100);
            // 5.080 at three places, the last two digits free for a pixel's worth.
            Assert.Matches(@"^5\.0\d\d$", Values().Single());   // 5.080 to a pixel
        }

        [Fact]
        public void LabelTogglesAreKept()
        {
            _drawing.Open(_drawing.MakePdf("plan.pdf"));
            // Toggled from whatever the setting is, so the test works with either default.
            _drawing.Get<CheckBoxItem>("chkShowPathMeasurements").Checked = !Program.ConfigSettings.ShowPathMeasurements;
            bool shown = Program.ConfigSettings.ShowPathMeasurements;
            Assert.Equal(shown, _drawing.Get<CheckBoxItem>("chkShowPathMeasurements").Checked);
            _drawing.Get<CheckBoxItem>("chkShowHeight").Checked = !Program.ConfigSettings.ShowHeight;
            // The file must hold the first toggle's value, in the lower case XML uses for
            // booleans.
            Assert.Contains("<ShowPathMeasurements>" + shown.ToString().ToLower() + "</ShowPathMeasurements>", File.ReadAllText(Program.SettingsFile));
        }

        #endregion

        #region Categories and Dalvolio

        [Fact]
        public void OpenCategoryListMakesItTheDrawings()
        {
            // Where an imported category list is copied.
            string lists = Path.Combine(_drawing.Folder, "categories");
            string file = Path.Combine(_drawing.Folder, "Finishes.txt");
            File.WriteAllText(file, "Walls\nDoors\n");
            _drawing.Open(_drawing.MakePdf("plan.pdf"));
            // The category list in sight (View tab, Categories ▾), each entry's text as painted while the
            // list is loaded (later paints of the area the dialog covered left out).
            _drawing.Press("ribbonTabView");
            _drawing.Get<CheckBoxItem>("chkShowCategory").Checked = true;
            // The bar's one visible button opens the category list.
            _drawing.Get<RibbonBar>("ribbonBarShowCategory").Controls.OfType<Button>().Single(b => b.Visible).PerformClick();
            ucCategoryList list = _drawing.Get<ucCategoryList>("ucCategoryList1");
            string[] painted = null;
            // Records the list's item texts at each paint, so painted holds the last paint before
            // the handler is removed.
            PaintEventHandler paint = delegate { painted = list.Items.Cast<object>().Select(list.GetItemText).ToArray(); };
            list.Paint += paint;

            // The file dialog: the file's path typed as its name, then Enter.
            TestDrawing.AtDialog("Import a category list", "xdotool mousemove --window $W 200 100 && sleep 0.3 && xdotool type --delay 20 "
                + file + " && sleep 0.3 && xdotool key Return", () =>
            {
                _drawing.Get<BaseItem>("buttonItemOpenCategory").PerformClick();
                list.Paint -= paint;
                TestDrawing.CloseMenus();
            });

            // The drawing's category list takes the file's name without its extension.
            Assert.Equal("Finishes", _drawing.Controller.DocumentCategoryID);
            Assert.True(_drawing.Controller.IsDirty);
            // The entries are sorted, Doors before Walls though the file has them the other way,
            // with (Unassigned) first.
            Assert.Equal(new[] { "(Unassigned)", "Doors", "Walls" }, list.Items.Cast<Category>().Select(c => c.Description));
            Assert.Equal(new[] { "(Unassigned)", "Doors", "Walls" }, painted);
            // The imported file is copied into the categories folder.
            Assert.True(File.Exists(Path.Combine(lists, "Finishes.txt")));
        }

        [Fact]
        public void DalvolioGetsTheSelectedPath()
        {
            using (Process dalvolio = TestDrawing.StartDalvolio(1))
            {
                // Repair mode is the one that shows the Dalvolio bar.
                _drawing.Open(_drawing.MakePdf("plan.pdf"), eOperationMode.Repair);
                Assert.True(_drawing.Get<RibbonBar>("ribbonBarDalvolio").Visible);
                _drawing.SetPageScale(100);
                _drawing.SetUnits(LengthUnits.Metres);
                DrawPath(100, 100, 244, 100);
                _drawing.Click(170, 100);
                // The button is enabled only with a measurement selected, here the path clicked.
                Assert.True(_drawing.Get<ButtonItem>("buttonItemDalvolio").Enabled);

                _drawing.Press("buttonItemDalvolio");
                // Waits up to 10 seconds for the process to take the path and exit.
                Assert.True(dalvolio.WaitForExit(10000));
                // The first line it writes has the length as 508 and as 5.08 m.
                Assert.Equal("length 508 unit 4 = 5.08 m", dalvolio.StandardOutput.ReadLine());
            }
        }

        #endregion
    }
}
