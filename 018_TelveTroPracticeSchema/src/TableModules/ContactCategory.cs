/*
 * Adds one rule to the grouping table module's validation of Contact_Category rows: a description
 * containing a semicolon fails, and that column gets a localized error naming its caption. The
 * base checks run first, and the semicolon check runs only when they pass.
 */
using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Resources;

namespace TelveTro.PracticeSchema.TableModules
{
    public class ContactCategory : GroupingTableModule
    {
        public ContactCategory(DataSet data, IDataService dataService)
            : base(data, "Contact_Category", dataService)
        {
        }

        public override bool DataValidation(DataRow row)
        {
            return base.DataValidation(row)
                && ValidateDescription(row);
        }

        private bool ValidateDescription(DataRow row)
        {
            // Rows without a Current version, such as deleted rows, skip the check and pass. A
            // DBNull description turns into an empty string through ToString and passes too.
            if (row.HasVersion(DataRowVersion.Current))
            {
                DataColumn description_COLUMN = row.Table.Columns[ContactCategoryEntity.Description];
                if (row[description_COLUMN].ToString().Contains(";"))
                {
                    row.SetColumnError(description_COLUMN,
                        StringFormatter.Format(PracticeSchemaStrings.ContactCategory_SemicolonError(
                                DataService.LanguageProvider.Language),
                            description_COLUMN.Caption));
                    return false;
                }
            }
            return true;
        }
    }
}
