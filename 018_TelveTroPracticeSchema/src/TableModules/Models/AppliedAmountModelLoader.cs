/*
 * Loads, edits and saves the manual application of one or more receipt ledger entries against
 * their clients' receivables, including the per-billing-decision and per-taxing-authority
 * collection rows that each application is split into. Callers build a loader directly, or call
 * GetLoader to fetch receipt rows by key and limit receivables to one invoice, and then call
 * RefreshData. RefreshData runs six queries into one shared DataSet and builds a bindable
 * LedgerEntryApplicationModel for every receipt and receivable pair, each with DetailModel and
 * DetailTaxModel children that wrap rows of that DataSet. When an applied amount changes, the
 * model's AppliedAmountChanged event marks the loader dirty. Save then checks the applied amounts,
 * totals the tax details into their collection rows, copies the three editable tables with
 * zero-amount rows deleted, and sends them through the data service, keeping any error messages.
 */
using JetBrains.Annotations;
// ReSharper disable AccessToDisposedClosure

namespace TelveTro.PracticeSchema.TableModules.Models
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Globalization;
    using System.Linq;

    using TelveTro.Common;
    using TelveTro.Common.DataService;
    using TelveTro.PracticeSchema.Enumerations;

    /// <summary>
    /// Class to manage the retrieval and storage of the data required to
    /// manually apply receipts to receivables.
    /// </summary>
    public class AppliedAmountModelLoader
    {
        /// <summary>
        /// Error messages collected by Validate and by a failed update in Save. Save clears the
        /// list before validating, but Validate on its own only appends to it.
        /// </summary>
        private readonly List<string> _errors = new List<string>();
        /// <summary>
        /// The receipt ledger rows whose applications are managed here. They are enumerated again
        /// in InitializeExpressions and in BuildModelsForDataBinding on every refresh, so the
        /// sequence must be one that can be enumerated more than once.
        /// </summary>
        [NotNull]
        private readonly IEnumerable<DataRow> _receiptRows;
        /// <summary>
        /// Holds one model per receipt and receivable pair. It is cleared and refilled by every
        /// RefreshData, and after that models handed out earlier no longer belong to it.
        /// </summary>
        private readonly BindingList<LedgerEntryApplicationModel> _ledgerEntryApplications = new BindingList<LedgerEntryApplicationModel>();
        /// <summary>
        /// Working copy of all six queried tables. RefreshData clears it and merges fresh results
        /// into it, the models wrap its rows so that edits land here, and GetChanges copies its
        /// three editable tables.
        /// </summary>
        [NotNull]
        private readonly DataSet _dataSource = new DataSet { Locale = CultureInfo.InvariantCulture};
        /// <summary>
        /// Used for queries, model construction, the update in Save, and the language and format
        /// lookups in Validate.
        /// </summary>
        [NotNull]
        private readonly ICommonDataService _dataService;
        /// <summary>
        /// When set, the ledger entry, billing decision and tax queries are all narrowed to this
        /// one ledger entry key through InvoiceRestriction. When null, every qualifying receivable
        /// of the receipts' clients is loaded.
        /// </summary>
        [CanBeNull]
        private readonly int? _invoiceKey;
        /// <summary>
        /// Maps each Billing_Decision_Collection row to the tax detail models created for it. Only
        /// collection rows whose sheet entry has at least one taxing authority row get an entry.
        /// BuildDetailModels rebuilds it, and UpdateSalesAndServiceTaxBuckets reads it to write tax
        /// totals back into the key rows.
        /// </summary>
        [NotNull]
        private readonly Dictionary<DataRow, IList<DetailTaxModel>> _bdcToTaxModelRecordMap = new Dictionary<DataRow, IList<DetailTaxModel>>();
        /// <summary>
        /// Dirty flag. It is set only through ChildAppliedAmountChanged and cleared only by a Save
        /// that ends with no errors; RefreshData leaves it as it is.
        /// </summary>
        private bool _hasChanges;

        /// <summary>
        /// Creates a loader for the specified receipts whose receivables are
        /// restricted to a single invoice.
        /// </summary>
        /// <param name="dataService">The <see cref="ICommonDataService"/> instance to use</param>
        /// <param name="invoiceKey">The associated invoice</param>
        /// <param name="receiptKeys">The receipt keys to be loaded</param>
        [NotNull]
        public static AppliedAmountModelLoader GetLoader(
                                                         [NotNull] ICommonDataService dataService,
                                                         int invoiceKey,
                                                         [NotNull] IEnumerable<int> receiptKeys)
        {
            // Starts from the entity's empty DataSet so that the Ledger_Entry table has the
            // entity's columns, and removes the columns the entity treats as non-persisted before
            // filling.
            DataSet existing = LedgerEntryEntity.Instance.GetEmpty();
            LedgerEntryEntity.Instance.RemoveNonPersistedColumns(existing);
            // Fills the table with the ledger entries whose key is one of receiptKeys. Each int is
            // converted to an Expression so it can be used as an In list item.
            dataService.CreateDataAdapter(existing, "Ledger_Entry").Fill(existing, Fields.LedgerEntryKey.In(receiptKeys.Select(k => (Expression)k)));
            // The fetched rows become the receipt rows. The invoice key narrows only the
            // receivables and billing data that are queried later, not the receipts.
            return new AppliedAmountModelLoader(
                                                dataService,
                                                existing.Tables["Ledger_Entry"].AsEnumerable(),
                                                invoiceKey);
        }

        /// <summary>
        /// Constructs models for a receipt line. These models are bindable 
        /// to UI that is presenting the "Apply Payments" feature of BCH or
        /// CCH.
        /// </summary>
        /// <param name="dataService">The data service used to
        /// formulate queries.</param>
        /// <param name="receiptRow">The receipt for which to manage applications</param>
        public AppliedAmountModelLoader(
                                        [NotNull] ICommonDataService dataService,
                                        [NotNull] DataRow receiptRow) : this(dataService, receiptRow, null)
        {
        }

        /// <summary>
        /// Wraps the single receipt row in an array. The only caller is the public single-row
        /// constructor, which passes null, so loaders built from one receipt row never restrict to
        /// an invoice.
        /// </summary>
        private AppliedAmountModelLoader(
                                         [NotNull] ICommonDataService dataService,
                                         [NotNull] DataRow receiptRow,
                                         [CanBeNull] int? invoiceKey) : this(dataService, new[] { receiptRow }, invoiceKey)
        {
        }

        /// <summary>
        /// Only stores its arguments and prepares the schema; no query runs here. RefreshData must
        /// be called before LedgerEntryApplications contains anything or Save has work to do.
        /// </summary>
        public AppliedAmountModelLoader(
                                        [NotNull] ICommonDataService dataService,
                                        [NotNull] IEnumerable<DataRow> receiptRows,
                                        [CanBeNull] int? invoiceKey)
        {
            _invoiceKey = invoiceKey;
            _receiptRows = receiptRows;
            _dataService = dataService;
            // The three tables that later get rows added in memory (applications, collections, tax
            // collections) receive the entity schema here. Ledger_Entry, Billing_Decision and
            // Billing_Decision_Taxing_Authority get their columns only from the merge in
            // RefreshData.
            LedgerEntryApplicationEntity.Instance.FillSchema(this._dataSource);
            BillingDecisionCollectionEntity.Instance.FillSchema(this._dataSource);
            BillingDecisionTaxCollectionEntity.Instance.FillSchema(this._dataSource);
        }

        /// <summary>
        /// Yields null when no invoice key is set. It is handed straight to Restrict, where, as
        /// with the optional conditions in InitializeExpressions, null stands for no restriction.
        /// </summary>
        [CanBeNull]
        private Expression InvoiceRestriction => _invoiceKey.HasValue ? (Fields.LedgerEntryKey == _invoiceKey.Value) : null;

        /// <summary>
        /// Replaces all loaded data and models. Because the rows are cleared, any unsaved edits are
        /// discarded, although HasChanges stays as it was. With includeZeroBalanceItems false,
        /// receivables with no open amount are dropped unless one of these receipts is already
        /// applied to them. With includeProformas false, proformas are excluded only in the branded
        /// query path.
        /// </summary>
        public void RefreshData(bool includeZeroBalanceItems, bool includeProformas)
        {
            // Clear removes rows only. The tables and columns from FillSchema and from earlier
            // merges stay, so the merge lines up with the existing table names.
            _dataSource.Clear();
            // Each TableQuery produces one result table under its given name. These names are the
            // ones the model builders look up.
            DataSet tempDataSource = _dataService.QueryTables(this.InitializeExpressions(includeZeroBalanceItems, includeProformas));
            _dataSource.Merge(tempDataSource);
            // The models are built after the merge because they must wrap rows of _dataSource, not
            // rows of the temporary set.
            BuildModelsForDataBinding();
        }

        /// <summary>
        /// Pairs every receipt with every loaded Ledger_Entry row and left-joins the stored
        /// applications, where the receipt is the To side and the receivable is the From side. For
        /// example, 2 receipts and 3 receivables give 6 models. A pair with a stored application
        /// reuses that row, and a pair without one gets a new row.
        /// </summary>
        private void BuildModelsForDataBinding()
        {
            DataTable applicationTable = _dataSource.Tables["Ledger_Entry_Application"];
            DataTable ledgerEntryTable = _dataSource.Tables["Ledger_Entry"];
            _ledgerEntryApplications.Clear();
            // The anonymous-type keys compare both properties by value, so an application row
            // matches only when both keys agree. If two application rows exist for one pair, the
            // join yields two models for that pair. Field<int> requires the key columns to be
            // non-null.
            var list = from receiptRow in _receiptRows
                from receivableRow in ledgerEntryTable.AsEnumerable()
                join application in applicationTable.AsEnumerable()
                    on new { receiptKey = receiptRow.Field<int>("ledger_entry_KEY"), receivableKey = receivableRow.Field<int>("ledger_entry_KEY") }
                    equals new { receiptKey = application.Field<int>(LedgerEntryApplicationEntity.ToLedgerEntryKey), receivableKey = application.Field<int>(LedgerEntryApplicationEntity.FromLedgerEntryKey) }
                    into applications
                from application in applications.DefaultIfEmpty()
                select new { Receipt = receiptRow, Receivable = receivableRow, Application = application };
            // Each joined triple produces exactly one model, in the order of the join.
            foreach (var app in list)
            {
                DataRow applicationRow = app.Application;
                // A null application means the pair has nothing stored. The new row is added in
                // the Added state with zero applied, which gives every pair an editable row.
                // GetChanges later deletes zero rows in its copy, so placeholders that are never
                // edited are not sent.
                if (applicationRow == null)
                {
                    applicationRow = applicationTable.NewRow();
                    applicationRow[LedgerEntryApplicationEntity.FromLedgerEntryKey] = app.Receivable["ledger_entry_KEY"];
                    applicationRow[LedgerEntryApplicationEntity.ToLedgerEntryKey] = app.Receipt["ledger_entry_KEY"];
                    // Stored as a decimal zero, the value that GetChanges tests for when it drops
                    // untouched placeholders.
                    applicationRow[LedgerEntryApplicationEntity.AppliedAmount] = (System.Decimal)0;
                    applicationTable.Rows.Add(applicationRow);
                }
                // The model wraps the application, receivable and receipt rows directly, so its
                // edits change _dataSource.
                var model = new LedgerEntryApplicationModel(applicationRow, app.Receivable, app.Receipt, this._dataService);
                // The sender and event arguments are ignored; any change on any model only marks
                // the whole loader dirty.
                model.AppliedAmountChanged += (sender, events) => this.ChildAppliedAmountChanged();
                _ledgerEntryApplications.Add(model);
            }
            // The detail models are built only after every application model exists, because
            // BuildDetailModels walks the finished list.
            BuildDetailModels();
        }

        /// <summary>
        /// Sets the dirty flag that Save checks. Nothing in this class clears it except a Save that
        /// finishes without errors.
        /// </summary>
        internal void ChildAppliedAmountChanged()
        {
            _hasChanges = true;
        }

        /// <summary>
        /// For each application model, finds the billing decisions of its receivable and gets or
        /// adds the collection row for that sheet entry, receivable and receipt. It then adds a
        /// DetailModel for each non-zero amount column, and a DetailTaxModel for each taxing
        /// authority row of that sheet entry. Billing_Decision is shared across receipts, so with
        /// two receipts the same billing decision gets details under both models, each tied to a
        /// collection row found with a different receipt key.
        /// </summary>
        private void BuildDetailModels()
        {
            _bdcToTaxModelRecordMap.Clear();
            DataTable billingDecisionTable = _dataSource.Tables["Billing_Decision"];
            DataTable taxingAuthorityTable = _dataSource.Tables["Billing_Decision_Taxing_Authority"];
            // These lookups wrap the editable collection tables of _dataSource, so rows that
            // FindOrAddRow adds become part of what GetChanges copies.
            BillingDecisionCollectionRowLookup bdcLookup = new BillingDecisionCollectionRowLookup(_dataSource.Tables["Billing_Decision_Collection"]);
            BillingDecisionTaxCollectionRowLookup taxCollectionLookup = new BillingDecisionTaxCollectionRowLookup(_dataSource.Tables["Billing_Decision_Tax_Collection"]);
            foreach (LedgerEntryApplicationModel applicationModel in this._ledgerEntryApplications)
            {
                // The receipt key is taken as an untyped column value, and the receivable key
                // comes from the model. Both are passed on unchanged to the lookups.
                var receiptLedgerKey = applicationModel.ReceiptRow["ledger_entry_KEY"];
                var receivableLedgerKey = applicationModel.FromLedgerEntryKey;
                // Builds a DataTable.Select filter that compares the ledger entry key column with
                // this receivable's key. The column name goes through DataSetExpressionFormatter's
                // @ format, and the key is written in as the value.
                string restriction = string.Format(
                                                   new DataSetExpressionFormatter(),
                                                   "{0:@} = {1}",
                                                   Fields.LedgerEntryKey.Name,
                                                   receivableLedgerKey);
                // Select searches only the loaded Billing_Decision rows, which the query has
                // already limited to receivables that pass the ledger entry filters.
                DataRow[] billingDecisionRows = billingDecisionTable.Select(restriction);
                foreach (DataRow billingDecisionRow in billingDecisionRows)
                {
                    var sheetEntryKey = billingDecisionRow[BillingDecisionCollectionEntity.SheetEntryKey];
                    var row = bdcLookup.FindOrAddRow(sheetEntryKey, receivableLedgerKey, receivableLedgerKey, receiptLedgerKey);
                    // Each amount column is paired with a sign that is passed to DetailModel: +1
                    // for bill_amount and surcharge, and -1 for discount. For example, bill_amount
                    // 100, discount 10 and surcharge 0 produce two DetailModels, one for the bill
                    // amount with sign 1 and one for the discount with sign -1.
                    foreach (var tuple in new[]
                        {
                            new { ColumnName = "bill_amount", Sign = 1M },
                            new { ColumnName = "discount", Sign = -1M },
                            new { ColumnName = "surcharge", Sign = 1M }
                        })
                    {
                        // A zero amount gets no detail line. The unboxing cast needs a decimal
                        // value in each of the three columns, so DBNull there would throw
                        // InvalidCastException.
                        if ((Decimal)billingDecisionRow[tuple.ColumnName] != 0M)
                        {
                            applicationModel.Details.Add(
                                                         new DetailModel(
                                                                         applicationModel,
                                                                         billingDecisionRow,
                                                                         row,
                                                                         tuple.ColumnName,
                                                                         tuple.Sign,
                                                                         _dataService));
                        }
                    }

                    // Adds the sheet entry to the receivable filter, so only the taxing authority
                    // rows for this billing decision's sheet entry are returned. The query keeps
                    // only authorities with a non-zero amount.
                    DataRow[] taxingAuthorityRows = taxingAuthorityTable.Select(
                                                                            string.Format(
                                                                                          new DataSetExpressionFormatter(),
                                                                                          "{0:@} AND {1:@} = {2}",
                                                                                          restriction,
                                                                                          Fields.SheetEntryKey.Name,
                                                                                          sheetEntryKey));
                    // A sheet entry without tax rows gets no map entry, so
                    // UpdateSalesAndServiceTaxBuckets leaves the tax collected columns of its
                    // collection row as they are.
                    if (taxingAuthorityRows.Length > 0)
                    {
                        List<DetailTaxModel> detailTaxModels = new List<DetailTaxModel>(taxingAuthorityRows.Length);
                        foreach (DataRow taxingAuthorityRow in taxingAuthorityRows)
                        {
                            var taxingAuthorityKey = taxingAuthorityRow[BillingDecisionTaxingAuthorityEntity.TaxingAuthorityKey];
                            // Finds or adds the tax collection row with the same keys as the
                            // collection row, plus the taxing authority.
                            DataRow taxCollectionRow = taxCollectionLookup.FindOrAddRow(
                                                                                        sheetEntryKey, 
                                                                                        receivableLedgerKey, 
                                                                                        receivableLedgerKey, 
                                                                                        receiptLedgerKey, 
                                                                                        taxingAuthorityKey);
                            // Each tax model is tied both to its own tax collection row and to the
                            // parent collection row, and always uses sign 1.
                            var detailTaxModel = new DetailTaxModel(
                                                                    applicationModel,
                                                                    taxingAuthorityRow,
                                                                    taxCollectionRow,
                                                                    row,
                                                                    1M,
                                                                    this._dataService);
                            // The tax model is added twice: once to the application's detail list
                            // for display, and once to the per-collection-row list that is used
                            // for totalling.
                            applicationModel.Details.Add(detailTaxModel);
                            detailTaxModels.Add(detailTaxModel);
                        }
                        // Dictionary.Add throws ArgumentException if this collection row is
                        // already a key.
                        _bdcToTaxModelRecordMap.Add(row, detailTaxModels);
                    }
                }
            }
        } 

        /// <summary>
        /// Returns one query per table, and _dataSource is filled from them. An override must keep
        /// the same six table names, because the model builders and GetChanges read the tables by
        /// name.
        /// </summary>
        [NotNull]
        protected virtual IEnumerable<TableQuery> InitializeExpressions(bool includeZeroBalanceItems, bool includeProformas)
        {
            // Receivables are loaded for every distinct client of the receipts. The (int) casts
            // need non-null client and ledger entry keys. clientKeys stays a deferred query, while
            // ledgerEntryKeys is made into an array because it is reused in several expressions.
            IEnumerable<Expression> clientKeys = (from row in _receiptRows
                                                  select (int)row["client_KEY"]).Distinct()
                                                 .Select(key => (Expression)key);
            Expression[] ledgerEntryKeys = (from row in _receiptRows
                                            select (int)row["ledger_entry_KEY"]).Distinct()
                                           .Select(key => (Expression)key).ToArray();
            
            // Keeps a receivable that still has an open amount, or one that already has an
            // application to any of these receipts. For example, when receipt 5 is loaded, an
            // invoice fully paid by receipt 5 stays visible, but one fully paid by another receipt
            // drops out. It is applied only when includeZeroBalanceItems is false.
            var autoApplyCondition =
                Fields.LiveOpenAmount != 0 |
                (Expression.Exists(
                                   Entities.LedgerEntryApplication.Restrict(
                                                                            Fields.FromLedgerEntryKey == Fields.LedgerEntryKey
                                                                            & Fields.ToLedgerEntryKey.In(ledgerEntryKeys))));
            // Both branches load posted entries (non-null posted staff) of the receipts' clients
            // whose type is receivable, non-sufficient funds, proforma or discount. They left-join
            // the online invoice guid and apply the invoice and zero-balance restrictions. Only
            // when the brand id equals "DPM" does the query also drop the two proforma subtypes
            // unless includeProformas is set, and always drop the retainer disbursement subtype.
            // In the other branch, includeProformas has no effect.
            var ledgerEntryExpression = BrandManager.BrandId == "DPM"
                ? Entities.LedgerEntry.DropAllBut(
                                                                        Fields.LedgerEntryTypeKey,
                                                                        Fields.ClientKey,
                                                                        Fields.LedgerEntryKey,
                                                                        Fields.LedgerEntryTypeKey,
                                                                        Fields.LedgerEntrySubtypeKey,
                                                                        Fields.LiveOpenAmount,
                                                                        Fields.EntryNumber,
                                                                        Fields.Amount,
                                                                        Fields.PostedStaffKey,
                                                                        Fields.EntryDate,
                                                                        Fields.Reference)
                                        .LeftJoin(
                                                  Entities.OnlineInvoice.DropAllBut(Fields.LedgerEntryKey, Fields.OnlineInvoiceGuid),
                                                  Fields.LedgerEntryKey).Restrict(Fields.PostedStaffKey.IsNotNull())
                                        .Restrict(Fields.ClientKey.In(clientKeys)).Restrict(Fields.LedgerEntryTypeKey.In(new Expression[] { LedgerEntryType.Receivable, LedgerEntryType.NonSufficientFunds, LedgerEntryType.Proforma, LedgerEntryType.Discount })).Restrict(
                                                                                                                                                                                                                           InvoiceRestriction)
                                        .Restrict(includeZeroBalanceItems ? null : autoApplyCondition)
                                        .Restrict(
                                                  includeProformas
                                                      ? null
                                                      : Fields.LedgerEntrySubtypeKey.NotIn(new Expression[] { LedgerEntrySubtype.ActiveProforma, LedgerEntrySubtype.FinalizedProforma })).Restrict(
                                                                                                                                                                                       Fields.LedgerEntrySubtypeKey
                                                                                                                                                                                             .NotIn(
                                                                                                                                                                                                    new Expression[] { LedgerEntrySubtype.RetainerDisbursement }))
                : Entities.LedgerEntry.DropAllBut(
                                                  Fields.LedgerEntryTypeKey,
                                                  Fields.LedgerEntrySubtypeKey,
                                                  Fields.ClientKey,
                                                  Fields.LedgerEntryKey,
                                                  Fields.LedgerEntryTypeKey,
                                                  Fields.LiveOpenAmount,
                                                  Fields.EntryNumber,
                                                  Fields.Amount,
                                                  Fields.PostedStaffKey,
                                                  Fields.EntryDate,
                                                  Fields.Reference)
                          .LeftJoin(
                                    Entities.OnlineInvoice.DropAllBut(Fields.LedgerEntryKey, Fields.OnlineInvoiceGuid),
                                    Fields.LedgerEntryKey).Restrict(Fields.PostedStaffKey.IsNotNull())
                          .Restrict(Fields.ClientKey.In(clientKeys)).Restrict(Fields.LedgerEntryTypeKey.In(new Expression[] { LedgerEntryType.Receivable, LedgerEntryType.NonSufficientFunds, LedgerEntryType.Proforma, LedgerEntryType.Discount }))
                          .Restrict(InvoiceRestriction)
                          .Restrict(includeZeroBalanceItems ? null : autoApplyCondition);
            // Loads every application where one of these receipts is on either side. Only rows
            // with the receipt on the To side and a loaded receivable on the From side are matched
            // into models; the others sit in the table without a model.
            var applicationExpression = Entities.LedgerEntryApplication
                                                .DropAllBut(
                                                            Fields.LedgerEntryApplicationKey,
                                                            Fields.FromLedgerEntryKey,
                                                            Fields.ToLedgerEntryKey,
                                                            Fields.AppliedAmount).Restrict(Fields.FromLedgerEntryKey.In(ledgerEntryKeys) | Fields.ToLedgerEntryKey.In(ledgerEntryKeys));
            // For each billing decision of a loaded receivable, returns its amounts together with
            // the sums already collected from other sources. Collections from these receipts are
            // left out of the sums because they are loaded separately as editable rows. For
            // example, a bill of 100 with 60 collected by another receipt yields
            // BillAmountCollected 60, and a bill with no other collections gets 0 through the
            // coalesce instead of null. The sheet entry columns are then joined in.
            Expression collectionAmounts = JoinInSheetEntry(
                                                            Entities.BillingDecision.DropAllBut(
                                                                                                Fields.LedgerEntryKey,
                                                                                                Fields.SheetEntryKey,
                                                                                                Fields.BillAmount,
                                                                                                Fields.Surcharge,
                                                                                                Fields.Discount,
                                                                                                Fields.SalesTax,
                                                                                                Fields.ServiceTax)
                                                                    .Join(ledgerEntryExpression.DropAllBut(Fields.LedgerEntryKey), Fields.LedgerEntryKey).LeftJoin(
                                                                                                                                                                    Entities.BillingDecisionCollection.Restrict(
                                                                                                                                                                                                                !Fields.CollectionSourceLedgerEntryKey.In(ledgerEntryKeys)).SummarizeBy(
                                                                                                                                                                                                                                                                                        new[] { Fields.LedgerEntryKey, Fields.SheetEntryKey },
                                                                                                                                                                                                                                                                                        Fields.BillAmountCollected.Sum(),
                                                                                                                                                                                                                                                                                        Fields.SurchargeCollected.Sum(),
                                                                                                                                                                                                                                                                                        Fields.DiscountCollected.Sum(),
                                                                                                                                                                                                                                                                                        Fields.SalesTaxCollected.Sum(),
                                                                                                                                                                                                                                                                                        Fields.ServiceTaxCollected.Sum()),
                                                                                                                                                                    new[] { Fields.LedgerEntryKey, Fields.SheetEntryKey })
                                                                .CoalesceField(Fields.BillAmountCollected, 0.00M).CoalesceField(Fields.SalesTaxCollected, 0.00M)
                                                                .CoalesceField(Fields.ServiceTaxCollected, 0.00M).CoalesceField(Fields.DiscountCollected, 0.00M)
                                                                .CoalesceField(Fields.SurchargeCollected, 0.00M)).Restrict(InvoiceRestriction);
            // These are the editable collection rows: the ones these receipts are the source of,
            // where the From key equals the ledger entry key. That matches how BuildDetailModels
            // passes the receivable key twice to FindOrAddRow. No client or invoice filter is
            // applied here.
            Expression collectionAmountsExpression =
                Entities.BillingDecisionCollection.Restrict(Fields.FromLedgerEntryKey == Fields.LedgerEntryKey).Restrict(
                                                                                                                         Fields.CollectionSourceLedgerEntryKey
                                                                                                                               .In(ledgerEntryKeys));
            // Loads the non-zero taxing authority amounts of loaded receivables, with the sums
            // collected from other sources per ledger entry, sheet entry and authority coalesced
            // to 0. It adds the billing decision's bill amount, and the authority's type key and
            // description, renamed so the description does not clash with other columns. The inner
            // join to BillingDecision drops tax rows with no matching billing decision.
            Expression collectionTaxAmounts = JoinInSheetEntry(
                                                               Entities.BillingDecisionTaxingAuthority
                                                                       .Restrict(Fields.Amount != decimal.Zero).DropAllBut(
                                                                                                                            Fields.LedgerEntryKey,
                                                                                                                            Fields.SheetEntryKey,
                                                                                                                            Fields.TaxingAuthorityKey,
                                                                                                                            Fields.Amount)
                                                                       .Join(ledgerEntryExpression.DropAllBut(Fields.LedgerEntryKey), Fields.LedgerEntryKey).LeftJoin(
                                                                                                                                                                       Entities.BillingDecisionTaxCollection.Restrict(
                                                                                                                                                                                                                      !Fields.CollectionSourceLedgerEntryKey.In(
                                                                                                                                                                                                                                                                ledgerEntryKeys))
                                                                                                                                               .SummarizeBy(
                                                                                                                                                            new[] { Fields.LedgerEntryKey, Fields.SheetEntryKey, Fields.TaxingAuthorityKey },
                                                                                                                                                            Fields.AmountCollected.Sum()),
                                                                                                                                       new[] { Fields.LedgerEntryKey, Fields.SheetEntryKey, Fields.TaxingAuthorityKey }).CoalesceField(Fields.AmountCollected, 0.00M)
                                                        .Join(
                                                              Entities.BillingDecision.DropAllBut(Fields.LedgerEntryKey, Fields.SheetEntryKey, Fields.BillAmount),
                                                              Fields.LedgerEntryKey, Fields.SheetEntryKey).Join(
                                                                                                                Entities.TaxingAuthority.DropAllBut(
                                                                                                                                                    Fields.Description,
                                                                                                                                                    Fields.TaxingAuthorityKey,
                                                                                                                                                    Fields.TaxingAuthorityTypeKey)
                                                                                                                        .Rename(
                                                                                                                                Fields.Description,
                                                                                                                                new FieldReference("taxing_authority_description")),
                                                                                                                Fields.TaxingAuthorityKey))
                .Restrict(InvoiceRestriction);
            // These are the editable tax collection rows: the ones these receipts are the source
            // of, limited to From equal to the ledger entry key, the same way as the collection
            // rows above.
            var collectionTaxExpression =
                Entities.BillingDecisionTaxCollection.DropAllBut(
                                                                 Fields.TaxingAuthorityKey,
                                                                 Fields.UpdateStaffKey,
                                                                 Fields.UpdateDateUtc,
                                                                 Fields.LedgerEntryKey,
                                                                 Fields.SheetEntryKey,
                                                                 Fields.CollectionSourceLedgerEntryKey,
                                                                 Fields.FromLedgerEntryKey,
                                                                 Fields.AmountCollected).Restrict(Fields.FromLedgerEntryKey == Fields.LedgerEntryKey).Restrict(
                                                                                                                                                              Fields
                                                                                                                                                                  .CollectionSourceLedgerEntryKey
                                                                                                                                                                  .In(
                                                                                                                                                                      ledgerEntryKeys));
            // The first two names are also the tables that BuildModelsForDataBinding reads. The
            // collection and tax collection names must match the tables prepared by FillSchema in
            // the constructor, so that the merge fills them in place.
            return new[]
            {
                new TableQuery("Ledger_Entry", ledgerEntryExpression),
                new TableQuery("Ledger_Entry_Application", applicationExpression),
                new TableQuery("Billing_Decision", collectionAmounts),
                new TableQuery("Billing_Decision_Collection", collectionAmountsExpression),
                new TableQuery("Billing_Decision_Taxing_Authority", collectionTaxAmounts),
                new TableQuery("Billing_Decision_Tax_Collection", collectionTaxExpression)
            };
        }

        /// <summary>
        /// Adds descriptive columns through inner joins to sheet entry, client, engagement,
        /// engagement template, staff, activity and activity method, and through left joins to
        /// project and project template, so that a missing project keeps the row. The activity join
        /// is limited to the Time activity class, so billing decisions on sheet entries of other
        /// activity classes fall out of both queries that use this method.
        /// </summary>
        [NotNull]
        private static Expression JoinInSheetEntry(Expression input)
        {
            return input.Join(
                              Entities.SheetEntry.DropAllBut(
                                                             Fields.SheetEntryKey,
                                                             Fields.EntryDate,
                                                             Fields.SheetEntryTypeKey,
                                                             Fields.ClientKey,
                                                             Fields.ProjectKey,
                                                             Fields.StaffKey,
                                                             Fields.ActivityKey,
                                                             Fields.EngagementKey), Fields.SheetEntryKey).Join(
                                                                                                               Entities
                                                                                                                   .Client
                                                                                                                   .DropAllBut(
                                                                                                                               Fields.ClientKey,
                                                                                                                               Fields.ClientId,
                                                                                                                               new FieldReference(
                                                                                                                                                  "client_id_sortable")),
                                                                                                               Fields.ClientKey).Join(
                                                                                                                                      Entities.Engagement
                                                                                                                                              .DropAllBut(
                                                                                                                                                          Fields.EngagementKey,
                                                                                                                                                          Fields.EngagementTemplateKey),
                                                                                                                                      Fields.EngagementKey).Join(
                                                                                                                                                                 Entities.EngagementTemplate.DropAllBut(
                                                                                                                                                                                                        Fields
                                                                                                                                                                                                            .EngagementTemplateKey,
                                                                                                                                                                                                        Fields
                                                                                                                                                                                                            .EngagementTemplateId,
                                                                                                                                                                                                        new FieldReference("engagement_template_id_sortable")),
                                                                                                                                                                 Fields.EngagementTemplateKey)
                                                                                                                                 .Join(
                                                                                                                                       Entities.Staff.DropAllBut(Fields.StaffKey, Fields.StaffId, new FieldReference("staff_id_sortable")),
                                                                                                                                       Fields.StaffKey).Join(
                                                                                                                                                             Entities.Activity.Restrict(Fields.ActivityClassKey == ActivityClass.Time).DropAllBut(
                                                                                                                                                                                                                                                  Fields.ActivityKey,
                                                                                                                                                                                                                                                  Fields.ActivityId,
                                                                                                                                                                                                                                                  Fields.ActivityMethodKey,
                                                                                                                                                                                                                                                  new FieldReference("activity_id_sortable")),
                                                                                                                                                             Fields.ActivityKey).Join(
                                                                                                                                                                                      Entities.ActivityMethod
                                                                                                                                                                                              .DropAllBut(
                                                                                                                                                                                                          Fields.ActivityMethodKey,
                                                                                                                                                                                                          Fields.Description)
                                                                                                                                                                                              .Rename(
                                                                                                                                                                                                      Fields.Description,
                                                                                                                                                                                                      new FieldReference(
                                                                                                                                                                                                                         "activity_method_description")),
                                                                                                                                                                                      Fields.ActivityMethodKey)
                                                                                                                                                  .LeftJoin(
                                                                                                                                                            Entities.Project.DropAllBut(
                                                                                                                                                                                        Fields.ProjectKey,
                                                                                                                                                                                        Fields
                                                                                                                                                                                            .ProjectTemplateKey),
                                                                                                                                                            Fields.ProjectKey)
                                                                                                                                                  .LeftJoin(
                                                                                                                                                            Entities.ProjectTemplate.DropAllBut(
                                                                                                                                                                                                Fields.ProjectTemplateKey,
                                                                                                                                                                                                Fields.ProjectTemplateId,
                                                                                                                                                                                                new FieldReference("project_template_id_sortable")),
                                                                                                                                                            Fields.ProjectTemplateKey);
        }

        /// <summary>
        /// Adds one message for each application whose applied amount fails the range check against
        /// 0 and the model's balance. The message is given the model description, the two bounds
        /// formatted as currency and a line break. It checks only application-level amounts, not
        /// detail amounts, and it does not clear earlier errors.
        /// </summary>
        public void Validate()
        {
            // The language selects the message text, and the format provider is used to format the
            // currency bounds.
            CultureInfo language = _dataService.LanguageProvider.Language;
            IFormatProvider dateTimeFormat = _dataService.GetFormatProvider();
            foreach (LedgerEntryApplicationModel model in LedgerEntryApplications)
            {
                if (!MathInPractice.InRange(model.AppliedAmount, 0M, model.Balance))
                {
                    _errors.Add(
                                StringFormatter.Format(
                                                       PracticeSchemaStrings.AppliedAmountModelLoader_AppliedAmountRangeError(language),
                                                       model.Description,
                                                       0M.FormatCurrency(dateTimeFormat),
                                                       model.Balance.FormatCurrency(dateTimeFormat),
                                                       Environment.NewLine));
                }
            }
        }

        /// <summary>
        /// This method exports the changes to the database.
        /// </summary>
        public void Save()
        {
            // A loader with no model edits returns here without validating or writing, and keeps
            // any errors from an earlier attempt.
            if (!HasChanges)
            {
                return;
            }
            // Clearing first means HasErrors reflects only this attempt, including the result of
            // Validate below.
            _errors.Clear();

            Validate();
            if (!HasErrors)
            {
                // GetChanges first writes the tax totals into _dataSource and then returns copies,
                // so the update receives the copied tables.
                DataSet changes = GetChanges();
                // DataSet.HasChanges is true when any row is Added, Modified or Deleted. A copy
                // that holds only unchanged rows is not sent.
                if (changes.HasChanges())
                {
                    // The data service reports failures through the returned set. Those errors are
                    // turned into messages in the current language.
                    DataSet errorSet = _dataService.Update(changes);
                    if (errorSet.HasErrors)
                    {
                        _errors.AddRange(errorSet.GetErrors(_dataService.LanguageProvider.Language));
                    }
                }
                // The dirty flag is cleared only when both validation and the update ran without
                // errors, so a failed save can be fixed and tried again.
                if (!HasErrors)
                {
                    _hasChanges = false;
                }
            }
        }

        /// <summary>
        /// This method packages the changes and returns a collection of tables conforming
        /// to the proper schema that represents the changes to the ledger applications,
        /// the collections, and the tax collections.
        /// </summary>
        /// <returns>A dataset that may contain changes</returns>
        [NotNull]
        public DataSet GetChanges()
        {
            // This must run before the collection table is copied, so that the copy carries the
            // current sales and service tax totals.
            UpdateSalesAndServiceTaxBuckets();
            DataSet result = new DataSet {Locale = CultureInfo.InvariantCulture};
            // Works on a copy, so the zero-row deletions below and the call that follows change
            // only the returned set, not _dataSource.
            DataTable bdcTable = _dataSource.Tables["Billing_Decision_Collection"].Copy();
            result.Tables.Add(bdcTable);
            BillingDecisionCollection.UpdateCollectedColumnAndDeleteZeroAmountRecords(bdcTable);

            DataTable taxCollectionTable = _dataSource.Tables["Billing_Decision_Tax_Collection"].Copy();
            result.Tables.Add(taxCollectionTable);
            // The loop runs backwards because deleting an Added row removes it from Rows, which
            // shifts every later index. Rows loaded from the database are only marked Deleted
            // instead.
            for (int i = taxCollectionTable.Rows.Count - 1; i >= 0; i--)
            {
                DataRow taxRow = taxCollectionTable.Rows[i];
                decimal zero = 0.00M;
                // decimal.Equals(object) is true only for a boxed decimal of value zero, whatever
                // its scale (0M equals 0.00M). A DBNull amount is therefore kept.
                if (zero.Equals(taxRow[BillingDecisionTaxCollectionEntity.AmountCollected]))
                {
                    taxRow.Delete();
                }
            }

            // The same rule applies to applications. An untouched placeholder with 0 is removed
            // outright, while a stored application set to 0 is marked Deleted in the copy.
            DataTable applicationTable = _dataSource.Tables["Ledger_Entry_Application"].Copy();
            result.Tables.Add(applicationTable);
            for (int i = applicationTable.Rows.Count - 1; i >= 0; i--)
            {
                DataRow applicationRow = applicationTable.Rows[i];
                decimal zero = 0.00M;
                if (zero.Equals(applicationRow[LedgerEntryApplicationEntity.AppliedAmount]))
                {
                    applicationRow.Delete();
                }
            }
            return result;
        }

        /// <summary>
        /// For each collection row that has tax models, adds up the applied amounts by authority
        /// type: Sales goes into the sales total, and every other type into the service total. For
        /// example, sales 5.00 and 2.50 plus service 3.00 give SalesTaxCollected 7.50 and
        /// ServiceTaxCollected 3.00.
        /// </summary>
        private void UpdateSalesAndServiceTaxBuckets()
        {
            foreach (var pair in _bdcToTaxModelRecordMap)
            {
                decimal salesTax = 0M;
                decimal serviceTax = 0M;
                foreach (var taxModel in pair.Value)
                {
                    if (taxModel.TaxingAuthorityType == TaxingAuthorityType.Sales)
                    {
                        salesTax += taxModel.AppliedAmount;
                    }
                    else
                    {
                        serviceTax += taxModel.AppliedAmount;
                    }
                }

                DataRow bdcRow = pair.Key;
                // A value is written only when it differs, so a row whose totals did not change is
                // not marked as Modified by this step. object.Equals compares the boxed decimals
                // by value, so 7.5 equals 7.50, but DBNull differs from 0 and is overwritten.
                if (!Equals(bdcRow[BillingDecisionCollectionEntity.SalesTaxCollected], salesTax))
                {
                    bdcRow[BillingDecisionCollectionEntity.SalesTaxCollected] = salesTax;
                }
                if (!Equals(bdcRow[BillingDecisionCollectionEntity.ServiceTaxCollected], serviceTax))
                {
                    bdcRow[BillingDecisionCollectionEntity.ServiceTaxCollected] = serviceTax;
                }
            }
        }

        /// <summary>
        /// Get an indicator on whether the model has unsaved changes.
        /// </summary>
        public bool HasChanges => _hasChanges;

        /// <summary>
        /// Get an indicator on whether the model is in an error state.
        /// </summary>
        public bool HasErrors => _errors.Count > 0;
        
        /// <summary>
        /// Get a list of error messages based on the state of the model.
        /// </summary>
        [NotNull]
        public IList<string> Errors => _errors;

        /// <summary>
        /// Get a bindable list of ledger entry applications.
        /// </summary>
        [NotNull]
        public BindingList<LedgerEntryApplicationModel> LedgerEntryApplications => _ledgerEntryApplications;
    }
}
