using System;
using System.Collections;
using System.Globalization;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.SmartControls.Combo;
using TelveTro.PracticeSchema.Enumerations;
using JetBrains.Annotations;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Practice.Controls
{
    partial class ContactEditMultipleControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ContactEditMultipleControl"/> class.
        /// </summary>
        /// <param name="displayName">Display name of the control.</param>
        /// <param name="keyName">Name of the key.</param>
        /// <param name="maxLength">The max length of the text.</param>
        /// <param name="entityTableName">Name of the entity table, used to initialize
        /// the type drop down list.</param>
        /// <param name="defaultValue">The default value.</param>
        public ContactEditMultipleControl(string displayName, string keyName, int maxLength, string entityTableName, int defaultValue)
        {
            InitializeComponent();
            DisplayName = displayName;
            KeyName = keyName;
            _textEditor.MaxLength = maxLength;
            DropDownListManagerBase.Instance.Configure(_typeDropDownList, entityTableName, true, null);
            _typeDropDownList.AllowNull = DefaultableBoolean.False;
            _typeDropDownList.Value = defaultValue;
        }

        public string KeyName { get; set; }
        public string DisplayName { get; set; }

        object IValueControl.Value
        {
            get { return _textEditor.Value; }
            set { _textEditor.Value = value; }
        }
        string IValueControl.Text
        {
            get { return _textEditor.Text; }
            set { _textEditor.Text = value; }
        }

        public string TextForLabel
        {
            get { return _textEditor.Text; }
        }

        public bool SaveValues(Hashtable ht)
        {
            _errorProvider.SetError(_typeDropDownList, string.Empty);
            if (!string.IsNullOrEmpty(KeyName))
            {
                if (SaveValues(ht, KeyName, SelectedType, this._textEditor.Text))
                {
                    return true;
                }
                _errorProvider.SetError(_typeDropDownList, StringFormatter.Format(ControlStrings.ContactEditMultipleControl_DuplicateFieldError, DisplayName, SelectedTypeText));
            }
            return false;
        }

        /// <summary>
        /// Adds the values of contact information to the specified hashtable and
        /// prevents duplicate to the keyName
        /// </summary>
        /// <param name="ht">The Hashtable to add the contact information to.</param>
        /// <param name="keyName">The contact information to determine type of contact.</param>
        /// <param name="contactType">The type of data to be inserted e.g. Home, Work.</param>
        /// <param name="textValue">The value to be inserted into <paramref name="keyName"/> field of
        /// <paramref name="ht"/></param>
        /// <remarks>This was made public static so we could use this from another class</remarks>
        public static bool SaveValues([NotNull] Hashtable ht, [NotNull] string keyName, int contactType, [CanBeNull] string textValue)
        {
            var key = StringFormatter.Format(keyName, contactType.ToString(CultureInfo.InvariantCulture));
            if (ht.ContainsKey(key))
            {
                return false;
            }
            ht.Add(key, textValue ?? string.Empty);
            return true;
        }
        public event EventHandler ValueChanged;

        private void OnValueChanged()
        {
            var handler = ValueChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private void _typeDropDownList_ValueChanged(object sender, EventArgs e)
        {
            OnValueChanged();
            _errorProvider.SetError(_typeDropDownList, string.Empty);
        }

        private void _textEditor_ValueChanged(object sender, EventArgs e)
        {
            OnValueChanged();
        }

        /// <summary>
        /// Occurs when the selected contact type is changed.
        /// </summary>
        public event EventHandler TypeValueChanged
        {
            add { _typeDropDownList.ValueChanged += value; }
            remove { _typeDropDownList.ValueChanged -= value; }
        }

        /// <summary>
        /// Gets the type of the selected.
        /// </summary>
        /// <value>The selected type.</value>
        public int SelectedType
        {
            get
            {
                return (int)_typeDropDownList.Value;
            }
        }

        public string SelectedTypeText { get { return _typeDropDownList.Text; } }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            _textEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            _typeDropDownList = new CommonDropDownList();
            _textEditorPanel = new System.Windows.Forms.Panel();
            _errorProvider = new PracticeErrorProvider();
            ((System.ComponentModel.ISupportInitialize)(_textEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(_typeDropDownList)).BeginInit();
            _textEditorPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(_errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _textEditor
            // 
            _textEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            _textEditor.Location = new System.Drawing.Point(8, 0);
            _textEditor.Name = "_textEditor";
            _textEditor.Size = new System.Drawing.Size(325, 21);
            _textEditor.TabIndex = 0;
            _textEditor.ValueChanged += _textEditor_ValueChanged;
            // 
            // _typeDropDownList
            // 
            _typeDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Suggest;
            _typeDropDownList.Dock = System.Windows.Forms.DockStyle.Left;
            _typeDropDownList.Location = new System.Drawing.Point(0, 0);
            _typeDropDownList.Name = "_typeDropDownList";
            _typeDropDownList.Size = new System.Drawing.Size(112, 22);
            _typeDropDownList.TabIndex = 1;
            _typeDropDownList.ValueChanged += _typeDropDownList_ValueChanged;
            // 
            // _textEditorPanel
            // 
            _textEditorPanel.Controls.Add(_textEditor);
            _textEditorPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            _textEditorPanel.Location = new System.Drawing.Point(112, 0);
            _textEditorPanel.Name = "_textEditorPanel";
            _textEditorPanel.Padding = new System.Windows.Forms.Padding(8, 0, 0, 0);
            _textEditorPanel.Size = new System.Drawing.Size(333, 25);
            _textEditorPanel.TabIndex = 2;
            // 
            // _errorProvider
            // 
            _errorProvider.ContainerControl = this;
            // 
            // ContactEditMultipleControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(_textEditorPanel);
            this.Controls.Add(_typeDropDownList);
            this.Name = "ContactEditMultipleControl";
            this.Size = new System.Drawing.Size(445, 25);
            ((System.ComponentModel.ISupportInitialize)(_textEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(_typeDropDownList)).EndInit();
            _textEditorPanel.ResumeLayout(false);
            _textEditorPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(_errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private UltraTextEditor _textEditor;
        private CommonDropDownList _typeDropDownList;
        private System.Windows.Forms.Panel _textEditorPanel;
        private PracticeErrorProvider _errorProvider;

        event EventHandler IValueControl.Leave
        {
            add { this.Leave += value; }
            remove { this.Leave -= value; }
        }

        event KeyEventHandler IValueControl.KeyUp
        {
            add { this.KeyUp += value; }
            remove { this.KeyUp -= value; }
        }
    }
}
