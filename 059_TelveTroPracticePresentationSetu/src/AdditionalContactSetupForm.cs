/*
 * Hosts an AdditionalContactSetupScreen in a dialog for one parent contact, binding it at
 * construction to the caller's DataSet and read-only flag. The screen's dirty state is mirrored
 * onto the form, and the screen's Closed event closes the form. When the form closes, it runs the
 * screen's Save with a prompt. If the screen is not initialized or the user cancels that prompt,
 * the close is cancelled; otherwise a DialogResult that is still unset becomes OK.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Controls;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.Setup
{
	/// <summary>
	/// Summary description for AdditionalContactSetupForm.
	/// </summary>
	[NoZenlelixHelp("Handled by screen.")]
	[RememberSizeAndLocation]
	public class AdditionalContactSetupForm : JalsaLiaForm
	{
		#region Construction/Destructor/Dispose
		public AdditionalContactSetupForm(DataSet dataSource, int parentContactKey, bool readOnly)
		{
			InitializeComponent();
			// Handlers are attached before the screen is configured, so events raised by ReadOnly
			// or SetDataBinding already reach the form.
			_additionalContactSetupScreen.Closed += _additionalContactSetupControl_Closed;
			_additionalContactSetupScreen.IsDirtyChanged += _additionalContactSetupControl_IsDirtyChanged;

			_additionalContactSetupScreen.ReadOnly = readOnly;
			_additionalContactSetupScreen.SetDataBinding(dataSource, parentContactKey);
		}

		/// <summary>
		/// Implementation of System.Windows.Forms.Form interface
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion Construction/Destructor/Dispose

		#region Public Methods and Properties
		/// <summary>
		/// ChangeCulture handler.
		/// </summary>
		public override void PerformTranslation()
		{
			// The title is formatted with the plural glossary term for contacts, so it follows the
			// current terminology.
			Text = StringFormatter.Format(SetupStrings.AdditionalContactSetupForm_Title, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Contacts).Plural);
			base.PerformTranslation();
		}
		#endregion Public Methods and Properties

		#region Component Designer Generated Code
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private TelveTro.Practice.Presentation.Setup.AdditionalContactSetupScreen _additionalContactSetupScreen;

		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing(e);
			if(!e.Cancel)
			{
				// Only a close that the base handler left uncancelled gets here; an uninitialized
				// screen or a Save that returns false (the user chose Cancel at the prompt) keeps
				// the form open.
				if(_additionalContactSetupScreen.IsInitialized && _additionalContactSetupScreen.Save(true))
				{
					// A DialogResult already chosen elsewhere is kept; only an unset one is turned
					// into OK.
					if(DialogResult == DialogResult.None)
						DialogResult = DialogResult.OK;
				}
				else
				{
					e.Cancel = true;
				}
			}
		}

		private void _additionalContactSetupControl_IsDirtyChanged(object sender, EventArgs e)
		{
			IsDirty = _additionalContactSetupScreen.IsDirty;
		}

		private void _additionalContactSetupControl_Closed(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			_additionalContactSetupScreen = new AdditionalContactSetupScreen();
			SuspendLayout();
			// 
			// _additionalContactSetupScreen
			// 
			_additionalContactSetupScreen.BackColor = System.Drawing.SystemColors.Control;
			_additionalContactSetupScreen.Dock = System.Windows.Forms.DockStyle.Fill;
			_additionalContactSetupScreen.Location = new System.Drawing.Point(0, 0);
			_additionalContactSetupScreen.Margin = new System.Windows.Forms.Padding(0);
			_additionalContactSetupScreen.Name = "_additionalContactSetupScreen";
			_additionalContactSetupScreen.Size = new System.Drawing.Size(767, 438);
			_additionalContactSetupScreen.TabIndex = 0;
			// 
			// AdditionalContactSetupForm
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			ClientSize = new System.Drawing.Size(767, 438);
			Controls.Add(_additionalContactSetupScreen);
			MaximizeBox = false;
			MinimizeBox = false;
			MinimumSize = new System.Drawing.Size(767, 438);
			Name = "AdditionalContactSetupForm";
			SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			Controls.SetChildIndex(_additionalContactSetupScreen, 0);
			ResumeLayout(false);
		} 
		#endregion Component Designer Generated Code
		}
}
