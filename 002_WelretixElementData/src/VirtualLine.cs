/*
 * A Line subtype that adds nothing beyond the base constructor.
 */
namespace Welretix.ElementData 
{ 
    public class VirtualLine : Line
    {
        public VirtualLine() :base() { }
    }
}
