/*
 * Contract for an undo/redo history of IAction objects. It raises an event for each action done,
 * undone or removed, exposes the Actions list with a current index into it, and can be cleared.
 */
using System.Collections.Generic;

namespace Welretix.ElementData.Interfaces 
{ 
    public delegate void UndoEventHandler(IAction action);
    public delegate void DoEventHandler(IAction action);
    public delegate void RemoveEventHandler(IAction action);

    public interface IActionRecorder
    {
        event DoEventHandler DoEvent;
        event UndoEventHandler UndoEvent;
        event RemoveEventHandler RemoveEvent;

        void Add(IAction action, bool perform);
        void Add(IAction action);
        void Remove(IAction action);
        void Undo();
        void Redo();
        List<IAction> Actions { get; }

        bool GroupActions { set; }

        bool CanUndo { get; }
        bool CanRedo { get; }

        int CurrentIndex { get; }

        void Clear();
    }
}
