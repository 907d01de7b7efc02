// The main window's controls: the ribbon (application menu, quick-access buttons, the Home, View and
// Scale & Print tabs with their bars), the warning strip, the page viewer between its rulers, the
// pages and measurements panes, the status bar and the timers, and the events they raise.
namespace Welretix
{
    partial class MainForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.ribbonControl1 = new DevComponents.DotNetBar.RibbonControl();
            this.ribbonPanel1 = new DevComponents.DotNetBar.RibbonPanel();
            this.ribbonPanel2 = new DevComponents.DotNetBar.RibbonPanel();
            this.ribbonPanelScalePrint = new DevComponents.DotNetBar.RibbonPanel();
            this.applicationButton1 = new DevComponents.DotNetBar.ApplicationButton();
            this.fileOpenMenu = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItemFileSave = new DevComponents.DotNetBar.ButtonItem();
            this.buttonPearlSaveAs = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItemFileExportAll = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItemFileExportVisible = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItemFileExportSystem = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItemFileExport = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItemFilePrint = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItemFileClose = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItemRecentDocuments = new DevComponents.DotNetBar.ButtonItem();
            this.fileExit = new DevComponents.DotNetBar.ButtonItem();
            this.buttonSave = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItemClose = new DevComponents.DotNetBar.ButtonItem();
            this.ribbonTabHome = new DevComponents.DotNetBar.RibbonTabItem();
            this.ribbonTabView = new DevComponents.DotNetBar.RibbonTabItem();
            this.ribbonTabScalePrint = new DevComponents.DotNetBar.RibbonTabItem();
            this.buttonSelectTool = new DevComponents.DotNetBar.ButtonItem();
            this.buttonSingleLineTool = new DevComponents.DotNetBar.ButtonItem();
            this.buttonPathTool = new DevComponents.DotNetBar.ButtonItem();
            this.buttonAreaTool = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItemCount = new DevComponents.DotNetBar.ButtonItem();
            this.buttonAnnotationTool = new DevComponents.DotNetBar.ButtonItem();
            this.labelLineWidthCaption = new DevComponents.DotNetBar.LabelItem();
            this.controlContainerLineWeight = new DevComponents.DotNetBar.ControlContainerItem();
            this.itemContainerLineWeight = new DevComponents.DotNetBar.ItemContainer();
            this.lblMeasurementHeight = new DevComponents.DotNetBar.LabelItem();
            this.controlContainerWallHeight = new DevComponents.DotNetBar.ControlContainerItem();
            this.itemContainerWallHeight = new DevComponents.DotNetBar.ItemContainer();
            this.itemContainerLineWt = new DevComponents.DotNetBar.ItemContainer();
            this.ribbonBarTools = new DevComponents.DotNetBar.RibbonBar();
            this.labelItemDrawingScale = new DevComponents.DotNetBar.LabelItem();
            this.comboBoxPageScale = new DevComponents.DotNetBar.ComboBoxItem();
            this.itemContainerPageScale = new DevComponents.DotNetBar.ItemContainer();
            this.labelItemCalibrationUnits = new DevComponents.DotNetBar.LabelItem();
            this.comboBoxUnits = new DevComponents.DotNetBar.ComboBoxItem();
            this.comboBoxUnitPrecision = new DevComponents.DotNetBar.ComboBoxItem();
            this.itemContainerUnits = new DevComponents.DotNetBar.ItemContainer();
            this.switchButtonUnits = new DevComponents.DotNetBar.SwitchButtonItem();
            this.chkFractionalDisplay = new DevComponents.DotNetBar.CheckBoxItem();
            this.itemContainerUnitSystem = new DevComponents.DotNetBar.ItemContainer();
            this.buttonCalibrationTool = new DevComponents.DotNetBar.ButtonItem();
            this.buttonCalibrateApplyTo = new DevComponents.DotNetBar.ButtonItem();
            this.ribbonBarCalibration = new DevComponents.DotNetBar.RibbonBar();
            this.buttonHomeZoomIn = new DevComponents.DotNetBar.ButtonItem();
            this.buttonHomeZoomOut = new DevComponents.DotNetBar.ButtonItem();
            this.buttonHomeZoomAll = new DevComponents.DotNetBar.ButtonItem();
            this.ribbonBarHomeZoom = new DevComponents.DotNetBar.RibbonBar();
            this.buttonUndo = new DevComponents.DotNetBar.ButtonItem();
            this.buttonRedo = new DevComponents.DotNetBar.ButtonItem();
            this.buttonClearAll = new DevComponents.DotNetBar.ButtonItem();
            this.ribbonBarEdit = new DevComponents.DotNetBar.RibbonBar();
            this.buttonDelete = new DevComponents.DotNetBar.ButtonItem();
            this.ribbonBarDelete = new DevComponents.DotNetBar.RibbonBar();
            this.buttonSetSquare = new DevComponents.DotNetBar.ButtonItem();
            this.buttonMagnet = new DevComponents.DotNetBar.ButtonItem();
            this.ribbonBarExtra = new DevComponents.DotNetBar.RibbonBar();
            this.buttonItemDalvolio = new DevComponents.DotNetBar.ButtonItem();
            this.ribbonBarDalvolio = new DevComponents.DotNetBar.RibbonBar();
            this.ribbonBarRepair = new DevComponents.DotNetBar.RibbonBar();
            this.buttonRibbonOpen = new DevComponents.DotNetBar.ButtonItem();
            this.buttonRibbonSave = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItemExportAll = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItemExportVisible = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItemExportPDF = new DevComponents.DotNetBar.ButtonItem();
            this.buttonExportSummary = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItemExportSystem = new DevComponents.DotNetBar.ButtonItem();
            this.buttonRibbonExport = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItemFileSaveAs = new DevComponents.DotNetBar.ButtonItem();
            this.buttonClose = new DevComponents.DotNetBar.ButtonItem();
            this.ribbonBarFile = new DevComponents.DotNetBar.RibbonBar();
            this.chkShowAll = new DevComponents.DotNetBar.CheckBoxItem();
            this.chkShowPages = new DevComponents.DotNetBar.CheckBoxItem();
            this.chkShowDimensions = new DevComponents.DotNetBar.CheckBoxItem();
            this.chkShowSummary = new DevComponents.DotNetBar.CheckBoxItem();
            this.chkShowCalibrations = new DevComponents.DotNetBar.CheckBoxItem();
            this.chkShowCategory = new DevComponents.DotNetBar.CheckBoxItem();
            this.chkShowRulers = new DevComponents.DotNetBar.CheckBoxItem();
            this.chkShowGrid = new DevComponents.DotNetBar.CheckBoxItem();
            this.chkAutoScroll = new DevComponents.DotNetBar.CheckBoxItem();
            this.ribbonBarShow = new DevComponents.DotNetBar.RibbonBar();
            this.chkShowLines = new DevComponents.DotNetBar.CheckBoxItem();
            this.chkShowPaths = new DevComponents.DotNetBar.CheckBoxItem();
            this.chkShowArea = new DevComponents.DotNetBar.CheckBoxItem();
            this.chkShowCounts = new DevComponents.DotNetBar.CheckBoxItem();
            this.chkShowAnnotations = new DevComponents.DotNetBar.CheckBoxItem();
            this.sliderItemArea = new DevComponents.DotNetBar.SliderItem();
            this.ribbonBarShowElements = new DevComponents.DotNetBar.RibbonBar();
            this.chkShowMeasurements = new DevComponents.DotNetBar.CheckBoxItem();
            this.chkShowLineMeasurements = new DevComponents.DotNetBar.CheckBoxItem();
            this.chkShowPathMeasurements = new DevComponents.DotNetBar.CheckBoxItem();
            this.chkShowAreaMeasurements = new DevComponents.DotNetBar.CheckBoxItem();
            this.chkShowCountMeasurement = new DevComponents.DotNetBar.CheckBoxItem();
            this.chkShowHeight = new DevComponents.DotNetBar.CheckBoxItem();
            this.ribbonBarShowMeasurements = new DevComponents.DotNetBar.RibbonBar();
            this.buttonZoomIn = new DevComponents.DotNetBar.ButtonItem();
            this.buttonZoomOut = new DevComponents.DotNetBar.ButtonItem();
            this.buttonZoomArea = new DevComponents.DotNetBar.ButtonItem();
            this.buttonZoomActual = new DevComponents.DotNetBar.ButtonItem();
            this.buttonZoomWidth = new DevComponents.DotNetBar.ButtonItem();
            this.buttonZoomAll = new DevComponents.DotNetBar.ButtonItem();
            this.buttonRotateAntiClockwise = new DevComponents.DotNetBar.ButtonItem();
            this.buttonRotateClockwise = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItemTransform = new DevComponents.DotNetBar.ButtonItem();
            this.comboBoxTransformation = new DevComponents.DotNetBar.ComboBoxItem();
            this.ribbonBarZoom = new DevComponents.DotNetBar.RibbonBar();
            this.sliderPdfAlpha = new DevComponents.DotNetBar.SliderItem();
            this.ribbonBarDrawing = new DevComponents.DotNetBar.RibbonBar();
            this.comboBoxItemFontName = new DevComponents.DotNetBar.ComboBoxItem();
            this.comboBoxItemFontSize = new DevComponents.DotNetBar.ComboBoxItem();
            this.controlContainerFontColour = new DevComponents.DotNetBar.ControlContainerItem();
            this.itemContainerFontSize = new DevComponents.DotNetBar.ItemContainer();
            this.ribbonBarFont = new DevComponents.DotNetBar.RibbonBar();
            this.labelItemDisplayCategories = new DevComponents.DotNetBar.LabelItem();
            this.controlContainerCategoryList = new DevComponents.DotNetBar.ControlContainerItem();
            this.itemContainerCategoryList = new DevComponents.DotNetBar.ItemContainer();
            this.buttonItemManageCategory = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItemEditCategory = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItemOpenCategory = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItemDownload = new DevComponents.DotNetBar.ButtonItem();
            this.ribbonBarShowCategory = new DevComponents.DotNetBar.RibbonBar();
            this.buttonItemHelp = new DevComponents.DotNetBar.ButtonItem();
            this.ribbonBarHelp = new DevComponents.DotNetBar.RibbonBar();
            this.labelItemPrintScale = new DevComponents.DotNetBar.LabelItem();
            this.comboPrintScale = new DevComponents.DotNetBar.ComboBoxItem();
            this.itemContainerPrintScale = new DevComponents.DotNetBar.ItemContainer();
            this.buttonItemPrintFitWidth = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItemPrintBestFit = new DevComponents.DotNetBar.ButtonItem();
            this.ribbonBarPrintScale = new DevComponents.DotNetBar.RibbonBar();
            this.buttonCustomPrint = new DevComponents.DotNetBar.ButtonItem();
            this.buttonPageLayout = new DevComponents.DotNetBar.ButtonItem();
            this.labelItemColumns = new DevComponents.DotNetBar.LabelItem();
            this.textBoxColumns = new DevComponents.DotNetBar.TextBoxItem();
            this.itemContainerColumns = new DevComponents.DotNetBar.ItemContainer();
            this.labelItemRows = new DevComponents.DotNetBar.LabelItem();
            this.textBoxRows = new DevComponents.DotNetBar.TextBoxItem();
            this.itemContainerRows = new DevComponents.DotNetBar.ItemContainer();
            this.ribbonBarPrintArea = new DevComponents.DotNetBar.RibbonBar();
            this.buttonPaperSize = new DevComponents.DotNetBar.ButtonItem();
            this.labelPaperSize = new DevComponents.DotNetBar.LabelItem();
            this.buttonOrientationVertical = new DevComponents.DotNetBar.ButtonItem();
            this.buttonOrientationHorizontal = new DevComponents.DotNetBar.ButtonItem();
            this.buttonMarginsNormal = new DevComponents.DotNetBar.ButtonItem();
            this.buttonMarginsNarrow = new DevComponents.DotNetBar.ButtonItem();
            this.buttonMarginsModerate = new DevComponents.DotNetBar.ButtonItem();
            this.buttonMarginsWide = new DevComponents.DotNetBar.ButtonItem();
            this.buttonMarginZero = new DevComponents.DotNetBar.ButtonItem();
            this.buttonMarginsCurrent = new DevComponents.DotNetBar.ButtonItem();
            this.buttonMarginsCustom = new DevComponents.DotNetBar.ButtonItem();
            this.buttonMargins = new DevComponents.DotNetBar.ButtonItem();
            this.ribbonBarPageSetup = new DevComponents.DotNetBar.RibbonBar();
            this.buttonItemPrintSelect = new DevComponents.DotNetBar.ButtonItem();
            this.buttonPrintZoomIn = new DevComponents.DotNetBar.ButtonItem();
            this.buttonPrintZoomOut = new DevComponents.DotNetBar.ButtonItem();
            this.ribbonBarPrintView = new DevComponents.DotNetBar.RibbonBar();
            this.buttonPrint = new DevComponents.DotNetBar.ButtonItem();
            this.buttonPrintDocument = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItemPrintSetup = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItemPrintToFile = new DevComponents.DotNetBar.ButtonItem();
            this.ribbonBarPrint = new DevComponents.DotNetBar.RibbonBar();
            this.colorCombControlLineColour = new System.Windows.Forms.Panel();
            this.colorCombControlPathColour = new System.Windows.Forms.Panel();
            this.colorCombControlAreaColour = new System.Windows.Forms.Panel();
            this.colorCombControlCount = new System.Windows.Forms.Panel();
            this.colorCombControlAnnotation = new System.Windows.Forms.Panel();
            this.colorCombControlFont = new System.Windows.Forms.Panel();
            this.LineWeightInput = new Welretix.UI.ucMeasurementInput();
            this.WallHeightInput = new Welretix.UI.ucMeasurementInput();
            this.ucCategoryList1 = new Welretix.ucCategoryList();
            this.warningBox = new DevComponents.DotNetBar.Controls.WarningBox();
            this.document = new TallComponents.PDF.Document();
            this.pagesViewer = new Welretix.QSPagesViewer();
            this.topRulerControl = new Welretix.UI.RulerControl();
            this.leftRulerControl = new Welretix.UI.RulerControl();
            this.viewerPanel = new System.Windows.Forms.Panel();
            this.barPages = new DevComponents.DotNetBar.Bar();
            this.thumbnailsViewer1 = new Welretix.QSThumbnailsViewer();
            this.splitterPages = new System.Windows.Forms.Splitter();
            this.barSummary = new DevComponents.DotNetBar.Bar();
            this.summaryView = new Welretix.UI.ucDimensionsView();
            this.splitterSummary = new System.Windows.Forms.Splitter();
            this.statusBar = new System.Windows.Forms.StatusBar();
            this.logPanel = new System.Windows.Forms.StatusBarPanel();
            this.zoomPanel = new System.Windows.Forms.StatusBarPanel();
            this.statusPanel = new System.Windows.Forms.StatusBarPanel();
            this.timerAutoSave = new System.Windows.Forms.Timer(this.components);
            this.timerAutoScroll = new System.Windows.Forms.Timer(this.components);
            this.ribbonControl1.SuspendLayout();
            this.ribbonPanel1.SuspendLayout();
            this.ribbonPanel2.SuspendLayout();
            this.ribbonPanelScalePrint.SuspendLayout();
            this.ribbonBarTools.SuspendLayout();
            this.ribbonBarCalibration.SuspendLayout();
            this.ribbonBarHomeZoom.SuspendLayout();
            this.ribbonBarEdit.SuspendLayout();
            this.ribbonBarDelete.SuspendLayout();
            this.ribbonBarExtra.SuspendLayout();
            this.ribbonBarDalvolio.SuspendLayout();
            this.ribbonBarRepair.SuspendLayout();
            this.ribbonBarFile.SuspendLayout();
            this.ribbonBarShow.SuspendLayout();
            this.ribbonBarShowElements.SuspendLayout();
            this.ribbonBarShowMeasurements.SuspendLayout();
            this.ribbonBarZoom.SuspendLayout();
            this.ribbonBarDrawing.SuspendLayout();
            this.ribbonBarFont.SuspendLayout();
            this.ribbonBarShowCategory.SuspendLayout();
            this.ribbonBarHelp.SuspendLayout();
            this.ribbonBarPrintScale.SuspendLayout();
            this.ribbonBarPrintArea.SuspendLayout();
            this.ribbonBarPageSetup.SuspendLayout();
            this.ribbonBarPrintView.SuspendLayout();
            this.ribbonBarPrint.SuspendLayout();
            this.viewerPanel.SuspendLayout();
            this.barPages.SuspendLayout();
            this.barSummary.SuspendLayout();
            this.SuspendLayout();
            // 
            // fileOpenMenu
            // 
            this.fileOpenMenu.Name = "fileOpenMenu";
            this.fileOpenMenu.Text = "Open...";
            this.fileOpenMenu.Click += new System.EventHandler(this.fileOpenMenu_Click);
            // 
            // buttonItemFileSave
            // 
            this.buttonItemFileSave.Name = "buttonItemFileSave";
            this.buttonItemFileSave.Text = "Save";
            this.buttonItemFileSave.Click += new System.EventHandler(this.fileSaveMenu_Click);
            // 
            // buttonPearlSaveAs
            // 
            this.buttonPearlSaveAs.Name = "buttonPearlSaveAs";
            this.buttonPearlSaveAs.Text = "Save As...";
            this.buttonPearlSaveAs.Click += new System.EventHandler(this.buttonItemFileSaveAs_Click);
            // 
            // buttonItemFileExportAll
            // 
            this.buttonItemFileExportAll.Name = "buttonItemFileExportAll";
            this.buttonItemFileExportAll.Text = "All";
            this.buttonItemFileExportAll.Click += new System.EventHandler(this.buttonItemExportAll_Click);
            // 
            // buttonItemFileExportVisible
            // 
            this.buttonItemFileExportVisible.Name = "buttonItemFileExportVisible";
            this.buttonItemFileExportVisible.Text = "Visible";
            this.buttonItemFileExportVisible.Click += new System.EventHandler(this.buttonItemExportVisible_Click);
            // 
            // buttonItemFileExportSystem
            // 
            this.buttonItemFileExportSystem.Name = "buttonItemFileExportSystem";
            this.buttonItemFileExportSystem.Text = "External System";
            this.buttonItemFileExportSystem.BeginGroup = true;
            this.buttonItemFileExportSystem.Click += new System.EventHandler(this.buttonRibbonExport_Click);
            // 
            // buttonItemFileExport
            // 
            this.buttonItemFileExport.Name = "buttonItemFileExport";
            this.buttonItemFileExport.Text = "Export";
            this.buttonItemFileExport.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItemFileExportAll,
            this.buttonItemFileExportVisible,
            this.buttonItemFileExportSystem});
            // 
            // buttonItemFilePrint
            // 
            this.buttonItemFilePrint.Name = "buttonItemFilePrint";
            this.buttonItemFilePrint.Text = "Print...";
            this.buttonItemFilePrint.Click += new System.EventHandler(this.buttonPrintDocument_Click);
            // 
            // buttonItemFileClose
            // 
            this.buttonItemFileClose.Name = "buttonItemFileClose";
            this.buttonItemFileClose.Text = "Close";
            this.buttonItemFileClose.Click += new System.EventHandler(this.fileCloseMenu_Click);
            // 
            // buttonItemRecentDocuments
            // 
            this.buttonItemRecentDocuments.Name = "buttonItemRecentDocuments";
            this.buttonItemRecentDocuments.Text = "Recent Documents";
            // 
            // fileExit
            // 
            this.fileExit.Name = "fileExit";
            this.fileExit.Text = "Exit";
            this.fileExit.BeginGroup = true;
            this.fileExit.Click += new System.EventHandler(this.fileExit_Click);
            // 
            // applicationButton1
            // 
            this.applicationButton1.Name = "applicationButton1";
            this.applicationButton1.Text = "File";
            this.applicationButton1.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.fileOpenMenu,
            this.buttonItemDownload,
            this.buttonItemFileSave,
            this.buttonPearlSaveAs,
            this.buttonItemFileExport,
            this.buttonItemFilePrint,
            this.buttonItemFileClose,
            this.buttonItemRecentDocuments,
            this.fileExit});
            // 
            // buttonSave
            // 
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Text = "Save";
            this.buttonSave.Click += new System.EventHandler(this.fileSaveMenu_Click);
            // 
            // buttonItemClose
            // 
            this.buttonItemClose.Name = "buttonItemClose";
            this.buttonItemClose.Text = "Close";
            this.buttonItemClose.Click += new System.EventHandler(this.fileCloseMenu_Click);
            // 
            // ribbonTabHome
            // 
            this.ribbonTabHome.Name = "ribbonTabHome";
            this.ribbonTabHome.Text = "Home";
            this.ribbonTabHome.Panel = this.ribbonPanel1;
            // 
            // ribbonTabView
            // 
            this.ribbonTabView.Name = "ribbonTabView";
            this.ribbonTabView.Text = "View";
            this.ribbonTabView.Panel = this.ribbonPanel2;
            // 
            // ribbonTabScalePrint
            // 
            this.ribbonTabScalePrint.Name = "ribbonTabScalePrint";
            this.ribbonTabScalePrint.Text = "Scale && Print";
            this.ribbonTabScalePrint.Panel = this.ribbonPanelScalePrint;
            // 
            // buttonSelectTool
            // 
            this.buttonSelectTool.Name = "buttonSelectTool";
            this.buttonSelectTool.Text = "Select";
            this.buttonSelectTool.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.buttonSelectTool.Click += new System.EventHandler(this.buttonSelectTool_Click);
            // 
            // buttonSingleLineTool
            // 
            this.buttonSingleLineTool.Name = "buttonSingleLineTool";
            this.buttonSingleLineTool.Text = "Line";
            this.buttonSingleLineTool.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.buttonSingleLineTool.Click += new System.EventHandler(this.buttonSingleLineTool_Click);
            // 
            // buttonPathTool
            // 
            this.buttonPathTool.Name = "buttonPathTool";
            this.buttonPathTool.Text = "Path";
            this.buttonPathTool.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.buttonPathTool.Click += new System.EventHandler(this.buttonPathTool_Click);
            // 
            // buttonAreaTool
            // 
            this.buttonAreaTool.Name = "buttonAreaTool";
            this.buttonAreaTool.Text = "Area";
            this.buttonAreaTool.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.buttonAreaTool.Click += new System.EventHandler(this.buttonAreaTool_Click);
            // 
            // buttonItemCount
            // 
            this.buttonItemCount.Name = "buttonItemCount";
            this.buttonItemCount.Text = "Count";
            this.buttonItemCount.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.buttonItemCount.Click += new System.EventHandler(this.buttonItemCount_Click);
            // 
            // buttonAnnotationTool
            // 
            this.buttonAnnotationTool.Name = "buttonAnnotationTool";
            this.buttonAnnotationTool.Text = "Text";
            this.buttonAnnotationTool.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.buttonAnnotationTool.Click += new System.EventHandler(this.buttonAnnotationTool_Click);
            // 
            // labelLineWidthCaption
            // 
            this.labelLineWidthCaption.Name = "labelLineWidthCaption";
            this.labelLineWidthCaption.Text = "Weight:";
            // 
            // controlContainerLineWeight
            // 
            this.controlContainerLineWeight.Name = "controlContainerLineWeight";
            this.controlContainerLineWeight.Control = this.LineWeightInput;
            // 
            // itemContainerLineWeight
            // 
            this.itemContainerLineWeight.Name = "itemContainerLineWeight";
            this.itemContainerLineWeight.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelLineWidthCaption,
            this.controlContainerLineWeight});
            // 
            // lblMeasurementHeight
            // 
            this.lblMeasurementHeight.Name = "lblMeasurementHeight";
            this.lblMeasurementHeight.Text = "Height:";
            // 
            // controlContainerWallHeight
            // 
            this.controlContainerWallHeight.Name = "controlContainerWallHeight";
            this.controlContainerWallHeight.Control = this.WallHeightInput;
            // 
            // itemContainerWallHeight
            // 
            this.itemContainerWallHeight.Name = "itemContainerWallHeight";
            this.itemContainerWallHeight.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.lblMeasurementHeight,
            this.controlContainerWallHeight});
            // 
            // itemContainerLineWt
            // 
            this.itemContainerLineWt.Name = "itemContainerLineWt";
            this.itemContainerLineWt.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            this.itemContainerLineWt.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.itemContainerLineWeight,
            this.itemContainerWallHeight});
            // 
            // ribbonBarTools
            // 
            this.ribbonBarTools.Name = "ribbonBarTools";
            this.ribbonBarTools.Text = "Tools";
            this.ribbonBarTools.Location = new System.Drawing.Point(0, 2);
            this.ribbonBarTools.Size = new System.Drawing.Size(100, 92);
            this.ribbonBarTools.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonSelectTool,
            this.buttonSingleLineTool,
            this.buttonPathTool,
            this.buttonAreaTool,
            this.buttonItemCount,
            this.buttonAnnotationTool,
            this.itemContainerLineWt});
            this.ribbonBarTools.Controls.Add(this.colorCombControlLineColour);
            this.ribbonBarTools.Controls.Add(this.colorCombControlPathColour);
            this.ribbonBarTools.Controls.Add(this.colorCombControlAreaColour);
            this.ribbonBarTools.Controls.Add(this.colorCombControlCount);
            this.ribbonBarTools.Controls.Add(this.colorCombControlAnnotation);
            this.ribbonBarTools.OverflowButtonSetup += new DevComponents.DotNetBar.OverflowButtonEventHandler(this.ribbonBarTools_OverflowButtonSetup);
            this.ribbonBarTools.Layout += new System.Windows.Forms.LayoutEventHandler(this.ribbonBarTools_Layout);
            // 
            // labelItemDrawingScale
            // 
            this.labelItemDrawingScale.Name = "labelItemDrawingScale";
            this.labelItemDrawingScale.Text = "Scale:";
            // 
            // comboBoxPageScale
            // 
            this.comboBoxPageScale.Name = "comboBoxPageScale";
            this.comboBoxPageScale.ComboWidth = 90;
            this.comboBoxPageScale.SelectedIndexChanged += new System.EventHandler(this.comboBoxPageScale_SelectedIndexChanged);
            // 
            // itemContainerPageScale
            // 
            this.itemContainerPageScale.Name = "itemContainerPageScale";
            this.itemContainerPageScale.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelItemDrawingScale,
            this.comboBoxPageScale});
            // 
            // labelItemCalibrationUnits
            // 
            this.labelItemCalibrationUnits.Name = "labelItemCalibrationUnits";
            this.labelItemCalibrationUnits.Text = "Units:";
            // 
            // comboBoxUnits
            // 
            this.comboBoxUnits.Name = "comboBoxUnits";
            this.comboBoxUnits.ComboWidth = 60;
            this.comboBoxUnits.SelectedIndexChanged += new System.EventHandler(this.comboBoxUnits_SelectedIndexChanged);
            // 
            // comboBoxUnitPrecision
            // 
            this.comboBoxUnitPrecision.Name = "comboBoxUnitPrecision";
            this.comboBoxUnitPrecision.ComboWidth = 40;
            this.comboBoxUnitPrecision.SelectedIndexChanged += new System.EventHandler(this.comboBoxUnitPrecision_SelectedIndexChanged);
            // 
            // itemContainerUnits
            // 
            this.itemContainerUnits.Name = "itemContainerUnits";
            this.itemContainerUnits.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelItemCalibrationUnits,
            this.comboBoxUnits,
            this.comboBoxUnitPrecision});
            // 
            // switchButtonUnits
            // 
            this.switchButtonUnits.Name = "switchButtonUnits";
            this.switchButtonUnits.Text = "";
            this.switchButtonUnits.OnText = "Imperial";
            this.switchButtonUnits.OffText = "Metric";
            this.switchButtonUnits.ValueChanged += new System.EventHandler(this.switchButtonUnits_ValueChanged);
            // 
            // chkFractionalDisplay
            // 
            this.chkFractionalDisplay.Name = "chkFractionalDisplay";
            this.chkFractionalDisplay.Text = "Fractions";
            this.chkFractionalDisplay.CheckedChanged += new DevComponents.DotNetBar.CheckBoxChangeEventHandler(this.chkFractionalDisplay_CheckedChanged);
            // 
            // itemContainerUnitSystem
            // 
            this.itemContainerUnitSystem.Name = "itemContainerUnitSystem";
            this.itemContainerUnitSystem.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.switchButtonUnits,
            this.chkFractionalDisplay});
            // 
            // buttonCalibrationTool
            // 
            this.buttonCalibrationTool.Name = "buttonCalibrationTool";
            this.buttonCalibrationTool.Text = "Calibrate";
            this.buttonCalibrationTool.Click += new System.EventHandler(this.buttonCalibrationTool_Click);
            // 
            // buttonCalibrateApplyTo
            // 
            this.buttonCalibrateApplyTo.Name = "buttonCalibrateApplyTo";
            this.buttonCalibrateApplyTo.Text = "Apply to All";
            this.buttonCalibrateApplyTo.Click += new System.EventHandler(this.buttonCalibrateApplyTo_Click);
            // 
            // ribbonBarCalibration
            // 
            this.ribbonBarCalibration.Name = "ribbonBarCalibration";
            this.ribbonBarCalibration.Text = "Scale";
            this.ribbonBarCalibration.Location = new System.Drawing.Point(100, 2);
            this.ribbonBarCalibration.Size = new System.Drawing.Size(100, 92);
            this.ribbonBarCalibration.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.itemContainerPageScale,
            this.itemContainerUnits,
            this.itemContainerUnitSystem,
            this.buttonCalibrationTool,
            this.buttonCalibrateApplyTo});
            // 
            // buttonHomeZoomIn
            // 
            this.buttonHomeZoomIn.Name = "buttonHomeZoomIn";
            this.buttonHomeZoomIn.Text = "Zoom In";
            this.buttonHomeZoomIn.AutoCheckOnClick = true;
            this.buttonHomeZoomIn.Click += new System.EventHandler(this.buttonZoomIn_Click);
            // 
            // buttonHomeZoomOut
            // 
            this.buttonHomeZoomOut.Name = "buttonHomeZoomOut";
            this.buttonHomeZoomOut.Text = "Zoom Out";
            this.buttonHomeZoomOut.AutoCheckOnClick = true;
            this.buttonHomeZoomOut.Click += new System.EventHandler(this.buttonZoomOut_Click);
            // 
            // buttonHomeZoomAll
            // 
            this.buttonHomeZoomAll.Name = "buttonHomeZoomAll";
            this.buttonHomeZoomAll.Text = "Whole Page";
            this.buttonHomeZoomAll.Click += new System.EventHandler(this.buttonZoomAll_Click);
            // 
            // ribbonBarHomeZoom
            // 
            this.ribbonBarHomeZoom.Name = "ribbonBarHomeZoom";
            this.ribbonBarHomeZoom.Text = "Zoom";
            this.ribbonBarHomeZoom.Location = new System.Drawing.Point(200, 2);
            this.ribbonBarHomeZoom.Size = new System.Drawing.Size(100, 92);
            this.ribbonBarHomeZoom.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonHomeZoomIn,
            this.buttonHomeZoomOut,
            this.buttonHomeZoomAll});
            // 
            // buttonUndo
            // 
            this.buttonUndo.Name = "buttonUndo";
            this.buttonUndo.Text = "Undo";
            this.buttonUndo.Click += new System.EventHandler(this.buttonUndo_Click);
            // 
            // buttonRedo
            // 
            this.buttonRedo.Name = "buttonRedo";
            this.buttonRedo.Text = "Redo";
            this.buttonRedo.Click += new System.EventHandler(this.buttonRedo_Click);
            // 
            // buttonClearAll
            // 
            this.buttonClearAll.Name = "buttonClearAll";
            this.buttonClearAll.Text = "Clear All";
            this.buttonClearAll.Click += new System.EventHandler(this.buttonClearAll_Click);
            // 
            // ribbonBarEdit
            // 
            this.ribbonBarEdit.Name = "ribbonBarEdit";
            this.ribbonBarEdit.Text = "Edit";
            this.ribbonBarEdit.Location = new System.Drawing.Point(300, 2);
            this.ribbonBarEdit.Size = new System.Drawing.Size(100, 92);
            this.ribbonBarEdit.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonUndo,
            this.buttonRedo,
            this.buttonClearAll});
            // 
            // buttonDelete
            // 
            this.buttonDelete.Name = "buttonDelete";
            this.buttonDelete.Text = "Delete";
            this.buttonDelete.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
            // 
            // ribbonBarDelete
            // 
            this.ribbonBarDelete.Name = "ribbonBarDelete";
            this.ribbonBarDelete.Text = "Delete";
            this.ribbonBarDelete.Location = new System.Drawing.Point(400, 2);
            this.ribbonBarDelete.Size = new System.Drawing.Size(100, 92);
            this.ribbonBarDelete.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonDelete});
            // 
            // buttonSetSquare
            // 
            this.buttonSetSquare.Name = "buttonSetSquare";
            this.buttonSetSquare.Text = "Set Square";
            this.buttonSetSquare.AutoCheckOnClick = true;
            this.buttonSetSquare.Click += new System.EventHandler(this.buttonSetSquare_Click);
            // 
            // buttonMagnet
            // 
            this.buttonMagnet.Name = "buttonMagnet";
            this.buttonMagnet.Text = "Magnet";
            this.buttonMagnet.AutoCheckOnClick = true;
            this.buttonMagnet.Click += new System.EventHandler(this.buttonMagnet_Click);
            // 
            // ribbonBarExtra
            // 
            this.ribbonBarExtra.Name = "ribbonBarExtra";
            this.ribbonBarExtra.Text = "Extra";
            this.ribbonBarExtra.Location = new System.Drawing.Point(500, 2);
            this.ribbonBarExtra.Size = new System.Drawing.Size(100, 92);
            this.ribbonBarExtra.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonSetSquare,
            this.buttonMagnet});
            // 
            // buttonItemDalvolio
            // 
            this.buttonItemDalvolio.Name = "buttonItemDalvolio";
            this.buttonItemDalvolio.Text = "Export to Dalvolio";
            this.buttonItemDalvolio.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            // 
            // ribbonBarDalvolio
            // 
            this.ribbonBarDalvolio.Name = "ribbonBarDalvolio";
            this.ribbonBarDalvolio.Text = "Dalvolio";
            this.ribbonBarDalvolio.Location = new System.Drawing.Point(600, 2);
            this.ribbonBarDalvolio.Size = new System.Drawing.Size(100, 92);
            this.ribbonBarDalvolio.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItemDalvolio});
            // 
            // ribbonBarRepair
            // 
            this.ribbonBarRepair.Name = "ribbonBarRepair";
            this.ribbonBarRepair.Text = "Repair";
            this.ribbonBarRepair.Location = new System.Drawing.Point(700, 2);
            this.ribbonBarRepair.Size = new System.Drawing.Size(100, 92);
            this.ribbonBarRepair.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItemTransform,
            this.comboBoxTransformation});
            this.ribbonBarRepair.Visible = false;
            // 
            // buttonRibbonOpen
            // 
            this.buttonRibbonOpen.Name = "buttonRibbonOpen";
            this.buttonRibbonOpen.Text = "Open";
            this.buttonRibbonOpen.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.buttonRibbonOpen.Click += new System.EventHandler(this.buttonRibbonOpen_Click);
            // 
            // buttonRibbonSave
            // 
            this.buttonRibbonSave.Name = "buttonRibbonSave";
            this.buttonRibbonSave.Text = "Save";
            this.buttonRibbonSave.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.buttonRibbonSave.Click += new System.EventHandler(this.buttonRibbonSave_Click);
            // 
            // buttonItemExportAll
            // 
            this.buttonItemExportAll.Name = "buttonItemExportAll";
            this.buttonItemExportAll.Text = "All";
            this.buttonItemExportAll.Click += new System.EventHandler(this.buttonItemExportAll_Click);
            // 
            // buttonItemExportVisible
            // 
            this.buttonItemExportVisible.Name = "buttonItemExportVisible";
            this.buttonItemExportVisible.Text = "Visible";
            this.buttonItemExportVisible.Click += new System.EventHandler(this.buttonItemExportVisible_Click);
            // 
            // buttonItemExportPDF
            // 
            this.buttonItemExportPDF.Name = "buttonItemExportPDF";
            this.buttonItemExportPDF.Text = "PDF";
            this.buttonItemExportPDF.Click += new System.EventHandler(this.buttonItemPrintToFile_Click);
            // 
            // buttonExportSummary
            // 
            this.buttonExportSummary.Name = "buttonExportSummary";
            this.buttonExportSummary.Text = "Summary";
            this.buttonExportSummary.Click += new System.EventHandler(this.buttonExportSummary_Click);
            // 
            // buttonItemExportSystem
            // 
            this.buttonItemExportSystem.Name = "buttonItemExportSystem";
            this.buttonItemExportSystem.Text = "External System";
            this.buttonItemExportSystem.BeginGroup = true;
            this.buttonItemExportSystem.Click += new System.EventHandler(this.buttonRibbonExport_Click);
            // 
            // buttonRibbonExport
            // 
            this.buttonRibbonExport.Name = "buttonRibbonExport";
            this.buttonRibbonExport.Text = "Export";
            this.buttonRibbonExport.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItemExportAll,
            this.buttonItemExportVisible,
            this.buttonItemExportPDF,
            this.buttonExportSummary,
            this.buttonItemExportSystem});
            this.buttonRibbonExport.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            // 
            // buttonItemFileSaveAs
            // 
            this.buttonItemFileSaveAs.Name = "buttonItemFileSaveAs";
            this.buttonItemFileSaveAs.Text = "Save As";
            this.buttonItemFileSaveAs.Click += new System.EventHandler(this.buttonItemFileSaveAs_Click);
            // 
            // buttonClose
            // 
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Text = "Close";
            this.buttonClose.Click += new System.EventHandler(this.fileCloseMenu_Click);
            // 
            // ribbonBarFile
            // 
            this.ribbonBarFile.Name = "ribbonBarFile";
            this.ribbonBarFile.Text = "File";
            this.ribbonBarFile.Location = new System.Drawing.Point(800, 2);
            this.ribbonBarFile.Size = new System.Drawing.Size(100, 92);
            this.ribbonBarFile.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonRibbonOpen,
            this.buttonRibbonSave,
            this.buttonRibbonExport,
            this.buttonItemFileSaveAs,
            this.buttonClose});
            // 
            // chkShowAll
            // 
            this.chkShowAll.Name = "chkShowAll";
            this.chkShowAll.Text = "Show All";
            this.chkShowAll.CheckedChanged += new DevComponents.DotNetBar.CheckBoxChangeEventHandler(this.chkShowAll_CheckedChanged);
            // 
            // chkShowPages
            // 
            this.chkShowPages.Name = "chkShowPages";
            this.chkShowPages.Text = "Pages";
            this.chkShowPages.Click += new System.EventHandler(this.chkShowPages_Click);
            // 
            // chkShowDimensions
            // 
            this.chkShowDimensions.Name = "chkShowDimensions";
            this.chkShowDimensions.Text = "Measurements Pane";
            this.chkShowDimensions.Click += new System.EventHandler(this.chkShowDimensions_Click);
            // 
            // chkShowSummary
            // 
            this.chkShowSummary.Name = "chkShowSummary";
            this.chkShowSummary.Text = "Summary";
            this.chkShowSummary.CheckedChanged += new DevComponents.DotNetBar.CheckBoxChangeEventHandler(this.chkShowSummary_CheckedChanged);
            // 
            // chkShowCalibrations
            // 
            this.chkShowCalibrations.Name = "chkShowCalibrations";
            this.chkShowCalibrations.Text = "Calibrations";
            this.chkShowCalibrations.CheckedChanged += new DevComponents.DotNetBar.CheckBoxChangeEventHandler(this.chkShowCalibrations_CheckedChanged);
            // 
            // chkShowCategory
            // 
            this.chkShowCategory.Name = "chkShowCategory";
            this.chkShowCategory.Text = "Categories";
            this.chkShowCategory.CheckedChanged += new DevComponents.DotNetBar.CheckBoxChangeEventHandler(this.chkShowCategory_CheckedChanged);
            // 
            // chkShowRulers
            // 
            this.chkShowRulers.Name = "chkShowRulers";
            this.chkShowRulers.Text = "Rulers";
            this.chkShowRulers.CheckedChanged += new DevComponents.DotNetBar.CheckBoxChangeEventHandler(this.chkShowRulers_CheckedChanged);
            // 
            // chkShowGrid
            // 
            this.chkShowGrid.Name = "chkShowGrid";
            this.chkShowGrid.Text = "Grid";
            this.chkShowGrid.CheckedChanged += new DevComponents.DotNetBar.CheckBoxChangeEventHandler(this.chkShowGrid_CheckedChanged);
            // 
            // chkAutoScroll
            // 
            this.chkAutoScroll.Name = "chkAutoScroll";
            this.chkAutoScroll.Text = "Auto Scroll";
            this.chkAutoScroll.CheckedChanged += new DevComponents.DotNetBar.CheckBoxChangeEventHandler(this.chkAutoScroll_CheckedChanged);
            // 
            // ribbonBarShow
            // 
            this.ribbonBarShow.Name = "ribbonBarShow";
            this.ribbonBarShow.Text = "Show";
            this.ribbonBarShow.Location = new System.Drawing.Point(0, 2);
            this.ribbonBarShow.Size = new System.Drawing.Size(100, 92);
            this.ribbonBarShow.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.chkShowAll,
            this.chkShowPages,
            this.chkShowDimensions,
            this.chkShowSummary,
            this.chkShowCalibrations,
            this.chkShowCategory,
            this.chkShowRulers,
            this.chkShowGrid,
            this.chkAutoScroll});
            // 
            // chkShowLines
            // 
            this.chkShowLines.Name = "chkShowLines";
            this.chkShowLines.Text = "Lines";
            this.chkShowLines.CheckedChanged += new DevComponents.DotNetBar.CheckBoxChangeEventHandler(this.chkShowLines_CheckedChanged);
            // 
            // chkShowPaths
            // 
            this.chkShowPaths.Name = "chkShowPaths";
            this.chkShowPaths.Text = "Paths";
            this.chkShowPaths.CheckedChanged += new DevComponents.DotNetBar.CheckBoxChangeEventHandler(this.chkShowPaths_CheckedChanged);
            // 
            // chkShowArea
            // 
            this.chkShowArea.Name = "chkShowArea";
            this.chkShowArea.Text = "Areas";
            this.chkShowArea.CheckedChanged += new DevComponents.DotNetBar.CheckBoxChangeEventHandler(this.chkShowArea_CheckedChanged);
            // 
            // chkShowCounts
            // 
            this.chkShowCounts.Name = "chkShowCounts";
            this.chkShowCounts.Text = "Counts";
            this.chkShowCounts.CheckedChanged += new DevComponents.DotNetBar.CheckBoxChangeEventHandler(this.chkShowCounts_CheckedChanged);
            // 
            // chkShowAnnotations
            // 
            this.chkShowAnnotations.Name = "chkShowAnnotations";
            this.chkShowAnnotations.Text = "Text";
            this.chkShowAnnotations.CheckedChanged += new DevComponents.DotNetBar.CheckBoxChangeEventHandler(this.chkShowAnnotations_CheckedChanged);
            // 
            // sliderItemArea
            // 
            this.sliderItemArea.Name = "sliderItemArea";
            this.sliderItemArea.Text = "Area Opacity: 50";
            this.sliderItemArea.Width = 80;
            this.sliderItemArea.Value = 50;
            this.sliderItemArea.ValueChanged += new System.EventHandler(this.sliderItemArea_ValueChanged);
            // 
            // ribbonBarShowElements
            // 
            this.ribbonBarShowElements.Name = "ribbonBarShowElements";
            this.ribbonBarShowElements.Text = "Elements";
            this.ribbonBarShowElements.Location = new System.Drawing.Point(100, 2);
            this.ribbonBarShowElements.Size = new System.Drawing.Size(100, 92);
            this.ribbonBarShowElements.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.chkShowLines,
            this.chkShowPaths,
            this.chkShowArea,
            this.chkShowCounts,
            this.chkShowAnnotations,
            this.sliderItemArea});
            // 
            // chkShowMeasurements
            // 
            this.chkShowMeasurements.Name = "chkShowMeasurements";
            this.chkShowMeasurements.Text = "Measurements";
            this.chkShowMeasurements.CheckedChanged += new DevComponents.DotNetBar.CheckBoxChangeEventHandler(this.chkShowMeasurements_CheckedChanged);
            // 
            // chkShowLineMeasurements
            // 
            this.chkShowLineMeasurements.Name = "chkShowLineMeasurements";
            this.chkShowLineMeasurements.Text = "Line Lengths";
            this.chkShowLineMeasurements.CheckedChanged += new DevComponents.DotNetBar.CheckBoxChangeEventHandler(this.chkShowLineMeasurements_CheckedChanged);
            // 
            // chkShowPathMeasurements
            // 
            this.chkShowPathMeasurements.Name = "chkShowPathMeasurements";
            this.chkShowPathMeasurements.Text = "Path Lengths";
            this.chkShowPathMeasurements.CheckedChanged += new DevComponents.DotNetBar.CheckBoxChangeEventHandler(this.chkShowPathMeasurements_CheckedChanged);
            // 
            // chkShowAreaMeasurements
            // 
            this.chkShowAreaMeasurements.Name = "chkShowAreaMeasurements";
            this.chkShowAreaMeasurements.Text = "Areas";
            this.chkShowAreaMeasurements.CheckedChanged += new DevComponents.DotNetBar.CheckBoxChangeEventHandler(this.chkShowAreaMeasurements_CheckedChanged);
            // 
            // chkShowCountMeasurement
            // 
            this.chkShowCountMeasurement.Name = "chkShowCountMeasurement";
            this.chkShowCountMeasurement.Text = "Counts";
            this.chkShowCountMeasurement.CheckedChanged += new DevComponents.DotNetBar.CheckBoxChangeEventHandler(this.chkShowCountMeasurement_CheckedChanged);
            // 
            // chkShowHeight
            // 
            this.chkShowHeight.Name = "chkShowHeight";
            this.chkShowHeight.Text = "Heights";
            this.chkShowHeight.CheckedChanged += new DevComponents.DotNetBar.CheckBoxChangeEventHandler(this.chkShowHeight_CheckedChanged);
            // 
            // ribbonBarShowMeasurements
            // 
            this.ribbonBarShowMeasurements.Name = "ribbonBarShowMeasurements";
            this.ribbonBarShowMeasurements.Text = "Labels";
            this.ribbonBarShowMeasurements.Location = new System.Drawing.Point(200, 2);
            this.ribbonBarShowMeasurements.Size = new System.Drawing.Size(100, 92);
            this.ribbonBarShowMeasurements.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.chkShowMeasurements,
            this.chkShowLineMeasurements,
            this.chkShowPathMeasurements,
            this.chkShowAreaMeasurements,
            this.chkShowCountMeasurement,
            this.chkShowHeight});
            // 
            // buttonZoomIn
            // 
            this.buttonZoomIn.Name = "buttonZoomIn";
            this.buttonZoomIn.Text = "Zoom In";
            this.buttonZoomIn.AutoCheckOnClick = true;
            this.buttonZoomIn.Click += new System.EventHandler(this.buttonZoomIn_Click);
            // 
            // buttonZoomOut
            // 
            this.buttonZoomOut.Name = "buttonZoomOut";
            this.buttonZoomOut.Text = "Zoom Out";
            this.buttonZoomOut.AutoCheckOnClick = true;
            this.buttonZoomOut.Click += new System.EventHandler(this.buttonZoomOut_Click);
            // 
            // buttonZoomArea
            // 
            this.buttonZoomArea.Name = "buttonZoomArea";
            this.buttonZoomArea.Text = "Zoom Area";
            this.buttonZoomArea.AutoCheckOnClick = true;
            this.buttonZoomArea.Click += new System.EventHandler(this.buttonZoomArea_Click);
            // 
            // buttonZoomActual
            // 
            this.buttonZoomActual.Name = "buttonZoomActual";
            this.buttonZoomActual.Text = "Actual Size";
            this.buttonZoomActual.Click += new System.EventHandler(this.buttonZoomActual_Click);
            // 
            // buttonZoomWidth
            // 
            this.buttonZoomWidth.Name = "buttonZoomWidth";
            this.buttonZoomWidth.Text = "Page Width";
            this.buttonZoomWidth.Click += new System.EventHandler(this.buttonZoomWidth_Click);
            // 
            // buttonZoomAll
            // 
            this.buttonZoomAll.Name = "buttonZoomAll";
            this.buttonZoomAll.Text = "Whole Page";
            this.buttonZoomAll.Click += new System.EventHandler(this.buttonZoomAll_Click);
            // 
            // buttonRotateAntiClockwise
            // 
            this.buttonRotateAntiClockwise.Name = "buttonRotateAntiClockwise";
            this.buttonRotateAntiClockwise.Text = "Rotate Left";
            this.buttonRotateAntiClockwise.Click += new System.EventHandler(this.buttonRotateAntiClockwise_Click);
            // 
            // buttonRotateClockwise
            // 
            this.buttonRotateClockwise.Name = "buttonRotateClockwise";
            this.buttonRotateClockwise.Text = "Rotate Right";
            this.buttonRotateClockwise.Click += new System.EventHandler(this.buttonRotateClockwise_Click);
            // 
            // buttonItemTransform
            // 
            this.buttonItemTransform.Name = "buttonItemTransform";
            this.buttonItemTransform.Text = "Transform";
            this.buttonItemTransform.Click += new System.EventHandler(this.buttonItemTransform_Click);
            // 
            // comboBoxTransformation
            // 
            this.comboBoxTransformation.Name = "comboBoxTransformation";
            this.comboBoxTransformation.ComboWidth = 90;
            this.comboBoxTransformation.Items.AddRange(new object[] {
            Welretix.ElementData.eRotationType.ROTATE,
            Welretix.ElementData.eRotationType.FLIP_X,
            Welretix.ElementData.eRotationType.FLIP_Y,
            Welretix.ElementData.eRotationType.ROTATE_FLIP_X,
            Welretix.ElementData.eRotationType.ROTATE_FLIP_Y});
            this.comboBoxTransformation.SelectedIndex = 0;
            // 
            // ribbonBarZoom
            // 
            this.ribbonBarZoom.Name = "ribbonBarZoom";
            this.ribbonBarZoom.Text = "Zoom";
            this.ribbonBarZoom.Location = new System.Drawing.Point(300, 2);
            this.ribbonBarZoom.Size = new System.Drawing.Size(100, 92);
            this.ribbonBarZoom.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonZoomIn,
            this.buttonZoomOut,
            this.buttonZoomArea,
            this.buttonZoomActual,
            this.buttonZoomWidth,
            this.buttonZoomAll,
            this.buttonRotateAntiClockwise,
            this.buttonRotateClockwise});
            // 
            // sliderPdfAlpha
            // 
            this.sliderPdfAlpha.Name = "sliderPdfAlpha";
            this.sliderPdfAlpha.Text = "Drawing Opacity: 100";
            this.sliderPdfAlpha.Width = 80;
            this.sliderPdfAlpha.Minimum = 20;
            this.sliderPdfAlpha.Value = 100;
            this.sliderPdfAlpha.ValueChanged += new System.EventHandler(this.sliderPdfAlpha_ValueChanged);
            // 
            // ribbonBarDrawing
            // 
            this.ribbonBarDrawing.Name = "ribbonBarDrawing";
            this.ribbonBarDrawing.Text = "Drawing";
            this.ribbonBarDrawing.Location = new System.Drawing.Point(400, 2);
            this.ribbonBarDrawing.Size = new System.Drawing.Size(100, 92);
            this.ribbonBarDrawing.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.sliderPdfAlpha});
            // 
            // comboBoxItemFontName
            // 
            this.comboBoxItemFontName.Name = "comboBoxItemFontName";
            this.comboBoxItemFontName.ComboWidth = 130;
            this.comboBoxItemFontName.SelectedIndexChanged += new System.EventHandler(this.comboBoxItemFontName_SelectedIndexChanged);
            // 
            // comboBoxItemFontSize
            // 
            this.comboBoxItemFontSize.Name = "comboBoxItemFontSize";
            this.comboBoxItemFontSize.ComboWidth = 50;
            this.comboBoxItemFontSize.SelectedIndexChanged += new System.EventHandler(this.comboBoxItemFontSize_SelectedIndexChanged);
            // 
            // controlContainerFontColour
            // 
            this.controlContainerFontColour.Name = "controlContainerFontColour";
            this.controlContainerFontColour.Control = this.colorCombControlFont;
            // 
            // itemContainerFontSize
            // 
            this.itemContainerFontSize.Name = "itemContainerFontSize";
            this.itemContainerFontSize.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.comboBoxItemFontSize,
            this.controlContainerFontColour});
            // 
            // ribbonBarFont
            // 
            this.ribbonBarFont.Name = "ribbonBarFont";
            this.ribbonBarFont.Text = "Label Font";
            this.ribbonBarFont.Location = new System.Drawing.Point(500, 2);
            this.ribbonBarFont.Size = new System.Drawing.Size(100, 92);
            this.ribbonBarFont.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.comboBoxItemFontName,
            this.itemContainerFontSize});
            // 
            // labelItemDisplayCategories
            // 
            this.labelItemDisplayCategories.Name = "labelItemDisplayCategories";
            this.labelItemDisplayCategories.Text = "Show categories:";
            // 
            // controlContainerCategoryList
            // 
            this.controlContainerCategoryList.Name = "controlContainerCategoryList";
            this.controlContainerCategoryList.Control = this.ucCategoryList1;
            // 
            // itemContainerCategoryList
            // 
            this.itemContainerCategoryList.Name = "itemContainerCategoryList";
            this.itemContainerCategoryList.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            this.itemContainerCategoryList.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelItemDisplayCategories,
            this.controlContainerCategoryList});
            // 
            // buttonItemManageCategory
            // 
            this.buttonItemManageCategory.Name = "buttonItemManageCategory";
            this.buttonItemManageCategory.Text = "Manage";
            this.buttonItemManageCategory.Click += new System.EventHandler(this.buttonItemManageCategory_Click);
            // 
            // buttonItemEditCategory
            // 
            this.buttonItemEditCategory.Name = "buttonItemEditCategory";
            this.buttonItemEditCategory.Text = "Edit";
            this.buttonItemEditCategory.Click += new System.EventHandler(this.buttonItemEditCategory_Click);
            // 
            // buttonItemOpenCategory
            // 
            this.buttonItemOpenCategory.Name = "buttonItemOpenCategory";
            this.buttonItemOpenCategory.Text = "Open";
            this.buttonItemOpenCategory.Click += new System.EventHandler(this.buttonItemOpenCategory_Click);
            // 
            // buttonItemDownload
            // 
            this.buttonItemDownload.Name = "buttonItemDownload";
            this.buttonItemDownload.Text = "Download";
            this.buttonItemDownload.Click += new System.EventHandler(this.buttonItemDownload_Click);
            // 
            // ribbonBarShowCategory
            // 
            this.ribbonBarShowCategory.Name = "ribbonBarShowCategory";
            this.ribbonBarShowCategory.Text = "Categories";
            this.ribbonBarShowCategory.Location = new System.Drawing.Point(600, 2);
            this.ribbonBarShowCategory.Size = new System.Drawing.Size(100, 92);
            this.ribbonBarShowCategory.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.itemContainerCategoryList,
            this.buttonItemManageCategory,
            this.buttonItemEditCategory,
            this.buttonItemOpenCategory});
            this.ribbonBarShowCategory.Visible = false;
            // 
            // buttonItemHelp
            // 
            this.buttonItemHelp.Name = "buttonItemHelp";
            this.buttonItemHelp.Text = "Help";
            this.buttonItemHelp.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            // 
            // ribbonBarHelp
            // 
            this.ribbonBarHelp.Name = "ribbonBarHelp";
            this.ribbonBarHelp.Text = "Help";
            this.ribbonBarHelp.Location = new System.Drawing.Point(700, 2);
            this.ribbonBarHelp.Size = new System.Drawing.Size(100, 92);
            this.ribbonBarHelp.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItemHelp});
            // 
            // labelItemPrintScale
            // 
            this.labelItemPrintScale.Name = "labelItemPrintScale";
            this.labelItemPrintScale.Text = "Print scale:";
            // 
            // comboPrintScale
            // 
            this.comboPrintScale.Name = "comboPrintScale";
            this.comboPrintScale.ComboWidth = 110;
            this.comboPrintScale.SelectedIndexChanged += new System.EventHandler(this.comboPrintScale_SelectedIndexChanged);
            // 
            // itemContainerPrintScale
            // 
            this.itemContainerPrintScale.Name = "itemContainerPrintScale";
            this.itemContainerPrintScale.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelItemPrintScale,
            this.comboPrintScale});
            // 
            // buttonItemPrintFitWidth
            // 
            this.buttonItemPrintFitWidth.Name = "buttonItemPrintFitWidth";
            this.buttonItemPrintFitWidth.Text = "Fit Width";
            this.buttonItemPrintFitWidth.Click += new System.EventHandler(this.buttonItemPrintFitWidth_Click);
            // 
            // buttonItemPrintBestFit
            // 
            this.buttonItemPrintBestFit.Name = "buttonItemPrintBestFit";
            this.buttonItemPrintBestFit.Text = "Best Fit";
            this.buttonItemPrintBestFit.Click += new System.EventHandler(this.buttonItemPrintBestFit_Click);
            // 
            // ribbonBarPrintScale
            // 
            this.ribbonBarPrintScale.Name = "ribbonBarPrintScale";
            this.ribbonBarPrintScale.Text = "Print Scale";
            this.ribbonBarPrintScale.Location = new System.Drawing.Point(0, 2);
            this.ribbonBarPrintScale.Size = new System.Drawing.Size(100, 92);
            this.ribbonBarPrintScale.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.itemContainerPrintScale,
            this.buttonItemPrintFitWidth,
            this.buttonItemPrintBestFit});
            // 
            // buttonCustomPrint
            // 
            this.buttonCustomPrint.Name = "buttonCustomPrint";
            this.buttonCustomPrint.Text = "Custom Area";
            this.buttonCustomPrint.AutoCheckOnClick = true;
            this.buttonCustomPrint.OptionGroup = "printArea";
            this.buttonCustomPrint.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.buttonCustomPrint.Click += new System.EventHandler(this.buttonCustomPrint_Click);
            // 
            // buttonPageLayout
            // 
            this.buttonPageLayout.Name = "buttonPageLayout";
            this.buttonPageLayout.Text = "Page Layout";
            this.buttonPageLayout.AutoCheckOnClick = true;
            this.buttonPageLayout.OptionGroup = "printArea";
            this.buttonPageLayout.Checked = true;
            this.buttonPageLayout.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.buttonPageLayout.Click += new System.EventHandler(this.buttonPageLayout_Click);
            // 
            // labelItemColumns
            // 
            this.labelItemColumns.Name = "labelItemColumns";
            this.labelItemColumns.Text = "Columns:";
            // 
            // textBoxColumns
            // 
            this.textBoxColumns.Name = "textBoxColumns";
            this.textBoxColumns.TextBoxWidth = 40;
            this.textBoxColumns.InputTextChanged += new DevComponents.DotNetBar.TextBoxItem.TextChangedEventHandler(this.textBoxColumns_InputTextChanged);
            // 
            // itemContainerColumns
            // 
            this.itemContainerColumns.Name = "itemContainerColumns";
            this.itemContainerColumns.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelItemColumns,
            this.textBoxColumns});
            // 
            // labelItemRows
            // 
            this.labelItemRows.Name = "labelItemRows";
            this.labelItemRows.Text = "Rows:";
            // 
            // textBoxRows
            // 
            this.textBoxRows.Name = "textBoxRows";
            this.textBoxRows.TextBoxWidth = 40;
            this.textBoxRows.InputTextChanged += new DevComponents.DotNetBar.TextBoxItem.TextChangedEventHandler(this.textBoxRows_InputTextChanged);
            // 
            // itemContainerRows
            // 
            this.itemContainerRows.Name = "itemContainerRows";
            this.itemContainerRows.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelItemRows,
            this.textBoxRows});
            // 
            // ribbonBarPrintArea
            // 
            this.ribbonBarPrintArea.Name = "ribbonBarPrintArea";
            this.ribbonBarPrintArea.Text = "Print Area";
            this.ribbonBarPrintArea.Location = new System.Drawing.Point(100, 2);
            this.ribbonBarPrintArea.Size = new System.Drawing.Size(100, 92);
            this.ribbonBarPrintArea.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonCustomPrint,
            this.buttonPageLayout,
            this.itemContainerColumns,
            this.itemContainerRows});
            // 
            // buttonPaperSize
            // 
            this.buttonPaperSize.Name = "buttonPaperSize";
            this.buttonPaperSize.Text = "Paper Size...";
            this.buttonPaperSize.Click += new System.EventHandler(this.buttonPaperSize_Click);
            // 
            // labelPaperSize
            // 
            this.labelPaperSize.Name = "labelPaperSize";
            this.labelPaperSize.Text = "";
            // 
            // buttonOrientationVertical
            // 
            this.buttonOrientationVertical.Name = "buttonOrientationVertical";
            this.buttonOrientationVertical.Text = "Portrait";
            this.buttonOrientationVertical.Click += new System.EventHandler(this.buttonOrientation_Click);
            // 
            // buttonOrientationHorizontal
            // 
            this.buttonOrientationHorizontal.Name = "buttonOrientationHorizontal";
            this.buttonOrientationHorizontal.Text = "Landscape";
            this.buttonOrientationHorizontal.Click += new System.EventHandler(this.buttonOrientation_Click);
            // 
            // buttonMarginsNormal
            // 
            this.buttonMarginsNormal.Name = "buttonMarginsNormal";
            this.buttonMarginsNormal.Text = "Normal";
            this.buttonMarginsNormal.Click += new System.EventHandler(this.buttonMargins_Click);
            // 
            // buttonMarginsNarrow
            // 
            this.buttonMarginsNarrow.Name = "buttonMarginsNarrow";
            this.buttonMarginsNarrow.Text = "Narrow";
            this.buttonMarginsNarrow.Click += new System.EventHandler(this.buttonMargins_Click);
            // 
            // buttonMarginsModerate
            // 
            this.buttonMarginsModerate.Name = "buttonMarginsModerate";
            this.buttonMarginsModerate.Text = "Moderate";
            this.buttonMarginsModerate.Click += new System.EventHandler(this.buttonMargins_Click);
            // 
            // buttonMarginsWide
            // 
            this.buttonMarginsWide.Name = "buttonMarginsWide";
            this.buttonMarginsWide.Text = "Wide";
            this.buttonMarginsWide.Click += new System.EventHandler(this.buttonMargins_Click);
            // 
            // buttonMarginZero
            // 
            this.buttonMarginZero.Name = "buttonMarginZero";
            this.buttonMarginZero.Text = "Zero";
            this.buttonMarginZero.Click += new System.EventHandler(this.buttonMargins_Click);
            // 
            // buttonMarginsCurrent
            // 
            this.buttonMarginsCurrent.Name = "buttonMarginsCurrent";
            this.buttonMarginsCurrent.Text = "Current";
            this.buttonMarginsCurrent.Click += new System.EventHandler(this.buttonMargins_Click);
            // 
            // buttonMarginsCustom
            // 
            this.buttonMarginsCustom.Name = "buttonMarginsCustom";
            this.buttonMarginsCustom.Text = "Custom Margins...";
            this.buttonMarginsCustom.BeginGroup = true;
            this.buttonMarginsCustom.Click += new System.EventHandler(this.buttonMarginsCustom_Click);
            // 
            // buttonMargins
            // 
            this.buttonMargins.Name = "buttonMargins";
            this.buttonMargins.Text = "Margins";
            this.buttonMargins.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonMarginsNormal,
            this.buttonMarginsNarrow,
            this.buttonMarginsModerate,
            this.buttonMarginsWide,
            this.buttonMarginZero,
            this.buttonMarginsCurrent,
            this.buttonMarginsCustom});
            // 
            // ribbonBarPageSetup
            // 
            this.ribbonBarPageSetup.Name = "ribbonBarPageSetup";
            this.ribbonBarPageSetup.Text = "Page Setup";
            this.ribbonBarPageSetup.Location = new System.Drawing.Point(200, 2);
            this.ribbonBarPageSetup.Size = new System.Drawing.Size(100, 92);
            this.ribbonBarPageSetup.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonPaperSize,
            this.labelPaperSize,
            this.buttonMargins,
            this.buttonOrientationVertical,
            this.buttonOrientationHorizontal});
            // 
            // buttonItemPrintSelect
            // 
            this.buttonItemPrintSelect.Name = "buttonItemPrintSelect";
            this.buttonItemPrintSelect.Text = "Select";
            this.buttonItemPrintSelect.AutoCheckOnClick = true;
            this.buttonItemPrintSelect.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.buttonItemPrintSelect.CheckedChanged += new System.EventHandler(this.buttonItemPrintSelect_CheckedChanged);
            // 
            // buttonPrintZoomIn
            // 
            this.buttonPrintZoomIn.Name = "buttonPrintZoomIn";
            this.buttonPrintZoomIn.Text = "Zoom In";
            this.buttonPrintZoomIn.AutoCheckOnClick = true;
            this.buttonPrintZoomIn.Click += new System.EventHandler(this.buttonZoomIn_Click);
            // 
            // buttonPrintZoomOut
            // 
            this.buttonPrintZoomOut.Name = "buttonPrintZoomOut";
            this.buttonPrintZoomOut.Text = "Zoom Out";
            this.buttonPrintZoomOut.AutoCheckOnClick = true;
            this.buttonPrintZoomOut.Click += new System.EventHandler(this.buttonZoomOut_Click);
            // 
            // ribbonBarPrintView
            // 
            this.ribbonBarPrintView.Name = "ribbonBarPrintView";
            this.ribbonBarPrintView.Text = "View";
            this.ribbonBarPrintView.Location = new System.Drawing.Point(300, 2);
            this.ribbonBarPrintView.Size = new System.Drawing.Size(100, 92);
            this.ribbonBarPrintView.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItemPrintSelect,
            this.buttonPrintZoomIn,
            this.buttonPrintZoomOut});
            // 
            // buttonPrint
            // 
            this.buttonPrint.Name = "buttonPrint";
            this.buttonPrint.Text = "Print";
            this.buttonPrint.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.buttonPrint.Click += new System.EventHandler(this.buttonPrint_Click);
            // 
            // buttonPrintDocument
            // 
            this.buttonPrintDocument.Name = "buttonPrintDocument";
            this.buttonPrintDocument.Text = "Print Document";
            this.buttonPrintDocument.Click += new System.EventHandler(this.buttonPrintDocument_Click);
            // 
            // buttonItemPrintSetup
            // 
            this.buttonItemPrintSetup.Name = "buttonItemPrintSetup";
            this.buttonItemPrintSetup.Text = "Printer Setup...";
            this.buttonItemPrintSetup.Click += new System.EventHandler(this.buttonItemPrintSetup_Click);
            // 
            // buttonItemPrintToFile
            // 
            this.buttonItemPrintToFile.Name = "buttonItemPrintToFile";
            this.buttonItemPrintToFile.Text = "Print to File...";
            this.buttonItemPrintToFile.Click += new System.EventHandler(this.buttonItemPrintToFile_Click);
            // 
            // ribbonBarPrint
            // 
            this.ribbonBarPrint.Name = "ribbonBarPrint";
            this.ribbonBarPrint.Text = "Print";
            this.ribbonBarPrint.Location = new System.Drawing.Point(400, 2);
            this.ribbonBarPrint.Size = new System.Drawing.Size(100, 92);
            this.ribbonBarPrint.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonPrint,
            this.buttonPrintDocument,
            this.buttonItemPrintSetup,
            this.buttonItemPrintToFile});
            // 
            // colorCombControlLineColour
            // 
            this.colorCombControlLineColour.Name = "colorCombControlLineColour";
            this.colorCombControlLineColour.Size = new System.Drawing.Size(30, 9);
            this.colorCombControlLineColour.BackColor = System.Drawing.Color.Black;
            this.colorCombControlLineColour.Cursor = System.Windows.Forms.Cursors.Hand;
            this.colorCombControlLineColour.MouseEnter += new System.EventHandler(this.colorCombControl_MouseEnter);
            this.colorCombControlLineColour.MouseLeave += new System.EventHandler(this.colorCombControl_MouseLeave);
            this.colorCombControlLineColour.Click += new System.EventHandler(this.colorCombControl_Click);
            // 
            // colorCombControlPathColour
            // 
            this.colorCombControlPathColour.Name = "colorCombControlPathColour";
            this.colorCombControlPathColour.Size = new System.Drawing.Size(30, 9);
            this.colorCombControlPathColour.BackColor = System.Drawing.Color.Black;
            this.colorCombControlPathColour.Cursor = System.Windows.Forms.Cursors.Hand;
            this.colorCombControlPathColour.MouseEnter += new System.EventHandler(this.colorCombControl_MouseEnter);
            this.colorCombControlPathColour.MouseLeave += new System.EventHandler(this.colorCombControl_MouseLeave);
            this.colorCombControlPathColour.Click += new System.EventHandler(this.colorCombControl_Click);
            // 
            // colorCombControlAreaColour
            // 
            this.colorCombControlAreaColour.Name = "colorCombControlAreaColour";
            this.colorCombControlAreaColour.Size = new System.Drawing.Size(30, 9);
            this.colorCombControlAreaColour.BackColor = System.Drawing.Color.Black;
            this.colorCombControlAreaColour.Cursor = System.Windows.Forms.Cursors.Hand;
            this.colorCombControlAreaColour.MouseEnter += new System.EventHandler(this.colorCombControl_MouseEnter);
            this.colorCombControlAreaColour.MouseLeave += new System.EventHandler(this.colorCombControl_MouseLeave);
            this.colorCombControlAreaColour.Click += new System.EventHandler(this.colorCombControl_Click);
            // 
            // colorCombControlCount
            // 
            this.colorCombControlCount.Name = "colorCombControlCount";
            this.colorCombControlCount.Size = new System.Drawing.Size(30, 9);
            this.colorCombControlCount.BackColor = System.Drawing.Color.Black;
            this.colorCombControlCount.Cursor = System.Windows.Forms.Cursors.Hand;
            this.colorCombControlCount.MouseEnter += new System.EventHandler(this.colorCombControl_MouseEnter);
            this.colorCombControlCount.MouseLeave += new System.EventHandler(this.colorCombControl_MouseLeave);
            this.colorCombControlCount.Click += new System.EventHandler(this.colorCombControl_Click);
            // 
            // colorCombControlAnnotation
            // 
            this.colorCombControlAnnotation.Name = "colorCombControlAnnotation";
            this.colorCombControlAnnotation.Size = new System.Drawing.Size(30, 9);
            this.colorCombControlAnnotation.BackColor = System.Drawing.Color.Black;
            this.colorCombControlAnnotation.Cursor = System.Windows.Forms.Cursors.Hand;
            this.colorCombControlAnnotation.MouseEnter += new System.EventHandler(this.colorCombControl_MouseEnter);
            this.colorCombControlAnnotation.MouseLeave += new System.EventHandler(this.colorCombControl_MouseLeave);
            this.colorCombControlAnnotation.Click += new System.EventHandler(this.colorCombControl_Click);
            // 
            // colorCombControlFont
            // 
            this.colorCombControlFont.Name = "colorCombControlFont";
            this.colorCombControlFont.Size = new System.Drawing.Size(22, 20);
            this.colorCombControlFont.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.colorCombControlFont.BackColor = System.Drawing.Color.Black;
            this.colorCombControlFont.Cursor = System.Windows.Forms.Cursors.Hand;
            this.colorCombControlFont.MouseEnter += new System.EventHandler(this.colorCombControl_MouseEnter);
            this.colorCombControlFont.MouseLeave += new System.EventHandler(this.colorCombControl_MouseLeave);
            this.colorCombControlFont.Click += new System.EventHandler(this.colorCombControlFont_Click);
            // 
            // LineWeightInput
            // 
            this.LineWeightInput.Name = "LineWeightInput";
            this.LineWeightInput.ReadOnly = true;
            this.LineWeightInput.Size = new System.Drawing.Size(60, 20);
            this.LineWeightInput.Click += new System.EventHandler(this.LineWeightInput_Click);
            // 
            // WallHeightInput
            // 
            this.WallHeightInput.Name = "WallHeightInput";
            this.WallHeightInput.ReadOnly = true;
            this.WallHeightInput.Size = new System.Drawing.Size(60, 20);
            this.WallHeightInput.Click += new System.EventHandler(this.WallHeightInput_Click);
            // 
            // ucCategoryList1
            // 
            this.ucCategoryList1.Name = "ucCategoryList1";
            this.ucCategoryList1.Size = new System.Drawing.Size(160, 48);
            this.ucCategoryList1.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.ucCategoryList1_ItemCheck);
            // 
            // ribbonControl1
            // 
            this.ribbonControl1.Name = "ribbonControl1";
            this.ribbonControl1.Dock = System.Windows.Forms.DockStyle.Top;
            this.ribbonControl1.Size = new System.Drawing.Size(1024, 124);
            this.ribbonControl1.QuickToolbarItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.applicationButton1,
            this.buttonSave,
            this.buttonItemClose});
            this.ribbonControl1.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.ribbonTabHome,
            this.ribbonTabView,
            this.ribbonTabScalePrint});
            this.ribbonControl1.Controls.Add(this.ribbonPanel1);
            this.ribbonControl1.Controls.Add(this.ribbonPanel2);
            this.ribbonControl1.Controls.Add(this.ribbonPanelScalePrint);
            // 
            // ribbonPanel1
            // 
            this.ribbonPanel1.Name = "ribbonPanel1";
            this.ribbonPanel1.Controls.Add(this.ribbonBarTools);
            this.ribbonPanel1.Controls.Add(this.ribbonBarCalibration);
            this.ribbonPanel1.Controls.Add(this.ribbonBarHomeZoom);
            this.ribbonPanel1.Controls.Add(this.ribbonBarEdit);
            this.ribbonPanel1.Controls.Add(this.ribbonBarDelete);
            this.ribbonPanel1.Controls.Add(this.ribbonBarExtra);
            this.ribbonPanel1.Controls.Add(this.ribbonBarDalvolio);
            this.ribbonPanel1.Controls.Add(this.ribbonBarRepair);
            this.ribbonPanel1.Controls.Add(this.ribbonBarFile);
            // 
            // ribbonPanel2
            // 
            this.ribbonPanel2.Name = "ribbonPanel2";
            this.ribbonPanel2.Controls.Add(this.ribbonBarShow);
            this.ribbonPanel2.Controls.Add(this.ribbonBarShowElements);
            this.ribbonPanel2.Controls.Add(this.ribbonBarShowMeasurements);
            this.ribbonPanel2.Controls.Add(this.ribbonBarZoom);
            this.ribbonPanel2.Controls.Add(this.ribbonBarDrawing);
            this.ribbonPanel2.Controls.Add(this.ribbonBarFont);
            this.ribbonPanel2.Controls.Add(this.ribbonBarShowCategory);
            this.ribbonPanel2.Controls.Add(this.ribbonBarHelp);
            this.ribbonPanel2.Visible = false;
            // 
            // ribbonPanelScalePrint
            // 
            this.ribbonPanelScalePrint.Name = "ribbonPanelScalePrint";
            this.ribbonPanelScalePrint.Controls.Add(this.ribbonBarPrintScale);
            this.ribbonPanelScalePrint.Controls.Add(this.ribbonBarPrintArea);
            this.ribbonPanelScalePrint.Controls.Add(this.ribbonBarPageSetup);
            this.ribbonPanelScalePrint.Controls.Add(this.ribbonBarPrintView);
            this.ribbonPanelScalePrint.Controls.Add(this.ribbonBarPrint);
            this.ribbonPanelScalePrint.Visible = false;
            this.ribbonPanelScalePrint.VisibleChanged += new System.EventHandler(this.ribbonPanelScalePrint_VisibleChanged);
            // 
            // ribbonTabHome.Checked
            // 
            this.ribbonTabHome.Checked = true;
            // 
            // warningBox
            // 
            this.warningBox.Name = "warningBox";
            this.warningBox.Dock = System.Windows.Forms.DockStyle.Top;
            this.warningBox.Image = ((System.Drawing.Image)(resources.GetObject("warningBox.Image")));
            this.warningBox.Size = new System.Drawing.Size(1024, 28);
            this.warningBox.Visible = false;
            this.warningBox.OptionsClick += new System.EventHandler(this.warningBox_OptionsClick);
            // 
            // pagesViewer
            // 
            this.pagesViewer.Name = "pagesViewer";
            this.pagesViewer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pagesViewer.Document = this.document;
            this.pagesViewer.ZoomFactorChanged += new System.EventHandler(this.pagesViewerControl_ZoomFactorChanged);
            this.pagesViewer.DisplayModeChanged += new System.EventHandler(this.pagesViewerControl_DisplayModeChanged);
            this.pagesViewer.CursorModeChanged += new System.EventHandler(this.pagesViewerControl_CursorModeChanged);
            this.pagesViewer.OnPostPaint += new Welretix.PostPaintEventHandler(this.pagesViewer_OnPostPaint);
            this.pagesViewer.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pagesViewer_MouseDown);
            this.pagesViewer.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pagesViewer_MouseMove);
            this.pagesViewer.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pagesViewer_MouseUp);
            this.pagesViewer.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pagesViewer_ZoomAreaMouseDown);
            this.pagesViewer.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pagesViewer_ZoomAreaMouseMove);
            this.pagesViewer.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pagesViewer_ZoomAreaMouseUp);
            this.pagesViewer.OnPostPaint += new Welretix.PostPaintEventHandler(this.pagesViewer_ZoomAreaPostPaint);
            // 
            // topRulerControl
            // 
            this.topRulerControl.Name = "topRulerControl";
            this.topRulerControl.Dock = System.Windows.Forms.DockStyle.Top;
            this.topRulerControl.Size = new System.Drawing.Size(600, 24);
            // 
            // leftRulerControl
            // 
            this.leftRulerControl.Name = "leftRulerControl";
            this.leftRulerControl.Dock = System.Windows.Forms.DockStyle.Left;
            this.leftRulerControl.Size = new System.Drawing.Size(24, 400);
            // 
            // viewerPanel
            // 
            this.viewerPanel.Name = "viewerPanel";
            this.viewerPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.viewerPanel.Controls.Add(this.pagesViewer);
            this.viewerPanel.Controls.Add(this.leftRulerControl);
            this.viewerPanel.Controls.Add(this.topRulerControl);
            // 
            // thumbnailsViewer1
            // 
            this.thumbnailsViewer1.Name = "thumbnailsViewer1";
            this.thumbnailsViewer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.thumbnailsViewer1.Document = this.document;
            this.thumbnailsViewer1.PagesViewer = this.pagesViewer;
            this.thumbnailsViewer1.OnPostPaint += new Welretix.PostPaintEventHandler(this.thumbnailViewer_OnPostPaint);
            this.thumbnailsViewer1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.thumbnailsViewer1_MouseUp);
            // 
            // barPages
            // 
            this.barPages.Name = "barPages";
            this.barPages.Text = "Pages";
            this.barPages.Dock = System.Windows.Forms.DockStyle.Left;
            this.barPages.Size = new System.Drawing.Size(170, 500);
            this.barPages.Controls.Add(this.thumbnailsViewer1);
            // 
            // splitterPages
            // 
            this.splitterPages.Name = "splitterPages";
            this.splitterPages.Dock = System.Windows.Forms.DockStyle.Left;
            // 
            // summaryView
            // 
            this.summaryView.Name = "summaryView";
            this.summaryView.Dock = System.Windows.Forms.DockStyle.Fill;
            // 
            // barSummary
            // 
            this.barSummary.Name = "barSummary";
            this.barSummary.Text = "Measurements";
            this.barSummary.Dock = System.Windows.Forms.DockStyle.Right;
            this.barSummary.Size = new System.Drawing.Size(360, 500);
            this.barSummary.Controls.Add(this.summaryView);
            // 
            // splitterSummary
            // 
            this.splitterSummary.Name = "splitterSummary";
            this.splitterSummary.Dock = System.Windows.Forms.DockStyle.Right;
            // 
            // statusBar
            // 
            this.statusBar.Name = "statusBar";
            this.statusBar.ShowPanels = true;
            this.statusBar.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
            this.logPanel,
            this.zoomPanel,
            this.statusPanel});
            this.statusBar.Size = new System.Drawing.Size(1024, 22);
            // 
            // logPanel
            // 
            this.logPanel.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
            // 
            // zoomPanel
            // 
            this.zoomPanel.Width = 110;
            // 
            // statusPanel
            // 
            this.statusPanel.Width = 150;
            // 
            // timerAutoSave
            // 
            this.timerAutoSave.Interval = 300000;
            this.timerAutoSave.Tick += new System.EventHandler(this.timerAutoSave_Tick);
            // 
            // timerAutoScroll
            // 
            this.timerAutoScroll.Interval = 100;
            this.timerAutoScroll.Tick += new System.EventHandler(this.timerAutoScroll_Tick);
            // 
            // MainForm
            // 
            this.ClientSize = new System.Drawing.Size(1024, 740);
            this.Controls.Add(this.viewerPanel);
            this.Controls.Add(this.splitterSummary);
            this.Controls.Add(this.barSummary);
            this.Controls.Add(this.splitterPages);
            this.Controls.Add(this.barPages);
            this.Controls.Add(this.statusBar);
            this.Controls.Add(this.warningBox);
            this.Controls.Add(this.ribbonControl1);
            this.KeyPreview = true;
            this.Name = "MainForm";
            this.Text = "WelreTix";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.ResizeEnd += new System.EventHandler(this.MainForm_ResizeEnd);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MainForm_KeyDown);
            this.barSummary.ResumeLayout(false);
            this.barPages.ResumeLayout(false);
            this.viewerPanel.ResumeLayout(false);
            this.ribbonBarPrint.ResumeLayout(false);
            this.ribbonBarPrintView.ResumeLayout(false);
            this.ribbonBarPageSetup.ResumeLayout(false);
            this.ribbonBarPrintArea.ResumeLayout(false);
            this.ribbonBarPrintScale.ResumeLayout(false);
            this.ribbonBarHelp.ResumeLayout(false);
            this.ribbonBarShowCategory.ResumeLayout(false);
            this.ribbonBarFont.ResumeLayout(false);
            this.ribbonBarDrawing.ResumeLayout(false);
            this.ribbonBarZoom.ResumeLayout(false);
            this.ribbonBarShowMeasurements.ResumeLayout(false);
            this.ribbonBarShowElements.ResumeLayout(false);
            this.ribbonBarShow.ResumeLayout(false);
            this.ribbonBarFile.ResumeLayout(false);
            this.ribbonBarRepair.ResumeLayout(false);
            this.ribbonBarDalvolio.ResumeLayout(false);
            this.ribbonBarExtra.ResumeLayout(false);
            this.ribbonBarDelete.ResumeLayout(false);
            this.ribbonBarEdit.ResumeLayout(false);
            this.ribbonBarHomeZoom.ResumeLayout(false);
            this.ribbonBarCalibration.ResumeLayout(false);
            this.ribbonBarTools.ResumeLayout(false);
            this.ribbonPanelScalePrint.ResumeLayout(false);
            this.ribbonPanel2.ResumeLayout(false);
            this.ribbonPanel1.ResumeLayout(false);
            this.ribbonControl1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private DevComponents.DotNetBar.RibbonControl ribbonControl1;
        private DevComponents.DotNetBar.RibbonPanel ribbonPanel1;
        private DevComponents.DotNetBar.RibbonPanel ribbonPanel2;
        private DevComponents.DotNetBar.RibbonPanel ribbonPanelScalePrint;
        private DevComponents.DotNetBar.ApplicationButton applicationButton1;
        private DevComponents.DotNetBar.ButtonItem fileOpenMenu;
        private DevComponents.DotNetBar.ButtonItem buttonItemFileSave;
        private DevComponents.DotNetBar.ButtonItem buttonPearlSaveAs;
        private DevComponents.DotNetBar.ButtonItem buttonItemFileExportAll;
        private DevComponents.DotNetBar.ButtonItem buttonItemFileExportVisible;
        private DevComponents.DotNetBar.ButtonItem buttonItemFileExportSystem;
        private DevComponents.DotNetBar.ButtonItem buttonItemFileExport;
        private DevComponents.DotNetBar.ButtonItem buttonItemFilePrint;
        private DevComponents.DotNetBar.ButtonItem buttonItemFileClose;
        private DevComponents.DotNetBar.ButtonItem buttonItemRecentDocuments;
        private DevComponents.DotNetBar.ButtonItem fileExit;
        private DevComponents.DotNetBar.ButtonItem buttonSave;
        private DevComponents.DotNetBar.ButtonItem buttonItemClose;
        private DevComponents.DotNetBar.RibbonTabItem ribbonTabHome;
        private DevComponents.DotNetBar.RibbonTabItem ribbonTabView;
        private DevComponents.DotNetBar.RibbonTabItem ribbonTabScalePrint;
        private DevComponents.DotNetBar.ButtonItem buttonSelectTool;
        private DevComponents.DotNetBar.ButtonItem buttonSingleLineTool;
        private DevComponents.DotNetBar.ButtonItem buttonPathTool;
        private DevComponents.DotNetBar.ButtonItem buttonAreaTool;
        private DevComponents.DotNetBar.ButtonItem buttonItemCount;
        private DevComponents.DotNetBar.ButtonItem buttonAnnotationTool;
        private DevComponents.DotNetBar.LabelItem labelLineWidthCaption;
        private DevComponents.DotNetBar.ControlContainerItem controlContainerLineWeight;
        private DevComponents.DotNetBar.ItemContainer itemContainerLineWeight;
        private DevComponents.DotNetBar.LabelItem lblMeasurementHeight;
        private DevComponents.DotNetBar.ControlContainerItem controlContainerWallHeight;
        private DevComponents.DotNetBar.ItemContainer itemContainerWallHeight;
        private DevComponents.DotNetBar.ItemContainer itemContainerLineWt;
        private DevComponents.DotNetBar.RibbonBar ribbonBarTools;
        private DevComponents.DotNetBar.LabelItem labelItemDrawingScale;
        private DevComponents.DotNetBar.ComboBoxItem comboBoxPageScale;
        private DevComponents.DotNetBar.ItemContainer itemContainerPageScale;
        private DevComponents.DotNetBar.LabelItem labelItemCalibrationUnits;
        private DevComponents.DotNetBar.ComboBoxItem comboBoxUnits;
        private DevComponents.DotNetBar.ComboBoxItem comboBoxUnitPrecision;
        private DevComponents.DotNetBar.ItemContainer itemContainerUnits;
        private DevComponents.DotNetBar.SwitchButtonItem switchButtonUnits;
        private DevComponents.DotNetBar.CheckBoxItem chkFractionalDisplay;
        private DevComponents.DotNetBar.ItemContainer itemContainerUnitSystem;
        private DevComponents.DotNetBar.ButtonItem buttonCalibrationTool;
        private DevComponents.DotNetBar.ButtonItem buttonCalibrateApplyTo;
        private DevComponents.DotNetBar.RibbonBar ribbonBarCalibration;
        private DevComponents.DotNetBar.ButtonItem buttonHomeZoomIn;
        private DevComponents.DotNetBar.ButtonItem buttonHomeZoomOut;
        private DevComponents.DotNetBar.ButtonItem buttonHomeZoomAll;
        private DevComponents.DotNetBar.RibbonBar ribbonBarHomeZoom;
        private DevComponents.DotNetBar.ButtonItem buttonUndo;
        private DevComponents.DotNetBar.ButtonItem buttonRedo;
        private DevComponents.DotNetBar.ButtonItem buttonClearAll;
        private DevComponents.DotNetBar.RibbonBar ribbonBarEdit;
        private DevComponents.DotNetBar.ButtonItem buttonDelete;
        private DevComponents.DotNetBar.RibbonBar ribbonBarDelete;
        private DevComponents.DotNetBar.ButtonItem buttonSetSquare;
        private DevComponents.DotNetBar.ButtonItem buttonMagnet;
        private DevComponents.DotNetBar.RibbonBar ribbonBarExtra;
        private DevComponents.DotNetBar.ButtonItem buttonItemDalvolio;
        private DevComponents.DotNetBar.RibbonBar ribbonBarDalvolio;
        private DevComponents.DotNetBar.RibbonBar ribbonBarRepair;
        private DevComponents.DotNetBar.ButtonItem buttonRibbonOpen;
        private DevComponents.DotNetBar.ButtonItem buttonRibbonSave;
        private DevComponents.DotNetBar.ButtonItem buttonItemExportAll;
        private DevComponents.DotNetBar.ButtonItem buttonItemExportVisible;
        private DevComponents.DotNetBar.ButtonItem buttonItemExportPDF;
        private DevComponents.DotNetBar.ButtonItem buttonExportSummary;
        private DevComponents.DotNetBar.ButtonItem buttonItemExportSystem;
        private DevComponents.DotNetBar.ButtonItem buttonRibbonExport;
        private DevComponents.DotNetBar.ButtonItem buttonItemFileSaveAs;
        private DevComponents.DotNetBar.ButtonItem buttonClose;
        private DevComponents.DotNetBar.RibbonBar ribbonBarFile;
        private DevComponents.DotNetBar.CheckBoxItem chkShowAll;
        private DevComponents.DotNetBar.CheckBoxItem chkShowPages;
        private DevComponents.DotNetBar.CheckBoxItem chkShowDimensions;
        private DevComponents.DotNetBar.CheckBoxItem chkShowSummary;
        private DevComponents.DotNetBar.CheckBoxItem chkShowCalibrations;
        private DevComponents.DotNetBar.CheckBoxItem chkShowCategory;
        private DevComponents.DotNetBar.CheckBoxItem chkShowRulers;
        private DevComponents.DotNetBar.CheckBoxItem chkShowGrid;
        private DevComponents.DotNetBar.CheckBoxItem chkAutoScroll;
        private DevComponents.DotNetBar.RibbonBar ribbonBarShow;
        private DevComponents.DotNetBar.CheckBoxItem chkShowLines;
        private DevComponents.DotNetBar.CheckBoxItem chkShowPaths;
        private DevComponents.DotNetBar.CheckBoxItem chkShowArea;
        private DevComponents.DotNetBar.CheckBoxItem chkShowCounts;
        private DevComponents.DotNetBar.CheckBoxItem chkShowAnnotations;
        private DevComponents.DotNetBar.SliderItem sliderItemArea;
        private DevComponents.DotNetBar.RibbonBar ribbonBarShowElements;
        private DevComponents.DotNetBar.CheckBoxItem chkShowMeasurements;
        private DevComponents.DotNetBar.CheckBoxItem chkShowLineMeasurements;
        private DevComponents.DotNetBar.CheckBoxItem chkShowPathMeasurements;
        private DevComponents.DotNetBar.CheckBoxItem chkShowAreaMeasurements;
        private DevComponents.DotNetBar.CheckBoxItem chkShowCountMeasurement;
        private DevComponents.DotNetBar.CheckBoxItem chkShowHeight;
        private DevComponents.DotNetBar.RibbonBar ribbonBarShowMeasurements;
        private DevComponents.DotNetBar.ButtonItem buttonZoomIn;
        private DevComponents.DotNetBar.ButtonItem buttonZoomOut;
        private DevComponents.DotNetBar.ButtonItem buttonZoomArea;
        private DevComponents.DotNetBar.ButtonItem buttonZoomActual;
        private DevComponents.DotNetBar.ButtonItem buttonZoomWidth;
        private DevComponents.DotNetBar.ButtonItem buttonZoomAll;
        private DevComponents.DotNetBar.ButtonItem buttonRotateAntiClockwise;
        private DevComponents.DotNetBar.ButtonItem buttonRotateClockwise;
        private DevComponents.DotNetBar.ButtonItem buttonItemTransform;
        private DevComponents.DotNetBar.ComboBoxItem comboBoxTransformation;
        private DevComponents.DotNetBar.RibbonBar ribbonBarZoom;
        private DevComponents.DotNetBar.SliderItem sliderPdfAlpha;
        private DevComponents.DotNetBar.RibbonBar ribbonBarDrawing;
        private DevComponents.DotNetBar.ComboBoxItem comboBoxItemFontName;
        private DevComponents.DotNetBar.ComboBoxItem comboBoxItemFontSize;
        private DevComponents.DotNetBar.ControlContainerItem controlContainerFontColour;
        private DevComponents.DotNetBar.ItemContainer itemContainerFontSize;
        private DevComponents.DotNetBar.RibbonBar ribbonBarFont;
        private DevComponents.DotNetBar.LabelItem labelItemDisplayCategories;
        private DevComponents.DotNetBar.ControlContainerItem controlContainerCategoryList;
        private DevComponents.DotNetBar.ItemContainer itemContainerCategoryList;
        private DevComponents.DotNetBar.ButtonItem buttonItemManageCategory;
        private DevComponents.DotNetBar.ButtonItem buttonItemEditCategory;
        private DevComponents.DotNetBar.ButtonItem buttonItemOpenCategory;
        private DevComponents.DotNetBar.ButtonItem buttonItemDownload;
        private DevComponents.DotNetBar.RibbonBar ribbonBarShowCategory;
        private DevComponents.DotNetBar.ButtonItem buttonItemHelp;
        private DevComponents.DotNetBar.RibbonBar ribbonBarHelp;
        private DevComponents.DotNetBar.LabelItem labelItemPrintScale;
        private DevComponents.DotNetBar.ComboBoxItem comboPrintScale;
        private DevComponents.DotNetBar.ItemContainer itemContainerPrintScale;
        private DevComponents.DotNetBar.ButtonItem buttonItemPrintFitWidth;
        private DevComponents.DotNetBar.ButtonItem buttonItemPrintBestFit;
        private DevComponents.DotNetBar.RibbonBar ribbonBarPrintScale;
        private DevComponents.DotNetBar.ButtonItem buttonCustomPrint;
        private DevComponents.DotNetBar.ButtonItem buttonPageLayout;
        private DevComponents.DotNetBar.LabelItem labelItemColumns;
        private DevComponents.DotNetBar.TextBoxItem textBoxColumns;
        private DevComponents.DotNetBar.ItemContainer itemContainerColumns;
        private DevComponents.DotNetBar.LabelItem labelItemRows;
        private DevComponents.DotNetBar.TextBoxItem textBoxRows;
        private DevComponents.DotNetBar.ItemContainer itemContainerRows;
        private DevComponents.DotNetBar.RibbonBar ribbonBarPrintArea;
        private DevComponents.DotNetBar.ButtonItem buttonPaperSize;
        private DevComponents.DotNetBar.LabelItem labelPaperSize;
        private DevComponents.DotNetBar.ButtonItem buttonOrientationVertical;
        private DevComponents.DotNetBar.ButtonItem buttonOrientationHorizontal;
        private DevComponents.DotNetBar.ButtonItem buttonMarginsNormal;
        private DevComponents.DotNetBar.ButtonItem buttonMarginsNarrow;
        private DevComponents.DotNetBar.ButtonItem buttonMarginsModerate;
        private DevComponents.DotNetBar.ButtonItem buttonMarginsWide;
        private DevComponents.DotNetBar.ButtonItem buttonMarginZero;
        private DevComponents.DotNetBar.ButtonItem buttonMarginsCurrent;
        private DevComponents.DotNetBar.ButtonItem buttonMarginsCustom;
        private DevComponents.DotNetBar.ButtonItem buttonMargins;
        private DevComponents.DotNetBar.RibbonBar ribbonBarPageSetup;
        private DevComponents.DotNetBar.ButtonItem buttonItemPrintSelect;
        private DevComponents.DotNetBar.ButtonItem buttonPrintZoomIn;
        private DevComponents.DotNetBar.ButtonItem buttonPrintZoomOut;
        private DevComponents.DotNetBar.RibbonBar ribbonBarPrintView;
        private DevComponents.DotNetBar.ButtonItem buttonPrint;
        private DevComponents.DotNetBar.ButtonItem buttonPrintDocument;
        private DevComponents.DotNetBar.ButtonItem buttonItemPrintSetup;
        private DevComponents.DotNetBar.ButtonItem buttonItemPrintToFile;
        private DevComponents.DotNetBar.RibbonBar ribbonBarPrint;
        private System.Windows.Forms.Panel colorCombControlLineColour;
        private System.Windows.Forms.Panel colorCombControlPathColour;
        private System.Windows.Forms.Panel colorCombControlAreaColour;
        private System.Windows.Forms.Panel colorCombControlCount;
        private System.Windows.Forms.Panel colorCombControlAnnotation;
        private System.Windows.Forms.Panel colorCombControlFont;
        private Welretix.UI.ucMeasurementInput LineWeightInput;
        private Welretix.UI.ucMeasurementInput WallHeightInput;
        private Welretix.ucCategoryList ucCategoryList1;
        private DevComponents.DotNetBar.Controls.WarningBox warningBox;
        internal TallComponents.PDF.Document document;
        internal Welretix.QSPagesViewer pagesViewer;
        private Welretix.UI.RulerControl topRulerControl;
        private Welretix.UI.RulerControl leftRulerControl;
        private System.Windows.Forms.Panel viewerPanel;
        private DevComponents.DotNetBar.Bar barPages;
        private Welretix.QSThumbnailsViewer thumbnailsViewer1;
        private System.Windows.Forms.Splitter splitterPages;
        private DevComponents.DotNetBar.Bar barSummary;
        private Welretix.UI.ucDimensionsView summaryView;
        private System.Windows.Forms.Splitter splitterSummary;
        private System.Windows.Forms.StatusBar statusBar;
        private System.Windows.Forms.StatusBarPanel logPanel;
        private System.Windows.Forms.StatusBarPanel zoomPanel;
        private System.Windows.Forms.StatusBarPanel statusPanel;
        private System.Windows.Forms.Timer timerAutoSave;
        private System.Windows.Forms.Timer timerAutoScroll;
    }
}
