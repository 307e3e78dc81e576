namespace TelveTro.Practice.Infolets
{
    using System.Collections.Generic;
    using System.Data;

    using TelveTro.Common.DataService;

    /// <summary>
    /// The data work of the <see cref="PhoneMessagePortletPresenter"/>: reading a staff member's
    /// phone messages and clearing them.
    /// </summary>
    internal interface ITaskPhoneMessage
    {
        /// <summary>
        /// Clears the specified phone messages.
        /// </summary>
        /// <param name="messageKeys">The message keys to clear.</param>
        void ClearPhoneMessages(IEnumerable<int> messageKeys);

        /// <summary>
        /// Gets the phone messages of a staff member that match the filter.
        /// </summary>
        DataSet GetStaffPhoneMessages(int staffKey, Expression filter);
    }
}
