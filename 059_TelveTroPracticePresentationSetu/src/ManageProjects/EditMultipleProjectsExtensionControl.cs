/*
 * Edits one extension number and one due date that apply to several projects at once. The two
 * public change events forward subscriptions straight to the editor and calendar ValueChanged
 * events. The Loading event is raised from OnLoad, but only at runtime. The extension number is
 * read by parsing the editor text, giving null when parsing fails. The Validating handler rejects
 * anything but one to nine digits.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Globalization;
using System.Text.RegularExpressions;
using TelveTro.Common;
using TelveTro.Common.Glossary;
using TelveTro.PracticeSchema;
using TelveTro.Practice.Resources;
using Infragistics.Win.UltraWinEditors;

namespace TelveTro.Practice.Presentation.Setup.ManageProjects
{
    public partial class EditMultipleProjectsExtensionControl : UserControl, ITranslator
    {
        #region Events

        /// <summary>
        /// Called when the extension number has changed.
        /// </summary>
        public event EventHandler ExtensionNumberValueChanged
        {
            // Handlers are attached to the editor itself, so subscribers receive the editor, not
            // this control, as sender.
            add { _extensionNumberUltraTextEditor.ValueChanged += value; }
            remove { _extensionNumberUltraTextEditor.ValueChanged -= value; }
        }

        /// <summary>
        /// Called when the due date has changed.
        /// </summary>
        public event EventHandler DueDateDropDownCalendarValueChanged
        {
            add { _dueDateDropDownCalendar.ValueChanged += value; }
            remove { _dueDateDropDownCalendar.ValueChanged -= value; }
        }

        public event EventHandler<EventArgs> Loading;

        #endregion Events

        #region Constructors

        /// <summary>
        /// Create a new instance of the <see cref="EditMultipleProjectsExtensionControl"/> that is used to
        /// edit the extension number and due date of several projects at once.
        /// </summary>
        public EditMultipleProjectsExtensionControl()
        {
            InitializeComponent();
        }

        #endregion Constructors

        #region ITranslator Members

        /// <summary>
        /// Called when the user changed the UI language.
        /// </summary>
        public void PerformTranslation()
        {
            CultureInfo culture = Formatter.CurrentUICulture;

            _mainLabel.Text = StringFormatter.Format(Strings.EditMultipleProjectsExtension_MainHeader,
                GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project).Plural);

            _extensionNumberLabel.Text = culture.GetCaption("Project_Extension", (string)ProjectExtensionEntity.ExtensionNumber);
            _dueDateLabel.Text = culture.GetCaption("Project_Extension", (string)ProjectExtensionEntity.DueDate);
        }
        #endregion ITranslator Members

        /// <summary>
        /// Returns the current value of the due date.
        /// </summary>
        public DateTime? DueDateDropDownCalendarValue
        {
            // The as-cast gives null whenever the calendar holds something other than a DateTime,
            // including the empty string the designer assigns.
            get { return _dueDateDropDownCalendar.Value as DateTime?; }
        }

        /// <summary>
        /// Sets and gets the current value of the extension number.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int? ExtensionNumberValue
        {
            get 
            {
                int extensionNumber;
                // Parsing uses Integer style in the current culture, so surrounding whitespace and
                // a leading sign are accepted, while "12a" or a value beyond int range gives null.
                return int.TryParse(_extensionNumberUltraTextEditor.Text, 
                    System.Globalization.NumberStyles.Integer,
                    Formatter.CurrentCulture,
                    out extensionNumber) ? extensionNumber : default(int?);
            }
            set
            {
                // Null clears the editor; otherwise the number is formatted in the same culture
                // the getter parses with, so a set value reads back unchanged.
                _extensionNumberUltraTextEditor.Text = value == null ? string.Empty : value.Value.ToString(Formatter.CurrentCulture);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!DesignMode)
            {
                // Raised after base.OnLoad, so handlers run once the base load processing has
                // completed.
                if (Loading != null)
                {
                    Loading(this, EventArgs.Empty);
                }
            }
        }

        private void _extensionNumberUltraTextEditor_Validating(object sender, CancelEventArgs e)
        {
            UltraTextEditor _editor = sender as UltraTextEditor;
            if (_editor != null)
            {
                // The previous error is cleared first so that a corrected entry stops showing the
                // message.
                _errorProvider.SetError(_editor, string.Empty);

                // The text is trimmed and must be one to nine digits, matching the editor's
                // MaxLength of 9; an empty field or "-5" fails, even though the getter would parse
                // "-5".
                Regex regex = new Regex(@"^\d{1,9}$");
                if (!regex.IsMatch(_editor.Text.Trim()))
                {
                    _errorProvider.SetError(_editor, SetupStrings.EditMultipleProjectsExtensionControl_InvalidExtensionNumberError);
                    // Cancelling keeps focus in the editor until the text passes.
                    e.Cancel = true;
                }
            }
        }
    }
}
