using System.Xml;
using TallComponents.PDF;

namespace Welretix.Components.PDF
{
    /// <summary>
    /// Keeps named text in a PDF's XMP metadata, so the PDF carries its own data (the program keeps
    /// its measurements there under the key "qs_data2"). Each value is a simple property of an
    /// rdf:Description, an element named by the key in the namespace given and written with the
    /// prefix given; the value is stored as the element's text, so XML values are escaped.
    /// The caller writes the document back to its stream after StoreData.
    /// </summary>
    static class PDFMetadataStore
    {
        private const string RdfNamespace = "http://www.w3.org/1999/02/22-rdf-syntax-ns#";

        private const string EmptyPacket =
            "<?xpacket begin=\"\uFEFF\" id=\"W5M0MpCehiHzreSzNTczkc9d\"?>" +
            "<x:xmpmeta xmlns:x=\"adobe:ns:meta/\"><rdf:RDF xmlns:rdf=\"" + RdfNamespace + "\"/></x:xmpmeta>" +
            "<?xpacket end=\"w\"?>";

        /// <summary>
        /// Returns the value stored under the key, or null when the document holds none.
        /// </summary>
        public static string RetrieveData(Document document, string prefix, string namespaceUri, string key)
        {
            XmlDocument xmp = LoadPacket(document.XmpMetadata);
            if (xmp == null)
                return null;

            XmlElement property = FindProperty(xmp, namespaceUri, key);
            if (property != null)
                return property.InnerText;

            // A simple property may also be written as an attribute of its rdf:Description.
            foreach (XmlElement description in xmp.GetElementsByTagName("Description", RdfNamespace))
            {
                if (description.HasAttribute(key, namespaceUri))
                    return description.GetAttribute(key, namespaceUri);
            }
            return null;
        }

        /// <summary>
        /// Stores the value under the key, replacing any value stored before, and keeps the rest of
        /// the document's metadata.
        /// </summary>
        public static void StoreData(Document document, string prefix, string namespaceUri, string key, string value)
        {
            XmlDocument xmp = LoadPacket(document.XmpMetadata);
            XmlElement rdf = xmp == null ? null : FirstElement(xmp, "RDF", RdfNamespace);
            if (rdf == null)
            {
                xmp = LoadPacket(EmptyPacket);
                rdf = FirstElement(xmp, "RDF", RdfNamespace);
            }

            foreach (XmlElement description in xmp.GetElementsByTagName("Description", RdfNamespace))
                description.RemoveAttribute(key, namespaceUri);

            XmlElement property = FindProperty(xmp, namespaceUri, key);
            if (property == null)
            {
                XmlElement description = xmp.CreateElement("rdf", "Description", RdfNamespace);
                description.SetAttribute("about", RdfNamespace, string.Empty);
                XmlAttribute declaration = xmp.CreateAttribute("xmlns", prefix, "http://www.w3.org/2000/xmlns/");
                declaration.Value = namespaceUri;
                description.Attributes.Append(declaration);
                property = xmp.CreateElement(prefix, key, namespaceUri);
                description.AppendChild(property);
                rdf.AppendChild(description);
            }
            property.InnerText = value;

            document.XmpMetadata = xmp.OuterXml;
        }

        private static XmlDocument LoadPacket(string packet)
        {
            if (string.IsNullOrEmpty(packet))
                return null;

            XmlDocument xmp = new XmlDocument();
            xmp.XmlResolver = null;
            xmp.PreserveWhitespace = true;
            try
            {
                xmp.LoadXml(packet.Trim('\0', ' ', '\r', '\n', '\t'));
            }
            catch (XmlException)
            {
                return null;   // unreadable metadata holds no data of ours
            }
            return xmp;
        }

        private static XmlElement FindProperty(XmlDocument xmp, string namespaceUri, string key)
        {
            foreach (XmlElement description in xmp.GetElementsByTagName("Description", RdfNamespace))
            {
                foreach (XmlNode child in description.ChildNodes)
                {
                    if (child is XmlElement && child.LocalName == key && child.NamespaceURI == namespaceUri)
                        return (XmlElement)child;
                }
            }
            return null;
        }

        private static XmlElement FirstElement(XmlDocument xmp, string localName, string namespaceUri)
        {
            XmlNodeList list = xmp.GetElementsByTagName(localName, namespaceUri);
            return list.Count > 0 ? (XmlElement)list[0] : null;
        }
    }
}
