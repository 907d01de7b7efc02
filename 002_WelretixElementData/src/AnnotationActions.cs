/*
 * Undoable edits on an Annotation's points. Adding goes through Annotation.AddPoint and is undone
 * with DeletePoint on the same PagePoint. Deleting removes Points[PointIndex] directly, and Undo
 * puts that point back at the same index. Only the add action derives from ActionBase, so only it
 * calls OnModified, at construction.
 */
using Welretix.ElementData;
using System.Drawing;
using Welretix.ElementData.Interfaces;
using Welretix.ElementData.Attributes;


namespace Welretix.ElementData
{
    [CoverageExclude]
    public class AddAnnotationAction : ActionBase, IAction
    {
        PagePoint Point { get; set; }
        bool Append { get; set; }

        public Annotation Annotation { get; private set; }

        public AddAnnotationAction(Annotation annotation, PagePoint point, bool append)
            : base(annotation)
        {
            Point = point;
            this.Annotation = annotation;
            Append = append;
        }

        public void Execute()
        {
            this.Annotation.AddPoint(Point, Append);
        }

        public void Undo()
        {
            this.Annotation.DeletePoint(Point);
        }
    }

    [CoverageExclude]
    public class ActionDeleteAnnotation : IAction
    {

        int PointIndex { get; set; }
        PagePoint Point { get; set; }
        public Annotation Annotation { get; private set; }


        public ActionDeleteAnnotation(Annotation annotation, int pointIndex)
        {

            this.Annotation = annotation;
            PointIndex = pointIndex;
        }

        public void Execute()
        {
            // The point is captured only here, so Undo needs Execute to have run first and the
            // list to be unchanged since.
            Point = this.Annotation.Points[PointIndex];
            this.Annotation.Points.RemoveAt(PointIndex);
        }

        public void Undo()
        {
            this.Annotation.Points.Insert(PointIndex, Point);
        }
    }
}
