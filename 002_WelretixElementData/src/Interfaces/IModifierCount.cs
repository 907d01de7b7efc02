/*
 * A modifier whose edit result is exposed as a Count.
 */
namespace Welretix.ElementData.Interfaces 
{ 
    public interface IModifierCount : IModifierBase
    {
        Count GetCount();
    }
}
