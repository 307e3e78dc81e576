using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;

namespace CyvaVio.Authenticator.Desktop.Utilities
{
	/// <summary>
	/// JSON serializer:
	/// </summary>
	/// <since>13.0.0</since>
	internal static class JsonSerializationHelper
	{
		/// <summary>
		/// Using MemoryStream converting the input object to JSON string
		/// </summary>
		/// <param name="obj">An object need to be converted</param>
		/// <returns>JSON string output</returns>
		internal static string JSONSerialize<T>(T obj)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(T));
				serializer.WriteObject(ms, obj);
				// Rewinding lets the reader start at the JSON just written rather than at the end
				// of the stream.
				ms.Position = 0;

				// DataContractJsonSerializer writes UTF-8 by default, which StreamReader reads
				// without an explicit encoding.
				using (StreamReader sr = new StreamReader(ms))
				{
					return sr.ReadToEnd();
				}
			}
		}

		/// <summary>
		/// Using MemoryStream converting the input string to a type object
		/// </summary>
		/// <param name="jsonString">a JSON string need to be converted</param>
		/// <returns>output object unpacked from JSON string</returns>
		internal static T JSONDeserialize<T>(string jsonString)
		{
			// Encoded as UTF-8 to match what DataContractJsonSerializer expects to read.
			var byteArray = Encoding.UTF8.GetBytes(jsonString);
			using (MemoryStream ms = new MemoryStream(byteArray))
			{
				var serializer = new DataContractJsonSerializer(typeof(T));
				return (T)serializer.ReadObject(ms);
			}
		}
	}
}
