/*
 * Draws, over a thumbnail strip, a frame showing the part of the current page that the linked main
 * pages viewer shows, and lets the user drag that frame to pan the main viewer or click a
 * thumbnail to select its page. Painting works out the frame from the main viewer's visible area
 * and stores it in viewRect, and the mouse handlers hit-test against that stored rectangle, so the
 * frame can only be grabbed after a paint. A press inside the frame starts a drag, each move sets
 * the main viewer's visible origin from the total offset since the press, and the release ends the
 * drag or, after a plain click, selects the page under the pointer. After painting, OnPostPaint
 * subscribers can add marks such as MarkPageHasData.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TallComponents.Interaction;
using TallComponents.Interaction.WinForms.Controls;
using TallComponents.PDF;
using Point = System.Drawing.Point;

namespace Welretix
{
	public class QSThumbnailsViewer :  ThumbnailsViewer
	{
		/// <summary>
		/// Current page's frame in thumbnail document coordinates, as of the last paint; it is
		/// empty until then, so no drag can start before the first paint.
		/// </summary>
		RectangleF viewRect = new RectangleF();
        Point dragOrigin;
        /// <summary>
        /// Main viewer origin at the press; each move adds the whole offset since the press to
        /// these, rather than stepping from the last position, so rounding does not build up.
        /// </summary>
        double dragStartVisibleLeft;
        double dragStartVisibleTop;
        bool dragging;   // a drag of the frame (the control holds the capture during any click)

        public event PostPaintEventHandler OnPostPaint;


		public QSThumbnailsViewer()
		{
            SetCursor(Cursors.Arrow);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			using (new Welretix.UI.GraphicsStateSaver(e.Graphics))
			{
				using (var toClient = DocumentToClientTransform.CreateGdiMatrix())
					e.Graphics.MultiplyTransform(toClient);
				// White at alpha 160 of 255 veils every page except the current one, which gets
				// only a magenta outline.
				using (var dimBrush = new SolidBrush(Color.FromArgb(160, Color.White)))
				{
					for (int i = 0; i < Document.Pages.Count; ++i)
					{
                        RectangleF thisPageView = GetViewRectViaPageNum(i);

                        if (i == PagesViewer.CurrentPageIndex)
                        {
                        	viewRect = thisPageView;
                            e.Graphics.DrawRectangle(Pens.Magenta, thisPageView.X, thisPageView.Y, thisPageView.Width, thisPageView.Height);
                        }
						else
							e.Graphics.FillRectangle(dimBrush, thisPageView);
					}
				}
			}

            // Raised after the graphics state is restored, so handlers get the untransformed
            // client graphics and must apply their own transform, as MarkPageHasData does.
            if (OnPostPaint != null)
                OnPostPaint(e);
		}

		/// <summary>
		/// Meant for OnPostPaint handlers: draws a green bar 24 document units wide along the left
		/// edge of that page's rectangle, and draws nothing for the current page.
		/// </summary>
		public void MarkPageHasData(PaintEventArgs e, int index)
		{
			using (new Welretix.UI.GraphicsStateSaver(e.Graphics))
			{
                using (var toClient = DocumentToClientTransform.CreateGdiMatrix())
                    e.Graphics.MultiplyTransform(toClient);

                RectangleF thisPageView = GetViewRectViaPageNum(index);

                if (index != PagesViewer.CurrentPageIndex)
                {
                    using (Pen pen = new Pen(Color.Green, 24f))
                        e.Graphics.DrawLine(pen, thisPageView.Left, thisPageView.Top, thisPageView.Left, thisPageView.Bottom);
                }
			}
		}

		private RectangleF GetViewRectViaPageNum(int pageIndex)
		{
			// Index -1 means no page, and the empty rectangle draws nothing.
			if (pageIndex == -1)
				return RectangleF.Empty;

			using (var pageCoords = PagesViewer.GetPageToDocumentTransform(Document.Pages[pageIndex]).CreateGdiMatrix())
			using (var thumbnailCoords = GetPageToDocumentTransform(Document.Pages[pageIndex]).CreateGdiMatrix())
			{
				PointF []points = new PointF[] {
					new PointF((float)PagesViewer.VisibleLeft, (float)PagesViewer.VisibleTop),
					new PointF(
						(float)(PagesViewer.VisibleLeft + PagesViewer.VisibleWidth),
						(float)(PagesViewer.VisibleTop +  PagesViewer.VisibleHeight))
				};
				// Inverting the main viewer's page-to-document transform maps its visible corners
				// into page space.
				pageCoords.Invert();
				pageCoords.TransformPoints(points);

				var pageheight = Document.Pages[pageIndex].Height;
				var pagewidth = Document.Pages[pageIndex].Width;

				// Clamping keeps the frame on the page: on a 600 by 800 page, corners (-50, 900)
				// and (300, 400) become (0, 800) and (300, 400).
				for (int i = 0; i < points.Length; ++i)
					points[i] = new PointF((float)Math.Max(0, Math.Min(points[i].X, pagewidth)), (float)Math.Max(0, Math.Min(points[i].Y, pageheight)));

				thumbnailCoords.TransformPoints(points);

				// Taking the min and max of each axis gives a positive-size rectangle even if a
				// transform flips an axis and swaps the corners.
				return RectangleF.FromLTRB(Math.Min(points[0].X, points[1].X), Math.Min(points[0].Y, points[1].Y),
					Math.Max(points[0].X, points[1].X), Math.Max(points[0].Y, points[1].Y));
			}

		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
            // A press outside the frame starts nothing here; the click is handled on release.
            if (IsInViewRect(e.Location))
            {
                Capture = true;
                dragging = true;
                dragOrigin = e.Location;
                UpdateCursor(e.Location);
                dragStartVisibleLeft = PagesViewer.VisibleLeft;
                dragStartVisibleTop = PagesViewer.VisibleTop;
            }
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
            if (dragging)
            {
                PointF[] pts = new PointF[]
                                   {
                                       new PointF(dragOrigin.X, dragOrigin.Y),
                                       new PointF(e.Location.X, e.Location.Y)
                                   };

                using (var thumbnailsClientToDoc = DocumentToClientTransform.CreateGdiMatrix())
                {
                    thumbnailsClientToDoc.Invert();
                    thumbnailsClientToDoc.TransformPoints(pts);
                }

                // Both points are in thumbnail document units: from (100, 200) to (130, 190) gives
                // a delta of (30, -10) added to the starting origin.
                float deltaX = pts[1].X - pts[0].X;
                float deltaY = pts[1].Y - pts[0].Y;

                PagesViewer.VisibleLeft = dragStartVisibleLeft + deltaX;
                PagesViewer.VisibleTop = dragStartVisibleTop + deltaY;
            }
            UpdateCursor(e.Location);
		}

        private void UpdateCursor(Point mouseLocation)
        {
            if (dragging)
            {
                SetCursor(TallComponents.Interaction.WinForms.Cursors.HandClosedCursor);
            }
            else
            {
                if (IsInViewRect(mouseLocation))
                {
                    SetCursor(TallComponents.Interaction.WinForms.Cursors.HandOpenCursor);
                }
                else
                {
                    SetCursor(Cursors.Arrow);
                }
            }
        }

        private void SetCursor(Cursor c)
        {
            // Setting both keeps the base control's hover cursor from overriding the one chosen
            // here.
            HoverCursor = c;
            Cursor = c;
        }

		protected override void OnMouseUp(MouseEventArgs e)
		{
            if (dragging)
            {
                dragging = false;
                Capture = false;
            }
            else
            {

                PointF[] locationArray = new PointF[] { e.Location };
                using (var thumbnailsClientToDoc = DocumentToClientTransform.CreateGdiMatrix())
                {
                    thumbnailsClientToDoc.Invert();
                    thumbnailsClientToDoc.TransformPoints(locationArray);
                }

                // FindPage yields null for a click between thumbnails, and the selection is then
                // left as it was.
                Page p = FindPage(new TallComponents.Interaction.Point(locationArray[0].X, locationArray[0].Y));

                if (p != null)
                {
                    var selection = new Collection<Page>();
                    selection.Add(p);
                    PagesViewer.PageSelection = selection;
                }
            }
            base.OnMouseUp(e);   // the form follows a page turned
		}

        private bool IsInViewRect(Point point)
        {
            PointF[] locationArray = new PointF[] { new PointF(point.X, point.Y) };

            using (var thumbnailsClientToDoc = DocumentToClientTransform.CreateGdiMatrix())
            {
                thumbnailsClientToDoc.Invert();
                thumbnailsClientToDoc.TransformPoints(locationArray);
            }

            if (viewRect.Contains(locationArray[0]))
                return true;

            return false;
        }
    }
}
