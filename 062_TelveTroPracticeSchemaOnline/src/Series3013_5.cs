/*
 * Defines the ordered chain of schema update steps from 3013.0.271 through 3013.5.173, returned by
 * GetUpdates as one array whose order is the upgrade order. Each entry names a target version and
 * may add a script resource name, a delegate, several actions, or an IsMergeOf label pairing it
 * with a 3013.0 step. Several entries carry only a target version. Branded steps capture brandId
 * and test it when their delegate runs. UpdateTo169 passes two address tables and their column
 * lists to WhiteSpaceConstraintTools.Trim.
 */
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using TelveTro.Common.SchemaUpdateTools;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.Common;
using System.Data.Common;

namespace TelveTro.PracticeSchema.Online
{
	public partial class DatabaseUpdater
	{
		/// <summary>
		/// The class is static and not partial, so every step of this series is defined in
		/// GetUpdates and UpdateTo169 below.
		/// </summary>
		static class Series3013_5
		{
			/// <summary>
			/// The first entry is the only one using From, linking 3013.0.271 to 3013.5.100; every
			/// later entry gives only To, and the versions climb one at a time to 3013.5.173. Some
			/// merge entries run the matching V3013_0 script, such as 3013.5.103 running
			/// V3013_0.262.sql for the 261-&gt;262 merge. brandId is captured by the lambdas, so
			/// the value passed to this call decides which branded scripts run later.
			/// </summary>
			internal static IEnumerable<IUpdateAction> GetUpdates(DatabaseUpdateReason reason, string brandId)
			{
				return new IUpdateAction[]
				{
					UpdateSchema.From("3013.0.271").To("3013.5.100"),

					UpdateSchema
					.To("3013.5.101")
					.ByRunning
					(
						command => UpdateStandardCharts(command, "2014.1.0.10")
					),

					UpdateSchema.To("3013.5.102"),

					UpdateSchema
					.To("3013.5.103")
					.IsMergeOf("3013.0.261->3013.0.262")
					.ByRunning
					(
						"ServicePacks.V3013_0.262.sql"
					),

					UpdateSchema
					.To("3013.5.104")
					.IsMergeOf("3013.0.262->3013.0.263"),

					UpdateSchema
					.To("3013.5.105")
					.ByRunning("ServicePacks.V3013_5.105.sql"),

					UpdateSchema
					.To("3013.5.106")
					.IsMergeOf("3013.0.263->3013.0.264")
					.ByRunning(PopulateReportDefinitionUpdateList),

					UpdateSchema
					.To("3013.5.107")
					.IsMergeOf("3013.0.264->3013.0.265")
					.ByRunning("ServicePacks.V3013_0.265.sql"),

					UpdateSchema
					.To("3013.5.108")
					.ByRunning("ServicePacks.V3013_5.108.sql"),

					UpdateSchema
					.To("3013.5.109")
					.IsMergeOf("3013.0.265->3013.0.266")
					.ByRunning("ServicePacks.V3013_0.266.sql"),

					UpdateSchema
					.To("3013.5.110")
					.ByRunning(UpdateAction.Resource("ServicePacks.V3013_5.110.sql")),

					UpdateSchema.To("3013.5.111"),

					UpdateSchema
					.To("3013.5.112")
					.ByRunning(UpdateAction.Resource("ServicePacks.V3013_5.112.sql")),

					UpdateSchema
					.To("3013.5.113")
					.ByRunning(
						command =>
						{
							// The == comparison is ordinal and case-sensitive, so a null brandId
							// or other casing skips the script. UpdateAction.Resource returns an
							// action that is invoked at once with the step's command; the same
							// guard recurs in the other branded steps.
							if (brandId == "DPM")
							{
								UpdateAction.Resource("ServicePacks.V3013_5.113.sql")(command);
							}
						}),

					UpdateSchema
					.To("3013.5.114")
					.ByRunning("ServicePacks.V3013_5.114.sql"),

					UpdateSchema
					.To("3013.5.115")
					.ByRunning("ServicePacks.V3013_5.115.sql"),

					UpdateSchema
					.To("3013.5.116")
					.ByRunning(
						SqlSchemaTools.DropColumnDependencies("Client", "name_1"),
						SqlSchemaTools.DropColumnDependencies("Client", "name_2"),
						SqlSchemaTools.DropColumnDependencies("Firm", "name_1"),
						SqlSchemaTools.DropColumnDependencies("Firm", "name_2"),
						UpdateAction.Resource("ServicePacks.V3013_5.116.sql")),

					UpdateSchema
					.To("3013.5.117")
					.ByRunning("ServicePacks.V3013_5.117.sql"),

					UpdateSchema
					.To("3013.5.118")
					.ByRunning("ServicePacks.V3013_5.118.sql"),

					UpdateSchema
					.To("3013.5.119")
					.ByRunning("ServicePacks.V3013_5.119.sql"),

					UpdateSchema
					.To("3013.5.120")
					.ByRunning(UpdateAction.Resource("ServicePacks.V3013_5.120.sql"), SqlSchemaTools.DropColumn("Firm", "engagement_KEY")),

					UpdateSchema
					.To("3013.5.121")
					.ByRunning("ServicePacks.V3013_5.121.sql"),

					UpdateSchema
					.To("3013.5.122")
					.ByRunning("ServicePacks.V3013_5.122.sql"),

					UpdateSchema
					.To("3013.5.123")
					.ByRunning(
						command =>
						{
							if (brandId == "DPM")
							{
								UpdateAction.Resource("ServicePacks.V3013_5.123.sql")(command);
							}
						}),

					UpdateSchema
					.To("3013.5.124")
					.ByRunning("ServicePacks.V3013_5.124.sql"),

					UpdateSchema
					.To("3013.5.125")
					.IsMergeOf("3013.0.266->3013.0.267"),

					UpdateSchema
					.To("3013.5.126")
					.ByRunning("ServicePacks.V3013_5.126.sql"),

					UpdateSchema.To("3013.5.127"),

					UpdateSchema
					.To("3013.5.128")
					.ByRunning(
						command =>
						{
							if (brandId == "DPM")
							{
								UpdateAction.Resource("ServicePacks.V3013_5.128.sql")(command);
							}
						}),

					UpdateSchema
					.To("3013.5.129")
					.ByRunning(
						command =>
						{
							if (brandId == "DPM")
							{
								UpdateAction.Resource("ServicePacks.V3013_5.129.sql")(command);
								// The script runs before the report definition is added, both on
								// the same command and both only for the matching brand.
								AddReportDefinitionVersion2(command, 5, 10, "<Client> - L7160 - 6.35 x 3.81 cm", "Garrirel_Label7160", Guid.Parse("E4F1BD5C-690E-43FE-9FF1-B072C49412AA"), Guid.Empty, "PRCS");
							}
						}),

					UpdateSchema.To("3013.5.130"),

					UpdateSchema
					.To("3013.5.131")
					.IsMergeOf("3013.0.267->3013.0.268")
					.ByRunning(PopulateReportDefinitionUpdateList),

					UpdateSchema
					.To("3013.5.132")
					.ByRunning("ServicePacks.V3013_5.132.sql"),

					UpdateSchema.To("3013.5.133"),

					UpdateSchema.To("3013.5.134"),

					UpdateSchema
					.To("3013.5.135")
					.ByRunning("ServicePacks.V3013_5.135.sql"),

					UpdateSchema.To("3013.5.136"),

					UpdateSchema
					.To("3013.5.137")
					.IsMergeOf("3013.0.268->3013.0.269")
					.ByRunning("ServicePacks.V3013_0.269.sql"),

					UpdateSchema.To("3013.5.138"),

					UpdateSchema
					.To("3013.5.139")
					.ByRunning("ServicePacks.V3013_5.139.sql"),

					UpdateSchema
					.To("3013.5.140")
					.ByRunning(
						command =>
						{
							if (brandId == "DPM")
							{
								UpdateAction.Resource("ServicePacks.V3013_5.140.sql")(command);
							}
						}),

					UpdateSchema
					.To("3013.5.141")
					.IsMergeOf("3013.0.270->3013.0.271")
					.ByRunning(PopulateReportDefinitionUpdateList),

					UpdateSchema
					.To("3013.5.142")
					.ByRunning(
						command =>
						{
							if (brandId == "DPM")
							{
								UpdateAction.Resource("ServicePacks.V3013_5.142.sql")(command);
							}
						}),

					UpdateSchema.To("3013.5.143"),

					UpdateSchema
					.To("3013.5.144")
					.ByRunning("ServicePacks.V3013_5.144.sql"),

					UpdateSchema
					.To("3013.5.145")
					.ByRunning("ServicePacks.V3013_5.145.sql"),

					UpdateSchema
					.To("3013.5.146")
					.ByRunning("ServicePacks.V3013_5.146.sql"),

					UpdateSchema
					.To("3013.5.147")
					.ByRunning("ServicePacks.V3013_5.147.sql"),

					UpdateSchema
					.To("3013.5.148")
					.ByRunning(
						command =>
						{
							if (brandId == "DPM")
							{
								// The order is reversed from 3013.5.129: the report definition is
								// added first and the script runs after it.
								AddReportDefinitionVersion2(command, 1, 3, "Receipt", "Garrirel_Receipt", Guid.Parse("278298B7-A9BC-4843-9B5B-03E9F4D67C82"), Guid.Parse("8A40E36C-2EBF-4BE7-9AC9-18F999C69567"), "PRCS");
								UpdateAction.Resource("ServicePacks.V3013_5.148.sql")(command);
							}
						}),

					UpdateSchema.To("3013.5.149"),

					UpdateSchema
					.To("3013.5.150")
					.ByRunning("ServicePacks.V3013_5.150.sql"),

					UpdateSchema
					.To("3013.5.151")
					.ByRunning(
						command =>
						{
							if (brandId == "DPM")
							{
								UpdateAction.Resource("ServicePacks.V3013_5.151.sql")(command);
							}
						}),

					UpdateSchema.To("3013.5.152"),

					UpdateSchema
					.To("3013.5.153")
					.ByRunning(
						command =>
						{
							if (brandId == "DPM")
							{
								// Two definitions are added with the same leading arguments 1 and
								// 4, differing in name, key string and GUID; this step runs no
								// script.
								AddReportDefinitionVersion2(command, 1, 4, "<SalesTax> Detail", "Garrirel_VATDetail", Guid.Parse("0E718D49-65CF-4740-AF6E-C31C6BB11C26"), Guid.Empty, "PRCS");
								AddReportDefinitionVersion2(command, 1, 4, "<SalesTax> Summary", "Garrirel_VATSummary", Guid.Parse("437E8479-835D-4BE9-B590-F544FA62BC55"), Guid.Empty, "PRCS");
							}
						}),

					UpdateSchema
					.To("3013.5.154")
					.ByRunning("ServicePacks.V3013_5.154.sql"),

					UpdateSchema.To("3013.5.155"),

					UpdateSchema
					.To("3013.5.156")
					.ByRunning(PopulateReportDefinitionUpdateList),

					UpdateSchema.To("3013.5.157"),

					UpdateSchema.To("3013.5.158"),

					UpdateSchema.To("3013.5.159"),

					UpdateSchema
					.To("3013.5.160")
					.ByRunning(
						command =>
						{
							if (brandId == "DPM")
							{
								UpdateAction.Resource("ServicePacks.V3013_5.160.sql")(command);
							}
						}),

					UpdateSchema
					.To("3013.5.161")
					.ByRunning(
						command =>
						{
							if (brandId == "DPM")
							{
								UpdateAction.Resource("ServicePacks.V3013_5.161.sql")(command);
							}
						}),

					UpdateSchema
					.To("3013.5.162")
					.ByRunning("ServicePacks.V3013_5.162.sql"),

					UpdateSchema
					.To("3013.5.163")
					.ByRunning(
						command =>
						{
							if (brandId == "DPM")
							{
								UpdateAction.Resource("ServicePacks.V3013_5.163.sql")(command);
							}
						}),

					UpdateSchema.To("3013.5.164"),

					UpdateSchema.To("3013.5.165"),

					UpdateSchema
					.To("3013.5.166")
					.ByRunning("ServicePacks.V3013_5.166.sql"),

					UpdateSchema
					.To("3013.5.167")
					.ByRunning("ServicePacks.V3013_5.167.sql"),

					UpdateSchema
					.To("3013.5.168")
					.ByRunning(
						command =>
						{
							if (brandId == "DPM")
							{
								UpdateAction.Resource("ServicePacks.V3013_5.168.sql")(command);
							}
						}),

					UpdateSchema
					.To("3013.5.169")
					.ByRunning(UpdateTo169),

					UpdateSchema
					.To("3013.5.170")
					.ByRunning(PopulateReportDefinitionUpdateList),

					UpdateSchema
					.To("3013.5.171")
					.ByRunning(
						command =>
						{
							// This is the only inverted check in the list: the script runs for
							// every brandId except "DPM", including null.
							if (brandId != "DPM")
							{
								UpdateAction.Resource("ServicePacks.V3013_5.171.sql")(command);
							}

						}),

					UpdateSchema
					.To("3013.5.172")
					.ByRunning("ServicePacks.V3013_5.172.sql"),

					UpdateSchema
					.To("3013.5.173")
					.ByRunning("ServicePacks.V3013_5.173.sql"),
				};
			}


			/// <summary>
			/// Trims eight columns of dbo.Address, then the same eight columns of
			/// dbo.Contact_Address, both on the step's command.
			/// </summary>
			private static void UpdateTo169(SqlCommand command)
			{
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Address", new[] { "address_1", "address_2", "address_3", "city", "country", "county", "postal_code", "state_abbreviation" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Contact_Address", new[] { "address_1", "address_2", "address_3", "city", "country", "county", "postal_code", "state_abbreviation" });
			}
		}
	}
}
