/*
 * Builds a measurement summary that totals area, length and volume over a set of measurement tools
 * on one page. CalulateSummary walks the given tools, stores their distinct IDs on the summary and
 * computes the totals. RecalulateSummary later rebuilds the same totals by looking those stored
 * IDs up in a current tool list. Both pass each tool through CalculateValues into running sums
 * shared by ref, then AssignCalculatedValues writes the sums as strings onto the summary and its
 * Paths/Areas breakdown. The summary has no geometry, so bounds and constraint lines are null.
 */
using System;
using System.Collections.Generic;
using SD = System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Welretix.ElementData;
using Welretix.ElementData.Interfaces;

namespace Welretix.UI
{
    public class MeasurementSummaryTool : Tool<MeasurementSummary>
    {
        public MeasurementSummaryTool(IPDFView pdfView, int pageIndex, MeasurementSummary summary, ModifierSelectionChanged selectionChangedHandler, int version, double height)
            : base(pdfView, pageIndex, selectionChangedHandler, null , version, height)
        {
            Measurement = summary;
        }

        public MeasurementSummaryTool()
        {
        }


        protected override MeasurementSummary ConstructMeasurement(int pageIndex)
        {
            return new MeasurementSummary(pageIndex);
        }

        protected override IDrawer ConstructDrawer(IPDFView PDFView)
        {
            return new MeasurementSummaryDrawer(Measurement, PDFView);
        }

        protected override IModifierBase ConstructModifier(IPDFView PDFView)
        {
            return new MeasurementSummaryModifier(Measurement, PDFView, SelectionChangedHandler);
        }
        public override SD.Rectangle? GetBoundingRectangle(bool selectionOnly)
        {
            return null;
        }

        public override Line GetConstraintLine(bool isMovingPoint)
        {
            return null;
        }

        /// <summary>
        /// A summary never reports itself as empty, and both completion checks below return true,
        /// so it counts as finished as soon as it exists.
        /// </summary>
        public override bool Empty
        {
            get
            {
                return false;
            }
        }

        public override bool Completable()
        {
            return true;
        }

        public override bool IsComplete()
        {
            return true;
        }

        public override bool InternalLineSelected
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Selection state is read from the modifier's Selection object, both here and in
        /// AllSelected.
        /// </summary>
        public override bool PointSelected
        {
            get
            {
                return Modifier.Selection.PointSelected;
            }
        }

        /// <summary>
        /// Totals the given tools and replaces ItemIDs with a freshly built list, kept in
        /// first-seen order.
        /// </summary>
        public void CalulateSummary(List<IMeasurementTool> tools)
        {
            List<string> tempIDs = new List<string>();

            double PathArea = 0.0;
            double PathPerimeter = 0.0;
            double AreaArea = 0.0;
            double AreaPerimeter = 0.0;
            double Volume = 0.0;

            double wallHeight;
            IScaleSettings scaleSettings = PDFView.ScaleSettings(PageIndex);
            foreach (IMeasurementTool  tool in tools)
            {
                // Height is held in millimetres. It is converted to the page's length units so
                // that it multiplies with lengths and areas read in those same units.
                wallHeight = scaleSettings.LengthUnits.ConvertLengthFromMM(tool.IMeasurement.Height);
                CalculateValues(scaleSettings, tool, wallHeight, ref Volume, ref AreaArea, ref AreaPerimeter, ref PathArea, ref PathPerimeter);

                // Only the ID list drops duplicates. A second tool carrying an ID already seen has
                // still been added to the totals on the line above.
                if (!tempIDs.Contains(tool.IMeasurement.ID))
                    tempIDs.Add(tool.IMeasurement.ID);
            }

            AssignCalculatedValues(scaleSettings, PathArea, AreaArea, AreaPerimeter, PathPerimeter, Volume);
            Measurement.ItemIDs = tempIDs; 
        }

        /// <summary>
        /// Rebuilds the totals from the IDs saved by an earlier CalulateSummary, using whichever
        /// tools in the list currently carry those IDs. IDs with no matching tool are skipped, and
        /// ItemIDs itself is left unchanged.
        /// </summary>
        public void RecalulateSummary(ObservableList<IMeasurementTool> tools)
        {
            double PathArea = 0.0;
            double PathPerimeter = 0.0;
            double AreaArea = 0.0;
            double AreaPerimeter = 0.0;
            double Volume = 0.0;

            double wallHeight;
            IScaleSettings scaleSettings = PDFView.ScaleSettings(PageIndex);

            IMeasurementTool tool;
            foreach (string id in Measurement.ItemIDs)
            {
                tool = FindToolByID(tools, id);
                if (tool != null)
                {
                    wallHeight = scaleSettings.LengthUnits.ConvertLengthFromMM(tool.IMeasurement.Height);
                    CalculateValues(scaleSettings, tool, wallHeight, ref Volume, ref AreaArea, ref AreaPerimeter, ref PathArea, ref PathPerimeter);
                }
            }

            AssignCalculatedValues(scaleSettings, PathArea, AreaArea, AreaPerimeter, PathPerimeter, Volume);
        }

        /// <summary>
        /// Adds one tool's contribution to the running sums passed by ref. The text is parsed
        /// before the type check, so every tool must have readable measurement text.
        /// </summary>
        private void CalculateValues(IScaleSettings scaleSettings, IMeasurementTool tool, double wallHeight, ref double volume, ref double areaArea, ref double areaPerimeter, ref double pathArea, ref double pathPerimeter)
        {
            double length;

            // With feet units, a one-dimensional measurement's text is read by
            // ConvertFromFeetInch. Every other case is parsed as a plain number in the current
            // culture, which throws FormatException if the text is not one.
            if (scaleSettings.LengthUnits == LengthUnits.Feet && tool.IMeasurement.GetDimensionality() == 1)
            {
                length = scaleSettings.LengthUnits.ConvertFromFeetInch(tool.IMeasurement.GetMeasurementText(scaleSettings, false));
            }
            else
            {
                length = Double.Parse(tool.IMeasurement.GetMeasurementText(scaleSettings, false));
            }

            // For an area tool the parsed value is added as area and multiplied by height for
            // volume. For example, 12 at height 2.5 adds 12 to areaArea and 30 to volume.
            if (tool is AreaTool)
            {
                volume += length * wallHeight;
                areaArea += length;
                // A PathTool built over the same Area supplies the text that is added as this
                // area's perimeter. In feet that text always goes through ConvertFromFeetInch,
                // whatever its dimensionality.
                PathTool path = new PathTool(PDFView, (tool.IMeasurement as Area), null, tool.Version);
                path.IMeasurement.Description = tool.IMeasurement.Description;
                path.IMeasurement.Material = tool.IMeasurement.Material;
                if (scaleSettings.LengthUnits == LengthUnits.Feet)
                {
                    areaPerimeter += scaleSettings.LengthUnits.ConvertFromFeetInch(path.IMeasurement.GetMeasurementText(scaleSettings, false));
                }
                else
                {
                    areaPerimeter += Double.Parse(path.IMeasurement.GetMeasurementText(scaleSettings, false));
                }
            }
            else if (tool is PathTool)
            {
                pathArea += length * wallHeight;
                pathPerimeter += length;
            }
        }

        /// <summary>
        /// Area is path area plus area-tool area, and Length is the sum of both perimeters. Default
        /// ToString is used, so the current culture decides the decimal separator.
        /// </summary>
        private void AssignCalculatedValues(IScaleSettings scaleSettings, double pathArea, double areaArea, double areaPerimeter, double pathPerimeter, double volume)
        {
            Measurement.Area = (pathArea + areaArea).ToString();
            Measurement.Length = (areaPerimeter + pathPerimeter).ToString();
            Measurement.Volume = volume.ToString();

            // A Paths/Areas breakdown is kept only when both kinds gave a positive area or both
            // gave a positive length. For example, pathArea 24 with areaArea 12 qualifies, while
            // areas alone reset SubItems to an empty list.
            if ((pathArea > 0 && areaArea > 0)
                || (pathPerimeter > 0  && areaPerimeter > 0))
            {
                if (Measurement.SubItems == null)
                    Measurement.SubItems = new List<MeasurementSummary>();

                // Entries are found by ItemText, so repeated recalculation updates them in place
                // instead of appending duplicates. A new entry gets its ItemText set below.
                var item = Measurement.SubItems.Find(f => f.ItemText == "Paths");
                if (item == null)
                {
                    item = new MeasurementSummary();
                    Measurement.SubItems.Add(item);
                }

                item.Length = pathPerimeter.ToString();
                item.Area = pathArea.ToString();
                // All volume comes from area tools, so it is listed under Areas and the Paths
                // entry gets none.
                item.Volume = string.Empty;
                item.ItemText = "Paths";

                item = Measurement.SubItems.Find(f => f.ItemText == "Areas");
                if (item == null)
                {
                    item = new MeasurementSummary();
                    Measurement.SubItems.Add(item);
                }

                item.Length = areaPerimeter.ToString();
                item.Area = areaArea.ToString();
                item.Volume = volume.ToString();
                item.ItemText = "Areas";
            }
            else
            {
                Measurement.SubItems = new List<MeasurementSummary>(); 
            }
        }

        /// <summary>
        /// Linear search that returns the first tool with a matching ID, or null when none matches.
        /// </summary>
        private IMeasurementTool FindToolByID(ObservableList<IMeasurementTool> tools, string id)
        {
            foreach (IMeasurementTool tool in tools)
                if (tool.IMeasurement.ID == id)
                    return tool;
            return null;
        }


        public override string GetName()
        {
            return "Measurement Summary";
        }

        public override void AutoComplete()
        {
            return;
        }

        /// <summary>
        /// The getter always reports 0. The setter passes only positive widths on to the drawer,
        /// and only when one exists, and ignores all other values.
        /// </summary>
        public override int LineWidth
        {
            get
            {
                return 0;
            }
            set
            {
                // Change the  thickness;
                if (value > 0)
                {
                    if (Drawer != null)
                        Drawer.SetLineWidth(value);
                }
            }
        }

        public override bool AllSelected
        {
            get { return Modifier.Selection.SelectAll; }
        }

        public override bool CanBeReOpened
        {
            get
            {
                return true;
            }
        }

        public override void OnPaint(System.Windows.Forms.PaintEventArgs e, int pageIndex, PagePoint futurePoint, bool displayText)
    {
    }
        }
}
