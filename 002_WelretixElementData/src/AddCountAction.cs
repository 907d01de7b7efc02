/*
 * Undoable action that adds a point to a Count. Execute passes the stored point and append flag to
 * Count.AddPoint, and Undo removes that point with Count.DeletePoint.
 */
using Welretix.ElementData;
using System.Drawing;
using Welretix.ElementData.Interfaces;
using Welretix.ElementData.Attributes;


namespace Welretix.ElementData 
{
    [CoverageExclude]
    public class AddCountAction : ActionBase, IAction
    {
        PagePoint Point { get; set; }
        bool Append { get; set; }

        public Count Count { get; private set; }

        public AddCountAction(Count count, PagePoint point, bool append)
            : base(count)
        {
            Point = point;
            this.Count = count;
            Append = append;
        }

        public void Execute()
        {
            this.Count.AddPoint(Point, Append);
        }

        public void Undo()
        {
            // Undo identifies the point by the stored PagePoint, not by an index.
            this.Count.DeletePoint(Point);
        }
    }
}
