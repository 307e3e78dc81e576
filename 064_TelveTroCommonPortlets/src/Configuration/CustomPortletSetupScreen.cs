/*
 * Hosts a docked SetupView for editing custom portlets. The constructor plugs in a
 * CustomPortletSetupDetail and wires two handlers: one copies the first column of the list's
 * current row into the editor's item name, and the other passes the editor's dirty flag to the
 * screen. Leaving the screen forces a save and cancels the change if the save fails.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using TelveTro.Common.Controls;
using TelveTro.Common.Controls.IUI;
using TelveTro.Common.Controls.Setup;

using JetBrains.Annotations;

namespace TelveTro.Common.Portlets.Configuration
{
   #region CustomPortletSetupScreen
   [TelveTro.Common.Controls.IUI.Screen("Custom Portlet Setup Screen", typeof(object), "", true, true, true, CloseOnScreenChange = true)]
   [ZenlelixHelp(@"Navigation\csh_customportletsetupform.htm")]
   public class CustomPortletSetupScreen : ApplicationScreenBase
   {
      private System.ComponentModel.IContainer components;
      private TelveTro.Common.Controls.Setup.SetupView _setupView;

      #region CustomPortletSetupScreen
      public CustomPortletSetupScreen()
      {
          InitializeComponent();

          try
          {
              // The detail has to be assigned first, because the next line subscribes to the
              // SequencerList reached through it.
              _setupView.SequencerDetail = new CustomPortletSetupDetail();
              _setupView.SequencerDetail.SequencerList.CurrentChanged += new EventHandler(SequencerList_CurrentChanged);
              _setupView.EditSequencer.IsDirtyChanged += new EventHandler(EditSequencer_IsDirtyChanged);
          }
          catch (PortletsException prtEx)
          {
              MessageBox.Show(ParentForm, prtEx.Message, BrandManager.GetProductName(Formatter.CurrentUICulture));
              // The error is shown with the product name as the caption, then rethrown so that
              // construction still fails.
              throw;
          }
      }
      #endregion


      //---------------------//
      //  ApplicationScreen  //
      //---------------------//
      #region PerformTranslation
      public override void PerformTranslation()
      {
         base.PerformTranslation();

         // The view title and the screen's own Text get the same translated title.
         _setupView.Text = PortletStrings.CustomPortletSetupFormTitle;
         _setupView.EditSequencer.ItemTypeName = PortletStrings.CustomPortletSetupFormItem;
         Text = PortletStrings.CustomPortletSetupFormTitle;
      }
      #endregion
      #region OnScreenChanging
      protected override void OnScreenChanging(ScreenChangingEventArgs e)
      {
         // Must call PerformSave directly since on Screen changing the form is no longer responsive to validating events
         e.Cancel = _setupView.EditSequencer.PerformSave(true) == false;

         // e.Cancel is set before the base call, so the base handling receives the result of the
         // forced save.
         base.OnScreenChanging(e);
      }
      #endregion


      //----------------//
      //  EventHandlers //
      //----------------//
      #region SequencerList_CurrentChanged
      private void SequencerList_CurrentChanged(object sender, EventArgs e)
      {
          //Synchronize the itemname header in the details form with the item selected in the sequencer list.
          var current = (System.Data.DataRowView)_setupView.SequencerDetail.SequencerList.Current;
          // Current is null when the list has no current row, for example when it is empty; the
          // item name then keeps its previous value.
          if (current != null)
              _setupView.EditSequencer.ItemName = current[0].ToString();
      }
      #endregion
      #region EditSequencer_IsDirtyChanged
      private void EditSequencer_IsDirtyChanged(object sender, EventArgs e)
      {
          // Keeps the screen's dirty state equal to the editor's, so both flip together on every
          // change.
          SetDirty(_setupView.EditSequencer.IsDirty);
      }
      #endregion

      
      //--------------//
      //  Windows Designer
      //--------------//
      #region Dispose
      protected override void Dispose(bool disposing)
      {
          // InitializeComponent never assigns components, so the null check keeps disposal from
          // throwing.
          if (disposing && components != null)
          {
              components.Dispose();
          }
          base.Dispose(disposing);
      }
      #endregion
      #region InitializeComponent
      private void InitializeComponent()
      {
          this._setupView = new TelveTro.Common.Controls.Setup.SetupView();
          this.SuspendLayout();
          //
          // _setupView
          //
          this._setupView.Dock = System.Windows.Forms.DockStyle.Fill;
          this._setupView.DoneButtonVisible = false;
          this._setupView.Location = new System.Drawing.Point(0, 0);
          this._setupView.Name = "_setupView";
          this._setupView.Size = new System.Drawing.Size(995, 680);
          this._setupView.TabIndex = 0;
          //
          // CustomPortletSetupScreen
          //
          this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
          this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
          this.Controls.Add(this._setupView);
          this.Name = "CustomPortletSetupScreen";
          this.Size = new System.Drawing.Size(995, 680);
          this.ResumeLayout(false);

      }
      #endregion
   }
   #endregion
}
