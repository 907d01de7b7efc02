/*
 * Delegate type for handlers receiving the modifier whose selection changed.
 */
using Welretix.ElementData.Interfaces;

namespace Welretix.UI
{ 
    public delegate void ModifierSelectionChanged(IModifierBase modifier);
}
