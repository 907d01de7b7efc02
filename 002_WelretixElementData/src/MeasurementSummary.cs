/*
 * Holds a summary entry for measurements: preformatted text for the item, length, area and volume,
 * the IDs of the items it covers, and nested child summaries. CustomXMLSerialisable orders and
 * XmlArray names control how each part is serialised. As an AbstractMeasurement it reports one
 * dimension and an empty bounding rectangle, and its dimensions cannot change.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Drawing;
using Welretix.ElementData.Attributes;

namespace Welretix.ElementData
{
    public class MeasurementSummary : Interfaces.AbstractMeasurement
    {
        #region properties

        [CustomXMLSerialisable(Order = 11)]
        public string ItemText
        {
            get;
            set;
        }

        [CustomXMLSerialisable(Order = 12)]
        public string Length
        {
            get;
            set;
        }


        [CustomXMLSerialisable(Order = 13)]
        public string Area
        {
            get;
            set;
        }


        [CustomXMLSerialisable(Order = 14)]
        public string Volume
        {
            get;
            set;
        }

        [CustomXMLSerialisable(Order = 8)]
        [XmlArray("ItemIDs")]
        [XmlArrayItem(typeof(string))]
        public List<string> ItemIDs
        {
            get;
            set;
        }

        [XmlArray("SubItems")]
        [XmlArrayItem(typeof(MeasurementSummary))]
        [CustomXMLSerialisable(Order = 9)]
        public List<MeasurementSummary> SubItems
        {
            get;
            set;
        }
        #endregion
        /// <summary>
        /// ItemIDs and SubItems stay null here, unlike in the page constructor.
        /// </summary>
        public MeasurementSummary()
        {
            PageIndex = -1;// invalid value 
        }

        /// <summary>
        /// Starts with empty ID and child lists so callers can add to them directly.
        /// </summary>
        public MeasurementSummary(int pageIndex)
        {
            ItemIDs = new List<string>();
            SubItems = new List<MeasurementSummary>();
            PageIndex = pageIndex;
        }

        /// <summary>
        /// Copies field by field. ItemIDs and SubItems are assigned by reference, so the copy and
        /// its source share the same lists and a change made through one shows in the other.
        /// </summary>
        public MeasurementSummary(MeasurementSummary summary)
        {
            PageIndex = summary.PageIndex;
            ItemIDs = summary.ItemIDs;
            Area = summary.Area;
            Description = summary.Description;
            ItemText = summary.ItemText;
            Length = summary.Length;
            ItemText = summary.ItemText;
            Volume = summary.Volume;
            SubItems = summary.SubItems;
        }

        #region AbstractMeasurement
        public void AddMeasurementSummary()
        {
        }
        public void DeleteMeasurementSummary()
        {
        }
        public override int GetDimensionality()
        {
            return 1;
        }

        public override double MeasureInPageUnits()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns an empty rectangle at the origin whatever initialPointOnly is.
        /// </summary>
        public override RectangleF BoundingRect(bool initialPointOnly)
        {
            return new RectangleF();
        }

        public override Line GetConstraintLine(Interfaces.ISelection selection, bool isMovingPoint)
        {
            throw new NotImplementedException();
        }

        public override bool CanChangeDimensions
        {
            get { return false; }
        }

        public override void RotatePoints(double docWidth, double docHeight, eRotationType axis)
        {
            //do nothing
        }
        #endregion
    }
}
