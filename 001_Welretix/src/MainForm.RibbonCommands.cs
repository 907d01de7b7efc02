/*
 * Handles ribbon commands and viewer mouse events for the main form: choosing tool modes, editing
 * the measurements of the current page, zooming to a dragged rectangle, downloading files,
 * exporting measurements, setting the print scale and switching category lists. Most handlers
 * return at once while MainFormData is null, so they do nothing until a document is loaded. The
 * zoom-area handlers share the two corner fields: mouse down sets the start, move and paint read
 * it, and mouse up clears it. The CSV exports share ExportToFile for the file dialog and error
 * handling, and every export passes the annotations from LinkedAnnotations.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;

using DevComponents.DotNetBar;
using TallComponents.Interaction.WinForms;
using TallComponents.PDF;

using Welretix.Classes;
using Welretix.Dialogs;
using Welretix.ElementData;
using Welretix.ElementData.Interfaces;
using Welretix.UI;

namespace Welretix
{
    partial class MainForm
    {
        // Corners of the rectangle being dragged in zoom-area mode (client points), null when none.
        private Point? _zoomAreaStart;
        private Point _zoomAreaEnd;

        #region Tools and editing

        private void buttonItemCount_Click(object sender, EventArgs e)
        {
            // Selecting a tool mode goes through EnterToolMode, as the zoom-area button does too.
            EnterToolMode(CustomMode.Count);
        }

        private void buttonDelete_Click(object sender, EventArgs e)
        {
            // DeleteTool returns without change when nothing is selected; the full repaint is done
            // in either case.
            DeleteTool();
            pagesViewer.Invalidate(true);
        }

        private void buttonClearAll_Click(object sender, EventArgs e)
        {
            if (MainFormData == null)
                return;

            // The active tool is cleared before the page is wiped, so no tool stays selected when
            // its measurement is gone.
            MainFormData.Controller.ActiveTool = null;
            MainFormData.Controller.WipeCurrentPage();
            pagesViewer.Invalidate(true);
        }

        private void buttonMagnet_Click(object sender, EventArgs e)
        {
            // The button's new check state switches the Snap modifier on or off; the set-square
            // button below works the same way for its own modifier.
            if (MainFormData != null)
                MainFormData.Controller.SetToolModifiers(ToolModifiers.Snap, buttonMagnet.Checked);
        }

        private void buttonSetSquare_Click(object sender, EventArgs e)
        {
            if (MainFormData != null)
                MainFormData.Controller.SetToolModifiers(ToolModifiers.SetSquare, buttonSetSquare.Checked);
        }

        /// <summary>
        /// Rotates or flips the measurements of the current page as chosen in comboBoxTransformation
        /// (to bring them back over a drawing that was turned).
        /// </summary>
        private void buttonItemTransform_Click(object sender, EventArgs e)
        {
            // The combo's item must itself be an eRotationType; a missing selection or an item of
            // any other type leaves the measurements unchanged.
            if (MainFormData == null || !(comboBoxTransformation.SelectedItem is eRotationType))
                return;

            eRotationType rotation = (eRotationType)comboBoxTransformation.SelectedItem;
            int pageIndex = MainFormData.TallPdfView.GetCurrentPageIndex();
            Page page = document.Pages[pageIndex];
            // Only measurements on the current page move. Each is given that page's width and
            // height so its points can be rotated or flipped within the page's bounds.
            foreach (IMeasurementTool tool in MainFormData.Controller.Tools.Tools)
            {
                if (tool.PageIndex == pageIndex)
                    tool.IMeasurement.RotatePoints(page.Width, page.Height, rotation);
            }
            MainFormData.Controller.IsDirty = true;
            pagesViewer.Invalidate(true);
        }

        /// <summary>
        /// Gives the other pages the current page's scale and units.
        /// </summary>
        private void buttonCalibrateApplyTo_Click(object sender, EventArgs e)
        {
            if (MainFormData == null)
                return;

            int pageIndex = MainFormData.TallPdfView.GetCurrentPageIndex();
            IScaleSettings settings = MainFormData.TallPdfView.ScaleSettings(pageIndex);
            // A current page without a scale leaves the other pages untouched.
            if (!settings.PageScale.HasValue)
                return;

            for (int i = 0; i < document.Pages.Count; i++)
            {
                // The source page is skipped. Every other page takes the units first and then the
                // scale, whatever settings it had before.
                if (i == pageIndex)
                    continue;
                IScaleSettings other = MainFormData.TallPdfView.ScaleSettings(i);
                other.LengthUnits = settings.LengthUnits;
                other.SetPageScale(settings.PageScale);
            }
            MainFormData.Controller.IsDirty = true;
            // Only the thumbnails are repainted here.
            thumbnailsViewer1.Invalidate(true);
        }

        /// <summary>
        /// The warning box's "Check..." button: shows the page's scale sources and removes the one
        /// the user picks (a calibration line is deleted with it).
        /// </summary>
        private void warningBox_OptionsClick(object sender, EventArgs e)
        {
            if (MainFormData == null)
                return;

            IScaleSettings settings = MainFormData.TallPdfView.ScaleSettings(MainFormData.TallPdfView.GetCurrentPageIndex());
            using (CalibrationCheckForm form = new CalibrationCheckForm(settings.DescribeStatus(), settings.GetCalibrationInfo()))
            {
                // Cancelling the dialog, or closing it with nothing picked, changes nothing.
                if (form.ShowDialog(this) != DialogResult.OK || form.SelectedSource == null)
                    return;

                // A source whose Tag is a measurement tool is a calibration line. It is removed
                // through the action recorder, so the deletion can be undone like any other. Any
                // other source is taken off the scale settings directly.
                IMeasurementTool tool = form.SelectedSource.Tag as IMeasurementTool;
                if (tool != null)
                    MainFormData.Controller.PDFView.ActionRecorder.Add(new DeleteToolAction(MainFormData.Controller, tool), true);
                else
                    settings.RemoveScaleSource(form.SelectedSource);
                pagesViewer.Invalidate(true);
            }
        }

        /// <summary>
        /// Keeps scrolling while the mouse stays at the edge of the view (see ScrollPagesViewerIfNearEdge).
        /// </summary>
        private void timerAutoScroll_Tick(object sender, EventArgs e)
        {
            Point client = pagesViewer.PointToClient(Control.MousePosition);
            // The timer has no mouse event of its own, so one is built from the cursor's current
            // position and buttons in the viewer's client space.
            MouseEventArgs args = new MouseEventArgs(Control.MouseButtons, 0, client.X, client.Y, 0);
            // The timer stops itself when no document is open, when auto-scroll is off in the
            // settings, or when DoAutoScrollIfNearEdge reports no scroll because the cursor has
            // left the edge.
            if (MainFormData == null || !Program.ConfigSettings.AutoScroll || !pagesViewer.DoAutoScrollIfNearEdge(args))
            {
                timerAutoScroll.Stop();
                return;
            }
            // The built move is passed to the controller, so a measurement being drawn follows the
            // cursor over the newly scrolled view.
            MainFormData.Controller.OnMouseMove(args);
            pagesViewer.Invalidate(true);
        }

        #endregion

        #region Zoom area

        /// <summary>
        /// Zoom area: a mode beside zoom in and out in which the dragged rectangle fills the view.
        /// </summary>
        private void buttonZoomArea_Click(object sender, EventArgs e)
        {
            // The check state is read before EnterToolMode runs and written back afterwards. This
            // keeps the button showing the mode just chosen: unchecking it returns to Selection.
            bool zoomArea = buttonZoomArea.Checked;
            EnterToolMode(zoomArea ? CustomMode.Zoom : CustomMode.Selection);
            buttonZoomArea.Checked = zoomArea;
        }

        private void pagesViewer_ZoomAreaMouseDown(object sender, MouseEventArgs e)
        {
            // A drag starts only in zoom-area mode, with the left button, on a loaded document and
            // outside print preview. Both corners start at the press point.
            if (buttonZoomArea.Checked && e.Button == MouseButtons.Left && MainFormData != null && !PrintPreview)
            {
                _zoomAreaStart = e.Location;
                _zoomAreaEnd = e.Location;
            }
        }

        private void pagesViewer_ZoomAreaMouseMove(object sender, MouseEventArgs e)
        {
            // Moves without a drag in progress are ignored. During a drag, each move repaints so
            // the dashed rectangle follows the cursor.
            if (_zoomAreaStart.HasValue)
            {
                _zoomAreaEnd = e.Location;
                pagesViewer.Invalidate();
            }
        }

        private void pagesViewer_ZoomAreaMouseUp(object sender, MouseEventArgs e)
        {
            if (!_zoomAreaStart.HasValue)
                return;

            _zoomAreaEnd = e.Location;
            Rectangle area = ZoomAreaRectangle();
            // The drag ends here even when the rectangle is too small, so a click clears the
            // mode's state. The repaint then removes the dashed outline.
            _zoomAreaStart = null;
            // A rectangle under 4 pixels on either side is taken as a click and does not zoom,
            // which also avoids dividing by a near-zero size.
            if (area.Width < 4 || area.Height < 4)
            {
                pagesViewer.Invalidate();
                return;
            }

            // The rectangle's centre in document space stays in the middle of the view.
            PointF centre = pagesViewer.Client2Page(new PointF(area.X + area.Width / 2f, area.Y + area.Height / 2f));

            // The zoom grows by the smaller of the two ratios, so all of the rectangle fits.
            // Example: an 800×600 view, a 200×100 rectangle and zoom 1 give min(4, 6) = 4, so the
            // new zoom is 4.
            double zoom = pagesViewer.ZoomFactor * Math.Min(pagesViewer.ClientSize.Width / (double)area.Width,
                pagesViewer.ClientSize.Height / (double)area.Height);
            pagesViewer.ZoomFactor = zoom;
            // VisibleWidth and VisibleHeight are read after the new zoom is set. This centres the
            // view on the point taken from the rectangle before zooming.
            pagesViewer.VisibleLeft = centre.X - pagesViewer.VisibleWidth / 2;
            pagesViewer.VisibleTop = centre.Y - pagesViewer.VisibleHeight / 2;
            pagesViewer.Invalidate(true);
        }

        private void pagesViewer_ZoomAreaPostPaint(PaintEventArgs e)
        {
            // The dashed outline is drawn only while a drag is in progress.
            if (!_zoomAreaStart.HasValue)
                return;
            using (Pen pen = new Pen(Color.Blue))
            {
                pen.DashStyle = DashStyle.Dash;
                e.Graphics.DrawRectangle(pen, ZoomAreaRectangle());
            }
        }

        private Rectangle ZoomAreaRectangle()
        {
            // The rectangle is built from the smaller and larger of each coordinate, so it is
            // valid whichever way the user drags. It may be called only while a start point
            // exists.
            Point start = _zoomAreaStart.Value;
            return Rectangle.FromLTRB(Math.Min(start.X, _zoomAreaEnd.X), Math.Min(start.Y, _zoomAreaEnd.Y),
                Math.Max(start.X, _zoomAreaEnd.X), Math.Max(start.Y, _zoomAreaEnd.Y));
        }

        #endregion

        #region Files

        private void buttonItemFileSaveAs_Click(object sender, EventArgs e)
        {
            SaveAs();
        }

        private void buttonItemDownload_Click(object sender, EventArgs e)
        {
            try
            {
                // Download fills the path through ref. The file opens only when Download reports
                // success, and any failure is shown through ExceptionHandler.
                string path = string.Empty;
                if (FileIO.Download(ref path))
                    OpenFile(path);
            }
            catch (Exception exception)
            {
                new ExceptionHandler(exception, "Failed to download the file", this);
            }
        }

        #endregion

        #region Export

        // The measurements list to a CSV file the user picks.
        private void buttonItemExportAll_Click(object sender, EventArgs e)
        {
            ExportToFile(delegate(StreamWriter file)
            {
                summaryView.SummaryView.ExportAll(Program.ConfigSettings.ShowCategories, Program.ConfigSettings.ShowHeight, file, LinkedAnnotations());
            });
        }

        private void buttonItemExportVisible_Click(object sender, EventArgs e)
        {
            // Writes only the rows the summary view is showing, where the button above writes them
            // all.
            ExportToFile(delegate(StreamWriter file)
            {
                summaryView.SummaryView.ExportVisible(Program.ConfigSettings.ShowCategories, Program.ConfigSettings.ShowHeight, file, LinkedAnnotations());
            });
        }

        // The measurement summaries to a CSV file the user picks.
        private void buttonExportSummary_Click(object sender, EventArgs e)
        {
            ExportToFile(delegate(StreamWriter file)
            {
                summaryView.DimensionSummaryView.ExportAll(file);
            });
        }

        /// <summary>
        /// Export > External System (in either Export menu): the measurements and their summaries go
        /// to the outside system (qsExport).
        /// </summary>
        private void buttonRibbonExport_Click(object sender, EventArgs e)
        {
            if (MainFormData == null)
                return;
            try
            {
                string data = string.Empty;
                // Both exports append to the same string through ref, the measurements first and
                // then their summaries. The whole text is then sent under the document's name.
                summaryView.SummaryView.ExportAll(Program.ConfigSettings.ShowCategories, Program.ConfigSettings.ShowHeight, ref data, LinkedAnnotations());
                summaryView.DimensionSummaryView.ExportAll(ref data);
                FileIO.ExportData(MainFormData.DocumentName, data);
            }
            catch (Exception exception)
            {
                new ExceptionHandler(exception, "An error has occurred whilst exporting the measurements", this);
            }
        }

        private void ExportToFile(Action<StreamWriter> export)
        {
            if (MainFormData == null)
                return;

            // The suggested file name is the document's name with a .csv extension.
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "CSV files (*.csv)|*.csv|All files (*.*)|*.*";
            dialog.FileName = GetFileNameNoExtension() + ".csv";
            if (dialog.ShowDialog(this) != DialogResult.OK)
                return;

            try
            {
                // The writer is disposed as soon as the export delegate returns. Errors raised
                // while opening or writing the file are reported rather than thrown.
                using (StreamWriter file = new StreamWriter(dialog.FileName))
                    export(file);
            }
            catch (Exception exception)
            {
                new ExceptionHandler(exception, "An error has occurred whilst exporting the measurements", this);
            }
        }

        // The annotations linked to a measurement: their text goes in the export's Annotation column.
        private List<AnnotationTool> LinkedAnnotations()
        {
            // Callers check MainFormData first. Only annotations with a non-empty LinkedID are
            // kept, so the result is an empty list when nothing is linked.
            List<AnnotationTool> annotations = new List<AnnotationTool>();
            foreach (IMeasurementTool tool in MainFormData.Controller.Tools.Tools)
            {
                AnnotationTool annotation = tool as AnnotationTool;
                if (annotation != null && !string.IsNullOrEmpty(annotation.Measurement.LinkedID))
                    annotations.Add(annotation);
            }
            return annotations;
        }

        #endregion

        #region Print scale

        private void comboPrintScale_SelectedIndexChanged(object sender, EventArgs e)
        {
            ScaleComboBoxItem item = comboPrintScale.SelectedItem as ScaleComboBoxItem;
            // An item whose ActualScaleFactor is NaN, or a selection that is not a
            // ScaleComboBoxItem, leaves the print scale unchanged.
            if (MainFormData == null || item == null || double.IsNaN(item.ActualScaleFactor))
                return;
            MainFormData.PrintTool.PrintScale = item.ActualScaleFactor;
            pagesViewer.Invalidate(true);
        }

        #endregion

        #region Categories

        private void buttonItemManageCategory_Click(object sender, EventArgs e)
        {
            // An empty ID opens maintenance with no list chosen. The categories are reloaded only
            // when CategoryMaintenance returns true.
            if (MainFormData != null && FileIO.CategoryMaintenance(string.Empty))
                ReloadCategories();
        }

        private void buttonItemEditCategory_Click(object sender, EventArgs e)
        {
            // The document's own list is opened for editing, or an empty ID when the document has
            // none.
            if (MainFormData != null && FileIO.CategoryMaintenance(MainFormData.Controller.DocumentCategoryID ?? string.Empty))
                ReloadCategories();
        }

        /// <summary>
        /// Imports a category list and makes it the document's (saved with the measurements).
        /// </summary>
        private void buttonItemOpenCategory_Click(object sender, EventArgs e)
        {
            if (MainFormData == null)
                return;

            string categoryID = MainFormData.Controller.DocumentCategoryID ?? string.Empty;
            List<Category> categoryList = new List<Category>();
            // Both values go in by ref, and the document's fields are set only when the import
            // returns true.
            if (FileIO.ImportCategory(ref categoryID, ref categoryList))
            {
                MainFormData.Controller.DocumentCategoryID = categoryID;
                MainFormData.Controller.IsDirty = true;
                _masterCategoryList = categoryList;
                DisplayCategories(categoryList);
                // The empty category is added after DisplayCategories has been called and before
                // the summary view loads the list, so it heads the summary's list.
                _masterCategoryList.Insert(0, new Category(string.Empty, false));
                summaryView.LoadCategories(_masterCategoryList);
            }
        }

        // The document's category list again (or the last one used) after the lists were edited.
        private void ReloadCategories()
        {
            // Callers check MainFormData first. A document without its own category ID falls back
            // to the last used categories.
            if (!string.IsNullOrEmpty(MainFormData.Controller.DocumentCategoryID))
                LoadCategories(MainFormData.Controller.DocumentCategoryID);
            else
                LoadLastUsedCategories();
        }

        #endregion
    }
}
