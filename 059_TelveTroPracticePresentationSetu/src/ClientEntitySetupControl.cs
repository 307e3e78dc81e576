/*
 * Wraps the grouping setup control around a client entity facade and adds guards for editing and
 * deleting the current row. Before either action, the facade checks the row. If it refuses, the
 * row's error text is translated and shown in a message box titled with the product name, and the
 * action is cancelled by returning false. Otherwise the base control handles the action.
 */
namespace TelveTro.Practice.Presentation.Setup
{
	using TelveTro.Common.Glossary;
	using System.ComponentModel;
	using System.Data;
	using System.Windows.Forms;

	using Common;
	using Common.Security;
	using Core.Facade;
	using Common.Glossary;
	using TelveTro.Practice.AppCommon;

	public class ClientEntitySetupControl : GroupingSetupControl
	{
		private IContainer components;

		public ClientEntitySetupControl()
			: base(new ClientEntitySetupFacade())
		{
			InitializeComponent();
		}

		#region Events

		protected override bool OnEdit()
		{
			// The message text is read from RowError after CanEdit returns, so the refusal reason
			// comes from the row itself.
			if (!_groupingSetupFacade.CanEdit(CurrentGroupDataRowView.Row))
			{
				MessageBox.Show(this.FindForm(), GlossaryTerms.Instance.Translate(CurrentGroupDataRowView.Row.RowError), BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return false;
			}
			return base.OnEdit();
		}

		protected override bool OnBeforeDelete()
		{
			// This is the same check as in OnEdit, using CanDelete, so a refused row is never
			// handed to the base delete.
			if (!_groupingSetupFacade.CanDelete(CurrentGroupDataRowView.Row))
			{
				MessageBox.Show(this.FindForm(), GlossaryTerms.Instance.Translate(CurrentGroupDataRowView.Row.RowError), BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return false;
			}
			return base.OnBeforeDelete();
		}

		#endregion

		#region Properties

		protected DataRowView CurrentGroupDataRowView
		{
			get
			{
				// The cast throws InvalidCastException if the bound list's current item is not a
				// DataRowView.
				return (DataRowView)_itemBindingManager.Current;
			}
		}

		#endregion

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; 
		/// otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
	}
}
