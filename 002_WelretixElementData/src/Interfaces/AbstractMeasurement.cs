/*
 * Shared base for page measurements. It holds the common descriptive properties, an optional
 * action recorder and two events, and turns a derived class's raw page measure into display text.
 * Derived classes supply the dimension count and the measure in page units.
 * GetMeasuredValueInInchs divides by 72 page units per inch and applies the page scale, and
 * GetMeasurementText converts that result through millimetres into the chosen units. WriteXml
 * finds every public property marked CustomXMLSerialisable by reflection, sorts them by Order and
 * writes each by a rule chosen from its name. It hands any failure to OnSerialisationError instead
 * of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Drawing;
using System.Reflection;
using Welretix.ElementData.Attributes;

namespace Welretix.ElementData.Interfaces
{
    public abstract class AbstractMeasurement : IMeasurement
    {
        public abstract int GetDimensionality();

        /// <summary>
        /// Each failure inside WriteXml sends the handler the property name, the value as text and
        /// the exception message. With no handler attached, failures are dropped without notice.
        /// </summary>
        public event SerialisationErrorHandler OnSerialisationError;
        public AbstractMeasurement ()
        {
            // Goes through the setter, so OnModified runs, but no handler can be attached yet. The
            // practical effect is that Category starts as an empty string rather than null.
            Category = "";
        }

        public abstract double MeasureInPageUnits();

        /// <summary>
        /// Null until SetActionRecorder is called. Callers such as Annotation.Add test for null and
        /// change the data directly when no recorder is set.
        /// </summary>
        private IActionRecorder m_actionRecorder;

        public IActionRecorder GetActionRecorder()
        {
            return m_actionRecorder;
        }

        public abstract RectangleF BoundingRect(bool initialPointOnly);

        public abstract Line GetConstraintLine(ISelection selection, bool isMovingPoint);

        public abstract bool CanChangeDimensions { get; }

        public abstract void RotatePoints(double docWidth, double docHeight, eRotationType axis);

        public event MeasurementModificationHandler OnMeasurementModified;

        /// <summary>
        /// Handlers receive the measurement itself. In this class only the Description, Material
        /// and Category setters call this method. Changes to PageIndex, FontSettings, Height or
        /// derived properties raise nothing unless other code calls OnModified.
        /// </summary>
        public void OnModified()
        {
            if (OnMeasurementModified != null)
            {
                OnMeasurementModified(this);
            }
        }

        public void SetActionRecorder(IActionRecorder actionRecorder)
        {
            m_actionRecorder = actionRecorder;
        }
        private string _id;
        private string _description;
        private string _material;
        private string _category;
        /// <summary>
        /// The setter compares before assigning, so setting the same string again raises no event.
        /// </summary>
        [CustomXMLSerialisable(Order=1)]
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                if (_description != value)
                {
                    _description = value;
                    OnModified();
                }
            }
        }

        [CustomXMLSerialisable(Order=2)]
        public int PageIndex { get; set; }


        /// <summary>
        /// Divides by 72 once per dimension and then multiplies by the scale factor once per
        /// dimension. For example, a two-dimensional measure of 5184 page units with scale 10 gives
        /// 5184 / 5184 = 1 square inch, times 100, which is 100.
        /// </summary>
        public double GetMeasuredValueInInchs(double scaleFactor)
        {
            //Get value in inches
            double lengthInInches = this.MeasureInPageUnits() / Math.Pow(72, this.GetDimensionality());

            return lengthInInches * Math.Pow(scaleFactor, this.GetDimensionality());
        }

        /// <summary>
        /// One dimension goes through length conversion and two dimensions through area conversion,
        /// both passing through millimetres. Any other dimension count throws before any text is
        /// built. The number is then handed to the chosen units' Format with the dimension count
        /// and the showUnits flag.
        /// </summary>
        public virtual string GetMeasurementText(IScaleSettings scaleSettings, bool showUnits)
        {
            LengthUnits units = scaleSettings.LengthUnits;

            double lengthInInches = this.GetMeasuredValueInInchs(scaleSettings.PageScale.Value);
            double lengthInRequiredUnits = 0;

            double lengthInMM, areaInMM;
            switch (this.GetDimensionality())
            {
                case 1:
                    {
                        lengthInMM = LengthUnits.Inches.ConvertLengthToMM(lengthInInches);
                        lengthInRequiredUnits = units.ConvertLengthFromMM(lengthInMM);
                    }
                    break;

                case 2:
                    {
                        areaInMM = LengthUnits.Inches.ConvertAreaToMM(lengthInInches);
                        lengthInRequiredUnits = units.ConvertAreaFromMM(areaInMM);
                    }
                    break;

                default:
                    throw new System.InvalidOperationException("Unsupported # of dimensions in measurement");
            }

            StringBuilder sb = new StringBuilder();

            sb.Append(scaleSettings.LengthUnits.Format(lengthInRequiredUnits, this.GetDimensionality(), showUnits));

            return (sb.ToString());
        }
        [CustomXMLSerialisable(Order=3)]
        public string Material
        {
            get
            {
                return _material;
            }
            set
            {
                if (_material != value)
                {
                    _material = value;
                    OnModified();
                }
            }
        }


        /// <summary>
        /// Shares Order 3 with Material. OrderBy is stable, so the relative order of these two
        /// follows the order in which GetProperties returns them.
        /// </summary>
        [CustomXMLSerialisable(Order=3)]
        public string Category
        {
            get
            {
                return _category;
            }
            set
            {
                if (_category != value)
                {
                    _category = value;
                    OnModified();
                }
            }
        }

        /// <summary>
        /// An ID that is null or empty is replaced by a new GUID on the first read and then kept.
        /// Because WriteXml reads ID through its getter, every written measurement carries an ID.
        /// Setting it to null or "" makes the next read generate a new one.
        /// </summary>
        [CustomXMLSerialisable(Order=4)]
        public string ID
        {
            get
            {
                if (String.IsNullOrEmpty(_id))
                {
                    _id = Guid.NewGuid().ToString();
                }
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        [CustomXMLSerialisable(Order = 5)]
        public FontSettings FontSettings { get; set; }



        [CustomXMLSerialisable(Order = 6)]
        public double Height { get; set; }

        public XmlSchema GetSchema()
        {
            return null;
        }

        public virtual void ReadXml(XmlReader reader)
        {
        }


        /// <summary>
        /// Writes one element per marked property. FontSettings goes through XmlSerializer, Points
        /// and PathPoints are written element by element, and SubItems and ItemIDs use serializers
        /// with a fixed root. Any other non-null value is written with WriteValue.
        /// </summary>
        public virtual void WriteXml(XmlWriter writer)
        {
            try
            {
                var propertyTypeDic = new Dictionary<string, Type>();
                var propertyInfoDic = new Dictionary<string, PropertyInfo>();
                // Both dictionaries are keyed by property name. Looping over the type dictionary's
                // keys follows the sorted insertion order used when they were filled.
                GetTypePropertyDic(this.GetType(), ref propertyTypeDic, ref propertyInfoDic);
                var keys = propertyTypeDic.Keys.ToList();
                object valueObj;
                foreach (var key in keys)
                {
                    // The value is read outside the inner try. An exception from a getter
                    // therefore reaches the outer catch and ends writing for every later property.
                    valueObj = propertyInfoDic[key].GetValue(this, null);
                    try
                    {
                        if (key == "FontSettings") 
                        {
                            if (valueObj != null)
                            {
                                // An empty prefix mapped to an empty namespace stops XmlSerializer
                                // from adding the xsi and xsd namespace declarations to the nested
                                // element.
                                var xns = new XmlSerializerNamespaces();
                                xns.Add("", "");
                                var ser = new XmlSerializer(propertyTypeDic[key]);
                                ser.Serialize(writer, valueObj,xns);
                            }
                        }
                        else if (key == "PathPoints" || key == "Points")
                        {
                            // Each point is written as a PagePoint element, or as
                            // TerminationPagePoint for that subtype. Inside are ToolModifiers,
                            // PageIndex, PageX, PageY and an optional SnappedLine. A null list, or
                            // a value of another type, makes the foreach throw, and the inner
                            // catch reports it under this key.
                            writer.WriteStartElement(key);
                            var pagePoints = valueObj as List<PagePoint>;
                            foreach (var ppoint in pagePoints)
                            {
                                if (ppoint is TerminationPagePoint)
                                {
                                    writer.WriteStartElement("TerminationPagePoint");
                                }
                                else
                                {
                                    writer.WriteStartElement("PagePoint");
                                }
                                writer.WriteStartElement("ToolModifiers");
                                // The ToolModifiers element is always written. It gets text only
                                // when the value is exactly Magnet or exactly SetSquare, so no
                                // flags or a combination of flags leaves it empty.
                                if (ppoint.ToolModifiers == ToolModifiers.Magnet || ppoint.ToolModifiers == ToolModifiers.SetSquare)
                                {
                                    writer.WriteValue(ppoint.ToolModifiers.ToString());
                                }
                                writer.WriteEndElement();
                                writer.WriteStartElement("PageIndex");
                                writer.WriteValue(ppoint.PageIndex);
                                writer.WriteEndElement();
                                writer.WriteStartElement("PageX");
                                writer.WriteValue(ppoint.PageX);
                                writer.WriteEndElement();
                                writer.WriteStartElement("PageY");
                                writer.WriteValue(ppoint.PageY);
                                writer.WriteEndElement();
                                // For the snapped line, only PageIndex, Category, ID, Height and
                                // its two end points are written. Each end point is written only
                                // if present, and its own SnappedLine is not followed.
                                if (ppoint.SnappedLine != null)
                                {
                                    writer.WriteStartElement("SnappedLine");
                                    writer.WriteStartElement("PageIndex");
                                    writer.WriteValue(ppoint.SnappedLine.PageIndex);
                                    writer.WriteEndElement();
                                    writer.WriteStartElement("Category");
                                    writer.WriteValue(ppoint.SnappedLine.Category);
                                    writer.WriteEndElement();
                                    writer.WriteStartElement("ID");
                                    writer.WriteValue(ppoint.SnappedLine.ID);
                                    writer.WriteEndElement();
                                    writer.WriteStartElement("Height");
                                    writer.WriteValue(ppoint.SnappedLine.Height);
                                    writer.WriteEndElement();
                                    if (ppoint.SnappedLine.StartPagePoint != null)
                                    {
                                        writer.WriteStartElement("StartPagePoint");
                                        writer.WriteStartElement("ToolModifiers");
                                        if (ppoint.SnappedLine.StartPagePoint.ToolModifiers == ToolModifiers.Magnet || ppoint.SnappedLine.StartPagePoint.ToolModifiers == ToolModifiers.SetSquare)
                                        {
                                            writer.WriteValue(ppoint.SnappedLine.StartPagePoint.ToolModifiers.ToString());
                                        }
                                        writer.WriteEndElement();
                                        writer.WriteStartElement("PageIndex");
                                        writer.WriteValue(ppoint.SnappedLine.StartPagePoint.PageIndex);
                                        writer.WriteEndElement();
                                        writer.WriteStartElement("PageX");
                                        writer.WriteValue(ppoint.SnappedLine.StartPagePoint.PageX);
                                        writer.WriteEndElement();
                                        writer.WriteStartElement("PageY");
                                        writer.WriteValue(ppoint.SnappedLine.StartPagePoint.PageY);
                                        writer.WriteEndElement();
                                        writer.WriteEndElement();
                                    }
                                    if (ppoint.SnappedLine.EndPagePoint != null)
                                    {
                                        writer.WriteStartElement("EndPagePoint");
                                        writer.WriteStartElement("ToolModifiers");
                                        if (ppoint.SnappedLine.EndPagePoint.ToolModifiers == ToolModifiers.Magnet || ppoint.SnappedLine.EndPagePoint.ToolModifiers == ToolModifiers.SetSquare)
                                        {
                                            writer.WriteValue(ppoint.SnappedLine.EndPagePoint.ToolModifiers.ToString());
                                        }
                                        writer.WriteEndElement();
                                        writer.WriteStartElement("PageIndex");
                                        writer.WriteValue(ppoint.SnappedLine.EndPagePoint.PageIndex);
                                        writer.WriteEndElement();
                                        writer.WriteStartElement("PageX");
                                        writer.WriteValue(ppoint.SnappedLine.EndPagePoint.PageX);
                                        writer.WriteEndElement();
                                        writer.WriteStartElement("PageY");
                                        writer.WriteValue(ppoint.SnappedLine.EndPagePoint.PageY);
                                        writer.WriteEndElement();
                                        writer.WriteEndElement();
                                    }
                                    writer.WriteEndElement();
                                }
                                writer.WriteEndElement();
                            }
                            writer.WriteEndElement();
                        }
                        else if (key == "SubItems")
                        {
                            var xns = new XmlSerializerNamespaces();
                            xns.Add("", "");
                            // The fixed root names the element SubItems whatever the property's
                            // type is. The serializer comes from the shared cache.
                            var ser = GetRootedSerializer(propertyTypeDic[key], "SubItems");
                            ser.Serialize(writer, valueObj, xns);
                        }
                        else if (key == "ItemIDs")
                        {
                            var xns = new XmlSerializerNamespaces();
                            xns.Add("", "");
                            var ser = GetRootedSerializer(propertyTypeDic[key], "ItemIDs");
                            ser.Serialize(writer, valueObj, xns);
                        }
                        else if (valueObj != null)
                        {
                            // Null values produce no element, so an unset Description is simply
                            // absent. A value that WriteValue cannot convert throws and is
                            // reported by the catch below.
                            writer.WriteStartElement(key);
                            writer.WriteValue(valueObj);
                            writer.WriteEndElement();
                        }
                    }
                    catch (Exception ex) {
                        // Reports the failure and moves on to the next property, so one bad
                        // property does not stop the rest.
                        this.RaiseSerialisationError(key, valueObj, ex.Message);
                    }
                }
            }
            catch (Exception ex) {
                // Reached when building the property list fails or a getter throws. Writing stops,
                // and the error is reported under the type name.
                this.RaiseSerialisationError(this.GetType().ToString(), "The Measurement object", ex.Message);
            }
        }

        // A serializer made with its own root builds a new assembly each time, which is never
        // unloaded; one is made for each type and root and kept.
        private static readonly Dictionary<Tuple<Type, string>, XmlSerializer> m_rootedSerializers = new Dictionary<Tuple<Type, string>, XmlSerializer>();

        /// <summary>
        /// The lock guards the shared static dictionary across threads. Tuple keys compare by
        /// value, so the same type and root always get back the same serializer.
        /// </summary>
        private static XmlSerializer GetRootedSerializer(Type type, string root)
        {
            lock (m_rootedSerializers)
            {
                Tuple<Type, string> key = Tuple.Create(type, root);
                XmlSerializer ser;
                if (!m_rootedSerializers.TryGetValue(key, out ser))
                {
                    ser = new XmlSerializer(type, new XmlRootAttribute(root));
                    m_rootedSerializers[key] = ser;
                }
                return ser;
            }
        }

        /// <summary>
        /// Writes the same layout as the points branch of WriteXml, with two differences. Every
        /// element is named PagePoint, and both end points of a SnappedLine are written without a
        /// null check, so both must be set.
        /// </summary>
        private void WritePointsCollection(XmlWriter writer, string key, List<PagePoint> points)
        {
            writer.WriteStartElement(key);
            foreach (var ppoint in points)
            {
                writer.WriteStartElement("PagePoint");
                writer.WriteStartElement("ToolModifiers");
                if (ppoint.ToolModifiers == ToolModifiers.Magnet || ppoint.ToolModifiers == ToolModifiers.SetSquare)
                {
                    writer.WriteValue(ppoint.ToolModifiers.ToString());
                }
                writer.WriteEndElement();
                writer.WriteStartElement("PageIndex");
                writer.WriteValue(ppoint.PageIndex);
                writer.WriteEndElement();
                writer.WriteStartElement("PageX");
                writer.WriteValue(ppoint.PageX);
                writer.WriteEndElement();
                writer.WriteStartElement("PageY");
                writer.WriteValue(ppoint.PageY);
                writer.WriteEndElement();
                if (ppoint.SnappedLine != null)
                {
                    writer.WriteStartElement("SnappedLine");
                    writer.WriteStartElement("PageIndex");
                    writer.WriteValue(ppoint.SnappedLine.PageIndex);
                    writer.WriteEndElement();
                    writer.WriteStartElement("Category");
                    writer.WriteValue(ppoint.SnappedLine.Category);
                    writer.WriteEndElement();
                    writer.WriteStartElement("ID");
                    writer.WriteValue(ppoint.SnappedLine.ID);
                    writer.WriteEndElement();
                    writer.WriteStartElement("Height");
                    writer.WriteValue(ppoint.SnappedLine.Height);
                    writer.WriteEndElement();
                    writer.WriteStartElement("StartPagePoint");
                    writer.WriteStartElement("ToolModifiers");
                    if (ppoint.SnappedLine.StartPagePoint.ToolModifiers == ToolModifiers.Magnet || ppoint.SnappedLine.StartPagePoint.ToolModifiers == ToolModifiers.SetSquare)
                    {
                        writer.WriteValue(ppoint.SnappedLine.StartPagePoint.ToolModifiers.ToString());
                    }
                    writer.WriteEndElement();
                    writer.WriteStartElement("PageIndex");
                    writer.WriteValue(ppoint.SnappedLine.StartPagePoint.PageIndex);
                    writer.WriteEndElement();
                    writer.WriteStartElement("PageX");
                    writer.WriteValue(ppoint.SnappedLine.StartPagePoint.PageX);
                    writer.WriteEndElement();
                    writer.WriteStartElement("PageY");
                    writer.WriteValue(ppoint.SnappedLine.StartPagePoint.PageY);
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.WriteStartElement("EndPagePoint");
                    writer.WriteStartElement("ToolModifiers");
                    if (ppoint.SnappedLine.EndPagePoint.ToolModifiers == ToolModifiers.Magnet || ppoint.SnappedLine.EndPagePoint.ToolModifiers == ToolModifiers.SetSquare)
                    {
                        writer.WriteValue(ppoint.SnappedLine.EndPagePoint.ToolModifiers.ToString());
                    }
                    writer.WriteEndElement();
                    writer.WriteStartElement("PageIndex");
                    writer.WriteValue(ppoint.SnappedLine.EndPagePoint.PageIndex);
                    writer.WriteEndElement();
                    writer.WriteStartElement("PageX");
                    writer.WriteValue(ppoint.SnappedLine.EndPagePoint.PageX);
                    writer.WriteEndElement();
                    writer.WriteStartElement("PageY");
                    writer.WriteValue(ppoint.SnappedLine.EndPagePoint.PageY);
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        protected void GetTypePropertyDic(Type type,
            ref Dictionary<string, Type> propertyTypeDic,
            ref Dictionary<string, PropertyInfo> propertyInfoDic)
        {
            // GetProperties returns public instance properties, including inherited ones.
            // IsDefined also finds attributes inherited through overrides, but GetCustomAttribute
            // with false does not. A property whose attribute sits only on a base declaration
            // therefore gets Order -1 and sorts first. For Annotation, Points and Description
            // (Order 1) come before AnnotationText and PageIndex (Order 2).
            var properties = type.GetProperties()
                .Where(prop => Attribute.IsDefined(prop, typeof(CustomXMLSerialisable)))
                .Select(x =>
                    new { Property = x, Attribute = (CustomXMLSerialisable)Attribute.GetCustomAttribute(x, typeof(CustomXMLSerialisable), false) })
                .OrderBy(x =>
                    x.Attribute != null ? x.Attribute.Order : -1)
                .Select(x => x.Property)
                .ToArray();
            if (properties != null)
            {
                foreach (var pro in properties)
                {
                    // Storing by name means a later property with the same name replaces the
                    // earlier entry.
                    propertyTypeDic[pro.Name] = pro.PropertyType;
                    propertyInfoDic[pro.Name] = pro;
                }
            }
        }

        protected void RaiseSerialisationError(string propertyName, object propertyValue, string errMsg)
        {
            if (this.OnSerialisationError != null)
            {
                // Convert.ToString turns a null value into an empty string, so handlers always
                // receive a string.
                this.OnSerialisationError(this, propertyName, Convert.ToString(propertyValue), errMsg);
            }
        }
    }
}
