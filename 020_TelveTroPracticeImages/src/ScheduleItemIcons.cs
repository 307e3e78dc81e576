/*
 * Supplies icons for schedule item types and a few fixed views, keeping only resource names and
 * asking Loader for an image on every call. Loader caches by name and returns a clone each time,
 * so callers own what they receive.
 */
using System.Collections.Generic;
using System.Drawing;
using TelveTro.Common;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Images;

public static class ScheduleItemIcons {

    #region Public Methods

    public static Image GetScheduleItemTypeImage(ScheduleItemType type) => GetScheduleItemTypeImage(type, false);
    /// <summary>
    /// Unmapped types give null; with disabled set, Loader builds a grayscale copy and caches it
    /// under a key marked D rather than E, so gray and colour versions of the same name never
    /// replace each other.
    /// </summary>
    public static Image GetScheduleItemTypeImage(ScheduleItemType type, bool disabled) {
        if (_map.TryGetValue(type, out var imageName)) {
            return Loader.LoadImage(imageName, ResourceLoader.ImageTypes.Default, disabled);
        }

        return null;
    }

    #endregion

    #region StaticProperties

    /// <summary>
    /// Each access returns a new clone, so repeated reads do not give the same object.
    /// </summary>
    public static Image StaffAssignment => Loader.LoadImage("SetupStaff", ResourceLoader.ImageTypes.Default);
    public static Image WorkQueue => Loader.LoadImage("ReportViewerPostInvoice", ResourceLoader.ImageTypes.Default);
    public static Image OutlookMail => Loader.LoadImage("ViewOutlookMail", ResourceLoader.ImageTypes.Default);
    public static Image OutlookAppointment => Loader.LoadImage("ViewOutlookCalendar", ResourceLoader.ImageTypes.Default);
    public static Image OutlookTask => Loader.LoadImage("ViewOutlookTask", ResourceLoader.ImageTypes.Default);

    #endregion

    #region Private Fields

    static readonly Dictionary<ScheduleItemType, string> _map = new() {
        {
            ScheduleItemType.Meeting, "ActionsAddMeeting"
        }, {
            ScheduleItemType.Project, "ActionsAddProject"
        }, {
            ScheduleItemType.ScheduledBenefit, "ActionsAddScheduledBenefit"
        }, {
            ScheduleItemType.ScheduledPhoneCall, "ActionsAddScheduledPhoneCall"
        }, {
            ScheduleItemType.Task, "ActionsAddTask"
        }, {
            ScheduleItemType.ToDo, "ActionsAddToDo"
        }, {
            ScheduleItemType.EducationCourse, "ActionsAddEducationCourse"
        }
    };

    #endregion

}
