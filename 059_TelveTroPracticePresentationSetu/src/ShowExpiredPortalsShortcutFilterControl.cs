/*
 * A check box that stores its state as a boolean under a fixed key in settings scoped by the
 * constructor argument, and turns that state into a grid filter. Checked means no restriction
 * (null); unchecked means rows must have both EndDate and ExpirationDate null or on or after
 * tomorrow. ControlChanged forwards to CheckedChanged, so listeners can re-read FilterExpression
 * after each toggle.
 */
using System;
using System.Windows.Forms;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Settings.Client;
using DateTime = System.DateTime;

namespace TelveTro.Practice.Presentation.Setup {

	public class ShowExpiredPortalsShortcutFilterControl :
		Infragistics.Win.UltraWinEditors.UltraCheckEditor, IShortcutFilterControl, ITranslator {


		const string ShowExpiredPortalsSettingsKey = "ShowExpiredPortals";
		private readonly CommonStringKeyValueSettings _stringSettings;

		public ShowExpiredPortalsShortcutFilterControl(string settingsKey) {
			this._stringSettings = new CommonStringKeyValueSettings(settingsKey);
			this.Size = new System.Drawing.Size(135, 20);
			// A missing setting counts as unchecked, so the restriction applies. The value is
			// loaded before the handler is attached, so loading does not write it straight back.
			this.Checked = _stringSettings.GetBoolean(ShowExpiredPortalsSettingsKey) ?? false;
			this.CheckedChanged += UltraCheckEditorShortcutFilterControl_CheckedChanged;
			PerformTranslation();
		}

        public void PerformTranslation() {
			this.Text = SetupStrings.ShowExpiredPortalsShortcutFilterControl_CheckEditorText;
		}

		void UltraCheckEditorShortcutFilterControl_CheckedChanged(object sender, EventArgs e) {
			_stringSettings.SetBoolean(ShowExpiredPortalsSettingsKey, Checked);
		}

		public Control ToControl() {
			return this;
		}

		public Expression FilterExpression {
			get {
				if (this.Checked)
					return null;
                return ExcludeExpiredAndDeletedRestriction();
            }
		}

		public static Expression ExcludeExpiredAndDeletedRestriction() {
			// Comparing with tomorrow means a row whose EndDate is today fails the >= test and is
			// excluded.
			var today = DateTime.Today.AddDays(1);
			return (((Expression)TelveTro.PracticeSchema.Fields.EndDate).IsNull() | (Expression)TelveTro.PracticeSchema.Fields.EndDate >= (Expression)today) &
			       (((Expression)TelveTro.PracticeSchema.Fields.ExpirationDate).IsNull() | (Expression)TelveTro.PracticeSchema.Fields.ExpirationDate >= (Expression)today);
		}

		public event EventHandler ControlChanged {
			add { CheckedChanged += value; }
			remove { CheckedChanged -= value; }
		}
	}
}
