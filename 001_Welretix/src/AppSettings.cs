using System;
using System.Xml.Serialization;
using System.Collections.Generic;

using System.Drawing;

using Welretix.ElementData;

namespace Welretix
{
	#region AppSettings class
	
	/// <summary>
	/// Defines the settings that will be saved automatically.  
	/// Note extra public properties (not fields) to support conversion of .Net classes to
	/// serialisable form:
	/// 1.  DefaultUnitName is used to store the value that defines the current DefaultUnits value
	/// </summary>
	[Serializable]
	public class AppSettings
	{	
		#region private field declarations
		private bool _showPages;
		private int _areaOpacity;
		private int	_pdfOpacity;
		private bool _showGrid;
		private bool _showRulers;
		private bool _showMeasurments;
		private bool _showCounts;
		private bool _showLines;
		private bool _showPaths;
		private bool _showAreas;
		private bool _showAnnotations;
		private bool _autoScroll;
		private bool _showMeasurementSummary;
		private int _lineWidth;
		private double _height;
		private bool _showCalibrations;
		private bool _showCategories;
		private bool _imperialUnits;
		private bool _fractionalDisplay;
		private int _unitPrecision;
		private bool _showAreaMeasurements;
		private bool _showCountMeasurements;
		private bool _showPathMeasurements;
		private bool _showLineMeasurements;
		private bool _showHeight;
		private LengthUnits _defaultUnits;
		private bool _showSummary;
		private bool _showMeasurmentLines;
		#endregion private field declarations
		
		#region XML serialisable public property Declarations
		public bool ShowPages
		{
			get { return _showPages; }
			set { _showPages = value; }
		}
		public int AreaOpacity
		{
			get { return _areaOpacity; }
			set { _areaOpacity = value; }
		}
		public int pdfOpacity
		{
			get { return _pdfOpacity; }
			set { _pdfOpacity = value; }
		}		
		/// <summary>
		/// When true, draws a grid over the PDF document
		/// </summary>
		public bool ShowGrid
		{
			get	{ return _showGrid;	}
			set	{ _showGrid = value; }
		}
		
		public bool ShowRulers
		{
			get { return _showRulers; }
			set { _showRulers = value; }
		}
		
		public bool ShowMeasurments
		{
			get { return _showMeasurments; }
			set { _showMeasurments = value; }
		}
		
		public bool ShowCounts
		{
			get { return _showCounts; }
			set { _showCounts = value; }
		}
		
		public bool ShowLines
		{
			get { return _showLines; }
			set { _showLines = value; }
		}
		
		public bool ShowPaths
		{
			get { return _showPaths; }
			set { _showPaths = value; }
		}
		
		public bool ShowAreas
		{
			get { return _showAreas; }
			set { _showAreas = value; }
		}
		
		public bool ShowAnnotations
		{
			get { return _showAnnotations; }
			set { _showAnnotations = value; }
		}
		
		public bool AutoScroll
		{
			get { return _autoScroll; }
			set { _autoScroll = value; }
		}
		
		/// <summary>
		/// True if the summary of areas and  counts should be automatically shown after each element is drawn
		/// </summary>
		public bool ShowMeasurementSummary
		{
			get { return _showMeasurementSummary; }
			set { _showMeasurementSummary = value; }
		}
		
		/// <summary>
		/// Width of the line used to highlight selected elements
		/// </summary>
		public int LineWidth
		{
			get { return _lineWidth; }
			set { _lineWidth = value; }
		}
		/// <summary>
		/// Height in metres of ceiling above floor plan
		/// </summary>
		public double Height
		{
			get { return _height; }
			set { _height = value; }
		}
		
		public bool ShowCalibrations
		{
			get { return _showCalibrations; }
			set { _showCalibrations = value; }
		}
		
		public bool ShowCategories
		{
			get { return _showCategories; }
			set { _showCategories = value; }
		}
		
		public bool ImperialUnits
		{
			get { return _imperialUnits; }
			set { _imperialUnits = value; }
		}
		
		public bool FractionalDisplay
		{
			get { return _fractionalDisplay; }
			set { _fractionalDisplay = value; }
		}
		
		public int UnitPrecision
		{
			get { return _unitPrecision; }
			set { _unitPrecision = value; }
		}
		
		public bool ShowAreaMeasurements
		{
			get { return _showAreaMeasurements; }
			set { _showAreaMeasurements = value; }
		}
		
		public bool ShowCountMeasurements
		{
			get { return _showCountMeasurements; }
			set { _showCountMeasurements = value; }
		}
		
		public bool ShowPathMeasurements
		{
			get { return _showPathMeasurements; }
			set { _showPathMeasurements = value; }
		}
		
		public bool ShowLineMeasurements
		{
			get { return _showLineMeasurements; }
			set { _showLineMeasurements = value; }
		}
		
		public bool ShowHeight
		{
			get { return _showHeight; }
			set { _showHeight = value; }
		}
		
		/// <summary>
		/// Default units.  This property is not XML serialised
		/// </summary>
		[XmlIgnore]
		public LengthUnits DefaultUnits
		{
			get { return _defaultUnits; }
			set { _defaultUnits = value; }
		}
		
		/// <summary>
		/// Specifies whether the mesurement summary should appear after each polygon is completed
		/// </summary>
		public bool showSummary
		{
			get { return _showSummary; }
			set { _showSummary = value; }
		}
		public bool showMeasurmentLines
		{
			get { return _showMeasurmentLines; }
			set { _showMeasurmentLines = value; }
		}
      
      public ControlDocker SummaryPane { get; set;}
      public ControlDocker PagesPane { get; set; }
      public List<string> RecentDocuments { get; set; }
      public System.Windows.Forms.FormWindowState WindowState { get; set; }
      public Point WindowSize { get; set; }
      public Point WindowLocation { get; set; }
      public List<UI.SummaryColumn> ColumHeaders { get; set; }
      public FontSettings DefaultAnnotationFontSettings { get; set; }
      public FontSettings DefaultLabelFont { get; set; }
     
      
      /// <summary>
      /// Default colour for calibrations.   Declared as properties rather than fields as it's
      /// easier to later on check whether value has been set.
      /// </summary>
      [XmlIgnore]
      public Color? DefaultCalibrationColour { get; set; }
      /// <summary>
      /// Declared as properties rather than fields as it's
      /// easier to later on check whether value has been set.
      /// </summary>
      [XmlIgnore]
      public Color? LastUsedAreaColour { get; set; }
      /// <summary>
      /// Declared as properties rather than fields as it's
      /// easier to later on check whether value has been set.
      /// </summary>
      [XmlIgnore]
      public Color? LastUsedPathColour { get; set; }
      /// <summary>
      /// Declared as properties rather than fields as it's
      /// easier to later on check whether value has been set.
      /// </summary>
      [XmlIgnore]
      public Color? LastUsedLineColour { get; set; }
      /// <summary>
      /// Declared as properties rather than fields as it's
      /// easier to later on check whether value has been set.
      /// </summary>
      [XmlIgnore]
      public Color? LastUsedCountColour { get; set; }
      /// <summary>
      /// Declared as properties rather than fields as it's
      /// easier to later on check whether value has been set.
      /// </summary>
      [XmlIgnore]
      public Color? LastUsedAnnotationColour { get; set; }
      public int [] CustomColours { get; set; }
      
      /// <summary>
      /// Current Margins being shown
      /// </summary>
      public System.Drawing.Printing.Margins CurrentMargin { get; set; }
      public System.Drawing.Printing.Margins LastCustomMargins { get; set; }
      #endregion Public Properties
			
		#region Constructor
		/// <summary>
		/// Defines initial values of all settings
		/// </summary>
		public AppSettings()
		{           
         //initialise values that every user would have regardless
         //of whether they have recently been declared programmatically
         this.RecentDocuments = new List<string>();
         this.WindowLocation = new Point(0,0);
         this.ShowCounts = true;
         this.ShowLines = true;
         this.ShowPaths = true;
         this.ShowAreas = true;
         this.ShowAnnotations = true;
         this.showMeasurmentLines = true;
         this.ShowMeasurments = true;
         this.ShowRulers = true;
         this.ShowPages = true;
         this.showSummary = true;
         this.ShowMeasurementSummary = true;
         this.ShowCalibrations = true;
         this.LineWidth = 1;
         this.initialise();         
         this.CustomColours = new int[] { };
         this.AreaOpacity = 40;
         this.UnitPrecision = 2;

		}
      #endregion Constructor

      #region Method Definitions

      public int DefCalColour
      {
         get
         {
            return this.DefaultCalibrationColour.Value.ToArgb();
         }
         set 
         {
            this.DefaultCalibrationColour = Color.FromArgb(value);
         }
      }

      public int AreaColour
      {
         get
         {
            return this.LastUsedAreaColour.Value.ToArgb();
         }
         set
         {
            this.LastUsedAreaColour = Color.FromArgb(value);
         }
      }

      public int PathColour
      {
         get
         {
            return this.LastUsedPathColour.Value.ToArgb();
         }
         set
         {
            this.LastUsedPathColour = Color.FromArgb(value);
         }
      }

      public int LineColour
      {
         get
         {
            return this.LastUsedLineColour.Value.ToArgb();
         }
         set
         {
            this.LastUsedLineColour = Color.FromArgb(value);
         }
      }

      public int CountColour
      {
         get
         {
            return this.LastUsedCountColour.Value.ToArgb();
         }
         set
         {
            Color c = Color.FromArgb(value);
            //can't set count colour as in XAML -
            //the colour has to be set for the element.
         }
      }


      public int AnnotationColour
      {
         get
         {
            return this.LastUsedAnnotationColour.Value.ToArgb();
         }
         set
         {
            this.LastUsedAnnotationColour = Color.FromArgb(value);
         }
      }


      /// <summary>
      /// Property declared as string as it is supports serialisation.
      /// </summary>
      public string DefaultUnitName
      {
         get
         {
            if (this.DefaultUnits != null)
               return this.DefaultUnits.Name;
            else
               return string.Empty;
         }
         set
         {
            if (string.IsNullOrEmpty(value))
               this.DefaultUnits = LengthUnits.Metres;
            else
            {
               try
               {
                  this.DefaultUnits =
                        LengthUnits.FromName(value);
               }
               catch
               {
                  //there is a string represetation of units that something in this program
                  //did not generate.  Just go for the default anyway.
                  this.DefaultUnits = LengthUnits.Metres;
               }
            }
         }
      }

      #region Initialisation

      /// <summary>
      /// initialise remaining fields
      /// </summary>
      public void initialise()
      {
         //only set default values for those items which are not serialised since
         //the IAppSettingsDataService implementing the loading of the saved settings
         //may not set these values.
         if (this.DefaultCalibrationColour == null)
            this.DefaultCalibrationColour = Color.Red;

         if (this.LastUsedAreaColour == null)
            this.LastUsedAreaColour = Color.Orange;

         if (this.LastUsedPathColour == null)
            this.LastUsedPathColour = Color.Green;

         if (this.LastUsedLineColour == null)
            this.LastUsedLineColour = Color.Green;

         if (this.LastUsedCountColour == null)
            this.LastUsedCountColour = Color.Green;

         if (this.LastUsedAnnotationColour == null)
            this.LastUsedAnnotationColour = Color.Navy;

         if (this.WindowSize.X == 0 && this.WindowSize.Y == 0)
            this.WindowSize = new Point(1024, 768);

         if (this.DefaultUnits == null)
            this.DefaultUnits = LengthUnits.Metres;
         
         if (this.DefaultLabelFont == null)
         {
            this.DefaultLabelFont = new FontSettings();
            this.DefaultLabelFont.FontName = "Arial";
            this.DefaultLabelFont.FontColour = Color.Red;
         }

         if (this.DefaultAnnotationFontSettings == null)
         {
            this.DefaultAnnotationFontSettings = new FontSettings();
            this.DefaultAnnotationFontSettings.FontName = "Arial";
            this.DefaultAnnotationFontSettings.FontColour = System.Drawing.Color.Navy;
         }
      }

      /// <summary>
      /// Preserve backwards compatibility so that if we load columns from an
      /// older version of the settings, new columns are added.
      /// </summary>
      public void InitialiseSummaryHeaders()
      {
         bool catFound = false;
         bool heightFound = false;

         if (this.ColumHeaders == null || this.ColumHeaders.Count == 0)
         {
            this.ColumHeaders = new List<UI.SummaryColumn>();

            this.ColumHeaders.Add(new UI.SummaryColumn("Category", int.Parse(System.Configuration.ConfigurationManager.AppSettings["SummaryCategoryColumnWidth"]), 1));
            this.ColumHeaders.Add(new UI.SummaryColumn("Dim", int.Parse(System.Configuration.ConfigurationManager.AppSettings["SummaryDimColumnWidth"]), 2));
            this.ColumHeaders.Add(new UI.SummaryColumn("Units", int.Parse(System.Configuration.ConfigurationManager.AppSettings["SummaryUnitColumnWidth"]), 3));
            this.ColumHeaders.Add(new UI.SummaryColumn("Height", 40, 4));
            this.ColumHeaders.Add(new UI.SummaryColumn("Element", int.Parse(System.Configuration.ConfigurationManager.AppSettings["SummaryElementColumnWidth"]), 5));
            this.ColumHeaders.Add(new UI.SummaryColumn("Details", int.Parse(System.Configuration.ConfigurationManager.AppSettings["SummaryDetailColumnWidth"]), 6));            
         }
         else
         {
            UI.SummaryColumn export = null;
            //Older version of the settings, however still has default values.
            //since we're porting to a column name view approach, the simplest approach
            //is to check for the existing values and reinitialize if the values are
            //still at their default
            foreach (UI.SummaryColumn col in this.ColumHeaders)
            {
               if (col.ColumnName == "Export")
                  export = col;
               if (col.ColumnName == "Category")
                  catFound = true;
               if (col.ColumnName == "Height")
                  heightFound = true;
            }
            
            if (export != null)
               this.ColumHeaders.Remove(export);
            if (!catFound)
               this.ColumHeaders.Add(new UI.SummaryColumn("Category", int.Parse(System.Configuration.ConfigurationManager.AppSettings["SummaryCategoryColumnWidth"]), 1));
            if (!heightFound)
               this.ColumHeaders.Add(new UI.SummaryColumn("Height", 40, 4));
         }
      }
      #endregion Initialisation
      #endregion Method Definitions
	}
	
	#endregion AppSettings class
}
