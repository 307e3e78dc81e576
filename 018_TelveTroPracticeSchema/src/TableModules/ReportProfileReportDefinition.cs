/*
 * Table module for rows that link a report profile to a report definition, holding each pair's
 * ordinal position and an options string. It only declares column descriptors and binds itself to
 * the ReportProfileReportDefinition table. It adds no validation of its own, so rows are checked
 * by whatever TableModuleBase does with these descriptors. Each descriptor is built on first
 * access and kept in a static field shared by every instance.
 */
using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema.TableModules
{
    public class ReportProfileReportDefinition :
        TableModuleBase
    {
        #region Column Descriptors

        /// <summary>
        /// Pairs the profile key column with the ReportProfile entity name; the descriptor below
        /// does the same for the ReportDefinition entity with different flags.
        /// </summary>
        private static KeyColumnDescriptor _ReportProfileKeyColumnDescriptor;
        public static KeyColumnDescriptor ReportProfileKeyColumnDescriptor
        {
            get
            {
                if (_ReportProfileKeyColumnDescriptor == null)
                {
                    _ReportProfileKeyColumnDescriptor = new KeyColumnDescriptor(
                        ReportProfileReportDefinitionEntity.ReportProfileKey,
                        true,
                        false,
                        true,
                        Entities.ReportProfile.Name);
                }
                return _ReportProfileKeyColumnDescriptor;
            }
        }

        private static KeyColumnDescriptor _ReportDefinitionKeyColumnDescriptor;
        public static KeyColumnDescriptor ReportDefinitionKeyColumnDescriptor
        {
            get
            {
                if (_ReportDefinitionKeyColumnDescriptor == null)
                {
                    _ReportDefinitionKeyColumnDescriptor = new KeyColumnDescriptor(
                        ReportProfileReportDefinitionEntity.ReportDefinitionKey,
                        false,
                        false,
                        true,
                        Entities.ReportDefinition.Name);
                }
                return _ReportDefinitionKeyColumnDescriptor;
            }
        }

        /// <summary>
        /// Position is bounded from 0 to Int32.MaxValue, so zero is allowed and negative positions
        /// fall outside the range.
        /// </summary>
        private static IntegerColumnDescriptor _OrdinalPositionColumnDescriptor;
        public static IntegerColumnDescriptor OrdinalPositionColumnDescriptor
        {
            get
            {
                if (_OrdinalPositionColumnDescriptor == null)
                {
                    _OrdinalPositionColumnDescriptor = new IntegerColumnDescriptor(
                        ReportProfileReportDefinitionEntity.OrdinalPosition,
                        true,
                        false,
                        0,
                        Int32.MaxValue);
                }
                return _OrdinalPositionColumnDescriptor;
            }
        }

        /// <summary>
        /// Options are kept as a general string with no case change; this module stores the text as
        /// given and does not parse it.
        /// </summary>
        private static StringColumnDescriptor _ReportOptionsColumnDescriptor;
        public static StringColumnDescriptor ReportOptionsColumnDescriptor
        {
            get
            {
                if (_ReportOptionsColumnDescriptor == null)
                {
                    _ReportOptionsColumnDescriptor = new StringColumnDescriptor(
                        ReportProfileReportDefinitionEntity.ReportOptions,
                        false,
                        false,
                        0,
                        true,
                        StringColumnDescriptor.Style.General,
                        CharacterCasing.Normal);
                }
                return _ReportOptionsColumnDescriptor;
            }
        }

        /// <summary>
        /// Lists all four column descriptors in the order they are declared above; the collection
        /// is built once and reused by every instance.
        /// </summary>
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
                            ReportProfileKeyColumnDescriptor,
                            ReportDefinitionKeyColumnDescriptor,
                            OrdinalPositionColumnDescriptor,
                            ReportOptionsColumnDescriptor
                        });
                }
                return _columnDescriptors;
            }
        }

        #endregion

        #region Construction & Destruction

        /// <summary>
        /// Binds the module to the ReportProfileReportDefinition table inside the given DataSet,
        /// using the supplied data service.
        /// </summary>
        public ReportProfileReportDefinition(DataSet data, IDataService dataService) :
            base(data, Entities.ReportProfileReportDefinition.Name, dataService)
        {
        }

        #endregion
    }
}
