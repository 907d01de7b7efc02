/*
 * Routes mouse input from the pages viewer to either the print-preview tool or the measurement
 * controller, chosen by PrintPreview and the viewer's CursorMode, and keeps the cursor, the ribbon
 * check states and the coordinate readout in step. EnterToolMode is where tool modes are switched:
 * it completes the active shape, puts the viewer in Custom mode, takes the tool's colour and font
 * from the settings and then updates the ribbon, with SettingTool guarding against re-entry. The
 * page-scale, print-scale, units and precision combos feed the current page's ScaleSettings, and
 * ScaleSettingsChanged feeds those settings back into the combos. _scaleAutoSelected tells a scale
 * set by code apart from one the user picks, and a user pick becomes a user-defined calibration
 * tool. Undo/redo, drawing opacity, autosave and form closing are handled here too, and the three
 * mouse handlers share m_lastMouseEventArgs so that repeated moves to the same point are dropped.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using DevComponents.AdvTree;

using Welretix.Classes;
using Welretix.UI;

using TallComponents.Interaction.WinForms;
using TallComponents.Interaction.WinForms.Controls;
using TallComponents.PDF;

using Welretix.ElementData;
using Welretix.ElementData.Interfaces;
using Welretix.Dialogs;
using System.Collections.Generic;
using System.ComponentModel.Design;

namespace Welretix
{
	partial class MainForm
	{
		#region Event Handlers

        /// <summary>
        /// In print preview the press goes to PrintTool. Otherwise it is handled only when the
        /// viewer is in Custom mode. A right-click can fall back to selection, may reach the
        /// controller, and then opens a context menu. Any other button can switch the viewer to pan
        /// mode before the controller gets the press.
        /// </summary>
        private void pagesViewer_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			System.Drawing.Rectangle pageRect;

            try
            {
                // Recording the press lets a MouseMove that follows at the same location be
                // skipped by the early return in pagesViewer_MouseMove.
                m_lastMouseEventArgs = e;
                if (MainFormData != null)
                {
                    if (PrintPreview)
                        MainFormData.PrintTool.OnMouseDown(e);
                    else if (pagesViewer.CursorMode == CursorMode.Custom)
                    {
                        if (e.Button == MouseButtons.Right)
                        {
                            // Falls back to selection only when a drawing mode is set and no shape
                            // is under way, meaning there is no active tool or the active one is
                            // empty. An in-progress shape is therefore not completed by the
                            // EnterToolMode call.
                            if (MainFormData.Controller.CustomMode != CustomMode.Selection
                                && (MainFormData.Controller.ActiveTool == null ||
                                    (MainFormData.Controller.ActiveTool != null &&
                                     MainFormData.Controller.ActiveTool.Empty)))
                            {
                                EnterToolMode(CustomMode.Selection);
                            }

                            // Because the controller gets the right-click only in these two cases,
                            // the click cannot add to an unfinished shape. The context menu below
                            // still opens either way.
                            if (MainFormData.Controller.ActiveTool == null || // utility tool i.e. not calibration, path, area or count
                                (MainFormData.Controller.ActiveTool.IsComplete())) // calibration, path, area or count tool is complete
                            {
                                MainFormData.Controller.OnMouseDown(e);
                            }

                            // GetWindowRect gives the viewer's rectangle in screen coordinates,
                            // and adding the client mouse offset turns it into a screen point for
                            // the menu. For example, a viewer at (200,150) clicked at (30,40)
                            // opens the menu at (230,190).
                            GetWindowRect(new HandleRef(pagesViewer, pagesViewer.Handle), out pageRect);
                            pageRect.Location = new Point(pageRect.Location.X + e.Location.X, 
                                pageRect.Location.Y + e.Location.Y);
                            GenerateContextMenu(pageRect.Location);
                        }
                        else
                        {
                            // A left or middle press in selection mode, with no tool active and
                            // zoom-area not checked, moves the viewer to its Default (pan) cursor
                            // mode. pagesViewer_MouseUp later restores Custom mode through
                            // EnterToolMode. The controller still receives the press afterwards.
                            if (MainFormData.Controller.CustomMode == CustomMode.Selection
                                && MainFormData.Controller.ActiveTool == null && !buttonZoomArea.Checked)
                            {
                                EnterPanMode();
                            }

                            MainFormData.Controller.OnMouseDown(e);
                        }
                    }
                }
                // Repaints the ribbon so that check states changed by EnterToolMode during this
                // press show at once.
                ribbonControl1.Refresh();
			}
			catch (Exception exc)
			{
				// Errors are passed to ExceptionHandler with a user-facing message instead of
				// escaping the event handler.
				new ExceptionHandler(exc,
					"An error occurred whilst processing your mouse actions", this);
			}
		}

        /// <summary>
        /// After the duplicate-position check, the move updates the page-coordinate readout and is
        /// then forwarded to PrintTool or the controller, each of which may supply a new cursor.
        /// </summary>
        private void pagesViewer_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Avoid calling this function 10 times for each pixel the mouse moves
            // it is a very expensive routine on machines without graphics hardware acceleration
            if (m_lastMouseEventArgs != null &&
                m_lastMouseEventArgs.Location == e.Location)
                return;

            try
            {
                // Clearing the readout first leaves it blank if the page conversion below throws
                // or finds no page.
                logPanel.Text = string.Empty;

                m_lastMouseEventArgs = e;
                if (MainFormData != null)
                {
                    PointF clientPoint = new PointF(e.X, e.Y);
                    PagePoint pagePoint;

                    // Conversion errors are swallowed here, so a point off the page only blanks
                    // the readout and the cursor handling below still runs.
                    try
                    {
                        pagePoint = MainFormData.TallPdfView.Client2Page(clientPoint);

                        // Client2Page returns null when the point is not on a page. Otherwise each
                        // coordinate is rounded to two decimals and right-aligned to width 7, so
                        // 12.3456 shows as "  12.35".
                        if (pagePoint == null)
                            logPanel.Text = string.Empty;
                        else
                            logPanel.Text = string.Format("X: {0,7} Y: {1,7}",
                                Math.Round(pagePoint.PageX, 2), Math.Round(pagePoint.PageY, 2));
                    }
                    catch
                    { }

                    Cursor cursor;

                    // In preview, a move with the left button held only goes to PrintTool, and the
                    // cursor is left unchanged for the length of the drag.
                    if (PrintPreview) // as on mouse down and up: the preview is in PanGrab mode
                    {
                        MainFormData.PrintTool.OnMouseMove(e);

                        cursor = System.Windows.Forms.Cursors.Default;

                        if (e.Button != MouseButtons.Left)
                        {
                            // The default cursor is passed by reference, and the result is applied
                            // only when GetCursor returns true.
                            if (MainFormData.PrintTool.GetCursor(e, ref cursor))
                                UpdateCursor(cursor);
                        }
                    }
                    else if (pagesViewer.CursorMode == CursorMode.Custom)
                    {
                        // Auto-scroll runs only in Custom mode and only when the setting is on,
                        // and it happens before the controller sees the move.
                        if (Program.ConfigSettings.AutoScroll)
                            ScrollPagesViewerIfNearEdge(e);
                        MainFormData.Controller.OnMouseMove(e);

                        cursor = System.Windows.Forms.Cursors.Default;

                        // As with the preview tool, the cursor is changed only when the
                        // controller's GetCursor returns true.
                        if (MainFormData.Controller.GetCursor(e, ref cursor))
                            UpdateCursor(cursor);

                    }
                }
            }
            catch (Exception exc)
            {
                new ExceptionHandler(exc,
                    "An error occurred whilst processing your mouse actions", this);
            }
        }

        /// <summary>
        /// The scroll timer is started only when the viewer reports that the mouse was near an edge
        /// and it scrolled.
        /// </summary>
        private void ScrollPagesViewerIfNearEdge(MouseEventArgs e)
        {
            if (pagesViewer.DoAutoScrollIfNearEdge(e))
            {
                StartScrollTimer();
            }
        }

        private void StartScrollTimer()
        {
            timerAutoScroll.Start();
        }

        /// <summary>
        /// Returns false for Selection alone, so every other CustomMode value counts as a tool,
        /// including values not listed here.
        /// </summary>
        private bool IsRealTool(CustomMode customMode)
        {
            switch (customMode)
            {
                case CustomMode.Selection:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// The release goes to whichever handler got the press. In Default cursor mode, which
        /// EnterPanMode sets, a controller still in Selection brings the viewer back to Custom
        /// mode, and that ends the pan.
        /// </summary>
        private void pagesViewer_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                m_lastMouseEventArgs = e;
                if (MainFormData != null)
                {
                    if (PrintPreview)
                        MainFormData.PrintTool.OnMouseUp(e);
                    else if (pagesViewer.CursorMode == CursorMode.Custom)
                    {
                        MainFormData.Controller.OnMouseUp(e);
                    }
                    else if (pagesViewer.CursorMode == CursorMode.Default)
                    {
                        if (MainFormData.Controller.CustomMode == CustomMode.Selection)
                            EnterToolMode(CustomMode.Selection);
                    }
                }
            }
            catch (Exception exc)
            {
                new ExceptionHandler(exc,
                    "An error occurred whilst processing your mouse actions", this);
            }
        }

		private void buttonZoomActual_Click(object sender, System.EventArgs e)
		{
			// Each zoom preset sets the viewer's display mode, then clears the tool buttons and
			// every zoom toggle except the one passed.
			pagesViewer.DisplayMode = ZoomMode.ActualSize;
            UncheckAllTools(buttonZoomActual);
		}

		private void buttonZoomWidth_Click(object sender, System.EventArgs e)
		{
			pagesViewer.DisplayMode = ZoomMode.FitPageWidth;
            UncheckAllTools(buttonZoomWidth);
		}

		private void buttonZoomAll_Click(object sender, System.EventArgs e)
		{
			pagesViewer.DisplayMode = ZoomMode.FitEntirePage;
            UncheckAllTools(buttonZoomAll);
		}

        /// <summary>
        /// Zoom in exists as two ribbon buttons, and the handler serves both. The Checked state of
        /// the clicked button is copied to its twin. Passing buttonZoomIn to UncheckAllTools keeps
        /// all zoom-in checks while the other zoom toggles and the calibration button are cleared.
        /// </summary>
        private void buttonZoomIn_Click(object sender, System.EventArgs e)
        {
            pagesViewer.CursorMode = CursorMode.ZoomInTool;
            if (sender == buttonZoomIn)
                buttonHomeZoomIn.Checked = buttonZoomIn.Checked;

            if (sender == buttonHomeZoomIn)
                buttonZoomIn.Checked = buttonHomeZoomIn.Checked;
            UncheckAllTools(buttonZoomIn);

        }

        /// <summary>
        /// Same pairing as zoom in. The zoom-out checks survive UncheckAllTools because
        /// buttonZoomOut is passed as the item to keep.
        /// </summary>
        private void buttonZoomOut_Click(object sender, System.EventArgs e)
        {
            pagesViewer.CursorMode = CursorMode.ZoomOutTool;
            if (sender == buttonZoomOut)
                buttonHomeZoomOut.Checked = buttonZoomOut.Checked;

            if (sender == buttonHomeZoomOut)
                buttonZoomOut.Checked = buttonHomeZoomOut.Checked;
            
            UncheckAllTools(buttonZoomOut);
        }

        /// <summary>
        /// A non-null item first clears every ButtonItem on ribbonBarTools. Each zoom group and the
        /// calibration button are then cleared unless it is the item passed. With null, as
        /// UpdateRibbonForSelectedTool calls it, the tool bar is left as it is and all zoom toggles
        /// and the calibration check are cleared.
        /// </summary>
        private void UncheckAllTools(PopupItem item)
        {
            if (item != null)
            {
                foreach (BaseItem btn in ribbonBarTools.Items)
                {
                    if (btn is ButtonItem)
                    {
                        ((ButtonItem)btn).Checked = false;
                    }
                }
            }

            // Each zoom-in button appears in three places (tools, print and home), and all three
            // are cleared together so they cannot show different states.
            if (item != buttonZoomIn)
            {
                buttonZoomIn.Checked = false;
                buttonPrintZoomIn.Checked = false;
                buttonHomeZoomIn.Checked = false;
            }

            if (item != buttonZoomOut)
            {
                buttonZoomOut.Checked = false;
                buttonPrintZoomOut.Checked = false;
                buttonHomeZoomOut.Checked = false;
            }

            if (item != buttonZoomArea)
            {
                buttonZoomArea.Checked = false;
            }


            if (item != buttonCalibrationTool)
                buttonCalibrationTool.Checked = false;
        }

		private void buttonRotateAntiClockwise_Click(object sender, System.EventArgs e)
		{
            if (document != null)
            {
                // Rotates only the page shown in the viewer, by changing the Orientation of that
                // page in the document. The rulers are then rebuilt so they match the new page
                // axes.
                Page page = document.Pages[pagesViewer.CurrentPageIndex];
                if (page != null)
                {
                    //rotate left
                    page.Orientation = RotateLeft(page.Orientation);
                    UpdateRulers();
                }
            }
		}

		private void buttonRotateClockwise_Click(object sender, System.EventArgs e)
		{
            if (document != null)
            {
                // Same as the anticlockwise handler, but it steps the orientation the other way
                // through RotateRight.
                Page page = document.Pages[pagesViewer.CurrentPageIndex];
                if (page != null)
                {
                    //rotate right
                    page.Orientation = RotateRight(page.Orientation);
                    UpdateRulers();
                }
            }
		}

        /// <summary>
        /// Adding 3 modulo 4 steps the value back by one without going negative, so 0 becomes 3 and
        /// 2 becomes 1. The arithmetic relies on the enum's four values being 0 to 3.
        /// </summary>
        private TallComponents.PDF.Orientation RotateRight(TallComponents.PDF.Orientation orientation)
        {
            return (TallComponents.PDF.Orientation)((((int)orientation) + 3) % 4);
        }

        private TallComponents.PDF.Orientation RotateLeft(TallComponents.PDF.Orientation orientation)
        {
            // Steps the value forward by one and wraps, so 3 becomes 0 and 1 becomes 2.
            return (TallComponents.PDF.Orientation)((((int) orientation) + 1)%4);
        }

        /// <summary>
        /// In Default cursor mode the viewer handles the mouse itself instead of passing it to the
        /// controller. The open-hand cursor shows that dragging pans the page.
        /// </summary>
        public void EnterPanMode()
        {
            pagesViewer.CursorMode = CursorMode.Default;
            UpdateCursor(TallComponents.Interaction.WinForms.Cursors.HandOpenCursor);
        }

        private void buttonSelectTool_Click(object sender, System.EventArgs e)
        {
            EnterToolMode(CustomMode.Selection);
        }

        private void buttonPathTool_Click(object sender, EventArgs e)
        {
            EnterToolMode(CustomMode.Path);
        }

        /// <summary>
        /// Wraps m_settingTool, which EnterToolMode sets while it runs so that nested calls return
        /// at once.
        /// </summary>
        private bool SettingTool
        {
            get { return m_settingTool; }
            set { m_settingTool = value; }
        }

        private void EnterToolMode(CustomMode tool)
        {
            // Use a flag here because each call to set the tool will result in an activity
            // that may change the calling tool e.g. If the panning tool is set (CustomMode.Selection)
            // This results state of the pagesViewer.CursorMode changing to Custom and which in turn
            // will call this function to set the calling tool.

            if (SettingTool) // Re-entrant protection
                return;
            SettingTool = true;

            // The active shape is completed before the switch, so an unfinished shape is closed
            // off instead of being carried into the new tool's mode.
            if (MainFormData != null && MainFormData.Controller != null &&
                MainFormData.Controller.ActiveTool != null)
                MainFormData.Controller.CompleteShape(); // Complete before changing tool type

            // The viewer must be in Custom mode for the mouse handlers above to forward events to
            // the controller.
            pagesViewer.CursorMode = CursorMode.Custom;

            // Cursor can be overriden explicitly using button events
            Cursor cursor = System.Windows.Forms.Cursors.Arrow;

            // Selection gets the arrow cursor, and every other mode, drawing tools included, gets
            // the crosshair.
            switch (tool)
            {
                case CustomMode.Selection:
                    cursor = System.Windows.Forms.Cursors.Arrow;
                    break;

                default:
                    cursor = System.Windows.Forms.Cursors.Cross;
                    break;
            }

            UpdateCursor(cursor);

            // The font starts from _annotationFontSettings. Only the Annotation tool replaces it,
            // and only when a default annotation font is configured.
            FontSettings fontSettings = new FontSettings(_annotationFontSettings);

            Color colour;
            // Area, line, path, count and annotation take their last-used colour from the
            // settings. Calibration takes its default colour, and any other mode, Selection
            // included, gets black. Without MainFormData the controller is not touched, but the
            // cursor and the ribbon are still updated.
            if (MainFormData != null)
            {
                switch (tool)
                {
                    case CustomMode.Area:
                        colour = Program.ConfigSettings.LastUsedAreaColour.Value;
                        break;

                    case CustomMode.Calibration:
                        colour = Program.ConfigSettings.DefaultCalibrationColour.Value;
                        break;

                    case CustomMode.Line:
                        colour = Program.ConfigSettings.LastUsedLineColour.Value;
                        break;

                    case CustomMode.Path:
                        colour = Program.ConfigSettings.LastUsedPathColour.Value;
                        break;

                    case CustomMode.Count:
                        colour = Program.ConfigSettings.LastUsedCountColour.Value;
                        break;

                    case CustomMode.Annotation:
                        colour = Program.ConfigSettings.LastUsedAnnotationColour.Value;
                        if (Program.ConfigSettings.DefaultAnnotationFontSettings != null)
                            fontSettings = new FontSettings(Program.ConfigSettings.DefaultAnnotationFontSettings);
                        break;
                    default:
                        colour = Color.Black;
                        break;
                }

                // The mode, colour and font are set on the controller after CompleteShape, so the
                // new values apply to the next shape and not to the one just completed.
                MainFormData.Controller.CustomMode = tool;
                MainFormData.Controller.ToolColour = colour;
                MainFormData.Controller.AnnotationFontSetting = fontSettings;
            }

            //update the ribbon buttons
            UpdateRibbonForSelectedTool(tool);

            // Clearing the flag lets the next tool change go through.
            SettingTool = false;
        }

        /// <summary>
        /// UncheckAllTools(null) clears the zoom toggles and the calibration check, and then each
        /// listed mode checks its own button and unchecks the other six. A mode not listed leaves
        /// those seven buttons as they were.
        /// </summary>
        private void UpdateRibbonForSelectedTool(CustomMode tool)
        {
            UncheckAllTools(null);

            switch (tool)
            {
                case CustomMode.Path:
                    buttonPathTool.Checked = true;
                    buttonAreaTool.Checked = false;
                    buttonCalibrationTool.Checked = false;
                    buttonSingleLineTool.Checked = false;
                    buttonSelectTool.Checked = false;
                    buttonItemCount.Checked = false;
                    buttonAnnotationTool.Checked = false;
                    break;

                case CustomMode.Line:
                    buttonPathTool.Checked = false;
                    buttonAreaTool.Checked = false;
                    buttonCalibrationTool.Checked = false;
                    buttonSingleLineTool.Checked = true;
                    buttonSelectTool.Checked = false;
                    buttonItemCount.Checked = false;
                    buttonAnnotationTool.Checked = false;
                    break;

                case CustomMode.Calibration:
                    buttonPathTool.Checked = false;
                    buttonAreaTool.Checked = false;
                    buttonCalibrationTool.Checked = true;
                    buttonSingleLineTool.Checked = false;
                    buttonSelectTool.Checked = false;
                    buttonItemCount.Checked = false;
                    buttonAnnotationTool.Checked = false;
                    break;

                case CustomMode.Selection:
                    buttonPathTool.Checked = false;
                    buttonAreaTool.Checked = false;
                    buttonCalibrationTool.Checked = false;
                    buttonSingleLineTool.Checked = false;
                    buttonSelectTool.Checked = true;
                    buttonItemCount.Checked = false;
                    buttonAnnotationTool.Checked = false;
                    break;

                case CustomMode.Area:
                    buttonPathTool.Checked = false;
                    buttonAreaTool.Checked = true;
                    buttonCalibrationTool.Checked = false;
                    buttonSingleLineTool.Checked = false;
                    buttonSelectTool.Checked = false;
                    buttonItemCount.Checked = false;
                    buttonAnnotationTool.Checked = false;
                    break;

                case CustomMode.Count:
                    buttonPathTool.Checked = false;
                    buttonAreaTool.Checked = false;
                    buttonCalibrationTool.Checked = false;
                    buttonSingleLineTool.Checked = false;
                    buttonSelectTool.Checked = false;
                    buttonAnnotationTool.Checked = false;
                    buttonItemCount.Checked = true;
                    break;

                case CustomMode.Annotation:
                    buttonPathTool.Checked = false;
                    buttonAreaTool.Checked = false;
                    buttonCalibrationTool.Checked = false;
                    buttonSingleLineTool.Checked = false;
                    buttonSelectTool.Checked = false;
                    buttonItemCount.Checked = false;
                    buttonAnnotationTool.Checked = true;
                    break;
            }
        }

        /// <summary>
        /// Both cursor properties of the viewer are set together so that they always show the same
        /// cursor.
        /// </summary>
        private void UpdateCursor(Cursor cursor)
        {
            pagesViewer.HoverCursor = cursor;
            pagesViewer.Cursor = cursor;
        }

        #region ScaleDefinition
        /// <summary>
        /// The entry whose factor is NaN stands for "no scale". Choosing it clears the print scale
        /// and the page scale, and it removes the page's user-defined calibration only when the
        /// user made the choice. A real scale selects the closest print scale and is then applied,
        /// either directly or through a user-defined calibration tool.
        /// </summary>
        private void comboBoxPageScale_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (MainFormData == null)
                return;
            int pageIndex = MainFormData.TallPdfView.GetCurrentPageIndex();

            if (comboBoxPageScale.SelectedItem == null ||
                double.IsNaN((comboBoxPageScale.SelectedItem as ScaleComboBoxItem).ActualScaleFactor))
            {
                comboPrintScale.SelectedItem = null;
                MainFormData.TallPdfView.ScaleSettings(pageIndex).SetPageScale(null);

                if (!_scaleAutoSelected)
                    SetUserDefinedCalibration(null);
            }
            else
            {
                ScaleComboBoxItem selectedScale = comboBoxPageScale.SelectedItem as ScaleComboBoxItem;
                if (selectedScale != null)
                {
                    double selectedScaleFactor = selectedScale.ActualScaleFactor;
                    // When the page scale is changed, find the closest matching print scale to it

                    double deltaMin = Double.MaxValue;
                    ScaleComboBoxItem bestMatch = null;
                    // Picks the print scale with the smallest absolute difference, and a tie keeps
                    // the earlier item. For example, 0.02 against items 0.01 and 0.025 gives
                    // differences of 0.01 and 0.005, so 0.025 is selected. Every item must be a
                    // ScaleComboBoxItem or the foreach cast throws.
                    foreach (ScaleComboBoxItem item in comboPrintScale.Items)
                    {
                        double delta = Math.Abs(selectedScaleFactor - item.ActualScaleFactor);
                        if (delta < deltaMin)
                        {
                            bestMatch = item;
                            deltaMin = delta;
                        }
                    }

                    comboPrintScale.SelectedItem = bestMatch;

                    // Will not create an unwanted event since the event that triggered
                    // the creation has ceased

                    if (_scaleAutoSelected)
                    {
                        // A scale that UpdatePageScaleCombo selected from the page's own settings
                        // is written straight back. This avoids creating a calibration tool for a
                        // value that did not come from the user.
                        MainFormData.TallPdfView.ScaleSettings(pageIndex).SetPageScale(selectedScaleFactor);
                    }
                    else
                        SetUserDefinedCalibration(selectedScaleFactor);
                }
            }
        }

        /// <summary>
        /// Acts on the first CalibrationToolUserDefined on the current page. A scale recalibrates
        /// that tool in the selected units, and null removes it. When a scale is given and no such
        /// tool exists, a new one is created for the current page, calibrated and added to the tool
        /// list.
        /// </summary>
        private void SetUserDefinedCalibration(double? scale)
        {
            bool found = false;
            if (MainFormData != null)
            {
                foreach (IMeasurementTool tool in MainFormData.Controller.Tools.Tools)
                {
                    if (tool is CalibrationToolUserDefined && 
                        tool.PageIndex == pagesViewer.CurrentPageIndex)
                    {
                        if (scale != null && found == false)
                        {
                            found = true;
                            CalibrationToolUserDefined ctool = tool as CalibrationToolUserDefined;
                            ctool.SetCalibration((double) scale, comboBoxUnits.SelectedItem as LengthUnits);
                        }
                        else
                        {
                            MainFormData.Controller.Tools.Tools.Remove(tool);
                        }
                        // The loop ends right after the first match, so the collection is not
                        // enumerated further once a tool has been removed from it.
                        break;
                    }
                }

                if (scale != null && found == false)
                {
                    CalibrationToolUserDefined ctool = MainFormData.Controller.CreateNewUserCalibrationTool(
                        MainFormData.TallPdfView.GetCurrentPageIndex()) as CalibrationToolUserDefined;
                    ctool.SetCalibration((double) scale, comboBoxUnits.SelectedItem as LengthUnits);
                    MainFormData.Controller.Tools.Tools.Add(ctool);
                }
            }
        }
        #endregion ScaleDefinition

        #region Ribbon Tools
        #region File

        private void buttonRibbonOpen_Click(object sender, EventArgs e)
        {
            OpenFile();
        }

        private void buttonRibbonSave_Click(object sender, EventArgs e)
        {
            SaveFile();
        }
        #endregion File

        #region Tools

        private void buttonSingleLineTool_Click(object sender, EventArgs e)
        {
            EnterToolMode(CustomMode.Line);
        }

        /// <summary>
        /// One-Shot Calibration Tool
        /// </summary>
        private void buttonCalibrationTool_Click(object sender, EventArgs e)
        {
            EnterToolMode(CustomMode.Calibration);
        }

        #endregion Tools

        #region ScalePrint
        /// <summary>
        /// Event handler for changing units
        /// </summary>
        private void comboBoxUnits_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Does nothing until a drawing is open, because the units are stored on the current
            // page's ScaleSettings.
            if (MainFormData == null)
                return;
            if (comboBoxUnits.SelectedItem != null)
            {
                LengthUnits units = comboBoxUnits.SelectedItem as LengthUnits;

                if (units != null)
                {
                    // The precision comes from the text of the precision combo's selected item, so
                    // that combo must hold an integer string selection. After this, DefaultUnits,
                    // the page's ScaleSettings and WallHeightInput all refer to the same units
                    // object.
                    units.Precision = int.Parse(comboBoxUnitPrecision.SelectedItem.ToString());
                    DefaultUnits = units;
                    int pageNo = MainFormData.TallPdfView.GetCurrentPageIndex();
                    MainFormData.TallPdfView.ScaleSettings(pageNo).LengthUnits = units;
                    WallHeightInput.LengthUnit = units;
                }
            }
        }

        // The decimals of the measurements shown: kept in the settings and given to the units in use.
        private void comboBoxUnitPrecision_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (comboBoxUnitPrecision.SelectedItem == null)
                return;
            // Saved immediately so the precision persists, then the units handler is rerun to push
            // the updated units into the current page's settings.
            Program.ConfigSettings.UnitPrecision = int.Parse(comboBoxUnitPrecision.SelectedItem.ToString());
            Program.SaveSettings();
            ((LengthUnits)comboBoxUnits.SelectedItem).Precision = Program.ConfigSettings.UnitPrecision;   // also at the start, with no drawing open
            comboBoxUnits_SelectedIndexChanged(sender, e);
            if (MainFormData != null)
            {
                // The summary and the viewer show measurements in these units, so both are
                // refreshed when a drawing is open.
                summaryView.ScaleSettingChanged();
                pagesViewer.Invalidate(true);
            }
        }

        /// <summary>
        /// Every change to a page's scale settings marks the drawing as modified before the UI is
        /// refreshed. The sender is expected to be the IScaleSettings that changed.
        /// </summary>
        void ScaleSettingsChanged(object sender, EventArgs e)
        {
            if (MainFormData != null)
                MainFormData.Controller.IsDirty = true;
            ScaleSettingsChanged(sender as IScaleSettings);
        }

        private void ScaleSettingsChanged(IScaleSettings scaleSettings)
        {
            // Only the current page is mirrored into the UI, and only after loading has completed.
            // Changes to other pages only set the dirty flag.
            if (MainFormData.LoadComplete && scaleSettings.PageNo == MainFormData.TallPdfView.GetCurrentPageIndex())
            {
                if (_operationMode != eOperationMode.MeasureOnly)
                    SetupWarningBox(scaleSettings);

                // Setting the combo and the slider fires their handlers, which write back through
                // SetPageScale and PdfAlpha. Bracketing them with IgnoreSetScale(true) and
                // IgnoreSetScale(false) stops those write-backs from looping into these settings.
                scaleSettings.IgnoreSetScale(true);
                UpdatePageScaleCombo(scaleSettings.PageScale);
                sliderPdfAlpha.Value = scaleSettings.PdfAlpha;
                scaleSettings.IgnoreSetScale(false);

                pagesViewer.Invalidate(true);
                summaryView.ScaleSettingChanged();
                UpdateRulers();
                // Selecting the page's units fires the units handler, which reapplies them to the
                // page and sets DefaultUnits.
                comboBoxUnits.SelectedItem = scaleSettings.LengthUnits;

                // Unset the default calibration flag for all tools...
                foreach (IMeasurementTool tool in MainFormData.Controller.Tools.Tools)
                {
                    // Every calibration tool on this page has its default flag cleared and then
                    // set again only if its own scale equals the page scale. Tools that share that
                    // scale can all end up flagged.
                    CalibrationTool calTool = tool as CalibrationTool;
                    if (calTool != null)
                    {
                        if (calTool.PageIndex == scaleSettings.PageNo)
                        {
                            // Experiment with re-setting the default calibration every time its changed...
                            calTool.DefaultCalibration = false;
                            if (calTool.GetPageScale() == scaleSettings.PageScale)
                            {
                                calTool.DefaultCalibration = true;
                            }
                        }
                    }
                }

                // Update print zoom value
                UpdatePrintTab();

                // Align the scale units with the page size in use
                UpdatePapersize();
            }
        }

        /// <summary>
        /// The box's look follows the calibration status. Confirmed shows green with a close
        /// button, no image, the calibration button disabled and calibration tools shown.
        /// Conflicting and Provisional hide the calibration tools. NotSet leaves their visibility
        /// as it was. With no settings, the "not set" text is loaded but the box stays hidden.
        /// </summary>
        private void SetupWarningBox(IScaleSettings scaleSettings)
        {
            warningBox.OptionsButtonVisible = false;
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MainForm));
            // The image is reloaded from resources on each call, because the Confirmed branch
            // clears it.
            warningBox.Image = (Image)resources.GetObject("warningBox.Image");

            buttonCalibrationTool.Enabled = true;
            if (scaleSettings != null)
            {
                switch (scaleSettings.GetCalibrationStatus())
                {
                    case CalibrationStatus.Confirmed:

                        warningBox.Text = "<b>Scale is confirmed!</b>";
                        warningBox.ColorScheme = eWarningBoxColorScheme.Green;
                        warningBox.CloseButtonVisible = true;
                        warningBox.Image = null;
                        buttonCalibrationTool.Enabled = false;
                        MainFormData.Controller.SetCalibrationToolVisibility(true);
                        break;
                    
                    case CalibrationStatus.NotSet:
                        warningBox.Text = "<b>Scale has not been set:</b> Either select a scale from the drop-down list or use the Calibration Tool to draw a known measurement line.";
                        warningBox.ColorScheme = eWarningBoxColorScheme.Red;
                        warningBox.CloseButtonVisible = false;
                        warningBox.Visible = true;
                        break;
                    
                    case CalibrationStatus.Conflicting:
                        warningBox.Text = "<b>Calibration measurements conflict:</b> Please check your measurements!";
                        warningBox.ColorScheme = eWarningBoxColorScheme.Red;
                        warningBox.CloseButtonVisible = false;

                        warningBox.OptionsButtonVisible = true;
                        warningBox.OptionsText = "Check...";
                        warningBox.Visible = true;

                        MainFormData.Controller.SetCalibrationToolVisibility(false);
                        break;
                    
                    case CalibrationStatus.Provisional:
                        warningBox.Text = "<b>Scale is provisional:</b> Please use the Calibration Tool to draw a known measurement line to confirm the scale.";
                        warningBox.ColorScheme = eWarningBoxColorScheme.Yellow;
                        warningBox.CloseButtonVisible = false;
                        warningBox.Visible = true;

                        MainFormData.Controller.SetCalibrationToolVisibility(false);
                        break;

                }
            }
            else
            {
                warningBox.Text = "<b>Scale has not been set:</b> Either select a scale from the drop-down list or use the Calibration Tool to draw a known measurement line.";
                warningBox.ColorScheme = eWarningBoxColorScheme.Red;
                warningBox.CloseButtonVisible = false;
                warningBox.Visible = false;
            }
        }

        /// <summary>
        /// Updates the print zoom value to be the same as the current page's scale
        /// </summary>
        private void UpdatePrintTab()
        {
            // Printing is allowed only when the current page has a page scale, and the panel's
            // Enabled is written only when it actually changes.
            bool enablePrint = false;

            if (MainFormData != null)
            {
                int pageIndex = MainFormData.TallPdfView.GetCurrentPageIndex();

                if (MainFormData.TallPdfView.ScaleSettings(pageIndex).PageScale.HasValue)
                    enablePrint = true;
            }

            if (this.ribbonPanelScalePrint.Enabled != enablePrint)
                this.ribbonPanelScalePrint.Enabled = enablePrint;
            this.buttonItemFilePrint.Enabled = enablePrint;
        }

        /// <summary>
        /// Updates the page scale combobox with the page scale of the 
        /// current page
        /// </summary>
        private void UpdatePageScaleCombo(double? pageScale)
        {
            // While this flag is true, comboBoxPageScale_SelectedIndexChanged treats the selection
            // as coming from code and writes it straight to the page settings. Each path below
            // resets the flag before it returns.
            _scaleAutoSelected = true;

            if (!pageScale.HasValue)
            {
                foreach (object o in comboBoxPageScale.Items)
                {
                    ScaleComboBoxItem item = (ScaleComboBoxItem)o;
                    if (Double.IsNaN(item.ActualScaleFactor))
                    {
                        comboBoxPageScale.SelectedItem = item;
                        _scaleAutoSelected = false;
                        return;
                    }
                }
            }
            else
            {
                // Items are matched on their formatted text, so two scales that format the same
                // count as equal. When the matching item is already selected no change event
                // fires, which is why SetPageScale is called directly.
                foreach (object o in comboBoxPageScale.Items)
                {
                    ScaleComboBoxItem item = (ScaleComboBoxItem)o;
                    if (ScaleComboBoxItem.FormatDoubleScale(pageScale.Value) == item.ActualScaleFactorFormated)
                    {
                        if (comboBoxPageScale.SelectedItem == item)
                        {
                            //Force an event if the current item is the same value to ensure print scale matches page scale
                            MainFormData.TallPdfView.ScaleSettings(MainFormData.TallPdfView.GetCurrentPageIndex()).SetPageScale(pageScale);
                        }
                        else
                        {
                            comboBoxPageScale.SelectedItem = item;
                        }
                        _scaleAutoSelected = false;
                        return;
                    }
                }
            }

            // A scale missing from the list is added as a new item and selected, so later updates
            // to the same value find it in the loop above.
            ScaleComboBoxItem newItem = new ScaleComboBoxItem();
            newItem.ActualScaleFactor = pageScale.Value;
            comboBoxPageScale.Items.Add(newItem);
            comboBoxPageScale.SelectedItem = newItem;

            _scaleAutoSelected = false;
        }

        /// <summary>
        /// Updates the units combobox with the current page's units
        /// </summary>
        private void updatePageScaleUnits(LengthUnits units)
        {
            comboBoxUnits.SelectedItem = units;
        }
        #endregion ScalePrint

        #region AreaTool
        private void buttonAreaTool_Click(object sender, EventArgs e)
        {
            EnterToolMode(CustomMode.Area);
        }
#endregion AreaTool

#region AnnotationTool
        private void buttonAnnotationTool_Click(object sender, EventArgs e)
        {
            EnterToolMode(CustomMode.Annotation);
        }
#endregion AnnotationTool

#endregion Ribbon Tools

        #region Options
        /// <summary>
        /// The opacity is saved to the settings and the label is updated even when no drawing is
        /// open. With a drawing, the value is also stored on the current page's scale settings and
        /// the viewer is redrawn. A page index of -1 means there is no current page.
        /// </summary>
        private void sliderPdfAlpha_ValueChanged(object sender, EventArgs e)
        {
            SliderItem slider = sender as SliderItem;
            if (slider != null)
            {
                Program.ConfigSettings.pdfOpacity = sliderPdfAlpha.Value;
                Program.SaveSettings();
                sliderPdfAlpha.Text = "Drawing Opacity: " + sliderPdfAlpha.Value;

                if (MainFormData == null)
                    return;

                int pageIndex = MainFormData.TallPdfView.GetCurrentPageIndex();

                if (pageIndex != -1)
                {
                    MainFormData.TallPdfView.ScaleSettings(pageIndex).PdfAlpha = slider.Value;

                    pagesViewer.Invalidate(true);
                }
            }
        }

        #endregion Options

        #region Edit Menu
        private void buttonUndo_Click(object sender, EventArgs e)
        {
            UndoRedoAction(true);
        }

        private void buttonRedo_Click(object sender, EventArgs e)
        {
            UndoRedoAction(false);
        }

        /// <summary>
        /// Before undoing or redoing, the code looks at the action that will be affected:
        /// Actions[CurrentIndex - 1] for undo and Actions[CurrentIndex] for redo, so an undo at
        /// index 5 looks at Actions[4]. Adding, counting or moving points on the active tool keeps
        /// it active so drawing can go on, and any other action clears it.
        /// </summary>
        private void UndoRedoAction(bool Undo)
        {
            if (MainFormData != null) 
            {
                if (MainFormData.TallPdfView.ActionRecorder.Actions.Count > 0)
                {
                    int index = MainFormData.TallPdfView.ActionRecorder.CurrentIndex;
                    
                    if (Undo)
                        index--;

                    IAction action = 
                        MainFormData.TallPdfView.ActionRecorder.Actions[index];

                    // If the end of the stack is reached, make the
                    // last valid tag the active one to continue with
                    // figure drawing

                    if (action is AddPointAction)
                    {
                        AddPointAction apa = action as AddPointAction;

                        // FindMeasurementTool maps the point's path back to its tool. If that tool
                        // differs from the active one, the active tool is cleared.
                        IMeasurementTool tool =
                            MainFormData.Controller.Tools.FindMeasurementTool(apa.Path);
                        if (tool != MainFormData.Controller.ActiveTool)
                            MainFormData.Controller.ActiveTool = null;
                    }

                    else if (action is AddCountAction)
                    {
                        AddCountAction apa = action as AddCountAction;
                        
                        IMeasurementTool tool =
                            MainFormData.Controller.Tools.FindMeasurementTool(apa.Count);
                        if (tool != MainFormData.Controller.ActiveTool)
                            MainFormData.Controller.ActiveTool = null;
                    }

                    else if (action is MovePointAction)
                    {
                        MovePointAction apa = action as MovePointAction;

                        IMeasurementTool tool =
                            MainFormData.Controller.Tools.FindMeasurementTool(apa.Path);
                        if (tool != MainFormData.Controller.ActiveTool)
                            MainFormData.Controller.ActiveTool = null;
                    }

                    else
                        MainFormData.Controller.ActiveTool = null;
                }

                // Undo and Redo run even when the recorder is empty, and the viewer is redrawn
                // afterwards so the change shows.
                if (Undo)
                    MainFormData.TallPdfView.ActionRecorder.Undo();
                else
                    MainFormData.TallPdfView.ActionRecorder.Redo();

                pagesViewer.Invalidate(true);

            }
        }
        #endregion Edit Menu

        #region File Menu Events
        private void MainForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            try
            {
                // The layout is saved before the confirm prompt, so it is saved even if the close
                // is then cancelled.
                SaveLayout();
                // An autosave is made only when Windows is shutting down and the form is not in
                // measure-only mode. Any other close relies on CloseWithConfirmPrompt.
                if (e.CloseReason == CloseReason.WindowsShutDown &&
                    _operationMode != eOperationMode.MeasureOnly)
                {
                    AutoSave();
                }

                // A false result from the prompt cancels the close.
                if (!CloseWithConfirmPrompt())
                {
                    e.Cancel = true;
                }
            }
            catch (Exception exc)
            {
                new ExceptionHandler(exc, "An error has occurred during shutdown", this);
            }
        }

        private void AutoSave()
        {
            if (MainFormData == null)
                return;

            // The status text is shown during the save and cleared afterwards. A failed autosave
            // is written only to the trace, so it never interrupts the user.
            statusPanel.Text = "Autosaving...";
            try
            {
                MainFormData.Autosaver.DoAutoSave();
            }
            catch (Exception exc)
            {
                Trace.WriteLine("Failed to autosave : " + exc);
            }
            statusPanel.Text = "";
        }

        private void timerAutoSave_Tick(object sender, EventArgs e)
        {
            try
            {
                // The timer autosaves only while a document is loaded.
                if (document.HasDocument)
                    AutoSave();
            }
            catch (Exception exc)
            {
                new ExceptionHandler(exc, "An error has occurred during shutdown", this);
            }
        }
        #endregion File Menu Events

        #endregion
    }
}
