/*
 * Hosts an AssociationSetupScreen in a dialog window. The form passes the data set, contact key
 * and read-only flag through to the screen and copies the screen's dirty state onto itself. When
 * the screen raises Closed, the form closes. OnClosing then asks the screen to save with a
 * confirmation prompt, and either sets an OK result or cancels the close, depending on the answer.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

using TelveTro.Common.Controls;
using TelveTro.Practice.Controls;

namespace TelveTro.Practice.Presentation.Setup
{
    [NoZenlelixHelp("Handled by screen.")]
    [RememberSizeAndLocation]
    public class AssociationSetupForm : JalsaLiaForm
    {
        #region Fields (2) 

        private AssociationSetupScreen _associationSetupScreen;
        private System.ComponentModel.Container components;

        #endregion Fields 

        #region Constructors (1) 

        /// <summary>
        /// Initializes a new AssociationSetupForm.
        /// </summary>
        public AssociationSetupForm(System.Data.DataSet dataSource, int parentContactKey, bool readOnly)
        {
            // Must run first, because the lines below subscribe to and configure the screen object
            // this call creates.
            InitializeComponent();

            // The screen's OK and Cancel buttons both end in the screen's Close, and this handler
            // turns that into closing the whole form.
            _associationSetupScreen.Closed += _associationSetupControl_Closed;
            _associationSetupScreen.IsDirtyChanged += _associationSetupControl_IsDirtyChanged;
            _associationSetupScreen.ReadOnly = readOnly;
            // The parentContactKey argument is passed on as the screen's childContactKey, which
            // selects the Additional_Contact rows being edited.
            _associationSetupScreen.SetDataBinding(dataSource, parentContactKey);
        }

        #endregion Constructors 

        #region Methods (6) 

        //////////// protected ////////////


        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
            // If a Closing handler in the base call already cancelled, nothing is saved.
            if (!e.Cancel)
            {
                //save changes.
                if (_associationSetupScreen.IsInitialized && _associationSetupScreen.Save(true))
                {
                    // Keeps a result that the screen's OK or Cancel button already set. Only a
                    // close with no result yet, such as from the window frame, becomes OK after a
                    // successful save, including when the user answers No.
                    if (DialogResult == DialogResult.None)
                    {
                        DialogResult = DialogResult.OK;
                    }
                }
                else if (_associationSetupScreen.IsInitialized)
                {
                    // Closing is refused when the user picks Cancel in the save prompt. A screen
                    // that is not initialized has nothing to save, so its close is allowed.
                    e.Cancel = true;
                }
            }
        }

        //////////// private ////////////


        private void _associationSetupControl_IsDirtyChanged(object sender, EventArgs e)
        {
            // The form's dirty flag follows every change the screen reports.
            IsDirty = _associationSetupScreen.IsDirty;
        }

        private void _associationSetupControl_Closed(object sender, EventArgs e)
        {
            Close();
        }



        //////////// public ////////////


        /// <summary>
        /// Do the user interface part of string translation.
        /// </summary>
        public override void PerformTranslation()
        {
            base.PerformTranslation();

            // Applies the window title after the base translation has run.
            Text = SetupStrings.AssociationSetupForm_Title;
        }


        //////////// protected ////////////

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


        //////////// private ////////////

        /// <summary>
        /// Initializes the component.
        /// </summary>
        private void InitializeComponent()
        {
            this._associationSetupScreen = new TelveTro.Practice.Presentation.Setup.AssociationSetupScreen();
            this.SuspendLayout();
            // 
            // _associationSetupScreen
            // 
            this._associationSetupScreen.BackColor = System.Drawing.SystemColors.Control;
            this._associationSetupScreen.Dock = System.Windows.Forms.DockStyle.Fill;
            this._associationSetupScreen.Location = new System.Drawing.Point(0, 0);
            this._associationSetupScreen.Margin = new System.Windows.Forms.Padding(0);
            this._associationSetupScreen.Name = "_associationSetupScreen";
            this._associationSetupScreen.Size = new System.Drawing.Size(767, 438);
            this._associationSetupScreen.TabIndex = 0;
            // 
            // AssociationSetupForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(767, 438);
            this.Controls.Add(this._associationSetupScreen);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(767, 438);
            this.Name = "AssociationSetupForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Controls.SetChildIndex(this._associationSetupScreen, 0);
            this.ResumeLayout(false);
        }

        #endregion Methods 
    }
    // end AssociationSetupForm
}
// end namespace TelveTro.Practice.Presentation.Setup
