namespace TelveTro.Common
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Xml;
    using System.Xml.Serialization;

    /// <summary>
    /// A collection of row errors kept unique by message and serialized to XML for storage.
    /// </summary>
    public class ExtendedRowErrors : CollectionBase
    {
        /// <summary>
        /// Get back an extended rowerror collections from a string based xml style serialization.
        /// </summary>
        /// <param name="extendedRowErrorsXml">The xml string</param>
        /// <returns>A database xml error cache</returns>
        public static ExtendedRowErrors Deserialize(string extendedRowErrorsXml)
        {
            // Null or empty input gives an empty collection, matching what Serialize returns for
            // an empty one.
            if (string.IsNullOrEmpty(extendedRowErrorsXml))
            {
                return new ExtendedRowErrors();
            }

            ExtendedRowErrors extendedRowErrors;
            // The text is encoded as UTF-16 so that the bytes match an encoding declaration of
            // utf-16, which is what XmlDocument.OuterXml produces during serialization.
            var bytes = Encoding.Unicode.GetBytes(extendedRowErrorsXml);
            using (Stream stream = new MemoryStream(bytes))
            {
                stream.Position = 0;
                var serializer = new XmlSerializer(typeof(ExtendedRowErrors));
                extendedRowErrors = serializer.Deserialize(stream) as ExtendedRowErrors;
                stream.Close();
            }

            return extendedRowErrors;
        }

        /// <summary>
        /// Get a string based xml style serialization from database xml error cache.
        /// </summary>
        /// <param name="extendedRowErrors">The xml error cache</param>
        /// <returns>A string containing an xml representation of the extendedRowError cache</returns>
        public static string Serialize( ExtendedRowErrors extendedRowErrors )
        {
            // An empty collection serializes to an empty string instead of an empty XML element,
            // so Deserialize round-trips it to an empty collection.
            if (extendedRowErrors.Count <= 0)
            {
                return string.Empty;
            }

            var serializer = new XmlSerializer( typeof(ExtendedRowErrors) );
            var memoryStream = new MemoryStream();
            serializer.Serialize( memoryStream, extendedRowErrors );

            memoryStream.Position = 0;
            var xmlDocument = new XmlDocument();

            // The XML is reloaded into a document so that the returned text is taken from OuterXml
            // rather than from the raw stream bytes.
            xmlDocument.Load( memoryStream );
            return xmlDocument.OuterXml;
        }

        public ExtendedRowError this[int index] => (ExtendedRowError) List[index];

        /// <summary>
        /// Carriage returns are stripped before comparing, since stored messages have them removed
        /// in Add.
        /// </summary>
        private ExtendedRowError Find( string message )
        {
            message = message.Replace("\r", string.Empty);
            return List.Cast<ExtendedRowError>().FirstOrDefault( exists => exists.Message.Equals( message ) );
        }

        public ExtendedRowError Find( Func<ExtendedRowError, bool> isMatch ) => List.Cast<ExtendedRowError>().FirstOrDefault( isMatch );

        public ExtendedRowError this[string message] => Find( message );

        /// <summary>
        /// Adds the extendedRowError to the collection, replacing any error with the same message that is already in the collection.
        /// </summary>
        /// <param name="value">The extended row error to be added to the collection</param>
        /// <returns>The index value of the extendedRowError added to the collection</returns>
        /// <exception cref="InvalidOperationException">The extended row error has no message.</exception>
        public int Add( ExtendedRowError value )
        {
            if ( string.IsNullOrWhiteSpace(value.Message) )
            {
                throw new InvalidOperationException( "Extended Row Error requires a message to be set." );
            }

            // Strips carriage returns so that CRLF and LF versions of the same message are treated
            // as duplicates.
            value.Message = value.Message.Replace("\r", string.Empty); // Fix issue in C# style strings from embedded '\r' charaters.
            var find = Find(value.Message);
            if (find != null)
                List.Remove(find);

            return List.Add(value);
        }

        public int IndexOf( ExtendedRowError value ) => List.IndexOf( value );

        public void Insert( int index, ExtendedRowError value ) => List.Insert( index, value );

        public void Remove( ExtendedRowError value ) => List.Remove( value );

        public bool Contains( ExtendedRowError value ) => List.Contains( value );
    }
}
