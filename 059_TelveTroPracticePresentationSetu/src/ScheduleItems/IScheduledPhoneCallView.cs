/*
 * Extends the base view for scheduled phone calls with a phone call model, with-contact and
 * of-contact keys, and a contact-changed event. It also raises start and end date validation
 * events and gives access to the hosting form view.
 */
using TelveTro.PracticeSchema.TableModules.Models;
using System;
using System.Windows.Forms;

namespace TelveTro.Practice.Presentation.Setup.ScheduleItems
{
    public interface IScheduledPhoneCallView : IScheduleItemBaseView
    {
        ScheduledPhoneCallModel DataSource { get; set; }

        event EventHandler<EventArgs> OnContactChanged;

        event EventHandler StartDateValidated;

        event EventHandler EndDateValidated;

        object WithContactKey { get; set; }
        object OfContactKey { get; set; }

        IScheduleItemFormView ParentControl { get; }

        Form FindForm();
    }
}
