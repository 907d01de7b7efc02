/*
 * Hosts the main ribbon window, which opens one PDF at a time, loads the measurement tools kept
 * with it and saves them back into the same file. A file is opened in a fixed order:
 * OpenFile(path) first closes the current document through CloseWithConfirmPrompt, then LoadPdf
 * builds a fresh MainFormData, OpenPDFWithPassword opens the PDF, and LoadMeasurements restores
 * tools from autosave recovery or from the PDF's XMP metadata. MainFormData is the state that
 * loading, saving and closing share; it holds the open stream, view, controller, print tool and
 * autosaver, and it is null while nothing is open. SaveFile serializes the tools into the metadata
 * and rewrites the whole file through the stream kept open since loading. CloseFile releases that
 * stream and resets the ribbon.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using TallComponents.PDF;
using System.Configuration;
using Welretix.UI;
using System.Drawing.Imaging;
using DevComponents.DotNetBar;
using Welretix.Classes;
using Welretix.ElementData;
using Welretix.ElementData.Interfaces;
using Welretix.Components.PDF;
using Welretix.Dialogs;

namespace Welretix
{
    internal partial class MainForm : Office2007RibbonForm
    {
        #region Fields

        /// <summary>
        /// What the program offers (Program reads it from app.config); the ribbon shows and hides
        /// its parts by it.
        /// </summary>
        private eOperationMode _operationMode;

        /// <summary>
        /// Version stamped on new tools; tools saved by older versions are brought up to it when
        /// they are loaded (SetToolColours).
        /// </summary>
        private int _currentToolVersion = 26;

        // Fonts of the measurement labels and of new annotations (the user's settings).
        private FontSettings _labelFontSettings;
        private FontSettings _annotationFontSettings;

        // Talks to the Dalvolio application, in the modes that show its ribbon bar.
        private Dalvolio _dalvolio;

        // Filter of the file open dialog: the file types the program can open as a PDF.
        private string _fileFilter;

        /// <summary>
        /// Categories of the open document, loaded in LoadCategories or LoadLastUsedCategories; an
        /// empty-named entry is put at index 0 after the categories are displayed, so only the
        /// summary view's list has it.
        /// </summary>
        private List<Category> _masterCategoryList;
        private List<Category> _sortedCategoryList;

        // True while the scale combo is set from code rather than by the user.
        private bool _scaleAutoSelected;

        private Size _lastFormSize;
        /// <summary>
        /// Set in OpenFile(path) once the path is accepted, before the current document is closed.
        /// </summary>
        private DateTime startLoadTime;

        // The last mouse event on the page, to place pop-ups where the user clicked.
        private MouseEventArgs m_lastMouseEventArgs;
        private bool m_settingTool;

        // The zoom and scroll position of the home view and of the print preview, kept while the
        // other is shown.
        private PointF? m_PrintScrollPoint;
        private PointF? m_HomeScrollPoint;
        private double m_HomeZoomFactor;
        private double m_PrintZoomFactor;

        // The XMP property that holds the measurements inside the PDF: qs:qs_data2.
        private const string sMeasurementPrefix = "qs";
        private const string sMeasurementNamespace = "http://ns.welretix.com/qs/1.0/";

        // The category list's entry for measurements without a category.
        private const string UNASIGNED_CATEGORY = "(Unassigned)";

        // Only one paint error at a time is logged; a paint waits at most TimeoutMaxWait ms for it.
        private static object logSync = new object();
        private const int TimeoutMaxWait = 50;

        /// <summary>
        /// The open document's state; null while no document is open.
        /// </summary>
        internal MainFormData MainFormData { get; set; }

        /// <summary>
        /// The units of new pages and of the units list, kept in the user's settings.
        /// </summary>
        internal LengthUnits DefaultUnits
        {
            // The form keeps no field for this; both accessors go straight to
            // Program.ConfigSettings.
            get { return Program.ConfigSettings.DefaultUnits; }
            set { Program.ConfigSettings.DefaultUnits = value; }
        }

        #endregion

        public MainForm(eOperationMode operationMode)
        {
            _operationMode = operationMode;
            // InitializeComponent must run first, because every later line uses controls it
            // creates.
            InitializeComponent();
            summaryView.OperationMode = operationMode;
            // A right click on a row of the dimension summary opens the context menu at the click
            // position.
            summaryView.DimensionSummaryView.ItemRightClick += delegate(object sender, MouseEventArgs e) { GenerateContextMenu(e.Location); };

            // The thumbnails get the program's document interactor, which ignores clicks on them.
            new ReaderControlsAnnotationLayer().Attach(thumbnailsViewer1, new ReaderControlsDocumentInteractorFactory(thumbnailsViewer1));

            // The filter comes from FileIO. A false result, a missing native library or an empty
            // string each leave _fileFilter empty, and the check below then falls back to PDFs
            // only.
            try
            {
                if (!FileIO.GetFileOpenFilter(out _fileFilter))
                    _fileFilter = null;
            }
            catch (DllNotFoundException)
            {
                _fileFilter = null;   // without the file library only PDFs are offered
            }
            if (string.IsNullOrEmpty(_fileFilter))
                _fileFilter = "PDF files (*.pdf)|*.pdf";

            _labelFontSettings = Program.ConfigSettings.DefaultLabelFont;
            _annotationFontSettings = Program.ConfigSettings.DefaultAnnotationFontSettings;

            // _dalvolio stays null in every other mode, and LoadPdf checks for null before giving
            // it the controller.
            if (_operationMode == eOperationMode.DALVOLIO || _operationMode == eOperationMode.Repair)
            {
                _dalvolio = new Dalvolio();
                _dalvolio.Handled += OnDalvolioCanExport;
                buttonItemDalvolio.Click += _dalvolio.OnExportSelected;
            }

            // Order matters here: the unit list is chosen from the imperial/metric switch before
            // LoadUnitsCombo fills the combo from LengthUnits.AvailableUnits.
            LoadFontDetails();
            switchButtonUnits.Value = Program.ConfigSettings.ImperialUnits;
            LengthUnits.SetUnitList(switchButtonUnits.Value);
            LoadUnitsCombo();
            // The scale combos are filled before LoadPrintTab and the layout are restored.
            LoadScaleLists();
            LoadPrintTab();
            LoadOptions();
            LoadLayout();
            LoadRecentFiles();

            SetupWarningBox(null);
            UpdateRibbonEnabledState();
            // With no document open there is no selection, so deletion starts disabled.
            buttonDelete.Enabled = false;   // nothing is selected
            SetWindowTitle();
        }

        // Load Font Information for individual Label
        private void LoadFontDetails()
        {
            // Fills the font name combo with every installed family, shown by its Name. It fills
            // the size combo with the whole numbers 5 to 14, which are ten entries. It then
            // selects the saved label font's family, size and colour.
            InstalledFontCollection ins = new InstalledFontCollection();

            comboBoxItemFontName.DisplayMember = "Name";
            foreach (FontFamily fontFamily in ins.Families)
            {
                comboBoxItemFontName.Items.Add(fontFamily);
            }

            for (int i = 5; i <= 14; i++)
            {
                comboBoxItemFontSize.Items.Add(i);
            }

            // The selection is made by the FontFamily and size values kept in the settings.
            comboBoxItemFontName.SelectedItem = Program.ConfigSettings.DefaultLabelFont.FontFamily;
            comboBoxItemFontSize.SelectedItem = Program.ConfigSettings.DefaultLabelFont.FontSize;
            colorCombControlFont.BackColor = Program.ConfigSettings.DefaultLabelFont.FontColour;
        }
        /// <summary>
        /// Refills the units combo and tries to keep the user's choice across an imperial/metric
        /// switch by selecting the matching unit of the other system.
        /// </summary>
        private void LoadUnitsCombo()
        {
            // Read before the items are cleared. It is null when nothing is selected yet, for
            // example on the first fill.
            LengthUnits selectedUnit = (LengthUnits)comboBoxUnits.SelectedItem;
            LengthUnits alternateUnit = null;

            comboBoxUnits.Items.Clear();
            foreach (LengthUnits u in LengthUnits.AvailableUnits)
                comboBoxUnits.Items.Add(u);

            if (selectedUnit != null)
            {
                alternateUnit = selectedUnit;
                // Each name maps to its counterpart in the other system. For example, with
                // "inches" selected, switching to metric refills the combo and Millimetres is
                // selected. A name with no case here leaves alternateUnit equal to the old unit,
                // which stays selected only if the new list still holds it.
                switch (selectedUnit.Name.ToLower())
                {
                    case "feet":
                        alternateUnit = LengthUnits.Centimeters;
                        break;
                    case "inches":
                        alternateUnit = LengthUnits.Millimetres;
                        break;
                    case "yard":
                        alternateUnit = LengthUnits.Metres;
                        break;
                    case "thou":
                        alternateUnit = LengthUnits.Microns;
                        break;
                    case "miles":
                        alternateUnit = LengthUnits.Kilometres;
                        break;
                    case "microns":
                        alternateUnit = LengthUnits.Thou;
                        break;
                    case "millimetres":
                        alternateUnit = LengthUnits.Inches;
                        break;
                    case "centimeters":
                        alternateUnit = LengthUnits.Feet;
                        break;
                    case "metres":
                        alternateUnit = LengthUnits.Yards;
                        break;
                    case "kilometres":
                        alternateUnit = LengthUnits.Miles;
                        break;
                }
            }

            // If there is no counterpart in the new list, it falls back to the saved default
            // units, and if those are missing too, to the first entry.
            if (alternateUnit != null && comboBoxUnits.Items.Contains(alternateUnit))
                comboBoxUnits.SelectedItem = alternateUnit;
            else if (DefaultUnits != null && comboBoxUnits.Items.Contains(DefaultUnits))
                comboBoxUnits.SelectedItem = DefaultUnits;
            else
                comboBoxUnits.SelectedIndex = 0;
        }
        /// <summary>
        /// Adds one ScaleComboBoxItem per CalibrationTool.Scales value. The same item instance goes
        /// into both the page-scale and the print-scale combo.
        /// </summary>
        private void LoadScaleLists()
        {
            foreach (double scale in CalibrationTool.Scales)
            {
                ScaleComboBoxItem item = new ScaleComboBoxItem() { ActualScaleFactor = scale };

                comboBoxPageScale.Items.Add(item);
                comboPrintScale.Items.Add(item);
            }
        }

        /// <summary>
        /// This is opening pdf file selected by the user of the WelreTix
        /// </summary>
        private void OpenFile()
        {
            try // declared the TRY for opening the pdf file only
            {
                // Shows the open dialog. In the QSGold and ECGoldElementChecker modes only PDFs
                // are offered; the other modes use the filter built in the constructor.
                OpenFileDialog dialog = new OpenFileDialog();

                if ((_operationMode == eOperationMode.QSGold)
                    || (_operationMode == eOperationMode.ECGoldElementChecker))
                {
                    dialog.Filter = "PDF files (*.pdf)|*.pdf";
                }
                else
                {
                    dialog.Filter = _fileFilter;
                }

                if (DialogResult.OK == dialog.ShowDialog())
                {
                    // Lets the form repaint once the dialog has closed, before the long load
                    // starts.
                    Application.DoEvents();
                    OpenFile(dialog.FileName);
                }
            }
            catch (Exception exception)
            {
                // Any failure, from the dialog or from loading, is reported through
                // ExceptionHandler and is not thrown to the caller.
                new ExceptionHandler(exception, "Failed to open the File", this);

            }
        }

        /// <summary>
        /// Prompts the user if he/she wants to save if the file was created.
        /// </summary>
        /// <returns>Returns false, if user cancels the prompt and doesn't want to save bcz of the pdf file path is compromised</returns>
        private bool CloseWithConfirmPrompt()
        {
            // A true result means the caller may go on, because the document is closed or none was
            // open. With no document open it returns true without asking. QSGold never asks, so
            // its changes are dropped.
            bool result = true;
            try
            {
                if (HasFileOpen() && MainFormData != null)
                {
                    if (MainFormData.Controller.IsDirty && _operationMode != eOperationMode.QSGold)
                    {
                        switch (MessageBox.Show(this, "Do you want to save changes to "
                            + GetFileName() + "?", AppName, MessageBoxButtons.YesNoCancel))
                        {
                            case DialogResult.Yes:
                                // The document is closed only when the save succeeds. If the save
                                // fails, the document stays open and false stops the caller.
                                if (SaveFile())
                                {
                                    MainFormData.Autosaver.DeleteAutoSaveData();
                                    CloseFile();
                                }
                                else
                                {
                                    result = false;
                                }
                                break;
                            case DialogResult.No:
                                MainFormData.Autosaver.DeleteAutoSaveData();
                                CloseFile();
                                break;
                            // Cancel, or closing the message box, leaves the document open and
                            // returns false.
                            default:
                                result = false;
                                break;
                        }
                    }
                    else
                    {
                        MainFormData.Autosaver.DeleteAutoSaveData();
                        CloseFile();
                    }
                }
            }
            catch (Exception ex)
            {
                // An error while saving or closing also returns false, so the caller does not go
                // on.
                result = false;
                new ExceptionHandler(ex, "An error has occurred preventing your changes from being saved", this);

            }
            return result;

        }

        public string GetFileName()
        {
            // Gives the file name with its extension, or an empty string while no document is
            // open.
            return MainFormData != null ? new FileInfo(MainFormData.DocumentName).Name : "";
        }
        /// <summary>
        /// This is setting the title of the Desktop Aplication
        /// </summary>
        public static string AppName
        {
            get
            {
                // Uses ProductName from appSettings and falls back to the built-in name when it is
                // missing or empty.
                string appName = ConfigurationManager.AppSettings["ProductName"];
                if (string.IsNullOrEmpty(appName))
                {
                    appName = "WelreTix";
                }
                return appName;
            }
        }

        /// <summary>
        /// Checks if files is already opend
        /// </summary>
        /// <returns>true/fals</returns>
        private bool HasFileOpen()
        {
            return document.HasDocument;
        }

        public void OpenFile(string path)
        {
            // FileIO.OpenFile can replace path through the ref parameter. A false result stops
            // here, before the current document is touched.
            if (!FileIO.OpenFile(ref path))
                return;

            startLoadTime = DateTime.Now;
            // The current document must be closed first. If the user cancels the save prompt, that
            // document stays open and nothing is loaded.
            if (!CloseWithConfirmPrompt())
                return;

            Cursor = Cursors.WaitCursor;
            try
            {
                // LoadPdf returns false only when the password dialog is cancelled. The partly
                // built MainFormData is then released by CloseFile.
                if (!LoadPdf(path))
                {
                    Cursor = Cursors.Default;
                    CloseFile();   // the password was not given: nothing stays open
                    return;
                }

                // LoadComplete stays false while the measurements and page settings are restored.
                // It is set true just before PostLoad.
                MainFormData.LoadComplete = false;

                // A failure while reading the stored measurements is shown to the user, but the
                // PDF still opens without them.
                try
                {
                    LoadMeasurements();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(string.Format("The following error occurred whilst attempting to load the file at {0}: {1}", path, ex.Message));
                }

                EnterToolMode(CustomMode.Zoom);
                // Page 0's settings are kept in a variable so the alpha and the first refresh
                // below apply to them. The loop wires Changed on each later page, starting at page
                // 1.
                IScaleSettings settings = MainFormData.TallPdfView.ScaleSettings(0);
                settings.Changed += ScaleSettingsChanged;
                for (int page = 1; page < document.Pages.Count; page++)
                    MainFormData.TallPdfView.ScaleSettings(page).Changed += ScaleSettingsChanged;

                // The slider value is copied only when it is above 20, and only to the first
                // page's settings.
                if (sliderPdfAlpha.Value > 20) settings.PdfAlpha = sliderPdfAlpha.Value;

                // Called once by hand so the ribbon shows the first page's scale and units before
                // any change event fires.
                ScaleSettingsChanged(settings);

                Cursor = Cursors.Default;

                UpdateRibbonEnabledState();

                SetupAutoSave();

                SetWindowTitle();

                MainFormData.LoadComplete = true;
                PostLoad();
            }
            catch (InvalidPdfException)
            {
                // The file is not a valid PDF, so the half-opened state is closed after the
                // message.
                Cursor = Cursors.Default;
                MessageBox.Show(this, "Invalid PDF file.", AppName);

                CloseFile();
            }
            catch (Exception exception)
            {
                // Any other error during loading is reported, and CloseFile then releases the
                // stream and the state.
                new ExceptionHandler(exception, "An error has occurred  whilst attempting to open " + path, this);

                CloseFile();
            }
        }

        private void PostLoad()
        {
            // Runs only after LoadComplete is set, and then gives the page view keyboard focus.
            UpdatePageScaleSettings();
            //Focus on the PDS
            pagesViewer.Focus();
        }

        /// <summary>
        /// This is LoadPDF Method
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private bool LoadPdf(string path)
        {
            // Replaces the state of the previous document, which OpenFile has already closed.
            MainFormData = new MainFormData();

            MainFormData.DocumentName = path;
            // The stream stays open read-write for the whole session, so SaveFile can rewrite the
            // same file in place. Other processes may only read it. If the open fails, the
            // exception reaches OpenFile's catch, which closes.
            MainFormData.DocumentStream = File.Open(path, FileMode.Open, FileAccess.ReadWrite, FileShare.Read);

            // Load a document in the pdfView
            MainFormData.TallPdfView = new TallPdfView(this);
            // Do, undo and remove actions all refresh the undo list through UndoListUpdated.
            MainFormData.TallPdfView.ActionRecorder.DoEvent += UndoListUpdated;
            MainFormData.TallPdfView.ActionRecorder.UndoEvent += UndoListUpdated;
            MainFormData.TallPdfView.ActionRecorder.RemoveEvent += UndoListUpdated;

            // The controller owns the tools and the selection, and it is built with the current
            // mode and tool version.
            MainFormData.Controller = new Controller(MainFormData.TallPdfView, summaryView, SelectionChangedHandler,
                                Program.ConfigSettings.LineWidth, _operationMode, _currentToolVersion);
            MainFormData.Controller.toolChange += Controller_toolChange;
            MainFormData.Controller.CompletedTool += Controller_ToolCompleted;
            MainFormData.Controller.ToolCompleting += Controller_ToolCompleting;
            MainFormData.PrintTool = new PrintTool(MainFormData.TallPdfView, path, Program.ConfigSettings.ShowMeasurments, _operationMode);

            MainFormData.Controller.FontSettings = _labelFontSettings;
            MainFormData.Controller.AnnotationFontSetting = _annotationFontSettings;
            if (_dalvolio != null) _dalvolio.Controller = MainFormData.Controller;

            // The first attempt uses no password. A false result means the user cancelled the
            // password prompt.
            if (!OpenPDFWithPassword(MainFormData.DocumentStream,
                                        String.Empty))
                return false;
            else
            {
                // The paper-change handler and the print tab are set up only once the PDF is open.
                MainFormData.PrintTool.PaperChanged += PaperChaneged_eventHandler;
                LoadPrintTab(); // the margins kept in the settings
                TallComponents.Interaction.Collection<Page> pageSelection = new TallComponents.Interaction.Collection<Page>();
                pageSelection.Add(document.Pages[0]);
                pagesViewer.PageSelection = pageSelection;
                // The autosaver is built here because LoadMeasurements asks it for recovery data
                // straight after LoadPdf.
                MainFormData.Autosaver = new AutoSaver(this.MainFormData.Controller, this.MainFormData.DocumentName, MainFormData.TallPdfView, this);

                ResetPersistedZoom();
                pagesViewer.DisplayMode = ZoomMode.FitEntirePage;
                ResetCategories();

                //Display ('All' or 'Page') in Summary depending on document page count
                if (document.Pages.Count > 1)
                {
                    buttonItemExportAll.Text = "Page";
                    buttonItemFileExportAll.Text = "Page";
                }
                else
                {
                    buttonItemExportAll.Text = "All";
                    buttonItemFileExportAll.Text = "All";
                }

                return true;
            }
        }

        /// <summary>
        /// Opens the PDF and asks for a password until it opens or the user cancels. An empty
        /// password opens with no password. Otherwise the stream is rewound, because the failed
        /// attempt has already read it. Each WrongPasswordException shows PasswordForm, flagged as
        /// a retry once a password was tried, and OK recurses with the entered text. For example,
        /// one wrong entry followed by the right one makes three calls in all.
        /// </summary>
        private bool OpenPDFWithPassword(FileStream stream, String password)
        {
            try
            {
                if (String.IsNullOrEmpty(password))
                    document.Open(stream);
                else
                {
                    stream.Position = 0;
                    document.Open(stream, password);
                }
                return true;
            }
            catch (WrongPasswordException)
            {
                PasswordForm form = new PasswordForm(!String.IsNullOrEmpty(password));
                if (form.ShowDialog() == DialogResult.OK)
                {
                    return OpenPDFWithPassword(stream, form.Password);
                }
                return false;
            }
        }

        private void Controller_toolChange(System.Collections.Generic.List<Welretix.UI.IMeasurementTool> tools)
        {
            // Clears the selection on every change to the tool list. When the list becomes empty,
            // the form leaves any tool mode for Zoom.
            SelectionChangedHandler(null);
            if (tools.Count == 0)
            {
                if (MainFormData != null && MainFormData.Controller.CustomMode != CustomMode.Zoom)
                    EnterToolMode(CustomMode.Zoom);
            }
        }

        private void Controller_ToolCompleted(CustomMode mode)
        {
            // After a tool is completed, the same mode is entered again so the next tool of that
            // kind can start.
            EnterToolMode(mode);
        }

        private void Controller_ToolCompleting(IMeasurementTool tool)
        {
            // A new tool is shown only when the global line flag and its type's flag are both on;
            // calibration tools depend on the global flag alone. The first type test that matches
            // wins.
            if (tool is AreaTool)
            {
                tool.Hidden = !(Program.ConfigSettings.showMeasurmentLines & Program.ConfigSettings.ShowAreas);
            }
            else if (tool is CalibrationTool)
            {
                tool.Hidden = !Program.ConfigSettings.showMeasurmentLines;
            }
            else if (tool is SingleLineTool)
            {
                tool.Hidden = !(Program.ConfigSettings.showMeasurmentLines & Program.ConfigSettings.ShowLines);
            }
            else if (tool is PathTool)
            {
                tool.Hidden = !(Program.ConfigSettings.showMeasurmentLines & Program.ConfigSettings.ShowPaths);
            }
            else if (tool is CountTool)
            {
                tool.Hidden = !(Program.ConfigSettings.showMeasurmentLines & Program.ConfigSettings.ShowCounts);
            }
            else if (tool is AnnotationTool)
            {
                tool.Hidden = !(Program.ConfigSettings.showMeasurmentLines & Program.ConfigSettings.ShowAnnotations);
                AnnotationTool t = (AnnotationTool)tool;
                // A finished annotation's font and colour become the defaults for the next
                // annotation, and they are saved at once.
                Program.ConfigSettings.DefaultAnnotationFontSettings = t.Measurement.FontSettings;
                Program.ConfigSettings.LastUsedAnnotationColour = tool.Colour;
                Program.SaveSettings();
            }
        }

        /// <summary>
        /// Replaces commas with dots only between the first "&lt;PageScales&gt;" and the first
        /// "&lt;/PageScales&gt;" after it, so a value stored as "0,5" reads as "0.5". Text outside
        /// that span is left alone. If either tag is missing, or the closing tag comes first, the
        /// data is returned unchanged.
        /// </summary>
        private string CorrectScaleLocal(string data)
        {
            string first;
            string second;
            string third;
            int secondLoc;

            int firstLoc = data.IndexOf("<PageScales>");

            if (firstLoc != -1)
            {
                first = data.Substring(0, firstLoc);
                secondLoc = data.IndexOf("</PageScales>");
                if ((secondLoc != -1) && (secondLoc > firstLoc))
                {
                    second = data.Substring(firstLoc, secondLoc - firstLoc);
                    third = data.Substring(secondLoc);
                    second = second.Replace(",", ".");
                    data = first + second + third;
                }
            }
            return data;
        }

        /// <summary>
        /// These are the metadatas
        /// </summary>
        private void LoadMeasurements()
        {
            // LoadTools fills scale and units through ref parameters. isDirty records whether the
            // loaded work counts as unsaved.
            double? scale = null;
            LengthUnits units = DefaultUnits;
            bool isDirty = false;

            if (MainFormData != null)
            {
                // Recovery puts the autosaved tools into the controller. The document is then
                // marked dirty, because that work is not in the file yet.
                if (MainFormData.Autosaver.DoAutoSaveRecovery())
                {
                    RemoveNonVersionTools(MainFormData.Controller.Tools.Tools);
                    summaryView.Load(MainFormData.Controller.Tools, 0);  // default pageNo to 0 - if its a multi page PDF the tools will need to set pageNo correctly
                    if (MainFormData.Controller.LoadTools(MainFormData.Controller.Tools, ref scale, ref units, this.MainFormData.Controller.DocumentCategoryID))
                    {
                        UpdatePageScaleCombo(scale);
                        updatePageScaleUnits(units);
                    }
                    isDirty = true;
                }
                else
                {
                    // Otherwise the tools come from the XMP property qs_data2. The encoding
                    // declaration is fixed first, then the scale decimals, and only then is the
                    // text deserialized.
                    string data = PDFMetadataStore.RetrieveData(document, sMeasurementPrefix,
                        sMeasurementNamespace, "qs_data2");

                    if (!string.IsNullOrEmpty(data))
                    {
                        data = CorrectMetadataEncoding(data);
                        data = CorrectScaleLocal(data);

                        DataSerializer serializer = new DataSerializer();
                        serializer.Deserialize(data);

                        RemoveNonVersionTools(serializer.Data.Tools.Tools);

                        if (MainFormData.Controller.LoadTools(serializer.Data.Tools, ref scale, ref units, serializer.Data.DocumentCategoryID))
                        {
                            UpdatePageScaleCombo(scale);
                            // The units are applied only when LoadTools returns some, so the page
                            // keeps its current units otherwise.
                            if (units != null)
                                updatePageScaleUnits(units);
                        }

                        summaryView.Load(serializer.Data.Tools, 0);  // default pageNo to 0 - if its a multi page PDF the tools will need to set pageNo correctly

                        if (serializer.Data.PageScales != null)
                        {
                            LengthUnits unit;
                            bool found;
                            // Each stored page scale is matched to a unit by name. On a match, the
                            // scale is set only if it has a value, the page's units and
                            // WallHeightInput are set, and the last match wins.
                            foreach (PageScale ps in serializer.Data.PageScales)
                            {
                                if (_operationMode == eOperationMode.ECOfficialElementChecker)
                                {
                                    // first we try the Qualifier's units to see if we get a match
                                    foreach (LengthUnits u in LengthUnits.AvailableUnits)
                                    {
                                        unit = u;
                                        if (unit.Name.ToLower() == ps.UnitOfMeasure.ToLower())
                                        {
                                            if (ps.Scale.HasValue)
                                                MainFormData.TallPdfView.ScaleSettings(ps.PageNo).SetPageScale(ps.Scale);

                                            MainFormData.TallPdfView.ScaleSettings(ps.PageNo).LengthUnits = unit;
                                            WallHeightInput.LengthUnit = unit;
                                        }
                                    }
                                }
                                else
                                {
                                    found = false;

                                    // then we try the QS units to see if we get a match
                                    foreach (object item in comboBoxUnits.Items)
                                    {
                                        unit = (LengthUnits)item;

                                        if (unit.Name.ToLower() == ps.UnitOfMeasure.ToLower())
                                        {
                                            found = true;

                                            if (ps.Scale.HasValue)
                                                MainFormData.TallPdfView.ScaleSettings(ps.PageNo).SetPageScale(ps.Scale);

                                            MainFormData.TallPdfView.ScaleSettings(ps.PageNo).LengthUnits = unit;
                                            WallHeightInput.LengthUnit = unit;
                                        }
                                    }

                                    // if we didn't find a match, switch the toggle
                                    if (!found)
                                    {
                                        switchButtonUnits.Value = !switchButtonUnits.Value;

                                        foreach (object item in comboBoxUnits.Items)
                                        {
                                            unit = (LengthUnits)item;

                                            if (unit.Name == ps.UnitOfMeasure)
                                            {
                                                found = true;

                                                if (ps.Scale.HasValue)
                                                    MainFormData.TallPdfView.ScaleSettings(ps.PageNo).SetPageScale(ps.Scale);

                                                MainFormData.TallPdfView.ScaleSettings(ps.PageNo).LengthUnits = unit;
                                                WallHeightInput.LengthUnit = unit;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Colours, fonts and versions are brought up to date for every loaded tool,
                // whichever source the tools came from.
                SetToolColours();

                SetToolVisibility(ShowToolAction.All);

                if (_operationMode == eOperationMode.ElementMeasuring)
                {
                    if (!string.IsNullOrEmpty(MainFormData.Controller.DocumentCategoryID))
                        LoadCategories(MainFormData.Controller.DocumentCategoryID);
                    else
                        LoadLastUsedCategories();
                }
                // Set last, so any changes made while loading do not leave a plain metadata load
                // marked dirty.
                MainFormData.Controller.IsDirty = isDirty;
            }
        }

        /// <summary>
        /// Walks the list from the end, so removing an item does not skip the next one. In
        /// ECGoldElementChecker and QSSilver it clears every category and drops annotations and
        /// counts. ECOfficialElementChecker drops annotations and summary tools instead. The
        /// warning appears at most once per call. In every mode, non-user-defined calibration tools
        /// with no lines are removed.
        /// </summary>
        private void RemoveNonVersionTools(ObservableList<IMeasurementTool> tools)
        {
            bool warningShown = false;

            for (int i = tools.Count - 1; i > -1; i--)
            {
                IMeasurementTool tool = tools[i];
                if ((_operationMode == eOperationMode.ECGoldElementChecker) || (_operationMode == eOperationMode.QSSilver))
                {
                    tool.IMeasurement.Category = string.Empty;
                    if (tool is AnnotationTool || tool is CountTool)
                    {
                        if (!warningShown)
                        {
                            warningShown = true;
                            DisplayVersionDataWarning();
                        }

                        tools.Remove(tool);
                    }
                }
                else if (_operationMode == eOperationMode.ECOfficialElementChecker)
                {
                    tool.IMeasurement.Category = string.Empty;
                    if (tool is AnnotationTool || tool is MeasurementSummaryTool)
                    {
                        if (!warningShown)
                        {
                            warningShown = true;
                            DisplayVersionDataWarning();
                        }

                        tools.Remove(tool);
                    }
                }
                // let's get rid of calibration tools with no lines
                if (tool is CalibrationTool && !(tool is CalibrationToolUserDefined))
                {
                    CalibrationTool calTool = tool as CalibrationTool;
                    if (calTool.Measurement.Lines.Count == 0)
                        tools.Remove(tool);
                }
            }
        }

        /// <summary>
        /// Character 34 is the double quote. A declaration such as encoding="utf-16"?&gt; becomes
        /// encoding="utf-8"?&gt;, and the rest of the text is unchanged.
        /// </summary>
        private string CorrectMetadataEncoding(string request)
        {
            string returnvalue = request;
            string replaceThis = "encoding=" + Convert.ToChar(34) + "utf-16" + Convert.ToChar(34) + "?>";
            string withThis = "encoding=" + Convert.ToChar(34) + "utf-8" + Convert.ToChar(34) + "?>";
            if (request.Contains(replaceThis))
            {
                returnvalue = request.Replace(replaceThis, withThis);
            }
            return returnvalue;
        }

        /// <summary>
        /// Nothing changes when FileIO cannot load the list. On success, the categories are
        /// displayed before the blank entry is added at index 0, so only the summary view gets that
        /// blank entry.
        /// </summary>
        private void LoadCategories(string categoryID)
        {
            List<Category> categoryList = new List<Category>();
            if (FileIO.LoadCategoryList(categoryID, ref categoryList))
            {
                _masterCategoryList = categoryList;
                DisplayCategories(categoryList);
                _masterCategoryList.Insert(0, new Category(string.Empty, false));
                summaryView.LoadCategories(_masterCategoryList);
            }
        }

        private void LoadLastUsedCategories()
        {
            List<Category> categoryList = new List<Category>();
            string categoryID = string.Empty;
            // Same as LoadCategories, and it also records the last used category ID on the
            // controller, so it is saved with the document.
            if (FileIO.LoadLastUsedCategory(ref categoryID, ref categoryList))
            {
                _masterCategoryList = categoryList;
                this.MainFormData.Controller.DocumentCategoryID = categoryID;
                DisplayCategories(categoryList);
                _masterCategoryList.Insert(0, new Category(string.Empty, false));
                summaryView.LoadCategories(_masterCategoryList);
            }
        }

        /// <summary>
        /// Walks the tools from the end, because calibration tools may be removed. Every tool gets
        /// a copy of the current label or annotation font. The type's last used colour is applied
        /// only to tools older than version 2; the others reassign their own colour to refresh it.
        /// </summary>
        private void SetToolColours()
        {
            IMeasurementTool tool;

            for (int i = MainFormData.Controller.Tools.Tools.Count - 1; i > -1; i--)
            {
                tool = MainFormData.Controller.Tools.Tools[i];

                // apply font settings
                if (tool is AnnotationTool)
                    tool.IMeasurement.FontSettings = new FontSettings(_annotationFontSettings);
                else
                    tool.IMeasurement.FontSettings = new FontSettings(_labelFontSettings);

                Color c;
                if (tool is AreaTool)
                {
                    c = Program.ConfigSettings.LastUsedAreaColour.Value;
                    AreaTool at = tool as AreaTool;
                    at.BackgroundOpacity = Program.ConfigSettings.AreaOpacity;
                }
                else if (tool is CalibrationTool)
                {
                    c = Program.ConfigSettings.DefaultCalibrationColour.Value;
                }
                else if (tool is SingleLineTool)
                {
                    c = Program.ConfigSettings.LastUsedLineColour.Value;
                }
                else if (tool is CountTool)
                {
                    c = Program.ConfigSettings.LastUsedCountColour.Value;
                }
                else
                {
                    c = Program.ConfigSettings.LastUsedPathColour.Value;
                }
                // Tool being loaded is incomplete - complete it and set it to the latest version
                if (tool.Version > 2 && tool.Version < _currentToolVersion && !tool.IsComplete())
                {
                    tool.AutoComplete();
                    tool.Version = _currentToolVersion;
                }

                // A version 2 tool is stamped first. An area first has its version 2 closing
                // removed, and then every version 2 tool is completed again.
                if (tool.Version == 2)
                {
                    tool.Version = _currentToolVersion;

                    if (tool is AreaTool)
                    {
                        AreaTool area = (AreaTool)tool;
                        area.RemoveV2AutoComplete();
                    }

                    tool.AutoComplete();
                }
                else if (tool.Version < 2)
                {
                    tool.Version = _currentToolVersion;

                    tool.AutoComplete();

                    if (tool is AreaTool)
                    {
                        AreaTool area = (AreaTool)tool;
                        area.AutoComplete();
                    }
                    else if (tool is CalibrationTool)
                    {
                        CalibrationTool cal = (CalibrationTool)tool;
                        if (cal.Empty)
                        {
                            MainFormData.Controller.Tools.Tools.Remove(tool);
                        }
                        else
                        {
                            Welretix.ElementData.Path calpath = cal.GetPath();
                            if (calpath.StartPagePoint == calpath.EndPagePoint)
                            {
                                MainFormData.Controller.Tools.Tools.Remove(tool);
                            }
                        }
                    }

                    tool.Colour = c;
                }
                else
                    tool.Colour = tool.Colour;
                // force color change

                tool.LineWidth = tool.LineWidth;
            }
        }

        /// <summary>
        /// Auto Save
        /// </summary>
        private void SetupAutoSave()
        {
            // Starts the autosave timer with a tick every 30 seconds. CloseFile stops it.
            timerAutoSave.Interval = 30000;
            timerAutoSave.Enabled = true;
        }

        private void DisplayVersionDataWarning()
        {
            MessageBox.Show("This document was created with WelreTix Plus. If you wish to save any changes you make to this document then any additional data generated by WelreTix Plus will be lost.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Sets The Title Of The Window
        /// </summary>
        private void SetWindowTitle()
        {
            if (document.HasDocument)
            {
                // For example, "site.plan.pdf" gives the title "site.plan - " followed by the app
                // name.
                Text = GetFileNameNoExtension() + " - " + AppName;
            }
            else
            {
                Text = AppName;
            }
        }

        private string GetFileNameNoExtension()
        {
            // Removes only the last extension, so "site.plan.pdf" gives "site.plan". A name with
            // no extension comes back unchanged.
            FileInfo info = new FileInfo(MainFormData.DocumentName);
            string nameWithExtension = info.Name;
            return nameWithExtension.Remove(nameWithExtension.Length - info.Extension.Length);
        }

        /// <summary>
        /// Save As , Asks for the location of the filename
        /// </summary>
        private void SaveAs()
        {
            // Does nothing without an open document. The dialog suggests the current name without
            // its extension.
            if (document.HasDocument)
            {
                SaveFileDialog dialog = new SaveFileDialog();

                dialog.Filter = "Adobe PDF files (*.pdf)|*.pdf|All files (*.*)|*.*";
                dialog.FileName = GetFileNameNoExtension();

                if (DialogResult.OK == dialog.ShowDialog())
                {
                    Application.DoEvents();
                    SaveFile(dialog.FileName);
                }
            }
        }



        private bool SaveFile()
        {
            // Returns true when no document state exists, so a caller closing the window can go
            // on.
            bool saved = true;
            if (MainFormData != null)
            {
                saved = SaveFile(MainFormData.DocumentName);
            }
            return saved;
        }


        /// <summary>
        /// Writes the measurements into the PDF's metadata and rewrites the whole file at path.
        /// Returns true only when the write completes.
        /// </summary>
        private bool SaveFile(string path)
        {
            bool saved = false;
            if (document.HasDocument)
            {
                try
                {
                    // Don't save if Active Tool is incomplete
                    if ((MainFormData.Controller.ActiveTool != null))
                    {
                        if (!(MainFormData.Controller.ActiveTool.IsComplete()))
                        {
                            string tooltype;
                            if (MainFormData.Controller.ActiveTool is AreaTool)
                                tooltype = "Area";
                            else if (MainFormData.Controller.ActiveTool is SingleLineTool)
                                tooltype = "Line";
                            else if (MainFormData.Controller.ActiveTool is CountTool)
                                tooltype = "Count";
                            else
                                tooltype = "Path";
                            MessageBox.Show("Please complete the " + tooltype + " you are working on before saving your changes", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return saved;
                        }
                    }

                    // The names are compared ignoring case, so only a real change of file moves
                    // the document.
                    if (HasPathChanged(path))
                    {
                        FileStream stream;
                        try
                        {
                            // The new file is created before the old stream is closed. If it
                            // cannot be created, the document stays on its current file and
                            // nothing is saved.
                            stream = File.Open(path, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
                        }
                        catch (Exception exception)   // the drawing stays on its file
                        {
                            MessageBox.Show(this, exception.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return saved;
                        }
                        MainFormData.DocumentStream.Close();
                        MainFormData.DocumentStream = stream;
                        MainFormData.DocumentName = path;
                        // The old name's autosave data is deleted, and a new autosaver follows the
                        // new path.
                        MainFormData.Autosaver.DeleteAutoSaveData();
                        MainFormData.Autosaver = new AutoSaver(MainFormData.Controller, path, MainFormData.TallPdfView, this);
                        SetWindowTitle();
                    }

                    AutoSave();
                    Cursor = Cursors.WaitCursor;
                    DataSerializer serializer = new DataSerializer(MainFormData.Controller, MainFormData.TallPdfView, Application.ProductVersion.ToString());
                    string data = serializer.Serialize();
                    data = data.Trim();

                    // The serialized tools, stamped with the product version, go into the same XMP
                    // property that LoadMeasurements reads.
                    PDFMetadataStore.StoreData(document, sMeasurementPrefix, sMeasurementNamespace, "qs_data2", data);

                    // Rewinding and truncating first means a file that was longer than the new
                    // output keeps no old bytes at its end.
                    MainFormData.DocumentStream.Position = 0;
                    MainFormData.DocumentStream.SetLength(0);

                    document.Write(MainFormData.DocumentStream);
                    MainFormData.DocumentStream.Flush();

                    // The dirty flag and the recent-files list change only after the write and
                    // flush succeed.
                    MainFormData.Controller.IsDirty = false;

                    SaveRecentFile(path);

                    saved = true;
                }
                catch (Exception exception)
                {
                    new ExceptionHandler(exception, "An error has occurred preventing your file from being saved", this);
                }
                finally
                {
                    // Runs on success, on failure and after an exception, so the wait cursor never
                    // stays.
                    Cursor = Cursors.Default;
                }
            }
            return saved;
        }

        private bool HasPathChanged(string path)
        {
            // For example, the same path written in a different letter case counts as unchanged.
            return string.Compare(path, MainFormData.DocumentName, true) != 0;
        }

        /// <summary>
        /// This closes the current opend pdf
        /// </summary>
        public void CloseFile()
        {
            // Errors while closing the PDF are swallowed, so the stream and the form are still
            // reset.
            try
            {
                document.Close();
            }
            catch { }

            if (MainFormData != null && MainFormData.DocumentStream != null)   // none when the file could not be opened
            {
                // The kept stream is flushed and closed, which releases the file for other
                // programs.
                MainFormData.DocumentStream.Flush();
                MainFormData.DocumentStream.Close();
            }
            // From here on MainFormData is null, and code that uses it checks for that or
            // HasFileOpen first.
            MainFormData = null;
            SelectionChangedHandler(null);
            timerAutoSave.Enabled = false;

            summaryView.ClearItems();

            UpdateRibbonEnabledState();

            // The units combo goes back to the saved default for the next document.
            comboBoxUnits.SelectedItem = DefaultUnits;

            if (_operationMode != eOperationMode.QSGold)
                SetupWarningBox(null);

            SetWindowTitle();
        }

    }
}
