/*
 * Measures an open polyline: each click adds a point and the running length is shown. The path is
 * finished by AutoComplete (or by clicking its start point again), which marks it closed so that
 * PathModifier adds no more points; unlike an Area no closing segment is measured. It can be
 * re-opened to add points at the end or to insert one after a given point.
 */
using System;
using System.Drawing;
using Welretix.ElementData;
using Welretix.ElementData.Attributes;
using Welretix.ElementData.Interfaces;

namespace Welretix.UI
{
    [Serializable]
    public class PathTool : Tool<Path>
    {
        public PathTool(
                IPDFView pdfView,
                int pageNum,
                ModifierSelectionChanged selectionChangedHandler,
                FontSettings fontSettings,
                Color colour,
                int version,
                float lineWidth,
                double height)
            : base(pdfView, pageNum, selectionChangedHandler, fontSettings, version, height)
        {
            LineWidth = (int)lineWidth;
            Colour = colour;
        }

        public PathTool()
            : base()
        {
            // To allow XML serialisation
        }

        [CustomXMLSerialisable(Order = 10)]
        public int ToolColour
        {
            get
            {
                return Colour.Value.ToArgb();
            }
            set
            {
                Colour = System.Drawing.Color.FromArgb(value);
            }
        }

        /// <summary>
        /// Measures the outline of the given path (an Area's perimeter, for instance) as a path
        /// sharing its points.
        /// </summary>
        public PathTool(IPDFView pdfView, Path path, ModifierSelectionChanged selectionChangedHandler, int version)
        {
            PDFView = pdfView;
            Measurement = new Path(path);

            Initialize(PDFView, selectionChangedHandler, version);
        }

        protected override Path ConstructMeasurement(int pageIndex)
        {
            return new Path(pageIndex);
        }

        protected override IDrawer ConstructDrawer(IPDFView PDFView)
        {
            return new PathDrawer(Measurement, PDFView);
        }

        protected override IModifierBase ConstructModifier(IPDFView PDFView)
        {
            return new PathModifier(Measurement, PDFView, new ModifierSelectionChanged(SelectionChangedHandler));
        }

        public override Rectangle? GetBoundingRectangle(bool selectionOnly)
        {
            return Drawer.GetBoundingRect(Modifier, Measurement.Lines.Count, selectionOnly);
        }

        public override bool Empty
        {
            get
            {
                return Measurement.StartPagePoint == null;
            }
        }

        public override bool Completable()
        {
            return Measurement.Lines.Count > 0;
        }

        public override bool IsComplete()
        {
            if (Measurement.IsClosed)
            {
                return true;
            }

            PathModifier pathModifier = Modifier as PathModifier;
            if ((pathModifier != null) && (pathModifier.ReturnedToStart))
            {
                return true;
            }

            return false;
        }

        public override bool PointSelected
        {
            get
            {
                return Modifier.Selection.PointSelected;
            }
        }

        public override bool AllSelected
        {
            get
            {
                return Modifier.Selection.SelectAll;
            }
        }

        public override string GetName()
        {
            return "Path";
        }

        /// <summary>
        /// Tells whether the line, a segment of this path, is part of the tool's selection: the
        /// whole path, the selected segment or a segment ending at the selected point. Snapping
        /// skips such a segment, since it moves along with what is being edited.
        /// </summary>
        public bool AlreadySelected(Line line)
        {
            ISelection selection = Modifier.Selection;
            if (selection.SelectAll)
            {
                return Measurement.Contains(line);
            }
            if (selection.LineSelected && selection.SelectedLineIndex < Measurement.Lines.Count)
            {
                Line selected = Measurement.Lines[selection.SelectedLineIndex];
                if (selected.StartPagePoint == line.StartPagePoint && selected.EndPagePoint == line.EndPagePoint)
                {
                    return true;
                }
            }
            if (selection.PointSelected && selection.SelectedPointIndex < Measurement.PathPoints.Count)
            {
                PagePoint point = Measurement.PathPoints[selection.SelectedPointIndex];
                return line.StartPagePoint == point || line.EndPagePoint == point;
            }
            return false;
        }

        public override void AutoComplete()
        {
            PathModifier modifier = (PathModifier)Modifier;
            modifier.InsertIndex = -1;
            modifier.ReturnedToStart = false;
            Measurement.IsClosed = true;
            OnToolCompleting();
        }

        public void ReOpenToolToAddPoints()
        {
            Modifier.Selection.SelectedPointIndex = -1;
            Measurement.IsClosed = false;
        }

        public void ReOpenToolToInsert(int pointIndex)
        {
            Modifier.Selection.SelectedPointIndex = pointIndex;
            if (pointIndex != -1)
            {
                Measurement.IsClosed = false;
                PathModifier modifier = (PathModifier)Modifier;
                modifier.InsertIndex = pointIndex;
            }
        }

        public override bool CanBeReOpened
        {
            get
            {
                return true;
            }
        }
    }
}
