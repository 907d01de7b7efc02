/*
 * The measurement pane: the dimensions table (SummaryView) fills it, with the calibration list and
 * the measurement summary tree below, each behind a splitter. It hands the controller, loading,
 * clearing and scale changes on to all three lists, follows the controller's active tools in them,
 * and supplies the table's in-place editors.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Welretix.ElementData;
using Welretix.ElementData.Interfaces;

namespace Welretix.UI
{
    public class ucDimensionsView : UserControl
    {
        private SummaryView summaryView;
        private ucCalibrationView calibrationView;
        private ucDimensionSummaryView dimensionSummaryView;
        private Splitter calibrationSplitter;
        private Splitter summarySplitter;
        private Controller controller;

        public ucDimensionsView()
        {
            summaryView = new SummaryView();
            summaryView.Dock = DockStyle.Fill;
            // One editor per column of the table, by column index: Category and Units pick from a
            // list, Element and Details take free text; the other columns are not edited in place.
            summaryView.Editors = new Control[]
            {
                null,
                CreateListEditor(),
                null,
                CreateListEditor(),
                null,
                new TextBox(),
                new TextBox()
            };

            summaryView.KeyDown += delegate(object sender, KeyEventArgs e) { summaryView.OnKeyPress(e.KeyCode); };
            summaryView.MouseClick += delegate
            {
                SelectOnPage(summaryView.SelectedItems.Cast<ListViewItem>().Select(i => controller.Tools.FindMeasurementTool(i.Tag as IMeasurement)));
            };

            calibrationView = new ucCalibrationView();
            calibrationView.Dock = DockStyle.Bottom;
            calibrationView.Height = 80;

            dimensionSummaryView = new ucDimensionSummaryView();
            dimensionSummaryView.Dock = DockStyle.Bottom;
            dimensionSummaryView.Height = 120;
            // A summary clicked selects the measurements it sums up.
            dimensionSummaryView.SelectedIndexChanged += delegate
            {
                List<string> ids = dimensionSummaryView.SelectedItems.SelectMany(i => ((MeasurementSummary)i.Tag).ItemIDs).ToList();
                SelectOnPage(controller.Tools.Tools.Where(t => ids.Contains(t.IMeasurement.ID)));
            };

            calibrationSplitter = new Splitter();
            calibrationSplitter.Dock = DockStyle.Bottom;
            summarySplitter = new Splitter();
            summarySplitter.Dock = DockStyle.Bottom;

            // Docking goes from the last control added to the first: the summary tree sits at the
            // bottom, the calibrations above it and the table fills what is left.
            Controls.Add(summaryView);
            Controls.Add(calibrationSplitter);
            Controls.Add(calibrationView);
            Controls.Add(summarySplitter);
            Controls.Add(dimensionSummaryView);
        }

        private static ComboBox CreateListEditor()
        {
            ComboBox comboBox = new ComboBox();
            comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            return comboBox;
        }

        public Controller Controller
        {
            set
            {
                controller = value;
                summaryView.Controller = value;
                calibrationView.Controller = value;
                dimensionSummaryView.Controller = value;
                value.toolChange += new ActiveToolChange(ActiveToolChange);
            }
        }

        // The measurements picked in a list become the selection on the page.
        private void SelectOnPage(IEnumerable<IMeasurementTool> tools)
        {
            List<IMeasurementTool> selected = tools.Where(t => t != null).ToList();
            if (selected.Count == 0)
                return;
            controller.SelectAll(selected[0]);
            controller.AddActiveTool(selected);
            controller.PDFView.Invalidate(null);
        }

        private void ActiveToolChange(List<IMeasurementTool> tools)
        {
            summaryView.ActiveToolChange(tools);
            calibrationView.ActiveToolChange(tools);
            dimensionSummaryView.ActiveToolChange(tools);
        }

        /// <summary>
        /// The measurements table and the measurement summary tree (the ribbon exports them).
        /// </summary>
        public SummaryView SummaryView
        {
            get { return summaryView; }
        }

        public ucDimensionSummaryView DimensionSummaryView
        {
            get { return dimensionSummaryView; }
        }

        /// <summary>
        /// True while a cell of the table is being edited in place.
        /// </summary>
        public bool Editing
        {
            get { return summaryView.Editing; }
        }

        public void Load(ToolCollection toolCollection, int pageIndex)
        {
            summaryView.Load(toolCollection, pageIndex);
            calibrationView.Load(toolCollection, pageIndex);
            dimensionSummaryView.Load(toolCollection, pageIndex);
        }

        public void LoadCategories(List<Category> categories)
        {
            summaryView.LoadCategories(categories);
        }

        public void ClearItems()
        {
            summaryView.Clear();
            calibrationView.Clear();
            dimensionSummaryView.ClearItems();
        }

        public void ScaleSettingChanged()
        {
            summaryView.ScaleSettingChanged();
            calibrationView.ScaleSettingChanged();
            dimensionSummaryView.ScaleSettingChanged();
        }

        public bool DisplaySummary
        {
            set
            {
                dimensionSummaryView.Visible = value;
                summarySplitter.Visible = value;
            }
        }

        public bool DisplayCalibrations
        {
            set
            {
                calibrationView.Visible = value;
                calibrationSplitter.Visible = value;
            }
        }

        public bool DisplayCategories
        {
            set { summaryView.DisplayCategories = value; }
        }

        /// <summary>
        /// The program's mode: the table and the calibration list hide what the mode does not show.
        /// </summary>
        public eOperationMode OperationMode
        {
            set
            {
                summaryView.OperationMode = value;
                calibrationView.OperationMode = value;
            }
        }
    }
}
