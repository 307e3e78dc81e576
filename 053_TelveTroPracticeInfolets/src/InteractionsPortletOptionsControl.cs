/*
 * Keeps one option, showing only the last thirty days, in a check box and exposes it three ways:
 * as a property, as a change event passed straight to the check box, and as an XML State string
 * for saving and restoring. Setting State writes through the property, so a restored value that
 * differs from the current one also raises ShowLastThirtyDaysOnlyChanged.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Resources;

namespace TelveTro.Practice.Infolets
{
    /// <summary>
    /// Options of the interactions portlet: whether only the last thirty days are shown.
    /// </summary>
    public class InteractionsPortletOptionsControl : UserControl, ITranslator
    {
        private const bool ShowLastThirtyDaysOnlyDefault = false;

        private CheckBox _lastThirtyDaysCheckBox;

        public InteractionsPortletOptionsControl()
        {
            InitializeComponent();
        }

        [DefaultValue(ShowLastThirtyDaysOnlyDefault)]
        public bool ShowLastThirtyDaysOnly
        {
            get { return _lastThirtyDaysCheckBox.Checked; }
            set { _lastThirtyDaysCheckBox.Checked = value; }
        }

        /// <summary>
        /// Raised when <see cref="ShowLastThirtyDaysOnly"/> changes.
        /// </summary>
        public event EventHandler ShowLastThirtyDaysOnlyChanged
        {
            add { _lastThirtyDaysCheckBox.CheckedChanged += value; }
            remove { _lastThirtyDaysCheckBox.CheckedChanged -= value; }
        }

        /// <summary>
        /// The options as XML, &lt;Options&gt;&lt;ShowLastThirtyDaysOnly&gt;..; an empty state sets the default.
        /// </summary>
        public string State
        {
            // XElement writes the bool as "true" or "false", which bool.Parse in the setter reads
            // back regardless of case.
            get { return new XElement("Options", new XElement("ShowLastThirtyDaysOnly", ShowLastThirtyDaysOnly)).ToString(); }
            set
            {
                bool lastThirtyDaysOnly = ShowLastThirtyDaysOnlyDefault;
                if (!string.IsNullOrEmpty(value))
                {
                    // Only the first ShowLastThirtyDaysOnly element counts. For example,
                    // "<Options><ShowLastThirtyDaysOnly>true</ShowLastThirtyDaysOnly></Options>"
                    // gives true, and XML without that element falls back to the default text
                    // "False". Text that is not a bool makes bool.Parse throw, and malformed XML
                    // makes XElement.Parse throw.
                    lastThirtyDaysOnly = bool.Parse(XElement.Parse(value).Descendants("ShowLastThirtyDaysOnly").Select(option => option.Value).FirstOrDefault()
                        ?? ShowLastThirtyDaysOnlyDefault.ToString(CultureInfo.InvariantCulture));
                }
                ShowLastThirtyDaysOnly = lastThirtyDaysOnly;
            }
        }

        public void PerformTranslation()
        {
            _lastThirtyDaysCheckBox.Text = Strings.InteractionView_Show_last_30_days_only;
        }

        private void InitializeComponent()
        {
            this._lastThirtyDaysCheckBox = new CheckBox();
            this.SuspendLayout();
            // 
            // _lastThirtyDaysCheckBox
            // 
            this._lastThirtyDaysCheckBox.AutoSize = true;
            this._lastThirtyDaysCheckBox.Location = new System.Drawing.Point(3, 3);
            this._lastThirtyDaysCheckBox.Name = "_lastThirtyDaysCheckBox";
            this._lastThirtyDaysCheckBox.TabIndex = 0;
            this._lastThirtyDaysCheckBox.UseVisualStyleBackColor = true;
            // 
            // InteractionsPortletOptionsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this._lastThirtyDaysCheckBox);
            this.Name = "InteractionsPortletOptionsControl";
            this.Size = new System.Drawing.Size(165, 24);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
