using System;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Infragistics.Win.UltraWinGrid;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Presentation.ReceiptEntry;
using Xunit;

namespace Program.Tests.P001
{
    [Collection("037 firm")]
    public class ReceiptEntryGridTests
    {
        /// <summary>The entry type keys the grid's type list leaves offered, out of the keys 1 to 13.</summary>
        private static int[] OfferedTypes<TGrid>() where TGrid : ReceiptAdjustmentEntryGridBase
        {
            // The type filter reads nothing of the grid itself, so the grid's own set-up (staff settings, services) is skipped.
            var entryGrid = FormatterServices.GetUninitializedObject(typeof(TGrid));
            GC.SuppressFinalize(entryGrid);
            var types = new DataTable("Ledger_Entry_Type");
            types.Columns.Add("ledger_entry_type_KEY", typeof(int));
            for (int key = 1; key <= 13; key++)
                types.Rows.Add(key);
            using (var list = new UltraGrid { DataSource = types })
            {
                list.CreateControl();
                typeof(ReceiptAdjustmentEntryGridBase).GetMethod("FilterLedgerEntryType", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(entryGrid, new object[] { list.DisplayLayout.Bands[0] });
                return list.Rows.GetFilteredInNonGroupByRows().Select(r => (int)r.Cells["ledger_entry_type_KEY"].Value).ToArray();
            }
        }

        [Fact]
        public void TheTypeListsOfferTheReceiptAndTheAdjustmentKinds()
        {
            // Invoices, service charges, electronic receipts and credit note applications are never entered here.
            Assert.Equal(new[] { 4, 8, 9, 11 }, OfferedTypes<ReceiptEntryGrid>());
            Assert.Equal(new[] { 3, 5, 6, 7, 10 }, OfferedTypes<AdjustmentEntryGrid>());
        }

        [Fact]
        public void TheEntryGridHeadsTheBankAndClientColumnsWithTheGlossaryTerms()
        {
            P059.ListItemTrackingTests.Firm();
            using (var page = new AdjustmentEntryTabPageControl())
            {
                var grid = page.AdjustmentEntryGrid;
                // As the entry control binds it: the ledger entry table of a facade.
                var facade = new ReceiptEntryFacade();
                facade.Initialize();
                grid.DataMember = "Ledger_Entry";
                grid.DataFacade = facade;
                var columns = grid.DisplayLayout.Bands["Ledger_Entry"].Columns;
                Assert.Equal(GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Bank).Singular, columns["bank_account_KEY"].Header.Caption);
                Assert.Equal(GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular, columns["client__client_id"].Header.Caption);
            }
        }
    }

    [Collection("037 firm")]
    public class ReviewReceiptsAdjustmentsTests
    {
        [Fact]
        public void TheReviewGridCanBeLoadedAgainAndStillShowsTheApplicationColumns()
        {
            P059.ListItemTrackingTests.Firm();
            using (var control = new ReviewReceiptsAdjustmentsControl())
            {
                // As the control's load does: a facade, and the grid bound to its data; a filter, sort or check box
                // change then binds the grid again.
                var facade = new ReviewReceiptEntryFacade();
                typeof(ReviewReceiptsAdjustmentsControl).GetField("_facade", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(control, facade);
                var grid = (UltraGrid)typeof(ReviewReceiptsAdjustmentsControl).GetField("_reviewPracticeAccessGrid", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(control);
                grid.DataMember = "review_ledger_entry";
                grid.DataSource = facade.ReviewLedgerEntryData;
                grid.DataSource = null;
                grid.DataSource = facade.ReviewLedgerEntryData;

                var applications = grid.DisplayLayout.Bands["FK_Ledger_Entry_Application__Ledger_Entry__from__ledger_entry_KEY"];
                // A column key is there once (the grid refuses a second column of one key).
                var keys = applications.Columns.Cast<UltraGridColumn>().Select(c => c.Key).ToArray();
                Assert.Equal(keys.Distinct(), keys);
                Assert.Equal(new[] { "applied_amount", "reference", "ledger_entry_type_KEY", "entry_date", "amount" },
                    applications.Columns.Cast<UltraGridColumn>().Where(c => !c.Hidden).Select(c => c.Key).ToArray());
            }
        }
    }
}
