using Welretix.ElementData;
using Welretix.ElementData.Interfaces;

namespace Welretix.UI
{
    /// <summary>
    /// Extends the LineModifier to have ObjectModifyBehviour that supports a closed path.  That is the first point
    /// being added when the path is closed. 
    /// </summary>
    class PathModifier : LineModifier
    {

        /// <summary>
        /// Raised when a point has returned to the start point, all further points are not added to
        /// the path, instead the path is considered closed.
        /// </summary>
        public bool ReturnedToStart { get; set; }
        public int InsertIndex { get; set; }
        public event InsertPoint PointInserted;

        /// <summary>
        /// Creates an  new instance of the PathModifier class
        /// </summary>
        /// <param name="path">The Path that is to be edited</param>
        /// <param name="pdfView">The PDFView that is controlling the delegate</param>
        public PathModifier(Path path, IPDFView pdfView, ModifierSelectionChanged selectionChangedHandler)
            : base(path, pdfView, selectionChangedHandler)
        {
            ReturnedToStart = false;
            InsertIndex = -1;
        }
        
        protected override void AddPoint(AccurateMouseEventArgs e, PagePoint pagePoint)
        {
            
            int ptHitIndex, lineHitIndex;
            double distance;
            bool hitTestOK = GetHitTestInfo(pagePoint, out ptHitIndex, out lineHitIndex, out distance);

            if (hitTestOK && ptHitIndex == 0)
            {
                ReturnedToStart = true;
            }
            
            if (InsertIndex != -1)
            {
                base.InsertPoint(e, pagePoint, InsertIndex);
                InsertIndex = -1;
                InsertComplete();

                return;
            }

            base.AddPoint(e, pagePoint);

        }

        protected override bool CanAddPoint()
        {
            return !Path.IsClosed; 
        }

        protected void InsertComplete()
        {
            if (PointInserted != null)
            {
                PointInserted();
            }
        }
    }
}
