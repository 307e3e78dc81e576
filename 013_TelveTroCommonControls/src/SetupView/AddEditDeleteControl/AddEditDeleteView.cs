// Missing from the tree: written from this program's calls (IAddEditDeleteView, AddEditDeletePresenter,
// SetupViewWorkItem's triad). The Add, Edit and Delete buttons of a setup screen.
using System;
using System.Windows.Forms;
using TelveTro.Common.Controls.SmartControls.UserControl;
using TelveTro.Common.Controls.Windows;
using TelveTro.Common.Model.Controls;
using TelveTro.Common.Model.SetupView.AddEditDeleteControl;
using Microsoft.Practices.CompositeUI.SmartParts;

namespace TelveTro.Common.Controls.SetupView.AddEditDeleteControl
{
	[SmartPart]
	public class AddEditDeleteView : SmartUserControl, IAddEditDeleteView
	{
		private readonly Button _addButton = new Button { Text = ControlStrings.SetupView_Add_Button, AutoSize = true };
		private readonly Button _editButton = new Button { Text = ControlStrings.SetupView_Edit_Button, AutoSize = true };
		private readonly Button _deleteButton = new Button { Text = ControlStrings.SetupView_Delete_Button, AutoSize = true };

		public AddEditDeleteView()
		{
			var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoSize = true, WrapContents = false };
			panel.Controls.AddRange(new Control[] { _addButton, _editButton, _deleteButton });
			smartPanelControl.Controls.Add(panel);
			_addButton.Click += (s, e) => Raise(Add);
			_editButton.Click += (s, e) => Raise(Edit);
			_deleteButton.Click += (s, e) => Raise(Delete);
		}

		public event EventHandler Add;
		public event EventHandler Edit;
		public event EventHandler Delete;

		private void Raise(EventHandler handler)
		{
			if (handler != null) handler(this, EventArgs.Empty);
		}

		/// <summary>Edit and Delete are offered only while the current record may be changed.</summary>
		public void SetEditModeAvailability(bool editable)
		{
			_addButton.Enabled = true;
			_editButton.Enabled = editable;
			_deleteButton.Enabled = editable;
		}

		/// <summary>Makes Add (or Edit) the form's accept button.</summary>
		public void SetDefaultButton(bool useAddButton)
		{
			Form form = FindForm();
			if (form != null) form.AcceptButton = useAddButton ? _addButton : _editButton;
		}

		public void GoIntoAddMode()
		{
			_editButton.Enabled = false;
			_deleteButton.Enabled = false;
		}

		public void GoIntoEditMode()
		{
			_addButton.Enabled = false;
		}

		public CommonDialogResult ShowPrompt(MessageBoxEventArgs args)
		{
			return MessageBoxHelpers.ShowPrompt(args);
		}
	}
}
