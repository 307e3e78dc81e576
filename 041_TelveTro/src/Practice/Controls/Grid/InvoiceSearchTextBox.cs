/*
 * Shows a drop-down search over invoices, with the invoice number as the displayed text and the
 * invoice key as the value. The rows are limited to posted invoices whose open amount is not zero,
 * and they can be narrowed to one client. The constructor builds the columns, wires the
 * autocompleter, turns off add, edit and delete, and calls FinishConstructorInitialization only
 * after all of that is set. The ClientKey setter is the only caller of RebuildSystemFilter shown
 * here, so SystemFilter is first assigned by this class when ClientKey is set.
 */
using System;
using System.Collections.Generic;

using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;

using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.AutoComplete;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.AutoComplete;

namespace TelveTro.Practice.Controls.Grid
{
	public class InvoiceSearchTextBox : SearchUltraTextEditor
	{
		private Int32? _clientKey;

		#region Constructor
		public InvoiceSearchTextBox()
		{
			InitializerInformation = new DropDownSearchFilterIntializer
			{
				MinimumSize = new System.Drawing.Size(250, 200),
				Entity = InvoiceEntity.Instance
			};
			BuildColumnDescriptors();
			SearchTextParent.AutoCompleter = new InvoiceAutoCompleter();
			SearchTextParent.TableName = InvoiceEntity._TableName;
			SearchTextParent.ChildKeyMember = "invoice_KEY";
			SearchTextParent.ChildDescriptionMember = "invoice_number";
			UseDescriptionForDisplayMember = true;

			OnTheFlyStrings = new InvoiceOnTheFlyStrings();

			AllowAdd = false;
			AllowEdit = false;
			AllowDelete = false;
			FinishConstructorInitialization();
			InitializeLayout += new InitializeLayoutEventHandler(InvoiceSearchTextBox_InitializeLayout);
		}

		/// <summary>
		/// Looks up the balance column by InvoiceEntity.PostedOpenAmount in the first band and
		/// gives it a Billing implied-decimal calculator. That column must therefore stay among the
		/// descriptors built in BuildColumnDescriptors.
		/// </summary>
		private static void InvoiceSearchTextBox_InitializeLayout(Object sender, InitializeLayoutEventArgs e)
		{
			UltraGridBand band = e.Layout.Bands[0];
			GridEffects.SetColumnCalculator(band.Columns[InvoiceEntity.PostedOpenAmount],
											ImpliedDecimalType.Billing,
											false,
											null,
											null,
											null);
		}
		#endregion

		private void BuildColumnDescriptors()
		{
			// Clearing first means PerformTranslation can call this again to pick up translated
			// headers without adding the columns a second time.
			InitializerInformation.Columns.Clear();
			InitializerInformation.Columns.AddRange(new[]
			{
				new GridColumnDescriptor(InvoiceEntity.InvoiceKeyColumnDescriptor)
					{ IsKeyValue = true },
				new GridColumnDescriptor( InvoiceEntity.InvoiceNumberColumnDescriptor )
					{ Label = ControlStrings.InvoiceSearchTextBox_InvNumberColumnHeader, Width = 40 },
				new GridColumnDescriptor( InvoiceEntity.ClientClientIdColumnDescriptor )
					{ Label = ControlStrings.InvoiceSearchTextBox_IDColumnHeader, SortOption = GridColumnSortOption.Normal, Width = 60 },
				new GridColumnDescriptor( InvoiceEntity.ReferenceColumnDescriptor )
					{ Label = ControlStrings.InvoiceSearchTextBox_ReferenceColumnHeader, Width = 50 },
				new GridColumnDescriptor( InvoiceEntity.PostedOpenAmount )
					{ Label = ControlStrings.InvoiceSearchTextBox_BalanceColumnHeader , Width = 50 }
			});
		}

		public override void PerformTranslation()
		{
			BuildColumnDescriptors();
			base.PerformTranslation();           
		}

		#region Custom Properties
		/// <summary>
		/// Gets/sets Client to filter Invoice search with.
		/// </summary>
		/// <value>
		///		<b>null</b> results in all Invoice, otherwise an 
		///		Int32 value representing a Client keys.
		///		<br/>
		///		Auto:<b>null</b>
		/// </value>
		public Int32? ClientKey
		{
			get { return _clientKey; }
			set
			{
				_clientKey = value;
				RebuildSystemFilter();
			}
		}
		#endregion

		private void RebuildSystemFilter()
		{
			var postedStaffKeyNotNull = Fields.PostedStaffKey.IsNotNull();
			var postedOpenAmountNotNil = Fields.PostedOpenAmount != 0;
			// A row qualifies only when it has a posting staff key and an open amount other than
			// zero. A negative open amount still passes this check.
			Expression postedInvoiceRestrictions = postedStaffKeyNotNull & postedOpenAmountNotNil;
			
			// Slight overkill but for future growth to account for more restrictions
			Expression completeRestriction = Expression.And(postedInvoiceRestrictions,
										                    _clientKey == null ? null : Fields.ClientKey == _clientKey.Value);
			// With ClientKey 42, the filter becomes posted, nonzero open amount and client key
			// equal to 42. With a null ClientKey, null goes in as the second operand, so no client
			// condition is built.
			SystemFilter = completeRestriction;
		}
	}
}
