/*
 * Table module for report profiles, each with a description and an optional staff key, whose
 * validation keeps the description "Most Recently Printed" for profiles tied to a staff member.
 * DataValidation rejects that description, compared without regard to case, on rows with no staff
 * key. It then runs the base checks and reports whether the row ended up with any error.
 */
using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Resources;

namespace TelveTro.PracticeSchema.TableModules
{
    public class ReportProfile :
        TableModuleBase
    {
        /// <summary>
        /// Reserved description; DataValidation compares it with OrdinalIgnoreCase and also inserts
        /// it into the localized error text.
        /// </summary>
        public const string MostRecentlyPrinted = "Most Recently Printed";

        #region Column Descriptors

        private static StringColumnDescriptor _DescriptionColumnDescriptor;
        public static StringColumnDescriptor DescriptionColumnDescriptor
        {
            get
            {
                if (_DescriptionColumnDescriptor == null)
                {
                    _DescriptionColumnDescriptor = new StringColumnDescriptor(
                        ReportProfileEntity.Description,
                        true,
                        false,
                        0,
                        false,
                        StringColumnDescriptor.Style.General,
                        CharacterCasing.Normal);
                }
                return _DescriptionColumnDescriptor;
            }
        }

        private static KeyColumnDescriptor _StaffKeyColumnDescriptor;
        public static KeyColumnDescriptor StaffKeyColumnDescriptor
        {
            get
            {
                if (_StaffKeyColumnDescriptor == null)
                {
                    _StaffKeyColumnDescriptor = new KeyColumnDescriptor(
                        ReportProfileEntity.StaffKey,
                        false,
                        false,
                        false,
                        Entities.Staff.Name);
                }
                return _StaffKeyColumnDescriptor;
            }
        }

        private static ColumnDescriptorCollection _columnDescriptors;
        public override ColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                if (_columnDescriptors == null)
                {
                    _columnDescriptors = new ColumnDescriptorCollection(
                        new IColumnDescriptor[]
                        {
                            DescriptionColumnDescriptor,
                            StaffKeyColumnDescriptor
                        });
                }
                return _columnDescriptors;
            }
        }

        #endregion

        #region Construction & Destruction

        public ReportProfile(DataSet data, IDataService dataService) :
            base(data, Entities.ReportProfile.Name, dataService)
        {
        }

        #endregion

        #region Override Methods

        /// <summary>
        /// Deleted rows skip the reserved-name check but still go through base validation. Returns
        /// true only if neither this check nor the base checks left an error on the row.
        /// </summary>
        public override bool DataValidation(DataRow row)
        {
            if (row.RowState != DataRowState.Deleted)
            {
                // A profile with a staff key may use the reserved name: "most recently printed"
                // with staff key 5 passes, while the same text with no staff key gets a column
                // error on Description.
                if (row[ReportProfileEntity.StaffKey] == DBNull.Value)
                {
                    if (String.Compare(row[ReportProfileEntity.Description].ToString(),
                            MostRecentlyPrinted, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        row.SetColumnError(ReportProfileEntity.Description,
                            StringFormatter.Format(
                                PracticeSchemaStrings.ErrorFormat_ProfileDescriptionReservedByTheSystem(DataService.LanguageProvider.Language),
                                MostRecentlyPrinted));
                    }
                }
            }
            // Base validation runs after the custom check, and the result reads HasErrors
            // afterwards, so errors from both sources count.
            base.DataValidation(row);
            return !row.HasErrors;
        }

        #endregion
    }
}
