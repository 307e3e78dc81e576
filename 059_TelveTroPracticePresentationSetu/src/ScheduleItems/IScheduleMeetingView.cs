using TelveTro.PracticeSchema.TableModules.Models;
using System;
using System.Windows.Forms;

namespace TelveTro.Practice.Presentation.Setup.ScheduleItems
{
    /// <summary>
    /// Editor for a scheduled meeting.
    /// </summary>
    public interface IScheduleMeetingView : IScheduleItemBaseView
    {
        ToDoModel DataSource { get; set; }
        /// <summary>
        /// Typed as object, so it may hold no value.
        /// </summary>
        object ClientKey { get; set; }
        /// <summary>
        /// Limits the client list to this key.
        /// </summary>
        object FilterByClientKey { get; set; }
        event EventHandler ClientChanged;
        /// <summary>
        /// Raised after date checks, so the presenter can recheck the date range.
        /// </summary>
        event EventHandler StartDateValidated;
        event EventHandler EndDateValidated;


        /// <summary>
        /// Null means activities are not filtered by the administrative flag.
        /// </summary>
        bool? FilterActivityByAdministrative { get; set; }

        Form FindForm();
    }
}
