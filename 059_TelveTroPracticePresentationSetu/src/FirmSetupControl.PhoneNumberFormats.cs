/*
 * Lets the firm setup screen pick a phone number format and, after a save that changed it,
 * optionally rewrite the phone numbers already stored. OnSaveSucceeded shows a task dialog.
 * Choosing Update calls UpdateExistingPhoneNumberFormats, which runs
 * UpdatePhoneNumberFormatInBatches under a modal busy indicator and passes it a ManualResetEvent
 * that the indicator's cancel callback sets. The batch method pages through two tables in key
 * order, reformats each number, writes each batch back, and gathers failed rows into an ErrorData.
 * The _phoneNumberFormatChanged flag is cleared once the prompt has been handled.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;

using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.VistaStyleTaskDialog;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Images;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.TableModules;

using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Practice.Presentation.Setup
{
	public partial class FirmSetupControl : DoubleSetupControlWithCachedList, ITranslator, ISetupScreenControl
	{
		/// <summary>
		/// Returns the collected errors, or null when no row failed; a cancelled run that had no
		/// errors also returns null.
		/// </summary>
		static ErrorData UpdatePhoneNumberFormatInBatches(ReportProgress reportProgress, WaitHandle cancelRequested, string selectedFormat)
		{
            // Create table describing tables and phone number columns to be updated, must include the schema exception for the contact phone number column
            var tablesAndColumns = new[]
            {
				new {tableName = "Contact_Phone", phoneColumn = ContactPhoneEntity.Phone, keyColumn = ContactPhoneEntity.ContactPhoneKey.ColumnName},
				new {tableName = "Interaction_Phone_Number", phoneColumn = InteractionPhoneNumberEntity.PhoneNumber, keyColumn = InteractionPhoneNumberEntity.InteractionKey.ColumnName}
			};

			IDataService ds = ServiceManager.CurrentDataService;

			var errors = new ErrorData("numbers",
				new ErrorDataColumn("Number"), new ErrorDataColumn("Exception"));
			// ReSharper disable LocalizableElement

			errors.FirstId = "";
			errors.LastId = "";

			// ReSharper restore LocalizableElement

			// Compute the expected number of phone numbers used across all tables and columns
			foreach (var tableAndColumn in tablesAndColumns)
			{
				// Row counts of both tables are summed into ExpectedCount, the total that progress
				// is reported against.
				var rowCount = ds.QueryScalar(new TableReference(tableAndColumn.tableName).SummarizeBy(new FieldReference[0]
					, new FieldReference("row_count").DefinedAs(Expression.Count()))) as int?;
				errors.ExpectedCount += rowCount ?? 0;
			}

			var cancelled = false;

			// ReSharper disable LocalizableElement

			var phoneNumberFormatter = new PhoneNumberFormatter();
			foreach (var tableAndColumn in tablesAndColumns)
			{
				var keyColumn = new FieldReference(tableAndColumn.keyColumn);
				int? lastKeyId = null;
				// The column's precision is passed to the formatter as the longest number it may
				// produce.
				int maxPhoneLength = tableAndColumn.phoneColumn.Precision;
				while (true)
				{
					// Pages by key: the first query has no restriction, and later ones fetch only
					// keys above the largest seen so far, at most 6 rows each. For keys 1 to 14
					// this gives 1–6, 7–12, 13–14, and then an empty batch that ends the loop.
					Expression source = new TableReference(tableAndColumn.tableName).Restrict(lastKeyId == null ? null : keyColumn > lastKeyId.Value)
						.Limit(6, keyColumn);

					// Get 6 records from subsequent records in that table
					var dataTable = ds.QueryTable(tableAndColumn.tableName, source);
					// ds.Update takes a DataSet, so each fetched table is wrapped in a new one
					// that is disposed after its batch.
					using (var dataSet = new DataSet {Locale = CultureInfo.InvariantCulture})
					{
						dataSet.Tables.Add(dataTable);

						// No rows mean that we are done
						if (dataTable.Rows.Count == 0)
							break;

						// Check for user cancellation
						if (cancelRequested.WaitOne(0, false))
						{
							// User requested cancellation - exit
							cancelled = true;
							// A cancel is seen only between batches; the fetched batch is left
							// unwritten, and the outer loop stops at the cancelled check.
							break;
						}

						foreach (var row in dataTable.AsEnumerable())
						{
							// Remember greatest key
							var rowKeyId = row.Field<int>(tableAndColumn.keyColumn);
							// The key advances whether or not the row later fails to save, so a
							// failing row is never fetched again and the loop still ends.
							if (lastKeyId == null || lastKeyId.Value < rowKeyId)
								lastKeyId = rowKeyId;

							var phoneNumber = (string) row[tableAndColumn.phoneColumn];
							var updatedNumber = ContactPhone.GetFormattedNumber(phoneNumber, selectedFormat, maxPhoneLength, phoneNumberFormatter).Trim();
							// Only changed rows are modified, so unchanged numbers are left
							// untouched when the batch is saved.
							if (phoneNumber != updatedNumber)
							{
								// Update the phone number
								row[tableAndColumn.phoneColumn] = updatedNumber;
							}
						}

						var errorDataSet = ds.Update(dataSet);

						if (errorDataSet.HasErrors)
						{
							foreach (var errorRow in errorDataSet.Tables[0].GetErrors())
							{
								// Each failing row is logged with its phone value and its row
								// error, or otherwise the error on its first column.
								var error = GetRowErrorOrFirstColumnError(errorRow);
								errors.AddError(errorRow[tableAndColumn.phoneColumn], error);
							}
						}
						else
						{
							// A batch counts toward progress only if none of its rows failed.
							errors.ProcessedCount += dataTable.Rows.Count;
							errors.ReportProgress(reportProgress);
						}
					}
				}

				if (cancelled)
					break;
			}

			// ReSharper restore LocalizableElement

			if (0 < errors.ErrorTable.Rows.Count)
				return errors;

			return null;
		}

		/// <summary>
		/// Each pair holds display text and a mask, and "&lt;None&gt;" maps to an empty string. The
		/// grid layout hides the Value column, so only the first string shows.
		/// </summary>
		private void AddPhoneNumberFormats()
		{
			//None is an acceptable format
			_phonenumberFormatList.Add(new KeyValuePair<string, string>("<None>", ""));

			// Standard U.S. format
			_phonenumberFormatList.Add(new KeyValuePair<string, string>("(###) ###-####", "0 (000) 000-0000"));
			_phonenumberFormatList.Add(new KeyValuePair<string, string>("###-###-####", "0-000-000-0000"));
			_phonenumberFormatList.Add(new KeyValuePair<string, string>("###.###.####", "0.000.000.0000"));
			_phonenumberFormatList.Add(new KeyValuePair<string, string>("### ### ####", "0 000 000 0000"));
		}
		private void PhoneNumberFormat_InitializeLayout(object sender, InitializeLayoutEventArgs e)
		{
			// The dropdown shows one bare column: headers are off and the Value column is hidden.
			e.Layout.Bands[0].ColHeadersVisible = false;
			foreach (UltraGridColumn col in e.Layout.Bands[0].Columns)
			{
				if (col.Key == "Value")
				{
					col.Hidden = true;
				}
			}
		}
		#region Phone Number Format
		protected override void OnSaveSucceeded()
		{
			var phoneFormat = _phonenumberFormatDropDownList.Value as string;
			// No prompt is shown when no format is selected or the format was not changed since
			// the last save.
			if (string.IsNullOrEmpty(phoneFormat) || !_phoneNumberFormatChanged)
					return;
			using (var dlg = new VistaStyleTaskDialog())
			{
				dlg.Text = SetupStrings.FirmSetupControl__PhoneNumberFormatVistaStyleDialogText;
				dlg.BoxIcon = Loader.LoadImage("warning", ResourceLoader.ImageTypes.Icon);
				dlg.DetailText = SetupStrings.FirmSetupControl__PhoneNumberFormatVistaStyleDialogDetailText.Format(
					GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Firm).Singular);
				dlg.InstructionText = SetupStrings.FirmSetupControl_PhoneNumberFormatVistaStyleDialogInstructionText;

				var taskButtons = new List<VistaStyleTaskDialog.TaskButton>
				{
					new VistaStyleTaskDialog.TaskButton(@"Update")
					{
						Image = Loader.LoadImage("Update16Color", ResourceLoader.ImageTypes.Image),
						// "Change phone number format for existing phone numbers in the data base."
						Text = SetupStrings.FirmSetupControl_PhoneNumberFormatVistaStyleDialogUpdateText
					},
					new VistaStyleTaskDialog.TaskButton(@"No Change")
					{
						Image = Loader.LoadImage("cancel16Color", ResourceLoader.ImageTypes.Image),
						// "Save settings and do not change numbers in the data base."
						Text = SetupStrings.FirmSetupControl_PhoneNumberFormatVistaStyleDialogNoChangeText
					}
				};
				dlg.TaskButtons = taskButtons.ToArray();
				dlg.CommonButtons = VistaStyleTaskDialog.CommonButton.Cancel;

				dlg.ShowDialog();

				// Cancel or closing the dialog leaves no task button key, so nothing changes; only
				// "Update" rewrites stored numbers.
				if (!String.IsNullOrEmpty(dlg.DialogResult.TaskButtonResultKey))
				{
					switch (dlg.DialogResult.TaskButtonResultKey)
					{
						case "Update":
							UpdateExistingPhoneNumberFormats();
							break;
						case "No Change":
							break;
						default:
							// Do nothing
							break;
					}
				}
			}

			// Clearing the flag means the next save will prompt only if the format is changed
			// again.
			_phoneNumberFormatChanged = false;
		}

		private void UpdateExistingPhoneNumberFormats()
		{
			// Reads the format selected at the moment the update starts, not when the dialog
			// opened.
			var selectedFormat = _phonenumberFormatDropDownList.Value.ToString();

			ErrorData errorData = null;
			// The cancel delegate sets this event, and the batch loop polls it between batches.
			using (var cancelRequested = new ManualResetEvent(false))
			{
				// Long running actions are done on a separate thread
				ThreadTools.CallWithModalBusyIndicator(
					delegate(ReportProgress reportProgress)
					{
							errorData = UpdatePhoneNumberFormatInBatches(reportProgress, cancelRequested, selectedFormat);
					}
					// Cancel the long running thread
					, delegate
					{
						cancelRequested.Set();
					}
					, ParentForm
					, null
					);
			}
			// Receives null when every row was saved.
			ErrorData.HandleError(ParentForm, errorData);
		}
		#endregion
		#region ISetupScreenControl Members

		/// <summary>
		/// Forwards the interface's Size straight to the control's own Size.
		/// </summary>
		Size ISetupScreenControl.Size
		{
			get { return Size; }
			set { Size = value; }
		}

		#endregion

		delegate void ActivateTabDelegate(FirmSetupControlTab tab);
	}
}
