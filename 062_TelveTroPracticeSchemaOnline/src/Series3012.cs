/*
 * Declares how a practice database schema moves through the 3012 release versions, as ordered
 * lists of update actions split into three series that chain end to end. Each series returns an
 * array. Its first entry names the version it starts from, and every later entry names the next
 * version, optionally with work to run: an embedded SQL resource named by string, several actions
 * in sequence, or a method taking a SqlCommand. The 3012.0 series ends at 3012.0.176, where the
 * 3012.5 series starts, and that series ends at 3012.5.127, where the 3012.10 series starts. Some
 * steps depend on the DatabaseUpdateReason passed in, so a new firm can get a different set of
 * actions from the same series.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using TelveTro.Common;
using TelveTro.Common.SchemaUpdateTools;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.PracticeSchema.Online
{
    public partial class DatabaseUpdater
    {
        #region Update Lists

        /// <summary>
        /// Lists the steps from 3011.0.291 up to 3012.0.176. Besides script resources it uses
        /// column drops and two local methods that call the report and chart helpers of
        /// DatabaseUpdater.
        /// </summary>
        private static class Series3012 {
            /// <summary>
            /// The reason argument matters only at step 3012.0.167, whose script is included only
            /// when the reason is NewFirm.
            /// </summary>
            internal static IEnumerable<IUpdateAction> GetUpdates(DatabaseUpdateReason reason) {
                // Entries with To but no ByRunning only advance the version number. Several steps
                // run scripts whose resource names carry the V3011 prefix, and steps 140, 141 and
                // 146 declare IsMergeOf with a 3011 version range; 140 also runs a script, while
                // 141 and 146 only record the merge. Steps 114, 121, 129, 130 and 144 list
                // SqlSchemaTools.DropColumn calls together with a script: in 114 the script is
                // listed before the drops, in the others after them. Steps 118 and 168 both run
                // PopulateReportDefinitionUpdateList. At 167 any reason other than NewFirm passes
                // null to ByRunning in place of the script.
                return new IUpdateAction[] {              
                    UpdateSchema.From("3011.0.291").To("3012.0.100"),
                    UpdateSchema.To("3012.0.101").ByRunning("ServicePacks.V3012_0.101.sql"), 
                    UpdateSchema.To("3012.0.102").ByRunning("ServicePacks.V3011_0.276.sql"),   // Merged 
                    UpdateSchema.To("3012.0.103").ByRunning("ServicePacks.V3012_0.103.sql"), 
                    UpdateSchema.To("3012.0.104"),
                    UpdateSchema.To("3012.0.105").ByRunning("ServicePacks.V3012_0.105.sql"),
                    UpdateSchema.To("3012.0.106").ByRunning("ServicePacks.V3012_0.106.sql"),
                    UpdateSchema.To("3012.0.107").ByRunning("ServicePacks.V3012_0.107.sql"),
                    UpdateSchema.To("3012.0.108").ByRunning("ServicePacks.V3012_0.108.sql"),
                    UpdateSchema.To("3012.0.109").ByRunning("ServicePacks.V3011_0.277.sql"),   // Merged
                    UpdateSchema.To("3012.0.110").ByRunning("ServicePacks.V3011_0.278.sql"),   // Merged
                    UpdateSchema.To("3012.0.111").ByRunning("ServicePacks.V3011_0.279.sql"),   // Merged
                    UpdateSchema.To("3012.0.112").ByRunning("ServicePacks.V3011_0.280.sql"),   // Merged
                    UpdateSchema.To("3012.0.113").ByRunning("ServicePacks.V3011_0.281.sql"),   // Merged
                    UpdateSchema.To("3012.0.114").ByRunning(
                        UpdateAction.Resource("ServicePacks.V3012_0.114.sql"),
                        SqlSchemaTools.DropColumn("Custom_Field","owner_table_name"),
                        SqlSchemaTools.DropColumn("History_Of_Custom_Field","owner_table_name")
                    ),
                    UpdateSchema.To("3012.0.115").ByRunning("ServicePacks.V3012_0.115.sql"),
                    UpdateSchema.To("3012.0.116").ByRunning("ServicePacks.V3011_0.282.sql"),   // Merged
                    UpdateSchema.To("3012.0.117").ByRunning("ServicePacks.V3012_0.117.sql"),
                    UpdateSchema.To("3012.0.118").ByRunning(
                        PopulateReportDefinitionUpdateList
                    ),
                    UpdateSchema.To("3012.0.119"),
                    UpdateSchema.To("3012.0.120"),
                    UpdateSchema.To("3012.0.121").ByRunning(
                        SqlSchemaTools.DropColumn("Last_Table_Modification", "last_table_modification_KEY"), 
                        UpdateAction.Resource("ServicePacks.V3012_0.121.sql")
                    ),
                    UpdateSchema.To("3012.0.122"),
                    UpdateSchema.To("3012.0.123").ByRunning("ServicePacks.V3012_0.123.sql"),
                    UpdateSchema.To("3012.0.124").ByRunning("ServicePacks.V3012_0.124.sql"),
                    UpdateSchema.To("3012.0.125"),
                    UpdateSchema.To("3012.0.126").ByRunning("ServicePacks.V3012_0.126.sql"),
                    UpdateSchema.To("3012.0.127").ByRunning("ServicePacks.V3012_0.127.sql"),
                    UpdateSchema.To("3012.0.128").ByRunning("ServicePacks.V3012_0.128.sql"),
                    UpdateSchema.To("3012.0.129").ByRunning(
                        SqlSchemaTools.DropColumn("Schedule_Item_Series", "last__schedule_item_KEY"),
                        UpdateAction.Resource("ServicePacks.V3012_0.129.sql")
                    ),
                    UpdateSchema.To("3012.0.130").ByRunning(
                        SqlSchemaTools.DropColumn("Project", "extension_event_enabled"),
                        SqlSchemaTools.DropColumn("Project_Template", "extension_event_enabled"),
                        UpdateAction.Resource("ServicePacks.V3012_0.130.sql")
                    ),                        
                    UpdateSchema.To("3012.0.131").ByRunning("ServicePacks.V3012_0.131.sql"),
                    UpdateSchema.To("3012.0.132").ByRunning(
                        UpdateAction.Resource("ServicePacks.V3012_0.132.sql")
                    ),
                    UpdateSchema.To("3012.0.133"),
                    UpdateSchema.To("3012.0.134").ByRunning("ServicePacks.V3012_0.134.sql"),
                    UpdateSchema.To("3012.0.135").ByRunning(UpdateTo135),
                    UpdateSchema.To("3012.0.136").ByRunning(UpdateTo136),
                    UpdateSchema.To("3012.0.137").ByRunning("ServicePacks.V3012_0.137.sql"),
                    UpdateSchema.To("3012.0.138").ByRunning("ServicePacks.V3012_0.138.sql"),
                    UpdateSchema.To("3012.0.139").ByRunning("ServicePacks.V3012_0.139.sql"),
                    UpdateSchema.To("3012.0.140").IsMergeOf("3011.0.287->3011.0.288").ByRunning("ServicePacks.V3011_0.288.sql"),
                    UpdateSchema.To("3012.0.141").IsMergeOf("3011.0.288->3011.0.289"),
                    UpdateSchema.To("3012.0.142"),
                    UpdateSchema.To("3012.0.143"),
                    UpdateSchema.To("3012.0.144").ByRunning(
                        SqlSchemaTools.DropColumn("Schedule_Item", "is_open"),
                        UpdateAction.Resource("ServicePacks.V3012_0.144.sql")
                    ),
                    UpdateSchema.To("3012.0.145"),
                    UpdateSchema.To("3012.0.146").IsMergeOf("3011.0.290->3011.0.291"),
                    UpdateSchema.To("3012.0.147"),
                    UpdateSchema.To("3012.0.148").ByRunning("ServicePacks.V3012_0.148.sql"),
                    UpdateSchema.To("3012.0.149"),
                    UpdateSchema.To("3012.0.150"),
                    UpdateSchema.To("3012.0.151"),
                    UpdateSchema.To("3012.0.152").ByRunning("ServicePacks.V3012_0.152.sql"),
                    UpdateSchema.To("3012.0.153").ByRunning("ServicePacks.V3012_0.153.sql"),
                    UpdateSchema.To("3012.0.154").ByRunning("ServicePacks.V3012_0.154.sql"),
                    UpdateSchema.To("3012.0.155"),
                    UpdateSchema.To("3012.0.156").ByRunning("ServicePacks.V3012_0.156.sql"),
                    UpdateSchema.To("3012.0.157").ByRunning("ServicePacks.V3012_0.157.sql"),
                    UpdateSchema.To("3012.0.158").ByRunning("ServicePacks.V3012_0.158.sql"),
                    UpdateSchema.To("3012.0.159").ByRunning("ServicePacks.V3012_0.159.sql"),
                    UpdateSchema.To("3012.0.160"),
                    UpdateSchema.To("3012.0.161"),
                    UpdateSchema.To("3012.0.162"),
                    UpdateSchema.To("3012.0.163").ByRunning("ServicePacks.V3012_0.163.sql"),
                    UpdateSchema.To("3012.0.164").ByRunning("ServicePacks.V3012_0.164.sql"),
                    UpdateSchema.To("3012.0.165").ByRunning("ServicePacks.V3012_0.165.sql"),
                    UpdateSchema.To("3012.0.166"),
                    UpdateSchema.To("3012.0.167").ByRunning(
                        (reason == DatabaseUpdateReason.NewFirm) ? UpdateAction.Resource("ServicePacks.V3012_0.167.sql") : null
                    ),
                    UpdateSchema.To("3012.0.168").ByRunning(
                        PopulateReportDefinitionUpdateList
                    ),
                    UpdateSchema.To("3012.0.169"),
                    UpdateSchema.To("3012.0.170"),
                    UpdateSchema.To("3012.0.171").ByRunning("ServicePacks.V3012_0.171.sql"),
                    UpdateSchema.To("3012.0.172"),
                    UpdateSchema.To("3012.0.173"),
                    UpdateSchema.To("3012.0.174"),
                    UpdateSchema.To("3012.0.175"),
                    UpdateSchema.To("3012.0.176")
                };
            }

            /// <summary>
            /// Step 3012.0.135 runs this with the SqlCommand it is handed. It passes that command
            /// and the string "2012.1.0.1" to UpdateStandardCharts and does nothing else.
            /// </summary>
            private static void UpdateTo135(SqlCommand command) {
                UpdateStandardCharts(command, "2012.1.0.1");

            }

            /// <summary>
            /// Step 3012.0.136 runs this to add one report definition through
            /// AddReportDefinitionVersion2. It passes the integers 1 and 1, the display name
            /// "&lt;Engagement&gt; Templates", the key "EngagementTemplateList", a fixed GUID,
            /// Guid.Empty and the code "PRCS".
            /// </summary>
            private static void UpdateTo136(SqlCommand command) {
                AddReportDefinitionVersion2(command, 1, 1, "<Engagement> Templates", "EngagementTemplateList", new Guid("29CDE26C-E93F-489C-B766-97DA2822C42D"), Guid.Empty, "PRCS");
            }
        }

        /// <summary>
        /// Lists the steps from 3012.0.176, the last version of Series3012, up to 3012.5.127. When
        /// this list is extended, the next series has to start From its new last version.
        /// </summary>
        private static class Series3012_5 {
            /// <summary>
            /// Steps 111 and 116 include their scripts only when reason is NewFirm. For any other
            /// reason, null is passed to ByRunning for those two steps while their version entries
            /// stay in the list.
            /// </summary>
            internal static IEnumerable<IUpdateAction> GetUpdates(DatabaseUpdateReason reason) {
                // Step 101 calls UpdateStandardCharts with "2012.1.9.1" through an inline
                // anonymous delegate rather than a named method as at 3012.0.135. Step 113 lists
                // the UpdateTo113 method, wrapped in an explicit Action<SqlCommand>, ahead of its
                // own script resource in a single ByRunning call. Step 119 runs
                // PopulateReportDefinitionUpdateList again. Steps 108, 109, 115, 120, 121 and 126
                // only move the version number.
                return new IUpdateAction[] {
                    UpdateSchema.From("3012.0.176").To("3012.5.100"),
                    UpdateSchema.To("3012.5.101").ByRunning(
                        delegate(SqlCommand command) { UpdateStandardCharts(command, "2012.1.9.1"); }
                    ), 
                    UpdateSchema.To("3012.5.102").ByRunning("ServicePacks.V3012_5.102.sql"),
                    UpdateSchema.To("3012.5.103").ByRunning("ServicePacks.V3012_5.103.sql"),
                    UpdateSchema.To("3012.5.104").ByRunning("ServicePacks.V3012_5.104.sql"),
                    UpdateSchema.To("3012.5.105").ByRunning("ServicePacks.V3012_5.105.sql"),
                    UpdateSchema.To("3012.5.106").ByRunning("ServicePacks.V3012_5.106.sql"),
                    UpdateSchema.To("3012.5.107").ByRunning("ServicePacks.V3012_5.107.sql"),
                    UpdateSchema.To("3012.5.108"),
                    UpdateSchema.To("3012.5.109"),
                    UpdateSchema.To("3012.5.110").ByRunning("ServicePacks.V3012_5.110.sql"),
                    UpdateSchema.To("3012.5.111").ByRunning((reason == DatabaseUpdateReason.NewFirm) ? UpdateAction.Resource("ServicePacks.V3012_5.111.sql") : null),
                    UpdateSchema.To("3012.5.112").ByRunning("ServicePacks.V3012_5.112.sql"),
                    UpdateSchema.To("3012.5.113").ByRunning(new Action<SqlCommand>(UpdateTo113),UpdateAction.Resource("ServicePacks.V3012_5.113.sql")),
                    UpdateSchema.To("3012.5.114").ByRunning("ServicePacks.V3012_5.114.sql"),
                    UpdateSchema.To("3012.5.115"),
                    UpdateSchema.To("3012.5.116").ByRunning((reason == DatabaseUpdateReason.NewFirm) ? UpdateAction.Resource("ServicePacks.V3012_5.116.sql") : null),
                    UpdateSchema.To("3012.5.117").ByRunning("ServicePacks.V3012_5.117.sql"),
                    UpdateSchema.To("3012.5.118").ByRunning("ServicePacks.V3012_5.118.sql"),
                    UpdateSchema.To("3012.5.119").ByRunning(PopulateReportDefinitionUpdateList),
                    UpdateSchema.To("3012.5.120"),
                    UpdateSchema.To("3012.5.121"),
                    UpdateSchema.To("3012.5.122").ByRunning("ServicePacks.V3012_5.122.sql"),
                    UpdateSchema.To("3012.5.123").ByRunning("ServicePacks.V3012_5.123.sql"),
                    UpdateSchema.To("3012.5.124").ByRunning("ServicePacks.V3012_5.124.sql"),
                    UpdateSchema.To("3012.5.125").ByRunning("ServicePacks.V3012_5.125.sql"),
                    UpdateSchema.To("3012.5.126"),
                    UpdateSchema.To("3012.5.127").ByRunning("ServicePacks.V3012_5.127.sql") };
            }

            /// <summary>
            /// Step 3012.5.113 runs this to add the "Client Letter - Preferred Contact" report
            /// definition under the key "LetterPreferred". It passes the integers 5 and 12, a fixed
            /// GUID and Guid.Empty, and an empty string in the last position, where UpdateTo136
            /// passes "PRCS". Unlike the methods in Series3012, it is internal rather than private.
            /// </summary>
            internal static void UpdateTo113(SqlCommand command) {
                AddReportDefinitionVersion2(command, 5, 12, "Client Letter - Preferred Contact", "LetterPreferred", new Guid("057F72B5-2792-4C09-B48E-CBCA96C53B30"), Guid.Empty, String.Empty);
            }
        }

        /// <summary>
        /// Lists the steps from 3012.5.127, the last version of Series3012_5, up to 3012.10.121.
        /// </summary>
        private static class Series3012_10 {
            /// <summary>
            /// Takes no DatabaseUpdateReason, so every caller gets the same steps and none of them
            /// is conditional.
            /// </summary>
            internal static IEnumerable<IUpdateAction> GetUpdates() {
                // Steps 109, 115 and 117 only move the version number, and step 120 runs
                // PopulateReportDefinitionUpdateList again. Every other step runs one script
                // resource named after its own version, for example V3012_10.101 for 3012.10.101.
                return new IUpdateAction[] {
                    UpdateSchema.From("3012.5.127").To("3012.10.100"),
                    UpdateSchema.To("3012.10.101").ByRunning("ServicePacks.V3012_10.101.sql"),
                    UpdateSchema.To("3012.10.102").ByRunning("ServicePacks.V3012_10.102.sql"),
                    UpdateSchema.To("3012.10.103").ByRunning("ServicePacks.V3012_10.103.sql"),
                    UpdateSchema.To("3012.10.104").ByRunning("ServicePacks.V3012_10.104.sql"),
                    UpdateSchema.To("3012.10.105").ByRunning("ServicePacks.V3012_10.105.sql"),
                    UpdateSchema.To("3012.10.106").ByRunning("ServicePacks.V3012_10.106.sql"),
                    UpdateSchema.To("3012.10.107").ByRunning("ServicePacks.V3012_10.107.sql"),
                    UpdateSchema.To("3012.10.108").ByRunning("ServicePacks.V3012_10.108.sql"),
                    UpdateSchema.To("3012.10.109"),
                    UpdateSchema.To("3012.10.110").ByRunning("ServicePacks.V3012_10.110.sql"),
                    UpdateSchema.To("3012.10.111").ByRunning("ServicePacks.V3012_10.111.sql"),
                    UpdateSchema.To("3012.10.112").ByRunning("ServicePacks.V3012_10.112.sql"),
                    UpdateSchema.To("3012.10.113").ByRunning("ServicePacks.V3012_10.113.sql"),
                    UpdateSchema.To("3012.10.114").ByRunning("ServicePacks.V3012_10.114.sql"),
                    UpdateSchema.To("3012.10.115"),
                    UpdateSchema.To("3012.10.116").ByRunning("ServicePacks.V3012_10.116.sql"),
                    UpdateSchema.To("3012.10.117"),
                    UpdateSchema.To("3012.10.118").ByRunning("ServicePacks.V3012_10.118.sql"),
                    UpdateSchema.To("3012.10.119").ByRunning("ServicePacks.V3012_10.119.sql"),
                    UpdateSchema.To("3012.10.120").ByRunning(PopulateReportDefinitionUpdateList),
                    UpdateSchema.To("3012.10.121").ByRunning("ServicePacks.V3012_10.121.sql")
                };
            }
        }


        #endregion
    }
}
