/*
 * Provides a context menu with add, edit and delete items for client, office and staff contacts,
 * each backed by its own on-the-fly screen delegate. Each click passes the matching delegate to
 * AddEntry, EditEntry or DeleteEntry, which open the screen through OnTheFlyStarter only when the
 * delegate is set and the matching Allow flag is true, store the outcome in ResultValue, and raise
 * the base event in every case. Values are contact keys, so a new client, office or staff key is
 * mapped to its contact key by a database lookup. PerformSecurity enables items from privileges
 * and PopupValue's contact type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Security;
using TelveTro.Practice.Core.Facade;
using TelveTro.PracticeSchema.Enumerations;

using E = TelveTro.PracticeSchema.Entities;
using F = TelveTro.PracticeSchema.Fields;
using TelveTro.PracticeSchema;
using TelveTro.Common.Controls;

#region Extension Using Statements

// Optionally feel free to add your custom using statements here.
// Visual Studio will keep them sorted above the line.
#endregion

namespace TelveTro.Practice.Controls.Grid
{
	/// <summary>
	/// This context menu is designed to handle the Add, Edit, and
	/// Delete operations for an Association table.
	/// </summary>
	public class AssociationContextMenu : OnTheFlyContextMenuStripBase
	{
		#region Private Data

		/// <summary>
		/// Checked only when an item is clicked, in AddEntry, EditEntry and DeleteEntry;
		/// PerformSecurity does not read them, so a false flag leaves the item enabled but makes
		/// its click do nothing beyond raising the event.
		/// </summary>
		private bool _allowAdd           = true;
		private bool _allowEdit          = true;
		private bool _allowDelete        = true;

		/// <summary>
		/// A null delegate disables the matching add item in PerformSecurity and turns its clicks
		/// into no-ops; AdjustAddResultValue also tells client, office and staff additions apart by
		/// comparing against these fields.
		/// </summary>
		private OnTheFlyStarter.CreateScreenDelegate _createClientScreenDelegate;
		private OnTheFlyStarter.CreateScreenDelegate _createOfficeScreenDelegate;
		private OnTheFlyStarter.CreateScreenDelegate _createStaffScreenDelegate;

		#endregion

		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		public AssociationContextMenu ()
		{
			InitializeComponent ();

			// Results and popup values are contact keys, matching the column name passed to every
			// OnTheFlyStarter call below.
			KeyMember = @"contact_KEY";

			// Hands the designer-built strip to the base class, so InitializeComponent must run
			// first.
			InternalContextMenuStrip = _contextMenuStrip;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Determines if new items can be added.
		/// </summary>
		[Category ("Behavior")]
		[DefaultValue (true)]
		[Description ("Determines if new items can be added.")]
		public bool AllowAdd
		{
			get { return _allowAdd; }
			set { _allowAdd = value; }
		}

		/// <summary>
		/// Determines if items can be edited.
		/// </summary>
		[Category ("Behavior")]
		[DefaultValue (true)]
		[Description ("Determines if items can be edited.")]
		public bool AllowEdit
		{
			get { return _allowEdit; }
			set { _allowEdit = value; }
		}

		/// <summary>
		/// Determines if items can be deleted.
		/// </summary>
		[Category ("Behavior")]
		[DefaultValue (true)]
		[Description ("Determines if items can be deleted.")]
		public bool AllowDelete
		{
			get { return _allowDelete; }
			set { _allowDelete = value; }
		}

		/// <summary>
		/// Provide the delegate responsible for on-the-fly
		/// creation of new clients.
		/// </summary>
		[Browsable (false)]
		[DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden)]
		public OnTheFlyStarter.CreateScreenDelegate CreateClientScreenDelegate
		{
			get { return _createClientScreenDelegate; }
			set { _createClientScreenDelegate = value; }
		}

		/// <summary>
		/// Provide the delegate responsible for on-the-fly
		/// creation of new offices.
		/// </summary>
		[Browsable (false)]
		[DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden)]
		public OnTheFlyStarter.CreateScreenDelegate CreateOfficeScreenDelegate
		{
			get { return _createOfficeScreenDelegate; }
			set { _createOfficeScreenDelegate = value; }
		}

		/// <summary>
		/// Provide the delegate responsible for on-the-fly
		/// creation of new staff.
		/// </summary>
		[Browsable (false)]
		[DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden)]
		public OnTheFlyStarter.CreateScreenDelegate CreateStaffScreenDelegate
		{
			get { return _createStaffScreenDelegate; }
			set { _createStaffScreenDelegate = value; }
		}

		#endregion

		#region Extension Methods

		/// <summary>
		/// Opens the add screen with PopupText as the starting text and takes the new record's key
		/// as ResultValue, which AdjustAddResultValue then maps to a contact key. OnAddItemCalled
		/// is raised even when no screen opened.
		/// </summary>
		protected virtual void AddEntry (OnTheFlyStarter.CreateScreenDelegate createScreenDelegate)
		{
			if (createScreenDelegate != null && _allowAdd)
			{
				OnTheFlyStarter starter = new OnTheFlyStarter (createScreenDelegate);

				ResultValue = starter.AddOnTheFly (this, @"contact_KEY", PopupText);

				// Example: adding a client that gets client_KEY 42 sets ResultValue to 42, then to
				// the contact_KEY stored on client row 42.
				AdjustAddResultValue (createScreenDelegate);
			}

			OnAddItemCalled ();
		}

		/// <summary>
		/// Edits the contact named by PopupValue; ResultValue changes to PopupValue only when the
		/// screen reports success, and OnEditItemCalled is raised either way.
		/// </summary>
		protected virtual void EditEntry (OnTheFlyStarter.CreateScreenDelegate createScreenDelegate)
		{
			if (createScreenDelegate != null && _allowEdit)
			{
				OnTheFlyStarter starter = new OnTheFlyStarter (createScreenDelegate);

				if (starter.EditOnTheFly (this, @"contact_KEY", PopupValue))
				{
					ResultValue = PopupValue;
				}
			}

			OnEditItemCalled ();
		}

		/// <summary>
		/// Same pattern as EditEntry for deletion: on success ResultValue is set to the deleted
		/// contact key from PopupValue, and OnDeleteItemCalled is raised either way.
		/// </summary>
		protected virtual void DeleteEntry (OnTheFlyStarter.CreateScreenDelegate createScreenDelegate)
		{
			if (createScreenDelegate != null && _allowDelete)
			{
				OnTheFlyStarter starter = new OnTheFlyStarter (createScreenDelegate);

				if (starter.DeleteOnTheFly (this, @"contact_KEY", PopupValue))
				{
					ResultValue = PopupValue;
				}
			}

			OnDeleteItemCalled ();
		}

		#endregion

		#region Extension Methods

		/// <summary>
		/// Updates the menu item texts with the current glossary terms.
		/// </summary>
		protected override void PerformTranslation ()
		{
			// Base translation runs first; then each of the nine items gets its format string
			// filled with the singular glossary term for client, office or staff, so renamed terms
			// show up in the menu.
			base.PerformTranslation ();

			GlossaryTerms dictionary = GlossaryTerms.Instance;
			GlossaryTerm  clientGt = dictionary.GetGlossaryTerm (CustomTerm.Client);
			GlossaryTerm  officeGt = dictionary.GetGlossaryTerm (CustomTerm.Office);
			GlossaryTerm  staffGt = dictionary.GetGlossaryTerm (CustomTerm.Staff);

			_addClientToolStripMenuItem.Text = StringFormatter.Format(ControlStrings.AssociationContextMenu_AddClientMenuItemText, clientGt.Singular);
			_addOfficeToolStripMenuItem.Text = StringFormatter.Format(ControlStrings.AssociationContextMenu_AddOfficeMenuItemText, officeGt.Singular);
			_addStaffToolStripMenuItem.Text = StringFormatter.Format(ControlStrings.AssociationContextMenu_AddStaffMenuItemText, staffGt.Singular);

			_editClientToolStripMenuItem.Text = StringFormatter.Format(ControlStrings.AssociationContextMenu_EditClientMenuItemText, clientGt.Singular);
			_editOfficeToolStripMenuItem.Text = StringFormatter.Format(ControlStrings.AssociationContextMenu_EditOfficeMenuItemText, officeGt.Singular);
			_editStaffToolStripMenuItem.Text = StringFormatter.Format(ControlStrings.AssociationContextMenu_EditStaffMenuItemText, staffGt.Singular);

			_deleteClientToolStripMenuItem.Text = StringFormatter.Format(ControlStrings.AssociationContextMenu_DeleteClientMenuItemText, clientGt.Singular);
			_deleteOfficeToolStripMenuItem.Text = StringFormatter.Format(ControlStrings.AssociationContextMenu_DeleteOfficeMenuItemText, officeGt.Singular);
			_deleteStaffToolStripMenuItem.Text = StringFormatter.Format(ControlStrings.AssociationContextMenu_DeleteStaffMenuItemText, staffGt.Singular);
		}

		protected override void PerformSecurity ()
		{
			base.PerformSecurity ();

			PrivilegesBase privileges = ServiceManager.CurrentAuthorization.Privileges;

			// Add items depend only on the delegate being set and the add privilege, not on the
			// contact under the popup.
			_addClientToolStripMenuItem.Enabled = _createClientScreenDelegate != null && privileges.HasRole (Privileges.CSP_Data_Client_Add);
			_addOfficeToolStripMenuItem.Enabled = _createOfficeScreenDelegate != null && privileges.HasRole (Privileges.CSP_Data_Office_Add);
			_addStaffToolStripMenuItem.Enabled = _createStaffScreenDelegate != null && privileges.HasRole (Privileges.CSP_Data_Staff_Add);

			// All edit and delete items start disabled; at most the pair for the popup contact's
			// type is re-enabled below, so a non-int PopupValue or a missing contact leaves all
			// six disabled.
			_editClientToolStripMenuItem.Enabled = false;
			_deleteClientToolStripMenuItem.Enabled = false;

			_editOfficeToolStripMenuItem.Enabled = false;
			_deleteOfficeToolStripMenuItem.Enabled = false;

			_editStaffToolStripMenuItem.Enabled = false;
			_deleteStaffToolStripMenuItem.Enabled = false;

			ContactType? contactType = GetContactType (PopupValue);

			if (contactType != null)
			{
				// A contact type other than Client, Office or Staff matches no case and leaves the
				// six items disabled.
				switch (contactType.Value)
				{
					case ContactType.Client:
						{
							_editClientToolStripMenuItem.Enabled = _createClientScreenDelegate != null && privileges.HasRole (Privileges.CSP_Data_Client_View);
							_deleteClientToolStripMenuItem.Enabled = _createClientScreenDelegate != null && privileges.HasRole (Privileges.CSP_Data_GalsaVellete);
						}

						break;
					case ContactType.Office:
						{
							_editOfficeToolStripMenuItem.Enabled = _createOfficeScreenDelegate != null && privileges.HasRole (Privileges.CSP_Data_Office_Edit);
							_deleteOfficeToolStripMenuItem.Enabled = _createOfficeScreenDelegate != null && privileges.HasRole (Privileges.CSP_Data_Office_Delete);
						}

						break;
					case ContactType.Staff:
						{
							_editStaffToolStripMenuItem.Enabled = _createStaffScreenDelegate != null && privileges.HasRole (Privileges.CSP_Data_Staff_Edit_Others);
							_deleteStaffToolStripMenuItem.Enabled = _createStaffScreenDelegate != null && privileges.HasRole (Privileges.CSP_Data_Staff_Delete);
						}

						break;
				}
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose (bool disposing)
		{
			// components is the container the context menu strip was created with, so disposing it
			// also disposes the strip.
			if (disposing && (components != null))
			{
				components.Dispose ();
			}

			base.Dispose (disposing);
		}

		/// <summary>
		/// Looks up the contact type for a contact key; returns null when the key is not a boxed
		/// int or no Contact row matches.
		/// </summary>
		private static ContactType? GetContactType (object contactKey)
		{
			#region Try to locate contact record

			if (contactKey is int)
			{
				// The query keeps only the type column of the row whose contact key equals the
				// given value.
				DataRow row = CommonServiceManager.CurrentDataService.QueryRow (E.Contact.Restrict (F.ContactKey == (int)contactKey).DropAllBut (F.ContactTypeKey));

				if (row != null)
				{
					// Field<ContactType> converts the stored contact type key straight to the
					// enum.
					return row.Field<ContactType> (@"contact_type_KEY");
				}
			}

			#endregion

			return null;
		}

		/// <summary>
		/// Reads one column from the row of tableName whose selectionKeyColumn equals selectionKey,
		/// returning DBNull.Value when the key is not a boxed int or no row is found. Example:
		/// GetDBValue("Staff", "staff_KEY", 7, "contact_KEY") queries Staff where staff_KEY = 7,
		/// keeps only contact_KEY, and returns that value.
		/// </summary>
		public static object GetDBValue (string tableName, string selectionKeyColumn, object selectionKey, string valueKey)
		{
			// DBNull.Value rather than null is the not-found result, so callers must test for
			// DBNull.
			object value = DBNull.Value;

			#region Try to locate record

			// Only int keys are looked up; any other type, including null, skips the query.
			if (selectionKey is int)
			{
				ICommonDataService dataService = CommonServiceManager.CurrentDataService;
				TableReference table = new TableReference (tableName);
				Expression where = new FieldReference (selectionKeyColumn) == (int)selectionKey;
				// Restrict filters to the one key and DropAllBut keeps just the requested column,
				// so row[valueKey] below is the only field fetched.
				Expression expression = table.Restrict (where).DropAllBut (new FieldReference (valueKey));
				DataRow row = dataService.QueryRow (expression);//there should be only 1 row.

				if (row != null)
				{
					value = row[valueKey];
				}
			}

			#endregion

			return value;
		}

		/// <summary>
		/// Converts ResultValue from the key of the table the add screen wrote into a contact key,
		/// choosing the table by which delegate field the argument equals. Delegate equality
		/// compares target and method, so if two fields hold equal delegates the client branch
		/// wins; if none match, ResultValue is left as is.
		/// </summary>
		private void AdjustAddResultValue (OnTheFlyStarter.CreateScreenDelegate createScreenDelegate)
		{
			#region Client

			if (createScreenDelegate == _createClientScreenDelegate)
			{
				ResultValue = GetDBValue (@"Client", @"client_KEY", ResultValue, @"contact_KEY");
			}

			#endregion

			#region Office

			else if (createScreenDelegate == _createOfficeScreenDelegate)
			{
				// The office branch takes its column names from OfficeEntity rather than from
				// literals.
				ResultValue = GetDBValue (@"Office", OfficeEntity.OfficeKey, ResultValue, OfficeEntity.ContactKey);
			}

			#endregion

			#region Staff

			else if (createScreenDelegate == _createStaffScreenDelegate)
			{
				ResultValue = GetDBValue (@"Staff", @"staff_KEY", ResultValue, @"contact_KEY");
			}

			#endregion
		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// Each of the nine click handlers pairs its menu item with the matching delegate and
		/// operation.
		/// </summary>
		private void _addClientToolStripMenuItem_Click (object sender, EventArgs e)
		{
			AddEntry (_createClientScreenDelegate);
		}

		private void _addOfficeToolStripMenuItem_Click (object sender, EventArgs e)
		{
			AddEntry (_createOfficeScreenDelegate);
		}

		private void _addStaffToolStripMenuItem_Click (object sender, EventArgs e)
		{
			AddEntry (_createStaffScreenDelegate);
		}

		private void _editClientToolStripMenuItem_Click (object sender, EventArgs e)
		{
			EditEntry (_createClientScreenDelegate);
		}

		private void _editOfficeToolStripMenuItem_Click (object sender, EventArgs e)
		{
			EditEntry (_createOfficeScreenDelegate);
		}

		private void _editStaffToolStripMenuItem_Click (object sender, EventArgs e)
		{
			EditEntry (_createStaffScreenDelegate);
		}

		private void _deleteClientToolStripMenuItem_Click (object sender, EventArgs e)
		{
			DeleteEntry (_createClientScreenDelegate);
		}

		private void _deleteOfficeToolStripMenuItem_Click (object sender, EventArgs e)
		{
			DeleteEntry (_createOfficeScreenDelegate);
		}

		private void _deleteStaffToolStripMenuItem_Click (object sender, EventArgs e)
		{
			DeleteEntry (_createStaffScreenDelegate);
		}

		#endregion

		#region Designer Support

		/// <summary>
		/// Name: InitializeComponent
		/// Description: Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent ()
		{
			// Builds the strip with items in the order add, edit, delete, each grouped client,
			// office, staff; no Text is set here because PerformTranslation supplies it.
			this.components = new System.ComponentModel.Container();
			this._contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this._addClientToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._addOfficeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._addStaffToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._editClientToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._editOfficeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._editStaffToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._deleteClientToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._deleteOfficeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._deleteStaffToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._contextMenuStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// _contextMenuStrip
			// 
			this._contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._addClientToolStripMenuItem,
            this._addOfficeToolStripMenuItem,
            this._addStaffToolStripMenuItem,
            this._editClientToolStripMenuItem,
            this._editOfficeToolStripMenuItem,
            this._editStaffToolStripMenuItem,
            this._deleteClientToolStripMenuItem,
            this._deleteOfficeToolStripMenuItem,
            this._deleteStaffToolStripMenuItem});
			this._contextMenuStrip.Name = "_contextMenuStrip";
			// Uses the system renderer and hides the image margin, as the items are given no
			// images.
			this._contextMenuStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			this._contextMenuStrip.ShowImageMargin = false;
			this._contextMenuStrip.Size = new System.Drawing.Size(140, 202);
			// 
			// _addClientToolStripMenuItem
			// 
			this._addClientToolStripMenuItem.Name = "_addClientToolStripMenuItem";
			this._addClientToolStripMenuItem.Size = new System.Drawing.Size(139, 22);
			this._addClientToolStripMenuItem.Click += new System.EventHandler(this._addClientToolStripMenuItem_Click);
			// 
			// _addOfficeToolStripMenuItem
			// 
			this._addOfficeToolStripMenuItem.Name = "_addOfficeToolStripMenuItem";
			this._addOfficeToolStripMenuItem.Size = new System.Drawing.Size(139, 22);
			this._addOfficeToolStripMenuItem.Click += new System.EventHandler(this._addOfficeToolStripMenuItem_Click);
			// 
			// _addStaffToolStripMenuItem
			// 
			this._addStaffToolStripMenuItem.Name = "_addStaffToolStripMenuItem";
			this._addStaffToolStripMenuItem.Size = new System.Drawing.Size(139, 22);
			this._addStaffToolStripMenuItem.Click += new System.EventHandler(this._addStaffToolStripMenuItem_Click);
			// 
			// _editClientToolStripMenuItem
			// 
			this._editClientToolStripMenuItem.Name = "_editClientToolStripMenuItem";
			this._editClientToolStripMenuItem.Size = new System.Drawing.Size(139, 22);
			this._editClientToolStripMenuItem.Click += new System.EventHandler(this._editClientToolStripMenuItem_Click);
			// 
			// _editOfficeToolStripMenuItem
			// 
			this._editOfficeToolStripMenuItem.Name = "_editOfficeToolStripMenuItem";
			this._editOfficeToolStripMenuItem.Size = new System.Drawing.Size(139, 22);
			this._editOfficeToolStripMenuItem.Click += new System.EventHandler(this._editOfficeToolStripMenuItem_Click);
			// 
			// _editStaffToolStripMenuItem
			// 
			this._editStaffToolStripMenuItem.Name = "_editStaffToolStripMenuItem";
			this._editStaffToolStripMenuItem.Size = new System.Drawing.Size(139, 22);
			this._editStaffToolStripMenuItem.Click += new System.EventHandler(this._editStaffToolStripMenuItem_Click);
			// 
			// _deleteClientToolStripMenuItem
			// 
			this._deleteClientToolStripMenuItem.Name = "_deleteClientToolStripMenuItem";
			this._deleteClientToolStripMenuItem.Size = new System.Drawing.Size(139, 22);
			this._deleteClientToolStripMenuItem.Click += new System.EventHandler(this._deleteClientToolStripMenuItem_Click);
			// 
			// _deleteOfficeToolStripMenuItem
			// 
			this._deleteOfficeToolStripMenuItem.Name = "_deleteOfficeToolStripMenuItem";
			this._deleteOfficeToolStripMenuItem.Size = new System.Drawing.Size(139, 22);
			this._deleteOfficeToolStripMenuItem.Click += new System.EventHandler(this._deleteOfficeToolStripMenuItem_Click);
			// 
			// _deleteStaffToolStripMenuItem
			// 
			this._deleteStaffToolStripMenuItem.Name = "_deleteStaffToolStripMenuItem";
			this._deleteStaffToolStripMenuItem.Size = new System.Drawing.Size(139, 22);
			this._deleteStaffToolStripMenuItem.Click += new System.EventHandler(this._deleteStaffToolStripMenuItem_Click);
			// 
			// AssociationContextMenu
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "AssociationContextMenu";
			this._contextMenuStrip.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ContextMenuStrip    _contextMenuStrip;
		private System.Windows.Forms.ToolStripMenuItem   _addClientToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem   _addOfficeToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem   _addStaffToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem   _editClientToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem   _editOfficeToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem   _editStaffToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem   _deleteClientToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem   _deleteOfficeToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem   _deleteStaffToolStripMenuItem;

		#endregion
	}
}
