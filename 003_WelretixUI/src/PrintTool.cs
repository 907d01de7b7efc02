/*
 * Lets the user place a paper-sized rectangle over the current PDF page, shows it as tiles in the
 * viewer, and prints those tiles through the WinForms printing classes. The rectangle is kept in
 * page coordinates in m_printPageRect and sized from the paper's working area, PrintScale and the
 * view's page scale. Changing PrintScale rebuilds it, and the mouse handlers move or resize it in
 * client pixels and convert the result back to page space. Printing runs in a fixed order:
 * PrinterDialog builds the list of source rectangles from the tile grid, then each PrintPage call
 * draws the first entry and removes it until the list is empty. GetPrintScale and SizePrintPage
 * use the same formula in opposite directions, so a scale found for a rectangle gives back a paper
 * rectangle of that size.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.Text;
using System.Windows.Forms;

using Welretix.ElementData;
using TallComponents.PDF;
using TallComponents.PDF.Controls.WinForms;
using Welretix.ElementData.Interfaces;


namespace Welretix.UI
{
    /// <summary>
    /// The paint handler, the three mouse handlers and the print callbacks share the rectangle and
    /// drag fields below without copying them, so a change made by one is what the next one sees.
    /// </summary>
    public class PrintTool
    {
        /// <summary>
        /// Raised from PrinterDialog after the user confirms a dialog whose paper size, orientation
        /// or margins differ from PageSettings; the handler receives the document's updated page
        /// settings, and no repaint is requested in that case.
        /// </summary>
        public event PrintPageChangedEventHandler PaperChanged;

        #region Private Properties

        /// <summary>
        /// Viewer that supplies the current page index, the page/client coordinate transforms, the
        /// page scale, the rotation and the drawing of page content; the methods that measure or
        /// draw all go through it.
        /// </summary>
        private IPDFView PDFView { get; set; }
        /// <summary>
        /// Paper geometry used to size the print rectangle; Print and PrinterSetup load it into the
        /// print document, and PrintPage replaces it with the settings the printer reports for the
        /// sheet being printed.
        /// </summary>
        public PageSettingsProxy PageSettings { get; set; }
        private string FileName { get; set; }

        #endregion

        #region Public Properities
        /// <summary>
        /// Denominator of the ratio shown as 1:PrintScale; with a page scale of 1, the default of
        /// 100 makes each point of paper cover 100 page units.
        /// </summary>
        private double m_printScale=100;
       
       public double PrintScale
       {
           get
           {
               return this.m_printScale;
           }
           set
           {
              // Stored before ResizePrintPage runs because SizePrintPage reads PrintScale to size
              // the new rectangle; an existing rectangle keeps its top-left anchor and only its
              // size changes.
              m_printScale=value;
               this.ResizePrintPage();
           }
       }

        #endregion

        #region Private Members
        /// <summary>
        /// Height, in the paper's units, of the band kept free at the foot of each sheet for
        /// DrawSummary; SizePrintPage, PaperSizeRatio, GetPrintScale and PrintPage all subtract it,
        /// so they agree on the usable area.
        /// </summary>
        private int m_SummaryHeight = 15;
        /// <summary>
        /// Passed to DrawImage when printing; set at construction and through the write-only
        /// DisplayText.
        /// </summary>
        private bool m_displayText;
        /// <summary>
        /// Rectangle being drawn in user-defined mode, in page coordinates; OnPaint shows it
        /// dashed, and OnMouseUp turns it into the print rectangle and clears it.
        /// </summary>
        private RectangleF? m_userDefinedPrintPageRect;
        /// <summary>
        /// The same rectangle in client pixels as the mouse left it, not normalised: its X and Y
        /// stay at the mouse-down point, and its size goes negative while dragging up or left.
        /// </summary>
        private RectangleF? m_userDefinedClientPrintRect;
        /// <summary>
        /// Last client-pixel form of the print rectangle, written by GetClientRect during hit tests
        /// and by ConvertPrintScreenToPage; the resize branches of OnMouseMove start from it, so
        /// each move builds on the previous one.
        /// </summary>
        private Rectangle? m_ClientPrintRect;
        /// <summary>
        /// Switches the tool into user-defined mode: corners become grabbable, edge drags stop
        /// keeping the paper aspect ratio, and a press outside the tiles starts a new rectangle.
        /// </summary>
        private bool m_drawUserDefinedPrintRect;
        /// <summary>
        /// Edge found by the last hit test: 1 top, 2 right, 3 bottom, 4 left, -1 none. The corner
        /// index below uses 0 top-left, 1 top-right, 2 bottom-right, 3 bottom-left, -1 none.
        /// </summary>
        private int m_selectedLineIndex = -1;
        private int m_selectedPointIndex = -1;
        /// <summary>
        /// What the last press grabbed: nothing, a left/right or top/bottom edge, the inside of a
        /// tile, or a corner on one of the two diagonals.
        /// </summary>
        enum ePrintSectionSelection
        {
            NONE,
            BOARDER_VERTICAL,
            BOARDER_HORIZONTAL,
            PAGE,
            POINT_PLUS45,
            POINT_MINUS45
        }
        /// <summary>
        /// Held from OnMouseDown until OnMouseUp resets it to NONE; OnMouseMove chooses its branch
        /// from it.
        /// </summary>
        private ePrintSectionSelection m_selected = ePrintSectionSelection.NONE;
        #endregion

        #region Public Methods

        List<PagePoint> points;


        /// <summary>
        /// Gates the three mouse handlers; while it is false they do nothing, although GetCursor
        /// still hit-tests.
        /// </summary>
        bool m_SelectMode; public bool SelectMode { get { return m_SelectMode; } set { m_SelectMode = value; } }


        /// <summary>
        /// Read by PointHitTest: in the crop and info-view modes edges and corners cannot be
        /// grabbed.
        /// </summary>
        private eOperationMode _operationMode;

        /// <summary>
        /// Leaves PDFView and PageSettings unset and Rows and Columns at zero, so no tiles are
        /// produced until they are assigned.
        /// </summary>
        public PrintTool() { }
        /// <summary>
        /// Starts with a 1x1 tile grid and new PageSettings; the print rectangle itself is built on
        /// the first read of PrintPageRect, when the view can map coordinates.
        /// </summary>
        public PrintTool(IPDFView pdfView, string fileName, bool displayText, eOperationMode operationMode)
        {
            this.FileName = fileName;
            this.PDFView = pdfView;
            this.PageSettings = new PageSettingsProxy();
            this.Rows = 1; this.Columns = 1;
            this.m_displayText = displayText;
            points = new List<PagePoint>();
            _operationMode = operationMode;
        }

        public bool DisplayText
        {
            set { m_displayText = value; }
        }

        // zero printpage rect and let the next query resize it
        public void NullPrintPageRect()
        {
            this.m_printPageRect = null;
        }
        private RectangleF? m_printPageRect;
        /// <summary>
        /// Print area in page coordinates; its width or height can be negative when the page's axes
        /// run against the client's, and the Fix/Unfix helpers flip that when going to pixels. The
        /// getter builds it from the current view when unset.
        /// </summary>
        public RectangleF PrintPageRect
        {
            get
            {
                if (!m_printPageRect.HasValue) m_printPageRect = GetInitialPrintPageRect();
                return m_printPageRect.Value;
            }
            set
            {
                m_printPageRect = value;
            }
        }

        /// <summary>
        /// Eager form of NullPrintPageRect: rebuilds the rectangle at once, anchored at the view's
        /// current top-left corner.
        /// </summary>
        public void ResetPrintPageRect()
        {
            m_printPageRect = GetInitialPrintPageRect();
        }



        /// <summary>
        /// Serves both as the mode switch and to pick navy rather than red for tile outlines and
        /// labels.
        /// </summary>
        public bool DrawUserDefinedPrintRect
        {
            get { return this.m_drawUserDefinedPrintRect; }
            set { m_drawUserDefinedPrintRect = value; }
        }

        public RectangleF? UserDefinedPrintPageRect
        {
            get { return this.m_userDefinedPrintPageRect; }
            set { this.m_userDefinedPrintPageRect = value; }
        }
        #endregion

        #region Printing

        /// <summary>
        /// Passed through to DrawImage for each printed sheet; Print sets it just before the dialog
        /// so PrintPage sees the current list.
        /// </summary>
        private List<ITool> m_tools;

        /// <summary>
        /// Source areas in page coordinates, one per tile, built by PrinterDialog; PrintPage
        /// consumes it from the front, so a dialog has to run again before each print job.
        /// </summary>
        private List<Rectangle> m_pageRectangles;

        /// <summary>
        /// Reset by PrinterDialog and counted up once per printed sheet.
        /// </summary>
        private int PageCount { get; set; }

        /// <summary>
        /// Set up and print this document.
        /// </summary>
        public void Print(List<ITool> tools)
        {
            this.m_tools = tools;
            // Create a printer document.
            PrintDocument printDocument = new PrintDocument();
            printDocument.PrintPage += PrintPage;
            // Paper and printer come from the proxy, so the dialog opens on the settings the
            // preview was laid out for.
            printDocument.DefaultPageSettings = PageSettings.GetInternalSettings();
            printDocument.PrinterSettings = printDocument.DefaultPageSettings.PrinterSettings;

           // If the user wants to print it...
            if (PrinterDialog(printDocument) == DialogResult.OK)
            {
                try
                {
                    // The dialog has already built m_pageRectangles; Print fires PrintPage once
                    // per sheet until HasMorePages is false.
                    printDocument.Print();
                }
                catch (Exception ex)
                {
                    // Errors thrown while printing are shown in a message box and not rethrown.
                    MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Shows the same dialog without printing, so the user can change printer or paper; a
        /// change still reaches listeners through PaperChanged, and m_pageRectangles is rebuilt as
        /// a side effect.
        /// </summary>
        public void PrinterSetup()
        {
            PrintDocument printDocument = new PrintDocument();
            printDocument.PrintPage += PrintPage;
            printDocument.DefaultPageSettings = PageSettings.GetInternalSettings();
            printDocument.PrinterSettings = printDocument.DefaultPageSettings.PrinterSettings;

            // If the user wants to print it...
            PrinterDialog(printDocument);
        }


        /// <summary>
        /// Returns None without showing anything when the view has no current page or no tiles;
        /// otherwise returns the dialog's result, after pushing the chosen paper back into the
        /// document and either raising PaperChanged or repainting.
        /// </summary>
        private DialogResult PrinterDialog(PrintDocument printDocument)
        {
            DialogResult printResult = DialogResult.None;
            PageCount = 0;

            // on 64 bit systems the extended windows print dialog is used
            bool use64bitPrinterDialog = false;
            // IntPtr.Size is 8 in a 64-bit process, so the flag follows the bitness of the process
            // rather than of the system.
            if (IntPtr.Size == 8) use64bitPrinterDialog = true;

            int pageIndex = this.PDFView.GetCurrentPageIndex();
            if (pageIndex < 0) return printResult;

            // Built before the dialog so a following Print uses the tiles as they are now; an
            // empty grid, such as Rows or Columns of 0, stops here.
            this.m_pageRectangles = CreatePageRectanglesForPrinting(pageIndex);

            if (this.m_pageRectangles.Count < 1) return printResult;

            PrintDialog printDialog = new PrintDialog();
            if (use64bitPrinterDialog) printDialog.UseEXDialog = true;
            printDialog.AllowCurrentPage = true;
            printDialog.AllowSelection = false;
            printDialog.AllowSomePages = true;
            printDialog.Document = printDocument;

            // the dialog starts from the document's paper and orientation (Mono's printer settings keep A4 portrait)
            printDocument.PrinterSettings.DefaultPageSettings.PaperSize = printDocument.DefaultPageSettings.PaperSize;
            printDocument.PrinterSettings.DefaultPageSettings.Landscape = printDocument.DefaultPageSettings.Landscape;
            printResult = printDialog.ShowDialog(); // Get result, if not okay then exit

            if (printResult == DialogResult.OK)
            {
                bool pageSettingsChanged = false;
                // PageSettings is a reference type, so this alias edits the document's own default
                // page settings; the paper, orientation and source copied into it are what the
                // following Print call uses.
                PageSettings tempPageSettings = printDocument.DefaultPageSettings;
                tempPageSettings.PrinterSettings = printDocument.PrinterSettings;
                tempPageSettings.PaperSize = printDocument.PrinterSettings.DefaultPageSettings.PaperSize;
                tempPageSettings.Landscape = printDocument.PrinterSettings.DefaultPageSettings.Landscape;
                tempPageSettings.PaperSource = printDocument.PrinterSettings.DefaultPageSettings.PaperSource;

                // A difference in orientation, paper size or any of the four margins counts as a
                // change; switching A4 portrait to landscape, for instance, flips Landscape and
                // trips the first test.
                if (PageSettings.Landscape != tempPageSettings.Landscape) pageSettingsChanged = true;
                if ((PageSettings.PaperSize.Height != tempPageSettings.PaperSize.Height) ||
                    (PageSettings.PaperSize.Width != tempPageSettings.PaperSize.Width)) pageSettingsChanged = true;
                if ((this.PageSettings.Margins.Bottom != tempPageSettings.Margins.Bottom) ||
                    (this.PageSettings.Margins.Left != tempPageSettings.Margins.Left) ||
                    (this.PageSettings.Margins.Right != tempPageSettings.Margins.Right) ||
                    (this.PageSettings.Margins.Top != tempPageSettings.Margins.Top)) pageSettingsChanged = true;

                if (pageSettingsChanged)
                {
                    // A change goes out only through the event; the viewer is repainted directly
                    // only when nothing changed.
                    if (this.PaperChanged != null)
                    {
                        PageSettingsChangedEventArgs ea = new PageSettingsChangedEventArgs(tempPageSettings);
                        this.PaperChanged(this, ea);
                    }
                }
                else
                {
                    PDFView.Invalidate();
                }
            }
            return printResult;
        }

        /// <summary>
        /// Maps the preview tiles back to page coordinates: each client tile is unnormalised
        /// against the raw print rectangle, and its top-left and bottom-right corners go through
        /// the inverted page-to-client matrix. This gives the source area DrawImage prints for that
        /// tile.
        /// </summary>
        private List<Rectangle> CreatePageRectanglesForPrinting(int pageIndex)
        {
            // this function creates an array of rectangles on the print document that
            // represent the source page regions that the print page example represents

            List<Rectangle> pageRectangles = GetPageClientRectangles(pageIndex);
            Page page = PDFView.GetPage(pageIndex);
            System.Drawing.Drawing2D.Matrix transform = PDFView.Page2ClientTransform(page);
            
            // to go from client to pdf doc, invert the matrix
            transform.Invert();
            
            // Raw client form of the print rectangle, possibly with a negative size;
            // UnfixClientRect takes its signs and sizes from it.
            Rectangle printClientRect = GetPageClientRect(page,PrintPageRect);

            List<Rectangle> printDocumentRectangles = new List<Rectangle>();
            // The inverted matrix is disposed when the loop ends, because a Matrix holds an
            // unmanaged GDI+ object.
            using (transform)
            {
                foreach (Rectangle clientRect in pageRectangles)
                {
                    Rectangle unFixedRect = UnfixClientRect(clientRect, printClientRect);
                    // we want to take each corner of the clientrect to the
                    // pdf document rect
                    Point[] corners = new Point[2];
                    corners[0] = new Point(unFixedRect.Left,unFixedRect.Top);
                    corners[1] = new Point(unFixedRect.Right,unFixedRect.Bottom);
                    // The Point overload rounds the results to whole page units.
                    transform.TransformPoints(corners);
                    // we expect the output to arrive like:
                    // Corner[0] as top left and Corner[1] as bottom right.
                    Rectangle clientPageRect = new Rectangle(corners[0].X,corners[0].Y, corners[1].X - corners[0].X, corners[1].Y - corners[0].Y);
                    printDocumentRectangles.Add(clientPageRect);
                }
            }

            return printDocumentRectangles;
        }

        // The 'ev' parameter holds information about printer etc.
        private void PrintPage(object sender, PrintPageEventArgs ev)
        {
            PageCount++;
            // Hundredths of an inch drawn as points scaled by 0.72: Mono's printer graphics place
            // text in points whatever the page unit (its lines follow the unit).
            ev.Graphics.PageUnit = GraphicsUnit.Point;
            ev.Graphics.ResetTransform(); // Mono hands each sheet the same Graphics: the scale is not to add up
            // For example, a left margin of 100 hundredths of an inch lands at 72 points, one
            // inch.
            ev.Graphics.ScaleTransform(0.72f, 0.72f);
            // From here on, SizePrintPage, PaperSizeRatio and GetPrintScale use the sheet the
            // printer reports rather than the preview settings.
            PageSettings = new PageSettingsProxy(ev.PageSettings);
            int pageIndex = PDFView.GetCurrentPageIndex();
            // With no current page the sheet is left blank and HasMorePages keeps its default of
            // false, ending the job.
            if (pageIndex < 0) return;

            Rectangle marginBounds = ev.MarginBounds;
            Rectangle printRect = marginBounds;
            printRect.Height -= m_SummaryHeight; // Shrink area to print to accomodate summary text
            // Fits the print rectangle's aspect ratio into the area, anchored at the top-left
            // margin corner.
            printRect = GetPrintRectangle(printRect, this.PrintPageRect, this.PDFView.ScaleSettings(pageIndex).PageScale.Value);

            // The first remaining tile is the source area and printRect the destination, passed
            // along with the printer's DPI.
            PDFView.DrawImage(ev.Graphics
                , pageIndex
                , m_pageRectangles[0]
                , printRect, ev.Graphics.DpiX, ev.Graphics.DpiY
                , m_tools
                , m_displayText);
            
            // Drawn after the page content, so the footer sits on top.
            DrawSummary(ev, this.PDFView.ScaleSettings(pageIndex));

            m_pageRectangles.RemoveAt(0); // shrink the page list for more checking later
            ev.HasMorePages = (m_pageRectangles.Count > 0);  // continue if more pages left
        }


        /// <summary>
        /// Returns printRect shrunk along one axis so that a rectangle with docRect's aspect ratio
        /// fills it, keeping X and Y; the signs of docRect are dropped through Math.Abs.
        /// </summary>
        private Rectangle GetPrintRectangle(Rectangle printRect, RectangleF docRect,double pageScale)
        {
            // resize doc rect to the paper printable area.

            double l_paperWidth = PageSettings.Bounds.Width;

            double docRatio = Math.Abs(docRect.Width / docRect.Height);

            double printRatio = Math.Abs(printRect.Width * 1.0 / printRect.Height);
                        
            double l_width = 0;
            double l_height = 0;
            double l_scale = 0;

            int pageIndex = this.PDFView.GetCurrentPageIndex();

            // set the rectangle we are paining within based on the document aspect ratio
            if (docRatio < printRatio)
            {
                // The document is narrower than the area, so the full height is used. For an area
                // of 627x939 and a document of 45144x68688, the ratios are 0.657 < 0.668, giving
                // height 939 and width 45144*939/68688 = 617.
                l_height = printRect.Height;
                l_scale = (float)l_height / docRect.Height;
                l_width = Math.Abs(docRect.Width*l_scale);
            }
            else
            {
                // The document is as wide as the area or wider in proportion, so the full width is
                // used and the height derived from it.
                l_width = printRect.Width;
                l_scale = (float)l_width / docRect.Width;
                l_height = Math.Abs(docRect.Height* l_scale);
            }
            // Transform the document client rects to the print document rects.
            printRect.Width = Convert.ToInt32(Math.Round(l_width, 0));
            printRect.Height = Convert.ToInt32(Math.Round(l_height, 0));

            return printRect;
        }


        /// <summary>
        /// Writes a one-line footer with the product version and the 1:PrintScale ratio into the
        /// band reserved by m_SummaryHeight at the foot of the margin area.
        /// </summary>
        private void DrawSummary(PrintPageEventArgs ev, IScaleSettings iScaleSettings)
        {
            String strVersion;
            FileVersionInfo ver;
            try
            {
                // Version of a named executable, looked up relative to the working directory; any
                // failure, such as the file not being there, falls back to the running
                // application's version.
                ver = FileVersionInfo.GetVersionInfo("qsRun.exe");
                strVersion = "V" + ver.FileMajorPart + "." + ver.FileMinorPart + "." + ver.FileBuildPart + "." + ver.FilePrivatePart;
            }
            catch (Exception)
            {
                strVersion = Application.ProductVersion;
            }

            Rectangle marginBounds = ev.MarginBounds;

            StringBuilder summaryText = new StringBuilder();
            summaryText.Append("Welretix ");
            summaryText.Append(strVersion);

            summaryText.Append(" Print ratio: 1:");
            summaryText.Append(PrintScale);

            // Top of the band that PrintPage kept free by shrinking printRect by the same height.
            PointF textOrigin = new PointF(marginBounds.Left, marginBounds.Bottom - m_SummaryHeight);
            Font StandardFont = new Font("Arial", 6.0f);
            try
            {
                string text = summaryText.ToString();
                SizeF size = ev.Graphics.MeasureString(text, StandardFont);
                // Translucent white (alpha 160) behind the text keeps it legible over page
                // content.
                Brush whiteBrush = new SolidBrush(Color.FromArgb(160, Color.White));
                try
                {
                    ev.Graphics.FillRectangle(whiteBrush, new RectangleF(textOrigin, size));
                }
                finally
                {
                    if (whiteBrush != null) whiteBrush.Dispose();
                }
                ev.Graphics.DrawString(text, StandardFont, Brushes.Gray, textOrigin.X, textOrigin.Y);
            }
            finally
            {
                if (StandardFont != null) StandardFont.Dispose();
            }
        }

        #endregion

        #region Print Preview

        /// <summary>
        /// Tile grid size for GetPageClientRectangles; the parameterised constructor sets both to
        /// 1.
        /// </summary>
        public int Rows { private get; set; }
        public int Columns { private get; set; }

        /// <summary>
        /// Shades everything in the clip rectangle outside the print tiles with translucent blue
        /// and outlines and labels each tile. Then it draws the user-defined rectangle being
        /// dragged, if there is one.
        /// </summary>
        public void OnPaint(PaintEventArgs e)
        {
            // Printable area:
            int currentPageIndex = PDFView.GetCurrentPageIndex();
            if (currentPageIndex < 0) return;


            using Region region = new Region(e.ClipRectangle);

            // Without a page scale no tiles are drawn and the whole clip area is shaded.
            if (PDFView.ScaleSettings(currentPageIndex).PageScale != null)
            {
                List<Rectangle> rects = GetPageClientRectangles(currentPageIndex);
                foreach (Rectangle clientRect in rects)
                {
                    DrawPrintPages(e, region, clientRect, false);
                }
            }

            using (Brush drawBrush = new SolidBrush(Color.FromArgb(100, Color.Blue)))
            {
                e.Graphics.FillRegion(drawBrush, region);
            }

            // Next, continue if user wants to have a user defined print area.
            if (UserDefinedPrintPageRect != null)
            {
                // Flipped to a positive size and swapped for rotated pages, the same way as the
                // tiles.
                Rectangle p = FixDimensions(GetPageClientRect(PDFView.GetPage(currentPageIndex),
                    UserDefinedPrintPageRect.Value));
                DrawPrintPages(e, region, p, true);
            }

        }

        /// <summary>
        /// Lays out Columns x Rows copies of the normalised print rectangle edge to edge, column by
        /// column. For example, a 100x150 rectangle at (10,20) with 2 columns and 2 rows gives
        /// (10,20), (10,170), (110,20), (110,170).
        /// </summary>
        private List<Rectangle> GetPageClientRectangles(int pageIndex)
        {
            List<Rectangle> clientRectangles = new List<Rectangle>();

            Rectangle printPageRect = FixDimensions(GetPageClientRect(PDFView.GetPage(pageIndex), PrintPageRect));
            int top = printPageRect.Top;
            int left = printPageRect.Left;
            int width = printPageRect.Width;
            int height = printPageRect.Height;

            for (int j = 0; j < Columns; j++)
            {
                int xPos = left + j * width;
                // count down by row
                for (int i = 0; i < Rows; i++)
                {      
                    int yPos = top + i * height;                
                    Rectangle clientRect = new Rectangle(xPos, yPos, width, height);
                    
                    clientRectangles.Add(clientRect);
                }
            }
            return clientRectangles;
        }

        /// <summary>
        /// Removes the rectangle from the caller's shading region, then outlines it; futureRegion
        /// marks the user-defined rectangle still being drawn, which gets a dashed red outline and
        /// no label.
        /// </summary>
        private void DrawPrintPages(PaintEventArgs e, Region region, Rectangle printClientRect,bool futureRegion)
        {
            region.Exclude(printClientRect);
            if (futureRegion)
            {
                using (Pen strokePen = new Pen(Color.Red))
                {
                    strokePen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                    e.Graphics.DrawRectangle(strokePen, printClientRect);
                }
            }
            else
            {
                if (this.DrawUserDefinedPrintRect)
                    e.Graphics.DrawRectangle(Pens.Navy, printClientRect);
                else
                    e.Graphics.DrawRectangle(Pens.Red, printClientRect);

                DrawText(e.Graphics, printClientRect);
            }
        }

        /// <summary>
        /// Converts a page-space rectangle to client pixels through its two corners; the result is
        /// not normalised, so width or height is negative when an axis runs the other way.
        /// </summary>
        private Rectangle GetPageClientRect(Page page, RectangleF rect)
        {
            // take each corner of the the 'rect' and transform it to the client window
            PointF[] corners = new PointF[2];
            corners[0] = new PointF(rect.Left, rect.Top);
            corners[1] = new PointF(rect.Right, rect.Bottom);

            using (System.Drawing.Drawing2D.Matrix transform = PDFView.Page2ClientTransform(page))
                transform.TransformPoints(corners);

            int left = (int)Math.Round(corners[0].X, 0);
            int right = (int)Math.Round(corners[1].X, 0);
            int top = (int)Math.Round(corners[0].Y, 0);
            int bottom = (int)Math.Round(corners[1].Y, 0);

            return new Rectangle(left, top, right - left, bottom - top);
        }

        /// <summary>
        /// Label cache: DrawText builds it on first use, and ResizePrintPage clears it so a new
        /// paper name is picked up.
        /// </summary>
        private string PageSizeText { get; set; }

        /// <summary>
        /// Labels a tile with the paper name and the 1:PrintScale ratio, centred, at the largest
        /// power-of-two font size whose text stays within 75% of the tile in both directions.
        /// </summary>
        private void DrawText(Graphics g, Rectangle printClientRect)
        {
            // The cache stays null when PageSettings is null, and the label then starts with an
            // empty first line.
            if (PageSizeText == null) GeneratePageSizeText();

            // Create font
            FontSettings fs = new FontSettings();
            fs.FontName = "Arial";
            StringFormat stringFormat = new StringFormat();
            stringFormat.Alignment = StringAlignment.Center;
            stringFormat.LineAlignment = StringAlignment.Center;
            int l_fontSize = 1;
            string text = PageSizeText + "\n1:"+PrintScale.ToString();
            Font font = null;
            SizeF sizeString;
            // Adjust font descriptor as long as it is smaller than 75% of the rectangle
            do
            {
                // Doubles from 2 until the text overflows; on a 400x300 tile where size 16 fits
                // and size 32 is wider than 300, the loop ends at 32.
                l_fontSize = l_fontSize * 2;
                if (font != null) font.Dispose();
                font = new Font(fs.FontName, l_fontSize);
                sizeString = g.MeasureString(text, font);
            } while (!((sizeString.Width > 0.75f * printClientRect.Width) || (sizeString.Height > 0.75f * printClientRect.Height)));

            // Reduce font size / Recall font
            l_fontSize = l_fontSize / 2;
            // Steps back to the last size that fitted, 16 in the example above; if even size 2
            // overflows, this gives 1.
            if (font != null) font.Dispose();
            font = new Font(fs.FontName, l_fontSize);
            sizeString = g.MeasureString(text, font);

            // Remove previous string
            Rectangle rect = Rectangle.Inflate(printClientRect, -(int)((printClientRect.Width - sizeString.Width) / 2), -(int)((printClientRect.Height - sizeString.Height) / 2));

            // Covers the centred, text-sized box made above by inflating the tile inward by half
            // the spare width and height: a 400x300 tile with 120x40 text shrinks by 140 and 130
            // on each side.
            Brush drawBrush = new SolidBrush(Color.FromArgb(0, Color.White));
            try
            {
                g.FillRectangle(drawBrush, rect);
            }
            finally
            {
                if (drawBrush != null) drawBrush.Dispose();
            }
            // Draw new string
            if (this.DrawUserDefinedPrintRect)
                g.DrawString(text, font, Brushes.Navy, printClientRect, stringFormat);
            else
                g.DrawString(text, font, Brushes.Red, printClientRect, stringFormat);
            // Clean up
            font.Dispose();
        }

        /// <summary>
        /// Undoes FixDimensions for a tile. It swaps width and height for pages rotated 90 or 270
        /// degrees, then for each negative side of pageRect it shifts clientRect's origin back by
        /// that amount and takes the side's magnitude from pageRect rather than from clientRect.
        /// </summary>
        private Rectangle UnfixClientRect(Rectangle clientRect, Rectangle pageRect)
        {
            Rectangle unFixedRect = clientRect;
            int savedPageIndex = PDFView.GetCurrentPageIndex();
            Welretix.ElementData.Interfaces.Orientation pageOrientation = this.PDFView.Orientation(savedPageIndex);
            int s;
            switch (pageOrientation)
            {
                case Welretix.ElementData.Interfaces.Orientation.OrientationRotated90Cw:
                case Welretix.ElementData.Interfaces.Orientation.OrientationRotated270Cw:
                    s = unFixedRect.Width;
                    unFixedRect.Width = unFixedRect.Height;
                    unFixedRect.Height = s;
                    break;
            }
            // For example, clientRect (50,300,200,100) with a pageRect height of -100 becomes
            // (50,200,200,100).
            double rectHeight = pageRect.Height;
            double rectWidth = pageRect.Width;
            // Height can be < 0 and mirrored accordingly.
            if (rectHeight < 0.0f)
            {
                // Toggle
                unFixedRect.Y += (int)rectHeight;
                unFixedRect.Height = (int)(-rectHeight);
            }
            // Width can be < 0 and mirrored accordingly.
            if (rectWidth < 0.0f)
            {
                // Toggle
                unFixedRect.X += (int)rectWidth;
                unFixedRect.Width = (int)(-rectWidth);
            }
            return unFixedRect;
        }

        /// <summary>
        /// Gives a drawable rectangle: a negative side is flipped by moving the origin, then width
        /// and height swap on a page rotated 90 or 270 degrees. So (100,200,-50,-80) becomes
        /// (50,120,50,80), and (50,120,80,50) when rotated.
        /// </summary>
        private Rectangle FixDimensions(Rectangle printPageRect)
        {
            Rectangle fixedPagePrintRect = printPageRect;
            double rectHeight = fixedPagePrintRect.Height;
            double rectWidth = fixedPagePrintRect.Width;
            // Height can be < 0 and mirrored accordingly.
            if (rectHeight < 0.0f)
            {
                // Toggle
                fixedPagePrintRect.Y += (int)rectHeight;
                fixedPagePrintRect.Height = (int)(-rectHeight);
            }
            // Width can be < 0 and mirrored accordingly.
            if (rectWidth < 0.0f)
            {
                // Toggle
                fixedPagePrintRect.X += (int)rectWidth;
                fixedPagePrintRect.Width = (int)(-rectWidth);
            }
            int currentPageIndex = PDFView.GetCurrentPageIndex();

            Welretix.ElementData.Interfaces.Orientation pageOrientation = this.PDFView.Orientation(currentPageIndex);
  	        switch(pageOrientation)
	        {
	            case Welretix.ElementData.Interfaces.Orientation.OrientationRotated90Cw:
	            case Welretix.ElementData.Interfaces.Orientation.OrientationRotated270Cw:
                    int swap = fixedPagePrintRect.Width;
                    fixedPagePrintRect.Width = fixedPagePrintRect.Height;
                    fixedPagePrintRect.Height = swap;
                    break;
	        }
            return fixedPagePrintRect;
        }

        /// <summary>
        /// Anchors a new print rectangle at the page point under the client origin, the top-left of
        /// the view; a second point 100 pixels right and down shows which way page X and Y grow on
        /// screen, and so sets the signs of the size.
        /// </summary>
        private RectangleF GetInitialPrintPageRect()
        {
            int pageIndex = PDFView.GetCurrentPageIndex();
            PagePoint pageCenter = PDFView.Client2Page(pageIndex, new PointF(0.0f, 0.0f));
            PagePoint pageFarCorner = PDFView.Client2Page(pageIndex, new PointF(100.0f, 100.0f));
            return SizePrintPage(new PagePoint(pageIndex, pageCenter.PageX, pageCenter.PageY),
               (pageFarCorner.PageX > pageCenter.PageX), (pageFarCorner.PageY > pageCenter.PageY));
        }

        /// <summary>
        /// Builds the print rectangle at pagePoint with the size of the paper's working area
        /// (margins and footer band removed) at the current PrintScale and page scale, each side
        /// signed by its axis flag. Returns an empty rectangle when the view has no page scale or
        /// the printer is invalid.
        /// </summary>
        private RectangleF SizePrintPage(PagePoint pagePoint, bool XAxisPositive, bool YAxisPositive)
        {
            try
            {
                Rectangle paperBounds = PageSettings.Bounds;
                double paperHeight = paperBounds.Height - PageSettings.Margins.Top - PageSettings.Margins.Bottom - m_SummaryHeight; // the footer's band is not drawing
                double paperWidth = paperBounds.Width - PageSettings.Margins.Left - PageSettings.Margins.Right;

                // transform from document to paper coordinate system
                this.PDFView.Page2Client(pagePoint);

                if (this.PDFView.ScaleSettings(pagePoint.PageIndex).PageScale != null)
                {
                    double pageScale;
                    pageScale = this.PDFView.ScaleSettings(pagePoint.PageIndex).PageScale.Value;
                    // Multiplying a paper dimension by 72/100 turns hundredths of an inch into
                    // points, and PrintScale/pageScale then turns points into page units. A
                    // working height of 954 at scale 100 and page scale 1 gives 954*72 = 68688.
                    double width = 1.0 / pageScale * PrintScale * (72.0) * paperHeight / 100.0;
                    // Preserve orientation if the Width is < 0.0f;
                    if (!YAxisPositive) { width = -width; }
                    double height = 1.0 / pageScale * PrintScale * (72.0) * paperWidth / 100.0;
                    // Preserve orientation if the Height is < 0.0f;
                    if (!XAxisPositive) { height = -height; }

                    // The locals are crossed in the constructor: the rectangle's width is the
                    // value computed from the paper width with the X-axis sign, and its height is
                    // the one from the paper height with the Y-axis sign.
                    return new RectangleF((float)pagePoint.PageX, (float)pagePoint.PageY,
                                          (float)height, (float)width);
                }
            }
            catch (System.Drawing.Printing.InvalidPrinterException) { }

            // Rectangle.Empty converts implicitly to RectangleF.Empty.
            return Rectangle.Empty;
        }


        // Select/deselect the printed area you can see in the preview window
        public void OnMouseDown(MouseEventArgs e)
        {
            // In user-defined mode, a press outside the tiles starts a zero-size rectangle at the
            // cursor. A press inside a tile captures the mouse and stores the cursor's page
            // position for moving.
            if (m_SelectMode)
            {
                int pageIndex = PDFView.GetCurrentPageIndex();
                PagePoint cursorPagePoint = PDFView.Client2Page(pageIndex, e.Location);

                // Also refreshes m_ClientPrintRect and the edge and corner indices that
                // OnMouseMove resizes from.
                m_selected = PointWithPrintPages(e);
                if (m_selected == ePrintSectionSelection.NONE )
                {
                    if (m_drawUserDefinedPrintRect)
                    {
                        Page p = PDFView.GetPage(pageIndex);
                        m_userDefinedClientPrintRect = new Rectangle(e.X, e.Y, 0, 0);

                        this.UserDefinedPrintPageRect = ConvertPrintScreenToPage((RectangleF)this.m_userDefinedClientPrintRect, p, pageIndex);
                    }
                }
                else if (m_selected == ePrintSectionSelection.PAGE)
                {
                    // Capture keeps move events coming while the cursor leaves the view during the
                    // drag.
                    PDFView.Capture = true;
                    m_currentCursorPagePos = cursorPagePoint.PointF;
                }

            }
        }
        /// <summary>
        /// Page position of the cursor at the last move while the whole rectangle is dragged; null
        /// outside such a drag.
        /// </summary>
        private PointF? m_currentCursorPagePos;


        /// <summary>
        /// Loaded lazily by GetCursor and reused on later calls.
        /// </summary>
        private Cursor m_selectMoveCursor;

        // method to move/resize printable area from OnMouseMove
        public void OnMouseMove(MouseEventArgs e)
        {
            
            // Dispatches on what OnMouseDown grabbed: a whole-rectangle move, a corner drag, an
            // edge drag, or the drawing of a new user-defined rectangle; each branch repaints the
            // view.
            if (m_SelectMode)
            {
                int pageIndex = PDFView.GetCurrentPageIndex();
                PagePoint currentCursorPagePoint = PDFView.Client2Page(pageIndex, e.Location);
                Page page = PDFView.GetPage(pageIndex);

                if (m_selected == ePrintSectionSelection.PAGE)
                {
                    RectangleF p = this.PrintPageRect;
                    // Offsets by the cursor's page-space movement since the last event, then moves
                    // the anchor on; going from (100,200) to (110,195) shifts the rectangle by
                    // (10,-5).
                    p.Offset((float)( currentCursorPagePoint.PageX - m_currentCursorPagePos.Value.X ), (float)(currentCursorPagePoint.PageY - m_currentCursorPagePos.Value.Y));
                    this.PrintPageRect=p;
                    PDFView.Invalidate();
                    m_currentCursorPagePos = currentCursorPagePoint.PointF;
                    return;
                }

                if (m_selected == ePrintSectionSelection.POINT_MINUS45
                    || m_selected == ePrintSectionSelection.POINT_PLUS45)
                {
                    // Corners are dragged in client pixels with the opposite corner held fixed,
                    // and the result is converted back to page space.
                    RectangleF rect = this.m_ClientPrintRect.Value;
                    switch(this.m_selectedPointIndex)
                    {
                        // Top-right corner: the right edge and top follow the cursor, and the
                        // bottom stays.
                        case 1: 
                            rect.Width = (e.X - m_ClientPrintRect.Value.X);
                            rect.Height = m_ClientPrintRect.Value.Height - (e.Y - m_ClientPrintRect.Value.Y);
                            rect.Y = e.Y;
                            break;
                        // Bottom-right corner: the origin stays and the size reaches the cursor.
                        case 2:
                            rect.Width = (e.X - m_ClientPrintRect.Value.X);
                            rect.Height = (e.Y - m_ClientPrintRect.Value.Y);
                            break;
                        // Bottom-left corner: the right edge and top stay.
                        case 3:
                            rect.Height = (e.Y - m_ClientPrintRect.Value.Y);
                            float right = rect.X+rect.Width;
                            rect.Width = right-e.X;
                            rect.X=e.X;
                            break;
                        // Top-left corner, index 0: the bottom-right corner stays.
                        default:
                            float bottom= rect.Y + rect.Height;
                            right= rect.X + rect.Width;
                            rect.Y = e.Y;
                            rect.X = e.X;
                            rect.Width = right - e.X;
                            rect.Height = bottom - e.Y;
                            break;
                    }

                    // A move that would make either side smaller than 20 pixels is ignored, so the
                    // rectangle stays at its last valid size.
                    if (MinSizeReached(rect)) return;

                    PrintPageRect = ConvertPrintScreenToPage(rect, page, pageIndex);
                    PDFView.Invalidate();
                    return;
                }

                if (m_selected == ePrintSectionSelection.BOARDER_HORIZONTAL
                    || m_selected == ePrintSectionSelection.BOARDER_VERTICAL)
                {
                    RectangleF rect= this.m_ClientPrintRect.Value;

                    // Edge indices come from PointHitTest; outside user-defined mode the other
                    // side follows PaperSizeRatio, so the rectangle keeps the paper's shape. With
                    // a ratio of 0.657, dragging the right edge to width 200 gives height 304.
                    switch (this.m_selectedLineIndex)
                    {
                        case 2:
                            rect.Width = e.X - rect.X;
                            if (!m_drawUserDefinedPrintRect)
                                rect.Height = (float)(rect.Width / PaperSizeRatio()); 
                            break;
                        case 3:
                            rect.Height = e.Y - rect.Y;
                            if (!m_drawUserDefinedPrintRect)
                                rect.Width = (float)(rect.Height * PaperSizeRatio()); 
                            break;
                        case 4:
                            float right = rect.X + rect.Width;
                            rect.Width = right - e.X;
                            rect.X = e.X;
                            if (!m_drawUserDefinedPrintRect)
                                rect.Height = (float)(rect.Width / PaperSizeRatio());
                            break;
                        // Top edge, index 1: the bottom stays fixed.
                        default:
                            float bottom= rect.Y + rect.Height;
                            rect.Height = bottom - e.Y;
                            rect.Y = e.Y;
                            if (!m_drawUserDefinedPrintRect)
                                rect.Width = (float)(rect.Height * PaperSizeRatio());
                             break;
                    }

                    if (MinSizeReached(rect)) return;

                    PrintPageRect = ConvertPrintScreenToPage(rect, page, pageIndex);
                    PDFView.Invalidate();
                    return;
                }

                // Drawing a new rectangle needs the left button held down and a start point from
                // OnMouseDown.
                if (m_selected == ePrintSectionSelection.NONE 
                    && m_drawUserDefinedPrintRect 
                    && e.Button == MouseButtons.Left 
                    && this.m_userDefinedClientPrintRect != null)
                {
                    RectangleF rect = this.m_userDefinedClientPrintRect.Value;
                    rect.Width = e.X - rect.X;
                    rect.Height = e.Y - rect.Y;
                    // Saved unnormalised so the start corner stays where the mouse went down; only
                    // the copy below is flipped to a positive size.
                    m_userDefinedClientPrintRect = rect;

                    float rectHeight = rect.Height;
                    float rectWidth = rect.Width;

                    if (rectHeight < 0f)
                    {
                        rect.Y += rectHeight;
                        rect.Height = -rectHeight;
                    }
                    if (rectWidth < 0f)
                    {
                        rect.X += rectWidth;
                        rect.Width = -rectWidth;
                    }
                    this.UserDefinedPrintPageRect = ConvertPrintScreenToPage(rect, page, pageIndex);
                    PDFView.Invalidate();
                }
            }
        }

        private bool MinSizeReached(RectangleF rect)
        {
            if (rect.Width < 20f) return true;
            if (rect.Height < 20f) return true;
            return false;
        }

        // Convert the clicked mouse down position (m_ClientPrintRect) to Page positions
        private RectangleF ConvertPrintScreenToPage(RectangleF rect, Page page,int pageIndex)
        {
            // Converts a client rectangle to page coordinates from its two corners and also
            // records it, rounded, as m_ClientPrintRect. The size is the absolute page span, with
            // sides swapped for 90 and 270 degree pages and signs set by rotation: none +,+; 90
            // -,+; 180 -,-; 270 +,-.
            PointF rightBottom = new PointF(rect.Right, rect.Bottom);
            PagePoint newPrintPageRectTopLeft = PDFView.Client2Page(pageIndex, rect.Location);
            PagePoint newPrintPageRectBottomRight = PDFView.Client2Page(pageIndex, rightBottom);

            this.m_ClientPrintRect = new Rectangle(
                (int)(Math.Round(rect.X,0)),
                (int)(Math.Round(rect.Y,0)),
                (int)(Math.Round(rect.Width,0)),
                (int)(Math.Round(rect.Height,0)));

            // We need only to take into account the page orientation.  
            // The control seems to do this automatically for page rect.

            float width;
            float height;
                
            float xFlipMult = 1.0f;
            float yFlipMult = 1.0f;

            switch (page.Orientation)
            {
                case TallComponents.PDF.Orientation.OrientationRotated90Cw:
                    xFlipMult = -1;
                    yFlipMult = 1;
                    break;
                case TallComponents.PDF.Orientation.OrientationRotated180Cw:
                    xFlipMult = -1;
                    yFlipMult = -1;
                    break;
                case TallComponents.PDF.Orientation.OrientationRotated270Cw:
                    xFlipMult = 1;
                    yFlipMult = -1;
                    break;
                default:
                    break;
            }

            // On a 90 degree page with spans of 300 in X and 500 in Y, the result has width -500
            // and height 300.
            if ((page.Orientation == TallComponents.PDF.Orientation.OrientationRotated90Cw) ||
                (page.Orientation == TallComponents.PDF.Orientation.OrientationRotated270Cw))
            {
                width = xFlipMult*(float)(Math.Abs(newPrintPageRectBottomRight.PageY - newPrintPageRectTopLeft.PageY));
                height = yFlipMult*(float)(Math.Abs(newPrintPageRectBottomRight.PageX - newPrintPageRectTopLeft.PageX));
            }
            else
            {
                width = xFlipMult*(float)(Math.Abs(newPrintPageRectBottomRight.PageX - newPrintPageRectTopLeft.PageX));
                height = yFlipMult*(float)(Math.Abs(newPrintPageRectBottomRight.PageY - newPrintPageRectTopLeft.PageY));
            }
            // The origin is the page point under the client top-left corner, whatever the signs.
            return new RectangleF((float)newPrintPageRectTopLeft.PageX, (float)newPrintPageRectTopLeft.PageY, width, height);
        }

        /// <summary>
        /// Ends a drag. A resize sets PrintScale to fit the dragged rectangle and keeps that
        /// rectangle; a finished user-defined rectangle, enlarged to at least 20x20 pixels, becomes
        /// the print rectangle.
        /// </summary>
        public void OnMouseUp(MouseEventArgs e)
        {
            if (m_SelectMode)
            {
                PDFView.Capture = false;
                m_currentCursorPagePos = null;
                RectangleF tempRect = new RectangleF();

                int pageIndex = PDFView.GetCurrentPageIndex();
                PDFView.Client2Page(pageIndex, e.Location);

                if (m_selected != ePrintSectionSelection.PAGE)
                {
                    if (m_selected == ePrintSectionSelection.POINT_MINUS45
                        || m_selected == ePrintSectionSelection.POINT_PLUS45
                        || m_selected == ePrintSectionSelection.BOARDER_HORIZONTAL
                        || m_selected == ePrintSectionSelection.BOARDER_VERTICAL)
                    {
                        // Setting PrintScale resizes the rectangle through ResizePrintPage, so the
                        // dragged one is saved first and restored afterwards, leaving the new
                        // scale with the user's shape.
                        tempRect = PrintPageRect;
                        SetPrintScaleForRect(PrintPageRect,pageIndex);
                        PrintPageRect = tempRect;
                        PDFView.Invalidate();
                    }
                    else if (m_selected == ePrintSectionSelection.NONE && m_drawUserDefinedPrintRect)
                    {
                        if (UserDefinedPrintPageRect != null)
                        {
                            // A click or a drag under 20 pixels on either side is widened to 20x20
                            // from the start point, matching the minimum that resize drags keep.
                            if (m_userDefinedClientPrintRect != null && (Math.Abs(m_userDefinedClientPrintRect.Value.Width) < 20f || Math.Abs(m_userDefinedClientPrintRect.Value.Height) < 20f))
                            {
                                Page page = PDFView.GetPage(pageIndex);
                                m_userDefinedClientPrintRect
                                    = new RectangleF(
                                        m_userDefinedClientPrintRect.Value.X,
                                        m_userDefinedClientPrintRect.Value.Y,
                                        20f, 20f);
                                this.UserDefinedPrintPageRect = ConvertPrintScreenToPage((RectangleF)this.m_userDefinedClientPrintRect, page, pageIndex);
                            }

                            // The scale is set first because that resizes PrintPageRect, which the
                            // next line then overwrites with the drawn rectangle.
                            SetPrintScaleForRect((RectangleF)this.UserDefinedPrintPageRect, pageIndex);
                            PrintPageRect = (RectangleF)this.UserDefinedPrintPageRect;
                            // Cleared so OnPaint stops drawing the dashed outline.
                            this.UserDefinedPrintPageRect = null;
                            PDFView.Invalidate();
                        }
                    }
                }
                // The selection ends here whatever was grabbed, including a whole-rectangle move.
                m_selected = ePrintSectionSelection.NONE;
            }
        }

        /// <summary>
        /// Sets PrintScale to the smallest whole ratio at least as large as the best-fit scale for
        /// rect, so the paper area covers rect; a best fit of 49.2 becomes 50.
        /// </summary>
        public void SetPrintScaleForRect(RectangleF rect,int pageIndex)
        {
            // you set the print scale so that the rect fits best on the paper
            Page page = PDFView.GetPage(pageIndex);
            double aspectRatio, rectWidth, rectHeight, scale;
            Rectangle paperRect=PageSettings.Bounds;
            aspectRatio = paperRect.Width * 1.0 / PageSettings.Bounds.Height;
            rectWidth = Math.Abs(rect.Width);
            rectHeight = Math.Abs(rect.Height);
            scale = GetPrintScale(ePrintScaleFitMethod.BEST_FIT ,pageIndex,rectWidth, rectHeight);
            // Through the setter, this also resizes PrintPageRect and clears the label cache.
            PrintScale = Math.Ceiling(scale);
        }

        /// <summary>
        /// Rescales an existing print rectangle to the current PrintScale and paper, anchored at
        /// the corner that appears top-left on screen; with no rectangle yet it only clears the
        /// cached label.
        /// </summary>
        public void ResizePrintPage()
        {
            // only resize the print page if it has been set already,
            // otherwise the next query creates the initial print rect
            if (this.m_printPageRect != null)
            {
                // Top left
                PagePoint topleft = new PagePoint(PDFView.GetCurrentPageIndex(), m_printPageRect.Value.Left, m_printPageRect.Value.Top);
                PointF clientpoint = PDFView.Page2Client(topleft);

                // Bottom right
                PagePoint bottomright = new PagePoint(PDFView.GetCurrentPageIndex(), m_printPageRect.Value.Right, m_printPageRect.Value.Bottom);
                PointF clientpoint2 = PDFView.Page2Client(bottomright);

                // near far
                PagePoint nearFarCheckPoint = PDFView.Client2Page(PDFView.GetCurrentPageIndex(),
                    new PointF(clientpoint.X + 100.0f, clientpoint.Y + 100.0f));
                // Axis directions come from the screen position 100 pixels right of and below the
                // first corner, as in GetInitialPrintPageRect.
                bool XAxisPositive = (nearFarCheckPoint.PageX > topleft.PageX);
                bool YAxisPositive = (nearFarCheckPoint.PageY > topleft.PageY);

                // Fix points before SizePrintPage (Inverse Y axis from above points... )
                if (clientpoint2.X < clientpoint.X) { topleft.PageX = bottomright.PageX; }
                if (clientpoint2.Y < clientpoint.Y) { topleft.PageY = bottomright.PageY; }

                // By now topleft holds the page X of whichever corner is further left on screen
                // and the page Y of whichever is higher, so the new rectangle grows from the
                // visible top-left.
                PrintPageRect = SizePrintPage(topleft, XAxisPositive, YAxisPositive);
            }
            PageSizeText = null;
        }
        /// <summary>
        /// returns width:height for the current paperrect
        /// </summary>
        /// <returns></returns>
        public double PaperSizeRatio()
        {
            // Working width over working height, with margins and the footer band removed; 0 when
            // the height is 0. For example, 627/954 = 0.657.
            Rectangle paperRect = PageSettings.Bounds;
            double paperHeight = paperRect.Height - PageSettings.Margins.Top - PageSettings.Margins.Bottom - m_SummaryHeight;
            double paperWidth = paperRect.Width - PageSettings.Margins.Left - PageSettings.Margins.Right;
            double paperRatio = 0.0;
            if (paperHeight != 0.0)
                paperRatio = paperWidth / paperHeight;
            return paperRatio;
        }

        /// <summary>
        /// A printer problem while reading the paper name gives a fixed placeholder instead.
        /// </summary>
        private void GeneratePageSizeText()
        {
            if (PageSettings != null)
            {
                try
                {
                    PageSizeText = PageSettings.PaperSize.PaperName;
                }
                catch (InvalidPrinterException)
                {
                    PageSizeText = "No Paper Found";
                }
            } // otherwise do nothing
        }

        #endregion

        #region GetCursor

        /// <summary>
        /// Picks the cursor for the part under the mouse: four-way arrows on a corner, a sizing
        /// arrow on an edge, the move cursor inside a tile and a cross elsewhere. It returns true
        /// in every case.
        /// </summary>
        public bool GetCursor(MouseEventArgs e, ref Cursor cursor)
        {
            ePrintSectionSelection selected = PointWithPrintPages(e);

            if (selected == ePrintSectionSelection.POINT_MINUS45)
            {
                cursor = Cursors.SizeAll;
            }
            else if (selected == ePrintSectionSelection.POINT_PLUS45)
            {
                cursor = Cursors.SizeAll;
            }
            else if (selected == ePrintSectionSelection.BOARDER_VERTICAL)
            {
                cursor = Cursors.SizeWE;
            }
            else if (selected == ePrintSectionSelection.BOARDER_HORIZONTAL)
            {
                cursor = Cursors.SizeNS;
            }
            else if( selected == ePrintSectionSelection.PAGE )
            {
                if (m_selectMoveCursor == null)
                {
                    // Loaded on first use from a resource named after the file, in this type's
                    // namespace.
                    m_selectMoveCursor = new Cursor(this.GetType(), "SelectMoveCursor.cur");
                }
                cursor = m_selectMoveCursor;
            }
            else
            {
                cursor = Cursors.Cross;
            }
            return true;
        }
        #endregion

        #region Private Members

        /// <summary>
        /// Classifies the mouse position against the tile grid: the first tile that reports an edge
        /// or corner, or that contains the point, decides the result. Edge and corner hits are
        /// measured on GetClientRect's rectangle, while containment is tested against each tile.
        /// </summary>
        private ePrintSectionSelection PointWithPrintPages(MouseEventArgs e)
        {
            Page page = this.PDFView.GetCurrentPage();
            double hitTestTolerence = 3.0;
            int line_index = -1 , point_index = -1;
            int pageIndex = PDFView.GetCurrentPageIndex();
            List <Rectangle> rects= this.GetPageClientRectangles(pageIndex);

            // Reset before the search, so indices from an earlier hit do not survive a miss.
            m_selectedLineIndex = line_index;
            m_selectedPointIndex= point_index;

            Rectangle rect;
            for (int i = 0; i < rects.Count; i++)
            {
                rect = rects[i];
                if (PointHitTest(rect, e, hitTestTolerence, out line_index, out point_index))
                {
                    m_selectedLineIndex = line_index;
                    m_selectedPointIndex = point_index;

                    if (point_index != -1)
                    {
                        // Corners 0 and 2 lie on one diagonal (top-left, bottom-right), and 1 and
                        // 3 on the other.
                        if (point_index == 0 || point_index == 2) 
                            return ePrintSectionSelection.POINT_MINUS45;
                        else 
                            return ePrintSectionSelection.POINT_PLUS45;
                    }
                    else
                    {
                        // Indices 2 and 4 are the right and left edges.
                        if (line_index == 2 || line_index == 4) 
                            return ePrintSectionSelection.BOARDER_VERTICAL;
                        else 
                            return ePrintSectionSelection.BOARDER_HORIZONTAL;
                    }
                }
                else
                {
                    if (rect.Contains(e.X, e.Y))
                        return ePrintSectionSelection.PAGE;
                }
            }
            return ePrintSectionSelection.NONE;
        }

        /// <summary>
        /// Tests the mouse against the client form of the print rectangle within a tolerance.
        /// Corners are tried first, and only in user-defined mode, then the left, right, top and
        /// bottom edges.
        /// </summary>
        private bool PointHitTest(Rectangle rect
            , MouseEventArgs e
            , double hitTestTolerence
            , out int line_index, out int point_Index)
        {
            line_index = -1;
            point_Index = -1;

            // Also refreshes m_ClientPrintRect, which OnMouseMove resizes from, even when the test
            // ends early.
            Rectangle clientRect = GetClientRect();
            
            // In these modes no edge or corner can be grabbed, so the caller can only see PAGE or
            // NONE.
            if (_operationMode==eOperationMode.PDF_INFO_SET_CROP || _operationMode==eOperationMode.PDF_INFO_VIEW) return false;

            if (m_drawUserDefinedPrintRect==true)
            {
                // Distances are whole pixels and the test is strict, so 0 to 2 pixels count; where
                // corners overlap on a tiny rectangle, the last match wins.
                if (Math.Abs(clientRect.Left - e.X) < hitTestTolerence &&
                   Math.Abs(clientRect.Top - e.Y) < hitTestTolerence) point_Index = 0;

                if (Math.Abs(clientRect.Right - e.X) < hitTestTolerence &&
                    Math.Abs(clientRect.Top - e.Y) < hitTestTolerence) point_Index = 1;

                if (Math.Abs(clientRect.Right - e.X) < hitTestTolerence &&
                    Math.Abs(clientRect.Bottom - e.Y) < hitTestTolerence) point_Index = 2;

                if (Math.Abs(clientRect.Left - e.X) < hitTestTolerence &&
                    Math.Abs(clientRect.Bottom - e.Y) < hitTestTolerence) point_Index = 3;

                if (point_Index >= 4) point_Index = point_Index - 4;
            
                if (point_Index != -1) return true;
            }

            int left = clientRect.Left;
            int right = clientRect.Right;

            int top = clientRect.Top;
            int bottom = clientRect.Bottom;


            // The strict bounds leave the corner pixels out of edge hits: on a rectangle from y
            // 100 to 300, y 100 is not a left-edge hit.
            if (Math.Abs(left - e.X) < hitTestTolerence && e.Y > top && e.Y < bottom)
            {
                line_index = 4;
                return true;
            }
            if (Math.Abs(right - e.X) < hitTestTolerence && e.Y > top && e.Y < bottom)
            {
                line_index = 2;
                return true;
            }
            if (Math.Abs(top - e.Y) < hitTestTolerence && e.X > left && e.X < right)
            {
                line_index = 1;
                return true;
            }
            if (Math.Abs(bottom - e.Y) < hitTestTolerence && e.X > left && e.X < right)
            {
                line_index = 3;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Converts the print rectangle's corners to client pixels, then flips negative sides and
        /// swaps for rotation through UnfixClientRect; the result is also kept in m_ClientPrintRect
        /// for drags.
        /// </summary>
        private Rectangle GetClientRect()
        {
            int left, right, top, bottom, pageIndex;

            pageIndex = PDFView.GetCurrentPageIndex();
            Page page = this.PDFView.GetPage(pageIndex);
            PagePoint origin = new PagePoint(pageIndex, PrintPageRect.X, PrintPageRect.Y);
            PagePoint cornerCheck = new PagePoint(pageIndex, PrintPageRect.X + PrintPageRect.Width, PrintPageRect.Y + PrintPageRect.Height);
            PointF orginPoint = this.PDFView.Page2Client(origin);
            PointF cornerPoint = this.PDFView.Page2Client(cornerCheck);

            left = (int)Math.Round(orginPoint.X, 0);
            right = (int)Math.Round(cornerPoint.X, 0);
            top = (int)Math.Round(orginPoint.Y, 0);
            bottom = (int)Math.Round(cornerPoint.Y, 0);
            m_ClientPrintRect = new Rectangle(left, top, right - left, bottom - top);

            Rectangle printpageRect= GetPageClientRect(page, this.PrintPageRect);

            m_ClientPrintRect = UnfixClientRect((Rectangle)m_ClientPrintRect, printpageRect);
            return (Rectangle)m_ClientPrintRect;
        }

        // documentWidth,documentHeight are supplied to determine in the scale should
        // be be changed from RATIO to WIDTH or HEIGHT
        public double GetPrintScale(ePrintScaleFitMethod fitMethod, int pageIndex, double documentWidth, double documentHeight)
        {
            // pass the height and width of a rect which is printed
            // the purpose is to check what can be printed on the page
            // create the rect with these dimentions, then check 
            double scale = 0;
            // Inverse of SizePrintPage: finds the PrintScale at which the working area in page
            // units matches the given document size, with fitMethod choosing between the
            // width-based and height-based answers. PageScale must be non-null, since .Value is
            // read.
            Rectangle PrintArea = PageSettings.Bounds;
            double printPaperWorkingHeight = PrintArea.Height - PageSettings.Margins.Top - PageSettings.Margins.Bottom - m_SummaryHeight;
            double printPaperWorkingWidth = PrintArea.Width - PageSettings.Margins.Left - PageSettings.Margins.Right;
            double pageScale = this.PDFView.ScaleSettings(pageIndex).PageScale.Value;
            // check with the pagescale, correct width and height
            double scaledDocWidth = documentWidth * pageScale * 100 / (72.0 * printPaperWorkingWidth);
            // Scale needed for each side alone. With page scale 1, an area of 627x954 and a
            // document of 45144x34344, the width needs 45144*100/(72*627) = 100 and the height
            // 34344*100/(72*954) = 50.
            double scaledDocHeight = documentHeight * pageScale * 100 / (72.0 * printPaperWorkingHeight);

            double docWidthCheck;
            double docHeightCheck;
            double docHeightCheckmax;
            double docWidthCheckmax;

            // Keeps the larger scale when it matches the document width within 2%, and otherwise
            // falls back to the smaller one.
            if (fitMethod == ePrintScaleFitMethod.WIDTH)
            {
                scale = Math.Max(scaledDocWidth, scaledDocHeight);
                docWidthCheck = (1.0 / pageScale) * scale * 72.0 * printPaperWorkingWidth / 100.0;
                if (!((documentWidth * 1.02 > docWidthCheck) && (documentWidth * 0.98 < docWidthCheck)))
                    scale = Math.Min(scaledDocWidth, scaledDocHeight);
            }
            else if (fitMethod == ePrintScaleFitMethod.HEIGHT)
            {
                // Same test as the width case, made on the height.
                scale = Math.Max(scaledDocWidth, scaledDocHeight);
                docHeightCheck = (1.0 / pageScale) * scale * 72.0 * printPaperWorkingHeight / 100.0;
                if (!((documentHeight * 1.02 > docHeightCheck) && (documentHeight * 0.98 < docHeightCheck)))
                    scale = Math.Min(scaledDocWidth, scaledDocHeight);

            }
            else // ePrintScaleFitMethod.BEST_FIT
            {
                // Starts from the smaller scale and moves to the larger one when either side, less
                // 2%, would not fit. In the example above, 50 leaves room for 22572 across, which
                // is under 0.98*45144, so the result is 100.
                scale = Math.Min(scaledDocWidth, scaledDocHeight);
                docWidthCheckmax = (1.0 / pageScale) * scale * 72.0 * printPaperWorkingWidth / 100.0;
                docHeightCheckmax = (1.0 / pageScale) * scale * 72.0 * printPaperWorkingHeight / 100.0;
                if (documentWidth * 0.98 > docWidthCheckmax) scale = Math.Max(scaledDocWidth, scaledDocHeight);

                if (documentHeight * 0.98 > docHeightCheckmax) scale = Math.Max(scaledDocWidth, scaledDocHeight);
            }

            // Round down really small rounding differences (really small decimal places)
            double delta = scale - Math.Truncate(scale);
            // Drops a fractional part under 0.0001, so 100.00003 becomes 100 and Math.Ceiling in
            // SetPrintScaleForRect does not round it up to 101.
            if (delta < 0.0001) { scale = Math.Truncate(scale); }

            return scale;
        }
        #endregion
    }
}
