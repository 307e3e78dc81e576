using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using TelveTro.Common;
using TelveTro.Practice.Reports.CustomLayout;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Reports.Variables;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using TelveTro.PracticeSchema.TableModules;
using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.Document;
using HorizontalAlignment = System.Windows.Forms.HorizontalAlignment;

namespace TelveTro.Practice.Billing.DetailBilling.Compose
{
	#region Document Definition

	internal class ReportDocument : Document
	{
		#region Public methods

		public void LoadFromReportEngineData(DataSet reportInformation, DataSet reportUpdateData)
		{
			if (reportInformation == null)
				throw new ArgumentNullException("reportInformation");

			// we pull out the report request right away because we need to look at some values in it in order to remove subreports
			DataRow reportRequest = ReportData.GetReportRequest(reportInformation);
			if (reportRequest == null) throw new ArgumentException("reportRequest == null");

			try
			{
				// do setup to get bands setup
				Initialize();

				IDataService dataService = ServiceManager.CurrentDataService;

                //
                // Save the xml file on disk.
                // We do this here because we need to saved the Arrays to
                // possible modified data
                //
                SaveReportDefinitions(reportInformation, dataService);

                // Remove Subreports due to their being a problem with System.NotImplementedException
                RemoveSubreports(reportRequest, reportInformation);


                // The report and its data wrapper are disposed when loading ends, so everything
                // the document needs must be copied into its own tables and sections inside this
                // block.
                using (var report = Reports.Custom.CustomReport.Create(dataService, reportRequest, reportInformation, reportUpdateData, Data))
                using (var reportData = new ReportData(report))
                {
                    // Update and layout are suspended while sections are added; the finally block
                    // resumes them even when a build step throws.
                    BeginUpdate();
                    SuspendLayout();
                    try
                    {
                        // set the two properties of the document
                        SetPageProperties(report);

                        // setup grouping/tables/relations
                        BuildGroups(report, reportData);

                        // Schema must follow BuildGroups, because it looks up the per-level tables
                        // and group rows that BuildGroups creates.
                        BuildSchema(report, reportData);

                        BuildLayout(report, reportData);

                        // Loading runs last, once every column, relation and section definition
                        // exists.
                        LoadReportData(reportData);
                    }
                    finally
                    {
                        ResumeLayout(true);
                        EndUpdate();
                    }
                }
			}
			catch (ArgumentNullException e)
			{
				// when we encounter a wierd report and throw errors or something the error message makes the user feel like PRACTICE is at fault, so we want to change that
				// notice how this exception will be caught in the GUI Presenter and presented... we shouldnt worry about catching this exception here for that reason
				throw new ApplicationException(BillingStrings.Compose_CannotCreateOrLoadDueToNullParametersPrompt, e);
			}
		}

		#endregion

		#region Protected methods

		internal bool ValidateNewDocument { get; private set; }

		#endregion

		#region Private Methods

		/// <summary>
		/// Deletes the subreport rows of the requested definition and accepts the change, so later
		/// steps see them as gone rather than as deleted rows.
		/// </summary>
		private static void RemoveSubreports(DataRow reportRequest, DataSet reportInformation)
		{
			if (reportRequest == null)
			{
				return;
			}

			if (reportRequest.IsNull("report_definition_KEY"))
			{
				return;
			}

			var reportdefinationKey = reportRequest["report_definition_KEY"];
			var reportDefinitionTable = reportInformation.Tables["Report_Definition"];
			var subrowReports = Reports.ReportGUIPresenter.GetSubReportRows(reportdefinationKey, reportDefinitionTable);

			foreach (var subrowReportRow in subrowReports)
			{
				subrowReportRow.Delete();
			}

			// AcceptChanges commits the deletions; without it the rows would stay in the table in
			// the Deleted state.
			reportDefinitionTable.AcceptChanges();
		}

		private void SetPageProperties(ActiveReport report)
		{
			Margins margins = report.PageSettings.Margins;
			PageMargins.Left = margins.Left;
			PageMargins.Top = margins.Top;
			PageMargins.Right = margins.Right;
			PageMargins.Bottom = margins.Bottom;
			PageSize = new SizeF(report.PageSettings.PaperWidth, report.PageSettings.PaperHeight);
		}

        /// <summary>
        /// Lays out again and saves the requested definition row and its child rows, then merges
        /// them into the document data. Throws when neither row is found.
        /// </summary>
        private void SaveReportDefinitions(DataSet reportInformation, IDataService dataService)
        {
            // we only need to save the context report definition row, because the subreport row is getting its XML file from the context row
            DataRow defRow = reportInformation.Tables["ReportRequest"].Rows[0];
            var defKey = defRow["report_definition_KEY"];
            // Selects the requested definition and any row whose parent key points at it.
            string expression = StringFormatter.Format("{0} OR {1}", PracticeFormula.FormatSelectEquals("report_definition_KEY", defKey), PracticeFormula.FormatSelectEquals("parent__report_definition_KEY", defKey));
            DataRow[] rows = reportInformation.Tables["Report_Definition"].Select(expression);

            // If the rows are 0 in number the client has certainly no rights for requested report. Lets inform them :)
            if(rows.Length==0)
                throw new ArgumentException("rows.Length == 0");

            foreach (var t in rows)
            {
                // Update the DataRow
                CustomReportLayout.GetUpdatedLayoutAndSaveInRow(t, dataService);
            }
            // place the xml in the client's data set -- so that we don't have to process twice
            Data.Merge(rows);
        }

		/// <summary>
		/// Creates one group level per user report group, numbered from 0, then the detail group at
		/// the next level, so the detail is always the deepest table.
		/// </summary>
		private void BuildGroups(Reports.Custom.CustomReport report, ReportData reportData)
		{
			int level = 0;
			var reportGroups = reportData.GetUserReportOptions();

			// throw validation
			if (reportGroups.ReportGroups.Count != report.UserOptions.ReportGroups.Count)
			{
				// show a nicer validation to the user with propmt beging missing field in the report def form e.g. UserReportOption
				throw new ApplicationException(BillingStrings.Compose_ReportGroupsErrorPrompt);
			}

			// loop here to add multiple groups
			foreach (ReportGroup reportGroup in reportGroups.ReportGroups)
			{
				// Post-increment leaves level at the count of report groups for the detail call
				// below, e.g. two groups give levels 0, 1 and detail 2.
				BuildGroup(reportGroup, level++, false, reportData);
			}

			BuildGroup(reportGroups.DetailGroup, level, true, reportData);

			LoadDocumentGroupsFromDataGroups();
		}

		private void LoadReportData(ReportData reportData)
		{
			try
			{
				ReportDocumentHelper.BeginLoadDataSet(Data);
				try
				{
					var view = new ReportDataView(Data.GroupTable.GetTopLevelGroup(), reportData);
					RecursiveLoadByReportDataView(view, GroupTree.Root);
				}
				finally
				{
					ReportDocumentHelper.EndLoadDataSet(Data);
				}
			}
			catch(ConstraintException e)
			{
				throw new ApplicationException(BillingStrings.Compose_CouldNotCreateDataPrompt, e);
			}
		}

		/// <summary>
		/// Walks the group tree depth first. A non-detail row emits its header, then all of its
		/// children, then its footer, so Sections ends up in print order.
		/// </summary>
		private void RecursiveLoadByReportDataView(ReportDataView view, DocumentGroupNode parent)
		{
			DocumentGroup documentGroup = Groups.FindByName(view.Group.GroupByTableName);
			Dictionary<string, List<DocumentField>> summaryFields = DocumentGroupNodeSummary.BuildSummaryValueSuppressedFieldsDictionary(this, documentGroup);
			List<DataRow> allRowsInGroup = view.RowsInGroup;

			foreach (DataRow row in allRowsInGroup)
			{
				DocumentGroupNode groupNode = view.CreateGroupNodeForCurrentRow(row, parent, documentGroup);
				var currentView = view;
				if (!view.Group.IsDetail)
				{
					// The child view is limited to the current row, and its summaries are computed
					// before the sections are created so header and footer fields can show them.
					currentView = view.GetNextViewFromCurrentRow(row);

					// set the summary data before we do layout so we can do conditional layout (as well as data summaries hehehe)
					currentView.ComputeSummariesOfRow(groupNode.Row, Data.ColumnInfos);
				}

				// Each node takes fresh clones of the layout sections, so fields of one node never
				// share state with another node.
				groupNode.Detail = Layout.CreateDetail(documentGroup);
				groupNode.Header = Layout.CreateHeader(documentGroup);
				groupNode.Footer = Layout.CreateFooter(documentGroup);

				groupNode.Detail.Initialize(row, currentView, summaryFields);
				groupNode.Header.Initialize(row, currentView, summaryFields);
				groupNode.Footer.Initialize(row, currentView, summaryFields);

				// if this node has any children, then browse them -- honestly we shouldn't run into reports with ehigh detail than 4 tables, as most will have 3
				if (view.Group.IsDetail)
				{
					Sections.Add(groupNode.Header);
					Sections.Add(groupNode.Detail);
					Sections.Add(groupNode.Footer);
				}
				else
				{
					Sections.Add(groupNode.Header);
					RecursiveLoadByReportDataView(currentView, groupNode);
					Sections.Add(groupNode.Footer);
				}

				// Heights are summed after the children have run, so a child's total has already
				// been added to this node when it bubbles up to the parent.
				SetGroupNodeHeights(groupNode);
			}

			//Validate Data as per suppresed rows
            foreach (List<DocumentField> sumFields in summaryFields.Values)
            {
                // A field list whose count is neither zero nor the row count means only part of
                // the group was suppressed. Non-zero totals in it are suppressed with a persistent
                // zero, and the document is flagged.
                if (sumFields.Count != 0 && sumFields.Count != allRowsInGroup.Count)
                {
                    foreach (DocumentField documentField in sumFields)
                    {
                        // The text is parsed with the report culture, so a field whose text is not
                        // a number in that culture fails here.
                        decimal amount = Reports.CurrentCulture.ParseDecimal(documentField.Text);
                        if (amount != decimal.Zero)
                        {
                            documentField.SuppressWithPersistentZero();
                            ValidateNewDocument = true;
                        }
                    }
                }
            }
		}

		private static void SetGroupNodeHeights(DocumentGroupNode groupNode)
		{
			if (groupNode.Detail != null)
			{
				groupNode.Height += groupNode.Detail.Height;
			}

			if (groupNode.Header != null)
			{
				groupNode.Height += groupNode.Header.Height;
			}

			if (groupNode.Footer != null)
			{
				groupNode.Height += groupNode.Footer.Height;
			}

			if (groupNode.Parent != null)
			{
				groupNode.Parent.Height += groupNode.Height;
			}
		}

		/// <summary>
		/// Group levels must arrive in ascending order, because the relation is made against the
		/// table of level minus one, which must already exist.
		/// </summary>
		private void BuildGroup(ReportGroup reportGroup, int groupLevel, bool groupIsDetail, ReportData reportData)
		{
			DocumentData.Group group = CreateGroupRow(reportGroup, groupLevel, groupIsDetail);

			AddTableForGroup(group, reportData);

			// if we're past the first level, setup the relationship
			if (groupLevel > 0)
			{
				AddRelationBetween(Data.GetTableForGroupLevel(groupLevel - 1), Data.GetTableForGroupLevel(groupLevel));
			}
		}

		/// <summary>
		/// Header and footer sections share their group's table, and the detail section uses the
		/// detail table. Other section types add no columns.
		/// </summary>
		private void BuildSchema(Reports.Custom.CustomReport report, ReportData reportData)
		{
			List<DocumentData.Group> availableGroups = AvailableGroups;

			foreach (Section section in report.Sections)
			{
				switch (section.Type)
				{
					case SectionType.GroupHeader:
					{
						// Each header takes and removes its matching group from availableGroups,
						// so two headers with the same formula map to successive groups in level
						// order.
						Section footer = GetFooterForHeader(section, report);	// needs to come before GetGroupForHeader -- modifies chance we find a footer after using this group
						DocumentData.Group group = GetGroupForHeader(section, report, availableGroups);
						DataTable table = Data.GetTableForGroup(group);

						BuildSectionSchema(section, table, reportData);
						BuildSectionSchema(footer, table, reportData);

						break;
					}
					case SectionType.Detail:
					{
						DataTable detailTable = Data.GetTableForGroup(Data.DetailGroup);
						BuildSectionSchema(section, detailTable, reportData);
						AddDetailSpecificSchema(detailTable);
						break;
					}
					default:
						// no support for any other sections right now -- sections like report header footer tables footnotes summary header etc
						break;
				}
			}
		}

		private void BuildLayout(Reports.Custom.CustomReport report, ReportData reportData)
		{
			List<DocumentData.Group> availableGroups = AvailableGroups;

			foreach (Section section in report.Sections)
			{
				switch (section.Type)
				{
					case SectionType.GroupHeader:
					{
						// This header gets no layout, although BuildSchema still consumed a group
						// and added columns for it.
						if (section.Name == "InvoiceHeader")
							continue;
	
							Section footer = GetFooterForHeader(section, report);	// needs to come before GetGroupForHeader -- modifies chance we find a footer after using this group
						DocumentGroup group = GetDocumentGroup(section, report, availableGroups);

						BuildSectionLayout(section, group, DocumentSectionType.Header, reportData);
						BuildSectionLayout(footer, group, DocumentSectionType.Footer, reportData);

						break;
					}
					case SectionType.Detail:
					{
						DocumentGroup group = GetDetailDocumentGroup();
						BuildSectionLayout(section, group, DocumentSectionType.Detail, reportData);
						break;
					}
					default:
						// no support for any other sections right now -- sections like report header footer tables footnotes summary header etc
						break;
				}
			}
		}

		/// <summary>
		/// Returns a new list on each get, sorted by level, so removing groups during one pass does
		/// not affect the next pass.
		/// </summary>
		private List<DocumentData.Group> AvailableGroups
		{
			get
			{
				return Data.GroupTable.Select(String.Empty, Data.GroupTable.GroupByLevelColumn.ColumnName).Cast<DocumentData.Group>().ToList();
			}
		}

		private DocumentGroup GetDetailDocumentGroup()
		{
			DocumentData.Group group = Data.DetailGroup;
			return Groups.FindByName(group.GroupByTableName);
		}

		private DocumentGroup GetDocumentGroup(Section section, Reports.Custom.CustomReport report, ICollection<DocumentData.Group> availableGroups)
		{
			DocumentData.Group group = GetGroupForHeader(section, report, availableGroups);
			return Groups.FindByName(group.GroupByTableName);
		}

		/// <summary>
		/// Matches on the group-by formula without regard to case. Returns null for non-headers or
		/// when no unused group matches.
		/// </summary>
		private static DocumentData.Group GetGroupForHeader(Section section, Reports.Custom.CustomReport report, ICollection<DocumentData.Group> availableGroups)
		{
			// detail and footers don't belong to a group, so return null since we can't find a header among the other groups
			if (section.Type != SectionType.GroupHeader)
			{
				return null;
			}

			//Find the matching group
			string formula = report.CustomLayout.Sections[section.Name].Formula;

			foreach (DocumentData.Group group in availableGroups)
			{
				if (StringOrdinal.EqualsIgnoreCase(group.GroupByFormula, formula))
				{
					// remove and return the found group
					availableGroups.Remove(group);
					return group;
				}
			}

			return null;
		}

		private static Section GetFooterForHeader(Section headerSection, Reports.Custom.CustomReport report)
		{
			if (headerSection.Type != SectionType.GroupHeader)
			{
				return null;
			}

			// SectionInformation.Section can be null, but I think when vb translates the header/footer it ends. -- changed to report.CustomLayout.Sections[string].Section
			return report.CustomLayout.Sections[headerSection.Name.Replace("Header", "Footer")].Section;
		}

		private float GetPrintWidth()
		{
			return PageSize.Width - PageMargins.Left - PageMargins.Right;
		}

		/// <summary>
		/// Adds one table column per composable control, named after the control. Only controls
		/// whose formula resolves to a select field get column info.
		/// </summary>
		private void BuildSectionSchema(Section section, DataTable table, ReportData reportData)
		{
			foreach (ARControl control in section.Controls)
			{
				if (ReportDocumentHelper.CannotComposeControl(control))
				{
					continue;
				}

				string controlName = control.Name;
				// The column is added before the formula checks, so controls without a usable
				// formula still get a data column.
				table.Columns.Add(controlName);

				string formula = ReportData.GetControlFormula(control);

				if (String.IsNullOrEmpty(formula))
				{
					continue;
				}

				string selectFieldName = reportData.GetFieldName(formula);
				if (String.IsNullOrEmpty(selectFieldName))
				{
					continue;
				}

				reportData.FieldDictionary[controlName] = selectFieldName;

				string summaryFunction = String.Empty;
				var textbox = control as TextBox;
				if (textbox != null)
				{
					summaryFunction = ReportDocumentHelper.GetTextBoxSummaryFunction(textbox);

					// make sure the select method supports the function, empty out the summary function if not
					if (!String.IsNullOrEmpty(summaryFunction))
					{
						// If the data query cannot summarize with this function, the column is
						// stored with no summary instead of failing.
						if (!reportData.AddSummarizableFieldForField(selectFieldName, summaryFunction))
						{
							summaryFunction = String.Empty;
						}
					}
				}

				DocumentData.ColumnInfo column = Data.ColumnInfos.NewColumnInfo();
				column.ColumnName = controlName;
				column.ControlName = control.Name;
				column.Formula = formula;
				column.GroupByTableName = table.TableName;
				column.SummaryFunction = summaryFunction;

				column.ReadOnly = Reports.Custom.CustomReport.IsAlignDecimalsControl(control.Name);

				Data.ColumnInfos.AddColumnInfo(column);
			}
		}

		/// <summary>
		/// Adds hidden system columns for billing decision values when the user's layout has no
		/// control with those formulas, so the values are still loaded.
		/// </summary>
		private void AddDetailSpecificSchema(DataTable detailTable)
		{
			if (detailTable.TableName != "Detail_Table")
			{
				return;
			}

			// if the control we try to get no longer exists, then we need to add it to the data set -- we used to manually layout these columns, now users get to layout their own forms :P
			AddDetailSystemAddedColumnForFormula(detailTable, "[Billing Decision Bill Amount(Billing Decision)]", "system_added_bill_amount");
			AddDetailSystemAddedColumnForFormula(detailTable, "[Billing Decision Adjustment(Billing Decision)]", "system_added_adjustment");
			AddDetailSystemAddedColumnForFormula(detailTable, "[Billing Decision Units Closed(Billing Decision)]", "system_added_units_closed");
		}

		private void AddDetailSystemAddedColumnForFormula(DataTable detailTable, string formula, string systemAddedColumnName)
		{
			string expression = PracticeFormula.FormatSelectEquals(Data.ColumnInfos.FormulaColumn.ColumnName, formula, Data.ColumnInfos.GroupByTableNameColumn.ColumnName, "Detail_Table");
			DataRow[] rows = Data.ColumnInfos.Select(expression);
			// A column is only added when no existing column in Detail_Table already carries this
			// formula, which avoids duplicates.
			if (rows.Length == 0)
			{
				detailTable.Columns.Add(systemAddedColumnName);

				DocumentData.ColumnInfo systemAddedColumn = Data.ColumnInfos.NewColumnInfo();
				systemAddedColumn.ColumnName = systemAddedColumnName;
				systemAddedColumn.ControlName = systemAddedColumnName;
				systemAddedColumn.Formula = formula;
				systemAddedColumn.GroupByTableName = "Detail_Table";
				Data.ColumnInfos.AddColumnInfo(systemAddedColumn);
			}
		}

		private void BuildSectionLayout(Section section, DocumentGroup group, DocumentSectionType type, ReportData reportData)
		{
			var documentSection = new DocumentSection(type);

			foreach (ARControl control in section.Controls)
			{
				if (ReportDocumentHelper.CannotComposeControl(control))
				{
					continue;
				}

				// Need to create this first for the next line
				var documentField = CreateFieldFromControl(control, reportData);

				// needs to come after the other properties are set on the field
				documentField.PrintWhen = reportData.GetPrintWhenQueryColumn(documentField);
				documentSection.Fields.Add(documentField);
			}

			if (group.IsDetail)
			{
				AddDetailSpecificLayout(documentSection, "system_added_bill_amount");
				AddDetailSpecificLayout(documentSection, "system_added_adjustment");
				AddDetailSpecificLayout(documentSection, "system_added_units_closed");
			}

			documentSection.Name = section.Name;
			documentSection.Size = new SizeF(GetPrintWidth(), section.Height);
			documentSection.BackColor = section.BackColor;
			documentSection.PrintWhen = reportData.GetPrintWhenQueryColumn(documentSection);

			// Fields are kept in tab order for editing, whatever order the controls had in the
			// report.
			documentSection.Fields.SortInTabOrder();

			Layout.AddSection(documentSection, group, ReportDocumentHelper.GetDocumentSectionType(section.Type));
		}

		private DocumentField CreateFieldFromControl(ARControl control, ReportData reportData)
		{
			var documentField = new DocumentField();
			documentField.Name = control.Name;
			documentField.ColumnName = documentField.Name;
			documentField.Bounds = new RectangleF(control.Left, control.Top, control.Width, control.Height);
			documentField.OriginalHeight = documentField.Height;

			DocumentData.ColumnInfo columnInfo = Data.ColumnInfos.FindByColumnName(control.Name);
			if (columnInfo != null)
			{
				documentField.ReadOnly = columnInfo.ReadOnly;
				documentField.Formula = columnInfo.Formula;
				documentField.SummaryFunction = columnInfo.SummaryFunction;
			}

			documentField.TabStop = !documentField.ReadOnly;

			// Fields bound to a conventional formula start empty and take their value from data.
			// Other fields keep the control's own text, and rich text boxes keep their RTF.
			documentField.DefaultText = CustomFormula.IsConventionalFormula(documentField.Formula) ? string.Empty : GetControlText(control);

			var textbox = control as TextBox;
			if (textbox != null)
			{
				documentField.BackColor = textbox.BackColor;
				documentField.ForeColor = textbox.ForeColor;
				documentField.Font = textbox.Font;
				documentField.SetOutputFormatAndDataType(textbox, reportData);
				documentField.Alignment = ReportDocumentHelper.ConvertToWinFormsAlignment(textbox.Alignment);

				// Align-decimals fields are made read-only and are left out of tab order.
				if (documentField.IsForAlignDecimalsSupport)
				{
					// HACK: Currently we don't perform any special formatting checks for the summary fields in case of a Date Type. 
					// If summary field is a date then the decimal parser we are using will throw error thus ignoring this flag for now 
					// on These RIGHT|Left fields so only calculated summary fields will be effected.
					documentField.ReadOnly = true;
					documentField.TabStop = false;
				}
			}
			else
			{					
				var rtf = control as RichTextBox;
				if (rtf != null)
				{
					documentField.BackColor = rtf.BackColor;
					documentField.ForeColor = rtf.ForeColor;
					documentField.Font = rtf.Font;
					documentField.DataType = DocumentFieldDataType.Text;
				}
				else
				{
					var label = control as Label;
					if (label != null)
					{
						documentField.BackColor = label.BackColor;
						documentField.ForeColor = label.ForeColor;
						documentField.Font = label.Font;
						documentField.DataType = DocumentFieldDataType.Text;
						documentField.Alignment = ReportDocumentHelper.ConvertToWinFormsAlignment(label.Alignment);
					}
				}
			}

			return documentField;
		}

		private static string GetControlText(ARControl control)
		{
			var textbox = control as TextBox;
			if (textbox != null)
			{
				return textbox.Text;
			}

			var rtf = control as RichTextBox;
			if (rtf != null)
			{
				return rtf.RTF;
			}

			var label = control as Label;
			if (label != null)
			{
				return label.Text;
			}

			return String.Empty;
		}

		private void AddDetailSpecificLayout(DocumentSection section, string columnName)
		{
			DocumentData.ColumnInfo column = Data.ColumnInfos.FindByColumnName(columnName);
			if (column != null)
			{
				var bounds = new DocumentField();
				bounds.Name = column.ColumnName;
				bounds.Visible = false;
				bounds.TabStop = false;
				bounds.ColumnName = column.ColumnName;
				bounds.Formula = column.Formula;
				bounds.DataType = DocumentFieldDataType.Number;

				section.Fields.Add(bounds);
			}
		}

		/// <summary>
		/// The detail group is always grouped on the billing decision key, one node per decision.
		/// Any sort direction other than Descending maps to ASC.
		/// </summary>
		private DocumentData.Group CreateGroupRow(ReportGroup reportGroup, int groupLevel, bool groupIsDetail)
		{
			DocumentData.Group group = Data.GroupTable.NewGroup();
			group.GroupByFormula = groupIsDetail ? "[Key(Billing Decision)]" : ReportData.CleanFormula(reportGroup.GroupBy);
			group.SortOnFormula = ReportData.CleanFormula(reportGroup.SortOn);
			group.SortDirection = reportGroup.SortDirection == TelveTro.PracticeSchema.Reports.Variables.DataEnumerations.SortDirection.Descending ? "DESC" : "ASC";
			group.GroupByLevel = groupLevel;
			group.GroupByTableName = DocumentData.CreateTableNameFromLevel(groupLevel, groupIsDetail);
			group.GroupByTableKeyName = DocumentData.CreateKeyColumnNameFromLevel(groupLevel);

			Data.GroupTable.AddGroup(group);

			return group;
		}

		private void AddTableForGroup(DocumentData.Group group, ReportData reportData)
		{
			DataTable table = Data.Tables.Add(group.GroupByTableName);

			AddGroupsKeyColumnsToTable(table, group);

			// these three columns are reserved for report specific usage (for suppressing rows, headers and footers on a report)
			DataColumn columnThatSuppressesTheHeaderWhenTrue = table.Columns.Add("suppress_header", typeof(Boolean));
			columnThatSuppressesTheHeaderWhenTrue.DefaultValue = false;

			DataColumn columnThatSuppressesTheEntireRecordWhenTrue = table.Columns.Add("suppress", typeof(Boolean));
			columnThatSuppressesTheEntireRecordWhenTrue.DefaultValue = false;

			DataColumn columnThatSuppressesTheFooterWhenTrue = table.Columns.Add("suppress_footer", typeof(Boolean));
			columnThatSuppressesTheFooterWhenTrue.DefaultValue = false;

			// this is just a free text field that people can put anything from the table in that they want to be available during the event functions
			table.Columns.Add("free_text");

			// this is mainly used by the event functions to have an easier time comparing dates... otherwise we can't do simple comparison operators, like d1>d2
			table.Columns.Add("display_order", typeof(Int32));

			if (group.IsDetail)
			{
				// we need the guid_billing_decision column as a foreign key to the postings query with detailsare/billingdecisionsare (there are two in the postings query)
				table.Columns.Add("guid_billing_decision_guid");

				// only add the contrived column to the field dictionary, because readding the true column will cause this plugin to skip the row that has the corresponding
				// field name (we don't want to add it to the report data select statement)
				// arguably, we should be iterating over all the contrix fields and adding to the dictionary first, then adding the actual fields
				// to avoid these causes of action on a specific adding order
				reportData.FieldDictionary["guid_billing_decision_guid"] = reportData.GetFieldName("[Billing Decision billing decision guid(Billing Decision)]");
			}
		}

		/// <summary>
		/// Level n has key columns for levels 0 to n. The first n match the parent's primary key,
		/// which AddRelationBetween relies on.
		/// </summary>
		private static void AddGroupsKeyColumnsToTable(DataTable table, DocumentData.Group group)
		{
			DataColumn[] primaryKey = new DataColumn[group.GroupByLevel + 1];
			for (int i = 0; i <= group.GroupByLevel; i++)
			{
				primaryKey[i] = table.Columns.Add(DocumentData.CreateKeyColumnNameFromLevel(i));
			}

			table.PrimaryKey = primaryKey;
			table.Columns.Add("key");
		}

		private void AddRelationBetween(DataTable parent, DataTable child)
		{
			// Child columns are looked up by the parent key names, and each one exists because
			// AddGroupsKeyColumnsToTable adds keys for every lower level.
			DataColumn[] childKeys = new DataColumn[parent.PrimaryKey.Length];
			int index = 0;

			foreach (DataColumn key in parent.PrimaryKey)
			{
				childKeys[index++] = child.Columns[key.ColumnName];
			}

			DataRelation relation = Data.Relations.Add(DocumentData.GetRelationName(parent.TableName, child.TableName), parent.PrimaryKey, childKeys);

			// Nested relations put child rows inside their parent rows when the data set is
			// written as XML.
			relation.Nested = true;
		}

		#endregion
	}

	internal static class ReportDocumentHelper
	{
		/// <summary>
		/// Writes without indentation and with invariant culture. A null object gives an empty
		/// string.
		/// </summary>
		public static string GetSerializedStringFromObject(object obj, Type type)
		{
			if (type == null) throw new ArgumentNullException("type");

			if (obj == null)
			{
				return string.Empty;
			}

			var settings = new System.Xml.XmlWriterSettings()
			{
				Indent = false // Avoids newline character at the end of the string
			};

			var serializer = new System.Xml.Serialization.XmlSerializer(type);
			using (System.IO.StringWriter sw = new System.IO.StringWriter(System.Globalization.CultureInfo.InvariantCulture))
			{
				using (System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(sw, settings))
				{
					serializer.Serialize(writer, obj);
					return sw.ToString();
				}
			}
		}

		public static object GetObjectFromSerializedString(string serializedString, Type type)
		{
			if (type == null) throw new ArgumentNullException("type");

			// Returns null for a null or empty string, matching what GetSerializedStringFromObject
			// writes for a null object.
			if (String.IsNullOrEmpty(serializedString))
			{
				return null;
			}

			var serializer = new System.Xml.Serialization.XmlSerializer(type);
			using (var stringreader = new System.IO.StringReader(serializedString))
			{
				return serializer.Deserialize(stringreader);
			}
		}

		public static HorizontalAlignment ConvertToWinFormsAlignment(TextAlignment alignment)
		{
			switch (alignment)
			{
				case TextAlignment.Center: return HorizontalAlignment.Center;
				case TextAlignment.Left: return HorizontalAlignment.Left;
				case TextAlignment.Right: return HorizontalAlignment.Right;
				default: return HorizontalAlignment.Left;
			}
		}

		/// <summary>
		/// Returns a function name only for subtotal summaries. Grand totals and other types give
		/// an empty string.
		/// </summary>
		public static string GetTextBoxSummaryFunction(TextBox textBox)
		{
			if (textBox.SummaryType != SummaryType.None)
			{
				string summaryFunction = GetSummaryFunctionExpression(textBox.SummaryFunc);

				// we only support subtotals -- anything else is to be appended right now, and easy to add when we need it
				if (!String.IsNullOrEmpty(summaryFunction) && textBox.SummaryType == SummaryType.SubTotal)
				{
					return summaryFunction;
				}
			}

			return String.Empty;
		}

		private static string GetSummaryFunctionExpression(SummaryFunc summaryFunction)
		{
			switch (summaryFunction)
			{
				case SummaryFunc.Sum: return "Sum";
				case SummaryFunc.Avg: return "Avg";
				case SummaryFunc.Min: return "Min";
				case SummaryFunc.Max: return "Max";
				case SummaryFunc.Count: return "Count";
				case SummaryFunc.StdDev: return "StdDev";
				case SummaryFunc.Var: return "Var";
				default: return null;
			}
		}

		public static string GetSummaryColumnName(string fieldName, string summaryFunction)
		{
			// The prefix already ends in an underscore, so names come out like
			// "summary_column__Sum_amount" with a double underscore.
			return StringFormatter.Format("{0}_{1}_{2}", "summary_column_", summaryFunction, fieldName);
		}

		public static void BeginLoadDataSet(DataSet dataSet)
		{
			foreach (DataTable table in dataSet.Tables)
			{
				table.BeginLoadData();
			}
		}

		public static void EndLoadDataSet(DataSet dataSet)
		{
			foreach (DataTable table in dataSet.Tables)
			{
				table.EndLoadData();
			}
		}

		public static DocumentSectionType GetDocumentSectionType(SectionType type)
		{
			switch (type)
			{
				case SectionType.GroupHeader: return DocumentSectionType.Header;
				case SectionType.Detail: return DocumentSectionType.Detail;
				case SectionType.GroupFooter: return DocumentSectionType.Footer;
				default: return DocumentSectionType.Header;
			}
		}

		internal static bool CannotComposeControl(ARControl control)
		{
			// no support for non visitble controls or non TextBoxes, RichTextBoxes nor Labels
			return !control.Visible || (!(control is TextBox) && !(control is RichTextBox) && !(control is Label));
		}
	}

	#endregion
}
