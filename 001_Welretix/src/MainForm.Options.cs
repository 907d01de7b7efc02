/*
 * Keeps the ribbon's view, colour, font, unit and height controls in step with the saved user
 * settings and the open measurement project. Most handlers follow one path: copy a control's value
 * into Program.ConfigSettings, call Program.SaveSettings, push the value into the controller or
 * its tools when MainFormData is set, then repaint the PDF view. Two SetToolVisibility overloads
 * both write each tool's Hidden flag, one by tool kind and one by category, and whichever runs
 * last decides it. The line width and height dialogs are placed at a screen point taken from
 * GetWindowRect and moved there with SetWindowPos before ShowDialog.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.IO.IsolatedStorage;
using System.Runtime.InteropServices;
using System.Security.Policy;
using System.Resources;


using DevComponents.DotNetBar;
using Welretix.UI;
using Welretix.Dialogs;
using Welretix.ElementData;
using Welretix.ElementData.Interfaces;
using Microsoft.Win32;


using TallComponents.PDF.Controls.WinForms;
using TallComponents.PDF.Layout;
using TallComponents.PDF;
using TallComponents.PDF.Controls.WinForms.Events;

namespace Welretix
{
    partial class MainForm : Office2007RibbonForm
    {
        /// <summary>
        /// Text form of the open project, built by DataSerializer from the controller, the PDF view
        /// and the application version. Returns an empty string when no project or controller is
        /// loaded. On any exception it returns "Failed to serialise our Data " followed by the
        /// exception message instead of throwing, so a caller always gets a string.
        /// </summary>
        public string SerializedData
        {
            get
            {
                string serialisedData = string.Empty;
                try
                {
                    if (MainFormData != null && MainFormData.Controller != null)
                    {
                        DataSerializer dataSerializer = new DataSerializer(MainFormData.Controller,
                            MainFormData.TallPdfView, Application.ProductVersion.ToString());
                        serialisedData = dataSerializer.Serialize();
                    }
                    return serialisedData;
                }
                catch (Exception exc)
                {
                    return "Failed to serialise our Data " + exc.Message;
                }
            }
        }

        /// <summary>
        /// Runs when the tools bar builds its overflow menu. Like the Layout handler below, it
        /// re-places the colour swatches so they track the tool buttons whenever the ribbon
        /// rearranges them.
        /// </summary>
        private void ribbonBarTools_OverflowButtonSetup(object sender, OverflowButtonEventArgs e)
        {
            setColourPickers();
        }

        private void ribbonBarTools_Layout(object sender, LayoutEventArgs e)
        {
            setColourPickers();
        }

        /// <summary>
        /// Places the colour swatch for each of the five tool buttons on its button. When the bar
        /// has collapsed into its overflow button, or the form is in OpenFile mode, all swatches
        /// are hidden. Otherwise each swatch is a 9-pixel strip shaped by its button's image
        /// position. Under a top image it is a horizontal strip at y = top. For any other image
        /// position it is a vertical strip at the button's left edge.
        /// </summary>
        private void setColourPickers()
        {
            // gap insets horizontal strips from both sides, and gap2 insets vertical strips from
            // top and bottom. top is the fixed y of every horizontal strip.
            int gap = 3;
            int gap2 = 2;
            int top = 67;

            if (ribbonBarTools.OverflowState || _operationMode == eOperationMode.OpenFile)
            {
                colorCombControlAreaColour.Visible = false;
                colorCombControlPathColour.Visible = false;
                colorCombControlLineColour.Visible = false;
                colorCombControlCount.Visible = false;
                colorCombControlAnnotation.Visible = false;
            }
            else
            {
                // Only the area, path and line swatches are made visible here. The count and
                // annotation swatches are sized and placed below but keep whatever Visible value
                // they already had.
                colorCombControlAreaColour.Visible = true;
                colorCombControlPathColour.Visible = true;
                colorCombControlLineColour.Visible = true;

                if (buttonAreaTool.ImagePosition == eImagePosition.Top)
                {
                    colorCombControlAreaColour.Height = 9;
                    // Example: a button 52 pixels wide gives a strip 52 - 2*3 = 46 pixels wide,
                    // starting 3 pixels in from the button's display rectangle.
                    colorCombControlAreaColour.Width = buttonAreaTool.Size.Width - 2 * gap;
                    colorCombControlAreaColour.Location = new Point(buttonAreaTool.DisplayRectangle.Location.X + gap, top);
                }
                else
                {
                    colorCombControlAreaColour.Width = 9;
                    // Example: a button 66 pixels high gives a strip 66 - 2*2 = 62 pixels high,
                    // starting 2 pixels below the top and 5 pixels left of the button's display
                    // rectangle.
                    colorCombControlAreaColour.Height = buttonAreaTool.Size.Height - 2 * gap2;
                    colorCombControlAreaColour.Location = new Point(buttonAreaTool.DisplayRectangle.Location.X - 5, buttonAreaTool.DisplayRectangle.Location.Y + gap2);
                }

                if (buttonPathTool.ImagePosition == eImagePosition.Top)
                {
                    colorCombControlPathColour.Height = 9;
                    colorCombControlPathColour.Width = buttonPathTool.Size.Width - 2 * gap;
                    colorCombControlPathColour.Location = new Point(buttonPathTool.DisplayRectangle.Location.X + gap, top);
                }
                else
                {
                    colorCombControlPathColour.Width = 9;
                    colorCombControlPathColour.Height = buttonPathTool.Size.Height - 2 * gap2;
                    colorCombControlPathColour.Location = new Point(buttonPathTool.DisplayRectangle.Location.X - 5, buttonPathTool.DisplayRectangle.Location.Y + gap2);
                }

                if (buttonSingleLineTool.ImagePosition == eImagePosition.Top)
                {
                    colorCombControlLineColour.Height = 9;
                    colorCombControlLineColour.Width = buttonSingleLineTool.Size.Width - 2 * gap;
                    colorCombControlLineColour.Location = new Point(buttonSingleLineTool.DisplayRectangle.Location.X + gap, top);
                }
                else
                {
                    colorCombControlLineColour.Width = 9;
                    colorCombControlLineColour.Height = buttonSingleLineTool.Size.Height - 2 * gap2;
                    colorCombControlLineColour.Location = new Point(buttonSingleLineTool.DisplayRectangle.Location.X - 5, buttonSingleLineTool.DisplayRectangle.Location.Y + gap2);
                }

                if (buttonItemCount.ImagePosition == eImagePosition.Top)
                {
                    colorCombControlCount.Height = 9;
                    colorCombControlCount.Width = buttonItemCount.Size.Width - 2 * gap;
                    colorCombControlCount.Location = new Point(buttonItemCount.DisplayRectangle.Location.X + gap, top);
                }
                else
                {
                    colorCombControlCount.Width = 9;
                    colorCombControlCount.Height = buttonItemCount.Size.Height - 2 * gap2;
                    colorCombControlCount.Location = new Point(buttonItemCount.DisplayRectangle.Location.X - 5, buttonItemCount.DisplayRectangle.Location.Y + gap2);
                }

                if (buttonAnnotationTool.ImagePosition == eImagePosition.Top)
                {
                    colorCombControlAnnotation.Height = 9;
                    colorCombControlAnnotation.Width = buttonAnnotationTool.Size.Width - 2 * gap;
                    colorCombControlAnnotation.Location = new Point(buttonAnnotationTool.DisplayRectangle.Location.X + gap, top);
                }
                else
                {
                    colorCombControlAnnotation.Width = 9;
                    colorCombControlAnnotation.Height = buttonAnnotationTool.Size.Height - 2 * gap2;
                    colorCombControlAnnotation.Location = new Point(buttonAnnotationTool.DisplayRectangle.Location.X - 5, buttonAnnotationTool.DisplayRectangle.Location.Y + gap2);
                }
            }
        }

        /// <summary>
        /// Re-applies the per-kind show settings after one check box changes. A tool is hidden
        /// unless both the master showMeasurmentLines flag and its kind's flag are set; e.g. master
        /// on and ShowAreas off gives Hidden = !(true &amp; false) = true. Only the kind named by
        /// actionChanged is touched, or every kind for ShowToolAction.All. Calibration tools are
        /// the exception: they follow the master flag on every call. Tools of any other type are
        /// left alone, and the list is walked from the last index down.
        /// </summary>
        private void SetToolVisibility(ShowToolAction actionChanged)
        {
            // The guard makes the method do nothing when no project, controller or tool list is
            // loaded, or when the list is empty.
            if (MainFormData != null && MainFormData.Controller != null && MainFormData.Controller.Tools != null && MainFormData.Controller.Tools.Tools.Count > 0)
            {
                IMeasurementTool imeasurementTool;
                for (int i = MainFormData.Controller.Tools.Tools.Count - 1; i > -1; i--)
                {
                    imeasurementTool = MainFormData.Controller.Tools.Tools[i];

                    if (imeasurementTool is AreaTool)
                    {
                        if (actionChanged == ShowToolAction.All || actionChanged == ShowToolAction.Areas)
                            imeasurementTool.Hidden = !(Program.ConfigSettings.showMeasurmentLines & Program.ConfigSettings.ShowAreas);
                    }
                    else if (imeasurementTool is AnnotationTool)
                    {
                        if (actionChanged == ShowToolAction.All || actionChanged == ShowToolAction.Annotations)
                            imeasurementTool.Hidden = !(Program.ConfigSettings.showMeasurmentLines & Program.ConfigSettings.ShowAnnotations);
                    }
                    else if (imeasurementTool is CalibrationTool)
                    {
                        imeasurementTool.Hidden = !Program.ConfigSettings.showMeasurmentLines;  // calibration lines are not user editable
                    }
                    else if (imeasurementTool is SingleLineTool)
                    {
                        if (actionChanged == ShowToolAction.All || actionChanged == ShowToolAction.Lines)
                            imeasurementTool.Hidden = !(Program.ConfigSettings.showMeasurmentLines & Program.ConfigSettings.ShowLines);
                    }
                    else if (imeasurementTool is PathTool)
                    {
                        if (actionChanged == ShowToolAction.All || actionChanged == ShowToolAction.Paths)
                            imeasurementTool.Hidden = !(Program.ConfigSettings.showMeasurmentLines & Program.ConfigSettings.ShowPaths);
                    }
                    else if (imeasurementTool is CountTool)
                    {
                        if (actionChanged == ShowToolAction.All || actionChanged == ShowToolAction.Counts)
                            imeasurementTool.Hidden = !(Program.ConfigSettings.showMeasurmentLines & Program.ConfigSettings.ShowCounts);
                    }

                }
            }
        }

        /// <summary>
        /// Shows or hides every tool whose measurement belongs to the category just checked or
        /// unchecked, setting Hidden straight from the check state. This overrides per-kind
        /// visibility set by the other overload, and a later per-kind update overrides it in turn.
        /// </summary>
        private void SetToolVisibility(Category categoryChanged)
        {
            if (MainFormData != null && MainFormData.Controller != null && MainFormData.Controller.Tools != null && MainFormData.Controller.Tools.Tools.Count > 0)
            {
                // The UNASIGNED_CATEGORY entry is matched against measurements whose Category is
                // the empty string. Any other entry is matched by its Description.
                string catName = string.Empty;
                if (categoryChanged.Description != UNASIGNED_CATEGORY)
                    catName = categoryChanged.Description;

                foreach (IMeasurementTool imeasurementTool in MainFormData.Controller.Tools.Tools)
                {
                    // String == is ordinal and case-sensitive, so a category named "Walls" does
                    // not match a measurement tagged "walls".
                    if (imeasurementTool.IMeasurement.Category == catName)
                    {
                        imeasurementTool.Hidden = !categoryChanged.Selected;
                    }
                }
            }
        }

        /// <summary>
        /// Opens the line width dialog at the line weight container's screen position. On OK the
        /// new width goes to the ribbon control, the saved settings and the controller, in that
        /// order.
        /// </summary>
        private void LineWeightInput_Click(object sender, EventArgs e)
        {
            Rectangle r;
            // The current width is read back from the control by formatting MeasurementHeight and
            // parsing the text as an int.
            int linewidth = int.Parse(LineWeightInput.MeasurementHeight.ToString());
            Control c = this.itemContainerLineWt.ContainerControl as Control;  // BaseItem.Control == null
            if (c != null)
            {
                // GetWindowRect gives the container's rectangle in screen coordinates, which is
                // what SetWindowPos needs to put the dialog's top-left corner there.
                if (GetWindowRect(new HandleRef(c, c.Handle), out r))
                {
                    if (SetLineWidth(r.Location, ref linewidth))
                    {
                        LineWeightInput.MeasurementHeight = linewidth;
                        Program.ConfigSettings.LineWidth = linewidth;
                        Program.SaveSettings();
                        if (MainFormData != null && MainFormData.Controller != null)
                            MainFormData.Controller.LineWidth = linewidth;
                    }
                }
            }
            // Focus goes back to the page viewer whether the dialog was accepted, cancelled or
            // never shown, so keyboard input returns to the drawing.
            pagesViewer.Focus();
        }

        /// <summary>
        /// Shows LineWidthForm preset with lineWidth and returns true only when the user presses
        /// OK, in which case lineWidth takes the form's value. On cancel lineWidth is left
        /// unchanged.
        /// </summary>
        private bool SetLineWidth(System.Drawing.Point pos, ref int lineWidth)
        {
            bool bRet = false;
            LineWidthForm f = new LineWidthForm();
            f.LineWidth = lineWidth;
            // Forms shorter than 150 pixels are raised to 150 before showing. SWP_NOSIZE keeps
            // that size, so the width and height passed to SetWindowPos have no effect.
            if (f.Height < 150)
                f.Height = 150;

            SetWindowPos(f.Handle, 0, pos.X, pos.Y, f.Width, f.Height, 0x0045);  // SWP_NOSIZE | SWP_NOZORDER | SWP_SHOWWINDOW
            if (f.ShowDialog(this) == DialogResult.OK)
            {
                bRet = true;
                lineWidth = f.LineWidth;
            }
            return bRet;
        }

        /// <summary>
        /// Fills the category check list with the given categories sorted by Description, preceded
        /// by a new UNASIGNED_CATEGORY entry, and keeps the same sequence in _sortedCategoryList.
        /// The item check handler relies on this: a list box index and the same _sortedCategoryList
        /// index name the same category. With no project loaded the list stays empty and
        /// _sortedCategoryList becomes an empty list.
        /// </summary>
        private void DisplayCategories(List<Category> categories)
        {
            // A copy is sorted so the caller's list keeps its order. The Category objects
            // themselves are shared, so setting Selected below also changes the caller's
            // categories.
            List<Category> sortedCategories = new List<Category>();
            ucCategoryList1.SuspendLayout();
            ucCategoryList1.ClearList();
            ucCategoryList1.DisplayMember = "Description";
            if (MainFormData != null)
            {
                foreach (Category category in categories)
                {
                    sortedCategories.Add(category);
                }

                // String.CompareTo uses the current culture's comparison, so the order follows
                // culture rules rather than raw character codes.
                sortedCategories.Sort((Category x, Category y) => x.Description.CompareTo(y.Description));
                // Inserted after the sort so the unassigned entry is always first, whatever its
                // description.
                sortedCategories.Insert(0, new Category(UNASIGNED_CATEGORY, true));

                foreach (Category category in sortedCategories)
                {
                    category.Selected = true;        // force selected and visible as loading project sets the filterded value and sets tool visibility accordingly 
                    ucCategoryList1.Items.Add(category, category.Selected);
                }
            }
            _sortedCategoryList = sortedCategories;
            ucCategoryList1.ResumeLayout();
        }

        private void ResetCategories()
        {
            if (_masterCategoryList != null)
                _masterCategoryList.Clear();

            ucCategoryList1.ClearList();
            summaryView.LoadCategories(new List<Category>());
        }

        /// <summary>
        /// Maps the checked row to its category by index into _sortedCategoryList and stores the
        /// new check state as Selected. It then shows or hides that category's tools and repaints
        /// the PDF view. Any exception from these steps is discarded, and the check box still takes
        /// its new state.
        /// </summary>
        private void ucCategoryList1_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            try
            {
                Category cat = _sortedCategoryList[e.Index];
                cat.Selected = e.NewValue == CheckState.Checked;
                SetToolVisibility(cat);
                ((IPDFView)MainFormData.TallPdfView).Invalidate();
            }
            catch
            {
                // tallcomponents lib 
            }
        }

        /// <summary>
        /// Reopens the active tool for text editing. This happens only when at least one tool is
        /// active and the active tool reports it can be reopened.
        /// </summary>
        private void EditToolText(object sender, EventArgs e)
        {
            if ((MainFormData.Controller.ActiveTools.Count > 0) && (MainFormData.Controller.ActiveTool.CanBeReOpened))
            {
                _contextMenu.Capture = false;   // the editor is another program: let it have the mouse
                MainFormData.Controller.ReEditTool(false,-1);
            }
        }

        /// <summary>
        /// Shows HeightForm at pos in the wall height input's length unit and returns true on OK,
        /// replacing height with the form's value. A height of exactly 0 is passed to the form as
        /// an empty default string rather than as "0".
        /// </summary>
        private bool SetMeasurementHeight(System.Drawing.Point pos, ref double height)
        {
            string defHeight = string.Empty;
            bool bRet = false;
            if (height != 0)
                defHeight = height.ToString();

            HeightForm f = new HeightForm(WallHeightInput.LengthUnit, defHeight);
            SetWindowPos(f.Handle, 0, pos.X, pos.Y, f.Width, f.Height, 0x0045);  // SWP_NOSIZE | SWP_NOZORDER | SWP_SHOWWINDOW
            if (f.ShowDialog(this) == DialogResult.OK)
            {
                bRet = true;
                height = f.MeasurementHeight;
            }
            return bRet;
        }

        /// <summary>
        /// Same flow as LineWeightInput_Click, but for the default wall height. The dialog opens at
        /// the input's screen position, and on OK the value is written to the input, the saved
        /// settings and the controller's Height.
        /// </summary>
        private void WallHeightInput_Click(object sender, EventArgs e)
        {
            Rectangle r;
            double height = WallHeightInput.MeasurementHeight;
            Control c = WallHeightInput;  // BaseItem.Control == null
            if (c != null)
            {
                if (GetWindowRect(new HandleRef(c, c.Handle), out r))
                {
                    if (SetMeasurementHeight(r.Location, ref height))
                    {
                        WallHeightInput.MeasurementHeight = height;
                        Program.ConfigSettings.Height = WallHeightInput.MeasurementHeight;
                        Program.SaveSettings();
                        if (MainFormData != null)
                            MainFormData.Controller.Height = WallHeightInput.MeasurementHeight;
                    }
                }
            }
            pagesViewer.Focus();
        }

        /// <summary>
        /// Sets the height of the selected measurement from the context menu, opening the dialog
        /// where the mouse last was. m_lastMouseEventArgs holds viewer-relative coordinates, and
        /// adding the viewer's screen Left and Top turns them into screen coordinates. For example,
        /// a click at (120, 40) in a viewer whose screen rectangle starts at (300, 200) places the
        /// dialog at (420, 240).
        /// </summary>
        private void OnSetMeasurementHeight(object sender, EventArgs e)
        {
            if (MainFormData != null)
            {
                Rectangle r;
                double currentMeasurementHeight = 0.0d;
                if (GetWindowRect(new HandleRef(pagesViewer, pagesViewer.Handle), out r))
                {

                    System.Drawing.Point pos = new System.Drawing.Point(m_lastMouseEventArgs.X + r.Left, m_lastMouseEventArgs.Y + r.Y);
                    // The current height is prefilled only when exactly one tool is active. With
                    // none or several active, the dialog starts from 0, which SetMeasurementHeight
                    // passes as an empty default.
                    if (MainFormData != null && MainFormData.Controller.ActiveTools.Count == 1)
                        currentMeasurementHeight = MainFormData.Controller.ActiveTool.IMeasurement.Height;

                    if (SetMeasurementHeight(pos, ref currentMeasurementHeight))
                    {
                        if (MainFormData != null)
                            MainFormData.Controller.SetHeight(currentMeasurementHeight);
                    }
                }
            }
        }

        /// <summary>
        /// Asks for a description and, on OK, creates a dimension summary tool on the page
        /// currently shown and labels it. The addition is then recorded with the view's action
        /// recorder. Cancelling creates nothing.
        /// </summary>
        private void OnCreateSummary(object sender, EventArgs e)
        {
            if (MainFormData != null)
            {
                DimensionSummaryForm f = new DimensionSummaryForm();
                if (f.ShowDialog(this) == DialogResult.OK)
                {
                    MeasurementSummaryTool st = MainFormData.Controller.CreateNewDimensionSummaryTool(MainFormData.Controller.PDFView.GetCurrentPageIndex()) as MeasurementSummaryTool;   //ref to active tool could be disposed
                    st.Measurement.ItemText = f.Description;
                    MainFormData.Controller.PDFView.ActionRecorder.Add(new AddToolAction(MainFormData.Controller, st), true);
                }
            }
        }

        /// <summary>
        /// Master switch for drawn measurement lines. It re-evaluates every tool kind, because each
        /// kind's visibility is combined with this flag.
        /// </summary>
        private void chkShowAll_CheckedChanged(object sender, CheckBoxChangeEventArgs e)
        {
            Program.ConfigSettings.showMeasurmentLines = chkShowAll.Checked;
            Program.SaveSettings();
            SetToolVisibility(ShowToolAction.All);
            if (MainFormData != null)
                ((IPDFView)MainFormData.TallPdfView).Invalidate();
        }

        /// <summary>
        /// Stores the flag, repaints, and tells the print tool whether to draw measurement text. No
        /// tool's Hidden flag changes.
        /// </summary>
        private void chkShowMeasurements_CheckedChanged(object sender, CheckBoxChangeEventArgs e)
        {
            Program.ConfigSettings.ShowMeasurments = chkShowMeasurements.Checked;
            Program.SaveSettings();
            if (MainFormData != null)
            {
                ((IPDFView)MainFormData.TallPdfView).Invalidate();
                MainFormData.PrintTool.DisplayText = chkShowMeasurements.Checked;
            }
        }

        /// <summary>
        /// Each per-kind show handler from here through chkShowPaths does the same four steps. It
        /// stores its flag, saves, re-applies visibility to that kind only (plus calibration
        /// tools), and repaints.
        /// </summary>
        private void chkShowCounts_CheckedChanged(object sender, CheckBoxChangeEventArgs e)
        {
            Program.ConfigSettings.ShowCounts = chkShowCounts.Checked;
            Program.SaveSettings();
            SetToolVisibility(ShowToolAction.Counts);
            if (MainFormData != null)
                ((IPDFView)MainFormData.TallPdfView).Invalidate();
        }

        private void chkShowLines_CheckedChanged(object sender, CheckBoxChangeEventArgs e)
        {
            Program.ConfigSettings.ShowLines = chkShowLines.Checked;
            Program.SaveSettings();
            SetToolVisibility(ShowToolAction.Lines);
            if (MainFormData != null)
                ((IPDFView)MainFormData.TallPdfView).Invalidate();
        }

        private void chkShowArea_CheckedChanged(object sender, CheckBoxChangeEventArgs e)
        {
            Program.ConfigSettings.ShowAreas = chkShowArea.Checked;
            Program.SaveSettings();
            SetToolVisibility(ShowToolAction.Areas);
            if (MainFormData != null)
                ((IPDFView)MainFormData.TallPdfView).Invalidate();
        }


        private void chkShowAnnotations_CheckedChanged(object sender, CheckBoxChangeEventArgs e)
        {
            Program.ConfigSettings.ShowAnnotations = chkShowAnnotations.Checked;
            Program.SaveSettings();
            SetToolVisibility(ShowToolAction.Annotations);
            if (MainFormData != null)
                ((IPDFView)MainFormData.TallPdfView).Invalidate();
        }
        private void chkShowPaths_CheckedChanged(object sender, CheckBoxChangeEventArgs e)
        {
            Program.ConfigSettings.ShowPaths = chkShowPaths.Checked;
            Program.SaveSettings();
            SetToolVisibility(ShowToolAction.Paths);
            if (MainFormData != null)
                ((IPDFView)MainFormData.TallPdfView).Invalidate();
        }

        /// <summary>
        /// The measurement text toggles for areas, counts, lines and paths only store their flag
        /// and repaint. Tool visibility is untouched.
        /// </summary>
        private void chkShowAreaMeasurements_CheckedChanged(object sender, CheckBoxChangeEventArgs e)
        {
            Program.ConfigSettings.ShowAreaMeasurements = chkShowAreaMeasurements.Checked;
            Program.SaveSettings();
            if (MainFormData != null)
                ((IPDFView)MainFormData.TallPdfView).Invalidate();
        }

        private void chkShowCountMeasurement_CheckedChanged(object sender, CheckBoxChangeEventArgs e)
        {
            Program.ConfigSettings.ShowCountMeasurements = chkShowCountMeasurement.Checked;
            Program.SaveSettings();
            if (MainFormData != null)
                ((IPDFView)MainFormData.TallPdfView).Invalidate();
        }

        private void chkShowLineMeasurements_CheckedChanged(object sender, CheckBoxChangeEventArgs e)
        {
            Program.ConfigSettings.ShowLineMeasurements = chkShowLineMeasurements.Checked;
            Program.SaveSettings();
            if (MainFormData != null)
                ((IPDFView)MainFormData.TallPdfView).Invalidate();
        }

        private void chkShowPathMeasurements_CheckedChanged(object sender, CheckBoxChangeEventArgs e)
        {
            Program.ConfigSettings.ShowPathMeasurements = chkShowPathMeasurements.Checked;
            Program.SaveSettings();
            if (MainFormData != null)
                ((IPDFView)MainFormData.TallPdfView).Invalidate();
        }

        // Heights go with the measurements when they are exported.
        private void chkShowHeight_CheckedChanged(object sender, CheckBoxChangeEventArgs e)
        {
            Program.ConfigSettings.ShowHeight = chkShowHeight.Checked;
            Program.SaveSettings();
        }

        private void chkAutoScroll_CheckedChanged(object sender, CheckBoxChangeEventArgs e)
        {
            Program.ConfigSettings.AutoScroll = chkAutoScroll.Checked;
            Program.SaveSettings();
            if (MainFormData != null)
                ((IPDFView)MainFormData.TallPdfView).Invalidate();
        }

        /// <summary>
        /// The summary and calibration toggles update the summary view instead of the PDF view, so
        /// no repaint is requested.
        /// </summary>
        private void chkShowSummary_CheckedChanged(object sender, CheckBoxChangeEventArgs e)
        {
            Program.ConfigSettings.ShowMeasurementSummary = chkShowSummary.Checked;
            Program.SaveSettings();
            summaryView.DisplaySummary = chkShowSummary.Checked;
        }

        private void chkShowCalibrations_CheckedChanged(object sender, CheckBoxChangeEventArgs e)
        {
            Program.ConfigSettings.ShowCalibrations = chkShowCalibrations.Checked;
            Program.SaveSettings();
            summaryView.DisplayCalibrations = chkShowCalibrations.Checked;
        }

        /// <summary>
        /// The rulers are shown or hidden before the settings are saved, then the view is
        /// repainted.
        /// </summary>
        private void chkShowRulers_CheckedChanged(object sender, CheckBoxChangeEventArgs e)
        {
            Program.ConfigSettings.ShowRulers = chkShowRulers.Checked;
            topRulerControl.Visible = Program.ConfigSettings.ShowRulers;
            leftRulerControl.Visible = Program.ConfigSettings.ShowRulers;
            Program.SaveSettings();
            if (MainFormData != null)
                ((IPDFView)MainFormData.TallPdfView).Invalidate();
        }

        private void chkShowGrid_CheckedChanged(object sender, CheckBoxChangeEventArgs e)
        {
            Program.ConfigSettings.ShowGrid = chkShowGrid.Checked;
            Program.SaveSettings();
            if (MainFormData != null)
                ((IPDFView)MainFormData.TallPdfView).Invalidate();
        }

        /// <summary>
        /// The saved value is read from barPages.Visible after ShowPages, so the setting records
        /// the bar's actual state rather than the check box. The dimensions handler below does the
        /// same with barSummary.
        /// </summary>
        private void chkShowPages_Click(object sender, EventArgs e)
        {
            ShowPages(chkShowPages.Checked);
            Program.ConfigSettings.ShowPages = barPages.Visible;
            Program.SaveSettings();
        }

        private void chkShowDimensions_Click(object sender, EventArgs e)
        {
            ShowSummary(chkShowDimensions.Checked);
            Program.ConfigSettings.showSummary = barSummary.Visible;
            Program.SaveSettings();
        }

        /// <summary>
        /// Showing categories also shows their ribbon bar. If the help bar sits to the bar's left,
        /// the two bars swap locations so the category bar comes first; hiding needs no swap. Panel
        /// layout is suspended while both locations change.
        /// </summary>
        private void chkShowCategory_CheckedChanged(object sender, CheckBoxChangeEventArgs e)
        {
            Program.ConfigSettings.ShowCategories = chkShowCategory.Checked;
            Program.SaveSettings();
            summaryView.DisplayCategories = chkShowCategory.Checked;
            ribbonBarShowCategory.Visible = chkShowCategory.Checked;
            if (chkShowCategory.Checked)
            {
                ribbonPanel2.SuspendLayout();
                Point swap;
                if (ribbonBarHelp.Location.X < ribbonBarShowCategory.Location.X)
                {
                    swap = ribbonBarShowCategory.Location;
                    ribbonBarShowCategory.Location = ribbonBarHelp.Location;
                    ribbonBarHelp.Location = swap;
                }
                ribbonPanel2.ResumeLayout();
            }
        }

        private void OnDalvolioCanExport(bool handled)
        {
            buttonItemDalvolio.Enabled = handled;
        }

        /// <summary>
        /// Saves the opacity and updates the slider caption, e.g. value 40 shows "Area Opacity:
        /// 40". It then applies the value to every area tool in the project, not only selected
        /// ones. Invalidate(true) repaints the viewer's child controls as well.
        /// </summary>
        private void sliderItemArea_ValueChanged(object sender, EventArgs e)
        {
            Program.ConfigSettings.AreaOpacity = sliderItemArea.Value;
            Program.SaveSettings();

            sliderItemArea.Text = "Area Opacity: " + sliderItemArea.Value.ToString();

            if (MainFormData != null)
            {
                foreach (IMeasurementTool imeasurementTool in MainFormData.Controller.Tools.Tools)
                {
                    if (imeasurementTool is AreaTool)
                    {
                        AreaTool at = imeasurementTool as AreaTool;
                        at.BackgroundOpacity = sliderItemArea.Value;
                    }
                }
                pagesViewer.Invalidate(true);
            }
        }

        /// <summary>
        /// Picks the default label font colour. The dialog's custom colours are saved back to the
        /// settings so they reappear in later dialogs. SetDefaultLabelFont then pushes the changed
        /// font to every tool.
        /// </summary>
        private void colorCombControlFont_Click(object sender, EventArgs e)
        {
            ColourDialogEx colourDialog = InitialiseColourDialog(colorCombControlFont);
            if (colourDialog.ShowDialog() == DialogResult.OK)
            {
                Program.ConfigSettings.CustomColours = colourDialog.CustomColors;
                colorCombControlFont.BackColor = colourDialog.Color;
                Program.ConfigSettings.DefaultLabelFont.FontColour = colorCombControlFont.BackColor;
                Program.SaveSettings();
                SetDefaultLabelFont();
            }
        }

        /// <summary>
        /// The colour swatches under the tool buttons: the colour of new tools of that kind, and of
        /// the selected tools of that kind.
        /// </summary>
        private void colorCombControl_Click(object sender, EventArgs e)
        {
            // The sender is cast to Control, so this handler only works when attached to the
            // swatch controls.
            Control swatch = (Control)sender;
            ColourDialogEx colourDialog = InitialiseColourDialog(swatch);
            if (colourDialog.ShowDialog() == DialogResult.OK)
            {
                Program.ConfigSettings.CustomColours = colourDialog.CustomColors;
                swatch.BackColor = colourDialog.Color;
                CustomMode mode;
                Type kind;   // the tools this swatch colours
                if (swatch == colorCombControlAreaColour)
                {
                    Program.ConfigSettings.LastUsedAreaColour = colourDialog.Color;
                    mode = CustomMode.Area;
                    kind = typeof(AreaTool);
                }
                else if (swatch == colorCombControlPathColour)
                {
                    Program.ConfigSettings.LastUsedPathColour = colourDialog.Color;
                    mode = CustomMode.Path;
                    kind = typeof(PathTool);
                }
                else if (swatch == colorCombControlLineColour)
                {
                    Program.ConfigSettings.LastUsedLineColour = colourDialog.Color;
                    mode = CustomMode.Line;
                    kind = typeof(SingleLineTool);
                }
                else if (swatch == colorCombControlCount)
                {
                    Program.ConfigSettings.LastUsedCountColour = colourDialog.Color;
                    mode = CustomMode.Count;
                    kind = typeof(CountTool);
                }
                else
                {
                    // Any sender not matched above is treated as the annotation swatch.
                    Program.ConfigSettings.LastUsedAnnotationColour = colourDialog.Color;
                    mode = CustomMode.Annotation;
                    kind = typeof(AnnotationTool);
                }
                Program.SaveSettings();

                if (MainFormData != null)
                {
                    // ToolColour changes only when the controller is currently in this swatch's
                    // mode, so the colour for the current mode follows the swatch while other
                    // modes keep theirs. SetToolColour is always given the tool type chosen above
                    // along with the colour.
                    if (MainFormData.Controller.CustomMode == mode)
                        MainFormData.Controller.ToolColour = colourDialog.Color;
                    MainFormData.Controller.SetToolColour(colourDialog.Color, kind);
                    pagesViewer.Invalidate(true);
                }
            }
        }

        /// <summary>
        /// The hand cursor is set on the whole form while the pointer is over a swatch, and the
        /// leave handler restores the default.
        /// </summary>
        private void colorCombControl_MouseEnter(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Hand;
        }

        private void colorCombControl_MouseLeave(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// SelectedItem is cast to FontFamily, so this combo must hold FontFamily objects; the size
        /// combo below likewise holds ints. A null selection is ignored.
        /// </summary>
        private void comboBoxItemFontName_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (comboBoxItemFontName.SelectedItem != null)
            {
                Program.ConfigSettings.DefaultLabelFont.FontFamily = (FontFamily)comboBoxItemFontName.SelectedItem;
                Program.SaveSettings();
                SetDefaultLabelFont();
            }
        }

        private void comboBoxItemFontSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (comboBoxItemFontSize.SelectedItem != null)
            {
                Program.ConfigSettings.DefaultLabelFont.FontSize = (int)comboBoxItemFontSize.SelectedItem;
                Program.SaveSettings();
                SetDefaultLabelFont();
            }
        }

        /// <summary>
        /// Replaces the FontSettings of every tool in the project with the configured default label
        /// font, then repaints. Any font set on a single tool is therefore overwritten whenever the
        /// default changes.
        /// </summary>
        private void SetDefaultLabelFont()
        {
            if (MainFormData != null)
            {
                foreach (IMeasurementTool imeasurementTool in MainFormData.Controller.Tools.Tools)
                {
                    imeasurementTool.IMeasurement.FontSettings = Program.ConfigSettings.DefaultLabelFont;
                }
                pagesViewer.Invalidate(true);
            }
        }

        /// <summary>
        /// _lastFormSize is updated only when a resize or move ends, not during dragging.
        /// </summary>
        private void MainForm_ResizeEnd(object sender, EventArgs e)
        {
            _lastFormSize = this.Size;
        }

        /// <summary>
        /// Switches the unit system. The unit list is rebuilt first so that LoadUnitsCombo fills
        /// the combo from the new list. Fractional display is enabled only while the switch's value
        /// is true.
        /// </summary>
        private void switchButtonUnits_ValueChanged(object sender, EventArgs e)
        {
            Program.ConfigSettings.ImperialUnits = switchButtonUnits.Value;
            Program.SaveSettings();
            LengthUnits.SetUnitList(switchButtonUnits.Value);
            LoadUnitsCombo();
            chkFractionalDisplay.Enabled = switchButtonUnits.Value;
        }

        // Feet and inches shown with fractions (e.g. 3' 4 1/2") rather than decimals.
        private void chkFractionalDisplay_CheckedChanged(object sender, CheckBoxChangeEventArgs e)
        {
            // Fractional display is set on the shared Feet and Inches units. The summary view and
            // page viewer are refreshed only when a project is open.
            Program.ConfigSettings.FractionalDisplay = chkFractionalDisplay.Checked;
            Program.SaveSettings();
            LengthUnits.Feet.FractionalDisplay = chkFractionalDisplay.Checked;
            LengthUnits.Inches.FractionalDisplay = chkFractionalDisplay.Checked;
            if (MainFormData != null)
            {
                summaryView.ScaleSettingChanged();
                pagesViewer.Invalidate(true);
            }
        }
    }


}
