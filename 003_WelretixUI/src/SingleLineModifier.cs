/*
 * Restricts an edited path to at most one line: CanAddPoint allows a point only while Lines is
 * empty; everything else comes from LineModifier.
 */
using System;
using System.Linq;
using Welretix.ElementData;
using Welretix.ElementData.Interfaces;
using System.Windows.Forms;

namespace Welretix.UI
{
    class SingleLineModifier : LineModifier
    {
        public SingleLineModifier(Path line, IPDFView pdfView, ModifierSelectionChanged selectionChangedHandler) : 
            base(line, pdfView, selectionChangedHandler)
        {
        }

        protected override bool CanAddPoint()
        {
            return this.Path.Lines.Count < 1;
        }
    }
}
