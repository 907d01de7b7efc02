/*
 * Parameterless delegate type for handlers invoked when a point is inserted.
 */
namespace Welretix.UI
{
    public delegate void InsertPoint();
}
