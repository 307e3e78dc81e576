/*
 * Adds image-button columns to UltraGrids that open a per-row custom-field or links dialog, and
 * loads the data the custom-field dialog needs. Each Add method adds its column only once, styles
 * it through InitializeButtonColumn and hides the flag column. It then attaches InitializeRow and
 * MouseDown handlers to the grid. InitializeRow shows the image when a row's flag cell is 1 and
 * otherwise disables the cell. MouseDown opens the dialog when the flagged row's key cell holds an
 * int. GetCustomFieldsData returns the two tables CustomFieldsForm reads by name.
 */
namespace TelveTro.Practice.Presentation.Setup
{
    using System;
    using System.Data;
    using TelveTro.Practice.Controls.Grid;
    using TelveTro.Common;
    using TelveTro.Common.DataService;
    using TelveTro.Practice.Images;
    using TelveTro.PracticeSchema;
    using Infragistics.Win;
    using Infragistics.Win.UltraWinGrid;
    using JetBrains.Annotations;

    public static class SetupGridUtilities
    {
        /// <summary>
        /// Column key that the MouseDown handler matches with an ordinal comparison.
        /// </summary>
        public const string CustomFieldButtonColumnName = "CustomField";

        /// <summary>
        /// The flag column must exist and hold a boxed int in every row. The (int) casts in both
        /// handlers unbox it, so DBNull or any other type throws.
        /// </summary>
        public static void AddCustomFieldColumn([NotNull] UltraGrid grid, [NotNull] ColumnsCollection columns,
            [NotNull] string entityTableName, [NotNull] string entityKeyColumnName,
            [NotNull] string hasCustomFieldsColumnName)
        {
            // Returning early also stops a second MouseDown and InitializeRow pair from being
            // attached to the same grid.
            if (columns.Exists(CustomFieldButtonColumnName))
            {
                return;
            }

            var customFieldButtonColumn = columns.Add(CustomFieldButtonColumnName);

            InitializeButtonColumn(customFieldButtonColumn, "SetupInvoiceCustomFields");

            customFieldButtonColumn.AllowGroupBy = DefaultableBoolean.False;
            columns[hasCustomFieldsColumnName].Hidden = true;

            // Attached to the whole grid, so it first finds the clicked cell and acts only when
            // that cell is in the button column.
            grid.MouseDown += (sender, args) =>
            {
                var clickedCell = GridEffects.GetClickedCell(sender, args);

                if (clickedCell != null && clickedCell.Column.Key.Equals(CustomFieldButtonColumnName, StringComparison.Ordinal))
                {
                    if ((int)clickedCell.Row.Cells[hasCustomFieldsColumnName].Value == 1)
                    {
                        // The "as int?" conversion gives null for DBNull or any non-int value, and
                        // then no dialog opens.
                        var ownerRowKey = clickedCell.Row.Cells[entityKeyColumnName].Value as int?;

                        if (ownerRowKey.HasValue)
                        {
                            // Opens read-only with an empty category on freshly queried data. The
                            // dialog result is ignored, so nothing is written back here.
                            CustomFieldsForm.Show(grid.FindForm(), GetCustomFieldsData(ownerRowKey.Value,
                                    entityTableName), entityTableName, string.Empty, ownerRowKey.Value, true);
                        }
                    }
                }
            };

            // Runs for each row. A flag of 1 shows the image and tooltip. Any other value clears
            // the image, disables the cell and removes it from the tab order.
            grid.InitializeRow += (sender, args) =>
            {
                var customFieldButtonCell = args.Row.Cells[CustomFieldButtonColumnName];

                if ((int)args.Row.Cells[hasCustomFieldsColumnName].Value == 1)
                {
                    customFieldButtonCell.ButtonAppearance.Image = Loader.LoadImage("SetupInvoiceCustomFields",
                        TelveTro.Common.ResourceLoader.ImageTypes.Small);
                    customFieldButtonCell.ButtonAppearance.ImageHAlign = HAlign.Center;
                    customFieldButtonCell.ToolTipText = SetupStrings.SetupGridUtilities_CustomFieldsToolTip;
                }
                else
                {
                    customFieldButtonCell.ButtonAppearance.Image = null;
                    customFieldButtonCell.Activation = Activation.Disabled;
                    customFieldButtonCell.TabStop = DefaultableBoolean.False;
                }
            };
        }

        public const string LinkButtonColumnName = "LinkColumn";

        /// <summary>
        /// Works like AddCustomFieldColumn, but for links. The flag column holds the same boxed-int
        /// precondition, and a click opens LinksControl for the linked entity's key.
        /// </summary>
        public static void AddLinksColumn([NotNull] UltraGrid grid, [NotNull] ColumnsCollection columns,
            [NotNull] string linkedEntityTableName, [NotNull] string linkedEntityKeyColumnName,
            [NotNull] string hasLinksColumnName)
        {
            if (columns.Exists(LinkButtonColumnName))
            {
                return;
            }

            var linkButtonColumn = columns.Add(LinkButtonColumnName);

            InitializeButtonColumn(linkButtonColumn, "SetupLinks");

            linkButtonColumn.AllowGroupBy = DefaultableBoolean.False;
            columns[hasLinksColumnName].Hidden = true;

            grid.MouseDown += (sender, args) =>
            {
                var clickedCell = GridEffects.GetClickedCell(sender, args);

                if (clickedCell != null && clickedCell.Column.Key.Equals(LinkButtonColumnName, StringComparison.Ordinal))
                {
                    if ((int)clickedCell.Row.Cells[hasLinksColumnName].Value == 1)
                    {
                        // Converts to null for non-int values, which skips the dialog.
                        var linkedEntityRowKey = clickedCell.Row.Cells[linkedEntityKeyColumnName].Value as int?;

                        if (linkedEntityRowKey.HasValue)
                        {
                            LinksControl.ShowDialog(linkedEntityTableName, linkedEntityRowKey.Value, grid.FindForm());
                        }
                    }
                }
            };

            // Same per-row rule as the custom-field column: flag 1 shows the image and tooltip,
            // and anything else disables the cell.
            grid.InitializeRow += (sender, args) =>
            {
                var linkButtonCell = args.Row.Cells[LinkButtonColumnName];

                if ((int)args.Row.Cells[hasLinksColumnName].Value == 1)
                {
                    linkButtonCell.ButtonAppearance.Image =
                        Loader.LoadImage("SetupLinks", TelveTro.Common.ResourceLoader.ImageTypes.Small);
                    linkButtonCell.ButtonAppearance.ImageHAlign = HAlign.Center;
                    linkButtonCell.ToolTipText = SetupStrings.SetupGridUtilities_LinksToolTip;
                }
                else
                {
                    linkButtonCell.ButtonAppearance.Image = null;
                    linkButtonCell.Activation = Activation.Disabled;
                    linkButtonCell.TabStop = DefaultableBoolean.False;
                }
            };
        }

        /// <summary>
        /// Equal minimum and maximum widths pin the column at 20 pixels. The header shows only the
        /// centred image, with no caption.
        /// </summary>
        private static void InitializeButtonColumn([NotNull] UltraGridColumn column, [NotNull] string imageName)
        {
            column.ButtonDisplayStyle = Infragistics.Win.UltraWinGrid.ButtonDisplayStyle.Always;
            column.Style = ColumnStyle.Button;
            column.MinWidth = 20;
            column.MaxWidth = 20;

            column.Header.Caption = string.Empty;
            column.Header.Appearance.Image = Loader.LoadImage(imageName,
                TelveTro.Common.ResourceLoader.ImageTypes.Small);
            column.Header.Appearance.ImageHAlign = HAlign.Center;
        }

        /// <summary>
        /// Both queries use the owner table's information key.
        /// </summary>
        [NotNull]
        public static DataSet GetCustomFieldsData(int ownerRowKey, [NotNull] string ownerTableName)
        {
            var tableInformationKey = TableInfo.ForName(ownerTableName).TableInformationKey;
            var customFieldQuery = Entities.CustomField.Restrict(Fields.TableInformationKey == tableInformationKey);
            // Values are also limited to the owner row, e.g. ownerRowKey 42 gives only that row's
            // values, while field definitions cover every row of the table.
            var customValueQuery = Entities.CustomValue.Restrict(Fields.TableInformationKey == tableInformationKey
                                                                 & Fields.RowKey == ownerRowKey);

            // The table names match the ones CustomFieldsForm reads by name.
            var customFieldData = ServiceManager.CurrentDataService.QueryTables(new[]
            {
                new TableQuery("Custom_Field", customFieldQuery),
                new TableQuery("Custom_Value", customValueQuery)
            });

            CustomFieldEntity.Instance.FillSchema(customFieldData, false);
            CustomValueEntity.Instance.FillSchema(customFieldData, false);

            return customFieldData;
        }
    }
}
