/*
 * Parameterless delegate type for handlers notified that a selection changed.
 */
namespace Welretix.UI
{
    public delegate void SelectionChanged();
}
