using System;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;
using System.Windows.Forms;
using JetBrains.Annotations;

namespace TelveTro.Practice.Infolets
{
    /// <summary>
    /// A control used to enable or disable the display of an info pane with an infolet.
    /// </summary>
    public partial class ShowPaneOptionsControl : UserControl
    {
        /// <summary>
        /// The default check box state.
        /// </summary>
        private const bool ShowPaneCheckboxDefault = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="ShowPaneOptionsControl"/> class.
        /// </summary>
        public ShowPaneOptionsControl()
        {
            this.InitializeComponent();
            // The key names the element that State writes and SetState looks for, so both must use
            // the same value.
            this.StateKey = "ShowTaskPane";
        }

        /// <summary>
        /// Gets or sets a value indicating whether the information pane should be displayed.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ShowPane
        {
            get { return this._checkBox.Checked; }
            set { this._checkBox.Checked = value; }
        }

        /// <summary>
        /// Fired when <see cref="ShowPane"/> is changed.
        /// </summary>
        public event EventHandler ShowPaneChanged
        {
            // Handlers attach straight to the check box, so they fire on every Checked change,
            // including ones made through ShowPane or SetState.
            add { this._checkBox.CheckedChanged += value; }
            remove { this._checkBox.CheckedChanged -= value; }
        }

        /// <summary>
        /// Gets or sets the text of the control.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string Text
        {
            get { return this._checkBox.Text; }
            set { this._checkBox.Text = value; }
        }
    
        /// <summary>
        /// Gets or sets the state key.
        /// </summary>
        [DefaultValue("ShowTaskPane")]
        public string StateKey { get; set; }

        /// <summary>
        /// Sets the state of the control.  A value of null will reset to the defaults.
        /// </summary>
        /// <param name="value">The <see cref="XElement"/> state of the control to set.</param>
        public void SetState([CanBeNull] string value)
        {
            // Null or empty state resets to unchecked; a string that is not XML, or an element
            // value other than "true" or "false", throws.
            if(string.IsNullOrEmpty(value))
                this._checkBox.Checked = ShowPaneCheckboxDefault;
            else
                this._checkBox.Checked = bool.Parse(XElement.Parse(value)
                    .DescendantsAndSelf(this.StateKey)
                    .Select(option => option.Value)
                    .FirstOrDefault() ?? ShowPaneCheckboxDefault.ToString());
        }

        /// <summary>
        /// Gets the state of the control as an <see cref="XElement"/>.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public XElement State
        {
            get
            {
                // The value is written as "true" or "false", which bool.Parse reads back in
                // SetState.
                return new XElement(this.StateKey, this.ShowPane);
            }
        }
    }
}
