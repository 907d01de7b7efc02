/*
 * A reversible operation: Execute applies it and Undo reverses it.
 */
namespace Welretix.ElementData.Interfaces 
{ 
    public interface IAction
    {
        void Execute();
        void Undo();
    }
}
