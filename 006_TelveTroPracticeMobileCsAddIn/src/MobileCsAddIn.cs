/*
 * Implements the host's data-source add-in for Practice CS: each entry point turns the
 * configuration XML into a PrcsDatasourceConfiguration, opens a DataSession and queries the data
 * service. GetFilteredQueryOutput flattens a hierarchical query descriptor into a list of table
 * queries, with the parent first and subqueries depth-first after it. Each subquery is joined to
 * its parent's earlier result on the parent key columns. All the queries run in one QueryTables
 * call, then each table's post-processor runs and columns the caller did not ask for are removed.
 * GetAllData writes a full data set to a writer as an XML fragment, and GetClientAddresses returns
 * one address table.
 */
using System;
using System.AddIn;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Data;
using CyvaVio.MobileCs.Common;
using System.Xml;
using DataService = TelveTro.Common.DataService;
using CyvaVio.MobileCs.AddInViews;
using CyvaVio.MobileCs.Common.DataServiceContracts;
using TelveTro.PracticeMobileCs.Support;
using TelveTro.PracticeSchema;
using TelveTro.Common;
using Expression=TelveTro.Common.DataService.Expression;

namespace TelveTro.PracticeMobileCs.AddIn
{
	[System.AddIn.AddIn("Practice CS")]
	public class MobileCsAddIn: DataSource
	{
		/// <summary>
		/// The configuration is ignored; only this assembly's own version is reported.
		/// </summary>
		public override Version[] SupportedAddInVersions(string datasetConfigurationXml)
		{
			return new[]{Assembly.GetExecutingAssembly().GetName().Version};
		}
		/// <summary>
		/// Returns false when the data source returns no data set; otherwise writes it through
		/// SerializeDataSet.
		/// </summary>
		public override bool GetAllData(string[] tableNames, string configuration, TextWriter outputStream)
		{
			PrcsDatasourceConfiguration datasourceConfiguration = PrcsDatasourceConfiguration.DeserializeXml(configuration);
			var dataSet = MobileCsDataSource.GetAllData(tableNames, datasourceConfiguration, "CSP");
			if (dataSet == null)
			{
				return false;
			}
			SerializeDataSet(dataSet, outputStream);
			return true;
		}

		/// <summary>
		/// Returns the data set itself, with a caller-chosen catalog prefix instead of "CSP", and
		/// writes nothing.
		/// </summary>
		public DataSet GetAllData(string[] tableNames, string configuration, string catalogPrefix)
		{
			PrcsDatasourceConfiguration datasourceConfiguration = PrcsDatasourceConfiguration.DeserializeXml(configuration);
			return MobileCsDataSource.GetAllData(tableNames, datasourceConfiguration, catalogPrefix);
		}

		/// <summary>
		/// Removes each column not named in the descriptor's Columns, plus ParentKeyColumns for
		/// subqueries, then recurses into every subquery. Columns fetched only for post-processors
		/// or ordering are removed here. ToArray copies the names first, because removing from
		/// Columns while enumerating it would throw.
		/// </summary>
		private void DropUnwantedColumns(DataSet resultSet, HierarchicalQueryDescriptor queryDescriptor)
		{
			var table = resultSet.Tables[queryDescriptor.Name];
			var subQueryDescriptor = queryDescriptor as HierarchicalSubQueryDescriptor;
			foreach (var unneededColumnName in table.Columns.Cast<DataColumn>().Select(c => c.ColumnName).Except(queryDescriptor.Columns.Concat(subQueryDescriptor == null ? Enumerable.Empty<string>() : subQueryDescriptor.ParentKeyColumns)).ToArray())
			{
				table.Columns.Remove(unneededColumnName);
			}
			foreach (var subQuery in queryDescriptor.SubQueries)
			{
				DropUnwantedColumns(resultSet, subQuery);
			}
		}

		public override DataSet GetFilteredQueryOutput(string logConnectionString, string networkInstallationPath, string firmDataPath, string configuration, HierarchicalQueryDescriptor queryDescriptor, IDictionary<string, object> equalityRestrictions)
		{
			Log.LogLevel = Log.LogLevelEnum.Error;
			Log.ConnectionString = logConnectionString;
			// The connection string and configuration are logged as "(hidden)".
			Log.Debug(MethodBase.GetCurrentMethod(), StringFormatter.Format("GetFilteredQueryOutput(logConnectionString:{0}, networkInstallationPath:{1}, firmDataPath:{2}, configuration:{3}, queryDescriptor:{4}, equalityRestrictions:{5}", "(hidden)", networkInstallationPath, firmDataPath, "(hidden)", queryDescriptor.ToString(), RestrictionsToString(equalityRestrictions)));

			// A preset UnitTestDataSession replaces a new session, and the using block disposes it
			// too when the call ends.
			using (var session = UnitTestDataSession ?? StartSession(networkInstallationPath, firmDataPath, configuration))
			{
				var tableQueries = GetTableQueries(queryDescriptor, session, equalityRestrictions, session.DatasourceConfiguration.Language);

				// In the list, each parent comes before its subqueries, whose PriorResult joins
				// refer to the parent's table by name.
				var resultSet = session.GetDataService(session.DatasourceConfiguration.Language).QueryTables(tableQueries);

				foreach (var tableQuery in tableQueries)
				{
					// Post-processors run before DropUnwantedColumns, so the columns they require
					// are still present.
					tableQuery.PostProcessor.PostProcessingMethod(resultSet.Tables[tableQuery.TableName]);
				}
				
				DropUnwantedColumns(resultSet, queryDescriptor);

				return resultSet;
			}
		}

		public DataSession UnitTestDataSession { get; set; }

		public override DataTable GetClientAddresses(string logConnectionString, string networkInstallationPath, string firmDataPath, string configuration, DateTime dateLastChecked)
		{
			Log.LogLevel = Log.LogLevelEnum.Error;
			Log.ConnectionString = logConnectionString;

			Log.Debug(MethodBase.GetCurrentMethod(), StringFormatter.Format("Method Entry {0} ({1})", networkInstallationPath, firmDataPath));

			// Only this entry point HTML-decodes the configuration before parsing it.
			string decodedConfiguration = System.Web.HttpUtility.HtmlDecode(configuration);

			using (var session = UnitTestDataSession ?? StartSession(networkInstallationPath, firmDataPath, decodedConfiguration))
			{
				return session.GetDataService(session.DatasourceConfiguration.Language).QueryTable("Addresses", MobileCsDataSource.ActiveClientsAddresses(dateLastChecked));
			}
		}

		private static string RestrictionsToString(IEnumerable<KeyValuePair<string, object>> equalityRestrictions)
		{
			// For {Id=5, Type=A} this gives "Id=5, Type=A"; a null dictionary gives "null".
			return equalityRestrictions != null ? string.Join(", ", equalityRestrictions.Select(x=>x.Key + "=" + x.Value).ToArray()) : "null";
		}

		/// <summary>
		/// Equality restrictions apply only to the top-level query; subqueries are narrowed through
		/// their joins.
		/// </summary>
		private static IEnumerable<MobileCsTableQuery> GetTableQueries(HierarchicalQueryDescriptor queryDescriptor, DataSession session, IDictionary<string, object> equalityRestrictions, System.Globalization.CultureInfo language)
		{
			var output = new List<MobileCsTableQuery>();
			var dataService = session.GetDataService(language);
			var parentQuery = MobileCsDataSource.GetQuery(queryDescriptor.Name, dataService);
			var queryExpression = parentQuery.QueryExpression;
			if (equalityRestrictions != null && equalityRestrictions.Count > 0)
			{
				// Each pair becomes field == value, and the pairs are joined with And, so
				// {ClientId=5, Status=1} restricts to both at once.
				DataService.Expression and = null;
				foreach (var pair in equalityRestrictions)
				{
					and = DataService.Expression.And(and, new DataService.FieldReference(pair.Key) == new DataService.Expression(pair.Value));
				}
				queryExpression = queryExpression.Restrict(and);
			}
			// Keeps the requested columns, the post-processor's required columns and the ordering
			// columns.
			queryExpression = DropAllButRequiredColumns(queryExpression, queryDescriptor.Columns.Concat(parentQuery.PostProcessor.RequiredColumns), parentQuery.Order);
			parentQuery = new MobileCsTableQuery(parentQuery.TableName, queryExpression, parentQuery.Order, parentQuery.PostProcessor);
			output.Add(parentQuery);
			foreach (var subQueryDescription in queryDescriptor.SubQueries)
			{
				AddSubQuery(queryDescriptor, subQueryDescription, dataService, output);
			}

			return output;
		}

		/// <summary>
		/// Joins the subquery to its parent's prior result on ParentKeyColumns and adds those keys
		/// to the kept columns so the join survives trimming. It then recurses with this subquery
		/// as the parent, so the list grows depth-first.
		/// </summary>
		private static void AddSubQuery(HierarchicalQueryDescriptor parentQuery, HierarchicalSubQueryDescriptor query, IDataService dataService, List<MobileCsTableQuery> list)
		{
			var theSubQuery = MobileCsDataSource.GetQuery(query.Name, dataService);
			var queryExpression = theSubQuery.QueryExpression;
			// Null Columns is treated as empty, leaving only keys and required columns.
			var columns = query.Columns ?? Enumerable.Empty<string>();
			if (query.ParentKeyColumns.Any())
			{
				var joinColumns = query.ParentKeyColumns.Select(pc => new DataService.FieldReference(pc)).ToArray();
				queryExpression = theSubQuery.QueryExpression.Join(Expression.PriorResult(parentQuery.Name, joinColumns), joinColumns);
				columns = columns.Union(query.ParentKeyColumns);
			}
			queryExpression = DropAllButRequiredColumns(queryExpression, columns.Concat(theSubQuery.PostProcessor.RequiredColumns), theSubQuery.Order);
			theSubQuery = new MobileCsTableQuery(theSubQuery.TableName, queryExpression, theSubQuery.Order, theSubQuery.PostProcessor);
			list.Add(theSubQuery);
			foreach (var subQueryDescription in query.SubQueries)
			{
				AddSubQuery(query, subQueryDescription, dataService, list);
			}
		}

		/// <summary>
		/// A null column list leaves the expression as it is. Every ordering expression must be a
		/// FieldReference, or Cast throws.
		/// </summary>
		private static Expression DropAllButRequiredColumns(Expression queryExpr, IEnumerable<string> columns, ICollection<DataService.OrderingListElement> order)
		{
			if (columns != null)
			{
				queryExpr = queryExpr.DropAllBut(columns.Select(x=> new DataService.FieldReference(x)).Concat(order.Select(x=>x.Expression).Cast<DataService.FieldReference>()).ToArray());
			}
			return queryExpr;
		}

		private static DataSession StartSession(string networkInstallationPath, string firmDataPath, string configuration)
		{
			PrcsDatasourceConfiguration datasourceConfiguration = PrcsDatasourceConfiguration.DeserializeXml(configuration);
			return new DataSession(networkInstallationPath, firmDataPath, datasourceConfiguration, "CSP", "PRCS MobileCS Data Service");
		}

		/// <summary>
		/// Writes the data set's content inside a "Data" element as an XML fragment with no
		/// declaration. CloseOutput is false, so the caller's writer stays open.
		/// </summary>
		public static void SerializeDataSet(DataSet dataSet, TextWriter outputStream)
		{
			DataContractSerializer serializer = new DataContractSerializer(typeof(DataSet));
			var writerSettings = new XmlWriterSettings { CloseOutput = false, OmitXmlDeclaration = true, ConformanceLevel = ConformanceLevel.Fragment };

			// Any column with an Unspecified DateTime that also has UnspecifiedLocal mode set will cause WCF serialization exceptions, so forcibly clear that mode.
			foreach (DataTable dataTable in dataSet.Tables)
			{
				foreach (DataColumn column in dataTable.Columns)
				{
					if (column.DataType == typeof(DateTime) && column.DateTimeMode == DataSetDateTime.UnspecifiedLocal)
						column.DateTimeMode = DataSetDateTime.Unspecified;
				}
			}

			// Disposing the XmlWriter flushes the output.
			using (XmlWriter writer = XmlWriter.Create(outputStream, writerSettings))
			{
				writer.WriteStartElement("Data");

				serializer.WriteObjectContent(writer, dataSet);

				writer.WriteEndElement();
			}
		}
	}
}
