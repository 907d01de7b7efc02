/*
 * Records a move of one annotation point so it can be undone. Execute and Undo both run the same
 * swap: the stored point goes to the annotation at that index, and whatever comes back is kept.
 */
using System.Drawing;
using Welretix.ElementData.Interfaces;

namespace Welretix.ElementData 
{ 
    [CoverageExclude]
    public class ActionPointMove : ActionBase, IAction
    {
        public Annotation Annotation { get; private set; }

        private PagePoint Point { get; set; }
        private int PointIndex { get; set; }

        public ActionPointMove(Annotation annotation, PagePoint point, int pointIndex) : base(annotation)
        {
            this.Annotation = annotation;
            PointIndex = pointIndex;
            Point = point;
        }

        public void Execute() {
            SwapPoints();
        }

        private void SwapPoints()
        { 
            // MovePoint receives the stored point and its result replaces it, so the next Execute
            // or Undo passes that result back.
            Point = Annotation.MovePoint(PointIndex, Point);
        }

        public void Undo() {
            SwapPoints();
        }
    }
}
