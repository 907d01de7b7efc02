/*
 * Shows one row for each measurement on a page, with columns for a visibility icon, category,
 * value, units, height, element text and details. Rows are kept in m_elements, keyed by their
 * measurement, and are created or refreshed by Load. Load runs when a page is loaded, when the
 * action recorder does, undoes or removes an action, and when a tool or measurement raises a
 * completion, visibility or modification event. The Editors array supplies per-column edit
 * controls, and edits are written back into the measurement. The Export methods turn rows into CSV
 * text, with columns in their on-screen order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using Welretix.ElementData;
using Welretix.ElementData.Interfaces;
using Welretix.UI.Properties;
using Path = Welretix.ElementData.Path;

namespace Welretix.UI
{
	/// <summary>
	/// Table of annotations, distance(s), and areas	
	/// </summary>
	public class SummaryView : ListViewEx
	{
		#region Columns
		/// <summary>
		/// These constants serve as both ColumnHeader.Name and header Text. The click and end-edit
		/// switches compare Text, while ColumnHeaders and export compare Name. ResetCaptions later
		/// appends units to the Height header Text.
		/// </summary>
		private const string COLUMN_HEADING_CATEGORY = "Category";
		private const string COLUMN_HEADING_DIM = "Dim";
		private const string COLUMN_HEADING_UNITS = "Units";
		private const string COLUMN_HEADING_ELEMENT = "Element";
		private const string COLUMN_HEADING_DETAIL = "Details";
		/// <summary>
		/// Used only as a Name, since the Visible header's Text is empty.
		/// </summary>
		private const string COLUMN_HEADING_VISIBLE = "Visible";
		private const string COLUMN_HEADING_HEIGHT = "Height";
		#endregion		

		private Controller m_controller;
		/// <summary>
		/// Annotation tools on the loaded page whose LinkedID is non-empty. Load searches this list
		/// to pick the linked or unlinked icon, and AnnotationLinkChanged keeps it in step with
		/// link changes.
		/// </summary>
		private List<AnnotationTool> _linkedAnnotations = new List<AnnotationTool>();
		/// <summary>
		/// Holds at most one row per measurement, because Load creates a row only when the key is
		/// absent. Remove and Replace update this map together with Items.
		/// </summary>
		private Dictionary<IMeasurement, System.Windows.Forms.ListViewItem> m_elements = new Dictionary<IMeasurement, System.Windows.Forms.ListViewItem>();
		/// <summary>
		/// Stays null until LoadCategories is called; while it is null, the category combo is left
		/// empty.
		/// </summary>
		private List<Category> _categories;
		/// <summary>
		/// Holds the enum's default value until OperationMode is assigned. It decides the icon set
		/// in Load and whether the Category and Height columns may have a width.
		/// </summary>
		private eOperationMode _operationMode;
		/// <summary>
		/// Indexed by column (sub item) position. Slot 1 is treated as the category combo and slot
		/// 3 as the units combo, and a null slot makes that column read-only.
		/// </summary>
		private Control[] m_editors;

		/// <summary>
		/// Set to true only when the default editor branch starts, and reset to false when any edit
		/// ends.
		/// </summary>
		public bool Editing { get; set; }
		public Controller Controller
		{
			private get { return m_controller; }
			// PDFView is read through Controller, so the controller must be stored before the
			// recorder events are attached. Each assignment adds the three handlers again.
			set
			{
				m_controller = value;
				if (PDFView != null && PDFView.ActionRecorder != null)
				{
					PDFView.ActionRecorder.DoEvent += new DoEventHandler(ActionDone);
					PDFView.ActionRecorder.UndoEvent += new UndoEventHandler(ActionUndone);
					PDFView.ActionRecorder.RemoveEvent += new RemoveEventHandler(ActionRemove);
				}
			}
		}
		/// <summary>
		/// Throws if Controller has not been set yet.
		/// </summary>
		private IPDFView PDFView
		{
			get { return Controller.PDFView; }
		}

		#region Constructors
		/// <summary>
		/// The seven columns are added in a fixed order: Visible, Category, Dim, Units, Height,
		/// Element, Details. Several places depend on these positions: the sub item indexes 0 to 6
		/// in Load, Columns[1] and Columns[4] in DisplayCategories and DisplayHeight, and the
		/// column indexes in OnColumnWidthChanging.
		/// </summary>
		public SummaryView()
		{
			ColumnHeader visible = new ColumnHeader();
			visible.Text = string.Empty;
			visible.Name = COLUMN_HEADING_VISIBLE;
			visible.Width = 35;
			ColumnHeader category = new ColumnHeader();
			category.Text = COLUMN_HEADING_CATEGORY;
			category.Name = COLUMN_HEADING_CATEGORY;
			category.TextAlign = HorizontalAlignment.Left;
			category.Width = 60;
			ColumnHeader value = new ColumnHeader();
			value.Text = COLUMN_HEADING_DIM;
			value.Name = COLUMN_HEADING_DIM;
			value.TextAlign = HorizontalAlignment.Right;
			value.Width = 60;
			ColumnHeader units = new ColumnHeader();
			units.Text = COLUMN_HEADING_UNITS;
			units.Name = COLUMN_HEADING_UNITS;
			units.Width = 40;
			ColumnHeader height = new ColumnHeader();
			height.Text = COLUMN_HEADING_HEIGHT;
			height.Name = COLUMN_HEADING_HEIGHT;
			height.Width = 40;
			ColumnHeader element = new ColumnHeader();
			element.Text = COLUMN_HEADING_ELEMENT;
			element.Name = COLUMN_HEADING_ELEMENT;
			element.Width = 70;
			ColumnHeader details = new ColumnHeader();
			details.Text = COLUMN_HEADING_DETAIL;
			details.Name = COLUMN_HEADING_DETAIL;
			details.Width = 200;
			this.Columns.AddRange(new ColumnHeader[]{visible, category, value, units, height, element, details});
			this.FullRowSelect = true;
			this.GridLines = true;
			this.DoubleClickActivation = false;
			this.AllowColumnReorder = true;
			this.HideSelection = false;
			this.ShowItemToolTips = false;
			this.SubItemClicked += new SubItemEventHandler(this.OnSubItemClicked);
			this.SubItemEndEditing += new SubItemEndEditingEventHandler(this.OnSubItemEndEditing);
            // The order of these images fixes the ImageIndex values used in Load. Report mode uses
            // 0 (hidden) and 1 (shown). Other modes use 2 (hidden, linked), 3 (hidden, not
            // linked), 4 (visible, linked) and 5 (visible, not linked).
            ImageList smallImageForTool = new ImageList();
            smallImageForTool.ImageSize = new Size(32, 16);
            smallImageForTool.Images.Add(Resources.Hide);
            smallImageForTool.Images.Add(Resources.Show);
            smallImageForTool.Images.Add(Resources.Hidden_WithAnnot);
            smallImageForTool.Images.Add(Resources.Hidden_NoAnnot);
            smallImageForTool.Images.Add(Resources.Visible_WithAnnot);
            smallImageForTool.Images.Add(Resources.Visible_NoAnnot);
            SmallImageList = smallImageForTool;
		}
		#endregion

		/// <summary>
		/// The first call for a measurement creates and tags its row. Every call then refreshes the
		/// text colour, icon, tooltip and all seven cells, so the method serves for both adding and
		/// updating.
		/// </summary>
		private void Load(IMeasurementTool tool, IMeasurement iMeasurement)
		{
			ListViewItem listItem;
			if (!m_elements.ContainsKey(iMeasurement))
			{
				// A new ListViewItem already has one sub item, so six more give the seven cells
				// that match the columns.
				listItem = new ListViewItem();
				listItem.SubItems.Add("");
				listItem.SubItems.Add("");
				listItem.SubItems.Add("");
				listItem.SubItems.Add("");
				listItem.SubItems.Add("");
				listItem.SubItems.Add("");
				listItem.Tag = iMeasurement;
				m_elements[iMeasurement] = listItem;
				this.Items.Add(listItem);
			}
			// Keeps selected rows in highlight text colour after a refresh, to match the colours
			// set in OnItemSelectionChanged.
			if (m_elements[iMeasurement].Selected)
                m_elements[iMeasurement].ForeColor = System.Drawing.SystemColors.HighlightText;
			else
				m_elements[iMeasurement].ForeColor = System.Drawing.SystemColors.WindowText;

            StringBuilder _tip = new StringBuilder();

            // A row counts as linked when any stored annotation's LinkedID equals this
            // measurement's ID. For example, an annotation with LinkedID "A" marks the measurement
            // whose ID is "A".
            AnnotationTool _annotation = _linkedAnnotations.Find(f => f.Measurement.LinkedID == iMeasurement.ID);

            // Report mode ignores links and shows only hidden or shown.
            if (_operationMode == eOperationMode.Report)
            {
                if (tool.Hidden)
                {
                    _tip.Append("Hidden");
                    m_elements[iMeasurement].ImageIndex = 0;
                }
                else
                {
                    m_elements[iMeasurement].ImageIndex = 1;
                    _tip.Append("Visible");
                }
            }
            else if (_annotation == null)
            {
                if (tool.Hidden)
                {
                    _tip.Append("Hidden, Not Linked");
                    m_elements[iMeasurement].ImageIndex = 3;
                }
                else
                {
                    m_elements[iMeasurement].ImageIndex = 5;
                    _tip.Append("Visible, Not Linked");
                }
            }
            else
            {
                if (tool.Hidden)
                {
                    m_elements[iMeasurement].ImageIndex = 2;
                    _tip.Append("Hidden, Linked to a shape");
                }
                else
                {
                    m_elements[iMeasurement].ImageIndex = 4;
                    _tip.Append("Visible, Linked to a shape");
                }

            }

            m_elements[iMeasurement].ToolTipText = _tip.ToString();

			// Names are set on each cell so that each one can be found by its column name. The
			// text comes from the measurement and from the scale-dependent helpers below.
			m_elements[iMeasurement].SubItems[0].Name = COLUMN_HEADING_VISIBLE;
			m_elements[iMeasurement].SubItems[0].Text = string.Empty;
			m_elements[iMeasurement].SubItems[1].Name = COLUMN_HEADING_CATEGORY;
			m_elements[iMeasurement].SubItems[1].Text = iMeasurement.Category;
			m_elements[iMeasurement].SubItems[2].Name = COLUMN_HEADING_DIM;
			m_elements[iMeasurement].SubItems[2].Text = this.GetValueText(iMeasurement);
			m_elements[iMeasurement].SubItems[3].Name = COLUMN_HEADING_UNITS;
			m_elements[iMeasurement].SubItems[3].Text = this.GetUnitText(iMeasurement);
			m_elements[iMeasurement].SubItems[4].Name = COLUMN_HEADING_HEIGHT;
			m_elements[iMeasurement].SubItems[4].Text = this.GetHeightText(iMeasurement);
			m_elements[iMeasurement].SubItems[5].Name = COLUMN_HEADING_ELEMENT;
			m_elements[iMeasurement].SubItems[5].Text = iMeasurement.Description;
			m_elements[iMeasurement].SubItems[6].Name = COLUMN_HEADING_DETAIL;
			m_elements[iMeasurement].SubItems[6].Text = iMeasurement.Material;

			// Scrolls to every refreshed row, so a bulk load ends scrolled to the last row that
			// was loaded.
			m_elements[iMeasurement].EnsureVisible();
		}

		/// <summary>
		/// Finds the tool that owns the measurement. It does nothing when there is no such tool or
		/// when the tool is a calibration tool, so calibration measurements never get a row.
		/// </summary>
		private void Load(IMeasurement iMeasurement)
		{
			IMeasurementTool tool = Controller.Tools.FindMeasurementTool(iMeasurement);
			if (tool == null || tool is CalibrationTool)
				return;

			Load(tool, iMeasurement);
		}

		/// <summary>
		/// Matches columns by header Text and counts positions in collection order. That position
		/// is also the sub item index, even after the user has reordered the columns on screen.
		/// </summary>
		private void setsubItemText(IMeasurement iMeasurement, string colName, string value)
		{
			int position = 0;
			foreach (ColumnHeader column in Columns)
			{
				if (column.Text == colName)
				{
					m_elements[iMeasurement].SubItems[position].Text = value;
				}
				position++;
			}
		}

		/// <summary>
		/// Count measurements supply their own units. Other measurements need a page scale; the
		/// abbreviation depends on dimensionality, and an uncalibrated page gives "Unknown".
		/// </summary>
		private string GetUnitText(IMeasurement iMeasurement)
		{
			if (iMeasurement is Count)
				return (iMeasurement as Count).GetUnitText();

			IScaleSettings scaleSettings = PDFView.ScaleSettings(iMeasurement.PageIndex);
			if (scaleSettings.PageScale != null)
				return scaleSettings.LengthUnits.GetAbbreviationText(iMeasurement.GetDimensionality());
			return "Unknown";
		}

		/// <summary>
		/// Counts and uncalibrated pages show nothing. Otherwise the stored height is converted
		/// from millimetres into the page's length units and formatted.
		/// </summary>
		private string GetHeightText(IMeasurement iMeasurement)
		{
			if (iMeasurement is Count)
				return string.Empty;

			IScaleSettings scaleSettings = PDFView.ScaleSettings(iMeasurement.PageIndex);
			if (scaleSettings.PageScale != null)
			{
				double value = scaleSettings.LengthUnits.ConvertLengthFromMM(iMeasurement.Height);
				return scaleSettings.LengthUnits.Format(value, 1, false);
			}
			return string.Empty;
		}

		/// <summary>
		/// Counts are formatted without checking for a page scale. Any other measurement shows
		/// "Unknown" when its page has no scale.
		/// </summary>
		private string GetValueText(IMeasurement iMeasurement)
		{
			IScaleSettings scaleSettings = PDFView.ScaleSettings(iMeasurement.PageIndex);
			if (iMeasurement is Count)
			{
				Count count = iMeasurement as Count;
				return count.GetMeasurementText(scaleSettings, false);
			}
			if (scaleSettings.PageScale != null)
				return iMeasurement.GetMeasurementText(scaleSettings, false);
			return "Unknown";
		}

		#region IUserInterface Members

		/// <summary>
		/// Rewrites only the Dim, Units and Height cells (sub items 2 to 4) of every row. It then
		/// updates the Height caption to the current page's units.
		/// </summary>
		public void ScaleSettingChanged()
		{
			foreach (KeyValuePair<IMeasurement, ListViewItem> kvp in m_elements)
			{
				kvp.Value.SubItems[2].Text = this.GetValueText(kvp.Key);
				kvp.Value.SubItems[3].Text = this.GetUnitText(kvp.Key);
				kvp.Value.SubItems[4].Text = this.GetHeightText(kvp.Key);
			}

			this.ResetCaptions();
		}

		#endregion

		/// <summary>
		/// Removes both the row and its mapping; it does nothing when the measurement has no row.
		/// </summary>
		private void Remove(IMeasurement iMeasurement)
		{
			if (m_elements.ContainsKey(iMeasurement))
			{
				Items.Remove(m_elements[iMeasurement]);
				m_elements.Remove(iMeasurement);
			}
		}

		/// <summary>
		/// Any open sub-item edit is ended before rows are added, removed or refreshed. Each action
		/// type then maps to one of three outcomes: add a row with event subscriptions, remove a
		/// row, or refresh rows.
		/// </summary>
		private void ActionDone(IAction action)
		{
			this.EndEditing(true);
			if (action is AddToolAction)
			{
				AddToolAction addToolAction = action as AddToolAction;
				IMeasurementTool tool = addToolAction.MeasurementTool;
				// Summary, annotation and calibration tools never get rows or subscriptions.
				if (!(tool is MeasurementSummaryTool || tool is AnnotationTool ||
					  tool is CalibrationTool))
				{
					// The path's row is refreshed again when the path finishes.
					if (tool is PathTool)
					{
						PathTool pathTool = tool as PathTool;
						pathTool.ToolCompleting += new ToolCompleting(this.OnToolComplete);
					}
					tool.VisibilityChanged += new ToolCompleting(this.OnVisibilityChanged);
					this.Load(tool.IMeasurement);
					tool.IMeasurement.OnMeasurementModified  += new MeasurementModificationHandler(this.OnMeasurementChanged);
				}
			}
			else if (action is DeleteToolAction)
			{
				DeleteToolAction deleteToolAction = action as DeleteToolAction;
				// Handlers are removed before the row is removed. Otherwise a later visibility
				// event would reach Load(tool, measurement) and re-create the row.
				foreach (IMeasurementTool tool in deleteToolAction.MeasurementTools)
				{
					tool.IMeasurement.OnMeasurementModified -= new MeasurementModificationHandler(this.OnMeasurementChanged);
					tool.VisibilityChanged -= new ToolCompleting(this.OnVisibilityChanged);
					Remove(tool.IMeasurement);
				}
			}
			else if (action is DeleteLineAction)
			{
				DeleteLineAction deleteLineAction = action as DeleteLineAction;
				// Deleting a line or point changes the path's value, so only its existing row is
				// refreshed.
				this.Load(deleteLineAction.Path);
			}
			else if (action is DeletePointAction)
			{
				DeletePointAction deletePointAction = action as DeletePointAction;
				this.Load(deletePointAction.Path);
			}
			else if (action is ReplaceToolAction)
			{
				ReplaceToolAction replaceToolAction = action as ReplaceToolAction;
				// The old row is reused for the replacement measurement instead of adding a new
				// row.
				this.Replace(replaceToolAction.OldMeasurementTool.IMeasurement, replaceToolAction.NewMeasurementTool.IMeasurement);
			}
			else if (action is AddCountAction)
			{
				AddCountAction addCountAction = action as AddCountAction;
				this.Load(addCountAction.Count);
			}
			else if (action is ActionDeletePoint)
			{
				ActionDeletePoint deleteCountAction = action as ActionDeletePoint;
				this.Load(deleteCountAction.Count);
			}
			else if (action is ActionMovePoint)
			{
				ActionMovePoint moveCountAction = action as ActionMovePoint;
				this.Load(moveCountAction.Count);
			}
			else if (action is ChangeHeightAction)
			{
				var heightChangeAction = action as ChangeHeightAction;

				// MeasurementTools is a dictionary here, and its keys are the tools whose height
				// changed.
				foreach (IMeasurementTool tool in heightChangeAction.MeasurementTools.Keys)
				{
					this.Load(tool.IMeasurement);
				}

			}
			else if (action is LinkToolAction)
			{
				// Each annotation in the action updates _linkedAnnotations, and the last LinkedID
				// seen is kept. When linking to "A", only row A is refreshed. When unlinking, the
				// ID is empty, so LinkChanged refreshes every row.
				string linkID = string.Empty;
				LinkToolAction linkToolAction = action as LinkToolAction;
				foreach (KeyValuePair<IMeasurementTool, String> kvp in linkToolAction.MeasurementTools)
				{
					if (kvp.Key is AnnotationTool)
					{
						AnnotationTool annTool = kvp.Key as AnnotationTool;
						linkID = annTool.Measurement.LinkedID;
						this.AnnotationLinkChanged(annTool);
					}
				}
				this.LinkChanged(linkID);
			}
			else if (action is VisibilityChangedAction)
			{
				// The tools in the action are refreshed, skipping calibration and annotation
				// tools.
				var visibilityAction = action as VisibilityChangedAction;
				foreach (IMeasurementTool tool in visibilityAction.MeasurementTools.Keys)
				{
					if (tool is CalibrationTool || tool is AnnotationTool)
						continue;
					this.Load(tool.IMeasurement);
				}
			}
		}

		/// <summary>
		/// Mirrors ActionDone. Undoing an add unsubscribes and removes the row, and undoing a
		/// delete subscribes and loads the row again. The undo side also refreshes the path for
		/// AddPointAction, MoveLineAction and MovePointAction.
		/// </summary>
		private void ActionUndone(IAction action)
		{
			this.EndEditing(true);
			if (action is AddToolAction)
			{
				AddToolAction addToolAction = action as AddToolAction;
				IMeasurementTool tool = addToolAction.MeasurementTool;
				if (!(tool is MeasurementSummaryTool || tool is AnnotationTool ||
					  tool is CalibrationTool))
				{
					tool.IMeasurement.OnMeasurementModified -= new MeasurementModificationHandler(this.OnMeasurementChanged);
					tool.VisibilityChanged -= new ToolCompleting(this.OnVisibilityChanged);
					Remove(tool.IMeasurement);
				}
			}
			else if (action is DeleteToolAction)
			{
				DeleteToolAction deleteToolAction = action as DeleteToolAction;
				foreach (IMeasurementTool tool in deleteToolAction.MeasurementTools)
				{
					if (!(tool is MeasurementSummaryTool || tool is AnnotationTool ||
						  tool is CalibrationTool))
					{
						tool.IMeasurement.OnMeasurementModified += new MeasurementModificationHandler(this.OnMeasurementChanged);
						tool.VisibilityChanged += new ToolCompleting(this.OnVisibilityChanged);
						this.Load(tool.IMeasurement);
					}
				}
			}
			else if (action is AddPointAction)
			{
				AddPointAction addPointAction = action as AddPointAction;
				this.Load(addPointAction.Path);
			}
			else if (action is DeleteLineAction)
			{
				DeleteLineAction deleteLineAction = action as DeleteLineAction;
				this.Load(deleteLineAction.Path);
			}
			else if (action is DeletePointAction)
			{
				DeletePointAction deletePointAction = action as DeletePointAction;
				this.Load(deletePointAction.Path);
			}
			else if (action is MoveLineAction)
			{
				MoveLineAction moveLineAction = action as MoveLineAction;
				this.Load(moveLineAction.Path);
			}
			else if (action is MovePointAction)
			{
				MovePointAction movePointAction = action as MovePointAction;
				this.Load(movePointAction.Path);
			}
			else if (action is ReplaceToolAction)
			{
				ReplaceToolAction replaceToolAction = action as ReplaceToolAction;
				// The arguments are swapped relative to ActionDone, so the row moves back to the
				// old measurement.
				this.Replace(replaceToolAction.NewMeasurementTool.IMeasurement, replaceToolAction.OldMeasurementTool.IMeasurement);
			}
			else if (action is AddCountAction)
			{
				AddCountAction addCountAction = action as AddCountAction;
				this.Load(addCountAction.Count);
			}
			else if (action is ActionDeletePoint)
			{
				ActionDeletePoint deleteCountAction = action as ActionDeletePoint;
				this.Load(deleteCountAction.Count);
			}
			else if (action is ActionMovePoint)
			{
				ActionMovePoint moveCountAction = action as ActionMovePoint;
				this.Load(moveCountAction.Count);
			}
			else if (action is ChangeHeightAction)
			{
				var heightChangeAction = action as ChangeHeightAction;

				foreach (IMeasurementTool tool in heightChangeAction.MeasurementTools.Keys)
				{
					this.Load(tool.IMeasurement);
				}

			}
			else if (action is LinkToolAction)
			{
				string linkID = string.Empty;
				LinkToolAction linkToolAction = action as LinkToolAction;
				foreach (KeyValuePair<IMeasurementTool, String> kvp in linkToolAction.MeasurementTools)
				{
					if (kvp.Key is AnnotationTool)
					{
						AnnotationTool annTool = kvp.Key as AnnotationTool;
						linkID = annTool.Measurement.LinkedID;
						this.AnnotationLinkChanged(annTool);
					}
				}
				this.LinkChanged(linkID);
			}
			else if (action is VisibilityChangedAction)
			{
				var visibilityAction = action as VisibilityChangedAction;
				foreach (IMeasurementTool tool in visibilityAction.MeasurementTools.Keys)
				{
					if (tool is CalibrationTool || tool is AnnotationTool)
						continue;
					this.Load(tool.IMeasurement);
				}
			}
		}

		/// <summary>
		/// Only AddToolAction is handled here, and the matching row is removed.
		/// </summary>
		private void ActionRemove(IAction action)
		{
			this.EndEditing(true);
			if (action is AddToolAction)
			{
				AddToolAction addToolAction = action as AddToolAction;
				this.Remove(addToolAction.MeasurementTool.IMeasurement);
			}
		}

		/// <summary>
		/// The old measurement must have a row, or the indexer throws. Its row is mapped under the
		/// new key before the old key is dropped, then retagged and refilled through Load.
		/// </summary>
		private void Replace(IMeasurement oldMeasurement, IMeasurement newMeasurement)
		{
			if (m_elements.ContainsKey(newMeasurement))
				m_elements.Remove(newMeasurement);
			m_elements.Add(newMeasurement, m_elements[oldMeasurement]);
			m_elements.Remove(oldMeasurement);

			m_elements[newMeasurement].Tag = newMeasurement;
			this.Load(newMeasurement);
		}

		/// <summary>
		/// First collects the page's linked annotations, so the second pass can choose the correct
		/// icons. The second pass detaches handlers from every eligible tool on all pages, then
		/// attaches handlers to this page's tools and loads their rows. Rows that are already
		/// present are not cleared here.
		/// </summary>
		public void Load(ToolCollection toolCollection, int pageIndex)
		{
			//clear annotation list first
			_linkedAnnotations.Clear();

			foreach (IMeasurementTool tool in toolCollection.Tools)
			{
				if (tool is AnnotationTool && tool.PageIndex == pageIndex)
				{
					AnnotationTool annotation = tool as AnnotationTool;
					//only add if Linked to the shape
					if (!string.IsNullOrEmpty(annotation.Measurement.LinkedID))
						_linkedAnnotations.Add(annotation);
				}
			}

			foreach (IMeasurementTool tool in toolCollection.Tools)
			{
				//ignore a few tools that are never added to the list
				if ((tool is CalibrationTool) || (tool is AnnotationTool) || (tool is MeasurementSummaryTool))
				{
					continue;
				}
				//a page loaded before (this one again, or another) keeps no handlers: they would pile up, or re-add its rows here
				if (tool is PathTool)
					(tool as PathTool).ToolCompleting -= new ToolCompleting(this.OnToolComplete);
				tool.VisibilityChanged -= new ToolCompleting(this.OnVisibilityChanged);
				tool.IMeasurement.OnMeasurementModified -= new MeasurementModificationHandler(this.OnMeasurementChanged);
				// Tools on other pages end this pass with no handlers from this view.
				if (tool.PageIndex != pageIndex)
					continue;

				if (tool is PathTool)
				{
					PathTool pathTool = tool as PathTool;
					pathTool.ToolCompleting += new ToolCompleting(this.OnToolComplete);
				}

				tool.VisibilityChanged += new ToolCompleting(this.OnVisibilityChanged);
				tool.IMeasurement.OnMeasurementModified  += new MeasurementModificationHandler(this.OnMeasurementChanged);
				this.Load(tool.IMeasurement);
			}
		}

		/// <summary>
		/// Stores the list. When a row is selected, the category editor in slot 1 is refilled, so
		/// an open combo shows the new categories.
		/// </summary>
		public void LoadCategories(List<Category> categories)
		{
			_categories = categories;
			//if categories load change the combo		
			if (SelectedItems.Count == 0)
				return;
		
			ListViewItem listItem = SelectedItems[0];
			if (listItem == null)
				return;

			AbstractMeasurement measurement = listItem.Tag as AbstractMeasurement;

			if (Editors[1] != null)
				LoadCategories((Editors[1] as ComboBox), measurement);
		}


		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.AllowColumnReorder = false;
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Assigning the array hooks the slot 3 combo's selection change to the dimensionality
		/// change, so slot 3 must hold a ComboBox.
		/// </summary>
		public Control[] Editors
		{
			get { return m_editors; }
			set
			{
				m_editors = value;
				if (m_editors != null)
					(m_editors[3] as ComboBox).SelectedIndexChanged += new EventHandler(SummaryView_DimensionalitySelectedIndexChanged);
			}
		}

		/// <summary>
		/// Combo index 0 means dimensionality 1 and index 1 means 2, matching the order used in
		/// LoadUnitsList. For example, a length measurement whose user picks index 1 becomes area.
		/// Selecting the index LoadUnitsList already set for an area measurement changes nothing.
		/// </summary>
		private void SummaryView_DimensionalitySelectedIndexChanged(object sender, EventArgs e)
		{
			ListViewItem listItem = SelectedItems[0];
			if (listItem == null)
				return;

			IMeasurement measurement = listItem.Tag as IMeasurement;
			if (measurement == null)
				return;

			ComboBox comboBox = sender as ComboBox;
			if (comboBox == null)
				return;

			int newDimensionality = comboBox.SelectedIndex + 1;
			if (measurement.GetDimensionality() != newDimensionality)
				Controller.Tools.ChangeDimensionality(Controller, measurement, newDimensionality);
		}

		/// <summary>
		/// Selects the clicked row and looks up the editor for that column; a null editor leaves
		/// the cell read-only. Units is editable only when the measurement allows dimension
		/// changes. Any exception, such as a tag that is not an AbstractMeasurement or a short
		/// Editors array, is swallowed, leaving only the selection.
		/// </summary>
		private void OnSubItemClicked(object sender, SubItemEventArgs e)
		{
			try
			{
				e.Item.Selected = true;
				AbstractMeasurement iMeasurement = (AbstractMeasurement)e.Item.Tag;

				Control editor = Editors[e.SubItem];
				if (editor != null)
				{
					switch (this.Columns[e.SubItem].Text)
					{
						case COLUMN_HEADING_UNITS:
							if (iMeasurement.CanChangeDimensions == false)
								break;
							LoadUnitsList(Editors[e.SubItem] as ComboBox);
							StartEditing(Editors[e.SubItem], e.Item, e.SubItem);
							break;
						case COLUMN_HEADING_CATEGORY:
							LoadCategories(Editors[e.SubItem] as ComboBox, iMeasurement);
							StartEditing(Editors[e.SubItem], e.Item, e.SubItem);
							break;
						default:
							Editing = true;
							StartEditing(Editors[e.SubItem], e.Item, e.SubItem);
							break;
					}
				}
			}
			catch {}
		}

		/// <summary>
		/// With a page scale, the combo is filled with the length abbreviation (dimensionality 1)
		/// then the area abbreviation (2). Only area measurements get a selection set here. Without
		/// a scale, the combo stays empty.
		/// </summary>
		private void LoadUnitsList(ComboBox comboBox)
		{
			comboBox.Items.Clear();
			ListViewItem listItem = SelectedItems[0];
			if (listItem == null)
				return;

			IMeasurement measurement = listItem.Tag as IMeasurement;
			if (measurement == null)
				return;

			IScaleSettings scaleSettings = PDFView.ScaleSettings(measurement.PageIndex);
			if (scaleSettings.PageScale != null)
			{
				comboBox.Items.Add(scaleSettings.LengthUnits.GetAbbreviationText(1));
				comboBox.Items.Add(scaleSettings.LengthUnits.GetAbbreviationText(2));
				if (measurement.GetDimensionality() == 2)
					comboBox.SelectedIndex = 1;
			}
		}

		/// <summary>
		/// Selects the category whose description equals the measurement's category. If duplicate
		/// descriptions exist, the last match wins; if none matches, index 0 is selected. For
		/// example, with [Walls, Floors, Walls] and "Walls", the loop gives j = 2.
		/// </summary>
		private void LoadCategories(ComboBox comboBox, AbstractMeasurement iMeasurement)
		{
			comboBox.Items.Clear();
			int i = 0;
			int j = 0;
			//don't bother if no measurement is selected
			if (iMeasurement == null)
				return;

			//loop through the categories to fill the combo box and set its index according to this Measurement.
			//the user will be able to change the category via this combo box
			if (_categories != null)
			{
				foreach (Category category in _categories)
				{
					if (iMeasurement.Category == category.Description)
						j = i;

					comboBox.Items.Add(category.Description);
					i++;
				}

				if (_categories.Count > 0)
					comboBox.SelectedIndex = j;
			}
		}

		/// <summary>
		/// Only Element, Details and Category edits are written back into the measurement. Edits to
		/// other columns, and cancelled edits, change nothing.
		/// </summary>
		private void OnSubItemEndEditing(object sender, SubItemEndEditingEventArgs e)
		{
			this.Editing = false;
			if (!e.Cancel)
			{
				switch (this.Columns[e.SubItem].Text)
				{
					case COLUMN_HEADING_ELEMENT:
						(e.Item.Tag as IMeasurement).Description = e.DisplayText;
						break;
					case COLUMN_HEADING_DETAIL:
						(e.Item.Tag as IMeasurement).Material = e.DisplayText;
						break;
					case COLUMN_HEADING_CATEGORY:
						(e.Item.Tag as IMeasurement).Category = e.DisplayText;
						break;
				}
			}
		}

		/// <summary>
		/// Backspace deletes the tools of all selected rows as one recorded DeleteToolAction.
		/// ActionDone then removes the rows, and undoing the action restores them.
		/// </summary>
		public void OnKeyPress(Keys keyCode)
		{
			if (keyCode == Keys.Back)
			{
				List<IMeasurementTool> toolsToDelete = new List<IMeasurementTool>();
				foreach (ListViewItem listItem in this.SelectedItems)
				{
					IMeasurement iMeasurement = listItem.Tag as IMeasurement;
					if (iMeasurement != null)
					{
						IMeasurementTool tool = Controller.Tools.FindMeasurementTool(iMeasurement);
						if (tool != null)
							toolsToDelete.Add(tool);
					}
				}
				if (toolsToDelete.Count > 0)
					PDFView.ActionRecorder.Add(new DeleteToolAction(this.Controller, toolsToDelete), true);
			}
		}

		/// <summary>
		/// CSV quoting doubles each inner quote and wraps the field, so the text 12" pipe becomes
		/// "12"" pipe".
		/// </summary>
		private string AddQuotes(string text)
		{
			string csvText = text;
			csvText = csvText.Replace("\"", "\"\"");
			return '\"' + csvText + '\"';
		}

		/// <summary>
		/// Replaces the selection with the rows of the given tools. Null tools and tools without a
		/// row are skipped, and any exception is swallowed.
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
			catch { }
		}

		/// <summary>
		/// Exports rows whose tool is not hidden, and expects every row to have a tool. The
		/// StreamWriter and ref string overloads differ only in where the CSV goes.
		/// </summary>
		public List<ListViewItem> ExportVisible(bool includeCategories, bool includeHeight, StreamWriter file, List<AnnotationTool> annotations)
		{
			List<ListViewItem> listItems = new List<ListViewItem>();
			foreach (ListViewItem listItem in Items)
			{
				// filter out the hidden ones
				IMeasurement iMeasurement = listItem.Tag as IMeasurement;
				IMeasurementTool tool = Controller.Tools.FindMeasurementTool(iMeasurement);
				if (tool.Hidden)
					continue;
				listItems.Add(listItem);
			}
			ExportCSV(includeCategories, includeHeight, file, listItems, annotations);
			return listItems;
		}

		public List<ListViewItem> ExportVisible(bool includeCategories, bool includeHeight, ref string file, List<AnnotationTool> annotations)
		{
			List<ListViewItem> listItems = new List<ListViewItem>();
			foreach (ListViewItem listItem in Items)
			{
				// filter out the hidden ones
				IMeasurement iMeasurement = listItem.Tag as IMeasurement;
				IMeasurementTool tool = Controller.Tools.FindMeasurementTool(iMeasurement);
				if (tool.Hidden)
					continue;
				listItems.Add(listItem);
			}
			ExportCSV(includeCategories, includeHeight, ref file, listItems, annotations);
			return listItems;
		}

		/// <summary>
		/// Exports every row in list order.
		/// </summary>
		public List<ListViewItem> ExportAll(bool includeCategories, bool includeHeight, StreamWriter file, List<AnnotationTool> annotations)
		{
			List<ListViewItem> listItems = new List<ListViewItem>();
			foreach (ListViewItem listItem in Items)
			{
				listItems.Add(listItem);
			}
			ExportCSV(includeCategories, includeHeight, file, listItems, annotations);
			return listItems;
		}

		public List<ListViewItem> ExportAll(bool includeCategories, bool includeHeight, ref string file, List<AnnotationTool> annotations)
		{
			List<ListViewItem> listItems = new List<ListViewItem>();
			foreach (ListViewItem listItem in Items)
			{
				listItems.Add(listItem);
			}
			ExportCSV(includeCategories, includeHeight, ref file, listItems, annotations);
			return listItems;
		}

		/// <summary>
		/// Exports the selected rows in selection order.
		/// </summary>
		public List<ListViewItem> ExportSelected(bool includeCategories, bool includeHeight, StreamWriter file, List<AnnotationTool> annotations)
		{
			List<ListViewItem> listItems = new List<ListViewItem>();
			foreach (ListViewItem listItem in this.SelectedItems)
			{
				listItems.Add(listItem);
			}
			ExportCSV(includeCategories, includeHeight, file, listItems, annotations);
			return listItems;
		}

		public List<ListViewItem> ExportSelected(bool includeCategories, bool includeHeight, ref string file, List<AnnotationTool> annotations)
		{
			List<ListViewItem> listItems = new List<ListViewItem>();
			foreach (ListViewItem listItem in this.SelectedItems)
			{
				listItems.Add(listItem);
			}
			ExportCSV(includeCategories, includeHeight, ref file, listItems, annotations);
			return listItems;
		}

		/// <summary>
		/// Builds the whole CSV as a string, then writes it with WriteLine. This adds one more line
		/// break after the last row's own newline.
		/// </summary>
		private void ExportCSV(bool includeCategories, bool includeHeight, StreamWriter file, List<ListViewItem> listItems, List<AnnotationTool> annotations)
		{
			string csvText = string.Empty;
			ExportCSV(includeCategories, includeHeight, ref csvText, listItems, annotations);
			file.WriteLine(csvText);
		}

		/// <summary>
		/// Appends to file rather than replacing it. The header row follows the on-screen column
		/// order, with Category and Height only when requested. An Annotation column is added when
		/// any annotations are passed; otherwise the trailing comma is trimmed.
		/// </summary>
		private void ExportCSV(bool includeCategories, bool includeHeight, ref string file, List<ListViewItem> listItems, List<AnnotationTool> annotations)
		{
			StringBuilder sb = new StringBuilder();

			// Maps each screen position to a ColumnHeaders index. Visible is excluded from
			// ColumnHeaders and pinned at display 0, so the others occupy displays 1 to 6. For
			// example, if Details is dragged to display 1, the other columns shift up by one and
			// colDispIndex becomes [5,0,1,2,3,4].
			int[] colDispIndex = new int[ColumnHeaders.Count];

			for(int i = 0; i < ColumnHeaders.Count; i++)
			{
				SummaryColumn col = ColumnHeaders[i];
				colDispIndex[col.DisplayIndex - 1] = i;
			}

			for (int i = 0; i < colDispIndex.Length; i++)
			{
				SummaryColumn col = ColumnHeaders[colDispIndex[i]];
				if (col.ColumnName == COLUMN_HEADING_CATEGORY)
				{
					if(includeCategories)
						sb.Append(AddQuotes(col.ColumnName) + ",");
				}
				else if (col.ColumnName == COLUMN_HEADING_HEIGHT)
				{
					if(includeHeight)
						sb.Append(AddQuotes(col.ColumnName) + ",");
				}
				else
					sb.Append(AddQuotes(col.ColumnName) + ",");
			}

			// The last field is either Annotation, which keeps the comma before it, or the last
			// column, which has its trailing comma removed.
			if(annotations.Count > 0)
				sb.Append(AddQuotes("Annotation"));
			else
				sb.Remove(sb.Length - 1, 1);

			file += sb.ToString() + Environment.NewLine;

			foreach (ListViewItem listItem in listItems)
			{
				IMeasurement measurement = listItem.Tag as IMeasurement;
				sb = new StringBuilder();

				for (int i = 0; i < colDispIndex.Length; i++)
				{
					SummaryColumn col = ColumnHeaders[colDispIndex[i]];
					if (col.ColumnName == COLUMN_HEADING_CATEGORY)
					{
						// Adding 1 converts a ColumnHeaders index into a sub item index, because
						// ColumnHeaders skips the Visible cell at sub item 0.
						if (includeCategories)
							sb.Append(AddQuotes(listItem.SubItems[colDispIndex[i] + 1].Text) + ",");
					}
					else if (col.ColumnName == COLUMN_HEADING_HEIGHT)
					{
						if (includeHeight)
							sb.Append(AddQuotes(listItem.SubItems[colDispIndex[i] + 1].Text) + ",");
					}
					else
						sb.Append(AddQuotes(listItem.SubItems[colDispIndex[i] + 1].Text) + ",");
				}

				int count = 0;
				StringBuilder annText = new StringBuilder();
				// All annotations linked to this row are joined with line breaks inside one quoted
				// field. A row with none gets an empty quoted field whenever the Annotation column
				// exists.
				List<AnnotationTool> _anot = annotations.FindAll(f => f.Measurement.LinkedID == measurement.ID);
				foreach (AnnotationTool a in _anot)
				{
					if (count > 0) annText.Append(Environment.NewLine);
					annText.Append(a.Measurement.AnnotationText);
					count++;
				}

				if (annotations.Count > 0)
					sb.Append(AddQuotes(annText.ToString()));
				else
					sb.Remove(sb.Length - 1, 1);

				file += sb.ToString() + Environment.NewLine;
			}
		}

		/// <summary>
		/// The getter returns a snapshot of every column except Visible. The setter applies saved
		/// widths and display positions by Name. Category and Height keep their saved width only in
		/// PaintMarkup or MarkupOnly mode and are otherwise set to 0, so set OperationMode first. A
		/// saved width of 0 for any other column becomes 50, and the display index is capped at 6.
		/// The passed SummaryColumn objects are modified.
		/// </summary>
		public List<SummaryColumn> ColumnHeaders
		{
			get
			{
				List<SummaryColumn> cols = new List<SummaryColumn>();
				foreach (ColumnHeader col in this.Columns)
				{
					if (col.Name == COLUMN_HEADING_VISIBLE) continue;

					SummaryColumn summaryCol = new SummaryColumn(col.Name, col.Width, col.DisplayIndex);
					if(!cols.Contains(summaryCol))
						cols.Add(summaryCol);
				}
				return cols;
			}
			set
			{
				if (value != null)
				{
					for (int j = Columns.Count - 1; j >= 0; j--)
					{
						ColumnHeader col = Columns[j];

						foreach (SummaryColumn sum in value)
						{
							if (col.Name == sum.ColumnName)
							{
								//Category column shall be shown as per operation mode
								if (col.Text == COLUMN_HEADING_CATEGORY || col.Name == COLUMN_HEADING_HEIGHT)
								{
									if (_operationMode == eOperationMode.PaintMarkup || _operationMode == eOperationMode.MarkupOnly)
										col.Width = sum.Width;
									else
										col.Width = 0;
								}
								else if (col.Name != COLUMN_HEADING_VISIBLE)
								{
									if (sum.Width == 0)
										sum.Width = 50;
									col.Width = sum.Width;
								}

								if (sum.DisplayIndex > Columns.Count - 1)
									sum.DisplayIndex = Columns.Count - 1;

								col.DisplayIndex = sum.DisplayIndex;
								break;
							}
						}
					}
				}
			}
		}

		#region Properties
		
		/// <summary>
		/// Category shows when the column has a width; the flag means Columns[1] in collection
		/// order. Setting it gives widths of 60 or 0.
		/// </summary>
		public bool DisplayCategories
		{
			get
			{
				return Columns[1].Width != 0;
			}
			set
			{
				if (value)
					Columns[1].Width = 60;
				else
					Columns[1].Width = 0;
			}
		}

		/// <summary>
		/// Works the same way for Height, using Columns[4].
		/// </summary>
		public bool DisplayHeight
		{
			get
			{
				return Columns[4].Width != 0;
			}
			set
			{
				if (value)
					Columns[4].Width = 60;
				else
					Columns[4].Width = 0;
			}
		}
		#endregion

		#region Overrides

		/// <summary>
		/// Visible cannot be moved, and no column can take display 0. This keeps the DisplayIndex -
		/// 1 arithmetic in ExportCSV valid.
		/// </summary>
		protected override void OnColumnReordered(ColumnReorderedEventArgs e)
		{
			base.OnColumnReordered(e);

			if (e.Header.Name == COLUMN_HEADING_VISIBLE ||
				e.NewDisplayIndex == 0)
				e.Cancel = true;
		}

		/// <summary>
		/// Width changes are cancelled for the Visible column at all times, and for Category and
		/// Height outside the markup modes. The displayed width stays at its current value.
		/// </summary>
		protected override void OnColumnWidthChanging(ColumnWidthChangingEventArgs e)
		{
			if (e.ColumnIndex == 0 || /*Visible*/
				(_operationMode != eOperationMode.MarkupOnly && _operationMode != eOperationMode.PaintMarkup && (e.ColumnIndex == 1 || e.ColumnIndex == 4)) /*Height or Category*/ )
			{
				//don't let user change the width of these columns
				if (e.NewWidth != 0)
					e.NewWidth = Columns[e.ColumnIndex].Width;
				e.Cancel = true;
			}
			else
				base.OnColumnWidthChanging(e);
		}

		/// <summary>
		/// Rows whose tool is not complete get red text. A row with no tool only has its background
		/// colour updated.
		/// </summary>
		protected override void OnItemSelectionChanged(ListViewItemSelectionChangedEventArgs e)
		{
			base.OnItemSelectionChanged(e);
			if (e.IsSelected)
				e.Item.BackColor = System.Drawing.SystemColors.Highlight;
			else
				e.Item.BackColor = System.Drawing.SystemColors.Window;

			IMeasurement toolIMeasurement = e.Item.Tag as IMeasurement;
			IMeasurementTool tool = Controller.Tools.FindMeasurementTool(toolIMeasurement);
			if (tool == null)
				return;
			if (tool.IsComplete())
			{
				if (e.IsSelected)
				{
					e.Item.ForeColor = System.Drawing.SystemColors.HighlightText;
				}
				else
				{
					e.Item.ForeColor = System.Drawing.SystemColors.WindowText;
				}
			}
			else
				e.Item.ForeColor = System.Drawing.Color.Red;
		}
		#endregion
		#region Events

		/// <summary>
		/// Adds the annotation once when it has a link and removes it when the link is cleared, so
		/// the list has no duplicates.
		/// </summary>
		private void AnnotationLinkChanged(AnnotationTool annTool)
		{
			//check to see if the annotation tool has been linked or unlinked to the shape
			//make sure not to add an empty string!
			if (string.IsNullOrEmpty(annTool.Measurement.LinkedID))
			{
				if (_linkedAnnotations.Contains(annTool))
					_linkedAnnotations.Remove(annTool);
			}
			else
			{
				if (!_linkedAnnotations.Contains(annTool))
					_linkedAnnotations.Add(annTool);
			}
		}

		/// <summary>
		/// Hides the visibility column in review and print modes.
		/// </summary>
		public eOperationMode OperationMode
		{
			// In Review and Print modes, the Visible column's width is set to 0. Other modes leave
			// that width unchanged.
			set
			{
				_operationMode = value;
				if (value == eOperationMode.Review || value == eOperationMode.Print)
				{
					foreach (ColumnHeader col in this.Columns)
					{
						if (col.Name == COLUMN_HEADING_VISIBLE)
							col.Width = 0;
					}
				}
			}
		}

		/// <summary>
		/// When a path finishes, its row is created or refreshed. The check skips annotation,
		/// calibration and summary tools.
		/// </summary>
		private void OnToolComplete(object sender)
		{
			if (!(sender is AnnotationTool || sender is CalibrationTool || sender is MeasurementSummaryTool))
			{
				IMeasurementTool tool = sender as IMeasurementTool;
				if (tool != null)
				{
					this.Load(tool.IMeasurement);
				}
			}
		}

		/// <summary>
		/// Only Path modifications trigger a refresh; other measurement types are ignored here.
		/// </summary>
		private void OnMeasurementChanged(object sender)
		{
			if (sender is Path)
			{
				Path path = sender as Path;
				this.Load(path);
			}
		}

		/// <summary>
		/// Calls Load(tool, measurement) directly, skipping the tool lookup, so the tool types are
		/// filtered inline first.
		/// </summary>
		private void OnVisibilityChanged(object sender)
		{
			if (!(sender is AnnotationTool || sender is CalibrationTool || sender is MeasurementSummaryTool))
			{
				IMeasurementTool tool = sender as IMeasurementTool;
				if (tool != null)
				{
					this.Load(tool, tool.IMeasurement);
				}
			}
		}

		/// <summary>
		/// An empty ID refreshes every row. Otherwise only the first row whose measurement ID
		/// matches is refreshed, and the loop stops.
		/// </summary>
		private void LinkChanged(string linkID)
		{
			if (string.IsNullOrEmpty(linkID))
			{
				foreach (KeyValuePair<IMeasurement, ListViewItem> kvp in m_elements)
				{
					this.Load(kvp.Key);
				}
			}
			else
			{
				foreach (KeyValuePair<IMeasurement, ListViewItem> kvp in m_elements)
				{
					if (kvp.Key.ID == linkID)
					{
						this.Load(kvp.Key);
						return;
					}
				}
			}
		}

		/// <summary>
		/// Uses the current page's scale, not each row's page. The Height header becomes "Height"
		/// followed by the length abbreviation in brackets, or plain "Height" when uncalibrated.
		/// Text comparisons against COLUMN_HEADING_HEIGHT then stop matching, while Name
		/// comparisons still work.
		/// </summary>
		private void ResetCaptions()
		{
			IScaleSettings scaleSettings = PDFView.ScaleSettings(PDFView.GetCurrentPageIndex());
			string lengthUnits = string.Empty;
			if (scaleSettings != null)
			{
				if (scaleSettings.PageScale != null && scaleSettings.LengthUnits != null)
				{
					lengthUnits = " (" + scaleSettings.LengthUnits.GetAbbreviationText(1) + ")";
				}
			}
			foreach (ColumnHeader col in Columns)
			{
				if (col.Name == COLUMN_HEADING_HEIGHT)
					col.Text = COLUMN_HEADING_HEIGHT + lengthUnits;
			}
		}
		#endregion

		#region Overrides of Control

		/// <summary>
		/// Empties the rows and the measurement map together and keeps the columns; tool event
		/// handlers stay attached.
		/// </summary>
		public void Clear()
		{
			this.Items.Clear();
			this.m_elements.Clear();
		}
		#endregion
	}
}
