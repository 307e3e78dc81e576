/*
 * Enforces that non-sufficient-funds ledger entry applications are distributed correctly to
 * billing decision collections and their tax collections. Two violation queries, one over each
 * view, are each narrowed to the proposed changes. When either yields a query, a deferred
 * integrity test loads the flagged rows and turns each row's corrective action into a pending
 * delete, insert or update. The resulting change set goes to a triggered action. Its callback
 * formats the first error into a message and throws it as a constraint violation.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataService;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Server.TableModules.Constraints
{
	/// <summary>
	/// Marks the class so its scheduler methods are discovered through the attributes on each
	/// method.
	/// </summary>
	[ContainsConstraintSchedulers]
	internal static class LedgerEntryApplicationConstraintsNSF
	{
		[SchedulesTestOf(LedgerEntryApplicationEntity._TableName)]
		[MayScheduleChangesTo(BillingDecisionCollectionEntity._TableName)]
		[MayScheduleChangesTo(BillingDecisionTaxCollectionEntity._TableName)]
		public static void CheckNonSufficientFundsProperlyDistributedToBillingDecisionCollection(CommonRequestContext context, [NotNull] DataSet changes)
		{
			// Both descriptors are built on every call and are captured by the delegates below, so
			// the later throw reports rows against the same descriptors that found them.
			ConstraintViolationQueryDescriptor queryDescriptor = BuildQueryDescriptor();
			Expression violations = queryDescriptor.GetViolationQueryFilteredByProposedChanges(changes);
			ConstraintViolationQueryDescriptor taxQueryDescriptor = BuildTaxQueryDescriptor();
			Expression taxViolations = taxQueryDescriptor.GetViolationQueryFilteredByProposedChanges(changes);

			// Cast to object so the null test compares references and skips any equality operator
			// Expression may define. A null query means the changes cannot affect that view, and
			// the check stops only when neither view is affected.
			if ((object)violations == null && (object)taxViolations == null)
				return;

			// The lambdas capture violations, taxViolations and both descriptors, so the query
			// work runs only when the integrity test is executed.
			context.AddIntegrityConstraintTest(delegate
				{
					DataSet violationsDataSet = FindViolations(context, violations, taxViolations);
					DataTable violationsTable = violationsDataSet.Tables[BillingDecisionCollectionEntity._TableName];
					DataTable taxViolationsTable = violationsDataSet.Tables[BillingDecisionTaxCollectionEntity._TableName];

					// A null result means no row needed a delete, insert or update, so no
					// triggered action is registered.
					DataSet errorsDataSet = PrepareCorrections(violationsDataSet, context);
					if (errorsDataSet == null)
						return;

					context.AddTriggeredAction(errorsDataSet, delegate(DataSet errorsDS)
						{
							// The callback's data set is read for its first error, which is
							// inserted into the localized distribution message.
							string notSufficientFundsError = ServerStrings.LedgerEntryApplicationConstraintsNSF_DistributeError(context.DataService.LanguageProvider.Language).Format(errorsDS.GetFirstError());
							queryDescriptor.BuildAndThrowDataConstraintViolation(violationsTable, notSufficientFundsError);
							taxQueryDescriptor.BuildAndThrowDataConstraintViolation(taxViolationsTable, notSufficientFundsError);
							// Reached only if neither descriptor call above threw, so the error is
							// always raised.
							throw new InvalidOperationException(notSufficientFundsError);
						});
				});
		}

		private static ConstraintViolationQueryDescriptor BuildQueryDescriptor()
		{
			// Each row of this view carries the key of a collection source ledger entry that is
			// tied to the changed applications through the relationships below.
			var ledgerEntriesNSFNotProperlyCollected = new PhysicalTableReference("vv_Billing_Decision_Collection_NSF_Properly_Collected");

			// The same key field is matched against both the from and to ledger entry keys of an
			// application. Changing either side of an application can therefore select the row.
			return new ConstraintViolationQueryDescriptor(ledgerEntriesNSFNotProperlyCollected,
				// FromLedgerEntryKey
				// ToLedgerEntryKey
				new EntityRelationship(Fields.CollectionSourceLedgerEntryKey, LedgerEntryApplicationEntity.Instance, Fields.FromLedgerEntryKey),
				new EntityRelationship(Fields.CollectionSourceLedgerEntryKey, LedgerEntryApplicationEntity.Instance, Fields.ToLedgerEntryKey),
				new EntityRelationship(Fields.CollectionSourceLedgerEntryKey, BillingDecisionCollectionEntity.Instance));
		}

		private static ConstraintViolationQueryDescriptor BuildTaxQueryDescriptor()
		{
			var ledgerEntriesNSFNotProperlyCollected = new PhysicalTableReference("vv_Billing_Decision_Tax_Collection_NSF_Properly_Collected");

			return new ConstraintViolationQueryDescriptor(ledgerEntriesNSFNotProperlyCollected,
				// FromLedgerEntryKey
				// ToLedgerEntryKey
				new EntityRelationship(Fields.CollectionSourceLedgerEntryKey, LedgerEntryApplicationEntity.Instance, Fields.FromLedgerEntryKey),
				new EntityRelationship(Fields.CollectionSourceLedgerEntryKey, LedgerEntryApplicationEntity.Instance, Fields.ToLedgerEntryKey),
				new EntityRelationship(Fields.CollectionSourceLedgerEntryKey, BillingDecisionCollectionEntity.Instance));
		}

		private static DataSet FindViolations(CommonRequestContext context, Expression violations, Expression taxViolations)
		{
			// Invariant culture keeps value formatting and comparison in this scratch data set
			// independent of the server's locale.
			var violationsDataSet = new DataSet { Locale = CultureInfo.InvariantCulture };
			BillingDecisionCollectionEntity bdcEntity = BillingDecisionCollectionEntity.Instance;
			bdcEntity.FillSchema(violationsDataSet, false);
			// The query results must fit the persisted columns plus the extra corrective_action
			// column, which the views are expected to supply.
			DataTable violationsTable = bdcEntity.RemoveNonPersistedColumns(violationsDataSet);
			violationsTable.Columns.Add("corrective_action", typeof(string));

			context.DataService.CreateDataAdapter(violationsDataSet, bdcEntity.TableName).FillFromQuery(violationsDataSet, violations);

			BillingDecisionTaxCollectionEntity bdtcEntity = BillingDecisionTaxCollectionEntity.Instance;
			bdtcEntity.FillSchema(violationsDataSet, false);
			DataTable violationsTable2 = bdtcEntity.RemoveNonPersistedColumns(violationsDataSet);
			violationsTable2.Columns.Add("corrective_action", typeof(string));

			// Both tables share one data set, so a single GetChanges call later collects
			// corrections for both.
			context.DataService.CreateDataAdapter(violationsDataSet, bdtcEntity.TableName).FillFromQuery(violationsDataSet, taxViolations);
			
			return violationsDataSet;
		}

		private static DataSet PrepareCorrections(DataSet violationsDataSet, CommonRequestContext context)
		{
			MakeCorrections(violationsDataSet, context, BillingDecisionCollectionEntity._TableName,
				new DataColumnDescriptor[]
				{
					BillingDecisionCollectionEntity.BillAmountCollected,
					BillingDecisionCollectionEntity.SurchargeCollected,
					BillingDecisionCollectionEntity.DiscountCollected,
					BillingDecisionCollectionEntity.SalesTaxCollected,
					BillingDecisionCollectionEntity.ServiceTaxCollected,
					BillingDecisionCollectionEntity.Collected
				});

			MakeCorrections(violationsDataSet, context, BillingDecisionTaxCollectionEntity._TableName,
				new DataColumnDescriptor[] { BillingDecisionTaxCollectionEntity.AmountCollected });

			// GetChanges returns only rows whose state is not Unchanged, or null when there are
			// none.
			return violationsDataSet.GetChanges();
		}

		/// <summary>
		/// Turns each fetched row's corrective_action into a row state so the data set describes
		/// the edits to apply. For an update, each listed column ends with its fetched value but is
		/// marked changed. Other values throw a ConstraintException naming the action.
		/// </summary>
		private static void MakeCorrections(DataSet violationsDataSet, CommonRequestContext context,
			string tableName, IEnumerable<DataColumnDescriptor> decimalColumns)
		{
			DataTable violationTable = violationsDataSet.Tables[tableName];
			// Select() returns a snapshot array, so deleting rows inside the loop does not disturb
			// iteration.
			foreach (DataRow row in violationTable.Select())
			{
				var action = (string)row["corrective_action"];
				switch (action)
				{
					case "DELETE":
						row.Delete();
						continue;
					case "INSERT":
						// Continue skips the AcceptChanges below, which would otherwise reset the
						// Added state to Unchanged.
						DataSetToolsInPractice.MakeRowStateAdded(row);
						continue;
					case "UPDATE":
						// The fetched value minus one cent becomes the stored original once
						// changes are accepted.
						foreach (var colDescriptor in decimalColumns)
						{
							var col = (string)colDescriptor;
							row[col] = (decimal)row[col] - 0.01M;
						}
						break;
					default:
						throw new ConstraintException(ServerStrings.LedgerEntryApplicationConstraintsNSF_CorrectiveActionError(context.DataService.LanguageProvider.Language).Format(action));
				}
	
				// Only the UPDATE case gets here. Accepting now makes the lowered values the
				// originals.
				row.AcceptChanges();

				// Restoring the cent leaves the current values equal to the fetched ones, with the
				// row marked Modified. For example, 50.00 is lowered to 49.99, accepted, and
				// raised back to 50.00.
				foreach (var colDescriptor in decimalColumns)
				{
					var col = (string) colDescriptor;
					row[col] = (decimal) row[col] + 0.01M;
				}
			}
		}
	}
}
