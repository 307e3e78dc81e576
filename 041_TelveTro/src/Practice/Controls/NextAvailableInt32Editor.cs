using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using TelveTro.Common;
using Infragistics.Win.UltraWinEditors;
using Binding = System.Windows.Forms.Binding;

namespace TelveTro.Practice.Controls {
	/// <summary>
	/// Text editor over an integer where -1 is reserved and is shown and entered as the localized
	/// next-available text instead of the number.
	/// </summary>
	public class NextAvailableInt32Editor : UltraTextEditor {
		#region Components

		private Container components;

		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
		}
		protected override void Dispose( bool disposing ) {
			if ( disposing ) {
				if ( this.components != null ) {
					this.components.Dispose();
				}

				// Detach from the bindings here because the bindings can outlive the editor and
				// would otherwise keep it alive.
				this.DataBindings.CollectionChanged -= this.DataBindings_CollectionChanged;

				this.UnregisterEvents();
			}
			base.Dispose( disposing );
		}

		#endregion

		#region Fields

		private readonly string _nextAvailableText;

		private Binding[] _lastBindings = new Binding[ 0 ];

		#endregion

		#region Constructors

		public NextAvailableInt32Editor() {
			InitializeComponent();

			this._nextAvailableText = ControlStrings.NextAvailableInt32Editor__NextAvailableText;

			this.DataBindings.CollectionChanged += this.DataBindings_CollectionChanged;
		}

		#endregion

		#region Properties

		public override object Value {
			get {
				// Parsing the text form catches -1 whether the base value holds an int or a
				// string, so either maps to the next-available text.
				if ( base.Value != null && Int32.TryParse( Convert.ToString( base.Value, Formatter.CurrentCulture ), NumberStyles.Integer, Formatter.CurrentCulture, out int value ) && value == -1 ) {
					return this._nextAvailableText;
				}

				return base.Value;
			}
			set {
				// Typing the next-available text in any letter case is stored as the string "-1",
				// mirroring the getter.
				if ( value is string str && Formatter.CurrentCulture.CompareInfo.Compare( str, this._nextAvailableText, CompareOptions.IgnoreCase ) == 0 ) {
					base.Value = ( -1 ).ToString( Formatter.CurrentCulture );
				} else {
					base.Value = value;
				}
			}
		}

		#endregion

		#region Events

		/// <summary>
		/// Unregister data binding events so that none of the underlying bindings have
		/// indirect references to this class.  This is necessary to keep the components from
		/// leaking, since the data bindings are created by the host class which probably outlives
		/// this class.
		/// </summary>
		private void UnregisterEvents() {
			foreach ( Binding binding in this._lastBindings ) {
				binding.Format -= this.Binding_Format;
				binding.Parse -= this.Binding_Parse;
			}

			this._lastBindings = new Binding[ 0 ];
		}
		private void RegisterEvents() {
			// Snapshot the current bindings so the same handlers can be removed later even after
			// the collection changes.
			this._lastBindings = new Binding[ this.DataBindings.Count ];

			int index = 0;

			foreach ( Binding binding in this.DataBindings ) {
				binding.Format += this.Binding_Format;
				binding.Parse += this.Binding_Parse;

				this._lastBindings[ index ] = binding;

				index++;
			}
		}

		private void DataBindings_CollectionChanged( object sender, CollectionChangeEventArgs e ) {
			// Only additions re-register; a removed binding keeps its handlers until the next add
			// or disposal.
			if ( e.Action == CollectionChangeAction.Add ) {
				//A new data binding was added, so unregister and reregister any events to bindings
				this.UnregisterEvents();
				this.RegisterEvents();
			}
		}

		private void Binding_Format( object sender, ConvertEventArgs e ) {
			// Equals(-1) only matches a boxed int, so a -1 held as long or string passes through
			// unchanged.
			if ( e.Value != null && e.Value.Equals( -1 ) ) {
				e.Value = this._nextAvailableText;
			}
		}
		private void Binding_Parse( object sender, ConvertEventArgs e ) {
			// Compared through the current culture, so the localized text maps back to -1 in any
			// language.
			if ( e.Value is string str && Formatter.CurrentCulture.CompareInfo.Compare( str, this._nextAvailableText, CompareOptions.IgnoreCase ) == 0 ) {
				//If the text was typed in a language other than English, then comparing against
				//'Next Available' could lead to a mismatch
				e.Value = -1;
			}
		}

		#endregion
	}
}
