/*
 * Saves a Graphics state on construction and restores it on Dispose, so drawing inside a using
 * block can change transforms or clipping without leaving them changed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Welretix.UI
{
    public class GraphicsStateSaver : IDisposable
    {
        private Graphics m_graphics;
        private System.Drawing.Drawing2D.GraphicsState m_gs;

        public GraphicsStateSaver(Graphics g)
        {
            if (g != null)
            {
                m_graphics = g;
                m_gs = g.Save();
            }
        }
        public void Dispose()
        {
            if (m_graphics != null)
            {
                m_graphics.Restore(m_gs);
            }
            // Cleared so that a second Dispose restores nothing.
            m_graphics = null;
        }
    }
}
