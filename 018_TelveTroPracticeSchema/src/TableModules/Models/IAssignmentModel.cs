/*
 * An assignment model with an optional staff-qualifications filter key, two method flags and a
 * DataSourceRow marked NotNull; IDataErrorInfo supplies per-property error text.
 */
using System.ComponentModel;
using System.Data;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.TableModules.Models {
    public interface IAssignmentModel : IDataErrorInfo {
        int? StaffQualificationsFilterKey { get; set; }
        bool IsAssignedStaffMethod { get; set; }
        bool IsWorkQueueMethod { get; set; }

        [NotNull]
        DataRow DataSourceRow { get; }
    }
}
