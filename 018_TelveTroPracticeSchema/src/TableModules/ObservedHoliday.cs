/*
 * Describes the columns of a table of observed holidays: a row key, a required holiday date and a
 * description. Each descriptor is created on first read and cached in a static field shared by all
 * instances, and ColumnDescriptors collects them. The module does not override DataValidation, so
 * rows rely on the base checks.
 */
using System.Data;
using TelveTro.Common.DataService;
using static TelveTro.PracticeSchema.Entities;

namespace TelveTro.PracticeSchema.TableModules {
    public class ObservedHoliday : TableModuleBase {
        /// <summary>
        /// Binds the module to the ObservedHoliday table in the given data set.
        /// </summary>
        public ObservedHoliday(DataSet data, IDataService dataService) : base(data, TableNames.ObservedHoliday, dataService) { }

        private static KeyColumnDescriptor _observedHolidayKeyColumnDescriptor;
        public static KeyColumnDescriptor ObservedHolidayTypeKeyColumnDescriptor {
            get {
                if (_observedHolidayKeyColumnDescriptor == null) {
                    _observedHolidayKeyColumnDescriptor = new KeyColumnDescriptor(ObservedHolidayEntity.ObservedHolidayKey, true, true, true, TableNames.ObservedHoliday);
                }
                return _observedHolidayKeyColumnDescriptor;
            }
        }

        private static StringColumnDescriptor _descriptionColumnDescriptor;
        public static StringColumnDescriptor DescriptionColumnDescriptor {
            get {
                if (_descriptionColumnDescriptor == null) {
                    _descriptionColumnDescriptor = new StringColumnDescriptor(ObservedHolidayEntity.Description, true, false);
                }

                return _descriptionColumnDescriptor;
            }
        }

        /// <summary>
        /// Cached field behind HolidayDateColumnDescriptor, holding the descriptor for
        /// ObservedHolidayEntity.HolidayDate.
        /// </summary>
        private static DateTimeColumnDescriptor _targetCompleteDateUtcColumnDescriptor;
        public static DateTimeColumnDescriptor HolidayDateColumnDescriptor {
            get {
                if (_targetCompleteDateUtcColumnDescriptor == null) {
                    _targetCompleteDateUtcColumnDescriptor = new DateTimeColumnDescriptor(ObservedHolidayEntity.HolidayDate, true /*required*/, false /*additionalColumnRequestPermissible*/);
                }

                return _targetCompleteDateUtcColumnDescriptor;
            }
        }

        private static ColumnDescriptorCollection _columnDescriptors;
        public override ColumnDescriptorCollection ColumnDescriptors {
            get {
                if (_columnDescriptors == null) {
                    // Lists key, date, then description, which differs from the order in which the
                    // properties are declared.
                    _columnDescriptors = new ColumnDescriptorCollection(new IColumnDescriptor[] {
                        ObservedHolidayTypeKeyColumnDescriptor,
                        HolidayDateColumnDescriptor,
                        DescriptionColumnDescriptor
                    });
                }

                return _columnDescriptors;
            }
        }
    }
}
