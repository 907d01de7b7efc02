/*
 * Exercises the height box, a ruler given empty or reversed ranges, in-place editing of the
 * summary list, and path tools that finish, re-open and turn an area into its outline. xUnit
 * builds a new instance for each test. The constructor switches the thread to the invariant
 * culture first and Dispose puts the saved culture back afterwards, so the decimal points in typed
 * text parse the same on every machine.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Welretix.ElementData;
using Welretix.UI;
using Xunit;

namespace Welretix.Tests
{
    // Rules of 003 that need no view of a document: the height box, in-place editing of the
    // dimensions table, and finishing, re-opening and converting a path.
    public class UITests : IDisposable
    {
        /// <summary>
        /// Read while the instance is being built, before the constructor changes it, so Dispose
        /// can restore it.
        /// </summary>
        private readonly CultureInfo _culture = Thread.CurrentThread.CurrentCulture;

        public UITests()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        }

        public void Dispose()
        {
            Thread.CurrentThread.CurrentCulture = _culture;
        }

        [Fact]
        public void HeightTypedInTheBoxIsKeptInMillimetres()
        {
            ucMeasurementInput input = new ucMeasurementInput();
            // Relies on the text box being the first child control of the input.
            TextBox box = (TextBox)input.Controls[0];
            // Keys typed before a unit is given are checked as a number (in millimetres).
            foreach (char key in "2x")
            {
                // KeyDown goes before KeyPress, as in a real keystroke; the Keys values of '2' and
                // 'X' equal their character codes, so the cast yields Keys.D2 and Keys.X.
                TestDrawing.Raise(box, "KeyDown", new KeyEventArgs((Keys)char.ToUpper(key)));
                KeyPressEventArgs press = new KeyPressEventArgs(key);
                TestDrawing.Raise(box, "KeyPress", press);
                // The digit passes through, while the letter is swallowed.
                Assert.Equal(key == 'x', press.Handled);
            }

            // The unit is set before the text, so the text is read in that unit: 2.4 m gives 2400
            // mm.
            input.LengthUnit = LengthUnits.Metres;

            box.Text = "2.4";
            Assert.Equal(2400, input.MeasurementHeight, 6);

            input.LengthUnit = LengthUnits.Feet;
            // 10 feet 6 inches is 10.5 × 304.8 = 3200.4 mm.
            box.Text = "10' 6\"";
            Assert.Equal(3200.4, input.MeasurementHeight, 6);

            // Text that is only whitespace gives a height of 0 rather than an error.
            box.Text = " ";
            Assert.Equal(0, input.MeasurementHeight);
        }

        [Fact]
        public void RulerOverAPageOfNoLengthOrTurnedAroundMarksNothing()
        {
            // Run apart, so that a ruler that never finishes its spacing fails the test instead of hanging it.
            Exception error = null;
            // A background thread cannot keep the test process alive if the ruler loops forever.
            Thread thread = new Thread(() =>
            {
                try
                {
                    foreach (DockStyle dock in new[] { DockStyle.Top, DockStyle.Left })
                    {
                        using (RulerControl ruler = new RulerControl { Dock = dock, Size = new Size(600, 600) })
                        using (Bitmap bitmap = new Bitmap(600, 600))
                        using (Graphics graphics = Graphics.FromImage(bitmap))
                        {
                            // The first end equals the start, giving a range of no length; the
                            // second lies before the start, giving a turned-around range.
                            foreach (Point end in new[] { new Point(100, 100), new Point(50, 50) })
                            {
                                ruler.SetRange(new Point(100, 100), end, 100, 100, 1.0);
                                Assert.Empty(ruler.GridOffsets);
                                // OnPaint is protected, so reflection calls it to draw onto the
                                // bitmap without showing the control.
                                typeof(Control).GetMethod("OnPaint", BindingFlags.Instance | BindingFlags.NonPublic)
                                    .Invoke(ruler, new object[] { new PaintEventArgs(graphics, new Rectangle(0, 0, 600, 600)) });
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // A failed assert on this thread would not fail the test, so the exception is
                    // kept and checked after Join.
                    error = e;
                }
            }) { IsBackground = true };
            thread.Start();
            // Gives the worker 10 seconds before calling the ruler stuck.
            Assert.True(thread.Join(10000), "the ruler never finished");
            Assert.Null(error);
        }

        [Fact]
        public void CellEditedInPlaceChangesTheMeasurementUnlessCancelled()
        {
            using (SummaryView view = new SummaryView())
            {
                // Reading Handle creates the native list view window, so editing runs against a
                // created control.
                IntPtr handle = view.Handle;
                TextBox editor = new TextBox();
                Path path = new Path(0);
                // Seven columns, with the description in column 5.
                ListViewItem item = new ListViewItem(new[] { "", "", "", "", "", "Wall", "" });
                item.Tag = path;
                view.Items.Add(item);
                const int element = 5;

                view.StartEditing(editor, item, element);
                Assert.Equal("Wall", editor.Text);
                editor.Text = "North wall";
                // Passing true commits: the path's description and the cell both take the edited
                // text, and the editor is hidden.
                view.EndEditing(true);
                Assert.Equal("North wall", path.Description);
                Assert.Equal("North wall", item.SubItems[element].Text);
                Assert.False(editor.Visible);

                view.StartEditing(editor, item, element);
                editor.Text = "South wall";
                // Passing false cancels, so both keep the earlier text.
                view.EndEditing(false);
                Assert.Equal("North wall", path.Description);
                Assert.Equal("North wall", item.SubItems[element].Text);
            }
        }

        [Fact]
        public void PathIsFinishedOpenReopenedAndAnAreaBecomesItsOutline()
        {
            PathTool tool = new PathTool(null, 0, null, new FontSettings(), Color.Red, 26, 1, 0);
            tool.Measurement.AddPoint(new PagePoint(0, 0, 0), true);
            // A single point cannot be completed.
            Assert.False(tool.Completable());
            tool.Measurement.AddPoint(new PagePoint(0, 30, 0), true);
            tool.Measurement.AddPoint(new PagePoint(0, 30, 40), true);
            Assert.False(tool.IsComplete());

            int completing = 0;
            tool.ToolCompleting += t => completing++;
            // AutoComplete raises ToolCompleting exactly once.
            tool.AutoComplete();
            Assert.Equal(1, completing);
            Assert.True(tool.IsComplete());
            // The path runs 30 from (0,0) to (30,0), then 40 to (30,40).
            Assert.Equal(70, tool.Measurement.MeasureInPageUnits(), 9); // no segment back to the start
            // Snapping passes over the segments of a selected path, which move with the selection.
            Line segment = tool.Measurement.Lines[1];
            Assert.False(tool.AlreadySelected(segment));
            tool.SelectAll();
            Assert.True(tool.AlreadySelected(segment));
            tool.DeselectAll();

            // Re-opening clears the complete state so more points can be added.
            tool.ReOpenToolToAddPoints();
            Assert.False(tool.IsComplete());

            Area area = new Area(0);
            foreach (PagePoint point in tool.Measurement.PathPoints)
            {
                area.AddPoint(point, true);
            }
            // The termination point returns to the start, adding the 50-unit closing side, so the
            // outline measures 30 + 40 + 50 = 120.
            area.AddPoint(new TerminationPagePoint(area.StartPagePoint), true);
            area.IsClosed = true;
            PathTool outline = new PathTool(null, area, null, 26);
            // Dimensionality 1 means the outline is measured as a length, not an area.
            Assert.Equal(1, outline.IMeasurement.GetDimensionality());
            Assert.Equal(120, outline.Measurement.MeasureInPageUnits(), 9);
            Assert.True(outline.IsComplete());

            SingleLineTool line = new SingleLineTool(null, 0, null, new FontSettings(), Color.Red, 26, 1, 0);
            line.Measurement.AddPoint(new PagePoint(0, 0, 0), true);
            Assert.False(line.IsComplete());
            // From (0,0) to (3,4) is 5 long, and a second point already completes a single line.
            line.Measurement.AddPoint(new PagePoint(0, 3, 4), true);
            Assert.True(line.IsComplete());
            Assert.False(line.CanBeReOpened);
        }
    }
}
