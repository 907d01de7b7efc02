/*
 * Holds a document's save data in SerializedData and turns it into text: plain XML of the whole
 * object, custom XML through CustomDataSerialiser, or BinaryFormatter bytes as Base64. The
 * three-argument constructor fills the data from the UI controller and from the view's per-page
 * scale settings. The serialise methods read Data and the deserialise methods replace it. Binary
 * reading goes through SerializedDataBinder, so only the listed types can be created.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using System.Collections.Generic;
using Welretix.UI;
using Welretix.ElementData.Interfaces;
using System.Text;
namespace Welretix
{
    /// <summary>
    /// These fields are what the plain XML and binary forms contain; CustomDataSerialiser carries
    /// the same fields for the custom XML.
    /// </summary>
    [Serializable]
    public class SerializedData
    {
        public string DocumentCategoryID = string.Empty;
        public ToolCollection Tools;
        public string QSVersion = "1.0";
        public string LengthUnitName;
        public List<PageScale> PageScales;

        public SerializedData() { }
    }

    [Serializable]
    public class PageScale
    {
        private int _PageNo;
        private string _UnitOfMeasure = null;
        /// <summary>
        /// Null means the page has no scale; such entries are dropped from the custom XML but kept
        /// in the plain and binary forms.
        /// </summary>
        private double? _Scale = null;
        
        public PageScale() {}
        public PageScale(int pageNo, string unitOfMeasure, double? scale)
        {
            PageNo = pageNo;
            UnitOfMeasure = unitOfMeasure;
            Scale = scale;
        }

        public int PageNo { get { return _PageNo; } set { _PageNo = value; } }
        public string UnitOfMeasure { get { return _UnitOfMeasure; } set { _UnitOfMeasure = value; } }
        public double? Scale { get { return _Scale; } set { _Scale = value; } }
    }

    /// <summary>
    /// Lets the binary form be read back only as the types it is written with (the data, its page
    /// scales and the types of their fields), so data altered outside cannot make any other object.
    /// </summary>
    internal class SerializedDataBinder : SerializationBinder
    {
        /// <summary>
        /// Only these exact types are accepted; a field type added to any of them, or held inside a
        /// ToolCollection, has to be listed here or reading the binary form fails.
        /// </summary>
        private static readonly List<Type> Allowed = new List<Type> { typeof(SerializedData), typeof(ToolCollection),
            typeof(List<PageScale>), typeof(PageScale[]), typeof(PageScale), typeof(double?) };

        public override Type BindToType(string assemblyName, string typeName)
        {
            // This string form of GetType returns null rather than throwing when the type cannot
            // be found, and the check below turns that into a SerializationException.
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (type == null || !Allowed.Contains(type))
                throw new SerializationException("The data holds a type it is not written with: " + typeName);
            return type;
        }
    }

    public class DataSerializer
    {
        private SerializedData _data;

        public SerializedData Data
        {
            get { return _data; }
            set { _data = value; }
        }

        public DataSerializer()
        {
            Data = new SerializedData();
        }

        /// <summary>
        /// A null controller leaves Tools null and the category empty; a non-null view must be a
        /// TallPdfView, because the cast result is used directly.
        /// </summary>
        public DataSerializer(Welretix.UI.Controller uiController, 
            IPDFView view, 
            string versionNo) : this()
        {
            //create the wrapper for saving
            if (null != uiController)
            {
                Data.Tools = uiController.Tools;
                Data.DocumentCategoryID = uiController.DocumentCategoryID;
                Data.LengthUnitName = "";
            }
            Data.PageScales = new List<PageScale>();
            Data.QSVersion = versionNo;

            if (null != view)
            {
                foreach (ScaleSettings s in (view as TallPdfView).SerializableScales)
                {
                    // One PageScale per ScaleSettings entry, carrying its page number, unit name
                    // and scale, which may be null.
                    Data.PageScales.Add(new PageScale(s.PageNo, s.LengthUnitNameForSerialization, s.PageScale));
                }
            }
        }

        public string SerializePlain()
        {
            XmlSerializer serializer =
                new XmlSerializer(typeof(SerializedData));

            StringWriterWithEncoding writer = new StringWriterWithEncoding(System.Text.Encoding.UTF8);
            serializer.Serialize(writer, Data);

            return writer.ToString();
        }

        /// <summary>
        /// Copies the fields into a CustomDataSerialiser so that its WriteXml sets the layout, such
        /// as skipping incomplete calibration tools and pages without a scale.
        /// </summary>
        public string Serialize()
        {
            XmlSerializer serializer =
                new XmlSerializer(typeof(CustomDataSerialiser));

            StringWriterWithEncoding writer = new StringWriterWithEncoding(System.Text.Encoding.UTF8);
            CustomDataSerialiser c = new CustomDataSerialiser();

            c.Tools = Data.Tools;
            c.QSVersion = Data.QSVersion;
            c.DocumentCategoryID = Data.DocumentCategoryID;
            c.LengthUnitName = Data.LengthUnitName;
            c.PageScales = Data.PageScales; //give the custom serialisation router a copy of the page/scale setting to include in its output

            serializer.Serialize(writer, c);

            return writer.ToString();
        }

        public string SerialiseBinary()
        {
            MemoryStream memoryStream = new MemoryStream();
            BinaryFormatter formatter = new BinaryFormatter();

            formatter.Serialize(memoryStream, Data);
            memoryStream.Flush();
            memoryStream.Position = 0;
            // ToArray returns the whole buffer whatever the Position is, and Base64 lets the bytes
            // travel as a string.
            byte[] tokenBytes = memoryStream.ToArray();
            return System.Convert.ToBase64String(tokenBytes);
        }

        public void Deserialize(string xmlData)
        {
            XmlSerializer serializer =
                new XmlSerializer(typeof(SerializedData));

            // Malformed XML throws InvalidOperationException before the assignment, so Data keeps
            // its previous value.
            Data = serializer.Deserialize(new StringReader(xmlData)) as SerializedData;
        }

        public void DeserialiseBinary(string binary)
        {
            // Bad Base64 throws FormatException here and a rejected type throws from the binder;
            // in either case Data is left as it was.
            byte[] binaryData = System.Convert.FromBase64String(binary);
            using (MemoryStream memoryStream = new MemoryStream(binaryData))
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Binder = new SerializedDataBinder();
                memoryStream.Seek(0, SeekOrigin.Begin);
                Data = (SerializedData)formatter.Deserialize(memoryStream);
            }
        }

    }
}
