/*
 * Adds a context menu to the drop-down calculator, with one item that clears a manual amount
 * override on the attached model. A caller sets CurrentModel and calls PrepareContextMenu before
 * the menu shows. Clicking the item resets AmountIsOverridden and raises OverrideDeleted.
 */
using System;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Glossary;
using TelveTro.Common.Security;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules.Models;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Practice.Controls {
	public class OverridableDropDownCalculator : DropDownCalculator, IContextMenu, ITranslator {
		#region Components

		private System.Windows.Forms.MenuItem _deleteOverrideMenuItem;
		private System.Windows.Forms.ContextMenu _contextMenu;
		private void InitializeComponent()
		{
			this._contextMenu = new System.Windows.Forms.ContextMenu();this._deleteOverrideMenuItem = new System.Windows.Forms.MenuItem();((System.ComponentModel.ISupportInitialize)(this)).BeginInit();this.SuspendLayout();
			// 
			// _contextMenu
			// 
			this._contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this._deleteOverrideMenuItem});
			this._contextMenu.Name = "_contextMenu";// 
			// 
			// _deleteOverrideMenuItem
			// 
			this._deleteOverrideMenuItem.Index = 0;
			this._deleteOverrideMenuItem.Name = "_deleteOverrideMenuItem";
			this._deleteOverrideMenuItem.Click += new System.EventHandler(_deleteOverrideMenuItem_Click);this.ContextMenu = this._contextMenu;
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
			this.ResumeLayout( false );
		}

		#endregion

		#region Constructors

		public OverridableDropDownCalculator() {
			InitializeComponent();
		}

		#endregion

		#region Events

		public event EventHandler OverrideDeleted;

		private void _deleteOverrideMenuItem_Click( object sender, EventArgs e ) {
			if ( this.CurrentModel != null ) {
				this.CurrentModel.AmountIsOverridden = false;

				// The event is raised after the flag is cleared, so handlers already see the model
				// as not overridden. Without a model, nothing is raised.
				this.OverrideDeleted?.Invoke( this, EventArgs.Empty );
			}
		}

		#endregion

		#region Other Methods

		public new void PerformTranslation() {
			this._deleteOverrideMenuItem.Text = ControlStrings.OverridableDropDownCalculator_DeleteOverrideMenuItemText;
		}

		#endregion

		#region IContextMenu Implementation

		public IHasOverridableAmount CurrentModel { get; set; }

		public void PrepareContextMenu( UltraGridCell cell ) {
			if ( this.CurrentModel != null ) {
				this._deleteOverrideMenuItem.Visible = true;
				// When a model is present, the item stays visible but is disabled if the control
				// is read-only or the amount is not overridden.
				this._deleteOverrideMenuItem.Enabled = !ReadOnly && this.CurrentModel.AmountIsOverridden;
			} else {
				this._deleteOverrideMenuItem.Visible = false;
			}
		}

		#endregion
	}
}
