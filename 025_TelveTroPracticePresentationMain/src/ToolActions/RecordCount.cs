/*
 * Queries the Table_Record_Count reference ordered by name. It adds a localized display name to
 * each row and replaces the attributes text with localized wording, then shows the table in a
 * read-only grid dialog. Register attaches the grid's layout handler, which fixes column order,
 * captions and number formats, and the copy handler, which copies the visible columns in display
 * order as tab-separated text under a header line.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Practice.Controls.Extensions;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.Main.ToolActions
{
    internal static class RecordCount
    {
		/// <summary>
		/// Table names in this set get the base-table attribute text whatever their read-only flag
		/// says; the lookup uses the default case-sensitive string comparison.
		/// </summary>
		private static readonly HashSet<string> _baseTableNames = new HashSet<string>
			{
				"Activity",
				"Billing_Decision",
				"Client",
				"Contact",
				"Contact_Address",
				"Contact_Category",
				"Custom_Field",
				"Custom_Value",
				"Department",
				"Engagement",
				"Engagement_Template",
				"Filter",
				"Integration_Sheet_Entry",
				"Interaction",
				"Invoice",
				"Ledger_Entry",
				"Link",
				"Office",
				"Project",
				"Project_Template",
				"Schedule_Item",
				"Sheet_Entry",
				"Staff",
				"Task",
				"Task_Template"
			};

        internal static void Run(MainApp mainApp)
        {
            IDataService dataService = ServiceManager.CurrentDataService;
            DataTable results = dataService.QueryTable("Record_Count",
                new TableReference("Table_Record_Count"),
                new OrderingListElement[] { Fields.Name }
            );
            // display_name exists only in this client-side table; it is filled in the loop below.
            results.Columns.Add("display_name", typeof(string));
			// The query delivers attributes as read-only, so the column is unlocked before the
			// localized text overwrites it.
			results.Columns["attributes"].ReadOnly = false;
			foreach(DataRow row in results.Rows)
			{
				var name = row.Field<string>("name");
				// For example, "History_Of_Invoice" gives the base name "Invoice", whose caption
				// is inserted into the history display-name pattern.
				if(name.StartsWith("History_Of_", StringComparison.Ordinal))
				{
					var baseTableName = name.Substring("History_Of_".Length);
					row["display_name"] = StringFormatter.Format(MainStrings.RecordCount_HistoryTableDisplayName,
						DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, baseTableName));
				}
				else
				{
					row["display_name"] = DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, name);
				}
				string attributes;
				// The base-table check comes first, so a listed table reported as "read-only"
				// still shows the base text; any value other than exactly "read-only" gets the
				// none text.
				if(_baseTableNames.Contains(name))
				{
					attributes = MainStrings.RecordCount_BaseTableAttributeText;
				}
				else if(row.Field<string>("attributes") == "read-only")
				{
					attributes = MainStrings.RecordCount_ReadOnlyAttributeText;
				}
				else 
				{
					attributes = MainStrings.RecordCount_NoneAttributeText;
				}
				// This overwrites the raw value, so "read-only" no longer appears anywhere in the
				// table after the loop.
				row["attributes"] = attributes;				
			}

			using(var form = new GridWithCopyButtonForm())
			{
				form.StartPosition = FormStartPosition.CenterParent;
				form.Text = MainStrings.RecordCount_Title;
				form.HelpFileName = @"Misc\csh_recordcountform.htm";
				var grid = form.Grid;
				Register(form, grid, results);
				grid.SetDataBinding(results, null);
                form.ShowDialog(mainApp);
			}
		}

		private static void Register(GridWithCopyButtonForm form, Infragistics.Win.UltraWinGrid.UltraGrid grid, DataTable results)
		{
			grid.InitializeLayout += InitializeLayout;
			// The lambda captures the grid and the table, so a copy reads the current layout and
			// rows.
			form.CopyClicked += (a, b) => CopyClicked(grid, results);
		}

        /// <summary>
        /// Writes a header line of visible captions, then one line per row in DataTable order,
        /// which is not necessarily the grid's sorted order. Every value, including the last in a
        /// line, is followed by a tab.
        /// </summary>
        private static void CopyClicked(Infragistics.Win.UltraWinGrid.UltraGridBase grid, DataTable results)
        {
            var copyData = new System.Text.StringBuilder();
            var band = grid.DisplayLayout.Bands[0];
            // This query is deferred, so it is re-evaluated on each pass; it always yields the
            // columns left visible by InitializeLayout, in their display positions.
            var columns = band.Columns.Cast<Infragistics.Win.UltraWinGrid.UltraGridColumn>().Where(c => !c.Hidden).OrderBy(c => c.Header.VisiblePosition);
            foreach(var column in columns)
            {
                copyData.Append(column.Header.Caption + '\t');
            }
            copyData.AppendLine();
            foreach(DataRow row in results.Rows)
            {
                foreach(var column in columns)
                {
                    // Raw cell values are copied without the grid's format, so a row count of
                    // 12345 is copied as "12345" rather than "12,345"; a DBNull value becomes
                    // empty text.
                    copyData.Append(row[column.Key] + "\t");
                }
                copyData.AppendLine();
            }
            var toCopy = copyData.ToString();
            if (!string.IsNullOrEmpty(toCopy))
            {
                ExtensionMethods.CopyDataToClipboard(toCopy);
            }
        }

        /// <summary>
        /// Blocks adding, deleting and editing. It hides every column, then unhides five in a fixed
        /// order and sets their captions, widths, alignment and formats.
        /// </summary>
        private static void InitializeLayout(object sender, Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs e)
        {
            var layout = e.Layout;
            var overrides = layout.Override;
            overrides.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            overrides.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            overrides.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;

            var columns = layout.Bands[0].Columns;
            foreach(var column in columns)
            {
                column.Hidden = true;
            }
            var position = 0;
            foreach(var key in new[] { "display_name", "name", "attributes", "row_count", "kilobytes_used" })
            {
                if(columns.Exists(key))
                {
                    var column = columns[key];
                    column.Hidden = false;
                    column.Header.VisiblePosition = position++;
                }
            }            

            // These columns are indexed directly, so the table must contain all five keys listed
            // above.
            var nameColumn = columns["display_name"];
            nameColumn.Header.Caption = MainStrings.RecordCount_NameColumn;
            nameColumn.Width = 150;

			var tableNameColumn = columns["name"];
			tableNameColumn.Header.Caption = MainStrings.RecordCount_TableNameColumn;
			tableNameColumn.Width = 150;

			var attributesColumn = columns["attributes"];
			attributesColumn.Header.Caption = MainStrings.RecordCount_AttributesColumn;
			attributesColumn.SortIndicator = Infragistics.Win.UltraWinGrid.SortIndicator.None;

			var rowCountColumn = columns["row_count"];
            rowCountColumn.Header.Caption = MainStrings.RecordCount_RowsColumn;
            rowCountColumn.CellAppearance.TextHAlign = Infragistics.Win.HAlign.Right;
            // With "#,0", numbers get group separators and no decimals; for example, 12345 shows
            // as "12,345" with the current culture's separator.
            rowCountColumn.Format = "#,0";

            var sizeColumn = columns["kilobytes_used"];
            sizeColumn.Header.Caption = MainStrings.RecordCount_SizeColumn;
            sizeColumn.CellAppearance.TextHAlign = Infragistics.Win.HAlign.Right;
            sizeColumn.Format = "#,0";
        }
    }
}
