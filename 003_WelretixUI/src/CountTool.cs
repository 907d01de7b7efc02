/*
 * Configures a Count measurement tool on top of the generic Tool base, supplying the Count, its
 * CountDrawer and its CountModifier through the factory overrides. One constructor starts a new
 * count on a page through the base constructor, another wraps a loaded Count and calls Initialize
 * to build its drawer and modifier. A count is empty until it has a start point, can be completed
 * once it has a point, and is complete when closed; AutoComplete closes it and
 * ReOpenToolToAddPoints reopens it so more points can be added. Colour and line width are exposed
 * as integer properties for XML serialization.
 */
using System;
using System.Drawing;
using Welretix.ElementData;
using Welretix.ElementData.Interfaces;
using Welretix.ElementData.Attributes;

namespace Welretix.UI
{
    public class CountTool : Tool<Count>
    {
        private int _lineWidth;

        public CountTool(IPDFView PDFView, int pageIndex, 
            ModifierSelectionChanged selectionChangedHandler, FontSettings fontSettings, 
            Color colour, int version, float lineWidth, double height) : 
        base(PDFView, pageIndex, selectionChangedHandler, fontSettings, version, height)
        {
            // The float width is truncated: 2.7 becomes 2, and 0.5 becomes 0, which the getter
            // then reports as 1.
            LineWidth = (int)lineWidth;
            this.Colour = colour;
        }

        /// <summary>
        /// Loading from xml
        /// </summary>
        /// <param name="pdfView"></param>
        /// <param name="count"></param>
        /// <param name="selectionChangedHandler"></param>
        /// <param name="version"></param>
        public CountTool(IPDFView pdfView, Count count, ModifierSelectionChanged selectionChangedHandler, int version)
        {
            PDFView = pdfView;
            this.Measurement = count;
            // Measurement is set before Initialize so the drawer and modifier built there work on
            // the loaded count.
            Initialize(PDFView, selectionChangedHandler, version);
        }

        /// <summary>
        /// Empty constructor for default initializers
        /// </summary>
        public CountTool()
        {
        }

        protected override Count ConstructMeasurement(int pageIndex)
        {
            return new Count(pageIndex);
        }

        protected override IDrawer ConstructDrawer(IPDFView PDFView)
        {
            return new CountDrawer(Measurement, PDFView);
        }

        protected override IModifierBase ConstructModifier(IPDFView PDFView)
        {
            return new CountModifier(Measurement, PDFView, SelectionChangedHandler);
        }

        public override Rectangle? GetBoundingRectangle(bool selectionOnly)
        {
            return Drawer.GetBoundingRect(Modifier, Measurement.Points.Count, selectionOnly);
        }

        public override bool Empty
        {
            get
            {
                // A count is empty until its start point exists, regardless of the Points list.
                return (Measurement.StartPagePoint == null);
            }
        }

        public override bool Completable()
        {
            return Measurement.Points.Count >= 1;
        }

        public override bool IsComplete()
        {
            return (Measurement.IsClosed);
        }

        public override bool InternalLineSelected
        {
            get 
            {
                var myIndex = Modifier.Selection.SelectedLineIndex;
                // True only for line indexes strictly between 0 and Points.Count - 2; with 5
                // points that is indexes 1 and 2.
                return (myIndex > 0) && (myIndex < Measurement.Points.Count - 2);
            }
        }

        public override bool PointSelected
        {
            get { return Modifier.Selection.PointSelected; }
        }

        public override string GetName()
        {
            return "Count";
        }


        [CustomXMLSerialisable(Order = 12)]
        public int ToolColour
        {
            // Stores the colour as a packed ARGB integer and restores it with FromArgb; reading it
            // requires Colour to have a value, since Value on an empty nullable throws.
            get { return Colour.Value.ToArgb(); }
            set
            {
                Colour = System.Drawing.Color.FromArgb(value);
            }
        }

        public override void AutoComplete()
        {
            // The count is marked closed before OnToolCompleting runs, so IsComplete already
            // reports true during completion.
            Measurement.IsClosed = true;
            OnToolCompleting();
        }

        /// <summary>
        /// This only applies to tools that can be re opened to add points - Count.
        /// </summary>
        public void ReOpenToolToAddPoints()
        {
            // Clearing IsClosed makes IsComplete false again so the modifier can keep adding
            // points.
            this.Measurement.IsClosed = false;
        }
        [CustomXMLSerialisable(Order = 13)]
        public override int LineWidth
        {
            get
            {
                // An unset width of 0 reads as 1; the getter also stores that 1 back.
                if (_lineWidth == 0) _lineWidth = 1;
                return _lineWidth;
            }
            set
            {
                _lineWidth = value;
                // Only positive widths reach the drawer; the drawer may still be null while the
                // object is being built.
                if (value > 0 && Drawer != null) Drawer.SetLineWidth(value);
            }
        }

        public override bool AllSelected
        {
            get
            {
                return Modifier.Selection.SelectAll;
            }
        }

        public override bool CanBeReOpened
        {
            get
            {
                return true;
            }
        }


    }
}
