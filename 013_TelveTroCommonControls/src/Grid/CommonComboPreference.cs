/*
 * Holds the shared default grid preferences for read-only combo controls and passes change notices
 * on. The private constructor takes a fresh Override from a new UltraGrid, subscribes to its
 * sub-object changes and re-raises them as SubObjectPropChanged. Default, GridOverride and
 * EnterAsTab raise their change events only when the new value differs from the current one.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;

using Infragistics.Win;
using Infragistics.Win.AppStyling;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Common.Controls.Grid
{
	/// <summary>
	///     Represents the read only grid preference settings used in a read only combo control.
	/// </summary>
	public class CommonComboPreference : ICommonGridPreference
	{
		/// <summary>
		/// Built once when the type initializes; the private constructor means this is the only
		/// instance made here, though Default may be replaced by any ICommonGridPreference.
		/// </summary>
		private static ICommonGridPreference _default = new CommonComboPreference();


		private UltraGridOverride _gridOverride;
		private bool _enterAsTab;

		private CommonComboPreference()
		{
			// Only the grid's Override is kept; the grid itself is not stored.
			this._gridOverride = new UltraGrid().DisplayLayout.Override;
			_gridOverride.SubObjectPropChanged += new Infragistics.Shared.SubObjectPropChangeEventHandler(_ultraGridOverride_SubObjectPropChanged);

			// _enterAsTab already starts false, so this raises no PropertyChanged.
			this.EnterAsTab = false;
		}

        [Category("Property Changed")]
		public static event System.EventHandler DefaultChanged;
		protected static void OnDefaultChanged(System.EventArgs e)
		{
			// DefaultChanged is static, so the sender passed is null.
			if (DefaultChanged != null)
				DefaultChanged(null, e);
		}
		[Category("Property Changed")]
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (PropertyChanged != null)
				this.PropertyChanged(this, e);
		}

		[Category("Property Changed")]
		public event SubObjectPropertyChangedEventHandler SubObjectPropChanged;
		protected virtual void OnSubObjectPropChanged(SubObjectPropertyChangedEventArgs e)
		{
			if (SubObjectPropChanged != null)
			{
				SubObjectPropChanged(this, e);
			}
		}

		private void _ultraGridOverride_SubObjectPropChanged(Infragistics.Shared.PropChangeInfo propChange)
		{
			OnSubObjectPropChanged(new SubObjectPropertyChangedEventArgs(propChange));
		}

		public static ICommonGridPreference Default
		{
			get
			{
				return _default;
			}
			set
			{
				// Rejecting null keeps Default from ever returning null.
				if (value == null)
                    throw new System.ArgumentNullException("value");

				if (_default != value)
				{
					_default = value;
					OnDefaultChanged(System.EventArgs.Empty);
				}
			}
		}

		public UltraGridOverride GridOverride
		{
			get
			{
				return this._gridOverride;
			}
			set
			{
				if (this._gridOverride != value)
				{
					// Unhooking the old override first stops it from still forwarding changes; a
					// null new override leaves nothing subscribed.
					if (this._gridOverride != null)
						_gridOverride.SubObjectPropChanged -= new Infragistics.Shared.SubObjectPropChangeEventHandler(_ultraGridOverride_SubObjectPropChanged);

					this._gridOverride = value;
					if (this._gridOverride != null)
						_gridOverride.SubObjectPropChanged += new Infragistics.Shared.SubObjectPropChangeEventHandler(_ultraGridOverride_SubObjectPropChanged);
					// Listeners receive the name "UltraGridOverride" here.
					this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("UltraGridOverride"));
				}

			}
		}

        [Category("Appearance"), Description("Determines if enter should behave as tab."), DefaultValue(true)] //TP00072690
		public bool EnterAsTab
		{
			get
			{
				return this._enterAsTab;
			}
			set
			{
				if (this._enterAsTab != value)
				{
					this._enterAsTab = value;
					this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("EnterAsTab"));
				}
			}
		}
	}
}
