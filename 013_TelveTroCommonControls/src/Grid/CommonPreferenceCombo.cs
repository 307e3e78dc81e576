/*
 * A combo box that takes its row look from a shared grid preference. Each AppearanceBase-typed
 * property of the preference's GridOverride is copied onto this control's own
 * DisplayLayout.Override, and handlers may cancel any single copy through AppearanceCopying. The
 * preference is read lazily and falls back to CommonComboPreference.Default. The control copies
 * again when the preference reports a change named "GridOverride" or a sub-object change sent from
 * its GridOverride. No copying happens while any parent is in design mode.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using TelveTro.Common.Controls;
using Infragistics.Shared;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Common.Controls.Grid {
	/// <summary>
	/// Common preference combo
	/// </summary>
	public class CommonPreferenceCombo : UltraCombo {
		#region Private Members
		/// <summary>
		/// Stays null until the property is first set or read; the change handlers are attached
		/// only to the instance held here.
		/// </summary>
		private ICommonGridPreference _commonComboPreference;
		private bool _disposed;
		#endregion

		#region Events
		/// <summary>
		/// Raised once for each copied appearance property; setting Cancel keeps the target's own
		/// appearance for that property.
		/// </summary>
		public event AppearanceCopyingEventHandler AppearanceCopying;
		#endregion

		#region Dispose Methods
		/// <summary>
		/// The lock and the _disposed flag make a second call return at once. The finally block
		/// still disposes the base and sets the flag if detaching the handlers throws.
		/// </summary>
		protected override void Dispose(bool disposing) {
			lock (this) {
				if (_disposed) {
					return;
				}
				try {
					if (disposing) {
						// Detaching from the shared preference stops it from calling back into a
						// disposed control.
						AppearanceCopying = null;
						if (_commonComboPreference != null) {
							_commonComboPreference.PropertyChanged -= CommonComboPreference_PropertyChanged;
							_commonComboPreference.SubObjectPropChanged -= CommonComboPreference_SubObjectPropChanged;
						}
					}
				} finally {
					base.Dispose(disposing);
					if (disposing) {
						EventsOptimized.Dispose();
						Events.Dispose();
					}
					_disposed = true;
				}
			}
		}
		#endregion

		#region Should Serialize and Init methods
		/// <summary>
		/// Returns true only for a preference other than the shared default, so a control left on
		/// the default writes nothing here.
		/// </summary>
		public bool ShouldSerializeCommonComboPreference() {
			return _commonComboPreference != null &&
						 ReferenceEquals(_commonComboPreference, TelveTro.Common.Controls.Grid.CommonComboPreference.Default) == false;
		}

		public void ResetCommonComboPreference() {
			CommonComboPreference = TelveTro.Common.Controls.Grid.CommonComboPreference.Default;
		}
		#endregion

		#region Public Properties
		public ICommonGridPreference CommonComboPreference {
			get {
				if (_disposed) {
					throw new ObjectDisposedException(Name, "This object has been disposed");
				}
				// Assigning through the setter makes the lazy default also sync the appearances
				// and attach the handlers.
				if (_commonComboPreference == null) {
					CommonComboPreference = TelveTro.Common.Controls.Grid.CommonComboPreference.Default;
				}
				return _commonComboPreference;
			}
			set {
				if (_disposed) {
					throw new ObjectDisposedException(Name, "This object has been disposed");
				}
				if (value == null) {
					throw new ArgumentNullException("value");
				}
				// Assigning the same instance again does nothing. Otherwise the old handlers are
				// removed first, so only one preference drives the control.
				if (ReferenceEquals(_commonComboPreference, value) == false) {
					if (_commonComboPreference != null) {
						_commonComboPreference.PropertyChanged -= CommonComboPreference_PropertyChanged;
						_commonComboPreference.SubObjectPropChanged -= CommonComboPreference_SubObjectPropChanged;
					}
					_commonComboPreference = value;
					SyncronizeWithCommonComboPreference(true);
					if (_commonComboPreference != null) {
						_commonComboPreference.PropertyChanged += CommonComboPreference_PropertyChanged;
						_commonComboPreference.SubObjectPropChanged += CommonComboPreference_SubObjectPropChanged;
					}
				}
			}
		}
		#endregion

		#region Private Methods
		private void SyncronizeWithCommonComboPreference(bool forceRefresh) {
			// In the designer nothing is copied, and the control keeps its own appearances.
			if (ControlsZenlelixEnvironment.IsAnyParentInDesignMode(this) == false) {
				CopyAppearanceBaseReferences(CommonComboPreference.GridOverride, DisplayLayout.Override);
				if (forceRefresh && Visible) {
					Invalidate(true);
				}
			}
		}

		/// <summary>
		/// The source AppearanceBase object itself is passed to the target's setter, not a copy
		/// built here.
		/// </summary>
		private void CopyAppearanceBaseReferences(UltraGridOverride source, UltraGridOverride target) {
			Type appBaseType = typeof(AppearanceBase);		
			foreach (PropertyInfo pi in typeof(UltraGridOverride).GetProperties()) {
				// Only exact type matches are copied; a property declared with a subclass type is
				// skipped.
				if (pi.PropertyType == appBaseType) {
					AppearanceBase sourceAppBase = (AppearanceBase) pi.GetValue(source, null);
					AppearanceBase targetAppBase = (AppearanceBase) pi.GetValue(target, null);
					AppearanceCopyingEventArgs ace =
							new AppearanceCopyingEventArgs(pi.Name, sourceAppBase, targetAppBase);
					if (AppearanceCopying != null) {
						AppearanceCopying(this, ace);
					}
					if (ace.Cancel == false) {
						pi.SetValue(target, sourceAppBase, null);
					}
				}
			}
		}

		protected override void OnInitializeLayout(InitializeLayoutEventArgs e) {
			if (ControlsZenlelixEnvironment.IsAnyParentInDesignMode(this) == false) {
				SyncronizeWithCommonComboPreference(false);
				e.Layout.ScrollStyle = ScrollStyle.Immediate;
				e.Layout.ScrollBounds = ScrollBounds.ScrollToLastItem;
				e.Layout.Bands[0].Layout.BorderStyle = UIElementBorderStyle.Solid;
				// A list with one column hides its header row.
				if (e.Layout.Bands[0].Columns.Count == 1) {
					e.Layout.Bands[0].ColHeadersVisible = false;
				}
				e.Layout.Bands[0].Override.BorderStyleCell = UIElementBorderStyle.None;
				e.Layout.Bands[0].Override.BorderStyleRow = UIElementBorderStyle.None;
				e.Layout.Override.BorderStyleRow = UIElementBorderStyle.None;
				e.Layout.Override.BorderStyleCell = UIElementBorderStyle.None;
				// For example, a font height of 13 gives fixed rows 16 pixels high.
				int rowHeight = e.Layout.Grid.Font.Height + 3;
				e.Layout.Bands[0].Override.RowSizing = RowSizing.AutoFixed;
				e.Layout.Bands[0].Override.MinRowHeight = rowHeight;
				e.Layout.Bands[0].Override.DefaultRowHeight = rowHeight;
			}
			base.OnInitializeLayout(e);
		}

		private void CommonComboPreference_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
			if ((e.PropertyName ?? "") == "GridOverride") {
				SyncronizeWithCommonComboPreference(true);
			}
		}

		private void CommonComboPreference_SubObjectPropChanged(object sender,
																		  SubObjectPropertyChangedEventArgs e) {
			// Only changes sent by the current GridOverride start a new copy.
			if (ReferenceEquals(sender, CommonComboPreference.GridOverride)) {
				SyncronizeWithCommonComboPreference(true);
			}
		}
		#endregion
	}
}
