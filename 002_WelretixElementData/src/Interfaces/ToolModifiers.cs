/*
 * Bit flags that can be combined, for example Magnet | Snap is 5.
 */
using System;

namespace Welretix.ElementData.Interfaces 
{ 
    [Flags]
    public enum ToolModifiers
    {
        Magnet = 1,
        SetSquare = 2,
        Snap = 4
    }
}
