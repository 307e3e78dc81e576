using System;
using System.ComponentModel;
using System.Drawing;
using Infragistics.Shared;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Common.Controls.Grid {
		/// <summary>
		/// The common properties for all grids
		/// </summary>
		public class CommonGridPreference : ICommonGridPreference {

				#region Private Members
				/// <summary>
				/// Created at type load, so Default is never null; its constructor builds a grid to
				/// obtain an override object.
				/// </summary>
				private static CommonGridPreference _default = new CommonGridPreference();
				private UltraGridOverride _gridOverride;
				private bool _useAlternateRowColor;
				private bool _enterAsTab;

				#endregion Private Members

				#region Constructor Methods
				/// <summary>
				/// Instantiates a new instance of this class.
				/// </summary>
				public CommonGridPreference() {
						// A throwaway UltraGrid supplies a fully initialised override; only the
						// override is kept.
						_gridOverride = new UltraGrid().DisplayLayout.Override;
						// Hooked before the property setters below so their appearance changes are
						// relayed to SubObjectPropChanged listeners.
						_gridOverride.SubObjectPropChanged += _ultraGridOverride_SubObjectPropChanged;
						// Setting true from the initial false enters the setter's change branch,
						// applying the alternate back color and row border color.
						UseAlternateRowColor = true;
						EnterAsTab = false;
				}
				#endregion Constructor Methods

				#region Public Events
				/// <summary>
				/// Fired when the default common grid preference is changed.
				/// </summary>
				[Category("Property Changed")]
				public static event EventHandler DefaultChanged;

				/// <summary>
				/// Protected static method for raising the DefaultChanged event
				/// </summary>
				/// <param name="e">Event data for the event.</param>
				protected static void OnDefaultChanged(EventArgs e) {
						if (DefaultChanged != null) {
								// Static event raised with a null sender; handlers must read
								// CommonGridPreference.Default rather than the sender.
								DefaultChanged(null, e);
						}
				}

				/// <summary>
				/// Fired when a property value is changed.
				/// </summary>
				[Category("Property Changed")]
				public event PropertyChangedEventHandler PropertyChanged;

				/// <summary>
				/// Protected virtual method for raising the PropertyChanged event.
				/// </summary>
				/// <param name="e">Event data for this event.</param>
				protected virtual void OnPropertyChanged(PropertyChangedEventArgs e) {
						if (PropertyChanged != null) {
								PropertyChanged(this, e);
						}
				}

				/// <summary>
				/// Fired when a sub object property is changed.
				/// </summary>
				[Category("Property Changed")]
				public event SubObjectPropertyChangedEventHandler SubObjectPropChanged;

				/// <summary>
				/// Protected virtual method for raising the SubObjectPropChanged event.
				/// </summary>
				/// <param name="e">Event data for this event.</param>
				protected virtual void OnSubObjectPropChanged(SubObjectPropertyChangedEventArgs e) {
						if (SubObjectPropChanged != null) {
								SubObjectPropChanged(this, e);
						}
				}
				#endregion Public Events

				#region Event Handling Methods
				private void _ultraGridOverride_SubObjectPropChanged(PropChangeInfo propChange) {
						// Wraps each change from the override so listeners see this preference's
						// own event type with the original change info.
						OnSubObjectPropChanged(new SubObjectPropertyChangedEventArgs(propChange));
				}
				#endregion Event Handling Methods

				#region Public Properties
				/// <summary>
				/// Gets or sets the preference that all common grid controls use. This
				/// default is only used if CommonGridPreference is not set.
				/// </summary>
				public static CommonGridPreference Default {
						get {
								return _default;
						}
						set {
								// Null is rejected so Default always refers to a usable
								// preference.
								if (value == null) {
										throw new ArgumentNullException("value");
								}
								// Assigning the same instance again raises no DefaultChanged.
								if (ReferenceEquals(_default, value) == false) {
										_default = value;
										OnDefaultChanged(EventArgs.Empty);
								}
						}
				}

				/// <summary>
				/// Gets or sets the ultragridoverride object to use.
				/// </summary>
				public UltraGridOverride GridOverride {
						get {
								return _gridOverride;
						}
						set {
								// Same-instance assignment is a no-op, avoiding a duplicate
								// subscription.
								if (ReferenceEquals(_gridOverride, value) == false) {
										if (_gridOverride != null) {
												// Unhooked first so the old override no longer
												// forwards changes to this preference.
												_gridOverride.SubObjectPropChanged -=
														_ultraGridOverride_SubObjectPropChanged;
										}
										_gridOverride = value;
										_gridOverride.SubObjectPropChanged +=
												_ultraGridOverride_SubObjectPropChanged;
										// The name raised here is "UltraGridOverride", not the
										// property name "GridOverride".
										OnPropertyChanged(new PropertyChangedEventArgs("UltraGridOverride"));
								}
						}
				}

				/// <summary>
				/// Gets or sets a value indicating if alternating rows use a different
				/// back color.
				/// </summary>
				[DefaultValue(true)]
				[Category("Appearance")]
				[Description("Determines if alternating rows will have a different color.")]
				public bool UseAlternateRowColor {
						get {
								return _useAlternateRowColor;
						}
						set {
								if (_useAlternateRowColor != value) {
										_useAlternateRowColor = value;
										// The border color is set on every change of this flag, in
										// both branches.
										GridOverride.RowAppearance.BorderColor = SystemColors.ControlDark;
										if (_useAlternateRowColor) {
												GridOverride.RowAlternateAppearance.BackColor = SystemColors.Control;
										} else {
												// Reset rather than assigning a color so the grid
												// falls back to its own default back color.
												GridOverride.RowAlternateAppearance.ResetBackColor();
										}
										OnPropertyChanged(new PropertyChangedEventArgs("UseAlternateRowColor"));
								}
						}
				}

				/// <summary>
				/// Gets or sets a value indicating if pressing enter on a grid will
				/// act like tab.
				/// </summary>
				[DefaultValue(true)]
				[Category("Appearance")]
				[Description("Determines if enter should behave as tab.")]
				public bool EnterAsTab {
						get {
								return _enterAsTab;
						}
						set {
								if (_enterAsTab != value) {
										_enterAsTab = value;
										OnPropertyChanged(new PropertyChangedEventArgs("EnterAsTab"));
								}
						}
				}
				#endregion Public Properties
		}
}
