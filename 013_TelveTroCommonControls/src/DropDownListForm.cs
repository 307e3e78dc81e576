using System.Drawing;
using System.Windows.Forms;


namespace TelveTro.Common.Controls
{
	public class DropDownListForm : JalsaLiaForm
	{
		private System.ComponentModel.Container components;
		/// <summary>
		/// The list and item value are set by the caller; this form only holds them.
		/// </summary>
		TelveTro.Common.Controls.Grid.CommonDropDownList _dropDownList;
		IOnTheFlyControl _onTheFlyControl;
		object _itemValue;

		public DropDownListForm()
		{
			InitializeComponent();
		}

		public TelveTro.Common.Controls.Grid.CommonDropDownList DropDownList
		{
			get { return _dropDownList; }
			set { _dropDownList = value; }
		}

		public IOnTheFlyControl OnTheFlyControl
		{
			get { return _onTheFlyControl; }
			set { _onTheFlyControl = value; }
		}

		public object ItemValue
		{
			get { return _itemValue; }
			set { _itemValue = value; }
		}

        /// <summary>
        /// Gets and Sets the HelpTopic to use when the control has focus and the user hits Control-H on the keyboard.
        /// </summary>
        public string HelpTopic { get; set; }

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
				// The on-the-fly control is owned by this form and is disposed and cleared with
				// it.
				if (_onTheFlyControl != null)
				{
					_onTheFlyControl.Dispose();
					_onTheFlyControl = null;
				}
			}
			base.Dispose(disposing);
		}

        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            if (!string.IsNullOrEmpty(HelpTopic))
            {
                ZenlelixHelp.Default.RequestHelp(HelpTopic);
                // Marking handled stops the request from bubbling on to a parent help handler.
                hevent.Handled = true; // Indicate that we've handled the control + H key, even though we used the control's topic.
            } else
                base.OnHelpRequested(hevent);
        }

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			Size = new Size(300, 300);
			Text = "DropDownListForm";
		}
	}
}
