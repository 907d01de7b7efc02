/*
 * Adapts a pages viewer control and its loaded PDF document to the IPDFView interface used by
 * drawing tools. Coordinate conversion runs through Page2ClientTransform, which chains the
 * page-to-document and document-to-client matrices. Client2Page inverts that matrix and
 * Page2Client applies it directly. Both DrawImage overloads set up a Graphics transform, render
 * the page with its rotation via DrawPage, and then let each visible tool paint on top. Per-page
 * scale settings are created on first request and kept in a replaceable list, and nearest-line
 * finders are cached per page index.
 */
using System;
using System.Collections.Generic;
using Welretix.ElementData.Interfaces;
using Welretix.Components.PDF;
using System.Windows.Forms;
using TallComponents.PDF;
using System.Drawing.Drawing2D;
using System.Drawing;
using Welretix.UI;
using Welretix.ElementData;

namespace Welretix
{
   class TallPdfView : IPDFView
   {
      private MainForm MainForm { get; set; }
      private QSPagesViewer PagesViewer { get; set; }
	   private TallComponents.PDF.Document Document { get; set; }
		/// <summary>
		/// One line finder per page index, built lazily by GetLineFinderForPage; this class only
		/// adds entries.
		/// </summary>
		private Dictionary<int, NearestLineFinder> m_lineFinderCache = new Dictionary<int,NearestLineFinder>();
		/// <summary>
		/// When filled only through ScaleSettings(int) it holds one entry per page number; a list
		/// assigned through SerializableScales is used as given.
		/// </summary>
		private List<ScaleSettings> m_scaleSettings = new List<ScaleSettings>();
		private ActionRecorder m_actionRecorder = new ActionRecorder();
      /// <summary>
      /// Takes the viewer and document from the main form, which is also kept for the window owner
      /// and the default units of new scale settings.
      /// </summary>
      public TallPdfView(MainForm mainForm)
      {
         MainForm = mainForm;
         PagesViewer = mainForm.pagesViewer;
         Document = mainForm.document;
      }

      /// <summary>
      /// Leaves MainForm unset, so IWin32Window returns null for views built this way.
      /// </summary>
      public TallPdfView(QSPagesViewer viewer, TallComponents.PDF.Document document)
      {
         Document = document;
         PagesViewer = viewer;
      }
   

      public IWin32Window IWin32Window
      {
         get { return MainForm; }
      }

      public double ZoomFactor
      {
         get { return PagesViewer.ZoomFactor; }
      }

      public int GetPageIndexFromClientPt(PointF clientPt)
      {
         var page = PagesViewer.GetPageFromClientPoint(clientPt);
         // Returns -1 when the point lies on no page; Client2Page(PointF) turns that into a null
         // result.
         return page == null ? -1 : page.Index;
      }

      public TallComponents.PDF.Page GetPage(int pageIndex)
      {
         return Document.Pages[pageIndex];
      }

      public TallComponents.PDF.Page GetCurrentPage()
      {
         return Document.Pages[GetCurrentPageIndex()];
      }


      public int GetCurrentPageIndex()
      {
         return PagesViewer.CurrentPageIndex;
      }

      public PagePoint Client2Page(PointF clientPoint)
      {
	      int pageIndex = GetPageIndexFromClientPt(clientPoint);
	      if (pageIndex == -1)
		      return null;
	      return Client2Page(pageIndex,clientPoint);
      }

      public PointF Page2Client(PagePoint pagePoint)
      {
         // Matrix.TransformPoints works in place on an array, hence the one-element array.
         var page = Document.Pages[pagePoint.PageIndex];
         var pts = new[] {pagePoint.PointF};
         using (var transform = Page2ClientTransform(page))
            transform.TransformPoints(pts);
         return pts[0];
      }

	  public Matrix Page2ClientTransform(TallComponents.PDF.Page page)
	  {
		  Matrix matrix = null;
		  if (page != null)
		  {
			  // Multiply uses the default Prepend order, so page-to-document is applied to points
			  // first and document-to-client second, giving page to client.
			  matrix = PagesViewer.DocumentToClientTransform.CreateGdiMatrix();
			  using (Matrix pageToDocument = PagesViewer.GetPageToDocumentTransform(page).CreateGdiMatrix())
				  matrix.Multiply(pageToDocument);
		  }
		  // A null page yields an identity matrix, so callers can dispose the result in a using
		  // block without a null check.
		  return matrix ?? new Matrix();

	  }
   
      public int GetPageIndexFromScreenPt(double X, double Y)
      {
         return GetCurrentPageIndex();
      }

      public Point Screen2Client(Point screenPoint)
      {
         return PagesViewer.PointToClient(screenPoint);
      }

      void IPDFView.Invalidate(Rectangle? rect)
      {
         // A null rectangle invalidates the whole viewer, including child controls.
         if (rect == null)
            PagesViewer.Invalidate(true);
         else
         {
            var r = (Rectangle)rect;
            // Grows the dirty area by 10 pixels per side, then clips it to the client area; e.g.
            // {5,5,20,20} becomes {-5,-5,40,40}, then {0,0,35,35}.
            r.Inflate(10, 10);
            PagesViewer.Invalidate(Rectangle.Intersect(PagesViewer.ClientRectangle, r), true);
         }
      }

      void IPDFView.Invalidate()
      {
         PagesViewer.Invalidate(true);
      }

      bool IPDFView.Capture
      {
         get { return PagesViewer.Capture; }
         set { PagesViewer.Capture = value; }
      }

      Cursor IPDFView.Cursor
      {
         get { return PagesViewer.Cursor; }
         set { PagesViewer.Cursor = value; }
      }


      public void DrawImage(Graphics graphics, int pageIndex, Rectangle clientRect, int destWidth, int magnification, List<ITool> Tools, bool displayText)
      {
         var page = Document.Pages[pageIndex];

         using (new GraphicsStateSaver(graphics))
         {
            // Magnifier setup: the offset keeps the rect's centre fixed under scaling. With width
            // 100 and magnification 2, a client x of X+50 becomes 50, then 100 after scaling, then
            // 100-50=50, then Left+50.
            graphics.SetClip(clientRect);
            graphics.TranslateTransform(clientRect.Left, clientRect.Top);
            graphics.TranslateTransform(-(clientRect.Width * magnification / 2f - clientRect.Width / 2f),
            -(clientRect.Height * magnification / 2f - clientRect.Height / 2f));
            graphics.ScaleTransform(magnification, magnification);
            graphics.TranslateTransform(-clientRect.X,-clientRect.Y);
				using (Matrix transform = Page2ClientTransform(page))
					graphics.MultiplyTransform(transform);

            // The page is drawn before the tools, so tool graphics appear on top of it.
            DrawPage(page, graphics);
            DrawTools(graphics, pageIndex, Tools, displayText);               
         }
      }


      internal static void DrawPage(TallComponents.PDF.Page pdfPage, Graphics graphics)
      {
         // The rotation stays inside a saved state, so it does not carry over to the tools drawn
         // afterwards.
         using (new GraphicsStateSaver(graphics))
         {
            switch (pdfPage.Orientation)            
            {
               case TallComponents.PDF.Orientation.Rotate180:
                  // Each case translates first so that, after rotating about the origin, the page
                  // lands back in positive coordinates; Rotate0 needs no transform.
                  graphics.TranslateTransform((float)pdfPage.Width, (float)pdfPage.Height);
                  graphics.RotateTransform(180f);
                  break;
               case TallComponents.PDF.Orientation.Rotate270:
                  graphics.TranslateTransform(0, (float)pdfPage.Height);
                  graphics.RotateTransform(270f);
                  break;
               case TallComponents.PDF.Orientation.Rotate90:
                  graphics.TranslateTransform((float)pdfPage.Width, 0);
                  graphics.RotateTransform(90f);
                  break;
            }
            pdfPage.Draw(graphics);
         }
      }

      public void DrawImage(Graphics graphics, int pageIndex, RectangleF pageRect, Rectangle clientRect, float dpiX, float dpiY, List<ITool> Tools, bool displayText)
      {
         var page = Document.Pages[pageIndex];                
         
         var destWidth = (float)clientRect.Width;
         var destHeight = (float)clientRect.Height;
                           
         // Scale is destination pixels over page-rect size, with Math.Abs allowing a rect with
         // negative extent; a 400-pixel client width over a 200-unit rect gives 2.
         float widthScale = destWidth / Math.Abs(pageRect.Width);
         float heightScale = destHeight / Math.Abs(pageRect.Height);

         using (new GraphicsStateSaver(graphics))
         {
            graphics.TranslateTransform(clientRect.Left, clientRect.Top);            

            graphics.ScaleTransform(widthScale, heightScale);
			   // Divides the viewer's zoom out of the scale; at zoom 2 with widthScale 2, the net
			   // x scale from these two calls is 1.
			   graphics.ScaleTransform(1/(float) PagesViewer.ZoomFactor, 1/(float) PagesViewer.ZoomFactor);

				// The page rect's top-left corner is mapped to client space and translated back to
				// the origin, so that corner lands on clientRect's top-left after the earlier
				// translate.
				var pts = new[] {new PointF(pageRect.Left, pageRect.Top), new PointF(pageRect.Right, pageRect.Bottom)};
				using (Matrix transform = Page2ClientTransform(page))
				{
					transform.TransformPoints(pts);
					graphics.TranslateTransform(-pts[0].X, -pts[0].Y);
					graphics.MultiplyTransform(transform);
				}
            
			   // The overlay below uses an alpha of 2.55 × (100 − PdfAlpha), so PdfAlpha 100 gives
			   // 0 (no wash) and 40 gives 153. Reading ScaleSettings here also creates a default
			   // entry for the page if it had none.
			   DrawPage(page, graphics);

			   // Draw a transparent white over the page so that we can try to see
			   // more clearly the green and red annotations.
			   using (var region = new Region(graphics.ClipBounds))
			   using (var transparentBrush = new SolidBrush(System.Drawing.Color.FromArgb((int)(2.55*(100 - ScaleSettings(pageIndex).PdfAlpha)), System.Drawing.Color.White)))
				   graphics.FillRegion(transparentBrush, region);
			   // Tools are painted after the overlay, so the wash does not dim them.
			   DrawTools(graphics, pageIndex, Tools, displayText);
         }
         // The paper round the region is painted white again, in place of a clip (libgdiplus
         // misplaces a clip once the transform changes).
         using (var outside = new Region(new Rectangle(-100000, -100000, 200000, 200000)))
         {
            // Runs after the saved state is restored, so the 200000-unit square and clientRect are
            // measured in the caller's coordinates.
            outside.Exclude(clientRect);
            graphics.FillRegion(Brushes.White, outside);
         }
      }

	   /// <summary>
	   /// Returns the same list instance as SerializableScales; assigning that property replaces
	   /// what ScaleSettings(int) searches.
	   /// </summary>
	   internal List<ScaleSettings> AllScaleSettings
	   {
		   get { return m_scaleSettings; }
	   }

	   public List<ScaleSettings> SerializableScales
	   {
		   get { return m_scaleSettings; }
		   set { m_scaleSettings = value; }
	   }

      public IScaleSettings ScaleSettings(int pageIndex)
      {
         // Returns the first entry whose PageNo matches. If none matches, it adds one with the
         // main form's default units, so later calls for that page return the same object.
         var ss = m_scaleSettings.Find(f => f.PageNo == pageIndex);
         if (ss == null)
         {
            ss = new ScaleSettings(MainForm.DefaultUnits);
            ss.PageNo = pageIndex;
            m_scaleSettings.Add(ss);
         }
         return ss;
      }

	   public IActionRecorder ActionRecorder
	   {
		   get { return m_actionRecorder; }
	   }

		public void DrawTools(Graphics graphics, int pageIndex, List<Welretix.ElementData.Interfaces.ITool> Tools, bool displayText)
		{
			// Tools get the prepared graphics with an empty clip rectangle, and hidden tools are
			// skipped.
			PaintEventArgs e = new PaintEventArgs(graphics, new Rectangle());
			foreach (ITool tool in Tools)
			{
				if (!tool.Hidden)
					tool.OnPaint(e, pageIndex, null, displayText);
			}
		}

      public ElementData.Interfaces.Orientation Orientation(int pageIndex)
      {
         TallComponents.PDF.Page page = Document.Pages[pageIndex];
         switch (page.Orientation)
         {
				case TallComponents.PDF.Orientation.Rotate0:
					return ElementData.Interfaces.Orientation.Normal;
            case TallComponents.PDF.Orientation.Rotate90:
					return ElementData.Interfaces.Orientation.Rotate90;
            case TallComponents.PDF.Orientation.Rotate180:
					return ElementData.Interfaces.Orientation.Rotate180;
            case TallComponents.PDF.Orientation.Rotate270:
					return ElementData.Interfaces.Orientation.Rotate270;
			}
			// Any orientation outside the four cases maps to Normal.
			return ElementData.Interfaces.Orientation.Normal;
      }

		public INearestLineFinder GetLineFinderForPage(int pageIndex)
	   {
		   if (!m_lineFinderCache.ContainsKey(pageIndex))
		   {
				var page = Document.Pages[pageIndex];
			   // The finder uses the document viewer's page transform for the page, not
			   // Page2ClientTransform.
			   m_lineFinderCache.Add(pageIndex, new NearestLineFinder(page, TallComponents.Interaction.WinForms.Controls.DocumentViewer.GetPdfPageTransform(page).CreateGdiMatrix()));
		   }

		   return m_lineFinderCache[pageIndex];
	   }

		public PagePoint Client2Page(int pageIndex, PointF pointf)
		{
			var page = Document.Pages[pageIndex];
			var pts = new PointF[1];
			pts[0] = pointf;
			using (var inversetransform = Page2ClientTransform(page))
			{
				// Inverting the page-to-client matrix maps client points back to page coordinates.
				// The result keeps the given page index even if the point lies outside that page.
				inversetransform.Invert();
				inversetransform.TransformPoints(pts);
			}

			return new PagePoint(pageIndex, pts[0]);
		}
   
   }
}
