/*
 * Builds a record controller whose edit-state changes always carry
 * EditStateChangeOptions.DisableFields, with the given helper passed through.
 */
#region

using TelveTro.Common.Controls.SetupView.AddEditDeleteControl;

#endregion

namespace TelveTro.Common.Model.SetupView.Controllers
{
    public class MultipleRecordController : RecordController
    {
        public MultipleRecordController(RecordControllerHelper recordControllerHelper)
            : base(EditStateChangeOptions.DisableFields, recordControllerHelper)
        {
        }
    }
}
