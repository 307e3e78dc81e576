/*
 * Orders contact cards by Name1, ignoring case, using the culture that Formatter.CurrentCulture
 * supplies. A null card sorts before any non-null card, and two nulls compare equal.
 */
using System.Collections.Generic;
using TelveTro.Common;

namespace TelveTro.Practice.Presentation.Setup
{
    internal class ContactCardViewModelComparer : IComparer<ContactCardViewModel>
    {
        public int Compare(ContactCardViewModel x, ContactCardViewModel y)
        {
            if (x == null && y == null)
                return 0;
            if (x == null)
                return -1;
            if (y == null)
                return 1;
            return string.Compare(x.Name1, y.Name1, Formatter.CurrentCulture, System.Globalization.CompareOptions.IgnoreCase);
        }
    }
}
