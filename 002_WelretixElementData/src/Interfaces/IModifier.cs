/*
 * A modifier whose edit result is exposed as a Path.
 */
namespace Welretix.ElementData.Interfaces 
{ 
    public interface IModifier : IModifierBase
    {
        Path GetPath();
    }
}
