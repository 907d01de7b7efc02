// Stand-in for TallComponents PDF.NET (commercial, not available here): a page's content as shapes,
// read with PdfPig, and the plain painting of them that Page.Draw does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using UglyToad.PdfPig.Core;
using TallComponents.PDF.Transforms;

namespace TallComponents.PDF.Shapes
{
    public abstract class Shape
    {
        /// <summary>Maps the shape's coordinates to PDF user space; null means they already are.</summary>
        public Transform Transform { get; internal set; }
    }

    public class ShapeCollection : Shape, IEnumerable<Shape>
    {
        internal readonly List<Shape> Items = new List<Shape>();
        internal List<GraphicsPath> Outline;
        public IEnumerator<Shape> GetEnumerator() { return Items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>One run of text (one text-showing operation).</summary>
    public class TextShape : Shape
    {
        /// <summary>Start of the run's baseline.</summary>
        public double X { get; internal set; }
        public double Y { get; internal set; }
        /// <summary>The glyphs' box: Left and Top hold the lower-left corner (PDF y up).</summary>
        public RectangleF BoundingBox { get; internal set; }
        public string Text { get; internal set; }
        /// <summary>Font size in points.</summary>
        internal double FontSize { get; set; }
        /// <summary>Direction of the baseline in degrees, anticlockwise from the x axis.</summary>
        internal double Angle { get; set; }
    }

    /// <summary>A single straight line.</summary>
    public class LineShape : Shape
    {
        public double X { get; internal set; }
        public double Y { get; internal set; }
        public double EndX { get; internal set; }
        public double EndY { get; internal set; }
    }

    /// <summary>A path of lines and curves, stroked and/or filled.</summary>
    public class FreeHandShape : Shape
    {
        public FreeHandPathCollection Paths { get; } = new FreeHandPathCollection();
    }

    public class FreeHandPathCollection : IEnumerable<FreeHandPath>
    {
        internal readonly List<FreeHandPath> Items = new List<FreeHandPath>();
        internal int Count { get { return Items.Count; } }
        public IEnumerator<FreeHandPath> GetEnumerator() { return Items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>A subpath: a start segment, then line and Bézier segments.</summary>
    public class FreeHandPath
    {
        public FreeHandSegmentCollection Segments { get; } = new FreeHandSegmentCollection();
        public bool Closed { get; internal set; }
    }

    public class FreeHandSegmentCollection : IEnumerable<FreeHandSegment>
    {
        internal readonly List<FreeHandSegment> Items = new List<FreeHandSegment>();
        internal int Count { get { return Items.Count; } }
        public IEnumerator<FreeHandSegment> GetEnumerator() { return Items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public abstract class FreeHandSegment { }

    public class FreeHandStartSegment : FreeHandSegment
    {
        public double X { get; internal set; }
        public double Y { get; internal set; }
    }

    public class FreeHandLineSegment : FreeHandSegment
    {
        public double X1 { get; internal set; }
        public double Y1 { get; internal set; }
    }

    public class FreeHandBezierSegment : FreeHandSegment
    {
        internal double X1 { get; set; }
        internal double Y1 { get; set; }
        internal double X2 { get; set; }
        internal double Y2 { get; set; }
        public double X3 { get; internal set; }
        public double Y3 { get; internal set; }
    }

    /// <summary>Turns a PdfPig page into shapes, in content order: paths, then text runs.</summary>
    class ShapeReader
    {
        // PdfPig gives points relative to the CropBox's lower-left corner, turned by the page's
        // /Rotate; these undo that, back to PDF user space.
        readonly int _turn;
        readonly double _left, _bottom, _width, _height;

        ShapeReader(UglyToad.PdfPig.Content.Page page)
        {
            var crop = page.CropBox.Bounds;
            _turn = ((page.Rotation.Value / 90) % 4 + 4) % 4;
            _left = crop.Left; _bottom = crop.Bottom; _width = crop.Width; _height = crop.Height;
        }

        PdfPoint User(PdfPoint p)
        {
            double u = p.X, v = p.Y;
            switch (_turn)
            {
                case 1: u = _width - p.Y; v = p.X; break;
                case 2: u = _width - p.X; v = _height - p.Y; break;
                case 3: u = p.Y; v = _height - p.X; break;
            }
            return new PdfPoint(u + _left, v + _bottom);
        }

        internal static ShapeCollection Read(UglyToad.PdfPig.Content.Page page)
        {
            return new ShapeReader(page).ReadTurned(page);
        }

        ShapeCollection ReadTurned(UglyToad.PdfPig.Content.Page page)
        {
            var shapes = new ShapeCollection();
            foreach (var path in page.Paths)
            {
                if (!path.IsStroked && !path.IsFilled)
                    continue; // clipping only
                var subpaths = path.ToList();
                if (subpaths.Count == 1 && subpaths[0].Commands.Count == 2 && !subpaths[0].IsClosed()
                    && subpaths[0].Commands[0] is PdfSubpath.Move m && subpaths[0].Commands[1] is PdfSubpath.Line l)
                {
                    PdfPoint a = User(m.Location), b = User(l.To);
                    shapes.Items.Add(new LineShape { X = a.X, Y = a.Y, EndX = b.X, EndY = b.Y });
                    continue;
                }
                var shape = new FreeHandShape();
                foreach (var sub in subpaths)
                {
                    var fp = new FreeHandPath { Closed = sub.IsClosed() };
                    foreach (var c in sub.Commands)
                    {
                        if (c is PdfSubpath.Move mv)
                        {
                            PdfPoint a = User(mv.Location);
                            fp.Segments.Items.Add(new FreeHandStartSegment { X = a.X, Y = a.Y });
                        }
                        else if (c is PdfSubpath.Line ln)
                        {
                            PdfPoint a = User(ln.From), b = User(ln.To);
                            if (fp.Segments.Count == 0)
                                fp.Segments.Items.Add(new FreeHandStartSegment { X = a.X, Y = a.Y });
                            fp.Segments.Items.Add(new FreeHandLineSegment { X1 = b.X, Y1 = b.Y });
                        }
                        else if (c is PdfSubpath.CubicBezierCurve cb)
                        {
                            PdfPoint c1 = User(cb.FirstControlPoint), c2 = User(cb.SecondControlPoint), e = User(cb.EndPoint);
                            fp.Segments.Items.Add(new FreeHandBezierSegment { X1 = c1.X, Y1 = c1.Y, X2 = c2.X, Y2 = c2.Y, X3 = e.X, Y3 = e.Y });
                        }
                        else if (c is PdfSubpath.QuadraticBezierCurve qb)
                        {
                            // the same curve as a cubic
                            PdfPoint s = User(qb.StartPoint), q = User(qb.ControlPoint), e = User(qb.EndPoint);
                            fp.Segments.Items.Add(new FreeHandBezierSegment { X1 = s.X + 2 * (q.X - s.X) / 3, Y1 = s.Y + 2 * (q.Y - s.Y) / 3,
                                X2 = e.X + 2 * (q.X - e.X) / 3, Y2 = e.Y + 2 * (q.Y - e.Y) / 3, X3 = e.X, Y3 = e.Y });
                        }
                    }
                    if (fp.Segments.Count > 0)
                        shape.Paths.Items.Add(fp);
                }
                if (shape.Paths.Count > 0)
                    shapes.Items.Add(shape);
            }
            var letters = page.Letters;
            for (int i = 0; i < letters.Count;)
            {
                int j = i;
                while (j < letters.Count && letters[j].TextSequence == letters[i].TextSequence)
                    j++;
                shapes.Items.Add(MakeText(letters, i, j));
                i = j;
            }
            return shapes;
        }

        TextShape MakeText(IReadOnlyList<UglyToad.PdfPig.Content.Letter> letters, int from, int to)
        {
            var text = new System.Text.StringBuilder();
            double left = double.MaxValue, bottom = double.MaxValue, right = double.MinValue, top = double.MinValue;
            for (int k = from; k < to; k++)
            {
                var letter = letters[k];
                text.Append(letter.Value);
                var r = letter.GlyphRectangle;
                if (r.Width <= 0 && r.Height <= 0)
                    continue;
                foreach (var corner in new[] { r.BottomLeft, r.TopRight, r.TopLeft, r.BottomRight })
                {
                    PdfPoint u = User(corner);
                    left = Math.Min(left, u.X); right = Math.Max(right, u.X);
                    bottom = Math.Min(bottom, u.Y); top = Math.Max(top, u.Y);
                }
            }
            PdfPoint start = User(letters[from].StartBaseLine), end = User(letters[to - 1].EndBaseLine);
            if (left > right)
            {
                left = Math.Min(start.X, end.X); right = Math.Max(start.X, end.X);
                bottom = Math.Min(start.Y, end.Y); top = Math.Max(start.Y, end.Y);
            }
            double dx = end.X - start.X, dy = end.Y - start.Y;
            return new TextShape
            {
                X = start.X,
                Y = start.Y,
                BoundingBox = new RectangleF((float)left, (float)bottom, (float)(right - left), (float)(top - bottom)),
                Text = text.ToString(),
                FontSize = letters[from].PointSize,
                Angle = (dx == 0 && dy == 0) ? 0 : Math.Atan2(dy, dx) * 180 / Math.PI
            };
        }
    }

    /// <summary>Paints shapes plainly: every path as a black hairline, text upright along its baseline.</summary>
    static class ShapePainter
    {
        internal static void Paint(Graphics g, Page page, ShapeCollection shapes)
        {
            var state = g.Save();
            // PDF user space -> page space
            g.MultiplyTransform(new Matrix(1, 0, 0, -1, -(float)page.MediaBox.Left, (float)page.MediaBox.Top));
            if (shapes.Outline == null)
                shapes.Outline = BuildOutline(shapes);
            g.SmoothingMode = SmoothingMode.None; // libgdiplus strokes many lines slowly with anti-aliasing
            using (var pen = new Pen(Color.Black, 0))
                foreach (var part in shapes.Outline)
                    g.DrawPath(pen, part);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            var family = FontFamily.GenericSansSerif;
            float ascent = family.GetCellAscent(FontStyle.Regular) / (float)family.GetEmHeight(FontStyle.Regular);
            try
            {
                foreach (var text in Texts(shapes))
                {
                    float size = (float)Math.Max(text.FontSize, 0.5);
                    var textState = g.Save();
                    g.TranslateTransform((float)text.X, (float)text.Y);
                    g.RotateTransform((float)text.Angle);
                    g.ScaleTransform(1, -1); // upright text in a y-up space
                    using (var glyphs = new GraphicsPath())
                    {
                        glyphs.AddString(text.Text, family, (int)FontStyle.Regular, size, new PointF(0, -ascent * size), StringFormat.GenericTypographic);
                        g.FillPath(Brushes.Black, glyphs);
                    }
                    g.Restore(textState);
                }
            }
            finally
            {
                g.Restore(state);
            }
        }

        static IEnumerable<TextShape> Texts(ShapeCollection shapes)
        {
            foreach (var s in shapes)
            {
                if (s is TextShape t) yield return t;
                else if (s is ShapeCollection c) foreach (var u in Texts(c)) yield return u;
            }
        }

        /// <summary>The lines and curves as paths of at most 100 figures (libgdiplus is slow on long paths).</summary>
        static List<GraphicsPath> BuildOutline(ShapeCollection shapes)
        {
            var parts = new List<GraphicsPath>();
            AddShapes(parts, shapes);
            return parts;
        }

        static void AddShapes(List<GraphicsPath> parts, ShapeCollection shapes)
        {
            foreach (var s in shapes)
            {
                if (parts.Count == 0 || parts[parts.Count - 1].PointCount > 400)
                    parts.Add(new GraphicsPath());
                var gp = parts[parts.Count - 1];
                if (s is ShapeCollection c) AddShapes(parts, c);
                else if (s is LineShape l)
                {
                    gp.StartFigure();
                    gp.AddLine((float)l.X, (float)l.Y, (float)l.EndX, (float)l.EndY);
                }
                else if (s is FreeHandShape f)
                    foreach (var p in f.Paths)
                    {
                        gp.StartFigure();
                        PointF at = PointF.Empty;
                        foreach (var seg in p.Segments)
                        {
                            if (seg is FreeHandStartSegment st) at = new PointF((float)st.X, (float)st.Y);
                            else if (seg is FreeHandLineSegment ln)
                            {
                                var to = new PointF((float)ln.X1, (float)ln.Y1);
                                gp.AddLine(at, to);
                                at = to;
                            }
                            else if (seg is FreeHandBezierSegment bz)
                            {
                                var to = new PointF((float)bz.X3, (float)bz.Y3);
                                gp.AddBezier(at, new PointF((float)bz.X1, (float)bz.Y1), new PointF((float)bz.X2, (float)bz.Y2), to);
                                at = to;
                            }
                        }
                        if (p.Closed) gp.CloseFigure();
                    }
            }
        }
    }
}
