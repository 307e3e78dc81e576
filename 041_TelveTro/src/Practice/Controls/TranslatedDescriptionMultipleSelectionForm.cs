/*
 * Hosts a TranslatedDescriptionMultipleSelectionScreen as a dialog that fills the form, behind the
 * IMultipleSelectionForm contract. The caller loads it with LoadMultipleSelectionForm, shows it,
 * and then reads SelectedItems, which the screen computes from the current selection. The display
 * column and the filter given to the constructor are passed to the screen on each load.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.DataService;

#pragma warning disable 1591

// ReSharper disable once CheckNamespace
namespace TelveTro.Practice.Controls
{
    /// <summary>This form is used exclusively in the SetupView module to handle
    /// entity tables that have a column called Code and also have 
    /// TermReview data entries, i.e. entries to the table System which columns 
    /// are TermReviewTable and TermReviewColumn referencing the table name and 
    /// the Code name.</summary>
    [NoZenlelixHelp("Handled by screen")]
    internal class TranslatedDescriptionMultipleSelectionForm : TelveTro.Common.Controls.JalsaLiaForm, IMultipleSelectionForm
    {
        private readonly string _displayMemberToTranslate;
        private TranslatedDescriptionMultipleSelectionScreen _translatedDescriptionMultipleSelectionScreen;
        private readonly Expression _systemFilter;

        /// <summary>
        /// displayMemberToTranslate names the column that the grid shows and translates, and
        /// systemFilter restricts the rows offered; InitializeComponent runs first, so the screen
        /// exists before any load.
        /// </summary>
        internal TranslatedDescriptionMultipleSelectionForm(string displayMemberToTranslate, Expression systemFilter)
        {
            InitializeComponent();
            _displayMemberToTranslate = displayMemberToTranslate;
            _systemFilter = systemFilter;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Handlers raised by base.OnClosing run before Cancel is forced to true, so they
            // cannot override it; the form stays open while the screen reports that it is not
            // initialized.
            base.OnClosing(e);
            if (!_translatedDescriptionMultipleSelectionScreen.IsInitialized)
            {
                e.Cancel = true;
            }
        }

        #region IMultipleSelectionForm Members

        public Form Form
        {
            get { return this; }
        }

        public System.Collections.IList SelectedItems
        {
            // Computed again on each read by querying the selected rows, not cached.
            get { return _translatedDescriptionMultipleSelectionScreen.GetSelected(); }
        }

        public void LoadMultipleSelectionForm(string lookupListName,
                                              string lookupValueMember, System.Windows.Forms.Control parent,
                                              System.Collections.ArrayList listOfItems,
                                              TelveTro.Common.Controls.Filters.MultipleSelectionTypes.LoadData filterMultipleSelection)
        {
            // Only lookupListName and listOfItems are taken from this call; the display member and
            // the filter come from the constructor.
            _translatedDescriptionMultipleSelectionScreen.LoadData(lookupListName, _displayMemberToTranslate,
                                                                   _systemFilter, listOfItems);
        }

        #endregion

        public override void PerformTranslation()
        {
            base.PerformTranslation();
            // Set after base.PerformTranslation, so this title remains even if the base also sets
            // Text.
            this.Text = ControlStrings.TranslatedDescriptionMultipleSelectionForm_FormTitleText;
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; the base class disposes the rest.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._translatedDescriptionMultipleSelectionScreen = new TelveTro.Practice.Controls.TranslatedDescriptionMultipleSelectionScreen();
            this.SuspendLayout();
            // 
            // _translatedDescriptionMultipleSelectionScreen
            // 
            this._translatedDescriptionMultipleSelectionScreen.Dock = System.Windows.Forms.DockStyle.Fill;
            this._translatedDescriptionMultipleSelectionScreen.Location = new System.Drawing.Point(0, 0);
            this._translatedDescriptionMultipleSelectionScreen.Name = "_translatedDescriptionMultipleSelectionScreen";
            this._translatedDescriptionMultipleSelectionScreen.Size = new System.Drawing.Size(767, 438);
            this._translatedDescriptionMultipleSelectionScreen.TabIndex = 0;
            // 
            // TranslatedDescriptionMultipleSelectionForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(767, 438);
            this.Controls.Add(this._translatedDescriptionMultipleSelectionScreen);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(767, 438);
            this.Name = "TranslatedDescriptionMultipleSelectionForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }

        #endregion
    }
}
