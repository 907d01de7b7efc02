/*
 * Holds the document's measurement tools and forwards the list's add and remove events as
 * OnToolAdded and OnToolRemoved. It also keeps a running number per tool name for numbering new
 * tools. ChangeDimensionality swaps a path tool for an area tool, or the reverse. The swap is
 * recorded as a ReplaceToolAction through the view's action recorder.
 */
using System;
using DevComponents.DotNetBar;
using System.Xml.Serialization;
using System.Collections.Generic;
using Welretix.ElementData;
using Welretix.ElementData.Interfaces;

namespace Welretix.UI
{
    [Serializable]
    public class ToolCollection
    {
        public delegate void ToolAddedHandler(IMeasurementTool addedTool);
        public event ToolAddedHandler OnToolAdded;

        public delegate void ToolRemovedHandler(IMeasurementTool removedTool);
        public event ToolRemovedHandler OnToolRemoved;

        private ObservableList<IMeasurementTool> m_tools = new ObservableList<IMeasurementTool>();

        /// <summary>
        /// ToolIndexNames and ToolIndexValues are parallel: the counter for ToolIndexNames[i] is
        /// ToolIndexValues[i], so both must change together.
        /// </summary>
        [XmlArray]
        public List<string> ToolIndexNames = new List<string>();

        [XmlArray]
        public List<int> ToolIndexValues = new List<int>();

        public ToolCollection()
        {
            // Hook the list's events so additions and removals on Tools surface as this
            // collection's own events.
            this.m_tools.OnItemAdded += new ObservableList<IMeasurementTool>.ItemAddedHandler(m_tools_OnItemAdded);
            this.m_tools.OnItemRemoved += new ObservableList<IMeasurementTool>.ItemRemovedHandler(m_tools_OnItemRemoved);
        }

        void m_tools_OnItemRemoved(IMeasurementTool removedItem)
        {
            if (OnToolRemoved != null)
                OnToolRemoved(removedItem);
        }

        void m_tools_OnItemAdded(IMeasurementTool newItem)
        {
            if (OnToolAdded != null)
                OnToolAdded(newItem);
        }

        [XmlArray]
        public ObservableList<IMeasurementTool> Tools
        {
            get
            {
                return m_tools;
            }
            set { m_tools = value; }
        }

        /// <summary>
        /// Returns the next number for a name, starting at 1. For example, the first call with
        /// "Path" adds it with counter 0, then returns 1. A second call returns 2.
        /// </summary>
        public int GetToolIdIndex(string toolName)
        {
            if (!ToolIndexNames.Contains(toolName))
            {
                ToolIndexNames.Add(toolName);
                ToolIndexValues.Add(0);
            }
            int index = ToolIndexNames.IndexOf(toolName);
            return ++ToolIndexValues[index];
        }

        /// <summary>
        /// Yields lazily, so it reflects m_tools at enumeration time; ToListITool takes a snapshot
        /// of it.
        /// </summary>
        IEnumerable<ITool> GetIToolEnumerator()
        {
            foreach (var tool in m_tools)
            {
                yield return tool;
            }
        }

        public List<ITool> ToListITool()
        {
            return new List<ITool>(GetIToolEnumerator());
        }

        /// <summary>
        /// Matches by reference on IMeasurement and returns the first hit; returns null when no
        /// tool holds that measurement.
        /// </summary>
        public IMeasurementTool FindMeasurementTool(IMeasurement iMeasurement)
        {
            foreach (var tool in Tools)
            {
                var measurementTool = tool as IMeasurementTool;
                if (measurementTool != null && measurementTool.IMeasurement == iMeasurement)
                    return measurementTool;
            }
            return null;
        }

        /// <summary>
        /// A request of 2 turns a path tool into an area tool and 1 turns an area back into a path.
        /// The new tool keeps the old colour and version. Any other value, or a tool already of
        /// that kind, changes nothing.
        /// </summary>
        internal void ChangeDimensionality(Controller controller, IMeasurement iMeasurement, int requestedDimensionality)
        {
            IMeasurementTool tool = FindMeasurementTool(iMeasurement);
            if (tool is PathTool)
            {
                if (requestedDimensionality == 2)
                {
                    //Convert to area
                    var path = (PathTool)tool;
                    var newArea = new AreaTool(controller.PDFView, iMeasurement as Path, controller.SelectionChangedHandler, path.Version);
                    newArea.Colour = tool.Colour;
                    controller.PDFView.ActionRecorder.Add(new ReplaceToolAction(controller, tool, newArea), true);
                }
            }
            else if (tool is AreaTool)
            {
                if (requestedDimensionality == 1)
                {
                    //Convert to path
                    var area = (AreaTool)tool;
                    var newPath = new PathTool(controller.PDFView, iMeasurement as Area, controller.SelectionChangedHandler, area.Version);
                    newPath.Colour = tool.Colour;
                    controller.PDFView.ActionRecorder.Add(new ReplaceToolAction(controller, tool, newPath), true);
                }
            }
        }
    }
}
