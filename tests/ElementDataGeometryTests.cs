/*
 * Tests the geometry of measurements on a PDF page. They cover lengths and areas in page points
 * scaled up to real inches, counts of placed points, refusal of points from another page, and
 * paper sizes found from page dimensions or names. They also cover nearest points and crossings of
 * lines, rotating and flipping points, bounding rectangles, copies kept apart from their
 * originals, and XML written for list properties. The Add helper builds paths and areas from flat
 * coordinate pairs, and most tests then call Close or measure the result. Each test builds its own
 * objects, so no measurement is shared between tests.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using Welretix.ElementData;
using Welretix.ElementData.Attributes;
using Welretix.ElementData.Interfaces;
using Xunit;

namespace Welretix.Tests
{
    // Measurements on a page: page units are PDF points, 72 to the inch. A scale factor of 100
    // (1:100) turns one inch of paper into 100 inches of the real thing.
    public class ElementDataGeometryTests
    {
        /// <summary>
        /// Reads xy as x, y pairs, so it needs an even count. An odd count would read past the
        /// array. Each point takes path.PageIndex, so it always passes the page check, and the same
        /// object comes back typed as T, so Area keeps its own members.
        /// </summary>
        private static T Add<T>(T path, params double[] xy) where T : Path
        {
            for (int i = 0; i < xy.Length; i += 2)
            {
                path.Add(new PagePoint(path.PageIndex, xy[i], xy[i + 1]), true);
            }
            return path;
        }

        // Only 001's ScaleSettings implements IScaleSettings, so GetMeasurementText is not reached
        // here; the scale enters through GetMeasuredValueInInchs, as that method does it.
        [Fact]
        public void PathLengthOnThePageScalesToTheRealLength()
        {
            // The two legs are 72 pt and 144 pt, which sum to 216 pt.
            Path path = Add(new Path(0), 0, 0, 72, 0, 72, 144); // 1 in, then 2 in of paper
            Assert.Equal(216, path.MeasureInPageUnits(), 9);

            // 216 pt / 72 is 3 in of paper, and at 1:100 that is 300 in.
            double inches = path.GetMeasuredValueInInchs(100);
            Assert.Equal(300, inches, 9);
            // 300 in × 0.0254 m is 7.62 m.
            Assert.Equal(7.62, LengthUnits.Inches.ConvertLength(inches, LengthUnits.Metres), 9);
        }

        [Fact]
        public void SelfCrossingOutlineMeasuresBothLobes()
        {
            // A bow tie crossing itself at (72, 72): two triangles of 144 x 72 / 2, which a plain
            // signed sum would cancel.
            Area area = Add(new Area(0), 0, 0, 144, 144, 144, 0, 0, 144);
            area.Close();
            // Each lobe is 144 × 72 / 2 = 5184, so the total is 10368. A signed sum would give
            // +5184 − 5184 = 0.
            Assert.Equal(2 * 72 * 72, area.MeasureInPageUnits(), 6);

            // 10368 pt² / 72² is 2 in² of paper. An area scales by the square of 100, so 2 × 10000
            // = 20000 in².
            double squareInches = area.GetMeasuredValueInInchs(100);
            Assert.Equal(20000, squareInches, 6);
            // 20000 in² × 645.16 mm² is 12,903,200 mm², which is 12.9032 m².
            Assert.Equal(12.9032, LengthUnits.Metres.ConvertAreaFromMM(LengthUnits.Inches.ConvertAreaToMM(squareInches)), 6);
        }

        [Fact]
        public void ClosingAnOutlineDropsARepeatedStartAndJoinsItsEnds()
        {
            // The last pair repeats the start. Close drops it, leaving 3 points, and the closing
            // edge from (10, 10) back to (0, 0) becomes the VirtualLine at index 2. The triangle's
            // area is 10 × 10 / 2 = 50.
            Area area = Add(new Area(0), 0, 0, 10, 0, 10, 10, 0, 0);
            area.Close();
            Assert.Equal(3, area.PathPoints.Count);
            Assert.IsType<VirtualLine>(area.Lines[2]);
            Assert.Equal(50, area.MeasureInPageUnits(), 6);

            // Two points enclose nothing, so the area stays 0 after Close.
            Area twoPoints = Add(new Area(0), 0, 0, 10, 0);
            twoPoints.Close();
            Assert.Equal(0, twoPoints.MeasureInPageUnits());
        }

        [Fact]
        public void CountIsTheNumberOfPlacedPoints()
        {
            var count = new Count(2);
            count.Add(new PagePoint(2, 10, 10), true);
            count.Add(new PagePoint(2, 20, 10), true);
            // A point added with false is still counted, so the total is 3.
            count.Add(new PagePoint(2, 5, 5), false);
            Assert.Equal(3, count.MeasureInPageUnits());
            Assert.Equal("3", count.GetMeasurementText(null, true));

            // The argument is a new PagePoint equal to the second one placed. Removing it shows
            // that points are matched by value, not by reference.
            count.DeletePoint(new PagePoint(2, 20, 10));
            Assert.Equal("2", count.GetMeasurementText(null, true));
        }

        [Fact]
        public void PointsFromAnotherPageAreRefused()
        {
            Path path = Add(new Path(1), 0, 0);
            var count = new Count(1);
            count.Add(new PagePoint(1, 0, 0), true);
            var elsewhere = new PagePoint(2, 5, 5);

            // Each refused call throws before changing anything, as the Single checks below show.
            Assert.Throws<ArgumentOutOfRangeException>(() => path.Add(elsewhere, true));
            Assert.Throws<ArgumentOutOfRangeException>(() => path.Insert(elsewhere, 1));
            Assert.Throws<ArgumentOutOfRangeException>(() => path.MovePoint(0, elsewhere));
            Assert.Throws<ArgumentOutOfRangeException>(() => count.Add(elsewhere, true));
            Assert.Throws<ArgumentOutOfRangeException>(() => count.MovePoint(0, elsewhere));
            Assert.Single(path.PathPoints);
            Assert.Single(count.Points);

            // Inserting needs points to insert between.
            Assert.Throws<ArgumentOutOfRangeException>(() => new Path(1).Insert(new PagePoint(1, 0, 0), 0));
        }

        [Theory]
        [InlineData(595, 842, "A4")]      // portrait, in points
        [InlineData(2384, 1684, "A1")]    // landscape
        [InlineData(615.6, 792, "Letter")] // 8.55 x 11 in: within 1%
        [InlineData(626.4, 792, null)]    // 8.7 x 11 in: no paper that close
        public void PaperSizeIsFoundFromPageDimensions(double widthPoints, double heightPoints, string name)
        {
            // Points are turned into inches first. For example, 595 × 842 is about 8.26 × 11.69
            // in. Landscape order is accepted too. Letter's 8.5 in width is 0.6% from 8.55 but
            // 2.4% from 8.7, so only the first is found.
            PaperSize size = PaperSizes.FindBySize(widthPoints / 72, heightPoints / 72);
            Assert.Equal(name, size?.Name);
        }

        [Fact]
        public void PaperSizeIsFoundByNameInAnyCase()
        {
            // "a3" finds "A3". A scale text such as "1:100" is no paper name, so it gives null.
            Assert.Equal("A3", PaperSizes.Find("a3").Name);
            Assert.Null(PaperSizes.Find("1:100"));
        }

        [Fact]
        public void LineGivesItsNearestPointAndItsCrossing()
        {
            var line = new Line(new PagePoint(0, 0, 0), new PagePoint(0, 10, 0));
            // The projection of (4, 3) onto the horizontal segment is (4, 0), at distance 3.
            Line.NearestPointInfo near = line.CaclulateNearestPoint(new PagePoint(0, 4, 3));
            Assert.Equal(4, near.NearestPointOnLine.PageX, 6);
            Assert.Equal(0, near.NearestPointOnLine.PageY, 6);
            Assert.Equal(3, near.PageDistance, 6);

            var crossing = new Line(new PagePoint(0, 5, -5), new PagePoint(0, 5, 5));
            // The vertical line x = 5 crosses at (5, 0). CalcIntersection reports the same
            // crossing through DoIntersect.
            Assert.Equal(new PagePoint(0, 5, 0), line.GetIntersectionWith(crossing));
            Assert.True(Line.CalcIntersection(line, crossing).DoIntersect);
        }

        [Theory]
        [InlineData(-3, 4, 0)]  // before the start
        [InlineData(13, 4, 10)] // past the end
        public void NearestPointStaysOnTheSegment(double x, double y, double nearestX)
        {
            var line = new Line(new PagePoint(0, 0, 0), new PagePoint(0, 10, 0));
            // The nearest point is clamped to the ends. (−3, 4) goes to (0, 0) and (13, 4) to (10,
            // 0), and both are √(9 + 16) = 5 away.
            Line.NearestPointInfo near = line.CaclulateNearestPoint(new PagePoint(0, x, y));
            Assert.Equal(new PagePoint(0, nearestX, 0), near.NearestPointOnLine);
            Assert.Equal(5, near.PageDistance, 9);
        }

        [Theory]
        [InlineData(0, 5, 10, 5)]   // parallel
        [InlineData(5, 1, 5, 5)]    // the other line stops short
        [InlineData(10, -5, 10, 5)] // meets only at this line's end
        public void LinesThatDoNotCrossGiveNoIntersection(double x1, double y1, double x2, double y2)
        {
            var line = new Line(new PagePoint(0, 0, 0), new PagePoint(0, 10, 0));
            var other = new Line(new PagePoint(0, x1, y1), new PagePoint(0, x2, y2));
            // A crossing beyond either segment counts as none, and so does a touch only at this
            // line's end. IntersectsWith and GetIntersectionWith agree on this.
            Assert.False(line.IntersectsWith(other));
            Assert.Null(line.GetIntersectionWith(other));
        }

        [Theory]
        [InlineData(eRotationType.NONE, 2, 5)]
        [InlineData(eRotationType.ROTATE, 5, 2)]
        [InlineData(eRotationType.FLIP_X, 98, 5)]
        [InlineData(eRotationType.FLIP_Y, 2, 195)]
        [InlineData(eRotationType.ROTATE_FLIP_X, 95, 2)]
        [InlineData(eRotationType.ROTATE_FLIP_Y, 5, 198)]
        public void MeasurementsAreRotatedOrFlippedOnThePage(eRotationType how, double x, double y)
        {
            // Every kind of measurement holds the point (2, 5) on a page 100 wide and 200 high.
            Path path = Add(new Path(0), 2, 5);
            var line = new Line(new PagePoint(0, 2, 5), new PagePoint(0, 2, 5));
            var count = new Count(0);
            count.Add(new PagePoint(0, 2, 5), true);
            var note = new Annotation(0);
            note.Points.Add(new PagePoint(0, 2, 5));

            foreach (AbstractMeasurement m in new AbstractMeasurement[] { path, line, count, note })
            {
                // On a 100 × 200 page, FLIP_X maps x to 100 − 2 = 98 and FLIP_Y maps y to 200 − 5
                // = 195. ROTATE swaps the point to (5, 2). ROTATE_FLIP_X then gives 100 − 5 = 95,
                // and ROTATE_FLIP_Y gives 200 − 2 = 198. All four kinds must land on the same
                // point.
                m.RotatePoints(100, 200, how);
            }
            foreach (PagePoint p in new[] { path.PathPoints[0], line.StartPagePoint, line.EndPagePoint, count.Points[0], note.Points[0] })
            {
                Assert.Equal(x, p.PageX, 9);
                Assert.Equal(y, p.PageY, 9);
            }
        }

        [Fact]
        public void FullBoundsCoverEveryPointOfACountOrANote()
        {
            var count = new Count(0);
            count.Add(new PagePoint(0, 10, 10), true);
            count.Add(new PagePoint(0, 50, 30), true);
            count.Add(new PagePoint(0, 20, 80), true);
            // The points span 10 to 50 in x and 10 to 80 in y, which gives 40 × 70. With true, the
            // result is a zero-size rectangle at the first point.
            Assert.Equal(new RectangleF(10, 10, 40, 70), count.BoundingRect(false));
            Assert.Equal(new RectangleF(10, 10, 0, 0), count.BoundingRect(true));

            var note = new Annotation(0);
            // With no points the note gives RectangleF.Empty.
            Assert.Equal(RectangleF.Empty, note.BoundingRect(false)); // nothing drawn yet
            note.Points.Add(new PagePoint(0, 50, 40));
            note.Points.Add(new PagePoint(0, 10, 10)); // dragged up and to the left
            // The second corner lies above and left of the first, yet the rectangle is still
            // normalised to (10, 10) with size 40 × 30.
            Assert.Equal(new RectangleF(10, 10, 40, 30), note.BoundingRect(false));
        }

        [Fact]
        public void ACopiedCountOrNoteIsEditedApartFromItsOriginal()
        {
            var count = new Count(0);
            count.Add(new PagePoint(0, 2, 5), true);
            count.Add(new PagePoint(0, 7, 5), true);
            count.Close();
            // The copy carries IsClosed over, but it holds its own point list. Adding to it and
            // rotating it leave the original's two points as they were.
            var countCopy = new Count(count);
            countCopy.Add(new PagePoint(0, 9, 9), true);
            countCopy.RotatePoints(100, 200, eRotationType.ROTATE_FLIP_X);
            Assert.True(countCopy.IsClosed);
            Assert.Equal(new[] { new PagePoint(0, 2, 5), new PagePoint(0, 7, 5) }, count.Points);

            var note = new Annotation(0) { AnnotationText = "Skirting", RotationAngle = 90, IsClosed = true };
            note.Points.Add(new PagePoint(0, 2, 5));
            // The text, angle and closed state are carried over. As with Count, the copy's points
            // are kept apart from the note's.
            var noteCopy = new Annotation(note);
            noteCopy.Points.Add(new PagePoint(0, 9, 9));
            noteCopy.RotatePoints(100, 200, eRotationType.FLIP_Y);
            Assert.Equal("Skirting", noteCopy.AnnotationText);
            Assert.Equal(90, noteCopy.RotationAngle);
            Assert.True(noteCopy.IsClosed);
            Assert.Equal(new[] { new PagePoint(0, 2, 5) }, note.Points);
        }

        // A measurement that lists other items, written as its SubItems and ItemIDs elements.
        private class GroupedCount : Count
        {
            /// <summary>
            /// The expected XML has SubItems before ItemIDs, matching Order 20 then 21.
            /// </summary>
            [CustomXMLSerialisable(Order = 20)]
            public List<string> SubItems { get; set; }

            [CustomXMLSerialisable(Order = 21)]
            public List<string> ItemIDs { get; set; }
        }

        [Fact]
        public void WritingListsOfItemsOverAndOverBuildsNoNewAssemblies()
        {
            var grouped = new GroupedCount { Points = new List<PagePoint>(), SubItems = new List<string> { "Walls" }, ItemIDs = new List<string> { "7" } };
            Func<string> write = () =>
            {
                var text = new System.IO.StringWriter();
                // Fragment conformance lets the writer accept elements that lack a single root.
                using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { ConformanceLevel = ConformanceLevel.Fragment }))
                {
                    grouped.WriteXml(writer);
                }
                return text.ToString();
            };
            string xml = write();
            Assert.Contains("<SubItems><string>Walls</string></SubItems><ItemIDs><string>7</string></ItemIDs>", xml);

            // The count is taken only after the first write, so any one-off loading that write
            // causes is not counted. Ten further writes must give the same text and load no
            // assembly.
            int assemblies = AppDomain.CurrentDomain.GetAssemblies().Length;
            for (int i = 0; i < 10; i++)
            {
                Assert.Equal(xml, write());
            }
            Assert.Equal(assemblies, AppDomain.CurrentDomain.GetAssemblies().Length);
        }
    }
}
