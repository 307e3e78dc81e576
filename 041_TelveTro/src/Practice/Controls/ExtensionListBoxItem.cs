using TelveTro.Common;

namespace TelveTro.Practice.Controls
{
    /// <summary>
    /// Provides the value and descriptive text of extended fields (client, employee, etc).
    /// </summary>
    public class ExtensionListBoxItem
    {
        /// <summary>
        /// Zero means not extended; any other number is shown as a numbered extension option.
        /// </summary>
        private readonly int _extNum;

        /// <summary>
        /// Initializes a new instance of the <see cref="ExtensionListBoxItem"/> class.
        /// </summary>
        /// <param name="extNum">The extension num used in this item.</param>
        public ExtensionListBoxItem(int extNum)
        {
            _extNum = extNum;
        }

        /// <summary>
        /// Returns the display text of this item.
        /// </summary>
        public string Text
        {
            get
            {
                if (_extNum == 0) {
                    return ControlStrings.ProjectExtensionDataFilter_NotExtendedDropdownOption;
                }
                else {
                    // The number is formatted with the current culture before being placed into
                    // the localized template.
                    return StringFormatter.Format(ControlStrings.ProjectExtensionDataFilter_ExtensionNumberDropDownOption,
                                                  Common.Formatter.FormatInteger(_extNum, Common.Formatter.CurrentCulture, true));
                }
            }
        }

        /// <summary>
        /// Returns the value of this item.
        /// </summary>
        public object Value
        {
            // Returned boxed as an int, so comparisons against it must use int values.
            get { return _extNum; }
        }

        /// <summary>
        /// Returns the string representation of this item.
        /// </summary>
        /// <returns>This item's display text.</returns>
        public override string ToString()
        {
            // List boxes show ToString, so this gives the same localized text as Text.
            return Text;
        }
    }
}
