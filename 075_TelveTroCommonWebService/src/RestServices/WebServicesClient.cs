using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using JetBrains.Annotations;


namespace TelveTro.Common.WebService.RestServices
{
	/// <summary>
	/// A client of the web services.
	/// </summary>
	public class WebServicesClient
	{
		/// <summary>
		/// Column and table names the web services use in client XML; every lookup and every column
		/// added by FillSchema goes through these, so a rename here changes what XML is read and
		/// written.
		/// </summary>
		public static class Schema
		{
			public static string TableName
			{
				get { return "Client"; }
			}

			public static string Id
			{
				get { return "id"; }
			}

			public static string Guid
			{
				get { return "Guid"; }
			}

			public static string DesktopClientId
			{
				get { return "DesktopClientId"; }
			}

			public static string Name
			{
				get { return "Name"; }
			}

		    public static string DataSetName = "Clients";
		}

		/// <summary>
		/// Web services ID for the client.
		/// </summary>
		public int Id { get; set; }

		/// <summary>
		/// DesktopClientId for the client.
		/// </summary>
		public string DesktopClientId { get; set; }

		/// <summary>
		/// The name of the client.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// The unique identifier.
		/// </summary>
		public Guid Guid { get; set; }

		/// <summary>
		/// DataSet Schema as used by the web services.
		/// </summary>
		/// <param name="xml">XML data.</param>
		/// <returns>A data set in the appropriate schema for web service accounts.</returns>
		public static DataSet DataSetFromXml(string xml)
		{
			// The data set is built only from what the XML holds, so FillSchema runs afterwards to
			// add any table or column the document left out.
			var dataSet = new DataSet();
			var stringReader = new StringReader(xml);
			dataSet.ReadXml(stringReader);
			FillSchema(dataSet);
			return dataSet;
		}

		/// <summary>
		/// Makes a data set match the client schema whether or not the XML supplied the table: the
		/// Client table and its four columns always exist afterwards, and columns already present
		/// keep their type and data.
		/// </summary>
		private static void FillSchema(DataSet dataSet)
		{
			dataSet.DataSetName = Schema.DataSetName;
			var clientsTable = dataSet.Tables[Schema.TableName];
			if (clientsTable == null)
			{
				// ReadXml creates no Client table when the document has no client elements, so an
				// empty list still yields a usable table.
				dataSet.Tables.Add(Schema.TableName);
				clientsTable = dataSet.Tables[Schema.TableName];
			}
			AddColumnIfMissing(clientsTable, Schema.Id);
			AddColumnIfMissing(clientsTable, Schema.Guid);
			AddColumnIfMissing(clientsTable, Schema.DesktopClientId);
			AddColumnIfMissing(clientsTable, Schema.Name);
		}

		private static void AddColumnIfMissing(DataTable table, string columnName)
		{
			// Existing columns are left alone so that types inferred by ReadXml and their values
			// are not replaced.
			if (table.Columns.Contains(columnName)) return;
			// Every added column is a string, which is why callers cast cell values to string
			// before converting.
			table.Columns.Add(columnName, typeof (string));
		}



		/// <summary>
		/// Convert a data set of web service client information into a list of dealings clients.
		/// </summary>
		/// <param name="dataSet">The dataset in the appropriate format for dealings clients.</param>
		/// <returns>A list of web services clients.</returns>
		public static ICollection<WebServicesClient> ClientListFromDataSet([NotNull] DataSet dataSet)
		{
			var clientsTable = dataSet.Tables[Schema.TableName];
			if (clientsTable == null)
			{
			    // A missing table is reported as a null argument, naming the table that was
			    // expected.
			    throw new ArgumentNullException("dataSet.Tables[" + Schema.TableName + "]");
			}

			var clientList = new List<WebServicesClient>();
			foreach (DataRow row in clientsTable.Rows)
			{
				var client = new WebServicesClient();
			    // A missing id becomes "0", so the client's Id is 0 rather than an exception; a
			    // non-numeric id still throws from Convert.ToInt32.
			    client.Id = Convert.ToInt32((string)DataSetTools.Coalesce(row[Schema.Id], "0"));
				// A missing Guid becomes an empty string, which the Guid constructor does not
				// accept, so every row needs a Guid.
				client.Guid = new Guid((string)DataSetTools.Coalesce(row[Schema.Guid], string.Empty));
				client.DesktopClientId = (string)DataSetTools.Coalesce(row[Schema.DesktopClientId], string.Empty);
				client.Name = (string)DataSetTools.Coalesce(row[Schema.Name], string.Empty);
				clientList.Add(client);
			}
			return clientList;
		}

		/// <summary>
		/// Convert a list of clients into a dataset of web service clients.
		/// </summary>
		/// <param name="clients">A list of clients.</param>
		/// <returns>A data set in the appropriate schema for web service accounts.</returns>
		public static DataSet DataSetFromClientList([NotNull] IEnumerable<WebServicesClient> clients)
		{
			var dataSet = new DataSet();
			FillSchema(dataSet);
			var clientsTable = dataSet.Tables[Schema.TableName];
			foreach (WebServicesClient client in clients)
			{
				var row = clientsTable.NewRow();
				// Id is not written, so the XML sent to the service identifies clients by Guid,
				// DesktopClientId and Name only.
				row[Schema.Guid] = client.Guid.ToString();
				row[Schema.DesktopClientId] = client.DesktopClientId;
				row[Schema.Name] = client.Name;
				clientsTable.Rows.Add(row);
			}
			// Marks the built rows as unchanged so the data set holds no pending edits.
			clientsTable.AcceptChanges();
			return dataSet;
		}

		/// <summary>
		/// Get a list of items from a DealingsClient-specific XML document.
		/// </summary>
		/// <param name="xml">The XML document.</param>
		/// <returns>A non-null collection of items from the document.</returns>
		public static ICollection<WebServicesClient> ItemListFromXml([NotNull] string xml)
		{
			// Returns an empty collection when the XML holds no clients, because FillSchema always
			// creates the table.
			return ClientListFromDataSet(DataSetFromXml(xml));
		}
	}
}
