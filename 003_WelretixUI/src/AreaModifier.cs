using Welretix.ElementData;
using Welretix.ElementData.Interfaces;

namespace Welretix.UI
{
    class AreaModifier : PathModifier
    {
        /// <summary>
        /// Creates an  new instance of the AreaModifier class
        /// </summary>
        /// <param name="path">The Path that is to be edited</param>
        /// <param name="pdfView">The PDFView that is controlling the delegate</param>
        public AreaModifier(Path path, IPDFView pdfView, ModifierSelectionChanged selectionChangedHandler)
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

    }
}
