/*
 * Moves the invoice wizard's settings between an invoice layout and the form's editors. The Load
 * methods set each editor from whether a control with a matching wizard tag exists in a layout
 * section. The Update methods do the reverse: they add or remove tagged controls to match the
 * checked states. Each tag string must be identical in its Load and Update pair, or a setting will
 * not survive a round trip. Missing group sections and controls are copied from _defaultLayout,
 * while the AR thru-date choice is kept in _customLayout.Options. The per-level editor arrays are
 * indexed directly by group level, from 2 to 5.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using TelveTro.Common;
using TelveTro.Common.Controls.Grid;
using TelveTro.Practice.Reports.CustomLayout;
using DataDynamics.ActiveReports;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Practice.Reports.Design
{
	/// <summary>
	/// Wizard to assist in modifying an invoice.
	/// </summary>
	internal partial class WizardInvoiceForm : WizardBaseForm
	{
		/// <summary>
		/// Each check editor is set to true only when the report header holds at least one control
		/// with the matching wizard tag. UpdateHeadingInformation writes these same tags back, so
		/// the two methods must list the same tag strings.
		/// </summary>
		private void LoadHeadingInformation(ReportSection reportHeader)
		{
			_firmNameUltraCheckEditor.CheckedValue = reportHeader.Controls.DoesWizardTagExist("heading_firm_name");
			_firmName2UltraCheckEditor.CheckedValue = reportHeader.Controls.DoesWizardTagExist("heading_firm_name_2");
			_includeTaxRegistrationNumberCheckBox.CheckedValue = reportHeader.Controls.DoesWizardTagExist("heading_firm_tax_registration_number");
			_firmPrimaryAddressUltraCheckEditor.CheckedValue = reportHeader.Controls.DoesWizardTagExist("heading_firm_primary_address");
			_firmPrimaryPhoneNumberUltraCheckEditor.CheckedValue = reportHeader.Controls.DoesWizardTagExist("heading_firm_primary_phone_number");
			_firmEmailUltraCheckEditor.CheckedValue = reportHeader.Controls.DoesWizardTagExist("heading_firm_email");
			_firmWebsiteUltraCheckEditor.CheckedValue = reportHeader.Controls.DoesWizardTagExist("heading_firm_website");

			// The logo setting spans a check editor, a text editor and a button, so it is read by
			// a shared helper instead of from a single tag.
			LoadFirmLogoInformation(reportHeader, _logoUltraCheckEditor, _logoUltraTextEditor, _logoButton);

			_clientIdUltraCheckEditor.CheckedValue = reportHeader.Controls.DoesWizardTagExist("heading_client_id");
			_clientNameUltraCheckEditor.CheckedValue = reportHeader.Controls.DoesWizardTagExist("heading_client_name");
			_clientName2UltraCheckEditor.CheckedValue = reportHeader.Controls.DoesWizardTagExist("heading_client_name_2");
			_clientContactNameUltraCheckEditor.CheckedValue = reportHeader.Controls.DoesWizardTagExist("heading_client_contact_name");
			_clientPrimaryAddressUltraCheckEditor.CheckedValue = reportHeader.Controls.DoesWizardTagExist("heading_client_primary_address");

			_invoiceNumberUltraCheckEditor.CheckedValue = reportHeader.Controls.DoesWizardTagExist("heading_invoice_number");
			_referenceNumberUltraCheckEditor.CheckedValue = reportHeader.Controls.DoesWizardTagExist("heading_reference_number");
			_invoiceDateUltraCheckEditor.CheckedValue = reportHeader.Controls.DoesWizardTagExist("heading_invoice_date");
			_invoiceDueDateUltraCheckEditor.CheckedValue = reportHeader.Controls.DoesWizardTagExist("heading_invoice_due_date");
			_dividerLineUltraCheckEditor.CheckedValue = reportHeader.Controls.DoesWizardTagExist("heading_invoice_divider_line");
			_leadInTextUltraCheckEditor.CheckedValue = reportHeader.Controls.DoesWizardTagExist("heading_invoice_lead_in_text");
			_includeNotTaxInvoiceDistinctionCheckBox.CheckedValue = reportHeader.Controls.DoesWizardTagExist("heading_invoice_not_tax_text");
		}

		/// <summary>
		/// Walks group levels 2 through 5 and stops at the first level that has no predefined
		/// group. Levels after a gap are never loaded: with groups only at levels 2 and 4, only
		/// level 2 fills its editors. Editors for unloaded levels keep whatever values they already
		/// had.
		/// </summary>
		private void LoadBillingInformation(CustomReportLayout invoiceLayout)
		{
			for (int groupByLevel = 2; groupByLevel <= 5; ++groupByLevel)
			{
				PredefinedReportGroup predefinedReportGroup = FindGroupBy(invoiceLayout, groupByLevel);
				if (predefinedReportGroup == null)
				{
					break;
				}

				ReportSection reportSection = invoiceLayout.GetInvoiceGroupHeaderSection(groupByLevel);
				_groupByControls[groupByLevel].Value = predefinedReportGroup.GroupBy;
				// The show-units and show-amounts check boxes reflect whether that level's group
				// header section holds controls with those tags.
				_showUnitsControls[groupByLevel].Checked = reportSection.Controls.DoesWizardTagExist(ShowUnitsWizardTag);
				_showAmountsControls[groupByLevel].Checked = reportSection.Controls.DoesWizardTagExist(ShowAmountsWizardTag);
				// The taxable check box is only read, and written back in UpdateGroupBy, when
				// IsGarrirel is set. Otherwise it keeps its current state.
				if (IsGarrirel)
					_showTaxableControls[groupByLevel].Checked = reportSection.Controls.DoesWizardTagExist(ShowTaxableWizardTag);
			}
			// The detail fields are loaded after all group levels, from the section named
			// "Detail".
			LoadDetailFieldsInformation(invoiceLayout.Sections["Detail"]);
		}

		/// <summary>
		/// Does nothing when the detail section has no controls, so the rows keep their current
		/// Selected and SortOrder values. Otherwise it makes two passes. The first marks each row
		/// whose Field is a wizard tag in the section and builds a list of field names ordered by
		/// the position of their first control. The second writes each selected row's position in
		/// that list to SortOrder.
		/// </summary>
		private void LoadDetailFieldsInformation(ReportSection detail)
		{
			if (detail.Controls.Count > 0)
			{
				// The two lists are parallel: index i in detailsCreatedLocations holds the
				// location of the field name at index i in detailsCreated.
				ArrayList detailsCreated = new ArrayList();
				ArrayList detailsCreatedLocations = new ArrayList();
				// first mark all the fields checked that are on the report
				foreach (UltraDataRow ultraDataRow in _detailSelectionListPanel.UltraDataSourceRows)
				{
					string fieldName = (string) ultraDataRow["Field"];
					ReportControl[] reportControls = detail.Controls.FindByWizardTag(fieldName);
					if (reportControls.Length > 0)
					{
						ultraDataRow["Selected"] = true;
						// add these fields to a list in sorted order
						ARControl control = reportControls[0].Control;
						// lastControlOnLine becomes true once the field has been inserted ahead of
						// an existing entry. If it stays false, the control sorts after every
						// entry so far and is appended. Example: with one entry at (1.0, 0.5), a
						// control at (0.2, 0.5) has the same Y and a smaller X, so it is inserted
						// at index 0.
						bool lastControlOnLine = false;
						for (int i = 0; i < detailsCreated.Count; i++)
						{
							PointF pointF = (PointF) detailsCreatedLocations[i];
							// Entries are ordered top to bottom, then left to right. The Y
							// comparison uses exact float equality, so two controls whose Y
							// differs even slightly are ordered by Y alone.
							if (control.Location.Y < pointF.Y || (control.Location.Y.Equals(pointF.Y) && control.Location.X < pointF.X))
							{
								detailsCreated.Insert(i, fieldName);
								detailsCreatedLocations.Insert(i, control.Location);
								lastControlOnLine = true;
								break;
							}
						}
						if (!lastControlOnLine)
						{
							detailsCreated.Add(fieldName);
							detailsCreatedLocations.Add(control.Location);
						}
					}
				}

				// add the fields that were checked to the grid in sorted order
				foreach (UltraDataRow ultraDataRow in _detailSelectionListPanel.UltraDataSourceRows)
				{
					// Rows are read again because the first pass may have set Selected on rows it
					// had not yet sorted against later ones. Only when the whole list is built are
					// the positions final.
					if ((bool) ultraDataRow["Selected"])
					{
						string fieldName = (string) ultraDataRow["Field"];
						// SortOrder is the zero-based position in the location order. A row that
						// was already Selected but has no control in the section gets -1, because
						// IndexOf returns -1 for a name it does not find.
						ultraDataRow["SortOrder"] = detailsCreated.IndexOf(fieldName);
					}
				}
			}
		}

		/// <summary>
		/// The recap subreport is looked up in the invoice footer, while the ledger, aging and
		/// dunning messages are looked up in the report footer. The thru-date combo is read from
		/// _customLayout options, not from invoiceLayout.
		/// </summary>
		private void LoadArInformation(CustomReportLayout invoiceLayout)
		{
			ReportSection invoiceFooter = invoiceLayout.Sections["InvoiceFooter"];
			ReportSection reportFooter = invoiceLayout.Sections["ReportFooter"];
			SetSubReportCheckEditor(invoiceFooter, "ar_recap", _arRecapUltraCheckEditor);
			SetSubReportCheckEditor(reportFooter, "ar_ledger", _arLedgerUltraCheckEditor);
			SetSubReportCheckEditor(reportFooter, "ar_aging", _arAgingUltraCheckEditor);
			_arDunningMessagesUltraCheckEditor.CheckedValue = reportFooter.Controls.DoesWizardTagExist("dunning_messages");
			_arThruDateComboBox.SelectedValue = _customLayout.Options.DetailLineBasedOn;
		}

		/// <summary>
		/// Finds the controls with the give wizard tag and sets up the checkbox to indicate the sub report and store it on Tag.
		/// </summary>
		private static void SetSubReportCheckEditor(ReportSection reportSection, string wizardTag, Infragistics.Win.UltraWinEditors.UltraCheckEditor checkEditor)
		{
			// Tag is set only when the box ends up checked. If several matching controls carry a
			// SubReportGuid, the last one wins. When the box is unchecked, or no control has a
			// guid, Tag keeps its earlier value. UpdateArInformation later passes that value on to
			// UpdateSubReport.
			checkEditor.CheckedValue = reportSection.Controls.DoesWizardTagExist(wizardTag);
			if (checkEditor.Checked)
			{
				ReportControl[] reportControls = reportSection.Controls.FindByWizardTag(wizardTag);
				foreach (ReportControl reportControl in reportControls)
				{
					if (reportControl.SubReportGuid != null)
					{
						checkEditor.Tag = reportControl.SubReportGuid;
					}
				}
			}
		}

		/// <summary>
		/// Reads every pay stub option independently of the main pay_stub tag.
		/// UpdatePayStubInformation, by contrast, ties each option to the main check box.
		/// </summary>
		private void LoadPayStubInformation(ReportSection reportFooter)
		{
			_includePayStubUltraCheckEditor.CheckedValue = reportFooter.Controls.DoesWizardTagExist("pay_stub");
			_payStubClientIdUltraCheckEditor.CheckedValue = reportFooter.Controls.DoesWizardTagExist("pay_stub_client_id");
			_payStubClientNameUltraCheckEditor.CheckedValue = reportFooter.Controls.DoesWizardTagExist("pay_stub_client_name");
			_payStubClientPhoneNumberUltraCheckEditor.CheckedValue = reportFooter.Controls.DoesWizardTagExist("pay_stub_client_primary_phone_number");
			_payStubInvoiceNumberUltraCheckEditor.CheckedValue = reportFooter.Controls.DoesWizardTagExist("pay_stub_invoice_number");
			_payStubReferenceNumberUltraCheckEditor.CheckedValue = reportFooter.Controls.DoesWizardTagExist("pay_stub_reference_number");
			_payStubInvoiceDateUltraCheckEditor.CheckedValue = reportFooter.Controls.DoesWizardTagExist("pay_stub_invoice_date");
			_payStubInvoiceDueDateUltraCheckEditor.CheckedValue = reportFooter.Controls.DoesWizardTagExist("pay_stub_invoice_due_date");
			_payStubAmountDueUltraCheckEditor.CheckedValue = reportFooter.Controls.DoesWizardTagExist("pay_stub_amount_due");
			_payStubAmountEnclosedLineUltraCheckEditor.CheckedValue = reportFooter.Controls.DoesWizardTagExist("pay_stub_amount_enclosed");
			_payStubCreditCardPaymentUltraCheckEditor.CheckedValue = reportFooter.Controls.DoesWizardTagExist("pay_stub_credit_card");
			_payStubArTermsUltraCheckEditor.CheckedValue = reportFooter.Controls.DoesWizardTagExist(pay_stub_ar_terms);
		}

		/// <summary>
		/// Mirrors LoadHeadingInformation: for each tag, UpdateReportControls receives the matching
		/// editor's checked state for the report header.
		/// </summary>
		private void UpdateHeadingInformation(CustomReportLayout invoiceLayout)
		{
			ReportSection reportHeader = invoiceLayout.Sections["ReportHeader"];
			ActiveReport invoiceReport = invoiceLayout.Report;
			UpdateReportControls(invoiceReport, reportHeader, "heading_firm_name", _firmNameUltraCheckEditor.Checked);
			UpdateReportControls(invoiceReport, reportHeader, "heading_firm_name_2", _firmName2UltraCheckEditor.Checked);
			UpdateReportControls(invoiceReport, reportHeader, "heading_firm_tax_registration_number", _includeTaxRegistrationNumberCheckBox.Checked);
			UpdateReportControls(invoiceReport, reportHeader, "heading_firm_primary_address", _firmPrimaryAddressUltraCheckEditor.Checked);
			UpdateReportControls(invoiceReport, reportHeader, "heading_firm_primary_phone_number", _firmPrimaryPhoneNumberUltraCheckEditor.Checked);
			UpdateReportControls(invoiceReport, reportHeader, "heading_firm_email", _firmEmailUltraCheckEditor.Checked);
			UpdateReportControls(invoiceReport, reportHeader, "heading_firm_website", _firmWebsiteUltraCheckEditor.Checked);

			// The logo's tagged controls are shown or removed first; then
			// UpdateFirmLogoInformation applies the logo details held in the text editor.
			UpdateReportControls(invoiceReport, reportHeader, heading_firm_logo, _logoUltraCheckEditor.Checked);
			UpdateFirmLogoInformation(reportHeader, _logoUltraCheckEditor, _logoUltraTextEditor, invoiceReport);

			UpdateReportControls(invoiceReport, reportHeader, "heading_client_id", _clientIdUltraCheckEditor.Checked);
			UpdateReportControls(invoiceReport, reportHeader, "heading_client_name", _clientNameUltraCheckEditor.Checked);
			UpdateReportControls(invoiceReport, reportHeader, "heading_client_name_2", _clientName2UltraCheckEditor.Checked);
			UpdateReportControls(invoiceReport, reportHeader, "heading_client_contact_name", _clientContactNameUltraCheckEditor.Checked);
			UpdateReportControls(invoiceReport, reportHeader, "heading_client_primary_address", _clientPrimaryAddressUltraCheckEditor.Checked);

			UpdateReportControls(invoiceReport, reportHeader, "heading_invoice_number", _invoiceNumberUltraCheckEditor.Checked);
			UpdateReportControls(invoiceReport, reportHeader, "heading_reference_number", _referenceNumberUltraCheckEditor.Checked);
			UpdateReportControls(invoiceReport, reportHeader, "heading_invoice_date", _invoiceDateUltraCheckEditor.Checked);
			UpdateReportControls(invoiceReport, reportHeader, "heading_invoice_due_date", _invoiceDueDateUltraCheckEditor.Checked);
			UpdateReportControls(invoiceReport, reportHeader, "heading_invoice_divider_line", _dividerLineUltraCheckEditor.Checked);
			UpdateReportControls(invoiceReport, reportHeader, "heading_invoice_lead_in_text", _leadInTextUltraCheckEditor.Checked);
			UpdateReportControls(invoiceReport, reportHeader, "heading_invoice_not_tax_text", _includeNotTaxInvoiceDistinctionCheckBox.Checked);
		}

		/// <summary>
		/// Handles each level from 2 to 5 on its own, with no stop at the first gap, unlike
		/// LoadBillingInformation. A level set to the none value loses its group and both sections.
		/// Any other choice makes sure a group exists and then updates it. The detail fields are
		/// written after all the levels.
		/// </summary>
		private void UpdateBillingInformation(CustomReportLayout invoiceLayout)
		{
			// These are the only tags a freshly inserted group header may keep. The null entry
			// also keeps controls that have no wizard tag.
			List<string> sortWizardTags = new List<string> {null, ShowUnitsWizardTag, ShowAmountsWizardTag, ShowTaxableWizardTag};
			for (int groupByLevel = 2; groupByLevel <= 5; ++groupByLevel)
			{
				CommonDropDownList combo = _groupByControls[groupByLevel];
				if ((string)combo.Value == groupByValue_None)
				{
					RemoveGroupBy(invoiceLayout, groupByLevel);
				}
				else
				{
					PredefinedReportGroup predefinedReportGroup = FindGroupBy(invoiceLayout, groupByLevel);
					if (predefinedReportGroup == null)
					{
						// The new level's sections are copied from _defaultLayout. Its group
						// starts with an empty GroupBy, so UpdateGroupBy sees a change for any
						// non-empty field. That sets the formula and Description control on the
						// new header.
						invoiceLayout.InsertInvoiceGroup(groupByLevel, _defaultLayout);
						predefinedReportGroup = invoiceLayout.AddPredefinedReportGroup(groupByLevel, string.Empty);

						ReportSection invoiceGroupHeaderSection = invoiceLayout.GetInvoiceGroupHeaderSection(groupByLevel);
						var reportControlsToRemove = new List<ReportControl>();
						// Matches are collected first and removed afterwards, because the
						// section's control collection is being iterated here.
						foreach (ReportControl control in invoiceGroupHeaderSection.Controls)
						{
							if (!sortWizardTags.Contains(control.WizardTag))
							{
								reportControlsToRemove.Add(control);
							}
						}
						RemoveControlsFromSection(invoiceGroupHeaderSection.Section, invoiceGroupHeaderSection, reportControlsToRemove.ToArray());
					}

					// The combo's active row supplies the Field, Sort, InvoiceDescription and
					// OutputFormatType columns that UpdateGroupBy reads.
					var row = combo.ActiveRow.ListObject as UltraDataRow;
					UpdateGroupBy(predefinedReportGroup, row, groupByLevel, invoiceLayout);
				}
			}
			UpdateDetailFields(invoiceLayout.Report, invoiceLayout.Sections["Detail"]);
		}

		/// <summary>
		/// Returns the predefined report group within the layout that has the given group level or null if the group level was not found.
		/// </summary>
		private static PredefinedReportGroup FindGroupBy(CustomReportLayout invoiceLayout, int groupLevel)
		{
			// A linear scan that returns the first group with the given level.
			foreach (PredefinedReportGroup predefinedReportGroup in invoiceLayout.Options.PredefinedReportGroups)
			{
				if (predefinedReportGroup.GroupLevel == groupLevel)
				{
					return predefinedReportGroup;
				}
			}
			return null;
		}

		/// <summary>
		/// Removes the group by in the layout that matches the given group level and the corresponding group header and footer sections.
		/// </summary>
		private static void RemoveGroupBy(CustomReportLayout invoiceLayout, int groupLevel)
		{
			// Scans backwards and removes at most one group, decrementing GroupByCount only when a
			// match is found. The header and footer sections for the level are removed whether or
			// not a group matched.
			for (int i = invoiceLayout.Options.PredefinedReportGroups.Count - 1; i >= 0; --i)
			{
				if (invoiceLayout.Options.PredefinedReportGroups[i].GroupLevel == groupLevel)
				{
					invoiceLayout.Options.PredefinedReportGroups.RemoveAt(i);
					--invoiceLayout.Options.GroupByCount;
					break;
				}
			}
			invoiceLayout.RemoveSection(invoiceLayout.GetInvoiceGroupHeaderSection(groupLevel));
			invoiceLayout.RemoveSection(invoiceLayout.GetInvoiceGroupFooterSection(groupLevel));
		}

		/// <summary>
		/// Update the group by report section and control.
		/// </summary>
		private void UpdateGroupBy(PredefinedReportGroup reportGroup, UltraDataRow groupByRow, int groupLevel, CustomReportLayout invoiceLayout)
		{
			// The group field, sort, section formula and Description control are rewritten only
			// when the chosen field differs from the stored one. The show-units and show-amounts
			// controls are synchronised on every call. The taxable control is touched only when
			// IsGarrirel is set.
			ReportSection groupHeaderSection = invoiceLayout.GetInvoiceGroupHeaderSection(groupLevel);
			ActiveReport invoiceReport = invoiceLayout.Report;
			string groupBy = (string) groupByRow["Field"];
			if (reportGroup.GroupBy != groupBy)
			{
				reportGroup.GroupBy = groupBy;
				reportGroup.SortOn = (string) groupByRow["Sort"];
				groupHeaderSection.Formula = groupBy;
				Section invoiceSection = groupHeaderSection.Section;
				// The description control is found by its level number, for example "Description3"
				// at level 3. If it is missing, it is copied from the same-named section of
				// _defaultLayout and looked up again.
				string controlName = InvariantCulture.Format("Description{0}", groupLevel);
				ARControl foundControl = GetARControlByName(invoiceSection, controlName);
				if (foundControl == null)
				{
					var section = _defaultLayout.Sections[groupHeaderSection.Name];
					var control = section.Controls[controlName];
					AddControlsToSection(invoiceReport, groupHeaderSection, control);
					foundControl = GetARControlByName(invoiceSection, controlName);
				}
				// The found control is cast to the ActiveReports TextBox, and the cast throws if
				// it is some other control type.
				var reportTextBox = (TextBox) foundControl;
				SetTextBoxFormulaAndOutputFormatType(reportTextBox, groupByRow["InvoiceDescription"], groupByRow["OutputFormatType"]);
			}
			var checkbox = _showUnitsControls[groupLevel];
			UpdateGroupHeaderControl(invoiceReport, groupHeaderSection, ShowUnitsWizardTag, checkbox.Checked);
			checkbox = _showAmountsControls[groupLevel];
			UpdateGroupHeaderControl(invoiceReport, groupHeaderSection, ShowAmountsWizardTag, checkbox.Checked);
			if (IsGarrirel)
			{
				checkbox = _showTaxableControls[groupLevel];
				UpdateGroupHeaderControl(invoiceReport, groupHeaderSection, ShowTaxableWizardTag, checkbox.Checked);
			}
		}

		/// <summary>
		/// Adds or removes the given group header control defined by the given wizard tag.
		/// </summary>
		private void UpdateGroupHeaderControl(ActiveReport invoiceReport, ReportSection groupHeaderSection, string wizardTag, bool selected)
		{
			// When selected, the default layout's tagged controls are copied only if none with
			// that tag exist yet, so repeated calls do not create duplicates. When not selected,
			// every control with the tag is removed.
			if (selected)
			{
				if (!groupHeaderSection.Controls.DoesWizardTagExist(wizardTag))
				{
					var defaultSection = _defaultLayout.Sections[groupHeaderSection.Name];
					var reportControls = defaultSection.Controls.FindByWizardTag(wizardTag);
					AddControlsToSection(invoiceReport, groupHeaderSection, reportControls);
				}
			}
			else
			{
				var reportSection = groupHeaderSection.Section;
				var reportControlsToRemove = groupHeaderSection.Controls.FindByWizardTag(wizardTag);
				RemoveControlsFromSection(reportSection, groupHeaderSection, reportControlsToRemove);
			}
		}

		/// <summary>
		/// Adds controls to the detail section of the report for any fields added by the individual(that didn't already exist), removes any fields that are no longer on the report.
		/// </summary>
		private void UpdateDetailFields(ActiveReport invoiceReport, ReportSection detailSection)
		{
			// add any fields added by the user
			var reportSection = invoiceReport.Sections["Detail"];
			// New text boxes start at the bottom edge of the Detail section, with Y equal to its
			// current height and X at 1.25. They fill left to right and wrap to a new row 0.25
			// lower. Controls already on the report keep their positions.
			float yLocation = reportSection.Height;
			const float xLocationBase = 1.25f;
			float xLocation = xLocationBase;
			foreach (UltraGridRow row in _detailSelectionListPanel.SelectedGridRows)
			{
				string fieldName = (string) row.Cells["Field"].Value;
				var reportControls = detailSection.Controls.FindByWizardTag(fieldName);
				// A hidden row counts as deselected. Its controls are removed from the section
				// wrapper and, by name, from the ActiveReports section itself.
				if (row.HiddenResolved)
				{
					if (reportControls.Length > 0)
					{
						foreach (var reportControl in reportControls)
						{
							detailSection.Controls.Remove(reportControl);
							var control = reportSection.Controls[reportControl.Name];
							if (control != null)
							{
								reportSection.Controls.Remove(control);
							}
						}
					}
				}
				else
				{
					if (reportControls.Length == 0)
					{
						var textBox = ReportUtility.CreateTextBox();
						textBox.Location = new PointF(xLocation, yLocation);
						textBox.Name = fieldName;
						// When the new box's bottom passes the section height, the section grows
						// by one 0.25 step.
						if (reportSection.Height < (textBox.Top + textBox.Height))
							reportSection.Height += 0.25f;
						// The wrap check runs after this box is placed, so it only decides where
						// the next box goes. With boxes 1.0 wide, they go at X 1.25, 2.25, 3.25,
						// 4.25 and 5.25. The last one ends at 6.25, and 6.25 plus 0.001 exceeds
						// 6.25, so the next box wraps.
						if (xLocation + textBox.Width + 0.001f > 6.25f)
						{
							xLocation = xLocationBase;
							yLocation += 0.25f;
						}
						else
						{
							xLocation += textBox.Width;
						}
						// Using the field name as the wizard tag lets LoadDetailFieldsInformation
						// and later updates find this control again.
						var reportControl = new ReportControl {Control = textBox, WizardTag = fieldName};
						AddControlsToSection(invoiceReport, detailSection, reportControl);
						SetTextBoxFormulaAndOutputFormatType(textBox, row.Cells["Formula"].Value, row.Cells["OutputFormatType"].Value);
						if (reportControl.OutputFormatType == "Number.2,p")
						{
							textBox.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
						}
					}
				}
			}
		}

		private void SetTextBoxFormulaAndOutputFormatType(TextBox arTextBox, object formula, object outputFormatType)
		{
			// Both values are cast to string. The formula is applied through the form's formula
			// engine, and the output format type is resolved against _customLayout.
			arTextBox.SetFormula((string) formula, _customFormatScreen.FormulaEngine);
			arTextBox.SetOutputFormatType((string) outputFormatType, _customLayout);
		}

		private void UpdateArInformation(CustomReportLayout invoiceLayout)
		{
			ReportSection reportFooter = invoiceLayout.Sections["ReportFooter"];
			ActiveReport invoiceReport = invoiceLayout.Report;
			// Each subreport gets its check state and the guid that SetSubReportCheckEditor stored
			// in Tag during loading.
			UpdateSubReport(invoiceLayout, _arRecapUltraCheckEditor.Checked, _arRecapUltraCheckEditor.Tag, SubReportInfo.InvoiceRecap);
			UpdateSubReport(invoiceLayout, _arLedgerUltraCheckEditor.Checked, _arLedgerUltraCheckEditor.Tag, SubReportInfo.InvoiceLedger);
			UpdateSubReport(invoiceLayout, _arAgingUltraCheckEditor.Checked, _arAgingUltraCheckEditor.Tag, SubReportInfo.InvoiceAging);
			UpdateReportControls(invoiceReport, reportFooter, "dunning_messages", _arDunningMessagesUltraCheckEditor.Checked);
			// The thru-date choice is written to _customLayout options, matching where
			// LoadArInformation reads it.
			_customLayout.Options.DetailLineBasedOn = (string) _arThruDateComboBox.SelectedValue;
		}

		private void UpdatePayStubInformation(CustomReportLayout invoiceLayout)
		{
			ReportSection reportFooter = invoiceLayout.Sections["ReportFooter"];
			ActiveReport invoiceReport = invoiceLayout.Report;
			// Each pay stub option is ANDed with the main check box, so unchecking the pay stub
			// removes every option's controls. The option editors keep their own states.
			bool payStubChecked = _includePayStubUltraCheckEditor.Checked;
			UpdateReportControls(invoiceReport, reportFooter, "pay_stub", payStubChecked);
			UpdateReportControls(invoiceReport, reportFooter, "pay_stub_client_id", payStubChecked && _payStubClientIdUltraCheckEditor.Checked);
			UpdateReportControls(invoiceReport, reportFooter, "pay_stub_client_name", payStubChecked && _payStubClientNameUltraCheckEditor.Checked);
			UpdateReportControls(invoiceReport, reportFooter, "pay_stub_client_primary_phone_number", payStubChecked && _payStubClientPhoneNumberUltraCheckEditor.Checked);
			UpdateReportControls(invoiceReport, reportFooter, "pay_stub_invoice_number", payStubChecked && _payStubInvoiceNumberUltraCheckEditor.Checked);
			UpdateReportControls(invoiceReport, reportFooter, "pay_stub_reference_number", payStubChecked && _payStubReferenceNumberUltraCheckEditor.Checked);
			UpdateReportControls(invoiceReport, reportFooter, "pay_stub_invoice_date", payStubChecked && _payStubInvoiceDateUltraCheckEditor.Checked);
			UpdateReportControls(invoiceReport, reportFooter, "pay_stub_invoice_due_date", payStubChecked && _payStubInvoiceDueDateUltraCheckEditor.Checked);
			UpdateReportControls(invoiceReport, reportFooter, "pay_stub_amount_due", payStubChecked && _payStubAmountDueUltraCheckEditor.Checked);
			UpdateReportControls(invoiceReport, reportFooter, "pay_stub_amount_enclosed", payStubChecked && _payStubAmountEnclosedLineUltraCheckEditor.Checked);
			UpdateReportControls(invoiceReport, reportFooter, "pay_stub_credit_card", payStubChecked && _payStubCreditCardPaymentUltraCheckEditor.Checked);
			UpdateReportControls(invoiceReport, reportFooter, pay_stub_ar_terms, payStubChecked && _payStubArTermsUltraCheckEditor.Checked);
		}

		#region Event Handers

		/// <summary>
		/// Back button clicked.
		/// </summary>
		private void Back_Click(object sender, EventArgs e)
		{
			// Back and Next move the wizard one tab at a time, in tab order.
			_wizardTabControl.SelectedIndex--;
		}

		/// <summary>
		/// Next button clicked.
		/// </summary>
		private void Next_Click(object sender, EventArgs e)
		{
			_wizardTabControl.SelectedIndex++;
		}

		/// <summary>
		/// Finish button clicked.
		/// </summary>
		private void Finish_Click(object sender, EventArgs e)
		{
			// Finishing hands over the description editor, the tab control and the main page to
			// the shared handler.
			HandleFinish_Click(_descriptionUltraTextEditor, _wizardTabControl, _mainTabPage);
		}

		/// <summary>
		/// Cancel button clicked.
		/// </summary>
		private void Cancel_Click(object sender, EventArgs e)
		{
			HandleCancel_Click();
		}

		/// <summary>
		/// Logo clicked.
		/// </summary>
		private void Logo_Click(object sender, EventArgs e)
		{
			HandleLogo_Click(_logoUltraTextEditor);
		}

		#endregion Event Handlers
	}
}
