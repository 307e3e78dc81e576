/*
 * Dialog that fills its whole client area with one EditMultipleStaffScreen, remembers its size and
 * location, and keeps a minimum size of 780 by 450. PerformTranslation sets the title from the
 * plural staff glossary term and passes translation on to the screen.
 */
#region Using references

using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common.Glossary;
using TelveTro.Common;
using TelveTro.Common.Controls;
using JetBrains.Annotations;

#endregion

namespace TelveTro.Practice.Presentation.Setup
{
    [RememberSizeAndLocation]
    public class EditMultipleStaffForm : JalsaLiaForm
    {
        #region Private Variables

        private System.ComponentModel.IContainer components;

        private EditMultipleStaffScreen _editMultipleStaffScreen;

        #endregion // Private Variables

        #region Public/Protected Functions

        public EditMultipleStaffForm()
            : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The title must be rebuilt here, because it depends on the current glossary term for
        /// staff.
        /// </summary>
        public override void PerformTranslation()
        {
            Text = StringFormatter.Format(SetupStrings.EditMultipleStaffForm_Title, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Plural);
            _editMultipleStaffScreen.PerformTranslation();
        }

        #endregion // Public Functions

        public EditMultipleStaffScreen EditMultipleStaffScreen
        {
            [UsedImplicitly]
            get { return _editMultipleStaffScreen; }

        }

        /// <summary>
        /// Disposes the designer container only when disposing explicitly, and then lets the base
        /// form release the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this._editMultipleStaffScreen = new TelveTro.Practice.Presentation.Setup.EditMultipleStaffScreen();
            this.SuspendLayout();
            // 
            // _editMultipleStaffScreen
            // 
            this._editMultipleStaffScreen.Dock = System.Windows.Forms.DockStyle.Fill;
            this._editMultipleStaffScreen.Location = new System.Drawing.Point(0, 0);
            this._editMultipleStaffScreen.Name = "_editMultipleStaffScreen";
            this._editMultipleStaffScreen.Size = new System.Drawing.Size(764, 414);
            this._editMultipleStaffScreen.TabIndex = 5;
            // 
            // EditMultipleStaffForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(764, 414);
            this.Controls.Add(this._editMultipleStaffScreen);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(780, 450);
            this.Name = "EditMultipleStaffForm";
            this.Controls.SetChildIndex(this._editMultipleStaffScreen, 0);
            this.ResumeLayout(false);

        }
    }
}
