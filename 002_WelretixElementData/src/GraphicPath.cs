/*
 * Undoable edits on the points of a Path, Count or Annotation, each pairing Execute with an Undo
 * that reverses it. Add and insert actions forward to the target's own methods and undo by
 * deleting the stored PagePoint. Delete actions remove an entry by index in Execute, keep it, and
 * reinsert it at that index on Undo, so Undo is valid only after Execute and with the list
 * otherwise unchanged. Move actions shift points by the end-minus-start offset and undo with the
 * opposite offset, while point moves swap the stored point with the one the target returns.
 * Classes derived from ActionBase call OnModified on their target when constructed; the three
 * delete actions do not.
 */
using System;
using Welretix.ElementData;
using Welretix.ElementData.Interfaces;
using System.Drawing;
using Welretix.ElementData.Attributes;

namespace Welretix.ElementData 
{
    [CoverageExclude]
    public class AddPointAction : ActionBase, IAction
    {
        PagePoint Point { get; set; }
        bool Append { get; set; }

        public Path Path { get; private set; }

        public AddPointAction(Path path, PagePoint point, bool append)
            : base(path)
        {
            Point = point;
            this.Path = path;
            Append = append;
        }

        public void Execute()
        {
            this.Path.AddPoint(Point, Append);
        }

        public void Undo()
        {
            // Undo relies on Path.DeletePoint finding the same PagePoint object that Execute
            // added.
            this.Path.DeletePoint(Point);
        }
    }

    /// <summary>
    /// Deletes one path point, and if that leaves a single point, removes the survivor too, leaving
    /// the path empty rather than holding a lone point; StartPoint keeps that survivor for Undo.
    /// </summary>
    [CoverageExclude]
    public class DeleteLineAction : IAction
    {

        int PointIndex { get; set; }
        PagePoint Point { get; set; }
        PagePoint StartPoint { get; set; }
        public Path Path { get; private set; }


        public DeleteLineAction(Path path, int pointIndex)
        {

            this.Path = path;
            PointIndex = pointIndex;
        }

        public void Execute()
        {
            Point = this.Path.PathPoints[PointIndex];
            this.Path.PathPoints.RemoveAt(PointIndex);
            // Example: a two-point path [a, b] with PointIndex 1 loses b and has only a left, so a
            // is also removed and saved as StartPoint, emptying the path.
            if (this.Path.PathPoints.Count == 1)
            {
                StartPoint = this.Path.PathPoints[0];
                this.Path.PathPoints.RemoveAt(0);
            }
        }

        public void Undo()
        {
            // StartPoint must go back first: in the example the list is empty, so inserting b at
            // index 1 alone would throw, while inserting a at 0 and then b at 1 restores [a, b];
            // when Execute left two or more points StartPoint stays null and only Point is
            // reinserted.
            if (StartPoint != null)
            {
                this.Path.PathPoints.Insert(0, StartPoint);
            }
            this.Path.PathPoints.Insert(PointIndex, Point);
        }
    }

    /// <summary>
    /// Removes the path point at PointIndex without DeleteLineAction's single-point cleanup; the
    /// removed point is held so Undo can reinsert it at the same index.
    /// </summary>
    [CoverageExclude]
    public class DeletePointAction : IAction
    {

        int PointIndex { get; set; }
        PagePoint Point { get; set; }
        public Path Path { get; private set; }


        public DeletePointAction(Path path, int pointIndex)
        {

            this.Path = path;
            PointIndex = pointIndex;
        }

        public void Execute()
        {
            Point = this.Path.PathPoints[PointIndex];
            this.Path.PathPoints.RemoveAt(PointIndex);
        }

        public void Undo()
        {
            this.Path.PathPoints.Insert(PointIndex, Point);
        }
    }
    /// <summary>
    /// Same index-based delete and reinsert as DeletePointAction, but on a Count's Points list.
    /// </summary>
    [CoverageExclude]
    public class ActionDeletePoint : IAction
    {

        int PointIndex { get; set; }
        PagePoint Point { get; set; }
        public Count Count { get; private set; }


        public ActionDeletePoint(Count count, int pointIndex)
        {

            this.Count = count;
            PointIndex = pointIndex;
        }

        public void Execute()
        {
            Point = this.Count.Points[PointIndex];
            this.Count.Points.RemoveAt(PointIndex);
        }

        public void Undo()
        {
            this.Count.Points.Insert(PointIndex, Point);
        }
    }


    /// <summary>
    /// Inserts at a given index through Path.InsertPoint, but Undo removes by the stored PagePoint
    /// rather than by Index.
    /// </summary>
    [CoverageExclude]
    public class InsertPointAction : ActionBase, IAction
    {
        PagePoint Point { get; set; }

        int Index { get; set; }

        public Path Path { get; private set; }

        public InsertPointAction(Path path, PagePoint point, int index)
            : base(path)
        {
            Point = point;
            this.Path = path;
            Index = index;
        }

        public void Execute()
        {
            this.Path.InsertPoint(Point, Index);
        }

        public void Undo()
        {
            this.Path.DeletePoint(Point);
        }
    }

    /// <summary>
    /// Moves one line of a path, chosen by LineIndex, by the drag offset; which points LineIndex
    /// covers is decided by Path.MoveLine.
    /// </summary>
    [CoverageExclude]
    public class MoveLineAction : ActionBase, IAction
    {
        public Path Path { get; private set; }
        PointF StartPosition { get; set; }
        PointF EndPosition { get; set; }
        int LineIndex { get; set; }

        public MoveLineAction(Path path, PointF startPosition, PointF endPosition, int lineIndex)
            : base(path)
        {
            this.Path = path;
            StartPosition = startPosition;
            EndPosition = endPosition;
            LineIndex = lineIndex;
        }

        public void Execute()
        {
            // Example: start (10, 20) and end (15, 18) give an offset of (5, -2), and Undo
            // computes (-5, 2) from the same two positions.
            var offsetX = EndPosition.X - StartPosition.X;
            var offsetY = EndPosition.Y - StartPosition.Y;
            this.Path.MoveLine(LineIndex, offsetX, offsetY);
        }

        public void Undo()
        {
            var offsetX = StartPosition.X - EndPosition.X;
            var offsetY = StartPosition.Y - EndPosition.Y;
            this.Path.MoveLine(LineIndex, offsetX, offsetY);

        }
    }


    /// <summary>
    /// Shifts every point of the path by the same drag offset, so the whole path moves without
    /// changing shape.
    /// </summary>
    [CoverageExclude]
    public class MovePathAction : ActionBase, IAction
    {
        public Path Path { get; private set; }
        PointF StartPosition { get; set; }
        PointF EndPosition { get; set; }

        public MovePathAction(Path path, PointF startPosition, PointF endPosition)
            : base(path)
        {
            this.Path = path;
            StartPosition = startPosition;
            EndPosition = endPosition;
        }

        public void Execute()
        {
            var offsetX = EndPosition.X - StartPosition.X;
            var offsetY = EndPosition.Y - StartPosition.Y;
            MovePoints(offsetX, offsetY);
        }

        /// <summary>
        /// Points are changed in place, so anything else holding these PagePoint objects sees the
        /// move; the float offsets from PointF arrive widened to double.
        /// </summary>
        private void MovePoints(double offsetPageX, double offsetPageY)
        {
            foreach (var point in this.Path.PathPoints)
            {
                point.PageX += offsetPageX;
                point.PageY += offsetPageY;
            }
        }

        public void Undo()
        {
            var offsetX = StartPosition.X - EndPosition.X;
            var offsetY = StartPosition.Y - EndPosition.Y;
            MovePoints(offsetX, offsetY);
        }
    }
    /// <summary>
    /// Same whole-set translation as MovePathAction, applied to a Count's Points instead of a
    /// path's PathPoints.
    /// </summary>
    [CoverageExclude]
    public class ActionMovePath : ActionBase, IAction
    {
        public Count Count { get; private set; }
        PointF StartPosition { get; set; }
        PointF EndPosition { get; set; }

        public ActionMovePath(Count count, PointF startPosition, PointF endPosition)
            : base(count)
        {
            this.Count = count;
            StartPosition = startPosition;
            EndPosition = endPosition;
        }

        public void Execute()
        {
            var offsetX = EndPosition.X - StartPosition.X;
            var offsetY = EndPosition.Y - StartPosition.Y;
            MovePoints(offsetX, offsetY);
        }

        private void MovePoints(double offsetPageX, double offsetPageY)
        {
            foreach (var point in this.Count.Points)
            {
                point.PageX += offsetPageX;
                point.PageY += offsetPageY;
            }
        }

        public void Undo()
        {
            var offsetX = StartPosition.X - EndPosition.X;
            var offsetY = StartPosition.Y - EndPosition.Y;
            MovePoints(offsetX, offsetY);
        }
    }


    /// <summary>
    /// Same translation again, applied to an Annotation's Points.
    /// </summary>
    [CoverageExclude]
    public class ActionAnnotationMove : ActionBase, IAction
    {
        public Annotation Annotation { get; private set; }
        PointF StartPosition { get; set; }
        PointF EndPosition { get; set; }

        public ActionAnnotationMove(Annotation annotation, PointF startPosition, PointF endPosition)
            : base(annotation)
        {
            this.Annotation = annotation;
            StartPosition = startPosition;
            EndPosition = endPosition;
        }

        public void Execute()
        {
            var offsetX = EndPosition.X - StartPosition.X;
            var offsetY = EndPosition.Y - StartPosition.Y;
            MovePoints(offsetX, offsetY);
        }

        private void MovePoints(double offsetPageX, double offsetPageY)
        {
            foreach (var point in this.Annotation.Points)
            {
                point.PageX += offsetPageX;
                point.PageY += offsetPageY;
            }
        }

        public void Undo()
        {
            var offsetX = StartPosition.X - EndPosition.X;
            var offsetY = StartPosition.Y - EndPosition.Y;
            MovePoints(offsetX, offsetY);
        }
    }
    /// <summary>
    /// Execute and Undo are the same swap: the point held here is handed to the path at PointIndex,
    /// and whatever Path.MovePoint returns is kept for the next call.
    /// </summary>
    [CoverageExclude]
    public class MovePointAction : ActionBase, IAction
    {
        public Path Path { get; private set; }
        PagePoint Point { get; set; }
        int PointIndex { get; set; }

        public MovePointAction(Path path, PagePoint point, int pointIndex)
            : base(path)
        {
            this.Path = path;
            PointIndex = pointIndex;
            Point = point;
        }

        public void Execute()
        {
            SwapPoints();
        }

        private void SwapPoints()
        {
            // Undo restores the old position only if MovePoint returns the point it replaced; the
            // next call then swaps that one back in.
            this.Point = this.Path.MovePoint(PointIndex, this.Point);
        }

        public void Undo()
        {
            SwapPoints();
        }
    }
    /// <summary>
    /// Same swap-based move as MovePointAction, acting on a Count through Count.MovePoint.
    /// </summary>
    [CoverageExclude]
    public class ActionMovePoint : ActionBase, IAction
    {
        public Count Count { get; private set; }
        PagePoint Point { get; set; }
        int PointIndex { get; set; }

        public ActionMovePoint(Count count, PagePoint point, int pointIndex)
            : base(count)
        {
            this.Count = count;
            PointIndex = pointIndex;
            Point = point;
        }

        public void Execute()
        {
            SwapPoints();
        }

        private void SwapPoints()
        {
            this.Point = this.Count.MovePoint(PointIndex, this.Point);
        }

        public void Undo()
        {
            SwapPoints();
        }
    }
}
