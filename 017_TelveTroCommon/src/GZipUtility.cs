/*
 * Compresses strings or streams into GZip byte arrays and expands GZip bytes back into a string,
 * an XmlDocument, a byte array or a file. Every loop works in 4096-element chunks through a
 * MemoryStream, so the whole result sits in memory except when it is written to a caller's file
 * stream. Strings are handled as UTF-8 in both directions.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Xml;
using JetBrains.Annotations;
namespace TelveTro.Common
{
	public static class GZipUtility
	{
		#region Constants (1) 

		/// <summary>
		/// Buffer length for every chunk loop. In Zip it counts chars, not bytes.
		/// </summary>
		private const int BytesInFourKilobytes = 4096;

		#endregion Constants 

		#region Methods (6) 

		[NotNull]
		public static byte[] Zip([NotNull]string inputString)
		{
            if (inputString == null)
                throw new ArgumentNullException("inputString");

			using (var memoryStream = new MemoryStream())
            {
                using (var stringReader = new StringReader(inputString))
                {
                    // leaveOpen is true, and the GZip stream is disposed before ToArray, so the
                    // GZip footer is already in memoryStream when it is copied.
                    using (var gZipStream = new GZipStream(memoryStream, CompressionMode.Compress, true))
                    {
                        var chars = new char[BytesInFourKilobytes];

                        int numRead;
                        while ((numRead = stringReader.Read(chars, 0, chars.Length)) != 0)
                        {
                            // A chunk of up to 4096 chars can encode to as many as 12288 bytes,
                            // because a UTF-16 char takes at most three UTF-8 bytes.
                            var bytes = System.Text.Encoding.UTF8.GetBytes(chars, 0, numRead);
                            gZipStream.Write(bytes, 0, bytes.Length);
                        }
                    }
                }

                return memoryStream.ToArray();
            }
		}

        [NotNull]
        public static byte[] ZipByte([NotNull]Stream inputStream)
        {
            if (inputStream == null)
                throw new ArgumentNullException("inputStream");

            using (var memoryStream = new MemoryStream())
                {
                    using (var gZipStream = new GZipStream(memoryStream, CompressionMode.Compress, true))
                    {
                        var bytes = new byte[BytesInFourKilobytes];

                        int numRead;
                        // Reads from the stream's current position to its end. The stream is
                        // neither rewound nor closed.
                        while ((numRead = inputStream.Read(bytes, 0, bytes.Length)) != 0)
                        {
                            gZipStream.Write(bytes, 0, numRead);
                        }
                    }

                    return memoryStream.ToArray();
                }
        }

		[NotNull]
		public static string Unzip([NotNull]byte[] inputBytes)
		{
		    if (inputBytes == null)
                throw new ArgumentNullException("inputBytes");

			using (var memoryStream = new MemoryStream(inputBytes))
			{
				using (var stringWriter = new StringWriter(CultureInfo.InvariantCulture))
				{
					using (var gZipStream = new GZipStream(memoryStream, CompressionMode.Decompress))
					{
						var bytes = new byte[BytesInFourKilobytes];
						// The decoder keeps state across reads, so a multi-byte character split
						// between two chunks is still decoded whole. The char buffer is sized for
						// a full chunk plus such a carried-over character.
						var decoder = System.Text.Encoding.UTF8.GetDecoder();
						var chars = new char[System.Text.Encoding.UTF8.GetMaxCharCount(BytesInFourKilobytes)];

						int numRead;
						while ((numRead = gZipStream.Read(bytes, 0, bytes.Length)) != 0)
						{
							var charCount = decoder.GetChars(bytes, 0, numRead, chars, 0);
							stringWriter.Write(chars, 0, charCount);
						}
						// The flushing call with an empty range emits whatever the decoder still
						// holds, such as a replacement character for a truncated final sequence.
						var finalCount = decoder.GetChars(bytes, 0, 0, chars, 0, true);
						stringWriter.Write(chars, 0, finalCount);

                        return stringWriter.ToString();
					}
				}
			}
		}

		public static void Unzip([NotNull]byte[] inputBytes, XmlDocument xmlDocument)
		{
            if (inputBytes == null)
                throw new ArgumentNullException("inputBytes");

			using (var memoryStream = new MemoryStream(inputBytes))
			{
				using (var gZipStream = new GZipStream(memoryStream, CompressionMode.Decompress))
				{
					// With no resolver, external DTDs and entities are not fetched. Load replaces
					// whatever the document already held.
					xmlDocument.XmlResolver = null;
					xmlDocument.Load(gZipStream);
				}
			}
		}

	    [NotNull]
		public static byte[] UnzipByte([NotNull]byte[] inputBytes)
		{
            if (inputBytes == null)
                throw new ArgumentNullException("inputBytes");

			using (var memoryStream = new MemoryStream(inputBytes))
			{
				using (var gZipStream = new GZipStream(memoryStream, CompressionMode.Decompress))
				{
				    var bytes = new byte[BytesInFourKilobytes];
				    using (var outputMemoryStream = new MemoryStream())
				    {
				        int numRead;
				        while ((numRead = gZipStream.Read(bytes, 0, bytes.Length)) != 0)
				        {
				            outputMemoryStream.Write(bytes, 0, numRead);
				        }
				        return outputMemoryStream.ToArray();
				    }
				}
			}
		}

		public static void UnzipByteToFile([NotNull]byte[] inputBytes, [NotNull] FileStream fileStream)
		{
			if (inputBytes == null)
				throw new ArgumentNullException("inputBytes");
			if (fileStream == null)
				throw new ArgumentNullException("fileStream");

			using (var memoryStream = new MemoryStream(inputBytes))
			{
				using (var gZipStream = new GZipStream(memoryStream, CompressionMode.Decompress))
				{
					var bytes = new byte[BytesInFourKilobytes];

				    int numRead;
					// Writes at the file stream's current position and flushes after every chunk.
					// The caller keeps ownership of the stream and closes it.
					while ((numRead = gZipStream.Read(bytes, 0, bytes.Length)) != 0)
                    {
                        fileStream.Write(bytes, 0, numRead);
                        fileStream.Flush();
                    }
				}
			}
        }	

		#endregion Methods 
	}
}
