using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using DevComponents.DotNetBar;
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
        // The most recently saved documents kept in the settings.
        private const int MaxRecentDocuments = 10;

        // Resolution of a page exported to an image.
        private const float ExportDpi = 150f;

        private ContextMenuStrip _contextMenu;

        [DllImport("user32.dll")]
        private static extern bool GetWindowRect(HandleRef hWnd, out Rectangle lpRect);

        [DllImport("user32.dll")]
        private static extern bool SetWindowPos(IntPtr hWnd, int hWndInsertAfter, int X, int Y, int cx, int cy, int uFlags);

        #region Settings and layout

        /// <summary>
        /// Sets the ribbon's options from the user's settings.
        /// </summary>
        private void LoadOptions()
        {
            AppSettings settings = Program.ConfigSettings;

            chkShowAll.Checked = settings.showMeasurmentLines;
            chkShowMeasurements.Checked = settings.ShowMeasurments;
            chkShowCounts.Checked = settings.ShowCounts;
            chkShowLines.Checked = settings.ShowLines;
            chkShowArea.Checked = settings.ShowAreas;
            chkShowAnnotations.Checked = settings.ShowAnnotations;
            chkShowPaths.Checked = settings.ShowPaths;
            chkAutoScroll.Checked = settings.AutoScroll;
            chkShowSummary.Checked = settings.ShowMeasurementSummary;
            chkShowCalibrations.Checked = settings.ShowCalibrations;
            chkShowRulers.Checked = settings.ShowRulers;
            chkShowGrid.Checked = settings.ShowGrid;
            chkShowCategory.Checked = settings.ShowCategories;
            chkFractionalDisplay.Checked = settings.FractionalDisplay;
            chkShowAreaMeasurements.Checked = settings.ShowAreaMeasurements;
            chkShowCountMeasurement.Checked = settings.ShowCountMeasurements;
            chkShowLineMeasurements.Checked = settings.ShowLineMeasurements;
            chkShowPathMeasurements.Checked = settings.ShowPathMeasurements;
            chkShowHeight.Checked = settings.ShowHeight;

            summaryView.DisplaySummary = settings.ShowMeasurementSummary;
            summaryView.DisplayCalibrations = settings.ShowCalibrations;
            summaryView.DisplayCategories = settings.ShowCategories;
            topRulerControl.Visible = settings.ShowRulers;
            leftRulerControl.Visible = settings.ShowRulers;

            // Values up to 20 mean the drawing is shown as it is (see OpenFile).
            sliderPdfAlpha.Value = settings.pdfOpacity > 20 ? settings.pdfOpacity : 100;
            sliderPdfAlpha.Text = "Drawing Opacity: " + sliderPdfAlpha.Value;
            sliderItemArea.Value = settings.AreaOpacity;
            sliderItemArea.Text = "Area Opacity: " + sliderItemArea.Value;

            colorCombControlAreaColour.BackColor = settings.LastUsedAreaColour.Value;
            colorCombControlPathColour.BackColor = settings.LastUsedPathColour.Value;
            colorCombControlLineColour.BackColor = settings.LastUsedLineColour.Value;
            colorCombControlCount.BackColor = settings.LastUsedCountColour.Value;
            colorCombControlAnnotation.BackColor = settings.LastUsedAnnotationColour.Value;

            // The decimals of the units list (comboBoxUnits_SelectedIndexChanged gives them to the unit chosen).
            if (comboBoxUnitPrecision.Items.Count == 0)
            {
                for (int precision = 0; precision <= 5; precision++)
                    comboBoxUnitPrecision.Items.Add(precision.ToString());
            }
            comboBoxUnitPrecision.SelectedIndex = Math.Max(0, Math.Min(settings.UnitPrecision, comboBoxUnitPrecision.Items.Count - 1));

            LineWeightInput.LengthUnit = LengthUnits.Millimetres;   // a weight is a plain number: shown as is
            LineWeightInput.MeasurementHeight = settings.LineWidth;
            WallHeightInput.LengthUnit = DefaultUnits;
            WallHeightInput.MeasurementHeight = settings.Height;
        }

        /// <summary>
        /// Puts the window and its panes where they were when the program closed last.
        /// </summary>
        private void LoadLayout()
        {
            AppSettings settings = Program.ConfigSettings;

            StartPosition = FormStartPosition.Manual;
            Location = new Point(settings.WindowLocation.X, settings.WindowLocation.Y);
            Size = new Size(settings.WindowSize.X, settings.WindowSize.Y);
            _lastFormSize = Size;
            if (settings.WindowState != FormWindowState.Minimized)
                WindowState = settings.WindowState;

            RestorePane(barPages, settings.PagesPane);
            RestorePane(barSummary, settings.SummaryPane);
            ShowPages(settings.ShowPages);
            ShowSummary(settings.showSummary);
        }

        /// <summary>
        /// Keeps the window's and the panes' layout in the settings (when the program closes).
        /// </summary>
        private void SaveLayout()
        {
            AppSettings settings = Program.ConfigSettings;

            settings.WindowState = WindowState == FormWindowState.Minimized ? FormWindowState.Normal : WindowState;
            Rectangle bounds = WindowState == FormWindowState.Normal ? Bounds : RestoreBounds;
            settings.WindowLocation = new Point(bounds.X, bounds.Y);
            settings.WindowSize = new Point(bounds.Width, bounds.Height);

            settings.PagesPane = SavePane(barPages);
            settings.SummaryPane = SavePane(barSummary);
            settings.ShowPages = barPages.Visible;
            settings.showSummary = barSummary.Visible;

            Program.SaveSettings();
        }

        private static ControlDocker SavePane(Bar bar)
        {
            ControlDocker docker = new ControlDocker();
            docker.Style = bar.DockSide;
            docker.State = eBarState.Docked;
            docker.DockedLocation = bar.Location;
            docker.Width = bar.Width;
            docker.Height = bar.Height;
            return docker;
        }

        private static void RestorePane(Bar bar, ControlDocker docker)
        {
            if (docker == null || docker.Width <= 0 || docker.Height <= 0)
                return;

            if (docker.Style != eDockSide.None)
                bar.DockSide = docker.Style;
            if (bar.DockSide == eDockSide.Left || bar.DockSide == eDockSide.Right)
                bar.Width = docker.Width;
            else if (bar.DockSide == eDockSide.Top || bar.DockSide == eDockSide.Bottom)
                bar.Height = docker.Height;
            else if (bar.DockSide == eDockSide.None)
                bar.Bounds = new Rectangle(docker.DockedLocation, new Size(docker.Width, docker.Height));
        }

        /// <summary>
        /// Shows or hides the pane of page thumbnails.
        /// </summary>
        private void ShowPages(bool show)
        {
            barPages.Visible = show;
            chkShowPages.Checked = show;
        }

        /// <summary>
        /// Shows or hides the pane of the measurements' summary.
        /// </summary>
        private void ShowSummary(bool show)
        {
            barSummary.Visible = show;
            chkShowDimensions.Checked = show;
        }

        /// <summary>
        /// Puts the saved document first in the settings' list of recent documents.
        /// </summary>
        private void SaveRecentFile(string path)
        {
            List<string> recent = Program.ConfigSettings.RecentDocuments;
            recent.RemoveAll(p => string.Compare(p, path, true) == 0);
            recent.Insert(0, path);
            if (recent.Count > MaxRecentDocuments)
                recent.RemoveRange(MaxRecentDocuments, recent.Count - MaxRecentDocuments);
            Program.SaveSettings();
            LoadRecentFiles();
        }

        /// <summary>
        /// Lists the recent documents in the File menu; one clicked opens as Open opens it.
        /// </summary>
        private void LoadRecentFiles()
        {
            buttonItemRecentDocuments.SubItems.Clear();
            foreach (string path in Program.ConfigSettings.RecentDocuments)
            {
                ButtonItem item = new ButtonItem(null, path);
                item.Click += delegate { OpenFile(path); };
                buttonItemRecentDocuments.SubItems.Add(item);
            }
            buttonItemRecentDocuments.Enabled = buttonItemRecentDocuments.SubItems.Count > 0;
        }

        private ColourDialogEx InitialiseColourDialog(Control colourSwatch)
        {
            ColourDialogEx dialog = new ColourDialogEx();
            dialog.Color = colourSwatch.BackColor;
            dialog.CustomColors = Program.ConfigSettings.CustomColours;
            return dialog;
        }

        #endregion

        #region Undo and selection

        private void SetUndoButtons()
        {
            IActionRecorder recorder = MainFormData != null && MainFormData.TallPdfView != null
                ? MainFormData.TallPdfView.ActionRecorder : null;
            bool editable = _operationMode != eOperationMode.Print;
            buttonUndo.Enabled = editable && recorder != null && recorder.CanUndo;
            buttonRedo.Enabled = editable && recorder != null && recorder.CanRedo;
        }

        /// <summary>
        /// An action was done, undone or removed: the document has changed.
        /// </summary>
        private void UndoListUpdated(IAction action)
        {
            if (MainFormData != null && MainFormData.Controller != null)
                MainFormData.Controller.IsDirty = true;
            SetUndoButtons();
        }

        /// <summary>
        /// The selection changed: Delete works on what is selected, and Dalvolio is told whether
        /// it can take it.
        /// </summary>
        private void SelectionChangedHandler(IModifierBase modifier)
        {
            List<IMeasurementTool> selected = MainFormData != null && MainFormData.Controller != null
                ? MainFormData.Controller.ActiveTools : new List<IMeasurementTool>();
            buttonDelete.Enabled = selected.Count > 0 && _operationMode != eOperationMode.Print;
            if (_dalvolio != null)
                _dalvolio.ActiveToolChange(selected);
        }

        /// <summary>
        /// Deletes the selected measurements, as one action that can be undone.
        /// </summary>
        private void DeleteTool()
        {
            if (MainFormData == null || MainFormData.Controller.ActiveTools.Count == 0)
                return;

            Controller controller = MainFormData.Controller;
            controller.PDFView.ActionRecorder.Add(new DeleteToolAction(controller, controller.ActiveTools), true);
            controller.ActiveTool = null;
            SelectionChangedHandler(null);
        }

        #endregion

        #region Context menu

        /// <summary>
        /// The right-click menu for the selected measurements, at the given screen point.
        /// </summary>
        private void GenerateContextMenu(Point screenLocation)
        {
            if (MainFormData == null || _operationMode == eOperationMode.Print)
                return;

            Controller controller = MainFormData.Controller;
            List<IMeasurementTool> selected = controller.ActiveTools;
            if (selected.Count == 0)
                return;

            bool measurementSelected = false, annotationSelected = false;
            foreach (IMeasurementTool tool in selected)
            {
                if (tool is AnnotationTool)
                    annotationSelected = true;
                else if (tool is PathTool || tool is AreaTool)
                    measurementSelected = true;
            }

            if (_contextMenu != null)
                _contextMenu.Dispose();
            _contextMenu = new ContextMenuStrip();

            if (controller.ActiveTool.CanBeReOpened)
                _contextMenu.Items.Add(controller.ActiveTool is AnnotationTool ? "Edit Text" : "Edit", null, EditToolText);
            _contextMenu.Items.Add("Set Colour...", null, OnSetToolColour);
            _contextMenu.Items.Add("Set Line Weight...", null, OnSetToolLineWidth);
            if (_operationMode != eOperationMode.ExportOnly && _operationMode != eOperationMode.Calibration)
                _contextMenu.Items.Add("Set Height...", null, OnSetMeasurementHeight);
            if (measurementSelected && annotationSelected)
                _contextMenu.Items.Add("Link", null, delegate { controller.LinkTools(); });
            if (annotationSelected)
                _contextMenu.Items.Add("Unlink", null, delegate { controller.UnLinkTools(); });
            AnnotationTool note = selected.Count == 1 ? controller.ActiveTool as AnnotationTool : null;
            if (note != null)
            {
                _contextMenu.Items.Add("Rotate Left", null, delegate { note.Rotate(false); controller.IsDirty = true; pagesViewer.Invalidate(true); });
                _contextMenu.Items.Add("Rotate Right", null, delegate { note.Rotate(true); controller.IsDirty = true; pagesViewer.Invalidate(true); });
            }
            bool hidden = controller.ActiveTool.Hidden;
            _contextMenu.Items.Add(hidden ? "Show" : "Hide", null, delegate { controller.SetActiveToolVisibility(!hidden); });
            _contextMenu.Items.Add("Create Summary...", null, OnCreateSummary);
            if (_dalvolio != null)
            {
                ToolStripItem export = _contextMenu.Items.Add("Export to Dalvolio", null, _dalvolio.OnExportSelected);
                export.Enabled = selected.Count == 1 && _dalvolio.SelectedToolHandled(selected[0]);
            }
            _contextMenu.Items.Add(new ToolStripSeparator());
            _contextMenu.Items.Add("Delete", null, delegate { DeleteTool(); });

            _contextMenu.Show(screenLocation);
        }

        private void OnSetToolColour(object sender, EventArgs e)
        {
            if (MainFormData == null || MainFormData.Controller.ActiveTool == null)
                return;

            ColourDialogEx colourDialog = new ColourDialogEx();
            colourDialog.Color = MainFormData.Controller.ActiveTool.Colour ?? Color.Black;
            colourDialog.CustomColors = Program.ConfigSettings.CustomColours;
            if (colourDialog.ShowDialog() == DialogResult.OK)
            {
                Program.ConfigSettings.CustomColours = colourDialog.CustomColors;
                Program.SaveSettings();
                MainFormData.Controller.SetToolColour(colourDialog.Color);
            }
        }

        private void OnSetToolLineWidth(object sender, EventArgs e)
        {
            if (MainFormData == null || MainFormData.Controller.ActiveTool == null)
                return;

            int lineWidth = MainFormData.Controller.ActiveTool.LineWidth;
            if (SetLineWidth(Control.MousePosition, ref lineWidth))
                MainFormData.Controller.SetLineWidth(lineWidth);
        }

        #endregion

        #region View

        /// <summary>
        /// Zooms in or out one step around the given point of the viewer.
        /// </summary>
        private void Zoom(bool zoomIn, MouseEventArgs at)
        {
            if (!document.HasDocument)
                return;

            PointF point = pagesViewer.Client2Page(new PointF(at.X, at.Y));

            if (zoomIn)
                pagesViewer.ZoomIn(point.X, point.Y);
            else
                pagesViewer.ZoomOut(point.X, point.Y);
        }

        /// <summary>
        /// Sets both rulers to the current page as it lies on the screen, marked in the page's
        /// units at the page's scale.
        /// </summary>
        private void UpdateRulers()
        {
            if (MainFormData == null || !document.HasDocument)
                return;
            int pageIndex = pagesViewer.CurrentPageIndex;
            if (pageIndex < 0)
                return;

            Page page = document.Pages[pageIndex];
            RectangleF shown;
            using (Matrix pageToClient = MainFormData.TallPdfView.Page2ClientTransform(page))
                shown = PageClientBounds(page, pageToClient);
            Point screenTopLeft = pagesViewer.PointToScreen(new Point((int)shown.Left, (int)shown.Top));
            Point screenBottomRight = pagesViewer.PointToScreen(new Point((int)shown.Right, (int)shown.Bottom));

            // The page's width and height as shown, in the page's units at a scale of 1:1.
            IScaleSettings settings = MainFormData.TallPdfView.ScaleSettings(pageIndex);
            LengthUnits units = settings.LengthUnits ?? DefaultUnits;
            bool turned = page.Orientation == TallComponents.PDF.Orientation.Rotate90 ||
                          page.Orientation == TallComponents.PDF.Orientation.Rotate270;
            double width = LengthUnits.Inches.ConvertLength((turned ? page.Height : page.Width) / 72.0, units);
            double height = LengthUnits.Inches.ConvertLength((turned ? page.Width : page.Height) / 72.0, units);

            topRulerControl.SetRange(screenTopLeft, screenBottomRight, width, height, settings.PageScale);
            leftRulerControl.SetRange(screenTopLeft, screenBottomRight, width, height, settings.PageScale);
        }

        #endregion

        #region Scale and print

        /// <summary>
        /// After a document is loaded: looks once for a scale written on the page (e.g. "1:100 @
        /// A1") when the page has none, then shows the page's scale and units in the ribbon and
        /// the pages with their measurements.
        /// </summary>
        private void UpdatePageScaleSettings()
        {
            if (MainFormData == null)
                return;
            int pageIndex = MainFormData.TallPdfView.GetCurrentPageIndex();
            if (pageIndex < 0)
                return;

            IScaleSettings settings = MainFormData.TallPdfView.ScaleSettings(pageIndex);
            if (!settings.HasTriedAutoCalc)
            {
                settings.HasTriedAutoCalc = true;
                if (!settings.PageScale.HasValue)
                {
                    new AutoScaleFinder(MainFormData.TallPdfView.GetPage(pageIndex), settings).Execute();

                    ScaleSettings found = settings as ScaleSettings;
                    if (found != null && found.PageScale.HasValue)
                    {
                        found.NonCalibrationScale = found.PageScale;
                        found.NonCalibrationSource = ScaleSource.AutoDetect;
                        found.RaiseChangedEvent();
                    }
                }
            }

            if (_operationMode != eOperationMode.MeasureOnly)
                SetupWarningBox(settings);   // the page's scale state, e.g. "not set", from the start
            UpdatePageScaleCombo(settings.PageScale);
            if (settings.LengthUnits != null)
            {
                updatePageScaleUnits(settings.LengthUnits);
                WallHeightInput.LengthUnit = settings.LengthUnits;
            }

            // The pages may have been painted before the measurements were loaded (while a
            // question was shown), so they are painted again with them.
            pagesViewer.Invalidate(true);
            thumbnailsViewer1.Invalidate(true);
        }

        /// <summary>
        /// Prints at the page's scale once the page has one, and shows the paper in use (the
        /// print page must follow the scale of the page it is laid over).
        /// </summary>
        private void UpdatePapersize()
        {
            if (MainFormData == null)
                return;

            double? pageScale = MainFormData.TallPdfView.ScaleSettings(MainFormData.TallPdfView.GetCurrentPageIndex()).PageScale;
            if (pageScale.HasValue)
                MainFormData.PrintTool.PrintScale = pageScale.Value;

            if (MainFormData.PrintTool.PageSettings.PaperSize != null)
                UpdatePaperSizeListInRibbon(MainFormData.PrintTool.PageSettings.PaperSize);
        }

        /// <summary>
        /// Exports the current page with its measurements as an image: to a PDF file the user
        /// names, or else to the clipboard.
        /// </summary>
        private void ExportPage(bool toFile)
        {
            if (MainFormData == null)
                return;

            int pageIndex = MainFormData.TallPdfView.GetCurrentPageIndex();
            if (pageIndex < 0)
                return;

            string fileName = null;
            if (toFile)
            {
                SaveFileDialog dialog = new SaveFileDialog();
                dialog.Filter = "PDF file (*.pdf)|*.pdf";
                dialog.FileName = GetFileNameNoExtension() + " - page " + (pageIndex + 1) + ".pdf";
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                fileName = dialog.FileName;
            }

            Cursor = Cursors.WaitCursor;
            try
            {
                using (Bitmap image = RenderPage(pageIndex))
                {
                    if (fileName != null)
                        SaveAsPdf(image, fileName);
                    else
                        Clipboard.SetImage(image);
                }
            }
            catch (Exception exception)
            {
                new ExceptionHandler(exception, "An error has occurred whilst exporting the page", this);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>The image as the one page of a PDF, as large as the page it shows.</summary>
        private static void SaveAsPdf(Bitmap image, string fileName)
        {
            using (PdfSharp.Pdf.PdfDocument pdf = new PdfSharp.Pdf.PdfDocument())
            using (System.IO.MemoryStream png = new System.IO.MemoryStream())
            {
                image.Save(png, ImageFormat.Png);
                png.Position = 0;
                PdfSharp.Pdf.PdfPage page = pdf.AddPage();
                page.Width = PdfSharp.Drawing.XUnit.FromPoint(image.Width * 72.0 / image.HorizontalResolution);
                page.Height = PdfSharp.Drawing.XUnit.FromPoint(image.Height * 72.0 / image.VerticalResolution);
                using (PdfSharp.Drawing.XGraphics graphics = PdfSharp.Drawing.XGraphics.FromPdfPage(page))
                using (PdfSharp.Drawing.XImage picture = PdfSharp.Drawing.XImage.FromStream(png))
                    graphics.DrawImage(picture, 0, 0, page.Width.Point, page.Height.Point);
                pdf.Save(fileName);
            }
        }

        /// <summary>
        /// Draws the whole page as shown (turned as on screen) with its measurements, at ExportDpi.
        /// </summary>
        private Bitmap RenderPage(int pageIndex)
        {
            Page page = document.Pages[pageIndex];
            Matrix pageToClient = MainFormData.TallPdfView.Page2ClientTransform(page);
            RectangleF shown = PageClientBounds(page, pageToClient);

            // The page as the viewer shows it, its top left corner at the image's, in points scaled
            // to ExportDpi (the viewer's client pixels are points times the zoom).
            float scale = (float)(ExportDpi / 72 / pagesViewer.ZoomFactor);
            Bitmap image = new Bitmap((int)Math.Ceiling(shown.Width * scale), (int)Math.Ceiling(shown.Height * scale));
            image.SetResolution(ExportDpi, ExportDpi);
            using (pageToClient)
            using (Graphics graphics = Graphics.FromImage(image))
            {
                graphics.Clear(Color.White);
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                graphics.ScaleTransform(scale, scale);
                graphics.TranslateTransform(-shown.Left, -shown.Top);
                graphics.MultiplyTransform(pageToClient);
                TallPdfView.DrawPage(page, graphics);
                MainFormData.TallPdfView.DrawTools(graphics, pageIndex, MainFormData.Controller.Tools.ToListITool(),
                    Program.ConfigSettings.ShowMeasurments);
            }
            return image;
        }

        /// <summary>
        /// The client rectangle that holds the page as shown (turned as on screen).
        /// </summary>
        private static RectangleF PageClientBounds(Page page, Matrix pageToClient)
        {
            PointF[] corners = {
                new PointF(0, 0), new PointF((float)page.Width, 0),
                new PointF(0, (float)page.Height), new PointF((float)page.Width, (float)page.Height) };
            pageToClient.TransformPoints(corners);
            float left = float.MaxValue, top = float.MaxValue, right = float.MinValue, bottom = float.MinValue;
            foreach (PointF corner in corners)
            {
                left = Math.Min(left, corner.X);
                top = Math.Min(top, corner.Y);
                right = Math.Max(right, corner.X);
                bottom = Math.Max(bottom, corner.Y);
            }
            return RectangleF.FromLTRB(left, top, right, bottom);
        }

        #endregion
    }
}
