/*
 * Reports UTF-8 as its Encoding, which an XmlWriter writing into it puts in the XML declaration.
 */
using System.IO;
using System.Text;

namespace TorlaNor.Common.IO
{
    public sealed class Utf8StringWriter : StringWriter
    {
        public override Encoding Encoding => Encoding.UTF8;
    }
}
