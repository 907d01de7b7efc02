/*
 * Keeps a tree of measurement summaries in step with the drawing's action history and exports them
 * as CSV. Once Controller is set, the control listens to the action recorder: adding, moving or
 * deleting points and tools, undoing those actions, and height changes all lead to recalculated
 * summaries being reloaded into root nodes. Each root node's Tag holds a MeasurementSummary, and
 * its child nodes show that summary's SubItems. m_elements holds the same summaries as the root
 * nodes and is searched when a plain measurement changes. The export methods collect one entry per
 * root summary and either write rows to a StreamWriter or append quoted rows to a string.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using DevComponents.AdvTree;
using Welretix.ElementData;
using Welretix.ElementData.Interfaces;

namespace Welretix.UI
{
    public partial class ucDimensionSummaryView : UserControl
    {
        /// <summary>
        /// Set only through the Controller property, whose setter also hooks the recorder events;
        /// UpdateSummaries and the summary recalculations read its Tools collection.
        /// </summary>
        Controller m_controller = null;
        /// <summary>
        /// The summaries shown as root nodes. Load adds to it without duplicates, and Remove takes
        /// entries out. UpdateSummaries walks it to find summaries that reference a changed
        /// measurement. ClearItems empties only the tree and leaves this list as it is.
        /// </summary>
        List<IMeasurement> m_elements = new List<IMeasurement>();

        public ucDimensionSummaryView()
        {
            InitializeComponent();
        }

        public ucDimensionSummaryView(System.ComponentModel.IContainer container)
        {
            ///
            /// Required for Windows.Forms Class Composition Designer support
            ///
            container.Add(this);

            InitializeComponent();
        }

        /// <summary>
        /// The setter must receive a non-null controller, because PDFView reads Controller.PDFView
        /// to find the action recorder. Each assignment adds a further set of Do, Undo and Remove
        /// handlers to that recorder.
        /// </summary>
        public Controller Controller
        {
            private get
            {
                return this.m_controller;
            }

            set
            {
                this.m_controller = value;

                if (this.PDFView != null && this.PDFView.ActionRecorder != null)
                {
                    // attach to events
                    this.PDFView.ActionRecorder.DoEvent += new DoEventHandler(ActionDone);
                    this.PDFView.ActionRecorder.UndoEvent += new UndoEventHandler(ActionUndone);
                    this.PDFView.ActionRecorder.RemoveEvent += new RemoveEventHandler(ActionRemove);
                }
            }
        }

        /// <summary>
        /// Reads straight through the Controller property, so it throws if no controller has been
        /// assigned yet.
        /// </summary>
        IPDFView PDFView
        {
            get { return this.Controller.PDFView; }
        }

        /// <summary>
        /// Runs after an action is done. A new summary tool gets a root node. An added or moved
        /// point recalculates every summary that contains the edited path. Deleted tools lose their
        /// nodes or refresh the summaries that include them. A height change rescales every
        /// summary.
        /// </summary>
        void ActionDone(IAction action)
        {
            if (action is AddToolAction)
            {
                AddToolAction addToolAction = action as AddToolAction;
                // Only summary tools get a node of their own; other new tools are not summaries,
                // and no existing summary refers to them yet.
                if (addToolAction.MeasurementTool is MeasurementSummaryTool)
                {
                    Load(null, addToolAction.MeasurementTool.IMeasurement);
                }
            }
            else if (action is AddPointAction)
            {
                AddPointAction addPointAction = action as AddPointAction;
                UpdateSummaries(addPointAction.Path);
            }
            else if (action is DeleteToolAction)
            {
                DeleteToolAction deleteToolAction = action as DeleteToolAction;
                Remove(deleteToolAction.MeasurementTools);
            }
            else if (action is MovePointAction)
            {
                MovePointAction movePointAction = action as MovePointAction;
                UpdateSummaries(movePointAction.Path);
            }
            else if (action is ChangeHeightAction)
            {
                ScaleSettingChanged();
            }
        }

        /// <summary>
        /// Mirrors ActionDone for undo. Undoing an add removes the summary, or refreshes the
        /// summaries that include a plain measurement. Undoing a delete reloads the restored
        /// summary tools and refreshes the summaries that include a restored plain measurement.
        /// Point and height undos recalculate just as a redo would.
        /// </summary>
        void ActionUndone(IAction action)
        {
            if (action is AddToolAction)
            {
                AddToolAction addToolAction = action as AddToolAction;
                Remove(addToolAction.MeasurementTool.IMeasurement);
            }
            else if (action is AddPointAction)
            {
                AddPointAction addPointAction = action as AddPointAction;
                UpdateSummaries(addPointAction.Path);
                
            }
            else if (action is DeleteToolAction)
            {
                DeleteToolAction deleteToolAction = action as DeleteToolAction;
                foreach (IMeasurementTool measurementTool in deleteToolAction.MeasurementTools)
                {
                    if (measurementTool is MeasurementSummaryTool)
                    {
                        Load(null, measurementTool.IMeasurement);
                    }
                    else
                    {
                        UpdateSummaries(measurementTool.IMeasurement);
                    }
                }

            }
            else if (action is MovePointAction)
            {
                MovePointAction movePointAction = action as MovePointAction;
                UpdateSummaries(movePointAction.Path);

            }
            else if (action is ChangeHeightAction)
            {
                ScaleSettingChanged();

            }
        }

        /// <summary>
        /// Runs when the recorder discards an action; only a discarded delete changes what the tree
        /// shows.
        /// </summary>
        void ActionRemove(IAction action)
        {
            if (action is DeleteToolAction)
            {
                DeleteToolAction deleteToolAction = action as DeleteToolAction;
                Remove(deleteToolAction.MeasurementTools);
            }
        }

        void Remove(List<IMeasurementTool> measurements)
        {
            foreach (IMeasurementTool tool in measurements)
            {
                Remove(tool.IMeasurement);
            }
        }

        /// <summary>
        /// Dispatches on the kind of measurement. A summary loses its root node and its m_elements
        /// entry. Any other measurement triggers recalculation of the summaries whose ItemIDs
        /// contain its ID, so totals drop the deleted item.
        /// </summary>
        void Remove(IMeasurement measurement)
        {
            if (measurement is MeasurementSummary)
            {
                Node node = GetNodeForMeasurement(measurement);
                if (node != null)
                {
                    advTree1.Nodes.Remove(node);
                }
                m_elements.Remove(measurement);
            }
            else
            {
                UpdateSummaries(measurement);
            }
        }

        /// <summary>
        /// Accepts the active tool list but takes no action on it.
        /// </summary>
        public void ActiveToolChange(List<IMeasurementTool> tools)
        {
        }

        /// <summary>
        /// Walks m_elements from the end because Replace removes the entry at the current index and
        /// Load appends the replacement. For example, with three summaries, replacing index 1
        /// leaves index 0 untouched and puts the new summary at index 2, so the loop never visits
        /// it again. Every entry is cast to MeasurementSummary, so the list must hold only
        /// summaries.
        /// </summary>
        void UpdateSummaries(IMeasurement imeasurement)
        {
            for (int index = m_elements.Count - 1; index > -1; index--)
            {
                IMeasurement mElement = m_elements[index];
            
                MeasurementSummary m = mElement as MeasurementSummary;
                if (m.ItemIDs != null && m.ItemIDs.Contains(imeasurement.ID))
                {
                    // The owning tool is matched by reference, and RecalulateSummary is given
                    // every tool so it can read the current values of the measurements it
                    // includes.
                    foreach (IMeasurementTool tool in m_controller.Tools.Tools)
                    {
                        if (tool.IMeasurement == m)
                        {
                            MeasurementSummaryTool measurementSummaryTool = tool as MeasurementSummaryTool;
                            measurementSummaryTool.RecalulateSummary(m_controller.Tools.Tools);
                            IMeasurement newMeasurement = measurementSummaryTool.Measurement;
                            Replace(mElement, newMeasurement);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Drops any root node already bound to the new summary, then the old one, and then loads
        /// the new summary fresh. When both are the same object, the second Remove finds no node
        /// and nothing left in m_elements, and Load rebuilds it once.
        /// </summary>
        void Replace(IMeasurement oldMeasurement, IMeasurement newMeasurement)
        {
            Node node = GetNodeForMeasurement(newMeasurement);
            if (node != null)
            {
                Remove(newMeasurement);
            }
            Remove(oldMeasurement);
            Load(null, newMeasurement);
        }

        /// <summary>
        /// Creates a root or child node, or reuses a root node already tagged with this exact
        /// summary. It then rebuilds the children from SubItems, so the sub-item rows always match
        /// the summary's current contents. BeginUpdate and EndUpdate batch the redraw of the whole
        /// rebuild.
        /// </summary>
        void Load(Node parent, IMeasurement iMeasurement)
        {
            this.advTree1.BeginUpdate();
            // The lookup searches only root nodes, so a node loaded under a non-null parent is
            // never found again here.
            Node node = GetNodeForMeasurement(iMeasurement);
            if (node == null)
            {
                node = new Node();
                // The node already has one cell that shows node.Text under the Item column; these
                // three cells add Length, Area and Volume, giving four cells to match the four
                // columns.
                node.Cells.Add(new Cell());
                node.Cells.Add(new Cell());
                node.Cells.Add(new Cell());
                node.ExpandVisibility = eNodeExpandVisibility.Visible;
                node.Tag = iMeasurement;
                node.Visible = true;
                if (parent == null)
                {
                    advTree1.Nodes.Add(node);
                }
                else
                {
                    parent.Nodes.Add(node);
                }
            }

            // Clearing the children is needed for reused nodes; otherwise every reload would
            // append another copy of the sub-items.
            node.Nodes.Clear();

            if (!m_elements.Contains(iMeasurement))
            {
                m_elements.Add(iMeasurement);
            }

            MeasurementSummary measurement = iMeasurement as MeasurementSummary;
            node.Text = measurement.ItemText;
            node.Cells[1].Text = measurement.Length;
            node.Cells[2].Text = measurement.Area;
            node.Cells[3].Text = measurement.Volume;
            // Scrolls the tree so the node just loaded or refreshed is on screen.
            node.EnsureVisible();

            if (measurement.SubItems != null)
            {
                foreach (MeasurementSummary measurementSub in measurement.SubItems)
                {
                    CreateChildNode(node, measurementSub);
                }
            }
            advTree1.EndUpdate();
        }

        /// <summary>
        /// Adds a single child row for a sub-item. The sub-item's own SubItems are not shown, so
        /// the tree is only two levels deep.
        /// </summary>
        void CreateChildNode(Node parent, IMeasurement iMeasurement)
        {
            Node node = new Node();
            node.Cells.Add(new Cell());
            node.Cells.Add(new Cell());
            node.Cells.Add(new Cell());
            node.ExpandVisibility = eNodeExpandVisibility.Visible;
            node.Tag = iMeasurement;
            node.Visible = true;
            parent.Nodes.Add(node);

            MeasurementSummary measurement = iMeasurement as MeasurementSummary;
            node.Text = measurement.ItemText;
            node.Cells[1].Text = measurement.Length;
            node.Cells[2].Text = measurement.Area;
            node.Cells[3].Text = measurement.Volume;
            
        }

        /// <summary>
        /// Loads only summary tools on the given page. Summaries that already have a root node are
        /// refreshed in place rather than added twice.
        /// </summary>
        public void Load(ToolCollection toolCollection, int pageIndex)
        {
            foreach (IMeasurementTool tool in toolCollection.Tools)
            {
                if (tool is MeasurementSummaryTool && tool.PageIndex == pageIndex)
                {
                    Load(null, tool.IMeasurement);
                }
            }
        }

        /// <summary>
        /// Reports focus from the tree only, since it is the control's single child control.
        /// </summary>
        public override bool Focused
        {
            get
            {
                // should return true if one or more of the controls on the form are focused
                return (advTree1.Focused);
            }
        }

        /// <summary>
        /// Maps each selected node to its summary: a sub-item row stands for its parent. The ids
        /// list removes duplicates, so selecting a summary and two of its sub-items yields one
        /// entry. ListViewItem serves only to carry the summary in Tag.
        /// </summary>
        public List<ListViewItem> SelectedItems
        {
            get
            {
                List<ListViewItem> items = new List<ListViewItem>();
                List<Object> ids = new List<object>();
                foreach (Node node in advTree1.SelectedNodes)
                {
                    ListViewItem item = new ListViewItem();
                    if (node.Parent != null)
                    {
                        item.Tag = node.Parent.Tag;
                    }
                    else
                    {
                        item.Tag = node.Tag;
                    }
                    if (!ids.Contains(item.Tag))
                    {
                        items.Add(item);
                        ids.Add(item.Tag);
                    }
                }
                return items;
            }
        }

        public event EventHandler SelectedIndexChanged;
        /// <summary>
        /// Forwards every node click to SelectedIndexChanged subscribers, passing the tree as
        /// sender.
        /// </summary>
        private void advTree1_NodeClick(object sender, TreeNodeMouseEventArgs e)
        {
            if (SelectedIndexChanged != null)
            {
                SelectedIndexChanged(sender, e);
            }
        }

        // Unselects all items in the Grid
        public void ClearSelectedItems()
        {
            this.advTree1.SelectedNodes.Clear();
        }

        public void ClearItems()
        {
            this.advTree1.Nodes.Clear();
        }

        public event RightClickEventHandler ItemRightClick;
        /// <summary>
        /// Raises ItemRightClick with the cursor's screen position taken from
        /// Control.MousePosition, not the tree-relative coordinates in e.
        /// </summary>
        private void advTree1_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right && ItemRightClick != null)
            {
                ItemRightClick(this, new MouseEventArgs(MouseButtons.Right, 1, Control.MousePosition.X, Control.MousePosition.Y, 1));
            }
        }

        /// <summary>
        /// Compares Tag by reference and checks root nodes only, from last to first; child nodes
        /// are never matched.
        /// </summary>
        public Node GetNodeForMeasurement(IMeasurement measurement)
        {
            for (int i = this.advTree1.Nodes.Count - 1; i > -1; i--)
            {
                if (this.advTree1.Nodes[i].Tag == measurement)
                {
                    return this.advTree1.Nodes[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Collects the root summaries whose tools are not hidden and writes them in tree order.
        /// Every root summary must have a tool that FindMeasurementTool can find, because that
        /// tool's Hidden flag is read without a null check.
        /// </summary>
        public void ExportVisible(System.IO.StreamWriter file)
        {

            List<ListViewItem> items = new List<ListViewItem>();
            List<Object> ids = new List<object>();
            foreach (Node node in this.advTree1.Nodes)
            {
                ListViewItem item = new ListViewItem();
                if (node.Parent != null)
                {
                    item.Tag = node.Parent.Tag;
                }
                else
                {
                    item.Tag = node.Tag;
                }

                IMeasurementTool measurementTool = this.Controller.Tools.FindMeasurementTool(item.Tag as IMeasurement);
                if (!ids.Contains(item.Tag) && !measurementTool.Hidden)
                {
                    items.Add(item);
                    ids.Add(item.Tag);
                }
            }
            ExportCSV(file, items);
        }

        /// <summary>
        /// Does the same selection as the StreamWriter overload but appends quoted CSV text to the
        /// caller's string.
        /// </summary>
        public void ExportVisible(ref string file)
        {

            List<ListViewItem> items = new List<ListViewItem>();
            List<Object> ids = new List<object>();
            foreach (Node node in this.advTree1.Nodes)
            {
                ListViewItem item = new ListViewItem();
                if (node.Parent != null)
                {
                    item.Tag = node.Parent.Tag;
                }
                else
                {
                    item.Tag = node.Tag;
                }
                IMeasurementTool measurementTool = this.Controller.Tools.FindMeasurementTool(item.Tag as IMeasurement);
                if (!ids.Contains(item.Tag) && !measurementTool.Hidden)
                {
                    items.Add(item);
                    ids.Add(item.Tag);
                }
            }
            ExportCSV(ref file, items);
        }

        /// <summary>
        /// Collects every root summary once, whether its tool is hidden or not, and writes them as
        /// CSV.
        /// </summary>
        public void ExportAll(System.IO.StreamWriter file)
        {

            List<ListViewItem> items = new List<ListViewItem>();
            List<Object> ids = new List<object>();
            foreach (Node node in this.advTree1.Nodes)
            {
                ListViewItem item = new ListViewItem();
                if (node.Parent != null)
                {
                    item.Tag = node.Parent.Tag;
                }
                else
                {
                    item.Tag = node.Tag;
                }
                if (!ids.Contains(item.Tag))
                {
                    items.Add(item);
                    ids.Add(item.Tag);
                }
            }
            ExportCSV(file, items);
        }

        /// <summary>
        /// Uses the same selection as the StreamWriter ExportAll, with the output appended to the
        /// string.
        /// </summary>
        public void ExportAll(ref string file)
        {

            List<ListViewItem> items = new List<ListViewItem>();
            List<Object> ids = new List<object>();
            foreach (Node node in this.advTree1.Nodes)
            {
                ListViewItem item = new ListViewItem();
                if (node.Parent != null)
                {
                    item.Tag = node.Parent.Tag;
                }
                else
                {
                    item.Tag = node.Tag;
                }
                if (!ids.Contains(item.Tag))
                {
                    items.Add(item);
                    ids.Add(item.Tag);
                }
            }
            ExportCSV(ref file, items);
        }

        public void ExportSelected(System.IO.StreamWriter file)
        {
            ExportCSV(file, SelectedItems);
        }

        /// <summary>
        /// Appends quoted CSV rows for the summaries behind the current selection.
        /// </summary>
        public void ExportSelected(ref string file)
        {
            ExportCSV(ref file, SelectedItems);
        }

        /// <summary>
        /// Writes nothing, not even the header, when the list is empty. The header is the column
        /// texts with an extra Sub Item column after the first, for example "Item,Sub
        /// Item,Length,Area,Volume". Summary rows leave Sub Item empty, and sub-item rows leave
        /// Item empty. Values are quoted with AddQuotes (a comma in a name or a number stays in its
        /// field); the header is not.
        /// </summary>
        void ExportCSV(System.IO.StreamWriter file, List<ListViewItem> listItems)
        {
            if (listItems.Count == 0)
            {
                return;
            }

            StringBuilder line = new StringBuilder();
            Int32 col = 0;
            foreach (DevComponents.AdvTree.ColumnHeader column in this.advTree1.Columns)
            {
                if (col > 0)
                {
                    line.Append(",");
                }
                line.Append(column.Text);
                if (col == 0)
                {
                    line.Append(",Sub Item");
                }
                col++;
            }
            file.WriteLine(line.ToString());

            foreach (ListViewItem item in listItems)
            {
                MeasurementSummary measurement = item.Tag as MeasurementSummary;
                line = new StringBuilder();
                line.Append(AddQuotes(measurement.ItemText));
                line.Append(",");
                line.Append("," + AddQuotes(measurement.Length));
                line.Append("," + AddQuotes(measurement.Area));
                line.Append("," + AddQuotes(measurement.Volume));
                file.WriteLine(line.ToString());

                if (measurement.SubItems == null)
                {
                    continue;
                }

                foreach (MeasurementSummary summarySub in measurement.SubItems)
                {
                    line = new StringBuilder();
                    line.Append(",");
                    line.Append(AddQuotes(summarySub.ItemText));
                    line.Append("," + AddQuotes(summarySub.Length));
                    line.Append("," + AddQuotes(summarySub.Area));
                    line.Append("," + AddQuotes(summarySub.Volume));
                    file.WriteLine(line.ToString());
                }
            }
        }

        /// <summary>
        /// Builds the same layout as the StreamWriter overload, with the column texts quoted too.
        /// It appends to whatever the string already holds and ends each row with
        /// Environment.NewLine. An empty list leaves the string unchanged.
        /// </summary>
        void ExportCSV(ref string file, List<ListViewItem> listItems)
        {
            if (listItems.Count == 0)
            {
                return;
            }

            StringBuilder line = new StringBuilder();
            Int32 col = 0;
            foreach (DevComponents.AdvTree.ColumnHeader column in this.advTree1.Columns)
            {
                if (col > 0)
                {
                    line.Append(",");
                }
                // Column texts are quoted, while the literal Sub Item header is not.
                line.Append(AddQuotes(column.Text));
                if (col == 0)
                {
                    line.Append(",Sub Item");
                }
                col++;
            }
            file += line.ToString() + Environment.NewLine;

            foreach (ListViewItem item in listItems)
            {
                MeasurementSummary measurement = item.Tag as MeasurementSummary;
                line = new StringBuilder();
                line.Append(AddQuotes(measurement.ItemText));
                line.Append(",");
                line.Append("," + AddQuotes(measurement.Length));
                line.Append("," + AddQuotes(measurement.Area));
                line.Append("," + AddQuotes(measurement.Volume));
                file += line.ToString() + Environment.NewLine;

                if (measurement.SubItems == null)
                {
                    continue;
                }

                foreach (MeasurementSummary summarySub in measurement.SubItems)
                {
                    line = new StringBuilder();
                    line.Append(",");
                    line.Append(AddQuotes(summarySub.ItemText));
                    line.Append("," + AddQuotes(summarySub.Length));
                    line.Append("," + AddQuotes(summarySub.Area));
                    line.Append("," + AddQuotes(summarySub.Volume));
                    file += line.ToString() + Environment.NewLine;
                }
            }
        }

        /// <summary>
        /// Produces a CSV field by doubling each embedded double quote and wrapping the result in
        /// quotes. For example, 5" pipe becomes "5"" pipe". Null or empty text yields an empty,
        /// unquoted field.
        /// </summary>
        private string AddQuotes(string text)
        {
            // returns blank if text is nothing
            if (String.IsNullOrEmpty(text)) return "";

            // replace quotes with another quote
            string result = text;
            result = result.Replace("\"", "\"\"");

            // add quotations around whole thing
            return '\"' + result + '\"';
        }

        #region UpdateUI

        /// <summary>
        /// Relabels the unit columns for the current page and then recalculates and reloads every
        /// root summary. When the page has no scale settings or no PageScale, the suffixes stay
        /// empty and the headers go back to plain Length, Area and Volume.
        /// </summary>
        public void ScaleSettingChanged()
        {
            IScaleSettings scaleSettings = this.PDFView.ScaleSettings(this.PDFView.GetCurrentPageIndex());
            
            String unitsL = string.Empty;
            String unitsA = string.Empty;
            String unitsV = string.Empty;
            if (scaleSettings != null)
            {
                if (scaleSettings.PageScale != null)
                {
                    // Length, area and volume headers pass 1, 2 and 3 to the same length unit's
                    // abbreviation method, each result wrapped in parentheses.
                    unitsL = " (" + scaleSettings.LengthUnits.GetAbbreviationText(1) + ")";
                    unitsA = " (" + scaleSettings.LengthUnits.GetAbbreviationText(2) + ")";
                    unitsV = " (" + scaleSettings.LengthUnits.GetAbbreviationText(3) + ")";
                }
            }

            // Columns are matched by ColumnName, so the Item column's text never changes.
            foreach (DevComponents.AdvTree.ColumnHeader column in this.advTree1.Columns)
            {
                // length columns
                if (column.ColumnName == "Length")
                {
                    column.Text = "Length" + unitsL;
                }
                // area columns
                if (column.ColumnName == "Area")
                {
                    column.Text = "Area" + unitsA;
                }
                // volume columns
                if (column.ColumnName == "Volume")
                {
                    column.Text = "Volume" + unitsV;
                }
            }

            // update summaries
            List<MeasurementSummary> summaries = new List<MeasurementSummary>();
            // Only root nodes are walked, each giving its own summary; the list keeps each summary
            // once.
            foreach (Node node in this.advTree1.Nodes)
            {
                ListViewItem item = new ListViewItem();
                if (node.Parent != null)
                {
                    item.Tag = node.Parent.Tag;
                }
                else
                {
                    item.Tag = node.Tag;
                }
                if (!summaries.Contains(item.Tag as MeasurementSummary))
                {
                    summaries.Add(item.Tag as MeasurementSummary);
                }
            }
            foreach (MeasurementSummary measurement in summaries)
            {
                // Summaries with no matching tool keep their old values. Load reuses the existing
                // node only when Measurement returns the same object the node's Tag already holds.
                IMeasurementTool measurementTool = this.Controller.Tools.FindMeasurementTool(measurement);
                if (measurementTool != null)
                {
                    MeasurementSummaryTool measurmentSumNew = measurementTool as MeasurementSummaryTool;
                    measurmentSumNew.RecalulateSummary(m_controller.Tools.Tools);
                    this.Load(null, measurmentSumNew.Measurement);
                }
            }
        }

        #endregion        

    }
}
