/*
 * Delegate type for handlers receiving a right-click's sender and mouse arguments.
 */
using System.Windows.Forms;
using Welretix.ElementData;

namespace Welretix.UI
{
    public delegate void RightClickEventHandler(object sender, MouseEventArgs e);
}
