/*
 * Table module for report categories that declares two column rules and exposes them through the
 * ColumnDescriptors override. The description is a required, auto-assigned key lookup, and the
 * sort order is required, not editable and bounded from 0 to int.MaxValue. Each descriptor and the
 * collection are built on first access and cached in static fields, so every instance shares the
 * same objects.
 */
using System.Data;

using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema.TableModules
{
    public class ReportCategory : TableModuleBase
    {
        public ReportCategory( DataSet data, IDataService dataService )
            : base( data, Entities.ReportCategory.Name, dataService )
        {
        }

        #region Local Properties
        /// <summary>
        /// Created on first read and then reused by every ReportCategory instance; per the inline
        /// notes, a default length of 0 is passed.
        /// </summary>
        public static StringColumnDescriptor DescriptionColumnDescriptor
        {
            get
            {
                if( _DescriptionColumnDescriptor == null )
                {
                    _DescriptionColumnDescriptor = new StringColumnDescriptor( ReportCategoryEntity.Description,
                                                                               true /*required*/ , true /*isKeyLookup*/ , 0 /*default length*/ , true /*AutoAssign*/ );
                }
                return _DescriptionColumnDescriptor;
            }
        }

        /// <summary>
        /// Sort order cannot be edited through this descriptor, and its bounds are given as min 0
        /// and max int.MaxValue.
        /// </summary>
        public static IntegerColumnDescriptor SortOrderColumnDescriptor
        {
            get
            {
                if( _SortOrderColumnDescriptor == null )
                {
                    _SortOrderColumnDescriptor = new IntegerColumnDescriptor( ReportCategoryEntity.SortOrder,
                                                                              true /*required*/ ,
                                                                              false /*editable*/ , 0 , int.MaxValue /*min, max*/ );
                }
                return _SortOrderColumnDescriptor;
            }
        }

        public override ColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                if( _columnDescriptors == null )
                {
                    // Lists description before sort order; the collection is built once and shared
                    // by every instance.
                    _columnDescriptors = new ColumnDescriptorCollection( new IColumnDescriptor[]
                                                                         {
                                                                             DescriptionColumnDescriptor ,
                                                                             SortOrderColumnDescriptor
                                                                         } );
                }
                return _columnDescriptors;
            }
        }
        #endregion

        #region Local Members
        /// <summary>
        /// Static backing fields for the lazily built descriptors; each stays null until its
        /// property is first read.
        /// </summary>
        static StringColumnDescriptor _DescriptionColumnDescriptor;
        static IntegerColumnDescriptor _SortOrderColumnDescriptor;
        private static ColumnDescriptorCollection _columnDescriptors;
        #endregion
    }
}
