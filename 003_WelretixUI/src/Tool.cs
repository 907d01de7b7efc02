/*
 * Generic base for measurement tools that splits work among a measurement (the data), a modifier
 * (mouse, keys, selection and hit testing) and a drawer (painting). The constructor creates the
 * measurement through the subclass factory, and Initialize then builds the modifier and drawer.
 * Most input and display calls just forward to these parts. Colour and LineWidth are kept in
 * fields and passed to the drawer when it exists. WriteXml writes the ordered serialisable
 * properties, reporting per-property failures through OnToolSerialisationError instead of
 * stopping.
 */
namespace Welretix.UI
{
   using System;
   using System.Collections.Generic;
   using System.Reflection;
   using System.Xml;
   using Welretix.ElementData;
   using Welretix.ElementData.Attributes;
   using System.Linq;
   using Welretix.ElementData.Interfaces;
   using System.Windows.Forms;

   abstract public class Tool<MeasurementType> : IMeasurementTool where MeasurementType : Welretix.ElementData.Interfaces.IMeasurement
   {
      
      public override event SerialisationErrorHandler OnToolSerialisationError;


      #region member variables
      protected IPDFView PDFView;
      /// <summary>
      /// Null until a colour is assigned, in which case the drawer keeps its own default.
      /// </summary>
      private System.Drawing.Color? lineColour = null;
      private int _version;
      private int _lineWidth;

      private bool _hidden;
      
      #endregion

      #region abstract interfaces

      /// <summary>
      /// Subclass factories: the measurement is built in the constructor, the modifier and drawer
      /// in Initialize, in that order.
      /// </summary>
      abstract protected MeasurementType ConstructMeasurement(int pageIndex);
      abstract protected IDrawer ConstructDrawer(IPDFView PDFView);
      abstract protected IModifierBase ConstructModifier(IPDFView PDFView);
      #endregion

      protected IModifierBase Modifier { get; set; }
      protected IDrawer Drawer { get; set; }

      #region events
      public event ModifierSelectionChanged OnSelectionChanged;

      /// <summary>
      /// Public relay that subclasses hand to their modifier, so modifier selection changes reach
      /// OnSelectionChanged subscribers.
      /// </summary>
      public void SelectionChangedHandler(IModifierBase modifier)
      {
         if (OnSelectionChanged != null)
            OnSelectionChanged(modifier);
      }
      #endregion
      #region constructors
      /// <summary>
      /// ConstructMeasurement is a virtual call made before any subclass constructor body runs, so
      /// a subclass factory must not rely on its own constructor state.
      /// </summary>
      public Tool(IPDFView PDFView, int pageIndex, ModifierSelectionChanged selectionChangedHandler, FontSettings fontSettings, int version, double height)
      {
         this.Measurement = ConstructMeasurement(pageIndex);
         this.Measurement.FontSettings = fontSettings;
         this.Measurement.Height = height;
         this.Initialize(PDFView, selectionChangedHandler, version);
      }

      public Tool()
      {
      }
      
      #endregion

      #region IMeasurementTool Members
      /// <summary>
      /// Each call adds another selection handler subscription and rebuilds the modifier and
      /// drawer. The modifier comes before the drawer, and both receive the measurement already
      /// linked to the view's action recorder. With a null view, no recorder is attached.
      /// </summary>
      public override void Initialize(IPDFView PDFView, ModifierSelectionChanged selectionChangedHandler, int version)
      {
         this.PDFView = PDFView;
         this.OnSelectionChanged += selectionChangedHandler;

         if (PDFView != null)
            Measurement.SetActionRecorder(this.PDFView.ActionRecorder);
         this.Modifier = ConstructModifier(PDFView);
         this.Drawer = ConstructDrawer(this.PDFView);
         
         this.Version = version;
      }
      #endregion

      #region display

      /// <summary>
      /// DisplayText is set on the shared selection first because the drawer reads it from that
      /// selection while painting.
      /// </summary>
      public override void OnPaint(PaintEventArgs e, int pageIndex, PagePoint futurePoint, bool displayText)
      {
         this.Modifier.Selection.DisplayText = displayText;
         this.Drawer.OnPaint(e, pageIndex, this.Modifier.Selection, futurePoint);
      }



      #endregion

      public override void OnMouseLeave()
      {
      }

      /// <summary>
      /// AllowSelection goes with every mouse down; SelectAll and DeselectAll both reset it to
      /// false.
      /// </summary>
      public override void OnMouseDown(AccurateMouseEventArgs e)
      {
         this.Modifier.OnMouseDown(e, this.AllowSelection);
      }

      public override void OnMouseMove(AccurateMouseEventArgs e)
      {
         this.Modifier.OnMouseMove(e);
      }

      public override void OnMouseUp(AccurateMouseEventArgs e)
      {
         this.Modifier.OnMouseUp(e);
      }

      public override void KeyPressed(System.Windows.Forms.Keys keys)
      {
         this.Modifier.KeyPressed(keys);
      }

      public override void DeselectAll()
      {
         this.Modifier.Selection.Clear();
         this.AllowSelection = false;
      }

      public override void SelectAll()
      {
         this.Modifier.Selection.SelectAll = true;
         this.AllowSelection = false;
      }

      [System.Xml.Serialization.XmlIgnoreAttribute()]
      public override bool AllowSelection { get; set; }

      /// <summary>
      /// A hidden tool never reports a hit: indices -1, infinite distance and false, so clicks pass
      /// through it.
      /// </summary>
      public override bool GetHitTestInfo(PagePoint pagePoint, out int pt_index, out int line_index, out double distance)
      {
         if (Hidden)
         {
            pt_index = -1;
            distance = double.MaxValue;
            line_index = -1;
            return false;
         }

         return this.Modifier.GetHitTestInfo(pagePoint, out pt_index, out line_index, out distance);
      }

      /// <summary>
      /// Only modifiers implementing IModifier can supply a path; any other returns null.
      /// </summary>
      public Path GetPath()
      {
         if (this.Modifier is IModifier)
            return ((IModifier)this.Modifier).GetPath();

         return null;
      }

      /// <summary>
      /// The getter needs a measurement, while the setter silently ignores a missing one.
      /// </summary>
      [System.Xml.Serialization.XmlIgnoreAttribute()]
      public override int PageIndex
      {
         get
         {
            return this.Measurement.PageIndex;
         }
         set
         {
            if (this.Measurement != null)
            {
               this.Measurement.PageIndex = value;
            }
         }
      }


      /// <summary>
      /// Measurement object that this tool represents
      /// </summary>
      [CustomXMLSerialisable(Order = 5)]
      public MeasurementType Measurement { get; set; }

      public override Welretix.ElementData.Interfaces.IMeasurement IMeasurement
      {
         get
         {
            return Measurement;
         }
      }

      /// <summary>
      /// returns an unbound constraint line, which a referring Tool
      /// can then use as a separate Constraint Line that is not synchronized to this Tool or this Tool's Measurement.
      ///  e.g. Generating a constraint path for the Measure This Path FReehand/Closed Path capability.
      /// </summary>
      /// <param name="isMovingPoint"></param>
      /// <returns></returns>
      public override Line GetConstraintLine(bool isMovingPoint)
      {
         return this.Measurement.GetConstraintLine(this.Modifier.Selection, isMovingPoint);
      }

      public override bool InternalLineSelected
      {
         get { return false; }
      }

      /// <summary>
      /// Colour is forwarded to the drawer only when non-null and the drawer exists; a colour set
      /// before Initialize stays only in the field.
      /// </summary>
      public override System.Drawing.Color? Colour
      {
         get
         {
            return lineColour;
         }
         set
         {
            lineColour = value;
            if (value != null && Drawer != null)
               Drawer.SetColour(value.Value);
         }
      }

      [CustomXMLSerialisable(Order = 2)]
      public override int Version
      {
         get
         {
            return this._version;
         }
         set
         {
            this._version = value;
         }
      }

      /// <summary>
      /// Every assignment raises VisibilityChanged, even when the value is unchanged.
      /// </summary>
      public override bool Hidden
      {
         get
         {
            return this._hidden; 
         }
         set
         {
            _hidden = value;
            OnVisibilityChanged();
         }
      }

      /// <summary>
      /// Reads as 1 while unset; only positive values are forwarded to an existing drawer.
      /// </summary>
      public override int LineWidth
      {
         get
         {
            if (_lineWidth == 0)
               _lineWidth = 1;
            return _lineWidth;
         }
         set
         {
            this._lineWidth = value;
            if (value > 0 && Drawer != null)
               Drawer.SetLineWidth(value);
         }
      }

      /// <summary>
      /// These defaults report no line or point selection; subclasses override them.
      /// </summary>
      public override bool LineSelected
      {
         get { return false; }
      }

      public override int SelectedLineIndex
      {
         get { return -1; }
      }

      public override int SelectedPointIndex
      {
         get { return -1;  }
      }

      /// <summary>
      /// Writes one element per serialisable property in ascending Order. The measurement is
      /// written through its own WriteXml, other non-null values through WriteValue, and null
      /// values are skipped. Any exception for one property is reported and the loop moves on to
      /// the next.
      /// </summary>
      public override void WriteXml(System.Xml.XmlWriter writer)
      {
         Dictionary<string, Type> propertyTypeDic = new Dictionary<string, Type>();
         Dictionary<string, PropertyInfo> propertyInfoDic = new Dictionary<string, PropertyInfo>();
         GetTypePropertyDic(this.GetType(), ref propertyTypeDic, ref propertyInfoDic);
         var orderedProperties = propertyTypeDic.Keys.ToList();
         foreach (string key in orderedProperties)
         {
             object keyValue = propertyInfoDic[key].GetValue(this, null);
             try
             {
                 if (key == "Measurement")
                 {
                     writer.WriteStartElement(key);
                     IMeasurement measurement = (IMeasurement)keyValue;
                     // The handler is attached only for this write and removed in finally, so
                     // repeated writes do not stack subscriptions even when the measurement
                     // throws.
                     measurement.OnSerialisationError += HandleSerialisationError;
                     try
                     {
                         measurement.WriteXml(writer);
                     }
                     finally
                     {
                         measurement.OnSerialisationError -= HandleSerialisationError;
                     }
                     writer.WriteEndElement();
                 }
                 else if (keyValue != null)
                 {
                     // Non-measurement values must be types XmlWriter.WriteValue accepts, such as
                     // the int properties; others throw and are reported below.
                     writer.WriteStartElement(key);
                     writer.WriteValue(keyValue);
                     writer.WriteEndElement();
                 }
             }
             catch (Exception ex)
             {
                 // Carries the key and value so a listener can tell which property failed.
                 RaiseSerialisationError(key, keyValue, ex.Message);
             }
         }
      }

      #region subsritpion handlers
      /// <summary>
      /// Forwards measurement errors unchanged, keeping the measurement as sender.
      /// </summary>
      private void HandleSerialisationError(object sender, string propertyName, string value, string errMsg)
      {
         if (this.OnToolSerialisationError != null)
            this.OnToolSerialisationError(sender, propertyName, value, errMsg);
      }

      /// <summary>
      /// Sends this tool as sender; Convert.ToString turns a null value into an empty string.
      /// </summary>
      protected void RaiseSerialisationError(string propertyName, object propertyValue, string errMsg)
      {
          if (this.OnToolSerialisationError != null)
              this.OnToolSerialisationError(this, propertyName, Convert.ToString(propertyValue), errMsg);
      }
      #endregion
   }
}
