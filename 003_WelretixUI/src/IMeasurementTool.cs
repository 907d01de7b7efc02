/*
 * Declares the abstract base for all measurement tools: the input, painting, selection and state
 * members each tool implements. It also carries two events subclasses raise through protected
 * helpers and the reflection helper used for XML output. The XmlInclude list names the concrete
 * tool types for XmlSerializer. ReadXml and WriteXml here only throw, so a tool is written through
 * Tool<T>.WriteXml, which uses GetTypePropertyDic to pick and order properties.
 */
using Welretix.ElementData;

namespace Welretix.UI
{
   using System;
   using Welretix.ElementData.Attributes;
   using Welretix.ElementData.Interfaces;
   using System.Windows.Forms;
   using System.Drawing;
   using System.Xml;
   using System.Xml.Serialization;
   using System.Collections.Generic;
   using System.Linq;
   using System.Reflection;

   /// <summary>
   /// Lets XmlSerializer recognise these subclasses wherever this abstract type is declared.
   /// </summary>
   [XmlInclude(typeof(AnnotationTool))]
   [XmlInclude(typeof(CalibrationToolUserDefined))]
   [XmlInclude(typeof(AreaTool))]
   [XmlInclude(typeof(CountTool))]
   [XmlInclude(typeof(PathTool))]
   [XmlInclude(typeof(SingleLineTool))]
   [XmlInclude(typeof(CalibrationTool))]
   [XmlInclude(typeof(MeasurementSummaryTool))]
   abstract public class IMeasurementTool : ITool
   {
      #region events
      public event ToolCompleting VisibilityChanged;

      public event ToolCompleting ToolCompleting;
      #endregion

      #region interfaces methods
      /// <summary>
      /// Implemented by Tool&lt;T&gt;, which raises it for failures while writing properties or the
      /// measurement.
      /// </summary>
      abstract public event SerialisationErrorHandler OnToolSerialisationError;
      abstract public IMeasurement IMeasurement { get; }
      /// <summary>
      /// Both raisers are no-ops when nothing is subscribed; subclasses call OnToolCompleting after
      /// changing the measurement and Hidden raises OnVisibilityChanged.
      /// </summary>
      protected void OnVisibilityChanged()
      {
         if (VisibilityChanged != null)
            VisibilityChanged(this);
      }
      protected void OnToolCompleting()
      {
         if (ToolCompleting != null)
            ToolCompleting(this);
      }

      abstract public System.Drawing.Rectangle? GetBoundingRectangle(bool selectionOnly);
      abstract public void OnPaint(System.Windows.Forms.PaintEventArgs e, int pageIndex, PagePoint futurePoint, bool displayText);
      abstract public void OnMouseDown(AccurateMouseEventArgs e);
      abstract public void OnMouseMove(AccurateMouseEventArgs e);
      abstract public void OnMouseUp(AccurateMouseEventArgs e);
      abstract public void OnMouseLeave();
      abstract public void KeyPressed(System.Windows.Forms.Keys keys);
      abstract public void SelectAll();
      abstract public void DeselectAll();
      abstract public bool AllowSelection { get; set; }
      abstract public bool GetHitTestInfo(PagePoint pagePoint, out int pt_index, out int line_index, out double distance);
      abstract public int PageIndex { get; set; }
      abstract public bool Empty { get; }
      abstract public bool IsComplete();
      abstract public bool Completable();
      abstract public System.Drawing.Color? Colour { get; set; }
      [CustomXMLSerialisable(Order = 2)]
      abstract public int Version { get; set; }
      [CustomXMLSerialisable(Order = 1)]
      abstract public int LineWidth { get; set; }
      abstract public bool CanBeReOpened { get; }
      abstract public void AutoComplete();
      abstract public void Initialize(IPDFView PDFView, ModifierSelectionChanged selectionChangedHandler, int version);
      abstract public Line GetConstraintLine(bool isMovingPoint);
      abstract public bool InternalLineSelected { get; }
      abstract public bool PointSelected { get; }
      abstract public bool LineSelected { get; }
      abstract public int SelectedPointIndex { get; }
      abstract public int SelectedLineIndex { get; }
      abstract public bool AllSelected { get; }
      abstract public String GetName();
      abstract public bool Hidden { get; set; }

      #endregion
      #region Xml and serialisation

      // NOTE: we don't want to inherit from IXmlSerialisable (in the way we do with the rest of them) since they are all place-marker classes the only purpose of which is
      // to enumerate specialised Tools.
      #region IXmlSerializable Members
      public System.Xml.Schema.XmlSchema GetSchema()
      {
         throw null;
      }

      /// <summary>
      /// Subtypes must override these to be serialised; Tool&lt;T&gt; overrides WriteXml.
      /// </summary>
      public virtual void ReadXml(System.Xml.XmlReader reader)
      {
         // should never make it here
         throw new NotSupportedException();
      }

      public virtual void WriteXml(System.Xml.XmlWriter writer)
      {
         // should never make it here
         throw new NotSupportedException();
      }

      /// <summary>
      /// Collects the public properties of the given type that carry CustomXMLSerialisable and
      /// sorts them by Order. OrderBy is stable, so equal Orders keep reflection order. Both
      /// caller-owned dictionaries are filled keyed by property name, in that order. For
      /// AnnotationTool, LineWidth (1), Version (2), Measurement (5) and ToolColour (10) come out
      /// in that sequence.
      /// </summary>
      protected void GetTypePropertyDic(Type type, ref Dictionary<string, Type> propertyTypeDic, ref Dictionary<string, PropertyInfo> propertyInfoDic)
      {
         var orderedProps = type.GetProperties()
                           .Where(prop => Attribute.IsDefined(prop, typeof(CustomXMLSerialisable)))
                           .Select(x => new { Property = x, Attribute = (CustomXMLSerialisable)Attribute.GetCustomAttribute(x, typeof(CustomXMLSerialisable), false) })
                           .OrderBy(x =>  ((x.Attribute != null)? x.Attribute.Order : -1))
                           .Select(x => x.Property)
                           .ToArray();
         if (orderedProps != null)
         {
           foreach (PropertyInfo p in orderedProps)
           {
            // The indexer overwrites an existing entry rather than throwing, so a name already
            // present keeps its slot and takes the newer property.
            propertyTypeDic[p.Name] = p.PropertyType;
            propertyInfoDic[p.Name] = p;
           }
         }
      }
      #endregion
      #endregion
   }
}
