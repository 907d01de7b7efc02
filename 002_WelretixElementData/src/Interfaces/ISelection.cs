/*
 * Tracks the selected point index and line index, with flags for empty, select-all and text
 * display.
 */
namespace Welretix.ElementData.Interfaces 
{ 
    public interface ISelection
    {
        int SelectedPointIndex { get; set; }
        int SelectedLineIndex { get; set; }
        void Clear();
        bool Empty { get; }
        bool PointSelected { get; }
        bool LineSelected { get; }
        bool SelectAll { get; set; }
        bool DisplayText { get; set; }
    }
}
