/*
 * Exposes the drop-down table setting inherited from SmartComboBase as a typed DefinedList
 * property that the designer can show and merge across selected controls, with SmartComboDesigner
 * supplying design-time support.
 */
using System.ComponentModel;
using TelveTro.Common.Controls.SmartControls.Combo;

namespace TelveTro.Practice.Presentation.Setup
{
    /// <summary>
    /// Summary description for SmartCombo.
    /// </summary>
    [Designer(typeof(SmartComboDesigner))]
    public class SmartCombo : SmartComboBase
    {
        #region Constructors

        static SmartCombo()
        {
        }

        #endregion

        [Browsable(true)]
        [Description("Determines how to populate the drop down list.")]
        [DefaultValue(DropDownListManager.DefinedLists.None)]
        [MergableProperty(true)]
		public DropDownListManager.DefinedLists DefinedList
		{
            // A null table is reported as None, matching the declared default value.
            get
            {
                if ( DropDownManagerTable == null )
                    return DropDownListManager.DefinedLists.None;
                return (DropDownListManager.DefinedLists)DropDownManagerTable;
            }
			set
            {
                // Even None is stored as the enum value rather than null, so a table set here is
                // read back through the cast path.
                DropDownManagerTable = value;
            }
		}
    }
}
