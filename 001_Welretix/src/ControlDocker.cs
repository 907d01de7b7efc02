/*
 * Holds a panel's saved layout as plain get/set properties over private fields, with no checks, so
 * any value set is returned unchanged.
 */
using System;
using DevComponents.DotNetBar;
using System.Drawing;

namespace Welretix
{
    /// <summary>
    /// Serialization saves the private fields by name, so renaming or retyping them affects reading
    /// layouts saved earlier.
    /// </summary>
    [Serializable]
    public class ControlDocker
    {
        /// <summary>
        /// Point is a struct, so the getters return copies, and changing X or Y on a returned point
        /// leaves the stored layout unchanged.
        /// </summary>
        Point pLocation;
        int iWidth;
        int iHeight;
        eDockSide eStyle;
        eBarState eState;
        Point pFloatingWindowLocation;

        public Point DockedLocation
        {
            get { return pLocation; }
            set { pLocation = value; }
        }

        public int Width
        {
            get { return iWidth; }
            set { iWidth = value; }
        }

        public int Height
        {
            get { return iHeight; }
            set { iHeight = value; }
        }

        public eDockSide Style
        {
            get { return eStyle; }
            set { eStyle = value; }
        }

        public eBarState State
        {
            get { return eState; }
            set { eState = value; }
        }

        public Point WindowLocation
        {
            get { return pFloatingWindowLocation; }
            set { pFloatingWindowLocation = value; }
        }
    }
}
