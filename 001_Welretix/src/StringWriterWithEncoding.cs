using System.IO;
using System.Text;

namespace Welretix
{
    /// <summary>
    /// A StringWriter that reports the encoding it is given, so that XmlSerializer declares that
    /// encoding (utf-8) in the XML it writes instead of the utf-16 of a plain StringWriter.
    /// </summary>
    public class StringWriterWithEncoding : StringWriter
    {
        private readonly Encoding _encoding;

        public StringWriterWithEncoding(Encoding encoding)
        {
            _encoding = encoding;
        }

        public override Encoding Encoding
        {
            get { return _encoding; }
        }
    }
}
