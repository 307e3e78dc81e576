/*
 * Table module for the table linking report definitions to security groups. Two column
 * descriptors, one for the report definition GUID and one for the security-group key, are built
 * lazily and cached in static fields. The ColumnDescriptors collection holds only the
 * security-group key descriptor, so the GUID descriptor is reached solely through its own static
 * property.
 */
using System.Data;

using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema.TableModules
{
    public class ReportDefinitionSecurityGroup : TableModuleBase
    {
        public ReportDefinitionSecurityGroup( DataSet data, IDataService dataService )
            : base( data, Entities.ReportDefinitionSecurityGroup.Name, dataService )
        {
        }

        #region Local Properties
        /// <summary>
        /// Created once on first read; callers needing the GUID column's rules must use this
        /// property, since the collection below does not include it.
        /// </summary>
        public static StringColumnDescriptor ReportDefinitionGuidColumnDescriptor
        {
            get
            {
                if( _ReportDefinitionGuidColumnDescriptor == null )
                {
                    _ReportDefinitionGuidColumnDescriptor = new StringColumnDescriptor( ReportDefinitionSecurityGroupEntity.ReportDefinitionGuid, true, true, 1, false );
                }
                return _ReportDefinitionGuidColumnDescriptor;
            }
        }

        public static KeyColumnDescriptor SecurityGroupKeyColumnDescriptor
        {
            get
            {
                if( _SecurityGroupKeyColumnDescriptor == null )
                {
                    // Targets the SecurityGroup table, with the column taken from
                    // StaffSecurityGroupEntity.SecurityGroupKey; built on first read and cached.
                    _SecurityGroupKeyColumnDescriptor = new KeyColumnDescriptor( StaffSecurityGroupEntity.SecurityGroupKey , true , false , false , Entities.SecurityGroup.Name );
                }
                return _SecurityGroupKeyColumnDescriptor;
            }
        }

        public override ColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                if( _columnDescriptors == null )
                {
                    // Holds the security-group key descriptor only, built once and shared by every
                    // instance.
                    _columnDescriptors = new ColumnDescriptorCollection( new IColumnDescriptor[]
                                                                         {
                                                                             SecurityGroupKeyColumnDescriptor
                                                                         } );
                }
                return _columnDescriptors;
            }
        }
        #endregion

        #region Local Members
        /// <summary>
        /// Static caches, each null until the matching property is first read.
        /// </summary>
        private static StringColumnDescriptor _ReportDefinitionGuidColumnDescriptor;
        private static KeyColumnDescriptor _SecurityGroupKeyColumnDescriptor;
        private static ColumnDescriptorCollection _columnDescriptors;
        #endregion
    }
}
