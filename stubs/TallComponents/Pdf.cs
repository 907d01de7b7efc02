// Stand-in for TallComponents PDF.NET (commercial, not available here): the document, its pages and
// transforms, written from the program's callers. PDFsharp reads and writes the file; PdfPig reads
// the page content (Shapes.cs).
//
// Metadata API (for PDFMetadataStore): Document.XmpMetadata is the document's raw XMP packet, the
// text of the catalog's /Metadata stream: null when the file has none. Get it after Open, parse and
// change it (e.g. with System.Xml: an rdf:Description holding the named property in its namespace),
// set it back; Write stores it as the document's /Metadata. When nobody sets it, Write keeps the
// packet the file had.
//
// Spaces: PDF user space (y up) -> page space (points, origin at the top-left corner of the
// unrotated MediaBox, y down; what the program's PagePoints are in) -> document space (a viewer's
// layout, points; rotation lives here) -> client space (pixels).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using TallComponents.PDF.Shapes;

namespace TallComponents.PDF
{
    /// <summary>A page's display rotation (the PDF /Rotate entry, clockwise), numbered in anticlockwise
    /// quarter turns: the program turns a page anticlockwise with +1 and clockwise with +3.</summary>
    public enum Orientation
    {
        Rotate0 = 0,
        Rotate270 = 1,
        Rotate180 = 2,
        Rotate90 = 3,
        OrientationRotated90Cw = Rotate90,
        OrientationRotated180Cw = Rotate180,
        OrientationRotated270Cw = Rotate270,
        Right = Rotate90,
        Left = Rotate270
    }

    /// <summary>The file is not a PDF or cannot be read as one.</summary>
    public class InvalidPdfException : Exception
    {
        public InvalidPdfException(string message, Exception inner) : base(message, inner) { }
    }

    /// <summary>The document is encrypted and the password given (if any) does not open it.</summary>
    public class WrongPasswordException : Exception
    {
        public WrongPasswordException(string message) : base(message) { }
    }

    /// <summary>A rectangle in PDF user space (y up).</summary>
    public class Rectangle
    {
        public Rectangle(double left, double bottom, double right, double top)
        {
            Left = Math.Min(left, right); Right = Math.Max(left, right);
            Bottom = Math.Min(bottom, top); Top = Math.Max(bottom, top);
        }
        public double Left { get; private set; }
        public double Bottom { get; private set; }
        internal double Right { get; private set; }
        internal double Top { get; private set; }
        public double Width { get { return Right - Left; } }
        public double Height { get { return Top - Bottom; } }
    }

    /// <summary>
    /// A PDF document. Open reads the whole stream into memory, so the caller may truncate and reuse
    /// the stream for Write. Viewers showing this document follow Open, Close and rotation.
    /// </summary>
    public class Document
    {
        byte[] _bytes;
        string _password;
        bool _encrypted;
        string _xmp;
        readonly PageCollection _pages = new PageCollection();
        internal UglyToad.PdfPig.PdfDocument _pig;

        /// <summary>Raised after Open, Close or a page's rotation change (for the viewers).</summary>
        internal event EventHandler Changed;

        public PageCollection Pages { get { return _pages; } }
        public bool HasDocument { get { return _bytes != null; } }

        /// <summary>The raw XMP packet of the document (see the top of this file); null if none.</summary>
        public string XmpMetadata { get { return _xmp; } set { _xmp = value; } }

        public void Open(Stream stream) { Open(stream, null); }

        public void Open(Stream stream, string password)
        {
            var buffer = new MemoryStream();
            stream.CopyTo(buffer);
            byte[] bytes = buffer.ToArray();
            if (Encoding.ASCII.GetString(bytes, 0, Math.Min(bytes.Length, 1024)).IndexOf("%PDF-", StringComparison.Ordinal) < 0)
                throw new InvalidPdfException("Not a PDF file.", null);
            bool readOnly;
            PdfDocument pdf = Load(bytes, password, out readOnly);
            var pages = new List<Page>();
            for (int i = 0; i < pdf.PageCount; i++)
            {
                PdfPage p = pdf.Pages[i];
                var box = p.MediaBox;
                int quarter = ((p.Rotate / 90) % 4 + 4) % 4;
                pages.Add(new Page(this, i, new Rectangle(box.X1, box.Y1, box.X2, box.Y2), (Orientation)((4 - quarter) % 4)));
            }
            Close();
            _bytes = bytes;
            _password = password;
            _encrypted = !string.IsNullOrEmpty(password); // a password opened it: it is kept on Write
            PdfDictionary meta = pdf.Internals.Catalog.Elements.GetDictionary("/Metadata");
            if (meta != null && meta.Stream != null)
                _xmp = Encoding.UTF8.GetString(meta.Stream.UnfilteredValue).TrimStart('\uFEFF');
            _pages.Set(pages);
            OnChanged();
        }

        /// <summary>
        /// Opens the bytes with PDFsharp for changing; an encrypted file opened without its owner
        /// password opens read-only (Save copies its pages into a new document).
        /// </summary>
        static PdfDocument Load(byte[] bytes, string password, out bool readOnly)
        {
            bool asked = false;
            Exception error = null;
            Func<PdfDocumentOpenMode, PdfDocument> open = mode =>
            {
                asked = false;
                try { return PdfReader.Open(new MemoryStream(bytes), password, mode, args => { asked = true; args.Abort = true; }); }
                catch (Exception e) { error = e; return null; }
            };
            readOnly = false;
            PdfDocument pdf = open(PdfDocumentOpenMode.Modify);
            if (pdf == null && asked)
            {
                readOnly = true;
                pdf = open(PdfDocumentOpenMode.Import);
                if (pdf == null && asked)
                    throw new WrongPasswordException(string.IsNullOrEmpty(password)
                        ? "The document needs a password." : "The password is wrong.");
            }
            if (pdf == null)
                throw new InvalidPdfException("Invalid PDF file." + (error == null ? "" : " " + error.Message), error);
            return pdf;
        }

        /// <summary>
        /// Writes the document with its pages' rotation and XmpMetadata. Should it fail, the bytes
        /// it was opened from are written instead and the error is thrown.
        /// </summary>
        public void Write(Stream stream)
        {
            if (_bytes == null)
                throw new InvalidOperationException("No document is open.");
            byte[] output;
            try
            {
                output = Save();
            }
            catch
            {
                stream.Write(_bytes, 0, _bytes.Length);
                throw;
            }
            stream.Write(output, 0, output.Length);
            _bytes = output;
            if (_pig != null) { _pig.Dispose(); _pig = null; }
        }

        byte[] Save()
        {
            bool readOnly;
            PdfDocument pdf = Load(_bytes, _password, out readOnly);
            if (readOnly)
            {
                // opened with the user password only: PDFsharp writes no such document, so its
                // pages go into a new one, which gets the same user password below
                PdfDocument source = pdf;
                pdf = new PdfDocument();
                foreach (PdfPage page in source.Pages)
                    pdf.AddPage(page);
            }
            for (int i = 0; i < _pages.Count; i++)
                pdf.Pages[i].Rotate = 90 * ((4 - (int)_pages[i].Orientation) % 4);
            if (_encrypted)
            {
                pdf.SecuritySettings.UserPassword = _password;
                pdf.SecuritySettings.OwnerPassword = _password;
            }
            PdfDictionary meta = null;
            if (_xmp != null)
            {
                // PDFsharp replaces the catalog's /Metadata with a packet of its own when it saves,
                // after it has chosen the objects to write: ours is written (and encrypted) with
                // the rest, and the catalog is pointed back at it below.
                meta = new PdfDictionary(pdf);
                meta.Elements["/Type"] = new PdfName("/Metadata");
                meta.Elements["/Subtype"] = new PdfName("/XML");
                meta.CreateStream(Encoding.UTF8.GetBytes(_xmp));
                pdf.Internals.AddObject(meta);
                pdf.Internals.Catalog.Elements["/Metadata"] = meta.Reference;
            }
            var output = new MemoryStream();
            pdf.Save(output, false);
            byte[] bytes = output.ToArray();
            if (meta != null)
            {
                var generated = pdf.Internals.Catalog.Elements.GetReference("/Metadata");
                if (generated.ObjectNumber != meta.Reference.ObjectNumber)
                    Repoint(bytes, generated.ObjectNumber, meta.Reference.ObjectNumber);
            }
            return bytes;
        }

        /// <summary>
        /// Rewrites "/Metadata from 0 R" as "/Metadata to 0 R" in place (padded with spaces, so no
        /// offset moves). PDFsharp numbers its packet after all other objects, so `to` is never longer.
        /// </summary>
        static void Repoint(byte[] bytes, int from, int to)
        {
            string text = Encoding.GetEncoding("ISO-8859-1").GetString(bytes);
            string old = "/Metadata " + from + " 0 R";
            int at = text.IndexOf(old, StringComparison.Ordinal);
            if (at < 0 || text.IndexOf(old, at + 1, StringComparison.Ordinal) >= 0)
                throw new InvalidOperationException("The XMP metadata could not be stored.");
            string repl = ("/Metadata " + to + " 0 R").PadRight(old.Length);
            Encoding.ASCII.GetBytes(repl, 0, repl.Length, bytes, at);
        }

        public void Close()
        {
            bool had = _bytes != null;
            _bytes = null; _password = null; _xmp = null; _encrypted = false;
            if (_pig != null) { _pig.Dispose(); _pig = null; }
            _pages.Set(new List<Page>());
            if (had)
                OnChanged();
        }

        internal void OnChanged()
        {
            if (Changed != null)
                Changed(this, EventArgs.Empty);
        }

        /// <summary>The page as PdfPig reads it (one parse per document, kept until Close/Write).</summary>
        internal UglyToad.PdfPig.Content.Page PigPage(int index)
        {
            if (_pig == null)
                _pig = UglyToad.PdfPig.PdfDocument.Open(_bytes, new UglyToad.PdfPig.ParsingOptions { Password = _password ?? "" });
            return _pig.GetPage(index + 1);
        }
    }

    /// <summary>The pages of a document, zero-based; the same Page object for an index each time.</summary>
    public class PageCollection : IEnumerable<Page>
    {
        List<Page> _pages = new List<Page>();
        internal void Set(List<Page> pages) { _pages = pages; }
        public int Count { get { return _pages.Count; } }
        public Page this[int index] { get { return _pages[index]; } }
        public IEnumerator<Page> GetEnumerator() { return _pages.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class Page
    {
        readonly Document _document;
        Orientation _orientation;
        ShapeCollection _shapes;

        internal Page(Document document, int index, Rectangle mediaBox, Orientation orientation)
        {
            _document = document;
            Index = index;
            MediaBox = mediaBox;
            _orientation = orientation;
        }

        /// <summary>Zero-based position in Document.Pages.</summary>
        public int Index { get; private set; }
        /// <summary>The MediaBox in PDF user space.</summary>
        public Rectangle MediaBox { get; private set; }
        /// <summary>Unrotated width of the page in points.</summary>
        public double Width { get { return MediaBox.Width; } }
        /// <summary>Unrotated height of the page in points.</summary>
        public double Height { get { return MediaBox.Height; } }

        /// <summary>Display rotation of the page; written back by Document.Write.</summary>
        public Orientation Orientation
        {
            get { return _orientation; }
            set
            {
                if (_orientation == value)
                    return;
                _orientation = value;
                if (_document != null)
                    _document.OnChanged();
            }
        }

        /// <summary>
        /// The page's lines, curves and text runs in PDF user space (each shape's Transform is null:
        /// its coordinates are already absolute). Read once; the same collection is returned again.
        /// Content PdfPig cannot read gives no shapes.
        /// </summary>
        public ShapeCollection CreateShapes()
        {
            if (_shapes == null)
            {
                try
                {
                    _shapes = ShapeReader.Read(_document.PigPage(Index));
                }
                catch (Exception e)
                {
                    System.Diagnostics.Trace.WriteLine("Page " + (Index + 1) + " content not read: " + e.Message);
                    _shapes = new ShapeCollection();
                }
            }
            return _shapes;
        }

        /// <summary>
        /// Paints the white page and the lines and text of CreateShapes (not a renderer: no images,
        /// fills or fonts). The caller's transform is taken as page space turned by the page's
        /// Orientation about its top-left corner, the way the caller turns it (translate by Width or
        /// Height, then rotate); so the page is painted turned back by that, as it lies in page space.
        /// </summary>
        public void Draw(System.Drawing.Graphics graphics)
        {
            var state = graphics.Save();
            using (var turn = new System.Drawing.Drawing2D.Matrix())
            {
                switch (Orientation)
                {
                    case Orientation.Rotate90: turn.Translate((float)Width, 0); turn.Rotate(90); break;
                    case Orientation.Rotate180: turn.Translate((float)Width, (float)Height); turn.Rotate(180); break;
                    case Orientation.Rotate270: turn.Translate(0, (float)Height); turn.Rotate(270); break;
                }
                turn.Invert();
                graphics.MultiplyTransform(turn);
            }
            DrawContent(graphics);
            graphics.Restore(state);
        }

        /// <summary>Paints the page with the graphics in page space (what the viewers use).</summary>
        internal void DrawContent(System.Drawing.Graphics graphics)
        {
            graphics.FillRectangle(System.Drawing.Brushes.White, 0, 0, (float)Width, (float)Height);
            ShapePainter.Paint(graphics, this, CreateShapes());
        }
    }
}

namespace TallComponents.PDF.Transforms
{
    /// <summary>An affine transform; callers use it as a GDI+ matrix.</summary>
    public abstract class Transform
    {
        /// <summary>A new GDI+ matrix equal to this transform (the caller owns it).</summary>
        public abstract System.Drawing.Drawing2D.Matrix CreateGdiMatrix();
    }

    /// <summary>A transform given by the six elements of a GDI+ matrix.</summary>
    public class MatrixTransform : Transform
    {
        readonly float[] _elements;
        public MatrixTransform(System.Drawing.Drawing2D.Matrix matrix) { _elements = matrix.Elements; }
        public override System.Drawing.Drawing2D.Matrix CreateGdiMatrix()
        {
            var e = _elements;
            return new System.Drawing.Drawing2D.Matrix(e[0], e[1], e[2], e[3], e[4], e[5]);
        }
    }
}

namespace TallComponents.PDF.Navigation
{
    /// <summary>Where a pages viewer is: its current page.</summary>
    public class Destination
    {
        internal Destination(Page page) { Page = page; }
        public Page Page { get; private set; }
    }
}
