/*
 * Defines the ordered schema upgrade steps from version 3006.0.178 up to 3010.0.173, split into
 * four nested series classes whose GetUpdates methods each return an array of IUpdateAction
 * entries. Each array opens with the only entry that names both a From and a To version. In
 * Series3008, Series3009 and Series3010 that From equals the last target of the series before, so
 * the four lists join into one chain: 3007.0.167 leads into 3008, 3008.0.118 into 3009, and
 * 3009.0.157 into 3010. Every later entry names only its target, one patch number above the entry
 * before. Each entry either bumps the version with nothing attached or attaches SQL script
 * resource names, SqlCommand methods, or both, through ByRunning. The private methods here take
 * the SqlCommand handed to them and pass it on to AddReportDefinition or
 * DuplicateDescriptionRenamer.Update.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Security.Cryptography;
using TelveTro.Common.SchemaUpdateTools;

namespace TelveTro.PracticeSchema.Online
{
    public partial class DatabaseUpdater
    {
        /// <summary>
        /// Holds the 3007 steps, starting from 3006.0.178, and three helpers that each insert one
        /// report definition at patches 103, 109 and 128; PopulateReportDefinitionUpdateList at
        /// 3007.0.153 comes after all three of them in the list.
        /// </summary>
        private static class Series3007
        {
            /// <summary>
            /// Builds a fresh array on every call, so no state is kept between calls; entry order
            /// is version order, 3007.0.100 through 3007.0.167 with no gaps in the patch numbers.
            /// </summary>
            internal static IEnumerable<IUpdateAction> GetUpdates()
            {
                // Entries 103, 109 and 128 pass method groups instead of script names, and 102
                // lists the sortable-id function script ahead of its own service pack. Entries
                // 100, 105, 106, 111, 113, 124, 131, 135, 138, 154, 155, 160, 163 and 167 have no
                // ByRunning. The last target, 3007.0.167, is repeated as the From of Series3008's
                // first entry, so changing it here means changing it there too.
                return new IUpdateAction[]
                {
                    UpdateSchema.From("3006.0.178").To("3007.0.100"),
                    UpdateSchema.To("3007.0.101").ByRunning("ServicePacks.V3007_0.101.sql"),
                    UpdateSchema.To("3007.0.102").ByRunning("TelveTro.PracticeSchema.Online.Scripts.Functions.dbo.sf_Generate_Sortable_Id.sql", "ServicePacks.V3007_0.102.sql"),
                    UpdateSchema.To("3007.0.103").ByRunning(UpdateTo103),
                    UpdateSchema.To("3007.0.104").ByRunning("ServicePacks.V3007_0.104.sql"),
                    UpdateSchema.To("3007.0.105"),
                    UpdateSchema.To("3007.0.106"),
                    UpdateSchema.To("3007.0.107").ByRunning("ServicePacks.V3007_0.107.sql"),
                    UpdateSchema.To("3007.0.108").ByRunning("ServicePacks.V3007_0.108.sql"),
                    UpdateSchema.To("3007.0.109").ByRunning(UpdateTo109),
                    UpdateSchema.To("3007.0.110").ByRunning("ServicePacks.V3007_0.110.sql"),
                    UpdateSchema.To("3007.0.111"),
                    UpdateSchema.To("3007.0.112").ByRunning("ServicePacks.V3007_0.112.sql"),
                    UpdateSchema.To("3007.0.113"),
                    UpdateSchema.To("3007.0.114").ByRunning("ServicePacks.V3007_0.114.sql"),
                    UpdateSchema.To("3007.0.115").ByRunning("ServicePacks.V3007_0.115.sql"),
                    UpdateSchema.To("3007.0.116").ByRunning("ServicePacks.V3007_0.116.sql"),
                    UpdateSchema.To("3007.0.117").ByRunning("ServicePacks.V3007_0.117.sql"),
                    UpdateSchema.To("3007.0.118").ByRunning("ServicePacks.V3007_0.118.sql"),
                    UpdateSchema.To("3007.0.119").ByRunning("ServicePacks.V3007_0.119.sql"),
                    UpdateSchema.To("3007.0.120").ByRunning("ServicePacks.V3007_0.120.sql"),
                    UpdateSchema.To("3007.0.121").ByRunning("ServicePacks.V3007_0.121.sql"),
                    UpdateSchema.To("3007.0.122").ByRunning("ServicePacks.V3007_0.122.sql"),
                    UpdateSchema.To("3007.0.123").ByRunning("ServicePacks.V3007_0.123.sql"),
                    UpdateSchema.To("3007.0.124"),
                    UpdateSchema.To("3007.0.125").ByRunning("ServicePacks.V3007_0.125.sql"),
                    UpdateSchema.To("3007.0.126").ByRunning("ServicePacks.V3007_0.126.sql"),
                    UpdateSchema.To("3007.0.127").ByRunning("ServicePacks.V3007_0.127.sql"),
                    UpdateSchema.To("3007.0.128").ByRunning(UpdateTo128),
                    UpdateSchema.To("3007.0.129").ByRunning("ServicePacks.V3007_0.129.sql"),
                    UpdateSchema.To("3007.0.130").ByRunning("ServicePacks.V3007_0.130.sql"),
                    UpdateSchema.To("3007.0.131"),
                    UpdateSchema.To("3007.0.132").ByRunning("ServicePacks.V3007_0.132.sql"),
                    UpdateSchema.To("3007.0.133").ByRunning("ServicePacks.V3007_0.133.sql"),
                    UpdateSchema.To("3007.0.134").ByRunning("ServicePacks.V3007_0.134.sql"),
                    UpdateSchema.To("3007.0.135"),
                    UpdateSchema.To("3007.0.136").ByRunning("ServicePacks.V3007_0.136.sql"),
                    UpdateSchema.To("3007.0.137").ByRunning("ServicePacks.V3007_0.137.sql"),
                    UpdateSchema.To("3007.0.138"),
                    UpdateSchema.To("3007.0.139").ByRunning("ServicePacks.V3007_0.139.sql"),
                    UpdateSchema.To("3007.0.140").ByRunning("ServicePacks.V3007_0.140.sql"),
                    UpdateSchema.To("3007.0.141").ByRunning("ServicePacks.V3007_0.141.sql"),
                    UpdateSchema.To("3007.0.142").ByRunning("ServicePacks.V3007_0.142.sql"),
                    UpdateSchema.To("3007.0.143").ByRunning("ServicePacks.V3007_0.143.sql"),
                    UpdateSchema.To("3007.0.144").ByRunning("ServicePacks.V3007_0.144.sql"),
                    UpdateSchema.To("3007.0.145").ByRunning("ServicePacks.V3007_0.145.sql"),
                    UpdateSchema.To("3007.0.146").ByRunning("ServicePacks.V3007_0.146.sql"),
                    UpdateSchema.To("3007.0.147").ByRunning("ServicePacks.V3007_0.147.sql"),
                    UpdateSchema.To("3007.0.148").ByRunning("ServicePacks.V3007_0.148.sql"),
                    UpdateSchema.To("3007.0.149").ByRunning("ServicePacks.V3007_0.149.sql"),
                    UpdateSchema.To("3007.0.150").ByRunning("ServicePacks.V3007_0.150.sql"),
                    UpdateSchema.To("3007.0.151").ByRunning("ServicePacks.V3007_0.151.sql"),
                    UpdateSchema.To("3007.0.152").ByRunning("ServicePacks.V3007_0.152.sql"),
                    UpdateSchema.To("3007.0.153").ByRunning(PopulateReportDefinitionUpdateList),
                    UpdateSchema.To("3007.0.154"),
                    UpdateSchema.To("3007.0.155"),
                    UpdateSchema.To("3007.0.156").ByRunning("ServicePacks.V3007_0.156.sql"),
                    UpdateSchema.To("3007.0.157").ByRunning("ServicePacks.V3007_0.157.sql"),
                    UpdateSchema.To("3007.0.158").ByRunning("ServicePacks.V3007_0.158.sql"),
                    UpdateSchema.To("3007.0.159").ByRunning("ServicePacks.V3007_0.159.sql"),
                    UpdateSchema.To("3007.0.160"),
                    UpdateSchema.To("3007.0.161").ByRunning("ServicePacks.V3007_0.161.sql"),
                    UpdateSchema.To("3007.0.162").ByRunning("ServicePacks.V3007_0.162.sql"),
                    UpdateSchema.To("3007.0.163"),
                    UpdateSchema.To("3007.0.164").ByRunning("ServicePacks.V3007_0.164.sql"),
                    UpdateSchema.To("3007.0.165").ByRunning("ServicePacks.V3007_0.165.sql"),
                    UpdateSchema.To("3007.0.166").ByRunning("ServicePacks.V3007_0.166.sql"),
                    UpdateSchema.To("3007.0.167")
                };
            }

            /// <summary>
            /// Adds the Collection Analysis report definition with type 1, category 3 and product
            /// PRCS, with Guid.Empty as the subreport GUID; its license GUID is the same literal
            /// later passed for Invoice Receipts Analysis in Series3009.UpdateTo123.
            /// </summary>
            private static void UpdateTo103(SqlCommand command)
            {
                // The command received from the update step goes straight to AddReportDefinition,
                // and named arguments tie each value to its parameter, so the argument order here
                // need not follow the method's signature.
                AddReportDefinition(
                    command,
                    type: 1,
                    category: 3,
                    description: "Collection Analysis",
                    layoutName: "CollectionAnalysis",
                    licenseGuid: new Guid("CE717878-243E-4A1E-90F9-1C9BF08AE067"),
                    subreportGuid: Guid.Empty,
                    productId: "PRCS"); 
            }

            /// <summary>
            /// Action for 3007.0.109 that adds one category 13 report for product PRSM; it is the
            /// only AddReportDefinition call in the file that passes a non-empty subreport GUID.
            /// </summary>
            private static void UpdateTo109(SqlCommand command)
            {

                // The description contains the angle-bracket token <Staff> and is passed as
                // written, with no substitution in this method.
                AddReportDefinition(
                    command,
                    type: 1,
                    category: 13, //Scheduling & CE business
                    description: "<Staff> Schedule Summary",
                    layoutName: "StaffScheduleSummary",
                    licenseGuid: new Guid("B6AB0492-6996-430C-9D49-ED6751E9768F"), //GetReportFilterData
                    subreportGuid: new Guid("E326B41E-850D-4E0C-AF67-5F69FCAF989F"), //GetReportData
                    productId: "PRSM");
            }

            /// <summary>
            /// Action for 3007.0.128 that adds the CPE Credit Listing definition under category 13
            /// for PRSM, following the same argument pattern as UpdateTo109 except for the empty
            /// subreport GUID.
            /// </summary>
            private static void UpdateTo128(SqlCommand command)
            {

                // This method opens, commits and disposes nothing itself; all work on the command
                // happens inside AddReportDefinition.
                AddReportDefinition(
                    command,
                    type: 1,
                    category: 13, //Scheduling & CE business
                    description: "CPE Credit Listing",
                    layoutName: "CPECreditList",
                    licenseGuid: new Guid("38778600-8BEC-4DD6-89E1-5F2DA2B669CF"), //GetReportFilterData
                    subreportGuid: Guid.Empty, //GetReportData
                    productId: "PRSM");
            }
        }

        /// <summary>
        /// Holds the 3008 steps, all declared inline with no helper methods; unlike the first steps
        /// of the other three series, its first step both changes the major version and runs a
        /// script of its own.
        /// </summary>
        private static class Series3008
        {
            /// <summary>
            /// Builds nineteen steps, 3008.0.100 to 3008.0.118, in a new array on each call.
            /// </summary>
            internal static IEnumerable<IUpdateAction> GetUpdates()
            {
                // Step 3008.0.102 runs ServicePacks.V3007_0.166.sql, the same resource listed for
                // 3007.0.166, so an edit to that script changes both steps. Twelve of the nineteen
                // entries carry no action. The last target, 3008.0.118, is the From of
                // Series3009's first entry.
                return new IUpdateAction[]
                {
                    UpdateSchema.From("3007.0.167").To("3008.0.100").ByRunning("ServicePacks.V3008_0.100.sql"),
                    UpdateSchema.To("3008.0.101"),
                    UpdateSchema.To("3008.0.102").ByRunning("ServicePacks.V3007_0.166.sql"),
                    UpdateSchema.To("3008.0.103"),
                    UpdateSchema.To("3008.0.104").ByRunning("ServicePacks.V3008_0.104.sql"),
                    UpdateSchema.To("3008.0.105"),
                    UpdateSchema.To("3008.0.106"),
                    UpdateSchema.To("3008.0.107").ByRunning("ServicePacks.V3008_0.107.sql"),
                    UpdateSchema.To("3008.0.108").ByRunning("ServicePacks.V3008_0.108.sql"),
                    UpdateSchema.To("3008.0.109").ByRunning("ServicePacks.V3008_0.109.sql"),
                    UpdateSchema.To("3008.0.110"),
                    UpdateSchema.To("3008.0.111"),
                    UpdateSchema.To("3008.0.112"),
                    UpdateSchema.To("3008.0.113"),
                    UpdateSchema.To("3008.0.114"),
                    UpdateSchema.To("3008.0.115"),
                    UpdateSchema.To("3008.0.116").ByRunning("ServicePacks.V3008_0.116.sql"),
                    UpdateSchema.To("3008.0.117"),
                    UpdateSchema.To("3008.0.118")
                };
            }
        }

        /// <summary>
        /// Holds the 3009 steps and the two helpers they call: one adding three report definitions,
        /// and one calling DuplicateDescriptionRenamer.Update for Filter.
        /// </summary>
        private static class Series3009
        {
            /// <summary>
            /// Returns fifty-eight steps, 3009.0.100 to 3009.0.157, in a new array on each call.
            /// </summary>
            internal static IEnumerable<IUpdateAction> GetUpdates()
            {
                // Three steps take code rather than only scripts: 123 calls UpdateTo123, 134 calls
                // FilterSchemaTools.UpdateFilterSchema001To002, and 147 mixes kinds, with its
                // script wrapped in UpdateAction.Resource beside two method groups. At 147 the
                // list puts UpdateTo147 first, the 147 script second and
                // PopulateReportDefinitionUpdateList last, after the report definitions added at
                // 123. The last target, 3009.0.157, is the From of Series3010's first entry.
                return new IUpdateAction[]
                {
                    UpdateSchema.From("3008.0.118").To("3009.0.100"),
                    UpdateSchema.To("3009.0.101").ByRunning("ServicePacks.V3009_0.101.sql"),
                    UpdateSchema.To("3009.0.102").ByRunning("ServicePacks.V3009_0.102.sql"),
                    UpdateSchema.To("3009.0.103").ByRunning("ServicePacks.V3009_0.103.sql"),
                    UpdateSchema.To("3009.0.104"),
                    UpdateSchema.To("3009.0.105"),
                    UpdateSchema.To("3009.0.106").ByRunning("ServicePacks.V3009_0.106.sql"),
                    UpdateSchema.To("3009.0.107"),
                    UpdateSchema.To("3009.0.108").ByRunning("ServicePacks.V3009_0.108.sql"),
                    UpdateSchema.To("3009.0.109"),
                    UpdateSchema.To("3009.0.110").ByRunning("ServicePacks.V3009_0.110.sql"),
                    UpdateSchema.To("3009.0.111").ByRunning("ServicePacks.V3009_0.111.sql"),
                    UpdateSchema.To("3009.0.112").ByRunning("ServicePacks.V3009_0.112.sql"),
                    UpdateSchema.To("3009.0.113"),
                    UpdateSchema.To("3009.0.114"),
                    UpdateSchema.To("3009.0.115").ByRunning("ServicePacks.V3009_0.115.sql"),
                    UpdateSchema.To("3009.0.116"),
                    UpdateSchema.To("3009.0.117").ByRunning("ServicePacks.V3009_0.117.sql"),
                    UpdateSchema.To("3009.0.118"),
                    UpdateSchema.To("3009.0.119").ByRunning("ServicePacks.V3009_0.119.sql"),
                    UpdateSchema.To("3009.0.120").ByRunning("ServicePacks.V3009_0.120.sql"),
                    UpdateSchema.To("3009.0.121"),
                    UpdateSchema.To("3009.0.122"),
                    UpdateSchema.To("3009.0.123").ByRunning(UpdateTo123),
                    UpdateSchema.To("3009.0.124"),
                    UpdateSchema.To("3009.0.125"),
                    UpdateSchema.To("3009.0.126"),
                    UpdateSchema.To("3009.0.127").ByRunning("ServicePacks.V3009_0.127.sql"),
                    UpdateSchema.To("3009.0.128").ByRunning("ServicePacks.V3009_0.128.sql"),
                    UpdateSchema.To("3009.0.129").ByRunning("ServicePacks.V3009_0.129.sql"),
                    UpdateSchema.To("3009.0.130").ByRunning("ServicePacks.V3009_0.130.sql"),
                    UpdateSchema.To("3009.0.131").ByRunning("ServicePacks.V3009_0.131.sql"),
                    UpdateSchema.To("3009.0.132"),
                    UpdateSchema.To("3009.0.133").ByRunning("ServicePacks.V3009_0.133.sql"),
                    UpdateSchema.To("3009.0.134").ByRunning(FilterSchemaTools.UpdateFilterSchema001To002),
                    UpdateSchema.To("3009.0.135"),
                    UpdateSchema.To("3009.0.136").ByRunning("ServicePacks.V3009_0.136.sql"),
                    UpdateSchema.To("3009.0.137").ByRunning("ServicePacks.V3009_0.137.sql"),
                    UpdateSchema.To("3009.0.138").ByRunning("ServicePacks.V3009_0.138.sql"),
                    UpdateSchema.To("3009.0.139").ByRunning("ServicePacks.V3009_0.139.sql"),
                    UpdateSchema.To("3009.0.140"),
                    UpdateSchema.To("3009.0.141").ByRunning("ServicePacks.V3009_0.141.sql"),
                    UpdateSchema.To("3009.0.142"),
                    UpdateSchema.To("3009.0.143").ByRunning("ServicePacks.V3009_0.143.sql"),
                    UpdateSchema.To("3009.0.144").ByRunning("ServicePacks.V3009_0.144.sql"),
                    UpdateSchema.To("3009.0.145").ByRunning("ServicePacks.V3009_0.145.sql"),
                    UpdateSchema.To("3009.0.146"),
                    UpdateSchema.To("3009.0.147").ByRunning(UpdateTo147, UpdateAction.Resource("ServicePacks.V3009_0.147.sql"), PopulateReportDefinitionUpdateList),
                    UpdateSchema.To("3009.0.148").ByRunning("ServicePacks.V3009_0.148.sql"),
                    UpdateSchema.To("3009.0.149"),
                    UpdateSchema.To("3009.0.150"),
                    UpdateSchema.To("3009.0.151"),
                    UpdateSchema.To("3009.0.152").ByRunning("ServicePacks.V3009_0.152.sql"),
                    UpdateSchema.To("3009.0.153"),
                    UpdateSchema.To("3009.0.154"),
                    UpdateSchema.To("3009.0.155").ByRunning("ServicePacks.V3009_0.155.sql"),
                    UpdateSchema.To("3009.0.156"),
                    UpdateSchema.To("3009.0.157")
                };
            }

            /// <summary>
            /// Adds three report definitions in one step, all with empty subreport GUIDs and all
            /// through the same command object: two under category 3 for PRCS and one under
            /// category 13 for PRSM.
            /// </summary>
            private static void UpdateTo123(SqlCommand command)
            {
                // Accounts Receivable Recap gets its own license GUID, different from the one
                // passed for Invoice Receipts Analysis just below.
                AddReportDefinition(
                    command,
                    type: 1,
                    category: 3, //Accounting & Finance business
                    description: "Accounts Receivable Recap",
                    layoutName: "AccountsReceivableRecap",
                    licenseGuid: new Guid("DB8065B1-A562-4E7D-9B9A-2E6C4C97BB25"), //GetReportFilterData
                    subreportGuid: Guid.Empty, //GetReportData
                    productId: "PRCS");

                // This license GUID is the same literal passed for Collection Analysis in
                // Series3007.UpdateTo103, so two report definitions carry it.
                AddReportDefinition(
                    command,
                    type: 1,
                    category: 3, //Accounting & Finance business
                    description: "Invoice Receipts Analysis",
                    layoutName: "InvoiceReceiptsAnalysis",
                    licenseGuid: new Guid("CE717878-243E-4A1E-90F9-1C9BF08AE067"), //GetReportFilterData
                    subreportGuid: Guid.Empty, //GetReportData
                    productId: "PRCS");

                // Third and last definition of this step; its description carries the <CPECourse>
                // angle-bracket token unchanged, as UpdateTo109 does with <Staff>.
                AddReportDefinition(
                    command,
                    type: 1,
                    category: 13, //Scheduling & CE business
                    description: "<CPECourse> Cost Analysis",
                    layoutName: "CPECourseCostAnalysis",
                    licenseGuid: new Guid("3EF617A7-2C6B-4DD9-9560-289F98870DE5"), //GetReportFilterData
                    subreportGuid: Guid.Empty, //GetReportData
                    productId: "PRSM");
            }

            /// <summary>
            /// First of the three actions listed for step 3009.0.147, ahead of the 147 script and
            /// PopulateReportDefinitionUpdateList; it only delegates to
            /// DuplicateDescriptionRenamer.Update with the command it receives.
            /// </summary>
            private static void UpdateTo147(SqlCommand command)
            {
                // Passes the literal strings Filter, filter_KEY and description, the number 30,
                // and two condition strings comparing filter_type_KEY with 21 and with 5. All of
                // these are plain text here, so a rename in the schema has to be matched in these
                // strings by hand.
                DuplicateDescriptionRenamer.Update(command, "Filter", "filter_KEY", "description", 30, "filter_type_KEY = 21", "filter_type_KEY = 5");
            }
        }

        private static partial class Series3010
        {
            /// <summary>
            /// Returns seventy-four steps, 3010.0.100 to 3010.0.173, starting from 3009.0.157,
            /// which is the last target of Series3009.
            /// </summary>
            internal static IEnumerable<IUpdateAction> GetUpdates()
            {
                // Two steps reuse 3009 scripts: 3010.0.105 runs V3009_0.152.sql and 3010.0.110
                // runs V3009_0.155.sql, the same resources listed at 3009.0.152 and 3009.0.155, so
                // an edit to either affects both places. Step 104 lists UpdateTo104 before its own
                // script, wrapped in UpdateAction.Resource as at 3009.0.147. Step 166 runs
                // PopulateReportDefinitionUpdateList with no script beside it, as 3007.0.153 does.
                return new IUpdateAction[]
                {
                    UpdateSchema.From("3009.0.157").To("3010.0.100"),
                    UpdateSchema.To("3010.0.101").ByRunning("ServicePacks.V3010_0.101.sql"),
                    UpdateSchema.To("3010.0.102"),
                    UpdateSchema.To("3010.0.103"),
                    UpdateSchema.To("3010.0.104").ByRunning(UpdateTo104, UpdateAction.Resource("ServicePacks.V3010_0.104.sql")),
                    UpdateSchema.To("3010.0.105").ByRunning("ServicePacks.V3009_0.152.sql"),
                    UpdateSchema.To("3010.0.106"),
                    UpdateSchema.To("3010.0.107"),
                    UpdateSchema.To("3010.0.108"),
                    UpdateSchema.To("3010.0.109"),
                    UpdateSchema.To("3010.0.110").ByRunning("ServicePacks.V3009_0.155.sql"),
                    UpdateSchema.To("3010.0.111"),
                    UpdateSchema.To("3010.0.112"),
                    UpdateSchema.To("3010.0.113").ByRunning("ServicePacks.V3010_0.113.sql"),
                    UpdateSchema.To("3010.0.114"),
                    UpdateSchema.To("3010.0.115").ByRunning("ServicePacks.V3010_0.115.sql"),
                    UpdateSchema.To("3010.0.116").ByRunning("ServicePacks.V3010_0.116.sql"),
                    UpdateSchema.To("3010.0.117").ByRunning("ServicePacks.V3010_0.117.sql"),
                    UpdateSchema.To("3010.0.118").ByRunning("ServicePacks.V3010_0.118.sql"),
                    UpdateSchema.To("3010.0.119").ByRunning("ServicePacks.V3010_0.119.sql"),
                    UpdateSchema.To("3010.0.120").ByRunning("ServicePacks.V3010_0.120.sql"),
                    UpdateSchema.To("3010.0.121").ByRunning("ServicePacks.V3010_0.121.sql"),
                    UpdateSchema.To("3010.0.122"),
                    UpdateSchema.To("3010.0.123"),
                    UpdateSchema.To("3010.0.124").ByRunning("ServicePacks.V3010_0.124.sql"),
                    UpdateSchema.To("3010.0.125").ByRunning("ServicePacks.V3010_0.125.sql"),
                    UpdateSchema.To("3010.0.126").ByRunning("ServicePacks.V3010_0.126.sql"),
                    UpdateSchema.To("3010.0.127").ByRunning("ServicePacks.V3010_0.127.sql"),
                    UpdateSchema.To("3010.0.128").ByRunning("ServicePacks.V3010_0.128.sql"),
                    UpdateSchema.To("3010.0.129").ByRunning("ServicePacks.V3010_0.129.sql"),
                    UpdateSchema.To("3010.0.130").ByRunning("ServicePacks.V3010_0.130.sql"),
                    UpdateSchema.To("3010.0.131").ByRunning("ServicePacks.V3010_0.131.sql"),
                    UpdateSchema.To("3010.0.132"),
                    UpdateSchema.To("3010.0.133").ByRunning("ServicePacks.V3010_0.133.sql"),
                    UpdateSchema.To("3010.0.134"),
                    UpdateSchema.To("3010.0.135"),
                    UpdateSchema.To("3010.0.136").ByRunning("ServicePacks.V3010_0.136.sql"),
                    UpdateSchema.To("3010.0.137").ByRunning("ServicePacks.V3010_0.137.sql"),
                    UpdateSchema.To("3010.0.138"),
                    UpdateSchema.To("3010.0.139").ByRunning("ServicePacks.V3010_0.139.sql"),
                    UpdateSchema.To("3010.0.140"),
                    UpdateSchema.To("3010.0.141").ByRunning("ServicePacks.V3010_0.141.sql"),
                    UpdateSchema.To("3010.0.142").ByRunning("ServicePacks.V3010_0.142.sql"),
                    UpdateSchema.To("3010.0.143"),
                    UpdateSchema.To("3010.0.144").ByRunning("ServicePacks.V3010_0.144.sql"),
                    UpdateSchema.To("3010.0.145").ByRunning("ServicePacks.V3010_0.145.sql"),
                    UpdateSchema.To("3010.0.146").ByRunning("ServicePacks.V3010_0.146.sql"),
                    UpdateSchema.To("3010.0.147").ByRunning("ServicePacks.V3010_0.147.sql"),
                    UpdateSchema.To("3010.0.148").ByRunning("ServicePacks.V3010_0.148.sql"),
                    UpdateSchema.To("3010.0.149"),
                    UpdateSchema.To("3010.0.150").ByRunning("ServicePacks.V3010_0.150.sql"),
                    UpdateSchema.To("3010.0.151"),
                    UpdateSchema.To("3010.0.152"),
                    UpdateSchema.To("3010.0.153").ByRunning("ServicePacks.V3010_0.153.sql"),
                    UpdateSchema.To("3010.0.154").ByRunning("ServicePacks.V3010_0.154.sql"),
                    UpdateSchema.To("3010.0.155").ByRunning("ServicePacks.V3010_0.155.sql"),
                    UpdateSchema.To("3010.0.156").ByRunning("ServicePacks.V3010_0.156.sql"),
                    UpdateSchema.To("3010.0.157").ByRunning("ServicePacks.V3010_0.157.sql"),
                    UpdateSchema.To("3010.0.158").ByRunning("ServicePacks.V3010_0.158.sql"),
                    UpdateSchema.To("3010.0.159").ByRunning("ServicePacks.V3010_0.159.sql"),
                    UpdateSchema.To("3010.0.160"),
                    UpdateSchema.To("3010.0.161").ByRunning("ServicePacks.V3010_0.161.sql"),
                    UpdateSchema.To("3010.0.162").ByRunning("ServicePacks.V3010_0.162.sql"),
                    UpdateSchema.To("3010.0.163"),
                    UpdateSchema.To("3010.0.164").ByRunning("ServicePacks.V3010_0.164.sql"),
                    UpdateSchema.To("3010.0.165"),
                    UpdateSchema.To("3010.0.166").ByRunning(PopulateReportDefinitionUpdateList),
                    UpdateSchema.To("3010.0.167").ByRunning("ServicePacks.V3010_0.167.sql"),
                    UpdateSchema.To("3010.0.168").ByRunning("ServicePacks.V3010_0.168.sql"),
                    UpdateSchema.To("3010.0.169"),
                    UpdateSchema.To("3010.0.170"),
                    UpdateSchema.To("3010.0.171").ByRunning("ServicePacks.V3010_0.171.sql"),
                    UpdateSchema.To("3010.0.172").ByRunning("ServicePacks.V3010_0.172.sql"),
                    UpdateSchema.To("3010.0.173")
                };
            }
        }
    }
}
