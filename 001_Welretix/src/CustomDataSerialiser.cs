/*
 * Writes the save data (document category, version, length unit name, measurement tools and
 * per-page scales) as XML through IXmlSerializable, so XmlSerializer calls WriteXml once the
 * caller has filled the public fields. Each tool writes its own content inside a generic element
 * tagged with its runtime class name. While it writes, the tool's error event is routed to
 * HandleSerialisationError. Exceptions from the whole write go to a new ExceptionHandler instead
 * of reaching the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Welretix.UI;
using Welretix.Classes;
using Welretix.ElementData.Interfaces;
using System.Xml;
using System.Xml.Serialization;
using System.Windows.Forms;

namespace Welretix
{
    /// <summary>
    /// The root name is the one XmlSerializer gives SerializedData by default, so this form starts
    /// with the same root as the plain form.
    /// </summary>
    [Serializable]
    [XmlRoot("SerializedData")]
    public class CustomDataSerialiser : System.Xml.Serialization.IXmlSerializable
    {
        public ToolCollection Tools;
        public string DocumentCategoryID = string.Empty;
        public string QSVersion = "1.0";
        public string LengthUnitName;
        public List<PageScale> PageScales;


        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return (null);
        }

        public void ReadXml(System.Xml.XmlReader reader)
        {
        }

        public void WriteXml(System.Xml.XmlWriter writer)
        {
            try
            {
                // Declaring the xsi prefix on the root lets the xsi:type attributes below resolve
                // to the schema-instance namespace.
                writer.WriteAttributeString("xmlns:xsi", "http://www.w3.org/2001/XMLSchema-instance");
                writer.WriteAttributeString("xmlns:xsd", "http://www.w3.org/2001/XMLSchema");
                writer.WriteElementString("DocumentCategoryID", DocumentCategoryID);
                writer.WriteElementString("QSVersion", QSVersion);
                writer.WriteElementString("LengthUnitName", LengthUnitName);

                // Two nested Tools elements wrap the list; the two closing calls after the loop
                // match them.
                writer.WriteStartElement("Tools"); //all tools in the collection

                writer.WriteStartElement("Tools"); //all tools in the collection
                foreach (IMeasurementTool tool in Tools.Tools)
                {
                    //The scale data is serialised independently of the tools,
                    //so incomplete calibration tools must be skipped here.
                    if ((tool is CalibrationTool) && ((tool as CalibrationTool).IsComplete() == false))
                    {
                        continue;
                    }

                    writer.WriteStartElement("IMeasurementTool");  //the base level - generic
                    // Records the concrete class, e.g. xsi:type="CalibrationTool", because the
                    // element name is the same IMeasurementTool for every tool.
                    writer.WriteAttributeString("xsi:type", tool.GetType().Name);

                    // The handler is attached only while this tool writes; removing a new delegate
                    // for the same method and target detaches it, since delegates compare by
                    // target and method.
                    tool.OnToolSerialisationError += new SerialisationErrorHandler(HandleSerialisationError);
                    tool.WriteXml(writer);
                    writer.WriteEndElement();
                    tool.OnToolSerialisationError -= new SerialisationErrorHandler(HandleSerialisationError);
                }

                writer.WriteEndElement(); //Tools
                writer.WriteEndElement(); //Tools

                writer.WriteStartElement("PageScales");
                foreach (PageScale p in PageScales)
                {
                    // Pages whose Scale is null are left out, so the output has one PageScale per
                    // calibrated page.
                    if (p.Scale != null)
                    {
                        writer.WriteStartElement("PageScale");
                        writer.WriteElementString("PageNo", p.PageNo.ToString());
                        writer.WriteElementString("UnitOfMeasure", p.UnitOfMeasure);
                        if (p.Scale != null)
                        {
                            writer.WriteStartElement("Scale");
                            writer.WriteValue(p.Scale.Value);
                            writer.WriteEndElement();
                        }
                        writer.WriteEndElement();
                    }
                }
                writer.WriteEndElement();
            }
            catch (Exception ex)
            {
                // Any exception, including one from a null Tools or PageScales, lands here, and
                // the writer keeps whatever was written before it.
                new ExceptionHandler(ex, "Serialisation Error", this);
            }
        }

        /// <summary>
        /// Builds one message from a tool's report, e.g. "Serialisation Error: Property: Width
        /// ValueType: abc Error Message: ...", with the value placed after the ValueType label, and
        /// passes it with the sending tool to ExceptionHandler.
        /// </summary>
        private void HandleSerialisationError(object sender, string propertyName, string value, string errMsg)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("Serialisation Error: Property: ");
            sb.Append(propertyName);
            sb.Append(" ValueType: ");
            sb.Append(value);
            sb.Append(" Error Message: ");
            sb.Append(errMsg);
            new ExceptionHandler(sender, sb.ToString(), this);
        }
    }
}
