using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common;
using JetBrains.Annotations;

namespace TelveTro.Practice.Billing.DetailBilling.Compose
{
	/// <summary>
	/// Edits the layout of a billing document. A document can be modified by adding and removing sections,
	/// and by editing the contents of sections.
	/// </summary>
	internal class DocumentEditor : UserControl
	{
		private IDocument _document;
		private readonly EditControl _editControl = new EditControl();
		private readonly FieldRenderer _fieldRenderer = new FieldRenderer();
		private bool _readOnly;

		private IContainer components;
		private EditorToolbar _toolBar;
		private Panel _viewerPanel;
		private PageViewer _viewer;

		public DocumentEditor()
		{
			InitializeComponent();

			// In the designer, the runtime-only child controls and wiring are skipped. OnLoad
			// applies the same rule to event handlers.
			if(!ZenlelixEnvironment.InVisualStudio)
			{
				SuspendLayout();
				Controls.Add(_editControl);
				Controls.Add(_fieldRenderer);
				ResumeLayout(false);

				HideEditControl();
				_viewer.SetFieldRenderer(_fieldRenderer);
				_editControl.Editor = this;
				_toolBar.Editor = this;
			}
		}

		/// <summary>
		/// Gets or sets the document date, used to determine which changes are visible (default is null).
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(null)]
		public DateTime? DocumentDate { get; set; }

		/// <summary>
		/// The selected client key for the invoice being viewed/edited, used to determine which champion name to show
		/// </summary>
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		[DefaultValue( null )]
		public int? InvoiceClientKey { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether fields are in read-only mode (default is false).
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(false)]
		public bool ReadOnly
		{
			get { return _readOnly; }
			set
			{
				if(_readOnly != value)
				{
					_readOnly = value;
					// Dropping, toolbar use and editing are all switched together, so no path can
					// change the layout while read-only.
					_viewer.AllowDrop = !_readOnly;
					_viewer.ReadOnly = _readOnly;
					_toolBar.Enabled = !_readOnly;
					_editControl.ReadOnly = _readOnly;
				}
			}
		}

		/// <summary>
		/// Gets the edit control used to edit the selected field.
		/// </summary>
		[NotNull]
		public EditControl EditControl
		{
			get { return _editControl; }
		}

		/// <summary>
		/// Gets the currently-selected field, which is the field that will be edited if a field edit control is shown.
		/// </summary>
		public DocumentField SelectedField
		{
			get { return _selectedField; }
		}

		/// <summary>
		/// Gets the text currently selected in the edit control, if it is visible.
		/// </summary>
		public string ViewerSelectedFieldText
		{
			get
			{
				return _editControl.Visible
					? _editControl.SelectedText
					: string.Empty;
			}
		}

		/// <summary>
		/// Opens a document for editing and selects the first editable field in the first document section, if one exists.
		/// </summary>
		public void OpenDocument(IDocument document)
		{
			// NOTE: Deactivating the tab (i.e. switching to another tab) can cause the document to be cloned everytime.
			// Do not clear undos if we are putting the same document back into the viewer.
			if(_document != document)
			{
				_editControl.ClearAllUndos(); // and prevent stale undo references
			}

			// CloseDocument clears DocumentDate, so a date set before OpenDocument is lost when a
			// document is already open.
			if(_document != null)
			{
				CloseDocument();
			}
			//keep this here for case where document is null. Tests fail otherwise
			HideEditControl();
			_document = document;
			_viewer.OpenDocument(document);
			// The edit control takes its DPI from the viewer, so it must be set after the viewer
			// has opened the document.
			_editControl.Dpi = _viewer.Dpi;
			// In read-only mode nothing is selected and the edit control stays hidden.
			if(!_readOnly && _document != null)
			{
				SelectFirstField();
			}
		}

		/// <summary>
		/// Gets a value indicating whether there is a document open in the editor.
		/// </summary>
		public bool IsLoaded { get { return _document != null; } }

		/// <summary>
		/// Gets the loaded and configured document instance.
		/// </summary>
		public IDocument Document { get { return _document; } }

		/// <summary>
		/// Closes the document that is currently open in the editor, and cleans up resources.
		/// </summary>
		public void CloseDocument()
		{
			_viewer.CloseDocument();
			HideEditControl();
			_document = null;
			DocumentDate = null;
			_selectedField = null;
			_selectedSection = null;

			if(Visible)
			{
				Refresh();
			}
		}

		/// <summary>
		/// Requests that the open document be reloaded.
		/// </summary>
		public void RequestReloadDocument()
		{
			// A reload request is also reported as a modification. The reload handler runs first,
			// then the modified handler.
			OnReloadDocument( EventArgs.Empty );
			NotifyDocumentModified();
		}

		/// <summary>
		/// Informs the document editor that the document has been modified.
		/// </summary>
		public void NotifyDocumentModified()
		{
			OnDocumentModified(EventArgs.Empty);
		}

		/// <summary>
		/// Inserts a copy of the selected section above the selected section, or at the end of the section container if
		/// nothing is selected. If related sections are not to be shown, they are hidden in the new group.
		/// </summary>
		/// <param name="showRelatedSections">
		/// A value indicating whether related sections are to be shown in the new group.
		/// Header and footer sections related to the selected group are the related sections of the selected section.
		/// Header and footer sections will be hidden in the new group if <paramref name="showRelatedSections" /> is false.
		/// </param>
		public void AddSection(bool showRelatedSections)
		{
			_document.BeginUpdate();
			DocumentSection newSection;
			try
			{
				// The new section is selected only after EndUpdate, so field positions come from
				// the updated layout.
				newSection = AddNewNode( showRelatedSections, false );
				if ( newSection != null )
				{
					DocumentUtility.InitializeFieldsWithNodeAncestor( newSection.GroupNode );
				}
			}
			finally
			{
				_document.EndUpdate();
			}

			if(newSection != null)
			{
				SelectField(newSection.GetFirstSelectableField());
			}
		}

		/// <summary>
		/// Inserts a custom text area section above the selected section, or at the end of the section container if nothing
		/// is selected.
		/// </summary>
		public void AddTextArea()
		{
			_document.BeginUpdate();
			DocumentSection newSection;
			try
			{
				newSection = AddNewNode( false, true );
				if(newSection != null && newSection.IsTextArea)
				{
					// The new text area starts marked as uninitialized.
					newSection.TextAreaField.TextIsInitialized = false;
				}
			}
			finally
			{
				_document.EndUpdate();
			}

			if(newSection != null)
			{
				SelectField(newSection.TextAreaField);
			}
		}

		/// <summary>
		/// Removes the currently-selected section. Note: This removes all document layout changes applied by the section.
		/// </summary>
		public void RemoveSection()
		{
			if(_selectedSection == null)
			{
				return;
			}

			// If the field that will stay selected is in the same section that is being removed,
			// leave that field and close the editControl before anything is deleted.
			if(_selectedField != null)
			{
				// Check every section of the group node, not only the selected section. Removing
				// the node also removes its related header and footer sections, and the field
				// being edited may sit in one of them.
				if(_selectedSection.GroupNode.ContainedSections.Contains(_selectedField.Section))
				{
					_editControl.LeaveField();
					HideEditControl();
					_selectedField = null;
				}
				else
				{
					// The selected field lies outside the node being removed, so it stays selected
					// and only the edit control is repositioned.
					PositionEditControl();
				}
			}

			// Store the group node and section for selecting the next section after the removal.
			var groupNode = _selectedSection.GroupNode.Parent;
			// Remember where the removed node sat and which section type was selected, so the
			// section now at that index in the parent can be reselected. If the deleted node was
			// last, the index is clamped below to the new last node.
			var start = groupNode.Nodes.IndexOf(_selectedSection.GroupNode);
			var type = _selectedSection.Type;

			// Undo history needs to be cleared before deleting, or when undoing again later, the node may not be found.
			ClearUndoHistoryOfNode(_selectedSection.GroupNode);
			_selectedSection.GroupNode.Delete();
			_selectedSection = null;

			// Try to select the nearest node in the same position as the original, or the first in that group otherwise.
			_viewer.SelectGroupNode(null);
			if(groupNode.Nodes.Count > 0)
			{
				// With nodes [A, B, C] and B removed at index 1, C now sits at index 1 and is
				// selected. With C removed at index 2, only two nodes remain, so the index clamps
				// to 1 and B is selected.
				start = Math.Min(start, groupNode.Nodes.Count - 1);
				SelectSection(groupNode.Nodes[start].GetSectionByType(type));
			}
			
			// Fall back in order: the sibling's section of the same type, then the first
			// selectable field under the parent node, then the first visible field in the
			// document. Each step runs only if the previous one left nothing selected.
			if(_selectedField == null)
			{
				SelectField(groupNode.GetFirstSelectableField());
			}
			if(_selectedField == null)
			{
				SelectFirstField();
			}

			OnValidateDocument(EventArgs.Empty);
			NotifyDocumentModified();
		}

		/// <summary>
		/// Moves the selection up or down in the page by the specified number of layout units.
		/// </summary>
		/// <param name="units">The number of points to move the selection.</param>
		public void MoveSelection(int units)
		{
			if (SelectedField == null)
			{
				return;
			}

			SelectedField.Section.Move(units);
			PositionEditControl();

			_viewer.SelectGroupNode(SelectedField.Section.GroupNode);
			NotifyDocumentModified();
		}

		/// <summary>
		/// Occurs when the document needs to be reloaded from its source data.
		/// </summary>
		public event EventHandler ReloadDocument;

		/// <summary>
		/// Occurs when the document must be validated.
		/// </summary>
		public event EventHandler ValidateDocument;

		/// <summary>
		/// Occurs when the document is modified.
		/// </summary>
		public event EventHandler DocumentModified;

		/// <summary>
		/// Called after the <see cref="Control"/> has been loaded, after the <see cref="OnCreateControl"/> method has been
		/// called.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			if(!ZenlelixEnvironment.InVisualStudio)
			{
				_viewer.FieldSelected += PageViewer_FieldSelected;
				_viewer.SectionSelected += PageViewer_SectionSelected;
				_viewer.Scroll += PageViewer_Scroll;
				_viewer.MouseWheel += PageViewer_MouseWheel;
				_viewer.SectionContextMenuRequested += PageViewer_SectionContextMenuRequested;
				_viewer.FieldContextMenuRequested += PageViewer_FieldContextMenuRequested;
				_viewer.SectionDragDrop += PageViewer_SectionDragDrop;
				_viewer.DragDropBegin += PageViewer_DragDropBegin;
				_viewer.DragDropEnd += PageViewer_DragDropEnd;
				_viewer.Paint += PageViewer_Paint;
				_viewer.MouseUp += PageViewer_MouseUp;

				_editControl.FieldSelected += PageViewer_FieldSelected;
				_editControl.SelectionChanged += EditControl_SelectionChanged;
				_editControl.FieldContextMenuRequested += PageViewer_FieldContextMenuRequested;
				_editControl.ContentsResized += EditControl_ContentsResized;
				_editControl.MouseWheel += EditControl_MouseWheel;
				_editControl.Validating += EditControl_Validating;
			}
		}

		protected override void OnLeave( EventArgs e )
		{
			// Leaving the control commits the field being edited, but only when a document and a
			// field are both present.
			if ( _document != null && _editControl != null && _selectedField != null )
			{
				_editControl.LeaveField();
			}

			base.OnLeave( e );
		}

		/// <summary>
		/// Raises the <see cref="ReloadDocument"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnReloadDocument(EventArgs e)
		{
			if(ReloadDocument != null)
			{
				ReloadDocument(this, e);
			}
		}

		/// <summary>
		/// Raises the <see cref="ValidateDocument"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnValidateDocument(EventArgs e)
		{
			if(ValidateDocument != null)
			{
				ValidateDocument(this, e);
			}
		}

		/// <summary>
		/// Raises the <see cref="DocumentModified"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnDocumentModified(EventArgs e)
		{
			if(DocumentModified != null)
			{
				DocumentModified(this, e);
			}
		}

		private DocumentSection AddNewNode(bool showRelatedSections, bool custom)
		{
			if(_document == null)
			{
				return null;
			}

			// Callers may already hold an update open. BeginUpdate and EndUpdate are paired here
			// as well, so both levels are expected to nest.
			_document.BeginUpdate();
			_document.SuspendLayout();
			DocumentSection newSection;
			try
			{
				DocumentSection clonedSection;
				if((clonedSection = GetSectionToClone()) == null)
				{
					return null;
				}

				// The new node is created as a sibling of the cloned section's node. The section
				// of the same type in that node is the one returned and selected.
				var newNode = _document.GroupTree.CreateNodeSibling(clonedSection.GroupNode);
				newSection = newNode.GetSectionByType(clonedSection.Type);
				if(custom)
				{
					newSection.IsTextArea = true;
				}

				// Every other section in the new node is hidden, leaving only the cloned type
				// visible.
				if(!showRelatedSections)
				{
					foreach(var section in newNode.ContainedSections)
					{
						if(section != null && !section.Equals(newSection))
						{
							section.Hide();
						}
					}
				}
			}
			finally
			{
				// ResumeLayout runs before EndUpdate, undoing the order used at the start.
				_document.ResumeLayout(true);
				_document.EndUpdate();
			}

			NotifyDocumentModified();
			return newSection;
		}

		private void ClearUndoHistoryOfNode(DocumentGroupNode node)
		{
			foreach(var section in node.ContainedSections)
			{
				foreach(var field in section.Fields)
				{
					_editControl.ClearUndosForField(field);
				}
			}
		}

		private DocumentSection GetSectionToClone()
		{
			// Clone currently selected section.
			if(_selectedSection != null)
			{
				return _selectedSection;
			}

			// Otherwise, if editing a fresh document layout, clone the first detail header section.
			if(_document.Sections.Count > 0)
			{
				// A layout counts as fresh when every section is hidden or has an empty size. In
				// that case the first group whose detail, header or footer layout is visible and
				// non-empty provides the section to clone.
				bool allEmpty = _document.Sections.TrueForAll(section => !section.Visible || section.Size.IsEmpty);
				if(allEmpty)
				{
					DocumentGroup firstGroup = null;
					DocumentSectionType? firstType = null;
					foreach(var group in _document.Groups)
					{
						if(group.IsDetail)
						{
							var section = _document.Layout.CreateDetail(group);
							if(section.Visible && !section.Size.IsEmpty)
							{
								firstType = DocumentSectionType.Detail;
							}
						}
						else
						{
							var header = _document.Layout.CreateHeader(group);
							var footer = _document.Layout.CreateFooter(group);
							// A header takes precedence over a footer in the same group. The loop
							// stops at the first group that yields a type.
							if(header.Visible && !header.Size.IsEmpty)
							{
								firstType = DocumentSectionType.Header;
							}
							else if(footer.Visible && !footer.Size.IsEmpty)
							{
								firstType = DocumentSectionType.Footer;
							}
						}

						if(firstType != null)
						{
							firstGroup = group;
							break;
						}
					}

					if(firstGroup != null)
					{
						var nodes = _document.GroupTree.GetNodesWithGroup(firstGroup);
						if(nodes.Count > 0)
						{
							// This also becomes the selected section, so later adds clone from it
							// without repeating the search.
							_selectedSection = nodes[0].GetSectionByType(firstType.Value);
							return _selectedSection;
						}
					}
				}
			}

			// There is nothing to clone, so the user must insert a new section.
			return null;
		}

		private bool _enteringField;
		private bool _selectingField;
		private DocumentField _selectedField;
		private DocumentSection _selectedSection;

		private void SelectField(DocumentField field)
		{
			if(field == null)
			{
				return;
			}

			_selectingField = true;
			try
			{
				// Reselecting the field that is already selected keeps the caret and selection
				// range, which are captured before the control is hidden and the field is left. A
				// different field is entered with its default selection.
				var newField = _selectedField != field;
				var originalStart = _editControl.SelectionStart;
				var originalLength = _editControl.SelectionLength;	
				
				HideEditControl();
				if(_selectedField != null)
				{
					_editControl.LeaveField();
				}

				_selectedField = field;
				if(!ReadOnly)
				{
					_viewer.ScrollFieldIntoView(_selectedField);
				}
				PositionEditControl();

				// While entering, the content resize and toolbar handlers are suppressed. The edit
				// control's layout is not final until EnterField returns.
				_enteringField = true;
				try
				{
					if(newField)
					{
						_editControl.EnterField();
					}
					else
					{
						_editControl.EnterField(originalStart, originalLength);
					}
				}
				finally
				{
					_enteringField = false;
				}

				UpdateToolbar();
			}
			finally
			{
				// This runs in finally so the section selection follows the field even if entering
				// it throws. _selectingField stays set during the call, so SelectSection does not
				// select a field again.
				SelectSection(field.Section);
				_selectingField = false;
			}
		}

		private void SelectSection(DocumentSection section)
		{
			if(section == null)
			{
				return;
			}

			if(_selectedSection != section)
			{
				_selectedSection = section;
				// When SelectField is already driving the selection, picking a field here would
				// recurse. Otherwise, choosing a section that doesn't contain the current field
				// moves the field selection into it, or into its group node.
				if(!_selectingField)
				{
					if(_selectedField == null || !section.Fields.Contains(_selectedField))
					{
						var field = section.GetFirstSelectableField() ?? section.GroupNode.GetFirstSelectableField();
						SelectField(field);
					}
				}
			}
			// The viewer highlight is refreshed even when the section is unchanged, because
			// callers rely on it after the viewer's selection was cleared.
			_viewer.SelectGroupNode(section.GroupNode);
		}

		private void PositionEditControl()
		{
			if(_selectedField == null || _editControl == null)
			{
				return;
			}

			// Have to translate the location of the control itself.
			var editLocation = GetLocationForEditControl();

			// Assign text alignment, in practice borders are off even with TextAlign left, so tweak the location manually.
			if(_selectedField.Alignment == HorizontalAlignment.Left)
			{
				// Left-aligned fields shift 1 pixel left and right-aligned fields shift 2 pixels
				// right. Centered fields are not shifted.
				editLocation -= new Size(1, 0);
			}
			else if(_selectedField.Alignment == HorizontalAlignment.Right)
			{
				editLocation += new Size(2, 0);
			}

			_editControl.Location = editLocation;
		}

		private Point GetLocationForEditControl()
		{
			Point location = _viewer.PointToScreen(_viewer.GetFieldLocation(_selectedField));
			// The viewer's field location is converted through screen coordinates into this
			// control's client space, then offset by the auto-scroll position.
			return PointToClient(location) - new Size(AutoScrollPosition);
		}

		private void CustomDispose(bool disposing)
		{
			if (disposing)
			{
				if (_fieldRenderer != null) _fieldRenderer.Dispose();
				if (_editControl != null) _editControl.Dispose();
			}
		} 

		private void SelectFirstField()
		{
			foreach(var section in _document.Sections)
			{
				if(!section.Visible)
				{
					continue;
				}

				foreach(var field in section.Fields)
				{
					if(!field.Visible)
					{
						continue;
					}

					SelectField(field);
					return;
				}
			}

			_viewer.SelectGroupNode(null);
		}

		private void UpdateToolbar()
		{
			// Only update the toolbar if there are visible fields on the page, even if they are not selectable.
			if(!_enteringField && _selectedField != null)
			{
				_toolBar.UpdateState();
			}
		}

		private void ShowEditControl()
		{
			if(_selectedField != null && !_readOnly)
			{
				_editControl.Show();
			}
		}

		private void HideEditControl()
		{
			_editControl.Hide();
		}

		private void PageViewer_Scroll(object sender, ScrollEventArgs e)
		{
			PositionEditControl();
		}

		private void PageViewer_MouseWheel(object sender, MouseEventArgs e)
		{
			PositionEditControl();
		}

		private void PageViewer_MouseUp(object sender, MouseEventArgs e)
		{
			if(_readOnly)
			{
				return;
			}

			// The mouse point is mapped from viewer coordinates into the edit control to place the
			// caret at the clicked character.
			var fieldLocation = _viewer.PointToScreen(e.Location);
			var characterIndex = _editControl.GetCharIndexFromPosition(_editControl.PointToClient(fieldLocation));
			_editControl.Select(characterIndex, 0);
			_editControl.Focus(); // for double-clicks
		}

		private void PageViewer_FieldSelected(object sender, FieldSelectedEventArgs e)
		{
			SelectField(e.Field);
		}

		private void PageViewer_SectionSelected(object sender, SectionSelectedEventArgs e)
		{
			SelectSection(e.Section);
		}

		private void PageViewer_SectionContextMenuRequested(object sender, SectionContextMenuRequestedEventArgs e)
		{
			SelectSection(e.Section);
			if(_toolBar.Visible)
			{
				_toolBar.ShowSectionPopup(_viewer.PointToScreen(e.ContextMenuLocation));
			}
		}

		private void PageViewer_FieldContextMenuRequested(object sender, FieldContextMenuRequestedEventArgs e)
		{
			SelectField(e.Field);
			if(_toolBar.Visible)
			{
				// The field popup is raised by the toolbar height. Without a toolbar, in portlet
				// mode, the host-supplied context menu is used instead.
				_toolBar.ShowFieldPopup(_viewer.PointToScreen(e.ContextMenuLocation - new Size(0, _toolBar.Height)));
			}
			else if(_editControl.ContextMenu != null)
			{
				_editControl.ContextMenu.Show(this, e.ContextMenuLocation);
			}
		}

		private void PageViewer_SectionDragDrop(object sender, SectionDragDropEventArgs e)
		{
			// Dropping onto its own node or onto its parent is ignored, since neither changes the
			// position.
			if(e.DragSection.GroupNode != e.TargetSection.GroupNode &&
				e.DragSection.GroupNode != e.TargetSection.GroupNode.Parent &&
				!ReadOnly)
			{
				_document.GroupTree.TransferNode(e.DragSection.GroupNode, e.TargetSection.GroupNode, e.InsertAboveTarget);
				_viewer.SelectGroupNode(e.DragSection.GroupNode);
				NotifyDocumentModified();
				PositionEditControl();
				OnValidateDocument(EventArgs.Empty);
			}
		}

		private void PageViewer_Paint(object sender, PaintEventArgs e)
		{
			if(_editControl.Visible)
			{
				// A border 1 pixel larger than the edit control is drawn on the viewer around it,
				// using viewer coordinates.
				var border = _viewer.RectangleToClient(RectangleToScreen(_editControl.Bounds));
				border.Inflate(1, 1);
				ControlPaint.DrawVisualStyleBorder(e.Graphics, border);
			}
		}

		private void PageViewer_DragDropBegin(object sender, EventArgs e)
		{
			HideEditControl();
		}

		private void PageViewer_DragDropEnd(object sender, EventArgs e)
		{
			ShowEditControl();
		}

		private void EditControl_SelectionChanged(object sender, EventArgs e)
		{
			// The toolbar update is deferred until the edit control has finished handling the
			// selection change.
			BeginInvoke(new MethodInvoker(UpdateToolbar));
		}

		private void EditControl_ContentsResized(object sender, ContentsResizedEventArgs e)
		{
			// assume layout area is big enough to fit all content
			if(!_enteringField)
			{
				// Only repositions when the computed location differs, which avoids redundant
				// moves while content resizes.
				if(_editControl.Location != GetLocationForEditControl())
				{
					PositionEditControl();
				}

				// Ensure highlight of selected field updates.
				if(_selectedSection != null)
				{
					_viewer.SelectGroupNode(_selectedSection.GroupNode);
				}
			}
		}

		/// <summary>
		/// If the edit control scrolls, make sure the page viewer scrolls with it instead of the page number scrolling.
		/// </summary>
		private void EditControl_MouseWheel(object sender, MouseEventArgs e)
		{
			// Wheel events over the edit control scroll the page viewer.
			_viewer.DoMouseWheelMove(e);
		}

		private void EditControl_Validating(object sender, CancelEventArgs e)
		{
			OnValidateDocument(EventArgs.Empty);
		}

		internal void UsePortletMode(ContextMenu contextMenu)
		{
			_toolBar.Visible = false;
			_toolBar.UsePortletMode();
			_viewer.UsePortletMode();
			_editControl.ContextMenu = contextMenu;
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null))
			{
				components.Dispose();
			}
			// The edit control and field renderer are added to Controls only outside the designer,
			// so they are disposed here explicitly.
			CustomDispose(disposing);
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this._viewerPanel = new System.Windows.Forms.Panel();
			this._viewer = new TelveTro.Practice.Billing.DetailBilling.Compose.PageViewer();
			this._toolBar = new TelveTro.Practice.Billing.DetailBilling.Compose.EditorToolbar();
			this._viewerPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// _viewerPanel
			// 
			this._viewerPanel.Controls.Add(this._viewer);
			this._viewerPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._viewerPanel.Location = new System.Drawing.Point(0, 26);
			this._viewerPanel.Name = "_viewerPanel";
			this._viewerPanel.Size = new System.Drawing.Size(662, 390);
			this._viewerPanel.TabIndex = 3;
			// 
			// _viewer
			// 
			this._viewer.AllowDrop = true;
			this._viewer.AutoScroll = true;
			this._viewer.BackColor = System.Drawing.SystemColors.AppWorkspace;
			this._viewer.Dock = System.Windows.Forms.DockStyle.Fill;
			this._viewer.Location = new System.Drawing.Point(0, 0);
			this._viewer.Margin = new System.Windows.Forms.Padding(0);
			this._viewer.Name = "_viewer";
			this._viewer.ReadOnly = false;
			this._viewer.Size = new System.Drawing.Size(662, 390);
			this._viewer.TabIndex = 0;
			// 
			// _toolBar
			// 
			this._toolBar.Dock = System.Windows.Forms.DockStyle.Top;
			this._toolBar.Editor = null;
			this._toolBar.Location = new System.Drawing.Point(0, 0);
			this._toolBar.Margin = new System.Windows.Forms.Padding(0);
			this._toolBar.Name = "_toolBar";
			this._toolBar.Size = new System.Drawing.Size(662, 26);
			this._toolBar.TabIndex = 2;
			// 
			// DocumentEditor
			// 
			this.BackColor = System.Drawing.SystemColors.AppWorkspace;
			this.Controls.Add(this._viewerPanel);
			this.Controls.Add(this._toolBar);
			this.Name = "DocumentEditor";
			this.Size = new System.Drawing.Size(662, 416);
			this._viewerPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
	}
}
