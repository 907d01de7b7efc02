/*
 * Keeps the main form's ribbon in step with whether a document is loaded and with the form's
 * operation mode, sends menu clicks and keyboard shortcuts to the form's actions, and paints the
 * page and thumbnail views. UpdateRibbonEnabledState derives every flag it sets from
 * document.HasDocument, the page count and _operationMode, so it can be called again whenever any
 * of these change. The page view's post-paint handler draws a white wash over the PDF, then stacks
 * the document-to-client and page-to-document transforms so the controller draws its shapes in
 * page coordinates. It then restores client coordinates for the print overlay, the controller's
 * own overlay and the dashed grid, which DrawGrid builds from the two rulers' grid offsets. The
 * thumbnail handlers mark pages that hold tools and reload the summary list when a click turns the
 * page.
 */
namespace Welretix
{
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Printing;
    using System.Security.Permissions;
    using System.Threading;
    using System.Windows.Forms;
    using System.Xml.Schema;
    using System.Xml.XPath;
    using DevComponents.DotNetBar;
    using Welretix.Classes;
    using Welretix.ElementData;
    using Welretix.UI;
    using TallComponents.Interaction.WinForms.Controls;
    using TallComponents.PDF.Controls.WinForms;
    using TallComponents.PDF.Controls.WinForms.Controls;

    internal partial class MainForm : Office2007RibbonForm
    {
        #region Private Methods

        /// <summary>
        /// Sets Enabled and Visible on the ribbon controls in one pass: a shared block first, then
        /// a chain of mode branches (Print, ExportOnly, Calibration, Repair, or the full editing
        /// mode). Within this method, Visible is only set back to true for buttonCalibrateApplyTo,
        /// buttonItemCount and ribbonBarDalvolio, so anything else it hides stays hidden on later
        /// calls unless other code shows it again.
        /// </summary>
        private void UpdateRibbonEnabledState()
        {
            var hasDocument = document.HasDocument;
            // The && short-circuits, so Pages is only read when a document is loaded; a 3-page
            // document gives true, a 1-page document false.
            var multiPaged = document.HasDocument && document.Pages.Count > 1;
            buttonRibbonExport.Enabled = hasDocument;
            buttonExportSummary.Enabled = hasDocument;
            buttonItemExportAll.Enabled = hasDocument;
            buttonItemExportVisible.Enabled = hasDocument;
            buttonItemFileExport.Enabled = hasDocument;
            buttonClose.Enabled = hasDocument;
            buttonItemFileClose.Enabled = hasDocument;
            buttonItemClose.Enabled = hasDocument;
            buttonItemExportPDF.Enabled = hasDocument;
            buttonHomeZoomAll.Enabled = hasDocument;

            buttonItemTransform.Enabled = hasDocument;
            comboBoxTransformation.Enabled = hasDocument;
            // Hidden up front for every mode; only the Calibration and full editing branches show
            // it again, and only for multi-page documents.
            buttonCalibrateApplyTo.Visible = false;
            buttonRotateAntiClockwise.Enabled = hasDocument;
            buttonRotateClockwise.Enabled = hasDocument;
            buttonZoomActual.Enabled = hasDocument;
            buttonZoomAll.Enabled = hasDocument;
            buttonZoomArea.Enabled = hasDocument;
            buttonZoomWidth.Enabled = hasDocument;
            sliderPdfAlpha.Enabled = hasDocument;
            ribbonBarShow.Enabled = hasDocument;
            ribbonBarShowElements.Enabled = hasDocument;
            ribbonBarShowMeasurements.Enabled = hasDocument;
            buttonHomeZoomIn.Enabled = hasDocument;
            buttonHomeZoomOut.Enabled = hasDocument;
            buttonZoomOut.Enabled = hasDocument;
            buttonZoomIn.Enabled = hasDocument;

            // Print mode is view-only: saving, categories, colours and every drawing tool except
            // Select are hidden whether or not a document is loaded, while viewing and display
            // controls still follow hasDocument.
            if (_operationMode == eOperationMode.Print)
            {
                buttonSave.Visible = false;
                buttonItemFileSave.Visible = false;
                buttonItemFileSaveAs.Visible = false;
                buttonRibbonSave.Visible = false;
                buttonPearlSaveAs.Visible = false;

                buttonItemManageCategory.Visible = false;
                buttonItemEditCategory.Visible = false;
                buttonItemOpenCategory.Visible = false;

                colorCombControlLineColour.Visible = false;
                colorCombControlAreaColour.Visible = false;
                colorCombControlPathColour.Visible = false;
                colorCombControlCount.Visible = false;
                colorCombControlAnnotation.Visible = false;

                LineWeightInput.Enabled = false;
                // Captions follow hasDocument even though their inputs stay disabled in this mode.
                labelLineWidthCaption.Enabled = hasDocument;
                lblMeasurementHeight.Enabled = hasDocument;
                WallHeightInput.Enabled = false;

                itemContainerLineWt.Visible = false;

                buttonPathTool.Visible = false;
                buttonAreaTool.Visible = false;
                buttonSingleLineTool.Visible = false;
                buttonItemCount.Visible = false;
                buttonAnnotationTool.Visible = false;
                buttonSelectTool.Enabled = hasDocument;

                // With the drawing tools hidden, the tools bar caption changes to name the one
                // tool left.
                ribbonBarTools.Text = "Select";
                
                buttonSetSquare.Visible = false;
                buttonMagnet.Visible = false;
                
                ribbonBarExtra.Visible = false;
                ribbonBarDelete.Visible = false;

                labelItemDrawingScale.Enabled = false;
                comboBoxUnits.Enabled = false;
                buttonClearAll.Visible = false;
                ribbonBarEdit.Visible = false;
                labelItemCalibrationUnits.Enabled = false;
                buttonCalibrationTool.Visible = false;
                comboBoxPageScale.Enabled = false;
                buttonItemHelp.Visible = false;
                ribbonBarHelp.Text = "About";
                ribbonBarDalvolio.Visible = false;
                buttonItemCount.Visible = false;
                labelItemDisplayCategories.Enabled = hasDocument;
                ucCategoryList1.Enabled = hasDocument;
                ribbonBarShowCategory.Enabled = hasDocument;
                ribbonBarFont.Enabled = hasDocument;
                sliderItemArea.Enabled = hasDocument;
            }
            else
            {
                // Every mode except Print reaches here: saving, the drawing tools and the scale
                // and units controls follow hasDocument.
                buttonSave.Enabled = hasDocument;
                buttonItemFileSave.Enabled = hasDocument;
                buttonItemFileSaveAs.Enabled = hasDocument;
                buttonRibbonSave.Enabled = hasDocument;
                buttonPearlSaveAs.Enabled = hasDocument;

                
                buttonPathTool.Enabled = hasDocument;
                buttonAreaTool.Enabled = hasDocument;
                buttonSingleLineTool.Enabled = hasDocument;
                buttonSelectTool.Enabled = hasDocument;
                buttonClearAll.Enabled = hasDocument;
                // The undo and redo buttons take their state from SetUndoButtons rather than from
                // hasDocument alone.
                SetUndoButtons();

                labelItemDrawingScale.Enabled = hasDocument;
                comboBoxUnits.Enabled = hasDocument;
                // Fractional display is only offered when a document is loaded and the units
                // switch is on; with no document, or with the switch off, it is disabled.
                chkFractionalDisplay.Enabled = hasDocument && switchButtonUnits.Value;
                switchButtonUnits.Enabled = hasDocument;
                labelItemCalibrationUnits.Enabled = hasDocument;
                comboBoxPageScale.Enabled = hasDocument;
                buttonCalibrationTool.Enabled = hasDocument;

                // Hidden by default for every non-print mode; the Repair branch shows the Dalvolio
                // bar again and the full editing and Repair branches show the count button again.
                ribbonBarDalvolio.Visible = false;
                buttonItemCount.Visible = false;

                // ExportOnly hides the export, print, category and display toggle controls
                // themselves, leaving the scale, units and drawing tools set above.
                if (_operationMode == eOperationMode.ExportOnly)
                {
                    buttonItemExportVisible.Visible = false;
                    buttonItemFileExportVisible.Visible = false;

                    buttonItemManageCategory.Visible = false;
                    buttonItemEditCategory.Visible = false;
                    buttonItemOpenCategory.Visible = false;
                    buttonItemDownload.Visible = false;

                    buttonAnnotationTool.Visible = false;

                    buttonRibbonExport.Visible = false;
                    buttonExportSummary.Visible = false;
                    buttonItemExportAll.Visible = false;
                    buttonItemExportVisible.Visible = false;
                    buttonItemFileExport.Visible = false;
                    buttonItemExportPDF.Visible = false;

                    LineWeightInput.Enabled = false;
                    labelLineWidthCaption.Visible = false;
                    lblMeasurementHeight.Visible = false;
                    WallHeightInput.Enabled = false;

                    itemContainerLineWt.Visible = false;
                    chkFractionalDisplay.Visible = false;
                    switchButtonUnits.Visible = false;

                    buttonSetSquare.Visible = false;
                    buttonMagnet.Visible = false;
                    ribbonBarExtra.Visible = false;

                    chkShowArea.Visible = false;
                    chkShowCounts.Visible = false;
                    chkShowGrid.Visible = false;
                    chkShowLines.Visible = false;
                    chkShowMeasurements.Visible = false;
                    chkShowPaths.Visible = false;
                    chkShowRulers.Visible = false;
                    chkShowSummary.Visible = false;
                    chkShowAnnotations.Visible = false;
                    chkShowCategory.Visible = false;
                    ribbonBarShowCategory.Visible = false;
                    sliderItemArea.Visible = false;
                    ribbonBarFont.Visible = false;
                    chkShowAreaMeasurements.Visible = false;
                    chkShowCountMeasurement.Visible = false;
                    chkShowLineMeasurements.Visible = false;
                    chkShowPathMeasurements.Visible = false;
                    chkShowHeight.Visible = false;

                    ribbonTabScalePrint.Visible = false;
                    buttonItemFilePrint.Visible = false;
                    buttonCustomPrint.Visible = false;
                    buttonPageLayout.Visible = false;
                    buttonItemPrintToFile.Visible = false;
                }

                else
                {
                    // Reached only in Calibration, Repair and full editing modes, which share the
                    // colour, display, grid and print settings below.
                    colorCombControlAreaColour.Enabled = hasDocument;
                    colorCombControlPathColour.Enabled = hasDocument;
                    colorCombControlLineColour.Enabled = hasDocument;

                    sliderItemArea.Enabled = hasDocument;
                    chkShowArea.Enabled = hasDocument;
                    chkShowDimensions.Enabled = hasDocument;
                    chkShowGrid.Enabled = hasDocument;
                    chkShowLines.Enabled = hasDocument;
                    chkShowMeasurements.Enabled = hasDocument;
                    chkShowPages.Enabled = hasDocument;
                    chkShowPaths.Enabled = hasDocument;
                    chkShowRulers.Enabled = hasDocument;
                    ribbonBarFont.Enabled = hasDocument;
                    // The download button depends on the user's admin rights, not on whether a
                    // document is loaded.
                    buttonItemDownload.Enabled = UserRights.UserIsAdmin();
                    buttonItemFilePrint.Enabled = hasDocument;

                    buttonSetSquare.Enabled = hasDocument;
                    buttonMagnet.Enabled = hasDocument;

                    // The print tab is only refreshed in the three modes that reach this branch.
                    UpdatePrintTab();

                    // Calibration strips categories, annotations, line weight, wall height and
                    // count display, leaving measuring and calibration tools; the apply-to button
                    // appears only for documents with more than one page.
                    if (_operationMode == eOperationMode.Calibration)
                    {
                        buttonItemManageCategory.Visible = false;
                        buttonItemEditCategory.Visible = false;
                        buttonItemOpenCategory.Visible = false;

                        buttonAnnotationTool.Visible = false;

                        LineWeightInput.Enabled = false;
                        labelLineWidthCaption.Visible = false;
                        lblMeasurementHeight.Visible = false;
                        WallHeightInput.Enabled = false;
                        itemContainerLineWt.Visible = false;

                        chkShowSummary.Visible = false;
                        chkShowAnnotations.Visible = false;
                        chkShowCategory.Visible = false;

                        chkShowCounts.Visible = false;
                        chkShowHeight.Visible = false;

                        ribbonBarShowCategory.Visible = false;
                        buttonCalibrateApplyTo.Visible = multiPaged;
                    }
                    else
                    {
                        // Both Repair and full editing show the count tool and its colour.
                        buttonItemCount.Visible = true;
                        buttonItemCount.Enabled = hasDocument;
                        colorCombControlCount.Enabled = hasDocument;
                        // Repair trims the ribbon further than Calibration and is the only mode
                        // that makes the Dalvolio bar visible.
                        if (_operationMode == eOperationMode.Repair)
                        {
                            ribbonBarDalvolio.Visible = false;

                            buttonItemManageCategory.Visible = false;
                            buttonItemEditCategory.Visible = false;
                            buttonItemOpenCategory.Visible = false;

                            chkFractionalDisplay.Visible = false;
                            switchButtonUnits.Visible = false;
                            buttonItemExportPDF.Visible = false;

                            LineWeightInput.Enabled = false;
                            labelLineWidthCaption.Visible = false;
                            lblMeasurementHeight.Visible = false;
                            WallHeightInput.Enabled = false;

                            itemContainerLineWt.Visible = false;

                            chkShowSummary.Visible = false;
                            chkShowAnnotations.Visible = false;
                            chkShowCategory.Visible = false;

                            ribbonBarShowCategory.Visible = false;
                            buttonAnnotationTool.Visible = false;

                            chkShowAreaMeasurements.Visible = false;
                            chkShowCountMeasurement.Visible = false;
                            chkShowLineMeasurements.Visible = false;
                            chkShowPathMeasurements.Visible = false;
                            chkShowHeight.Visible = false;

                            ribbonBarDalvolio.Visible = true;
                            sliderItemArea.Visible = false;
                            ribbonBarFont.Visible = false;
                                                    

                            buttonCustomPrint.Visible = false;
                            buttonPageLayout.Visible = false;

                            buttonItemPrintToFile.Visible = false;
                        }
                        else
                        {
                            // Full editing mode: categories, annotations, line weight and wall
                            // height all follow hasDocument.
                            buttonItemManageCategory.Enabled = hasDocument;
                            buttonItemEditCategory.Enabled = hasDocument;
                            buttonItemOpenCategory.Enabled = hasDocument;
                            buttonCalibrateApplyTo.Visible = multiPaged;

                            buttonAnnotationTool.Enabled = hasDocument;
                            colorCombControlAnnotation.Enabled = hasDocument;

                            LineWeightInput.Enabled = hasDocument;
                            labelLineWidthCaption.Enabled = hasDocument;
                            lblMeasurementHeight.Enabled = hasDocument;
                            WallHeightInput.Enabled = hasDocument;

                            ucCategoryList1.Enabled = hasDocument;
                        }
                    }
                }
            }

            // Runs for every mode after the visibility changes, so the calibration bar gets a
            // fixed width and lays out its remaining items again.
            ribbonBarCalibration.Width = 500;
            ribbonBarCalibration.RecalcLayout();
        }

        #endregion


        /// <summary>
        /// Handler for the Click event of the fileOpenMenu control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void fileOpenMenu_Click(object sender, EventArgs e)
        {
            OpenFile();
        }

        /// <summary>
        /// Handler for the Click event of the fileSaveMenu control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void fileSaveMenu_Click(object sender, EventArgs e)
        {
            SaveFile();
        }

        /// <summary>
        /// Handler for the Click event of the fileCloseMenu control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void fileCloseMenu_Click(object sender, EventArgs e)
        {
            // Closing goes through the confirming path rather than closing the document directly.
            CloseWithConfirmPrompt();
        }

        /// <summary>
        /// Handler for the Click event of the fileExit control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void fileExit_Click(object sender, EventArgs e)
        {
            Close();
        }

        #region Event Handling

        #region Pages Viewer

        /// <summary>
        /// Pageses the viewer control_ zoom factor changed.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void pagesViewerControl_ZoomFactorChanged(object sender, EventArgs e)
        {
            // ZoomFactor is a ratio, so 1.5 shows as "Zoom: 150.00%".
            zoomPanel.Text = String.Format("Zoom: {0:f2}%", pagesViewer.ZoomFactor * 100);
        }

        /// <summary>
        /// Pageses the viewer control_ display mode changed.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void pagesViewerControl_DisplayModeChanged(object sender, EventArgs e)
        {
        }


        /// <summary>
        /// Handles the CursorModeChanged event of the pagesViewerControl control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void pagesViewerControl_CursorModeChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Handles the event when the key is pressed
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.KeyEventArgs"/> instance containing the event data.</param>
        private void MainForm_KeyDown(object sender, KeyEventArgs e)
        {
            // While a summary cell is being edited, keys pass straight through so Delete, Ctrl+Z
            // and the like edit the text instead of the drawing.
            if (summaryView.Editing)
            {
                e.SuppressKeyPress = false;
                return;
            }

            switch (e.KeyCode)
            {
                case Keys.Delete:
                    // Delete follows the delete button's enabled state and never deletes in Print
                    // mode, but the key press is suppressed either way.
                    if (buttonDelete.Enabled && _operationMode != eOperationMode.Print)
                        DeleteTool();

                    e.SuppressKeyPress = true;
                    break;
                case Keys.Escape:
                    // Escape finishes the shape in progress, then re-enters the tool that was
                    // active, so the user can start another shape with the same tool.
                    if (MainFormData != null)
                    {
                        // The mode is read before CompleteShape so the same tool is entered again
                        // afterwards.
                        var mode = MainFormData.Controller.CustomMode;
                        MainFormData.Controller.CompleteShape();
                        EnterToolMode(mode);
                    }
                    break;
                case Keys.L:
                    if (e.Control == true)
                    {
                        // Ctrl+L reuses the zoom-to-actual-size click handler.
                        buttonZoomActual_Click(this, new EventArgs());
                        e.SuppressKeyPress = true;
                    }
                    break;
                    case Keys.Z:
                    if (e.Control == true)
                    {
                        // Ctrl+Z and Ctrl+Y respect the undo and redo buttons' enabled state; the
                        // key is suppressed even when nothing is undone or redone.
                        if (buttonUndo.Enabled)
                            buttonUndo_Click(this, new EventArgs());
                        e.SuppressKeyPress = true;
                    }
                    break;
                    case Keys.Y:
                    if (e.Control == true)
                    {
                        if (buttonRedo.Enabled)
                            buttonRedo_Click(this, new EventArgs());
                        e.SuppressKeyPress = true;
                    }
                    break;
                case Keys.R:
                    // Ctrl+Alt+R reveals the repair bar; nothing in this handler hides it again.
                    if (e.Control == true && e.Alt == true)
                    {
                        ribbonBarRepair.Visible = true;
                        e.SuppressKeyPress = true;
                    }
                    break;
                case Keys.Add:
                case Keys.Oemplus:
                    if (e.Control)
                    {
                        // Zooming from the keyboard centres on the middle of the viewer: for an
                        // 800x600 viewer the synthetic point is (400, 300).
                        var zoomIncreaseEventArgs = new MouseEventArgs(MouseButtons.Right, 0, pagesViewer.Width/2,
                                                                        pagesViewer.Height/2, 0);
                        Zoom(true, zoomIncreaseEventArgs);
                        e.SuppressKeyPress = true;
                    }
                    break;
                case Keys.OemMinus:
                case Keys.Subtract:
                    if (e.Control)
                    {
                        var zoomDecreaseEventArgs = new MouseEventArgs(MouseButtons.Right, 0, pagesViewer.Width/2,
                                                                        pagesViewer.Height/2, 0);
                        Zoom(false, zoomDecreaseEventArgs);
                        e.SuppressKeyPress = true;
                    }
                    break;
                default:
                    // Any other key goes to the controller, but only once form data exists.
                    if (MainFormData != null) MainFormData.Controller.KeyPressed(e);
                    break;
            }
        }

        #endregion

        #region Thumbnail Viewer

        //this is the OnPostPaint for our thumbnails viewer only
        private void thumbnailViewer_OnPostPaint(PaintEventArgs e)
        {
            // Nothing is marked until the document has pages.
            if (document == null || document.Pages == null || document.Pages.Count == 0) return;

            // Each page is checked against every tool; the inner break stops at the first matching
            // tool, so a page is marked once however many tools it holds.
            for (var i = 0; i < document.Pages.Count; i++)
            {
                foreach (var tool in MainFormData.Controller.Tools.Tools)
                {
                    // Calibration tools do not count as page data, so a page with only a
                    // calibration is left unmarked.
                    if (tool.PageIndex == i && !(tool is CalibrationTool))
                    {
                        thumbnailsViewer1.MarkPageHasData(e, i);
                        break;
                    }
                }
            }
        }

        // After a click on a thumbnail that turned the page: the ribbon's scale, units and scale
        // state and the lists follow the page now shown.
        private void thumbnailsViewer1_MouseUp(object sender, MouseEventArgs e)
        {
            // Returns when the click left the page unchanged, so the summary is only rebuilt when
            // the current page really differs from the one stored.
            if (MainFormData == null || MainFormData.PreviousPageIndex == pagesViewer.CurrentPageIndex)
                return;
            // The stored index is updated first so later clicks on the same page return early.
            MainFormData.PreviousPageIndex = pagesViewer.CurrentPageIndex;
            UpdatePageScaleSettings();
            // The summary is cleared before loading so it lists only the tools of the page now
            // shown.
            summaryView.ClearItems();
            summaryView.Load(MainFormData.Controller.Tools, pagesViewer.CurrentPageIndex);
        }

        #endregion

        #region Page Viewer

        //this is the OnPostPaint for our page viewer only
        private void pagesViewer_OnPostPaint(PaintEventArgs e)
        {
            // Nothing is painted until the document has pages.
            if (document == null || document.Pages == null || document.Pages.Count == 0) return;
            try
            {
                var pageIndex = pagesViewer.CurrentPageIndex;
                // A negative index means no page is current, so there is nothing to draw.
                if (pageIndex < 0) return;
                // The rulers (and the grid drawn from them) follow the page as it is scrolled and zoomed.
                UpdateRulers();
                // The white wash over the clip area has alpha 2.55 * (100 - PdfAlpha), so PdfAlpha
                // is read as a percentage: 100 gives alpha 0 and the PDF shows fully, 40 gives
                // 153, and 0 gives 255, opaque white that hides the PDF.
                using (var clipRegion = new Region(e.ClipRectangle))
                using (Brush whiteBrush = new SolidBrush(Color.FromArgb(
                    (int)(2.55 * (100 - MainFormData.TallPdfView.ScaleSettings(pageIndex).PdfAlpha)), Color.White)))
                    e.Graphics.FillRegion(whiteBrush, clipRegion);

                var page = document.Pages[pageIndex];
                // Apply page to client transform
                using (var saver = new GraphicsStateSaver(e.Graphics))
                {
                    using (var transform = pagesViewer.DocumentToClientTransform.CreateGdiMatrix())
                        e.Graphics.MultiplyTransform(transform);

                    // Apply transformation from page to document
                    using (var saver2 = new GraphicsStateSaver(e.Graphics))
                    {
                        // Stacked on the document-to-client transform, this lets the controller
                        // draw shapes in page coordinates.
                        using (var pageToDocument = pagesViewer.GetPageToDocumentTransform(page).CreateGdiMatrix())
                            e.Graphics.MultiplyTransform(pageToDocument);

                        // Each per-type measurement flag is ORed with the general ShowMeasurments
                        // setting, so turning the general setting on shows area, count, path and
                        // line measurements together.
                        MainFormData.Controller.OnPaintPage(e, pageIndex, ModifierKeys, Program.ConfigSettings.showMeasurmentLines, Program.ConfigSettings.ShowCounts, Program.ConfigSettings.ShowAreaMeasurements || Program.ConfigSettings.ShowMeasurments, Program.ConfigSettings.ShowCountMeasurements || Program.ConfigSettings.ShowMeasurments, Program.ConfigSettings.ShowPathMeasurements || Program.ConfigSettings.ShowMeasurments, Program.ConfigSettings.ShowLineMeasurements || Program.ConfigSettings.ShowMeasurments);
                    }
                }
                // The print layout overlay is drawn only during print preview, in client
                // coordinates.
                if (PrintPreview)
                    MainFormData.PrintTool.OnPaint(e);

                // The controller's client-space overlay is drawn after the page shapes, and the
                // grid last, so it sits on top of both.
                MainFormData.Controller.OnPaint(e, ModifierKeys);
                DrawGrid(e.Graphics);
            }
            catch (Exception ex)
            {
                // Error reporting waits at most TimeoutMaxWait for logSync; if the lock is not
                // obtained, the error is not reported and painting simply ends, so a stuck lock
                // cannot block painting.
                if (Monitor.TryEnter(logSync, TimeoutMaxWait))
                {
                    try
                    {
                        new ExceptionHandler(ex, "An error occurred whilst trying to paint the screen", this, true);
                    }
                    finally
                    {
                        // Exit runs only on the path where the lock was obtained, and the finally
                        // releases it even if the handler throws.
                        Monitor.Exit(logSync);
                    }
                }
            }
        }
        #endregion

        #endregion

        #region Paint Grid

        /// <summary>
        /// Draws dashed lines across the viewer at each ruler grid offset, clipped to the area the
        /// two rulers span; it does nothing when the grid setting is off.
        /// </summary>
        private void DrawGrid(Graphics graphics)
        {
            if (!Program.ConfigSettings.ShowGrid)
                return;

            using (var p = new Pen(Color.Black))
            {
                p.DashStyle = DashStyle.Dash;

                // Each ruler's rectangle is mapped from the ruler's client coordinates to screen
                // coordinates and then to the viewer's, so both rectangles share one coordinate
                // system.
                var topRulerRect = pagesViewer.RectangleToClient(topRulerControl.RectangleToScreen(topRulerControl.RulerRect));
                var leftRulerRect = pagesViewer.RectangleToClient(leftRulerControl.RectangleToScreen(leftRulerControl.RulerRect));
               
                // The old clip is kept so the caller's clipping can be restored once the grid is
                // drawn.
                var oldClipRegion = graphics.Clip;
                // The clip takes its left edge and width from the top ruler and its top edge and
                // height from the left ruler, so grid lines stop where the rulers end.
                var newClipRegion = new Region(new Rectangle(topRulerRect.X, leftRulerRect.Y, topRulerRect.Width, leftRulerRect.Height));
                graphics.Clip = newClipRegion;
                newClipRegion.Dispose();   // the graphics keeps a copy

                var h = pagesViewer.ClientRectangle.Height;
                var w = pagesViewer.ClientRectangle.Width;
                
                foreach (var offset in topRulerControl.GridOffsets)
                {
                    // Offsets are screen x positions: an offset of 500 with the viewer's left edge
                    // at screen x 200 gives a vertical line at client x 300, drawn over the full
                    // client height.
                    var x = pagesViewer.PointToClient(new Point((int)offset, 0)).X;
                    var p1 = new Point(x, 0);
                    var p2 = new Point(x, h);

                    // A failed line is skipped so the other grid lines are still drawn.
                    try
                    {
                        graphics.DrawLine(p, p1, p2);
                    }
                    catch { }
                }

                foreach (var offset in leftRulerControl.GridOffsets)
                {
                    // Left ruler offsets are screen y positions, turned into full-width horizontal
                    // lines.
                    var y = pagesViewer.PointToClient(new Point(0, (int)offset)).Y;
                    var p1 = new Point(0, y);
                    var p2 = new Point(w, y);

                    try
                    {
                        graphics.DrawLine(p, p1, p2);
                    }
                    catch { }
                }

                // The old clip is restored before it is disposed, so painting after the grid is
                // not confined to the ruler area.
                graphics.Clip = oldClipRegion;
                oldClipRegion.Dispose();
            }
        }

        #endregion Paint Grid
    }
}
