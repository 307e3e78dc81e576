/*
 * Tests several project setup pieces: template import against a template store that records its
 * calls, assignment rank repair, custom-field columns in a preview grid, the prompt after a
 * cancelled extension save, and how the import feedback window handles closing. Several tests
 * reach protected or private members by reflection, so renaming those members breaks the tests at
 * run time rather than at compile time.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using TelveTro.Practice.Presentation.Setup.ProjectTemplateImport;
using TelveTro.PracticeSchema;
using Xunit;

namespace Program.Tests.P059
{
    [Collection("059 data service")]
    public class ProjectSetupTests
    {
        /// <summary>The template store: knows the ids given and records the templates created.</summary>
        private sealed class Templates : IProjectTemplateImportService
        {
            /// <summary>
            /// Ids seeded here are the ones ProjectTemplateExists reports as already present. The
            /// import test clears it later, so the same definition can be checked as no longer
            /// existing.
            /// </summary>
            public readonly HashSet<string> Ids = new HashSet<string>();
            /// <summary>
            /// Each CreateProjectTemplate call appends its pair of keys. The test can then check
            /// exactly which definitions were created and with which default engagement key.
            /// </summary>
            public readonly List<(int Definition, int Engagement)> Created = new List<(int, int)>();
            /// <summary>
            /// Clone returns the same instance, so any copy the importer works on still records
            /// into Created and reads the same Ids.
            /// </summary>
            public IProjectTemplateImportService Clone() => this;
            /// <summary>
            /// No definition rows are supplied here; the test passes its definitions directly in
            /// the ImportArgument.
            /// </summary>
            public List<ProjectTemplateImportDataSet.Project_Template_DefinitionRow> GetProjectTemplateDefinitionRows(FilterInfo filterInfo) => null;
            public bool CreateProjectTemplate(int definitionKey, int defaultEngagementTemplateKey)
            {
                Created.Add((definitionKey, defaultEngagementTemplateKey));
                // Creation always reports success, so only the existence check decides which
                // definitions are skipped.
                return true;
            }
            public bool ProjectTemplateExists(string id) => Ids.Contains(id);
        }

        [Fact]
        public void ImportingTemplatesSkipsAnIdThatAlreadyExistsAndSaysWhy()
        {
            MemoryDataService.Install();
            var store = new Templates();
            store.Ids.Add("1040");
            var existing = new ProjectTemplateDefinition { Key = 1, Id = "1040" };
            var fresh = new ProjectTemplateDefinition { Key = 2, Id = "PAYROLL" };

            using (var importer = new ProjectTemplateImporter())
                importer.Import(new ImportArgument(store, new List<ProjectTemplateDefinition> { existing, fresh }, 7));

            // Only definition 2 was created, paired with key 7. Definition 1's id 1040 was in Ids,
            // so it was skipped, its error text names the id, and the fresh definition has an
            // empty error.
            Assert.Equal(new[] { (2, 7) }, store.Created);
            Assert.Contains("1040", ((IDataErrorInfo)existing).Error);
            Assert.Equal("", ((IDataErrorInfo)fresh).Error);

            // Checked again once the template is gone, the old error is cleared.
            store.Ids.Clear();
            Assert.True(existing.Validate(new ImportValidator(store)));
            Assert.Equal("", ((IDataErrorInfo)existing).Error);
        }

        /// <summary>
        /// Rank value given to an assignment with no rank; the expected results place such keys
        /// after the highest real rank.
        /// </summary>
        private const int Unranked = 999999999;

        /// <summary>
        /// Turns key/rank pairs into KeyValuePairs for AdjustDatabaseRanks. Per the assertions, the
        /// dictionary it returns holds only the keys whose rank must change, each mapped to its new
        /// rank.
        /// </summary>
        private static Dictionary<int, int> Ranks(params (int Key, int Rank)[] assignments) =>
            AssignmentRankCalculator.AdjustDatabaseRanks(assignments.Select(a => new KeyValuePair<int, int>(a.Key, a.Rank)));

        [Fact]
        public void AssignmentRanksAreMendedWhereTheOrderIsBrokenOnly()
        {
            // With no assignments at all, nothing needs changing.
            Assert.Empty(Ranks());
            // Unranked assignments follow the highest rank, a gap apart.
            Assert.Equal(new Dictionary<int, int> { [2] = 100100, [3] = 100100 }, Ranks((1, 100), (2, Unranked), (3, Unranked)));
            // With nothing ranked, the lone unranked key is expected at 200000.
            Assert.Equal(new Dictionary<int, int> { [7] = 200000 }, Ranks((7, Unranked)));
            // A misplaced rank goes halfway between its neighbours (or halfway to 1 at the top).
            Assert.Equal(new Dictionary<int, int> { [2] = 150 }, Ranks((1, 100), (2, 300), (3, 200)));
            // Key 1 is at the top with 500, above its neighbour 300, so it moves halfway to 1: (1
            // + 300) / 2 rounds down to 150.
            Assert.Equal(new Dictionary<int, int> { [1] = 150 }, Ranks((1, 500), (2, 300), (3, 400)));
            // With no room between the neighbours, the next one moves up a gap instead.
            Assert.Equal(new Dictionary<int, int> { [3] = 100002 }, Ranks((1, 1), (2, 2), (3, 1)));
        }

        [Fact]
        public void APreviewGridKeepsItsColumnOfACustomFieldDeletedOnTheServer()
        {
            var data = new DataSet();
            // Field 5 exists as a List-type custom field; no row is added for field 6, so column
            // _6 matches no field.
            var fields = CustomFieldEntity.Instance.FillSchema(data, false);
            ClientSetupTests.Row(fields, ("custom_field_KEY", 5), ("custom_field_type_KEY", (int)TelveTro.PracticeSchema.Enumerations.CustomFieldType.List));
            var preview = new DataTable();
            preview.Columns.Add("(CUSTOM)_5");
            preview.Columns.Add("(CUSTOM)_6");
            using (var form = new Form())
            {
                var grid = new Infragistics.Win.UltraWinGrid.UltraGrid();
                form.Controls.Add(grid);
                form.Show();
                grid.DataSource = preview;
                var band = grid.DisplayLayout.Bands[0];
                // The private static method is invoked by reflection with the field data and the
                // grid's band. Column _5 gets an editor, while column _6 is still found by its key
                // but has none.
                typeof(TelveTro.Practice.Presentation.Setup.EditMultiplesBasePresenter).GetMethod("SetupCustomFieldGridColumns", BindingFlags.Static | BindingFlags.NonPublic)
                    .Invoke(null, new object[] { data, band });
                Assert.NotNull(band.Columns["(CUSTOM)_5"].EditorComponent);
                Assert.Null(band.Columns["(CUSTOM)_6"].EditorComponent);
            }
        }

        /// <summary>Records the prompt a failed save asks for and shows no message box.</summary>
        private sealed class ExtensionScreen : TelveTro.Practice.Presentation.Setup.ProjectExtensionSetupScreen
        {
            /// <summary>
            /// Holds the prompt the base class builds, so the test can compare it after Save.
            /// </summary>
            public string Prompt;
            protected override string OnGetSaveFailurePrompt()
            {
                Prompt = base.OnGetSaveFailurePrompt();
                // The base prompt is captured first, then replaced by an empty string.
                return string.Empty;
            }
        }

        [Fact]
        public void AnExtensionSaveCancelledWithoutAnErrorSaysItCouldNotSave()
        {
            MemoryDataService.Install();
            var data = new DataSet();
            var extensions = ProjectExtensionEntity.Instance.FillSchema(data, false);
            ClientSetupTests.Row(extensions, (ProjectExtensionEntity.ProjectExtensionKey, 1), (ProjectExtensionEntity.ProjectKey, 1),
                (ProjectExtensionEntity.ExtensionNumber, 1), (ProjectExtensionEntity.DueDate, new System.DateTime(2024, 5, 10)));
            using (var screen = new ExtensionScreen())
            {
                // Mono's error provider adds an icon beside each control it looks at, into the list being
                // walked, so a search through the editors never ends here; the prompt does not depend on them.
                screen.Controls.Clear();
                screen.BindData(data, "Project_Extension");
                screen.ProjectExtensionKey = 1;
                // The handler cancels the save without setting any error, which is the case this
                // test covers.
                screen.Saving += (s, e) => e.Cancel = true;

                // Save reports failure, and the captured prompt must be the generic unable-to-save
                // string.
                Assert.False(screen.Save());
                Assert.Equal(TelveTro.Common.Controls.ControlStrings.SetupView_UnableToSavePrompt, screen.Prompt);
            }
        }

        [Fact]
        public void TheImportFeedbackWindowOnlyHidesWhenTheUserClosesItAndLetsTheApplicationExit()
        {
            using (var view = Brand.With(() => new ImportFeedbackView()))
            {
                // OnFormClosing is protected, so it is called by reflection with prepared
                // arguments. The Cancel flag each argument ends with shows the window's decision:
                // a user close is cancelled and an application-exit close is let through.
                var onClosing = typeof(ImportFeedbackView).GetMethod("OnFormClosing", BindingFlags.Instance | BindingFlags.NonPublic);
                var byUser = new FormClosingEventArgs(CloseReason.UserClosing, false);
                var byExit = new FormClosingEventArgs(CloseReason.ApplicationExitCall, false);
                onClosing.Invoke(view, new object[] { byUser });
                onClosing.Invoke(view, new object[] { byExit });
                Assert.True(byUser.Cancel);
                Assert.False(byExit.Cancel);
            }
        }
    }
}
