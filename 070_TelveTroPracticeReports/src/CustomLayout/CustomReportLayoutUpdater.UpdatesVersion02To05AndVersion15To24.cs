/*
 * Upgrades a stored custom report layout one schema version at a time, each
 * LayoutUpdate_version_NN method rewriting this._customLayout only when a predicate such as
 * IsInvoiceOrStatement or IsMainStatementLayout_OLD accepts it. Most steps walk the layout's own
 * sections and controls and look up the matching ActiveReports Section and control by name in
 * customLayout.Report. Text edits are written to both the ActiveReports TextBox and
 * reportControl.Control so the two copies stay equal. The steps depend on each other's output:
 * version 21 zeroes the statement sections that version 19 inserts, and version 24 matches the
 * statement recap formula string that version 19 builds.
 */
using System;
using System.Text;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Reports.Formulas;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Reports.Variables;
using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.Document;
using TelveTro.Practice.Resources;

namespace TelveTro.Practice.Reports.CustomLayout
{
	internal partial class CustomReportLayoutUpdater
	{
		/// <summary>
		/// Adds escape characters to every quoted string inside formulas in invoice and statement
		/// text boxes. The rewritten text is stored only when it differs from the old text in more
		/// than spacing or letter case.
		/// </summary>
		private void LayoutUpdate_version_15( )
		{
			CustomReportLayout customLayout = this._customLayout;
			if( IsInvoiceOrStatement( customLayout ) )
			{
				// The characters that Formula.AddEscapeCharacters escapes inside each quoted
				// string.
				var escapeChars = new Char[ 3 ] { '"', '[', ']' };

				try
				{
					// Old text has no escape characters, so it has to be parsed raw. The finally
					// block clears the flag even if parsing throws, so later parses use normal
					// escaping again.
					this.FormulaEngine.ParseWithoutEscapeCharacters = true;

					for( int i = 0, sectionCount = customLayout.Sections.Count; i < sectionCount; i++ )
					{
						ReportSection reportSection = customLayout.Sections[i];
						// The layout section and the ActiveReports section are paired by name. The
						// same pairing is used for controls below, so the indexer lookup assumes
						// both collections hold the same names.
						Section section = customLayout.Report.Sections[reportSection.Name];
						for( int j = 0, controlCount = reportSection.Controls.Count; j < controlCount; j++ )
						{
							ReportControl reportControl = reportSection.Controls[j];
							if( reportControl.ControlType == ReportControlType.TextBox )
							{
								TextBox tb = ( TextBox ) section.Controls[reportControl.Name];
                                // Set to true as soon as any formula contains a quoted string,
                                // even if escaping leaves that string unchanged. The
                                // space-insensitive comparison further down then stops such no-op
                                // rewrites.
                                Boolean textWasChanged = false;

                                // The using block disposes the parsed formula wrapper once the
                                // text has been rebuilt from its formulas.
                                using( TextWithFormulas text = new TextWithFormulas( tb.Text, this.FormulaEngine ) )
                                {
                                    foreach( Formula formula in text.Formulas )
                                    {
                                        // The matches are collected into an array before any
                                        // replacement, so changing the parsed tree does not affect
                                        // the loop that walks it.
                                        object[] stringInQuotesArray = formula.ParsedFormula.FindAllObjectsOfType( typeof( StringInQuotes ) );
                                        textWasChanged = textWasChanged || stringInQuotesArray.Length != 0;
                                        foreach( StringInQuotes oldValue in stringInQuotesArray )
                                        {
                                            String newString = Formula.AddEscapeCharacters( oldValue.Text, escapeChars );
                                            StringInQuotes newValue = new StringInQuotes( newString );
                                            formula.ParsedFormula.Replace( oldValue, newValue );
                                        }
                                    }
                                    if( textWasChanged )
                                    {
                                        String newText = text.ReloadTextFromFormulas();
                                        // Spaces are removed and case is ignored for the
                                        // comparison. A formula that only comes back with
                                        // different spacing or case is therefore not written, and
                                        // the user's formatting is kept.
                                        if( !tb.Text.Replace( " ",String.Empty ).EqualsIgnoreCase( newText.Replace( " ", String.Empty ) ) )
                                        {
                                            tb.Text = newText;
                                            // The layout's own copy of the control is updated as
                                            // well, so it stays equal to the ActiveReports
                                            // TextBox.
                                            reportControl.Control.Text = newText;
                                        }
                                    }

                                }
							}
						}
					}
				}
				finally
				{
					this.FormulaEngine.ParseWithoutEscapeCharacters = false;
				}
			}
		}

		/// <summary>
		/// Replaces the long client mailing city/state/postal-code formula with a single shorthand
		/// field. This happens only when a text box holds exactly that formula, compared
		/// case-insensitively.
		/// </summary>
		private void LayoutUpdate_version_16( )
		{
			// The whole text box must equal this string. Text that only contains it as part of a
			// longer string is left alone.
			const String NEW_TEXTBOX_FORMAT =
				"[contact address city(mailing address(client contact(client)))], " +
				"[contact address state abbreviation(mailing address(client contact(client)))]  [contact address postal code(mailing address(client contact(client)))]";

			CustomReportLayout customLayout = this._customLayout;
			if( IsInvoiceOrStatement( customLayout ) )
			{
				for( int i = 0, sectionCount = customLayout.Sections.Count; i < sectionCount; i++ )
				{
					ReportSection reportSection = customLayout.Sections[i];
					Section section = customLayout.Report.Sections[reportSection.Name];
					for( int j = 0, controlCount = reportSection.Controls.Count; j < controlCount; j++ )
					{
						ReportControl reportControl = reportSection.Controls[j];
						if( reportControl.ControlType == ReportControlType.TextBox )
						{
							TextBox tb = ( TextBox ) section.Controls[reportControl.Name];
							if( tb.Text.EqualsIgnoreCase( NEW_TEXTBOX_FORMAT ) )
							{
								// Both copies of the control get the shorthand, as the other steps
								// do.
								tb.Text = "[Client Mailing City State Zip]";
								reportControl.Control.Text = "[Client Mailing City State Zip]";
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Replaces the literal text of every text box whose whole text equals text1 or text2 with
		/// term1 or term2. The match is ordinal and case-sensitive, and text1 is checked first. For
		/// example, "Service Charges" becomes term2, while "service charges" or "Service Charge "
		/// with a trailing space stay unchanged.
		/// </summary>
		private static void ReplaceTextWithTerminology( CustomReportLayout customReportLayout, String text1, String term1, String text2, String term2 )
		{
			for( int i = 0, sectionCount = customReportLayout.Sections.Count; i < sectionCount; i++ )
			{
				ReportSection reportSection = customReportLayout.Sections[i];
				Section section = customReportLayout.Report.Sections[reportSection.Name];
				for( int j = 0, controlCount = reportSection.Controls.Count; j < controlCount; j++ )
				{
					ReportControl reportControl = reportSection.Controls[j];
					if( reportControl.ControlType == ReportControlType.TextBox )
					{
						TextBox tb = ( TextBox ) section.Controls[reportControl.Name];
						// A text that matches neither value maps to String.Empty, and the length
						// check below then skips the control.
						String term = tb.Text == text1 ? term1 : tb.Text == text2 ? term2 : String.Empty;
						if( term.Length > 0 )
						{
							tb.Text = term;
							reportControl.Control.Text = term;
						}
					}
				}
			}
		}

		/// <summary>
		/// Turns the fixed captions "Service Charge"/"Service Charges" on invoices and statements
		/// into singular/plural terminology formulas, so the firm's own term is shown.
		/// </summary>
		private void LayoutUpdate_version_17( )
		{
			const String SERVICE_CHARGE = "Service Charge";
			const String SERVICE_CHARGES = "Service Charges";
			const String SERVICE_CHARGE_TERM = "[Singular Term(Firm:Service Charge)]";
			const String SERVICE_CHARGES_TERM = "[Plural Term(Firm:Service Charge)]";


			CustomReportLayout customLayout = this._customLayout;
			if( IsInvoiceOrStatement( customLayout ) )
			{
				ReplaceTextWithTerminology( customLayout, SERVICE_CHARGE, SERVICE_CHARGE_TERM, SERVICE_CHARGES, SERVICE_CHARGES_TERM );
			}
		}

		/// <summary>
		/// Same caption-to-terminology swap as version 17, for the two tax captions. Each caption
		/// maps to its own singular term.
		/// </summary>
		private void LayoutUpdate_version_18( )
		{
			const String SALES_TAX = "Sales Tax";
			const String SERVICE_TAX = "Service Tax";
			const String SALES_TAX_TERM = "[Singular Term(Firm:Sales Tax)]";
			const String SERVICE_TAX_TERM = "[Singular Term(Firm:Service Tax)]";

			CustomReportLayout customLayout = this._customLayout;
			if( IsInvoiceOrStatement( customLayout ) )
			{
				ReplaceTextWithTerminology( customLayout, SALES_TAX, SALES_TAX_TERM, SERVICE_TAX, SERVICE_TAX_TERM );
			}
		}

		/// <summary>
		/// Rebuilds the AR ledger, AR recap and AR aging blocks of the main statement layout from
		/// fixed positions and formulas. For statements, it first inserts a client-keyed statement
		/// group so the ledger and recap can live in that group's header and footer. Sizes and
		/// positions are in ActiveReports inches.
		/// </summary>
		private void LayoutUpdate_version_19( )
		{
			const String SHORT_MONTH_FORMAT = "MM/dd/yy";
			const String MINIMUM_DATE = "Minimum Date";
			const String REPORT_DATE = "Report Date";
			const String REPORT_DATE_PERIOD_START = "Report Date Period Start";
			const String REPORT_DATE_PERIOD_END = "Report Date Period End";
			const String DETAIL_LINE_FROM_DATE = "Detail Line From Date";

			const String LEDGER_HEADER_DATE = "LedgerHeaderDate";
			const String LEDGER_HEADER_TYPE = "LedgerHeaderType";
			const String LEDGER_HEADER_REFERENCE = "LedgerHeaderReference";
			const String LEDGER_HEADER_DEBIT = "LedgerHeaderDebit";
			const String LEDGER_HEADER_CREDIT = "LedgerHeaderCredit";
			const String LEDGER_HEADER_BALANCE = "LedgerHeaderBalance";
			const String LEDGER_HEADER_LINE = "LedgerHeaderLine";

			const String LEDGER_BEG_BAL_DATE = "LedgerBegBalDate";
			const String LEDGER_BEG_BAL_TEXT = "LedgerBegBalText";
			const String LEDGER_BEG_BAL_AMOUNT = "LedgerBegBalAmount";

			const String LEDGER_END_BAL_LINE = "LedgerEndBalLine";
			const String LEDGER_END_BAL_DATE = "LedgerEndBalDate";
			const String LEDGER_END_BAL_TEXT = "LedgerEndBalText";
			const String LEDGER_END_BAL_AMOUNT = "LedgerEndBalAmount";
			const String LEDGER_END_BAL_UL1 = "LedgerEndBalUL1";
			const String LEDGER_END_BAL_UL2 = "LedgerEndBalUL2";

			const String RECAP_BEG_BAL_TEXT = "RecapBegBalText";
			const String RECAP_BEG_BAL_AMOUNT = "RecapBegBalAmount";
			const String RECAP_INVOICES_TEXT = "RecapInvoicesText";
			const String RECAP_INVOICES_AMOUNT = "RecapInvoicesAmount";
			const String RECAP_RECEIPTS_TEXT = "RecapReceiptsText";
			const String RECAP_RECEIPTS_AMOUNT = "RecapReceiptsAmount";
			const String RECAP_ADJUSTMENTS_TEXT = "RecapAdjustmentsText";
			const String RECAP_ADJUSTMENTS_AMOUNT = "RecapAdjustmentsAmount";
			const String RECAP_SERVICE_CHARGES_TEXT = "RecapServiceChargesText";
			const String RECAP_SERVICE_CHARGES_AMOUNT = "RecapServiceChargesAmount";
			const String RECAP_AMOUNT_DUE_LINE = "RecapAmountDueLine";
			const String RECAP_AMOUNT_DUE_TEXT = "RecapAmountDueText";
			const String RECAP_AMOUNT_DUE_AMOUNT = "RecapAmountDueAmount";
			const String RECAP_AMOUNT_DUE_UL1 = "RecapAmountDueUL1";
			const String RECAP_AMOUNT_DUE_UL2 = "RecapAmountDueUL2";

			const String AGING_PERIOD0_DATE = "AgingPeriod0Date";
			const String AGING_PERIOD1_DATE = "AgingPeriod1Date";
			const String AGING_PERIOD2_DATE = "AgingPeriod2Date";
			const String AGING_PERIOD3_DATE = "AgingPeriod3Date";
			const String AGING_PERIOD4_DATE = "AgingPeriod4Date";
			const String AGING_TOTAL_TEXT = "AgingTotalText";
			const String AGING_PERIOD0_AMOUNT = "AgingPeriod0Amount";
			const String AGING_PERIOD1_AMOUNT = "AgingPeriod1Amount";
			const String AGING_PERIOD2_AMOUNT = "AgingPeriod2Amount";
			const String AGING_PERIOD3_AMOUNT = "AgingPeriod3Amount";
			const String AGING_PERIOD4_AMOUNT = "AgingPeriod4Amount";
			const String AGING_TOTAL_AMOUNT = "AgingTotalAmount";

			CustomReportLayout customLayout = this._customLayout;
			if( IsMainStatementLayout_OLD( customLayout ) )
			{
				ReportSection reportFooter = customLayout.Sections["ReportFooter"];
				// The dunning message control is renamed only when exactly one control has that
				// wizard tag. Zero or several matches leave the names unchanged.
				ReportControl[] dunningMessages = reportFooter.Controls.FindByWizardTag( "dunning_messages" );
				if( dunningMessages.Length == 1 )
				{
					RenameControl( reportFooter, dunningMessages[0].Name, "DunningMessages" );
				}

				// For invoices all three stay pointed at the report footer. Only the statement
				// branch below moves them to the newly inserted sections.
				ReportSection statementHeader = reportFooter;
				ReportSection statementFooter = reportFooter;
				ReportSection detail = reportFooter;

				// Every position and formula below branches on this flag, so one pass serves both
				// invoices and statements.
				Boolean isInvoice = customLayout.ReportType == PracticeSchema.Enumerations.ReportType.Billing_Invoice;
				if( !isInvoice )
				{
					//Add the section/group so the user can now make mods below the Detail section
					customLayout.InsertStatementGroup( 1, SectionLabels.STATEMENT_HEADER, SectionLabels.STATEMENT_FOOTER );
					// The group is keyed by client, so the statement header and footer repeat once
					// per client. The header's Formula is set to the same key.
					customLayout.AddPredefinedReportGroup( 1, "[Key(Client)]" );

					statementHeader = customLayout.Sections[SectionLabels.STATEMENT_HEADER];
					statementFooter = customLayout.Sections[SectionLabels.STATEMENT_FOOTER];
					detail = customLayout.Sections[SectionLabels.DETAIL];
					statementHeader.Formula = "[Key(Client)]";
					statementHeader.Section.CanShrink = true;
					statementHeader.Section.Height = 0.5625f;
					statementFooter.Section.CanShrink = true;
					statementFooter.Section.Height = 1.875f;
					detail.Section.CanShrink = true;
					detail.Section.Height = 0.1875f;
				}

				// The invoice reaches the client through the billing decision's sheet entry, while
				// the statement groups directly by client. The choice is spliced into every AR
				// formula below.
				String clientKey = isInvoice ? "Key(Sheet Entry Client(Billing Decision Sheet Entry(Billing Decision)))" : "Key(Client)";
				// Gives the total balance from the earliest date up to the report date. It is
				// reused for the ledger ending balance, the recap amount due and the aging total.
				String totalAgingFormula = "[AR Aging(" + clientKey + ", " + MINIMUM_DATE + ", " + REPORT_DATE + ")]";

				// For invoices, detail is the report footer, so the ledger subreport is searched
				// for there.
				ReportControl[] arLedgerControls = detail.Controls.FindByWizardTag( "ar_ledger" );
				if( arLedgerControls.Length != 0 )
				{
					foreach( ReportControl control in arLedgerControls )
					{
						// Only subreports are stretched to the full 7.5-inch width, one row high.
						// On an invoice they are pushed down 0.5625 inches, below the captions
						// added next.
						if( control.ControlType == ReportControlType.SubReport )
						{
							control.Control.Left = 0.0f;
							control.Control.Width = 7.5f;
							control.Control.Top = isInvoice ? 0.5625f : 0.0f;
							control.Control.Height = 0.1875f;
						}
					}

					AssertForInvoiceConversionToVersion19( isInvoice );

					ReportSection ledgerHeader = statementHeader;
					ReportSection ledgerFooter = statementFooter;
					// Invoice offsets push the block down. For example, the ledger column captions
					// go to 0.0625+0.0625=0.125 on an invoice and to 0.0625 on a statement, and
					// the ending-balance rule goes to 0.75 on an invoice and to 0 on a statement.
					Single ledgerYPosOffset = isInvoice ? 0.0625f : 0.0f;
					Single ledgerYPosMinDate = isInvoice ? 0.75f : 0.0f;
					// The beginning balance runs up to the day before the period. A statement
					// subtracts one day from the detail line's from-date, and an invoice uses the
					// end of the previous report period.
					String detailLineFromDate = isInvoice ? REPORT_DATE_PERIOD_END + "(-1)" : "Add Days(Detail Line From Date, -1)";
					String detailLineFromDateShortMonthFormat = isInvoice ? "[" + REPORT_DATE_PERIOD_START + "(0)]" : "[Date Format(Detail Line From Date, " + SHORT_MONTH_FORMAT + ")]";
					String detailLineToDateShortMonthFormat = isInvoice ? "[Date Format(Report Date, " + SHORT_MONTH_FORMAT + ")]" : "[Date Format(Detail Line To Date, " + SHORT_MONTH_FORMAT + ")]";

					// The six caption columns start at x = 0.25, 1.0625, 2.1875, 4.125, 5.1875 and
					// 6.25 and share a row. The beginning-balance row sits 0.0625 inches below the
					// rule under them.
					AddTextControl_OLD( ledgerHeader, LEDGER_HEADER_DATE, "ar_ledger", 0.25f, 0.75f, ledgerYPosOffset + 0.0625f, 0.1875f, "Date" );
					AddTextControl_OLD( ledgerHeader, LEDGER_HEADER_TYPE, "ar_ledger", 1.0625f, 1.0625f, ledgerYPosOffset + 0.0625f, 0.1875f, "Type" );
					AddTextControl_OLD( ledgerHeader, LEDGER_HEADER_REFERENCE, "ar_ledger", 2.1875f, 1.875f, ledgerYPosOffset + 0.0625f, 0.1875f, "Reference" );
					AddTextControl_OLD( ledgerHeader, LEDGER_HEADER_DEBIT, "ar_ledger", 4.125f, 1.0f, ledgerYPosOffset + 0.0625f, 0.1875f, "Debit" );
					AddTextControl_OLD( ledgerHeader, LEDGER_HEADER_CREDIT, "ar_ledger", 5.1875f, 1.0f, ledgerYPosOffset + 0.0625f, 0.1875f, "Credit" );
					AddTextControl_OLD( ledgerHeader, LEDGER_HEADER_BALANCE, "ar_ledger", 6.25f, 1.0f, ledgerYPosOffset + 0.0625f, 0.1875f, "Balance" );
					AddLineControl( ledgerHeader, LEDGER_HEADER_LINE, "ar_ledger", 0.0f, 7.5f, ledgerYPosOffset + 0.25f );
					AddTextControl_OLD( ledgerHeader, LEDGER_BEG_BAL_DATE, "ar_ledger", 0.25f, 0.75f, ledgerYPosOffset + 0.3125f, 0.1875f, detailLineFromDateShortMonthFormat );
					AddTextControl_OLD( ledgerHeader, LEDGER_BEG_BAL_TEXT, "ar_ledger", 1.0625f, 1.75f, ledgerYPosOffset + 0.3125f, 0.1875f, "Beginning Balance" );
					AddTextControl_OLD( ledgerHeader, LEDGER_BEG_BAL_AMOUNT, "ar_ledger", 6.25f, 1.0f, ledgerYPosOffset + 0.3125f, 0.1875f, "[AR Aging(" + clientKey + ", " + MINIMUM_DATE + ", " + detailLineFromDate + ")]" );
					// The ending-balance block is a rule over the balance column, the date/"Amount
					// Due"/amount row, and two underlines 0.0625 inches apart that form a double
					// rule under the total.
					AddLineControl( ledgerFooter, LEDGER_END_BAL_LINE, "ar_ledger", 6.25f, 1.0f, ledgerYPosMinDate + 0.0f );
					AddTextControl_OLD( ledgerFooter, LEDGER_END_BAL_DATE, "ar_ledger", 0.25f, 0.75f, ledgerYPosMinDate + 0.0625f, 0.1875f, detailLineToDateShortMonthFormat );
					AddTextControl_OLD( ledgerFooter, LEDGER_END_BAL_TEXT, "ar_ledger", 1.0625f, 1.75f, ledgerYPosMinDate + 0.0625f, 0.1875f, "Amount Due" );
					AddTextControl_OLD( ledgerFooter, LEDGER_END_BAL_AMOUNT, "ar_ledger", 6.25f, 1.0f, ledgerYPosMinDate + 0.0625f, 0.1875f, totalAgingFormula );
					AddLineControl( ledgerFooter, LEDGER_END_BAL_UL1, "ar_ledger", 6.25f, 1.0f, ledgerYPosMinDate + 0.25f );
					AddLineControl( ledgerFooter, LEDGER_END_BAL_UL2, "ar_ledger", 6.25f, 1.0f, ledgerYPosMinDate + 0.3125f );

					// Formatting needs the controls just added, so it has to come after the
					// AddTextControl_OLD calls that create them by name.
					FormatTextBox( ledgerHeader.Controls[LEDGER_HEADER_DEBIT], FormatType.Text, FormatOption.AlignRight );
					FormatTextBox( ledgerHeader.Controls[LEDGER_HEADER_CREDIT], FormatType.Text, FormatOption.AlignRight );
					FormatTextBox( ledgerHeader.Controls[LEDGER_HEADER_BALANCE], FormatType.Text, FormatOption.AlignRight );
					FormatTextBox( ledgerHeader.Controls[LEDGER_BEG_BAL_DATE], FormatType.Date, FormatOption.None );
					FormatTextBox( ledgerHeader.Controls[LEDGER_BEG_BAL_AMOUNT], FormatType.Currency, FormatOption.AlignDecimals );
					FormatTextBox( ledgerFooter.Controls[LEDGER_END_BAL_DATE], FormatType.Date, FormatOption.None );
					FormatTextBox( ledgerFooter.Controls[LEDGER_END_BAL_AMOUNT], FormatType.Currency, FormatOption.AlignDecimals );
				}

				// An invoice keeps its recap in "InvoiceFooter", while a statement's recap was in
				// the detail section and is moved to the new statement footer.
				ReportSection recapSectionToFindTag = isInvoice ? customLayout.Sections["InvoiceFooter"] : detail;
				ReportControl[] arRecapControls = recapSectionToFindTag.Controls.FindByWizardTag( "ar_recap" );
				if( arRecapControls.Length != 0 )
				{
					// The old recap controls are removed before new ones with fixed names are
					// added, so the added controls take their place.
					RemoveAllControls( recapSectionToFindTag, arRecapControls );

					AssertForInvoiceConversionToVersion19( isInvoice );

					ReportSection arRecapFooter = isInvoice ? recapSectionToFindTag : statementFooter;
					String detailLineFromDate = isInvoice ? REPORT_DATE_PERIOD_END + "(-1)" : DETAIL_LINE_FROM_DATE;
					// On an invoice the activity rows start at the current period start, while the
					// beginning balance ends at the previous period end. On a statement both use
					// the detail line's from-date.
					String detailLineFromDateForRecap = isInvoice ? REPORT_DATE_PERIOD_START + "(0)" : DETAIL_LINE_FROM_DATE;
					Single ypos = isInvoice ? 1.0f : 0.0f;
					// Captions are at x=4.375 and amounts at x=6.25. The rows are 0.1875 inches
					// apart starting at 0.5 (0.5, 0.6875, 0.875, 1.0625, 1.25), followed by the
					// amount-due row at 1.5 with its underlines at 1.6875 and 1.75. On an invoice
					// every row is shifted down by 1.0.
					AddTextControl_OLD( arRecapFooter, RECAP_BEG_BAL_TEXT, "ar_recap", 4.375f, 1.75f, ypos + 0.5f, 0.1875f, "Beginning Balance" );
					AddTextControl_OLD( arRecapFooter, RECAP_BEG_BAL_AMOUNT, "ar_recap", 6.25f, 1.0f, ypos + 0.5f, 0.1875f, "[AR Aging(" + clientKey + ", " + MINIMUM_DATE + ", " + detailLineFromDate + ")]" );
					AddTextControl_OLD( arRecapFooter, RECAP_INVOICES_TEXT, "ar_recap", 4.375f, 1.75f, ypos + 0.6875f, 0.1875f, "Invoices" );
					AddTextControl_OLD( arRecapFooter, RECAP_INVOICES_AMOUNT, "ar_recap", 6.25f, 1.0f, ypos + 0.6875f, 0.1875f, "[AR Activity(" + clientKey + ", " + detailLineFromDateForRecap + ", " + REPORT_DATE + ", INV)]" );
					AddTextControl_OLD( arRecapFooter, RECAP_RECEIPTS_TEXT, "ar_recap", 4.375f, 1.75f, ypos + 0.875f, 0.1875f, "Receipts" );
					AddTextControl_OLD( arRecapFooter, RECAP_RECEIPTS_AMOUNT, "ar_recap", 6.25f, 1.0f, ypos + 0.875f, 0.1875f, "[AR Activity(" + clientKey + ", " + detailLineFromDateForRecap + ", " + REPORT_DATE + ", REC)]" );
					AddTextControl_OLD( arRecapFooter, RECAP_ADJUSTMENTS_TEXT, "ar_recap", 4.375f, 1.75f, ypos + 1.0625f, 0.1875f, "Adjustments" );
					AddTextControl_OLD( arRecapFooter, RECAP_ADJUSTMENTS_AMOUNT, "ar_recap", 6.25f, 1.0f, ypos + 1.0625f, 0.1875f, "[AR Activity Adjustments(" + clientKey + ", " + detailLineFromDateForRecap + ", " + REPORT_DATE + ")]" );
					AddTextControl_OLD( arRecapFooter, RECAP_SERVICE_CHARGES_TEXT, "ar_recap", 4.375f, 1.75f, ypos + 1.25f, 0.1875f, "[Plural Term(Firm:Service Charge)]" );
					AddTextControl_OLD( arRecapFooter, RECAP_SERVICE_CHARGES_AMOUNT, "ar_recap", 6.25f, 1.0f, ypos + 1.25f, 0.1875f, "[AR Activity(" + clientKey + ", " + detailLineFromDateForRecap + ", " + REPORT_DATE + ", SC)]" );
					AddLineControl( arRecapFooter, RECAP_AMOUNT_DUE_LINE, "ar_recap", 6.25f, 1.0f, ypos + 1.4375f );
					AddTextControl_OLD( arRecapFooter, RECAP_AMOUNT_DUE_TEXT, "ar_recap", 4.375f, 1.75f, ypos + 1.5f, 0.1875f, "Amount Due" );
					AddTextControl_OLD( arRecapFooter, RECAP_AMOUNT_DUE_AMOUNT, "ar_recap", 6.25f, 1.0f, ypos + 1.5f, 0.1875f, totalAgingFormula );
					AddLineControl( arRecapFooter, RECAP_AMOUNT_DUE_UL1, "ar_recap", 6.25f, 1.0f, ypos + 1.6875f );
					AddLineControl( arRecapFooter, RECAP_AMOUNT_DUE_UL2, "ar_recap", 6.25f, 1.0f, ypos + 1.75f );

					// The beginning balance and amount due are shown as currency. The activity
					// rows in between are plain decimals, all aligned on the decimal point.
					FormatTextBox( arRecapFooter.Controls[RECAP_BEG_BAL_AMOUNT], FormatType.Currency, FormatOption.AlignDecimals );
					FormatTextBox( arRecapFooter.Controls[RECAP_INVOICES_AMOUNT], FormatType.Decimal, FormatOption.AlignDecimals );
					FormatTextBox( arRecapFooter.Controls[RECAP_RECEIPTS_AMOUNT], FormatType.Decimal, FormatOption.AlignDecimals );
					FormatTextBox( arRecapFooter.Controls[RECAP_ADJUSTMENTS_AMOUNT], FormatType.Decimal, FormatOption.AlignDecimals );
					FormatTextBox( arRecapFooter.Controls[RECAP_SERVICE_CHARGES_AMOUNT], FormatType.Decimal, FormatOption.AlignDecimals );
					FormatTextBox( arRecapFooter.Controls[RECAP_AMOUNT_DUE_AMOUNT], FormatType.Currency, FormatOption.AlignDecimals );
				}

				// Aging is always in the report footer for both layout kinds, so reportFooter is
				// searched and not the reassigned sections.
				ReportControl[] arAgingControls = reportFooter.Controls.FindByWizardTag( "ar_aging" );
				if( arAgingControls.Length != 0 )
				{
					RemoveAllControls( reportFooter, arAgingControls );

					AssertForInvoiceConversionToVersion19( isInvoice );

					// The invoice footer already holds the recap block above, so the aging block
					// is placed 1.125 inches lower there.
					Single originalSectionHeightFix = isInvoice ? 1.125f : 0.0f;

					// Five period columns start at x=0.25 and are 1.1875 inches apart (0.25,
					// 1.4375, 2.625, 3.8125, 5.0), with the total at 6.25. Date captions are at
					// +0.125 and amounts at +0.3125.
					AddTextControl_OLD( reportFooter, AGING_PERIOD0_DATE, "ar_aging", 0.25f, 1.0f, originalSectionHeightFix + 0.125f, 0.1875f, "[Report Date Aging Period(0, first)]" );
					AddTextControl_OLD( reportFooter, AGING_PERIOD1_DATE, "ar_aging", 1.4375f, 1.0f, originalSectionHeightFix + 0.125f, 0.1875f, "[Report Date Aging Period(-1)]" );
					AddTextControl_OLD( reportFooter, AGING_PERIOD2_DATE, "ar_aging", 2.625f, 1.0f, originalSectionHeightFix + 0.125f, 0.1875f, "[Report Date Aging Period(-2)]" );
					AddTextControl_OLD( reportFooter, AGING_PERIOD3_DATE, "ar_aging", 3.8125f, 1.0f, originalSectionHeightFix + 0.125f, 0.1875f, "[Report Date Aging Period(-3)]" );
					AddTextControl_OLD( reportFooter, AGING_PERIOD4_DATE, "ar_aging", 5.0f, 1.0f, originalSectionHeightFix + 0.125f, 0.1875f, "[Report Date Aging Period(-4, last)]" );
					AddTextControl_OLD( reportFooter, AGING_TOTAL_TEXT, "ar_aging", 6.25f, 1.0f, originalSectionHeightFix + 0.125f, 0.1875f, "Total" );
					// Period 0 runs from its start to the report date, periods -1 to -3 are
					// bounded by their own start and end, and period -4 runs from Minimum Date.
					// The oldest column therefore holds everything older than period -3.
					AddTextControl_OLD( reportFooter, AGING_PERIOD0_AMOUNT, "ar_aging", 0.25f, 1.0f, originalSectionHeightFix + 0.3125f, 0.1875f, "[AR Aging(" + clientKey + ", " + REPORT_DATE_PERIOD_START + "(0), " + REPORT_DATE + ")]" );
					AddTextControl_OLD( reportFooter, AGING_PERIOD1_AMOUNT, "ar_aging", 1.4375f, 1.0f, originalSectionHeightFix + 0.3125f, 0.1875f, "[AR Aging(" + clientKey + ", " + REPORT_DATE_PERIOD_START + "(-1), " + REPORT_DATE_PERIOD_END + "(-1), " + REPORT_DATE + ")]" );
					AddTextControl_OLD( reportFooter, AGING_PERIOD2_AMOUNT, "ar_aging", 2.625f, 1.0f, originalSectionHeightFix + 0.3125f, 0.1875f, "[AR Aging(" + clientKey + ", " + REPORT_DATE_PERIOD_START + "(-2), " + REPORT_DATE_PERIOD_END + "(-2), " + REPORT_DATE + ")]" );
					AddTextControl_OLD( reportFooter, AGING_PERIOD3_AMOUNT, "ar_aging", 3.8125f, 1.0f, originalSectionHeightFix + 0.3125f, 0.1875f, "[AR Aging(" + clientKey + ", " + REPORT_DATE_PERIOD_START + "(-3), " + REPORT_DATE_PERIOD_END + "(-3), " + REPORT_DATE + ")]" );
					AddTextControl_OLD( reportFooter, AGING_PERIOD4_AMOUNT, "ar_aging", 5.0f, 1.0f, originalSectionHeightFix + 0.3125f, 0.1875f, "[AR Aging(" + clientKey + ", " + MINIMUM_DATE + ", " + REPORT_DATE_PERIOD_END + "(-4), " + REPORT_DATE + ")]" );
					AddTextControl_OLD( reportFooter, AGING_TOTAL_AMOUNT, "ar_aging", 6.25f, 1.0f, originalSectionHeightFix + 0.3125f, 0.1875f, totalAgingFormula );

					FormatTextBox( reportFooter.Controls[AGING_PERIOD0_DATE], FormatType.Date, FormatOption.AlignRight | FormatOption.Underline );
					FormatTextBox( reportFooter.Controls[AGING_PERIOD1_DATE], FormatType.Date, FormatOption.AlignRight | FormatOption.Underline );
					FormatTextBox( reportFooter.Controls[AGING_PERIOD2_DATE], FormatType.Date, FormatOption.AlignRight | FormatOption.Underline );
					FormatTextBox( reportFooter.Controls[AGING_PERIOD3_DATE], FormatType.Date, FormatOption.AlignRight | FormatOption.Underline );
					FormatTextBox( reportFooter.Controls[AGING_PERIOD4_DATE], FormatType.Date, FormatOption.AlignRight | FormatOption.Underline );
					FormatTextBox( reportFooter.Controls[AGING_TOTAL_TEXT], FormatType.Date, FormatOption.AlignRight | FormatOption.Underline );

					FormatTextBox( reportFooter.Controls[AGING_PERIOD0_AMOUNT], FormatType.Decimal, FormatOption.None );
					// Older periods pass a formula instead of a FormatOption. The matching Report
					// Date Aging Exists index goes with each column.
					FormatTextBox( reportFooter.Controls[AGING_PERIOD1_AMOUNT], FormatType.Decimal, "[Report Date Aging Exists(-1)]" );
					FormatTextBox( reportFooter.Controls[AGING_PERIOD2_AMOUNT], FormatType.Decimal, "[Report Date Aging Exists(-2)]" );
					FormatTextBox( reportFooter.Controls[AGING_PERIOD3_AMOUNT], FormatType.Decimal, "[Report Date Aging Exists(-3)]" );
					FormatTextBox( reportFooter.Controls[AGING_PERIOD4_AMOUNT], FormatType.Decimal, "[Report Date Aging Exists(-4)]" );
					FormatTextBox( reportFooter.Controls[AGING_TOTAL_AMOUNT], FormatType.Currency, FormatOption.None );
				}
			}
		}

		private static void AssertForInvoiceConversionToVersion19( Boolean isInvoice )
		{
		}

		/// <summary>
		/// For invoices and statements, removes orphan controls first and then walks every control.
		/// Images go through UpdateReportControlImagePathAndClearPictureImage, and the e-mail
		/// captions in text boxes get a new spelling.
		/// </summary>
		private void LayoutUpdate_version_20( )
		{
			CustomReportLayout customLayout = this._customLayout;
			if ( IsInvoiceOrStatement( customLayout ) )
			{
				DeleteOrphanControls();


				// Counts are read on every pass rather than cached, unlike versions 15 to 18.
				for ( Int32 i = 0; i < customLayout.Sections.Count; i++ )
				{
					ReportSection rptSection = customLayout.Sections[i];
					Section section = customLayout.Report.Sections[ rptSection.Name];
					for ( Int32 j = 0; j < rptSection.Controls.Count; j++ )
					{
						ReportControl rptControl = rptSection.Controls[j];
						if ( rptControl.ControlType == ReportControlType.Image )
						{
							// The as cast gives null when the ActiveReports control of that name
							// is not a Picture, and that null is passed on as it is.
							Picture picture = section.Controls[rptControl.Name] as Picture;
							UpdateReportControlImagePathAndClearPictureImage( picture, rptControl );
						}
						else if ( rptControl.ControlType == ReportControlType.TextBox )
						{
							// The text is read from the layout's own control copy, not from the
							// ActiveReports section.
							String text = ( ( TextBox ) rptControl.Control ).Text;
							// The match is ordinal. "E-Mail: Jo" becomes "E-mail: " plus the text
							// after the 8-character prefix, "Email" becomes "E-mail", and "Email:"
							// becomes "E-mail:". Any other text passes String.Empty together with
							// the 0.0625 value.
							ReplaceTextBoxText( rptControl, .0625f, StringOrdinal.StartsWith( text, "E-Mail: " ) ? "E-mail: " + ( text.Substring( 8 ) ) : ( text == "Email" ? "E-mail" : ( text == "Email:" ? "E-mail:" : string.Empty ) ) );
						}
					}
				}
			}
			
		}

		/// <summary>
		/// For the main invoice layout, re-points formulas and subreport links from invoice and
		/// sheet-entry paths to billing-decision ledger-entry paths. For the main statement layout,
		/// it collapses the empty shrinkable sections that version 19 created.
		/// </summary>
		private void LayoutUpdate_version_21( )
		{
			CustomReportLayout customLayout = this._customLayout;
			if ( IsMainInvoiceLayout_OLD( customLayout ) )
			{
				for ( Int32 i = 0; i < customLayout.Sections.Count; i++ )
				{
					ReportSection rptSection = customLayout.Sections[ i ];
					// The client path swap is limited to report header and footer text boxes.
					// Detail text keeps the sheet-entry client.
					Boolean isHeaderOrFooter = rptSection.Section.IsReportHeaderOrFooter();
					for ( Int32 j = 0; j < rptSection.Controls.Count; j++ )
					{
						ReportControl rptControl = rptSection.Controls[ j ];
						if ( rptControl.ControlType == ReportControlType.TextBox )
						{
							String text = ((TextBox) rptControl.Control).Text;
							// The branches are exclusive, so each text box gets at most one
							// rewrite per run. The exact Next Invoice Number formula is checked
							// before the generic substring replace.
							if ( text == "[Next Invoice Number(Billing Decision Invoice(Billing Decision))]" )
							{
								this.ReplaceTextBoxText( rptControl, "[Next Invoice Number(Billing Decision Ledger Entry(Billing Decision))]" );
							}
							else if ( text.Contains( "Invoice Ledger Entry(Billing Decision Invoice(Billing Decision))" ) )
							{
								this.ReplaceTextBoxText( rptControl,
									text.Replace( "Invoice Ledger Entry(Billing Decision Invoice(Billing Decision))", "Billing Decision Ledger Entry(Billing Decision)" ) );
							}
							else if ( isHeaderOrFooter && text.Contains( "Sheet Entry Client(Billing Decision Sheet Entry(Billing Decision))" ) )
							{
								this.ReplaceTextBoxText( rptControl,
									text.Replace( "Sheet Entry Client(Billing Decision Sheet Entry(Billing Decision))", "Ledger Entry Client(Billing Decision Ledger Entry(Billing Decision))" ) );
							}
						}
						else if ( rptControl.ControlType == ReportControlType.SubReport )
						{
							// Set for every subreport without checking its current link, so all
							// subreports are linked by the ledger-entry client key.
							rptControl.ParentReportLink = "[Key(Ledger Entry Client(Billing Decision Ledger Entry(Billing Decision)))]";
						}
					}
				}
			}
			else if ( IsMainStatementLayout_OLD( customLayout ) )
			{
				// Each of these sections is zeroed only if it is empty and can shrink, so sections
				// that hold user controls keep their height.
				SetHeightToZeroIfCanShrinkSectionIsEmpty( customLayout, SectionLabels.STATEMENT_HEADER );
				SetHeightToZeroIfCanShrinkSectionIsEmpty( customLayout, SectionLabels.DETAIL );
				SetHeightToZeroIfCanShrinkSectionIsEmpty( customLayout, SectionLabels.STATEMENT_FOOTER );
			}
		}

		/// <summary>
		/// Sets a section's height to zero only when CanShrink is on and it has no controls. A
		/// section with any control keeps its height.
		/// </summary>
		private static void SetHeightToZeroIfCanShrinkSectionIsEmpty( CustomReportLayout customReportLayout, String sectionName )
		{
			Section section = customReportLayout.Sections[sectionName].Section;
			if ( section.CanShrink && section.Controls.Count == 0 )
			{
				section.Height = 0f;
			}
		}

		/// <summary>
		/// Runs the image update again for invoices and statements, now limited to image controls
		/// whose layout copy exists and whose ActiveReports Picture still holds an image.
		/// </summary>
		private void LayoutUpdate_version_22( )
		{
			CustomReportLayout customLayout = this._customLayout;
			if ( IsInvoiceOrStatement( customLayout ) )
			{
				for ( Int32 i = 0; i < customLayout.Sections.Count; i++ )
				{
					ReportSection rptSection = customLayout.Sections[i];
					Section section = customLayout.Report.Sections[rptSection.Name];
					for ( Int32 j = 0; j < rptSection.Controls.Count; j++ )
					{
						ReportControl rptControl = rptSection.Controls[j];
						// The null check on Control comes first, so controls without a layout copy
						// are skipped before the type test.
						if ( rptControl.Control != null && rptControl.ControlType == ReportControlType.Image )
						{
							// This is a direct cast, unlike the as cast in version 20, so a
							// same-named control that is not a Picture throws here.
							Picture picture = ( Picture ) section.Controls[rptControl.Name];
							if ( picture.Image != null )
							{
								UpdateReportControlImagePathAndClearPictureImage( picture, rptControl );
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Applies to every layout type. It removes orphan controls and then rebuilds each text
		/// box's formula from its current text through FormulaEngine.
		/// </summary>
		private void LayoutUpdate_version_23( )
		{
			DeleteOrphanControls();

			// ForeachTextBox invokes the callback once per text box, which stores the text's
			// formula.
			ForeachTextBox( LayoutUpdate_version_23_ForeachTextBox );
		}

        private void LayoutUpdate_version_23_ForeachTextBox( TextBox textBox )
        {
            textBox.SetFormula( textBox.Text, FormulaEngine );
        }

        
		/// <summary>
		/// Changes the statement recap beginning-balance formula that version 19 created to end one
		/// day before the detail line's from-date.
		/// </summary>
		private void LayoutUpdate_version_24( )
		{
			CustomReportLayout customLayout = this._customLayout;
			//need to update an existing statement to point to the detail offset on minimum date
			if ( IsMainStatementLayout_OLD( customLayout ) )
			{
				ReportSection footerSection = customLayout.Sections[ SectionLabels.STATEMENT_FOOTER ];
				ReportControl control = footerSection.Controls[ "RecapBegBalAmount" ];
				// The control must exist, carry the ar_recap wizard tag and be a text box. A
				// user-edited or replaced control is left untouched.
				if ( control != null && control.WizardTag == "ar_recap" && control.ControlType == ReportControlType.TextBox )
				{
					// Only the exact string that version 19 built for statements is replaced. Any
					// customised formula in the Tag is kept.
					if ( ( String ) control.Control.Tag == "[AR Aging(Key(Client), Minimum Date, Detail Line From Date)]" )
					{
						control.Control.Tag = "[AR Aging(Key(Client), Minimum Date, Add Days(Detail Line From Date, -1))]";
					}
				}
			}
		}
		
		/// <summary>
		/// The first source-data migration. It adds an activity-class filter to the main invoice
		/// layout, a client filter to the main statement layout, and entry date then entry number
		/// sorts to the AR ledger subreport.
		/// </summary>
		private void LayoutUpdate_version_02( )
		{
			// The two sort fields are joined with '#' into one AdditionalSorts string.
			const String CLIENT_ARLEDGERSUBREPORT_SORTS =
				"[Ledger Entry Entry Date(Ledger Entry)]" +
					"#" + "[Ledger Entry Entry Number(Ledger Entry)]";

			CustomReportLayout customLayout = this._customLayout;
			if ( IsMainInvoiceLayout_OLD( customLayout ) )
			{
				// The filter is written in expression form against a foreign key column. Version
				// 03 later renames this exact expression to the named-path form.
				String _PRACTICE_ACTIVITY_CLASS_EXP_FILTER = StringFormatter.Format( "Parent({0}).{1}",
					"FK_Billing_Decision__Sheet_Entry", "activity__activity_class_KEY" );

				customLayout.SourceData.AddFilterAsComparison( _PRACTICE_ACTIVITY_CLASS_EXP_FILTER, "=", "1" );
			}
			else if ( IsMainStatementLayout_OLD( customLayout ) )
			{
				customLayout.SourceData.AddFilterAsComparison( "Key(Client)", "=", "##Key(Client)##" );
			}
			else if ( IsInvoiceOrStatementARLedgerSubReport_OLD( customLayout ) )
			{
				customLayout.SourceData.AdditionalSorts = CLIENT_ARLEDGERSUBREPORT_SORTS;
			}
		}


		/// <summary>
		/// Moves filters to named-path syntax. The invoice activity-class filter is renamed and an
		/// invoice key filter added, the statement's subreport is renamed, and the AR ledger
		/// subreport's entry_date filter is renamed and a client filter added.
		/// </summary>
		private void LayoutUpdate_version_03( )
		{
			const String LEDGER_ENTRY_ENTRY_DATE_IMP_FILTER = "Ledger Entry Entry Date(Ledger Entry)";
			const String LEDGER_ENTRY_CLIENT_IMP_FILTER = "Key(Ledger Entry Client(Ledger Entry))";

			// Built the same way as in version 02, so RenameSourceDataFilter can find the filter
			// that step added.
			var _PRACTICE_ACTIVITY_CLASS_EXP_FILTER = StringFormatter.Format( "Parent({0}).{1}",
				"FK_Billing_Decision__Sheet_Entry", "activity__activity_class_KEY" );

			var _PRACTICE_ACTIVITY_CLASS_IMP_FILTER = new StringBuilder();

			_PRACTICE_ACTIVITY_CLASS_IMP_FILTER.Append( "Key(Activity Activity Class(Sheet Entry Activity(Billing Decision Sheet Entry(Billing Decision))))" );

			const String _INVOICE_SUB_REPORT_PARENT_REPORT_LINK = "Key(Billing Decision Invoice(Billing Decision))";


			CustomReportLayout customLayout = this._customLayout;
			if ( IsMainInvoiceLayout_OLD( customLayout ) )
			{
				RenameSourceDataFilter( customLayout.SourceData.SourceDataFilters, _PRACTICE_ACTIVITY_CLASS_EXP_FILTER, _PRACTICE_ACTIVITY_CLASS_IMP_FILTER.ToString() );
				// The invoice key is compared with the same key wrapped in ##, following the ##
				// form version 02 uses for the client key.
				customLayout.SourceData.AddFilterAsComparison( _INVOICE_SUB_REPORT_PARENT_REPORT_LINK, "=", "##" + _INVOICE_SUB_REPORT_PARENT_REPORT_LINK + "##" );
			}
			else if ( IsMainStatementLayout_OLD( customLayout ) )
			{
				const String DETAIL_SECTION_NAME = "Detail";
				const String BAD_SUB_REPORT_CONTROL_NAME = "SubReport5";
				const String NEW_SUB_REPORT_CONTROL_NAME = "SubReport4";

				ReportSection detailSection = customLayout.Sections[ DETAIL_SECTION_NAME ];
				// The subreport is renamed only if a control with the old name exists in Detail.
				// Otherwise nothing changes.
				ReportControl subReportControl = detailSection.Controls[ BAD_SUB_REPORT_CONTROL_NAME ];
				if ( subReportControl != null )
				{
					subReportControl.Name = NEW_SUB_REPORT_CONTROL_NAME;
				}
			}
			else if ( IsInvoiceOrStatementARLedgerSubReport_OLD( customLayout ) )
			{
				RenameSourceDataFilter( customLayout.SourceData.SourceDataFilters, "entry_date", LEDGER_ENTRY_ENTRY_DATE_IMP_FILTER );
				RenameSourceDataFilter( customLayout.SourceData.SourceDataFilters, "entry_date", LEDGER_ENTRY_ENTRY_DATE_IMP_FILTER );

				// The subreport is filtered by the invoice client on invoice layouts and by the
				// client on statement layouts.
				String clientKey = IsInvoiceLayout( customLayout ) ? "##Key(Invoice Client(Billing Decision Invoice(Billing Decision)))##" : "##Key(Client)##";
				this._customLayout.SourceData.AddFilterAsComparison( LEDGER_ENTRY_CLIENT_IMP_FILTER, "=", clientKey );
			}
		}

		/// <summary>
		/// Switches the main invoice's activity detail text to the long description and gives the
		/// main statement layout a client DetailBy. The AR ledger subreport's client filter is
		/// renamed to the ledger-entry client path.
		/// </summary>
		private void LayoutUpdate_version_04( )
		{
			CustomReportLayout customLayout = this._customLayout;
			if ( IsMainInvoiceLayout_OLD( customLayout ) )
			{
				CustomReportLayout customReportLayout = customLayout;
				ReportSection reportSection = customReportLayout.Sections[ SectionLabels.DETAIL ];
				if ( reportSection.Controls.Count > 0 )
				{
					// Every detail control tagged "Activity" is cast to TextBox, and both the
					// ActiveReports control and the layout copy get the long-description formula.
					ReportControl[] controls = reportSection.Controls.FindByWizardTag( "Activity" );
					if ( controls.Length > 0 )
					{
						foreach ( ReportControl control in controls )
						{
							TextBox tb = ( TextBox ) customReportLayout.Report.Sections[reportSection.Name].Controls[control.Name];
							tb.Text = "[Activity Long Description(Sheet Entry Activity(Billing Decision Sheet Entry(Billing Decision)))]";

							tb = ( TextBox ) control.Control;
							tb.Text = "[Activity Long Description(Sheet Entry Activity(Billing Decision Sheet Entry(Billing Decision)))]";
						}
					}
				}
			}
			else if ( IsMainStatementLayout_OLD( customLayout ) )
			{
				customLayout.Options.DetailBy = "[Key(Client)]";
			}
			else if ( IsInvoiceOrStatementARLedgerSubReport_OLD( customLayout ) )
			{
				RenameSourceDataFilter( this._customLayout.SourceData.SourceDataFilters, "Key(Client)", "Key(Ledger Entry Client(Ledger Entry))" );
			}
		}

		/// <summary>
		/// For the main invoice layout, makes group header/footer and detail formulas carry the
		/// keys of the groups above them. The main statement header addresses are switched from
		/// primary to mailing. The AR ledger subreport filters out ledger entries with a null
		/// posted-staff key.
		/// </summary>
		private void LayoutUpdate_version_05( )
		{
			const String INVOICE_KEY_EXP_FILTER = ", Key(Billing Decision Invoice(Billing Decision))";
			const String BILLING_DECISION_KEY_EXP_FILTER = ", Key(Billing Decision)";


			CustomReportLayout customLayout = this._customLayout;
			if ( IsMainInvoiceLayout_OLD( customLayout ) )
			{
				CustomReportLayout customReportLayout = customLayout;

				var groupKeys = new StringBuilder();
				groupKeys.Append( INVOICE_KEY_EXP_FILTER ); //The "Billing Decision Key" is the 2nd so it combines with invoice - all the others are 1 less now


				// The keys accumulate. With GroupByCount 3, group 2 gets the invoice key plus the
				// key AppendGroupKey adds for 2, and group 3 also gets the key for 3. With fewer
				// than two groups the loop is skipped.
				for ( Int32 i = 2; i <= customReportLayout.Options.GroupByCount; i++ )
				{
					AppendGroupKey( groupKeys, i );


					ReportSection invoiceGroupHeader = customReportLayout.GetInvoiceGroupHeaderSection( i );
					ConvertInvoiceFormulasToComposeFormulas( invoiceGroupHeader, invoiceGroupHeader.Section, groupKeys.ToString() );

					ReportSection invoiceGroupFooter = customReportLayout.GetInvoiceGroupFooterSection( i );
					ConvertInvoiceFormulasToComposeFormulas( invoiceGroupFooter, invoiceGroupFooter.Section, groupKeys.ToString() );
				}

				// Appended after the loop, so the detail formulas receive all group keys plus the
				// billing decision key, while the group sections do not.
				groupKeys.Append( BILLING_DECISION_KEY_EXP_FILTER ); //There is no grouping at by this so we need to include the billing decision in these formulas

				//Add additional keys to the detail
				ReportSection detailSection = customReportLayout.Sections[SectionLabels.DETAIL];
				// The detail's ActiveReports section is looked up by label here, not taken from
				// detailSection.Section as for the group sections.
				ConvertInvoiceFormulasToComposeFormulas( detailSection, customReportLayout.Report.Sections[SectionLabels.DETAIL], groupKeys.ToString() );
			}
			else if ( IsMainStatementLayout_OLD( customLayout ) )
			{
				// Both calls target the report header and differ only in wizard tag, one for the
				// firm address and one for the client address.
				ConvertPrimaryAddressToMailingAddress( customLayout, SectionLabels.REPORT_HEADER, "heading_firm_primary_address" );
				ConvertPrimaryAddressToMailingAddress( customLayout, SectionLabels.REPORT_HEADER, "heading_client_primary_address" );
			}
			else if ( IsInvoiceOrStatementARLedgerSubReport_OLD( customLayout ) )
			{
				this._customLayout.SourceData.AddFilterForNull( "Key(Ledger Entry Posted  Staff(Ledger Entry))", false );
			}
		}
	}
}
