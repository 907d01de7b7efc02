/*
 * Draws an annotation's rich text (RTF) onto a Graphics. Setting Rtf reads the text through a
 * hidden RichTextBox into paragraphs (with their alignment) of runs that share one font, size,
 * style and colour; the result is kept until a different Rtf is set. Draw lays the runs out word
 * by word, wrapping at the width of the layout area, aligns each line and draws it with
 * DrawString, after moving the origin to the area's top left corner, rotating by the given angle
 * and scaling the text by xFactor.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using System.Windows.Forms;

namespace Welretix.UI
{
    public class RichTextBoxDrawer
    {
        private class Run
        {
            public string Text;
            public Font Font;
            public Color Colour;
        }

        private class Paragraph
        {
            public HorizontalAlignment Alignment;
            public Font Font;
            public List<Run> Runs = new List<Run>();
        }

        private class Piece
        {
            public string Text;
            public Run Run;
            public float Width;
        }

        private readonly RichTextBox _reader = new RichTextBox();
        private string _rtf;
        private List<Paragraph> _paragraphs = new List<Paragraph>();

        /// <summary>
        /// The RTF to draw; text that is not RTF throws ArgumentException.
        /// </summary>
        public string Rtf
        {
            get { return _rtf; }
            set
            {
                if (value == _rtf)
                {
                    return;
                }
                _paragraphs = ReadParagraphs(value);
                _rtf = value;
            }
        }

        private List<Paragraph> ReadParagraphs(string rtf)
        {
            List<Paragraph> paragraphs = new List<Paragraph>();
            if (string.IsNullOrEmpty(rtf))
            {
                return paragraphs;
            }

            _reader.Rtf = rtf;
            string text = _reader.Text;
            int start = 0;
            while (start < text.Length)
            {
                int end = text.IndexOf('\n', start);
                if (end < 0)
                {
                    end = text.Length;
                }

                // The paragraph's first character carries its alignment and, when the paragraph is
                // empty, the font that sets the height of its line.
                _reader.Select(start, 1);
                Paragraph paragraph = new Paragraph();
                paragraph.Alignment = _reader.SelectionAlignment;
                paragraph.Font = _reader.SelectionFont;

                Run run = null;
                StringBuilder runText = null;
                for (int i = start; i < end; i++)
                {
                    _reader.Select(i, 1);
                    Font font = _reader.SelectionFont;
                    Color colour = _reader.SelectionColor;
                    if (run == null || !run.Font.Equals(font) || run.Colour != colour)
                    {
                        if (run != null)
                        {
                            run.Text = runText.ToString();
                        }
                        run = new Run();
                        run.Font = font;
                        run.Colour = colour.IsEmpty ? Color.Black : colour;
                        runText = new StringBuilder();
                        paragraph.Runs.Add(run);
                    }
                    runText.Append(text[i]);
                }
                if (run != null)
                {
                    run.Text = runText.ToString();
                }

                paragraphs.Add(paragraph);
                start = end + 1;
            }
            return paragraphs;
        }

        /// <summary>
        /// Draws the text into layoutArea (in the units of the graphics' current transform),
        /// rotated by angleDegrees about the area's top left corner, with the text scaled by xFactor.
        /// </summary>
        public void Draw(Graphics g, RectangleF layoutArea, float xFactor, int angleDegrees)
        {
            GraphicsState state = g.Save();
            try
            {
                g.TranslateTransform(layoutArea.Left, layoutArea.Top);
                g.RotateTransform(angleDegrees);
                g.ScaleTransform(xFactor, xFactor);
                float width = layoutArea.Width / xFactor;

                using (StringFormat format = (StringFormat)StringFormat.GenericTypographic.Clone())
                {
                    format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap;
                    float y = 0;
                    foreach (Paragraph paragraph in _paragraphs)
                    {
                        y = DrawParagraph(g, format, paragraph, width, y);
                    }
                }
            }
            finally
            {
                g.Restore(state);
            }
        }

        private float DrawParagraph(Graphics g, StringFormat format, Paragraph paragraph, float width, float y)
        {
            List<Piece> line = new List<Piece>();
            float lineWidth = 0;
            foreach (Run run in paragraph.Runs)
            {
                foreach (string word in Words(run.Text))
                {
                    Piece piece = new Piece();
                    piece.Text = word;
                    piece.Run = run;
                    piece.Width = g.MeasureString(word, run.Font, PointF.Empty, format).Width;
                    if (line.Count > 0 && width > 0 && lineWidth + piece.Width > width)
                    {
                        y = DrawLine(g, format, paragraph, line, width, y);
                        line.Clear();
                        lineWidth = 0;
                    }
                    line.Add(piece);
                    lineWidth += piece.Width;
                }
            }
            return DrawLine(g, format, paragraph, line, width, y);
        }

        /// <summary>
        /// Splits text into words, each keeping the spaces that follow it.
        /// </summary>
        private static IEnumerable<string> Words(string text)
        {
            int start = 0;
            for (int i = 1; i <= text.Length; i++)
            {
                if (i == text.Length || (text[i] != ' ' && text[i - 1] == ' '))
                {
                    yield return text.Substring(start, i - start);
                    start = i;
                }
            }
        }

        private float DrawLine(Graphics g, StringFormat format, Paragraph paragraph, List<Piece> line, float width, float y)
        {
            if (line.Count == 0)
            {
                return y + paragraph.Font.GetHeight(g);
            }

            float ascent = 0;
            float descent = 0;
            float lineWidth = 0;
            foreach (Piece piece in line)
            {
                float pieceAscent = Ascent(g, piece.Run.Font);
                ascent = System.Math.Max(ascent, pieceAscent);
                descent = System.Math.Max(descent, piece.Run.Font.GetHeight(g) - pieceAscent);
                lineWidth += piece.Width;
            }
            // Spaces ending the line do not count when it is aligned.
            Piece last = line[line.Count - 1];
            lineWidth -= last.Width - g.MeasureString(last.Text.TrimEnd(' '), last.Run.Font, PointF.Empty, format).Width;

            float x = 0;
            if (width > 0 && paragraph.Alignment == HorizontalAlignment.Center)
            {
                x = (width - lineWidth) / 2;
            }
            else if (width > 0 && paragraph.Alignment == HorizontalAlignment.Right)
            {
                x = width - lineWidth;
            }

            foreach (Piece piece in line)
            {
                using (Brush brush = new SolidBrush(piece.Run.Colour))
                {
                    g.DrawString(piece.Text, piece.Run.Font, brush, x, y + ascent - Ascent(g, piece.Run.Font), format);
                }
                x += piece.Width;
            }
            return y + ascent + descent;
        }

        /// <summary>
        /// The height of the font above its baseline.
        /// </summary>
        private static float Ascent(Graphics g, Font font)
        {
            FontFamily family = font.FontFamily;
            return font.GetHeight(g) * family.GetCellAscent(font.Style) / family.GetLineSpacing(font.Style);
        }
    }
}
