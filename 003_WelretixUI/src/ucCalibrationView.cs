/*
 * Shows calibration measurements as rows of a list view. Each IMeasurement is kept in a dictionary
 * with its row, so rows can be found, refreshed or dropped as the drawing changes. Once Controller
 * is assigned, the handlers for recorded actions (done, undone, removed) and for finished tools
 * all route into Load and Remove, which create, update or delete rows. Load fills the visibility
 * icon and the value and unit cells, and the last two come from the page's scale settings.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Welretix.ElementData;
using DevComponents.DotNetBar;
using Welretix.ElementData.Interfaces;
using Welretix.UI.Properties;
using System.Text;

namespace Welretix.UI
{
    internal class ucCalibrationView : ListViewEx
    {
        #region Constants

        private const string COLUMN_HEADING_DIM = "Dim";
        private const string COLUMN_HEADING_UNITS = "Units";
        /// <summary>
        /// This constant is the visibility column's Name, since its header text is empty, and it is
        /// also the tooltip text for shown rows.
        /// </summary>
        private const string COLUMN_HEADING_VISIBLE = "Visible";

        #endregion Constants

        #region Member Fields

        private Controller m_controller;
        /// <summary>
        /// Maps each displayed measurement to its row, which is why Remove and Clear always update
        /// this map and Items together.
        /// </summary>
        private Dictionary<IMeasurement, ListViewItem> m_elements = new Dictionary<IMeasurement, ListViewItem>();
        private eOperationMode _operationMode;
        private ImageList _images = new ImageList();

        #endregion Member Fields

        #region Constructor

        public ucCalibrationView()
        {
            #region Add Columns

            ColumnHeader columnDim = new ColumnHeader();
            columnDim.Text = COLUMN_HEADING_DIM;
            columnDim.Name = COLUMN_HEADING_DIM;
            columnDim.TextAlign = HorizontalAlignment.Right;
            columnDim.Width = 60;

            ColumnHeader columnUnit = new ColumnHeader();
            columnUnit.Text = COLUMN_HEADING_UNITS;
            columnUnit.Name = COLUMN_HEADING_UNITS;
            columnUnit.Width = 40;

            // This column is added first so it becomes column 0. The icon and the empty item text
            // land there, SubItems[1] and [2] fill Dim and Units, and OnColumnWidthChanging locks
            // index 0.
            ColumnHeader columnVisibility = new ColumnHeader();
            columnVisibility.Text = string.Empty;
            columnVisibility.Name = COLUMN_HEADING_VISIBLE;
            columnVisibility.Width = 20;

            // Note: Order is important!
            this.Columns.AddRange(new ColumnHeader[] { columnVisibility, columnDim, columnUnit });

            #endregion Add Columns

            #region Set Options

            FullRowSelect = true;
            GridLines = true;
            DoubleClickActivation = false;
            AllowColumnReorder = false;
            HideSelection = false;

            // Image order matters because Load uses index 0 for hidden tools and 1 for shown ones.
            ImageList smallImageList = new ImageList();
            smallImageList.Images.Add(Resources.Hide);
            smallImageList.Images.Add(Resources.Show);
            SmallImageList = smallImageList;

            #endregion Set Options
        }

        #endregion Constructor

        #region Properties

        #region Controller

        /// <summary>
        /// Handlers are attached only if PDFView and its ActionRecorder already exist at
        /// assignment, and this includes ToolCompleting. They are attached again on every
        /// assignment and never detached here.
        /// </summary>
        public Controller Controller
        {
            private get { return m_controller; }
            set
            {
                m_controller = value;
                if (PDFView != null && PDFView.ActionRecorder != null)
                {
                    PDFView.ActionRecorder.DoEvent += new DoEventHandler(ActionDone);
                    PDFView.ActionRecorder.UndoEvent += new UndoEventHandler(ActionUndone);
                    PDFView.ActionRecorder.RemoveEvent += new RemoveEventHandler(ActionRemove);

                    m_controller.ToolCompleting += new ToolCompleting(OnToolCompleting);
                }
            }
        }

        #endregion Controller

        /// <summary>
        /// Reads through Controller, so this property and every method using it need Controller set
        /// first.
        /// </summary>
        private IPDFView PDFView
        {
            get { return Controller.PDFView; }
        }

        #endregion Properties

        #region Event Handlers

        #region ActionDone

        /// <summary>
        /// Mirrors a newly done action. An added calibration tool gets a row, deleted ones lose
        /// theirs, and moved points or visibility changes refresh the affected rows.
        /// </summary>
        private void ActionDone(IAction action)
        {
            EndEditing(true);

            if (action is AddToolAction)
            {
                AddToolAction addAction = action as AddToolAction;

                if (!(addAction.MeasurementTool is CalibrationToolUserDefined) && (addAction.MeasurementTool is CalibrationTool))
                {
                    Load(addAction.MeasurementTool.IMeasurement);
                }
            }
            else if (action is DeleteToolAction)
            {
                DeleteToolAction deleteAction = action as DeleteToolAction;

                foreach (IMeasurementTool tool in deleteAction.MeasurementTools)
                {
                    if (!(tool is CalibrationToolUserDefined) && tool is CalibrationTool)
                    {
                        Remove(tool.IMeasurement);
                    }
                }
            }
            else if (action is MovePointAction)
            {
                MovePointAction movePointAction = action as MovePointAction;
                // Load ignores paths whose tool is not a CalibrationTool, so every move can be
                // passed through unfiltered.
                Load(movePointAction.Path);
            }
            else if (action is VisibilityChangedAction)
            {
                VisibilityChangedAction visibilityAction = action as VisibilityChangedAction;

                foreach (IMeasurementTool tool in visibilityAction.MeasurementTools.Keys)
                {
                    if (tool is CalibrationTool)
                    {
                        Load(tool.IMeasurement);
                    }
                }
            }
        }

        #endregion ActionDone

        #region ActionUndone

        /// <summary>
        /// Reverses ActionDone. Undoing an add removes the row, undoing a delete recreates it, and
        /// moves or visibility changes are refreshed to their restored state.
        /// </summary>
        private void ActionUndone(IAction action)
        {
            EndEditing(true);

            if (action is AddToolAction)
            {
                AddToolAction addAction = action as AddToolAction;

                // No user-defined filter is needed here, because Remove does nothing for a
                // measurement that has no row.
                if (addAction.MeasurementTool is CalibrationTool)
                {
                    Remove(addAction.MeasurementTool.IMeasurement);
                }
            }
            else if (action is DeleteToolAction)
            {
                DeleteToolAction deleteAction = action as DeleteToolAction;

                foreach (IMeasurementTool tool in deleteAction.MeasurementTools)
                {
                    if (!(tool is CalibrationToolUserDefined) && tool is CalibrationTool)
                    {
                        Load(tool.IMeasurement);
                    }
                }
            }
            else if (action is MovePointAction)
            {
                MovePointAction movePointAction = action as MovePointAction;
                Load(movePointAction.Path);
            }
            else if (action is VisibilityChangedAction)
            {
                VisibilityChangedAction visibilityAction = action as VisibilityChangedAction;

                foreach (IMeasurementTool tool in visibilityAction.MeasurementTools.Keys)
                {
                    if (tool is CalibrationTool)
                    {
                        Load(tool.IMeasurement);
                    }
                }
            }
        }

        #endregion ActionUndone

        #region ActionRemove

        /// <summary>
        /// Runs when an add action leaves the recorder. Its calibration row is removed, and other
        /// action types leave the list unchanged.
        /// </summary>
        private void ActionRemove(IAction action)
        {
            EndEditing(true);

            if (action is AddToolAction)
            {
                AddToolAction addAction = action as AddToolAction;

                if (addAction.MeasurementTool is CalibrationTool)
                {
                    Remove(addAction.MeasurementTool.IMeasurement);
                }
            }
        }

        #endregion ActionRemove

        #region Remove

        /// <summary>
        /// A measurement without a row is a no-op, so callers need not check first.
        /// </summary>
        private void Remove(IMeasurement iMeasurement)
        {
            if (m_elements.ContainsKey(iMeasurement))
            {
                Items.Remove(m_elements[iMeasurement]);
                m_elements.Remove(iMeasurement);
            }
        }

        #endregion Remove

        #region Replace

        // user changed measurement by entering value
        private void Replace(IMeasurement oldMeasurement, IMeasurement newMeasurement)
        {
            // Drops any existing entry under the new key so the following Add cannot throw on a
            // duplicate key.
            if (m_elements.ContainsKey(newMeasurement))
            {
                m_elements.Remove(newMeasurement);
            }

            // Moves the old row under the new key. oldMeasurement must already have a row, or the
            // indexer throws KeyNotFoundException.
            m_elements.Add(newMeasurement, m_elements[oldMeasurement]);
            m_elements.Remove(oldMeasurement);

            // Keeps the row's Tag equal to its key, then Load rewrites the cells from the new
            // measurement.
            m_elements[newMeasurement].Tag = newMeasurement;

            Load(newMeasurement);
        }

        #endregion Replace

        #region OnToolCompleting

        /// <summary>
        /// Shows a row as soon as a calibration tool finishes, skipping user-defined calibration
        /// tools.
        /// </summary>
        private void OnToolCompleting(IMeasurementTool tool)
        {
            if (!(tool is CalibrationToolUserDefined) && tool is CalibrationTool)
            {
                Load(tool.IMeasurement);
            }
        }

        #endregion OnToolCompleting

        #endregion Event Handlers

        #region Public Methods

        #region Load

        /// <summary>
        /// Adds or refreshes rows for calibration tools on the given page only. Rows already
        /// present for other pages are not removed here.
        /// </summary>
        public void Load(ToolCollection toolCollection, int pageIndex)
        {
            foreach (IMeasurementTool tool in toolCollection.Tools)
            {
                if (!(tool is CalibrationToolUserDefined) && tool is CalibrationTool && tool.PageIndex == pageIndex)
                {
                    Load(tool.IMeasurement);
                }
            }
        }

        /// <summary>
        /// Creates a row the first time a measurement is seen and reuses it afterwards, then
        /// rewrites every cell, so repeated calls are how rows get refreshed.
        /// </summary>
        private void Load(IMeasurement iMeasurement)
        {
            IMeasurementTool tool = Controller.Tools.FindMeasurementTool(iMeasurement);

            // Also returns when FindMeasurementTool finds nothing, because a null reference fails
            // the type test.
            if (!(tool is CalibrationTool))
            {
                return;
            }

            if (!m_elements.ContainsKey(iMeasurement))
            {
                ListViewItem item = new ListViewItem();
                // Two extra cells give three in total, matching the visibility, Dim and Units
                // columns by index.
                item.SubItems.Add("");
                item.SubItems.Add("");
                item.Tag = iMeasurement;
                m_elements[iMeasurement] = item;

                Items.Add(item);
            }

            StringBuilder tip = new StringBuilder();

            if (tool.Hidden)
            {
                tip.Append("Hidden");
                m_elements[iMeasurement].ImageIndex = 0;
            }
            else
            {
                // Shown rows use the constant's text, Visible, as their tooltip.
                tip.Append(COLUMN_HEADING_VISIBLE);
                m_elements[iMeasurement].ImageIndex = 1;
            }

            m_elements[iMeasurement].ToolTipText = tip.ToString();
            // Cell 0 is the visibility column and is left blank so only the icon shows.
            m_elements[iMeasurement].SubItems[0].Text = string.Empty;
            m_elements[iMeasurement].SubItems[1].Text = GetValueText(iMeasurement);
            m_elements[iMeasurement].SubItems[2].Text = GetUnitText(iMeasurement);

            // Ensure item visible
            m_elements[iMeasurement].EnsureVisible();
        }

        #endregion Load

        #region ActiveToolChange

        /// <summary>
        /// Makes the selection match the given tools. All rows are first deselected, then each tool
        /// with a row is selected, while null entries and tools without rows are skipped. Any
        /// exception, including one from a null list, is swallowed and leaves whatever selection
        /// was already applied.
        /// </summary>
        public void ActiveToolChange(List<IMeasurementTool> tools)
        {
            SelectedItems.Clear();

            try
            {
                foreach (IMeasurementTool tool in tools)
                {
                    if (tool != null && m_elements.ContainsKey(tool.IMeasurement))
                    {
                        m_elements[tool.IMeasurement].Selected = true;
                    }
                }
            }
            catch
            { }
        }

        #endregion ActiveToolChange

        #region Column Management

        /// <summary>
        /// Reports Dim and Units for saving and leaves the visibility column out.
        /// </summary>
        public List<SummaryColumn> ColumnHeaders
        {
            get
            {
                List<SummaryColumn> columns = new List<SummaryColumn>();

                foreach (ColumnHeader ch in this.Columns)
                {
                    if (ch.Name != COLUMN_HEADING_VISIBLE)
                    {
                        SummaryColumn col = new SummaryColumn(ch.Name, ch.Width, ch.DisplayIndex);

                        // Duplicates are detected with SummaryColumn's own equality.
                        if (!columns.Contains(col))
                        {
                            columns.Add(col);
                        }
                    }
                }

                return columns;
            }
            // Applies saved widths and display order by column name. A null list is ignored,
            // unmatched columns keep their layout, and the first entry with a matching name wins.
            set
            {
                if (value != null)
                {
                    for (int i = this.Columns.Count - 1; i >= 0; i--)
                    {
                        ColumnHeader ch = this.Columns[i];

                        foreach (SummaryColumn col in value)
                        {
                            if (ch.Name == col.ColumnName)
                            {
                                ch.Width = col.Width;
                                ch.DisplayIndex = col.DisplayIndex;
                                break;
                            }
                        }
                    }
                }
            }
        }

        #endregion Column Management

        #region Scale Settings Changed

        /// <summary>
        /// Recomputes value and unit text for every row after a scale change, leaving icons and
        /// tooltips untouched.
        /// </summary>
        public void ScaleSettingChanged()
        {
            foreach (KeyValuePair<IMeasurement, ListViewItem> element in m_elements)
            {
                element.Value.SubItems[1].Text = GetValueText(element.Key);
                element.Value.SubItems[2].Text = GetUnitText(element.Key);
            }
        }

        #endregion Scale Settings Changed

        #region Operation Mode

        /// <summary>
        /// FillForm and MetadataEditor collapse the visibility column to zero width, and no mode
        /// here widens it again.
        /// </summary>
        public eOperationMode OperationMode
        {
            set
            {
                _operationMode = value;

                if (value == eOperationMode.FillForm
                    || value == eOperationMode.MetadataEditor)
                {
                    foreach (ColumnHeader col in Columns)
                    {
                        if (col.Name == COLUMN_HEADING_VISIBLE)
                        {
                            col.Width = 0;
                        }
                    }

                }
            }
        }

        #endregion Operation Mode

        #region Clear

        /// <summary>
        /// Clearing both together lets Load recreate rows rather than update rows that are gone.
        /// </summary>
        public void Clear()
        {
            Items.Clear();
            m_elements.Clear();
        }

        #endregion Clear

        #endregion Public Methods

        #region Private Methods

        #region GetUnitText

        /// <summary>
        /// Count measurements give their own unit text without using scale settings. Any other
        /// measurement needs a page scale: its units are the page's length units abbreviated for
        /// its dimensionality, and without a scale the result is Unknown.
        /// </summary>
        private string GetUnitText(IMeasurement iMeasurement)
        {
            if (iMeasurement is Count)
            {
                return (iMeasurement as Count).GetUnitText();
            }

            IScaleSettings ss = PDFView.ScaleSettings(iMeasurement.PageIndex);

            if (ss.PageScale != null)
            {
                return ss.LengthUnits.GetAbbreviationText(iMeasurement.GetDimensionality());
            }
            else
            {
                return "Unknown";
            }
        }

        #endregion GetUnitText

        #region GetValue

        private string GetValueText(IMeasurement iMeasurement)
        {
            // Fetched before the type test, so a Count also receives the page's settings and gets
            // text even when PageScale is null.
            IScaleSettings ss = PDFView.ScaleSettings(iMeasurement.PageIndex);

            if (iMeasurement is Count)
            {
                return (iMeasurement as Count).GetMeasurementText(ss, false);
            }
            else if (ss.PageScale != null)
            {
                return iMeasurement.GetMeasurementText(ss, false);
            }
            else
            {
                return "Unknown";
            }
        }

        #endregion GetValue

        #endregion Private Methods

        #region Draw options

        /// <summary>
        /// Base handling runs first, then the row is painted in the system highlight colour when
        /// selected and in the window colour when deselected.
        /// </summary>
        protected override void OnItemSelectionChanged(ListViewItemSelectionChangedEventArgs e)
        {
            base.OnItemSelectionChanged(e);
            
            if (e.IsSelected)
            {   // the item has been selected
                e.Item.BackColor = SystemColors.Highlight;
            }
            else
            {   // the item has been deselected
                e.Item.BackColor = SystemColors.Window;
            }
        }

        #endregion Draw options.

        #region Event Handlers.

        /// <summary>
        /// Column 0 is the visibility column.
        /// </summary>
        protected override void OnColumnWidthChanging(ColumnWidthChangingEventArgs e)
        {
            if (e.ColumnIndex == 0)
            {   // if the width is being auto-set to a zero width, override and 
                // instead set it to whatever the existing width is...

                // basically, if the user tries to change the width, don't change it
                if (e.NewWidth != 0)
                {   // set it back to the previous width...
                    e.NewWidth = Columns[e.ColumnIndex].Width;
                }

                // cancel the event...
                e.Cancel = true;
            }
            else
            {
                base.OnColumnWidthChanging(e);
            }
        }

        #endregion Event handlers
    }
}
