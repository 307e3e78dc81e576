/*
 * Extension methods that write an object as XML with DataContractSerializer and read it back,
 * working with streams, text readers and writers, strings and byte arrays. Each call builds a new
 * serializer for T, so the root contract comes from the static type T that the caller uses. The
 * Deserialize overloads are picked by the receiver's type, and T must be given explicitly.
 */
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

namespace CyvaVio.MobileCs.Common.Serialization
{
    /// <summary>
    /// Extends the capability of the IXmlSerializable interface (odata client proxy objects implement it).
    /// </summary>
    public static class SerializationTools
    {
        public static void Serialize<T>(this T obj, Stream outStream, XmlWriterSettings settings = null)
        {
            var serializer = new DataContractSerializer(typeof(T));
            // Disposing the XmlWriter flushes it. With null settings the caller's stream is left
            // open, but settings with CloseOutput set would close it.
            using (var xmlWriter = XmlWriter.Create(outStream, settings))
            {
                serializer.WriteObject(xmlWriter, obj);
            }
        }

        public static T Deserialize<T>(this Stream inStream, XmlReaderSettings settings = null)
        {
            var serializer = new DataContractSerializer(typeof(T));
            // The reader's defaults leave inStream open for the caller, and it reads from the
            // stream's current position.
            using (var xmlReader = XmlReader.Create(inStream, settings))
            {
                return (T)serializer.ReadObject(xmlReader);
            }
        }

        public static void Serialize<T>(this T obj, TextWriter writer, XmlWriterSettings settings = null)
        {
            var serializer = new DataContractSerializer(typeof(T));
            using (var xmlWriter = XmlWriter.Create(writer, settings))
            {
                serializer.WriteObject(xmlWriter, obj);
            }
        }

        public static T Deserialize<T>(this TextReader reader, XmlReaderSettings settings = null)
        {
            var serializer = new DataContractSerializer(typeof(T));
            using (var xmlReader = XmlReader.Create(reader, settings))
            {
                return (T)serializer.ReadObject(xmlReader); ;
            }
        }

        public static string SerializeToString<T>(this T obj, XmlWriterSettings settings = null)
        {
            // The settings are cloned so that forcing CloseOutput does not change the caller's
            // object.
            var settingsCopy = settings == null
                ? new XmlWriterSettings()
                : settings.Clone();
            // never close the stream and writer
            settingsCopy.CloseOutput = false;
            using (var stringWriter = new StringWriter())
            {
                using (var xmlWriter = XmlWriter.Create(stringWriter, settingsCopy))
                {
                    var serializer = new DataContractSerializer(typeof(T));
                    serializer.WriteObject(xmlWriter, obj);
                }
                // ToString runs after the inner XmlWriter has been disposed, so all the XML has
                // been flushed into the StringWriter.
                return stringWriter.ToString();
            }
        }

        public static T Deserialize<T>(this string inString, XmlReaderSettings settings = null)
        {
            var serializer = new DataContractSerializer(typeof(T));
            using (var stringReader = new StringReader(inString))
            {
                using (var xmlReader = XmlReader.Create(stringReader, settings))
                {
                    return (T)serializer.ReadObject(xmlReader);
                }
            }
        }

        public static byte[] SerializeToBytes<T>(this T obj, XmlWriterSettings settings = null)
        {
            var settingsCopy = settings == null
                ? new XmlWriterSettings()
                : settings.Clone();
            // never close the stream and writer
            settingsCopy.CloseOutput = false;
            using (var memoryStream = new MemoryStream())
            {
                // with using blocks disposing off all writers and streams
                Serialize(obj, memoryStream, settingsCopy);
                // ToArray copies only the bytes written, not the stream's whole internal buffer.
                return memoryStream.ToArray();
            }
        }

        public static T Deserialize<T>(this byte[] inArray, XmlReaderSettings settings = null)
        {
            var serializer = new DataContractSerializer(typeof(T));
            // The array is wrapped as a read-only stream rather than copied.
            using (var memoryStream = new MemoryStream(inArray, false))
            {
                using (var xmlReader = XmlReader.Create(memoryStream, settings))
                {
                    return (T)serializer.ReadObject(xmlReader);
                }
            }
        }
    }
}
