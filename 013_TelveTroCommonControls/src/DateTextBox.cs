/*
 * Restricts FormattedTextBox to dates: DateFormat chooses between an abbreviated and a full date
 * format on the inherited TextFormatter, and the inherited Format setter is blocked. Both
 * constructors call SetFormatProperties after InitializeComponent, and the DateFormat setter calls
 * it again. While validating, text changes are reformatted. On Validating, the text is split into
 * a DateTime that becomes Value.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace TelveTro.Common.Controls {
	/// <summary>
	/// Summary description for DateTextBox.
	/// </summary>
	public class DateTextBox : FormattedTextBox {
		private Container components;
		private DateFormatStyle dateFormat = DateFormatStyle.Mmddyyyy;

		/// <summary>
		/// Adding the control to the container lets the container dispose it.
		/// </summary>
		public DateTextBox(IContainer container) {
			container.Add(this);
			
			InitializeComponent();

			this.SetFormatProperties();
		}
		
		public DateTextBox() {
			InitializeComponent();

			this.SetFormatProperties();
		}
		
		protected override void Dispose(bool disposing) {
			if (disposing) {
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		
		#region Component Designer generated code
		private void InitializeComponent() {
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.Size = new System.Drawing.Size(80, 21);
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();

		}
		#endregion
		
		[Category("Appearance"), Description("The format of the date."), DefaultValue(DateFormatStyle.Mmddyyyy)]
		public DateFormatStyle DateFormat {
			get {
				return this.dateFormat;
			}
			set {
				this.dateFormat = value;
				this.SetFormatProperties();
			}
		}
		
		/// <summary>
		/// Hidden from the designer and read-only in effect: assigning it throws
		/// NotSupportedException, so the format can change only through DateFormat.
		/// </summary>
		[Browsable(false)]
		public new FormatType Format {
			get {
				return base.Format;
			}
			set {
				throw new NotSupportedException();
			}
		}
		
		[Category("Behavior"), Description("Two digit years less than or equal to this number will be saved as 2000 years, years greater that this number will be 1900 years."), DefaultValue(60)]
		public int TwoDigitYearCutoff {
			get {
				return this.TextFormatter.TwoDigitYearCutoff;
			}
			set {
				this.TextFormatter.TwoDigitYearCutoff = value;
			}
		}
		
		/// <summary>
		/// Mmddyy maps to AbbreviatedDate and Mmddyyyy to Date; any other enum value leaves the
		/// formatter's current format unchanged.
		/// </summary>
		private void SetFormatProperties() {
			switch(this.DateFormat) {
				case DateFormatStyle.Mmddyy:
					this.TextFormatter.Format = FormatType.AbbreviatedDate;
					break;
				case DateFormatStyle.Mmddyyyy:
					this.TextFormatter.Format = FormatType.Date;
					break;
			}
		}
		
		/// <summary>
		/// Reformats only while IsValidating is set and the formatter accepts the text. Text is
		/// assigned only when it actually differs, which avoids a redundant TextChanged cycle.
		/// </summary>
		protected override void DoTextChanged() {
			string strText = this.Text;
			int intSelectionStart = this.SelectionStart;

			if(this.IsValidating && this.TextFormatter.IsValid(this.Text, true)) {
				strText = this.TextFormatter.FormatText(strText, false, ref intSelectionStart);
			}
			if(strText != this.Text) {
				this.Text = strText;
			}
		}
		
		/// <summary>
		/// The base handler runs first; if it cancels, Value is left as it was. Otherwise Value
		/// takes whatever date SplitDate writes to its out parameter.
		/// </summary>
		protected override void OnValidating(CancelEventArgs e) {
			base.OnValidating(e);
			
			if(e.Cancel) {
				return;
			}
			
			DateTime dtmTempDate;
			this.TextFormatter.SplitDate(this.Text, out dtmTempDate);

			base.Value = dtmTempDate;
		}
	}
}
