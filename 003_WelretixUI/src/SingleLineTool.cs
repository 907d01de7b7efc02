/*
 * Measures one straight line: the first click sets its start, the second its end, and the tool is
 * complete once the path holds that one line (SingleLineModifier accepts no further point). It is
 * a path of a single segment, so it counts wherever paths count; CalibrationTool builds on it.
 */
using System;
using System.Drawing;
using Welretix.ElementData;
using Welretix.ElementData.Interfaces;

namespace Welretix.UI
{
    [Serializable]
    public class SingleLineTool : PathTool
    {
        public SingleLineTool(
                IPDFView pdfView,
                int pageNum,
                ModifierSelectionChanged selectionChangedHandler,
                FontSettings fontSettings,
                Color colour,
                int version,
                float lineWidth,
                double height)
            : base(pdfView, pageNum, selectionChangedHandler, fontSettings, colour, version, lineWidth, height)
        {
        }

        public SingleLineTool()
            : base()
        {
            // To allow XML serialisation
        }

        protected override IDrawer ConstructDrawer(IPDFView PDFView)
        {
            return new LineDrawer(Measurement, PDFView);
        }

        protected override IModifierBase ConstructModifier(IPDFView PDFView)
        {
            return new SingleLineModifier(Measurement, PDFView, new ModifierSelectionChanged(SelectionChangedHandler));
        }

        public override bool Completable()
        {
            return Measurement.Lines.Count == 1;
        }

        public override bool IsComplete()
        {
            return Measurement.Lines.Count == 1;
        }

        public override void AutoComplete()
        {
            OnToolCompleting();
        }

        public override bool CanBeReOpened
        {
            get
            {
                return false;
            }
        }

        public override string GetName()
        {
            return "Line";
        }
    }
}
