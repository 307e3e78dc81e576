/*
 * Edits the items of one feed channel model in a detail pane. A selection grid lists every
 * non-deleted item's title, publication date and hidden GUID, taken from a copied DataTable, while
 * editors show the item's URL, HTML content and first enclosure. An EditSequencer drives the
 * workflow: its Add, Edit, Delete, Save, Undo and pending-edit events all go through
 * _editSequencer_Perform into private methods that copy editor values into the
 * FeedChannelItemModel whose Guid matches the current grid row. Only title and date are
 * data-bound, so dirty tracking combines the table's ColumnChanged event with Validating handlers
 * that compare the other editors against _currentFeedChannelItem. The EditSequencer property must
 * be set before LoadFeedChannel or any editor event runs, because those paths use _editSequencer
 * without a null check.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Setup;
using TelveTro.Common.Glossary;
using TelveTro.Common.Portlets.Enumerations;
using TelveTro.Common.Portlets.Models;
using TelveTro.Common.Portlets.Presentation;
using TelveTro.Common.Portlets.Properties;
using TelveTro.Common.Portlets.Utilities;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinToolbars;

namespace TelveTro.Common.Portlets.Configuration
{
	/// <summary>
	/// InternalFeedChannelItemSetupDetail control.
	/// </summary>
	internal class InternalFeedChannelItemSetupDetail : UserControl,
		ISequencerDetail, ITranslator
	{
		#region Event Declarations
		/// <summary>
		/// The IsDirtyChanged event.
		/// </summary>
		[Description("Fires when the dirty flag is changed")]
		public event EventHandler IsDirtyChanged = null;
		#endregion

		#region Member Variables
		/// <summary>
		/// True only while DataBind is wiring bindings, so Title_ColumnChanged ignores column
		/// changes raised by binding itself.
		/// </summary>
		private bool _loading = false;
		/// <summary>
		/// Sequencer whose events this control handles; replace it only through the EditSequencer
		/// property so handlers move with it.
		/// </summary>
		private EditSequencer _editSequencer = null;
		/// <summary>
		/// Starts true to match the designer, which creates the editors read-only and the buttons
		/// disabled; the ReadOnly setter pushes state to controls only when the value changes.
		/// </summary>
		private bool _readOnly = true;
		/// <summary>
		/// Grid of item titles, created in code rather than in InitializeComponent and exposed as
		/// SequencerList.
		/// </summary>
		private SelectionGridControl _titlesSelectionGridControl;
		/// <summary>
		/// Editable view over a copy of the title table, rebuilt on every DataBind; columns 0, 1
		/// and 2 hold title, publication date and guid.
		/// </summary>
		private DataView _dataView;
		/// <summary>
		/// Channel whose items are edited; items are found by Guid. It stays null until
		/// LoadFeedChannel, because the constructor binds a throwaway model without storing it.
		/// </summary>
		private FeedChannelModel _feedChannel = null;
		#endregion

		#region Constructors and Destructor
		/// <summary>
		/// Default contructor.
		/// </summary>
		public InternalFeedChannelItemSetupDetail()
		{
			// Must run first, since the toolbar manager, editors and drop-down button used below
			// are created there.
			InitializeComponent();

			// Event wiring: CurrentChanged reloads the editors for the new row, and
			// CurrentChanging can veto leaving a row whose HTML content has unsaved changes.
			_titlesSelectionGridControl = new SelectionGridControl();

			// Subscribe to the Initialize Layout event
			_titlesSelectionGridControl.UltraGrid.InitializeLayout +=
				List_InitializeLayout;
			_titlesSelectionGridControl.CurrentChanged +=
				this._titlesSelectionGridControl_CurrentChanged;
			_titlesSelectionGridControl.CurrentChanging +=
				this._titlesSelectionGridControl_CurrentChanging;

			// The popup tool built in InitializeComponent holds the four enclosure-type buttons,
			// whose clicks reach _ultraToolbarsManager_ToolClick.
			this._enclosureTypeUltraDropDownButton.PopupItem =
				_ultraToolbarsManager.Tools["_enclosureTypePopupMenuTool"] as PopupMenuTool;

			// Binds an empty model so the grid and bindings exist before a real channel is loaded.
			DataBind(new FeedChannelModel());
		}
		#endregion
		#region ITranslator Methods
		/// <summary>
		/// Translates the app
		/// </summary>
		public void PerformTranslation()
		{
			// Static captions are reset from the resource strings for the current language.
			_headerLabel2.Text = PortletStrings.FirmNewsFeedDetail_NewsItem_Label;
			_label3.Text = PortletStrings.FirmNewsFeedDetail_Description_Label;
			_label1.Text = PortletStrings.FirmNewsFeedDetail_Address1_Label;
			_label2.Text = PortletStrings.FirmNewsFeedDetail_Date_Label;
			_headerLabel1.Text = PortletStrings.FirmNewFeedDetail_Content_Label;
			_headerLabel3.Text = PortletStrings.FirmNewsFeedDetail_Attachment_Label;
			_label4.Text = PortletStrings.FirmNewsFeedDetail_Title_Label;
			_label7.Text = PortletStrings.FirmNewsFeedDetail_Address2_Label;
			_label5.Text = PortletStrings.FirmNewsFeedDetail_Type_Label;

			// II-387 Translate dynamic toolbar tools.
			this._ultraToolbarsManager.Tools["_enclosureButtonTool"].SharedPropsInternal.Caption = PortletStrings.EnclosureLinkText;
			this._ultraToolbarsManager.Tools["_audioButtonTool"].SharedPropsInternal.Caption = PortletStrings.AudioLinkText;
			this._ultraToolbarsManager.Tools["_videoButtonTool"].SharedPropsInternal.Caption = PortletStrings.VideoLinkText;
			this._ultraToolbarsManager.Tools["_imageButtonTool"].SharedPropsInternal.Caption = PortletStrings.ImageLinkText;

			// GetEnclosureType reads the type back by comparing the button text to translated
			// captions, so after a language change the text must be rebuilt from the stored type,
			// or an Audio item would read back as Enclosure.
			if (_currentFeedChannelItem != null && _currentFeedChannelItem.Enclosures.Count > 0)
				LoadEnclosureType(_currentFeedChannelItem.Enclosures[0].Type);

			// Child controls translate their own captions.
			_editableWebBrowser.PerformTranslation();
			_publicationDateDropDownCalendar.PerformTranslation();
		}
		#endregion

		#region Public Properties
		/// <summary>
		/// Gets and sets the EditSequencer.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public EditSequencer EditSequencer
		{
			get { return _editSequencer; }
			set
			{
				// Detaching from the old sequencer before swapping stops it from calling into this
				// control; both helpers skip null.
				UnregisterDelegates();
				_editSequencer = value;
				RegisterDelegates();
			}
		}

		/// <summary>
		/// Gets the SequencerList.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ISequencerList SequencerList
		{
			// The grid is the list half of the sequencer's list and detail pair.
			get { return _titlesSelectionGridControl; }
		}

		/// <summary>
		/// Gets and sets the read only value of the control.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		internal bool ReadOnly
		{
			get { return _readOnly; }
			set
			{
				// All item editors are locked or unlocked together, with buttons and the browser
				// toggled through Enabled instead of ReadOnly.
				if (_readOnly != value)
				{
					_readOnly = value;

					_descriptionUltraTextEditor.ReadOnly = value;
					_addressUltraTextEditor.ReadOnly = value;
					_urlButton.Enabled = !value;
					_publicationDateDropDownCalendar.ReadOnly = value;
					_editableWebBrowser.Enabled = !value;
					_enclosureTitleUltraTextEditor.ReadOnly = value;
					_enclosureAddressUltraTextEditor.ReadOnly = value;
					_enclosureUrlButton.Enabled = !value;
					_enclosureTypeUltraDropDownButton.Enabled = !value;
				}
			}
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Loads a feed channel.
		/// </summary>
		/// <param name="feedChannel"></param>
		internal void LoadFeedChannel(FeedChannelModel feedChannel)
		{
			// should cause IsDirty to be set to because this is called from the
			// CurrentChanged event on one of the views
			_feedChannel = feedChannel;
			// DataBind leaves the pane read-only and rebuilds the copied table from the model's
			// non-deleted items.
			DataBind(_feedChannel);

			if(_feedChannel.FeedChannelItems.Count > 0)
			{
				// Need to cycle AllowEdit to ensure edit sequencer
				// buttons are in the correct state.
				_editSequencer.AllowEdit = false;
				// Toggling false then true makes the sequencer re-evaluate its buttons even when
				// AllowEdit was already true.
				_editSequencer.AllowEdit = true;
			}

			// make sure there is a current value in our grid
			if (_titlesSelectionGridControl.UltraGrid.Rows.Count > 0)
				_titlesSelectionGridControl.UltraGrid.Rows[0].Activate();
		}

		/// <summary>
		/// Clears current feed channel item.
		/// </summary>
		internal void Clear()
		{
			// Resets only the editors: date to now, HTML to the empty marker, and enclosure type
			// to the generic Enclosure caption and icon. The model and grid are untouched.
			_descriptionUltraTextEditor.Text = String.Empty;
			_addressUltraTextEditor.Text = String.Empty;
			_publicationDateDropDownCalendar.Value = DateTime.Now;
			_editableWebBrowser.InnerHtml = WebBrowserNavigateEmptyHtml;
			_enclosureTitleUltraTextEditor.Text = String.Empty;
			_enclosureAddressUltraTextEditor.Text = String.Empty;
			_enclosureTypeUltraDropDownButton.Text = PortletStrings.EnclosureLinkText;
			_enclosureTypeUltraDropDownButton.Appearance.Image = Properties.Resources.FeedEnclosure16x16;
		}
		#endregion

		#region Internal Methods
		/// <summary>
		/// Returns true when there is an update that is not part of our dataset being edited.
		/// </summary>
		/// <returns></returns>
		internal bool IsDirtyAdditionalCheck()
		{
			// HTML content is not bound to the table, so its changes need a separate check. In add
			// mode any non-empty content counts as a change; in edit mode content differing from
			// the stored item counts. In any other mode this returns false.
			if (_editSequencer.IsNew)
			{
				if (!(_editableWebBrowser.InnerHtml == WebBrowserNavigateEmptyHtml))
				{
					return true;
				}
			}
			else if (_editSequencer.IsEdit)
			{
				if (_currentFeedChannelItem != null)
				{
					if (!(_editableWebBrowser.InnerHtml == _currentFeedChannelItem.Content))
					{
						return true;
					}
				}
			}

			return false;
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Lays out the columns in the order ItemTitles builds them: 0 title, 1 date, 2 guid. Date
		/// is added first to SortedColumns with a custom comparer, making it the primary sort key,
		/// and title breaks ties. Any sort the user made is cleared first.
		/// </summary>
		private static void List_InitializeLayout(object sender,
			InitializeLayoutEventArgs e)
		{
			// Hide the header
			e.Layout.Bands[0].ColHeadersVisible = false;

			// Allow the columns to be auto-resized
			e.Layout.AutoFitStyle = AutoFitStyle.ResizeAllColumns;
			// Allow new rows to be added
			e.Layout.Override.AllowAddNew = AllowAddNew.Yes;

			// Prevent user from sorting by clearing the existing collection of
			// SortedColumns
			e.Layout.Bands[0].SortedColumns.Clear();

			// Programmatically sort
			UltraGridColumn column = e.Layout.Bands[0].Columns[1];
			column.Header.Caption = String.Empty;
			column.Band.SortedColumns.Add(column, false);
			column.SortComparer = new UltraGridCellDecendingDateComparer();

			column = e.Layout.Bands[0].Columns[0];
			column.Header.Caption = String.Empty;
			column.Band.SortedColumns.Add(column, false);

			column = e.Layout.Bands[0].Columns[2];
			// Guid stays in the row but hidden, since CurrentDataRow[2] is how every lookup finds
			// the model item.
			column.Hidden = true;
		}

		/// <summary>
		/// All seven action events share one handler that switches on e.Action, the five completion
		/// events share another, and Prompt has its own. Keep this list identical to
		/// UnregisterDelegates.
		/// </summary>
		private void RegisterDelegates()
		{
			if (_editSequencer != null)
			{
				_editSequencer.Add += this._editSequencer_Perform;
				_editSequencer.Edit += this._editSequencer_Perform;
				_editSequencer.Delete += this._editSequencer_Perform;
				_editSequencer.Save += this._editSequencer_Perform;
				_editSequencer.Undo += this._editSequencer_Perform;
				_editSequencer.CancelPendingEdits += this._editSequencer_Perform;
				_editSequencer.EndPendingEdits += this._editSequencer_Perform;
				_editSequencer.Added += this._editSequencer_Performed;
				_editSequencer.Edited += this._editSequencer_Performed;
				_editSequencer.Deleted += this._editSequencer_Performed;
				_editSequencer.Saved += this._editSequencer_Performed;
				_editSequencer.Undone += this._editSequencer_Performed;
				_editSequencer.Prompt += this._editSequencer_Prompt;
			}
		}

		/// <summary>
		/// Must mirror RegisterDelegates exactly, or swapping sequencers leaves stale or duplicated
		/// subscriptions.
		/// </summary>
		private void UnregisterDelegates()
		{
			if (_editSequencer != null)
			{
				_editSequencer.Add -= this._editSequencer_Perform;
				_editSequencer.Edit -= this._editSequencer_Perform;
				_editSequencer.Delete -= this._editSequencer_Perform;
				_editSequencer.Save -= this._editSequencer_Perform;
				_editSequencer.Undo -= this._editSequencer_Perform;
				_editSequencer.CancelPendingEdits -= this._editSequencer_Perform;
				_editSequencer.EndPendingEdits -= this._editSequencer_Perform;
				_editSequencer.Added -= this._editSequencer_Performed;
				_editSequencer.Edited -= this._editSequencer_Performed;
				_editSequencer.Deleted -= this._editSequencer_Performed;
				_editSequencer.Saved -= this._editSequencer_Performed;
				_editSequencer.Undone -= this._editSequencer_Performed;
				_editSequencer.Prompt -= this._editSequencer_Prompt;
			}
		}

		/// <summary>
		/// Builds a three-column table with non-null title, date and guid, then adds one row per
		/// item not flagged IsDeleted; three items with one deleted give two rows. The returned
		/// view forbids add, edit and delete, so DataBind works on a copy.
		/// </summary>
		private IList ItemTitles(FeedChannelModel feedChannel)
		{
			// create new DataTable
			DataTable itemTitles = new DataTable("FeedTitlesTable");
			// Invariant culture and case-insensitive compare make table operations independent of
			// the user's locale.
			itemTitles.Locale = System.Globalization.CultureInfo.InvariantCulture;
			itemTitles.CaseSensitive = false;

			// title column
			DataColumn column = itemTitles.Columns.Add(_titleColumnName, typeof(string));
			column.AllowDBNull = false;
			column.DefaultValue = string.Empty;

			// original publication date column
			column = itemTitles.Columns.Add(_originalPublicationDateColumnName, typeof(DateTime));
			column.AllowDBNull = false;
			column.DefaultValue = DateTime.Now;

			// guid column
			column = itemTitles.Columns.Add(_guidColumnName, typeof(Guid));
			column.AllowDBNull = false;
			column.DefaultValue = Guid.Empty;

			// fill table
			foreach (FeedChannelItemModel feedChannelItem in feedChannel.FeedChannelItems)
			{
				if (!feedChannelItem.IsDeleted)
				{
					itemTitles.Rows.Add(new Object[] {
														 feedChannelItem.Title,
														 feedChannelItem.OriginalPublicationDate,
														 feedChannelItem.Guid
													 });
				}
			}

			// Rows are marked Unchanged, so later row states reflect only user edits.
			itemTitles.AcceptChanges();

			DataView vueItemTitles = itemTitles.DefaultView;
			vueItemTitles.AllowDelete = false;
			vueItemTitles.AllowEdit = false;
			vueItemTitles.AllowNew = false;

			return vueItemTitles;
		}

		/// <summary>
		/// Rebinding starts from a fresh copy of the table each time, so grid edits never touch the
		/// view ItemTitles returned. Handlers hooked on earlier copies stay on those tables.
		/// </summary>
		private void DataBind(FeedChannelModel feedChannel)
		{
			// create a Vue to bind to that is much the same as the one we bind
			// to for our DropDown control.
			// this one will have a copy-deep so we can put our changes in temporarily
			_dataView = (DataView)ItemTitles(feedChannel);
			// BQ-5431 These statements were on opposite sides of the
			// statement above, so AllowNew and AllowEdit wasn't get set before we
			// tried to get a "New Row" in our data set.
			_dataView = _dataView.Table.Copy().DefaultView;
			// A copied table's DefaultView has default permissions, so add and edit are enabled
			// here before the grid tries to create a new row.
			_dataView.AllowNew = true;
			_dataView.AllowEdit = true;

			// Raised around the binding statements so ColumnChanged events they cause are not
			// treated as user edits.
			_loading = true;

			_dataView.Table.ColumnChanged += this.Title_ColumnChanged;

			// The error provider watches the same view as the grid.
			this._errorProvider.DataSource = _dataView;
			// Sharing this control's BindingContext lets CurrentDataRow reach the same binding
			// manager that the grid moves.
			this._titlesSelectionGridControl.BindingContext = BindingContext;
			// NOTE: This statement triggers data-binding events
			this._titlesSelectionGridControl.DataSource = _dataView;

			// Clearing first lets a rebind add the Text binding again without a duplicate binding
			// on the same property.
			this._descriptionUltraTextEditor.DataBindings.Clear();
			this._descriptionUltraTextEditor.DataBindings.Add("Text",
				_dataView, _titleColumnName);

			this._publicationDateDropDownCalendar.DataBindings.Clear();
			this._publicationDateDropDownCalendar.DataBindings.Add("Value",
				_dataView, _originalPublicationDateColumnName);

			// Every bind ends read-only; Add or Edit unlocks the editors.
			this.ReadOnly = true;

			_loading = false;
		}

		/// <summary>
		/// Reads the current row from the binding manager on each access. Position is -1 while a
		/// new row is pending, which yields null.
		/// </summary>
		private DataRow CurrentDataRow
		{
			get
			{
				// get our grid's data binding context
				BindingManagerBase bm = BindingContext[_dataView, string.Empty];

				// if the BindingManager's position is in a valid range return the current row.
				// position is -1 when an item is being added.
				return bm.Position >= 0 ? ((DataRowView)bm.Current).Row : null;
			}
		}

		/// <summary>
		/// Raised for changes the table does not see, such as content, addresses, enclosure type
		/// and deletions.
		/// </summary>
		private void InvokeIsDirtyChanged()
		{
			if (IsDirtyChanged != null)
				IsDirtyChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Has side effects: it sets or clears the error icon on the title editor and the date
		/// calendar. Both checks always run, so both errors can show at once. An unset date is
		/// detected by the calendar showing its NullDateLabel text.
		/// </summary>
		private bool IsValidated
		{
			get
			{
				// Perform 2 string validation checks and return whether both passed
				bool textValidated = true;

				// Validate label text 
				if (_descriptionUltraTextEditor.Text.Length == 0)
				{
					this._errorProvider.SetError(this._descriptionUltraTextEditor,
						PortletStrings.NewsItemTitleBlankText);
					textValidated = false;
				}
				else
				{
					this._errorProvider.SetError(this._descriptionUltraTextEditor,
						string.Empty);
				}

				// valiate the publication date is not empty
				bool publicationDateValidated = true;

				if (_publicationDateDropDownCalendar.Text == _publicationDateDropDownCalendar.NullDateLabel)
				{
					this._errorProvider.SetError(this._publicationDateDropDownCalendar,
						PortletStrings.EnterValidDateTimeText);
					publicationDateValidated = false;
				}
				else
				{
					this._errorProvider.SetError(this._publicationDateDropDownCalendar,
						string.Empty);
				}

				return (textValidated && publicationDateValidated);
			}
		}

		/// <summary>
		/// Builds a new model item from the editors with a fresh Guid and exactly one enclosure,
		/// even when the enclosure fields are empty, and appends it to the channel.
		/// </summary>
		private void AddCurrentFeedChannelItem()
		{
			FeedChannelItemModel feedChannelItem = new FeedChannelItemModel();

			// this is a unique id that is constant for a feed item for the life of the item
			feedChannelItem.Guid = Guid.NewGuid();

			// get the other info from the ui
			feedChannelItem.Title = _descriptionUltraTextEditor.Text;
			feedChannelItem.Url = _addressUltraTextEditor.Text;
			feedChannelItem.OriginalPublicationDate = (DateTime) _publicationDateDropDownCalendar.Value;

			feedChannelItem.Content = _editableWebBrowser.InnerHtml;

			//create the enclosure too while we are at it
			FeedChannelItemEnclosureModel feedChannelItemEnclosure = new FeedChannelItemEnclosureModel();
			feedChannelItemEnclosure.Url = _enclosureAddressUltraTextEditor.Text;
			feedChannelItemEnclosure.Type = this.GetEnclosureType();
			// The enclosure title is computed by WebUtility.EnclosureTitle from the typed title,
			// address and chosen type.
			feedChannelItemEnclosure.Title = WebUtility.EnclosureTitle(_enclosureTitleUltraTextEditor.Text, _enclosureAddressUltraTextEditor.Text, feedChannelItemEnclosure.Type);
			feedChannelItem.Enclosures.Add(feedChannelItemEnclosure);

			// insert this item in to our current list
			_feedChannel.FeedChannelItems.Add(feedChannelItem);

			// update the datarow with the guid and the pub date; otherwise, when we
			// go to "Re-show" the form and it gets databound it will find a difference
			// between it's items and the ones in the current dataview.
			DataRow row = CurrentDataRow;
			// The new grid row was created with Guid.Empty; stamping it with the item's Guid lets
			// later lookups by CurrentDataRow[2] find the item. Row is null while the binding
			// position is -1.
			if (row != null)
			{
				// BeginEdit and EndEdit group the two column writes into a single edit.
				row.BeginEdit();
				row[_guidColumnName] = feedChannelItem.Guid;
				row[_originalPublicationDateColumnName] = feedChannelItem.OriginalPublicationDate;
				row.EndEdit();
			}
		}

		/// <summary>
		/// Finds the model item whose Guid matches the current row and copies the editors into it.
		/// IsUpdated is set only on items not IsAdded, so a new item stays an add. Only the first
		/// enclosure is updated, and an item without enclosures gets none. With no match, the
		/// editors are cleared.
		/// </summary>
		private void UpdateCurrentFeedChannelItem()
		{
			// we are going to find the corrspoinding feedchannelitem in our list to
			// update.
			FeedChannelItemModel feedChannelItemToUpdate = null;

			if (CurrentDataRow != null)
			{
				foreach (FeedChannelItemModel feedChannelItem in _feedChannel.FeedChannelItems)
				{
					if (feedChannelItem.Guid == ((Guid) CurrentDataRow[2]))
					{
						// set reference to the corresponding item
						feedChannelItemToUpdate = feedChannelItem;
						break;
					}
				}
			}

			if (feedChannelItemToUpdate != null)
			{
				// we found the FeedChannelItem. Update it.

				// but first, flag as an update if it isnt a just-added feedchannelitem
				if (!feedChannelItemToUpdate.IsAdded)
					feedChannelItemToUpdate.IsUpdated = true;

				// update the other info from the ui
				feedChannelItemToUpdate.Title = _descriptionUltraTextEditor.Text;
				feedChannelItemToUpdate.Url = _addressUltraTextEditor.Text;
				feedChannelItemToUpdate.OriginalPublicationDate = (DateTime)_publicationDateDropDownCalendar.Value;
				feedChannelItemToUpdate.Content = _editableWebBrowser.InnerHtml;

				if (feedChannelItemToUpdate.Enclosures.Count > 0)
				{
					FeedChannelItemEnclosureModel fcie = feedChannelItemToUpdate.Enclosures[0];
					fcie.Url = _enclosureAddressUltraTextEditor.Text;
					fcie.Type = this.GetEnclosureType();
					fcie.Title = WebUtility.EnclosureTitle(_enclosureTitleUltraTextEditor.Text, _enclosureAddressUltraTextEditor.Text, fcie.Type);
				}
			}
			else
			{
				Clear();
			}

			// Holds the match, or null, so later Validating handlers compare against it.
			_currentFeedChannelItem = feedChannelItemToUpdate;
		}

		/// <summary>
		/// An item added this session is removed outright. An existing item is flagged IsDeleted,
		/// which ItemTitles skips on the next bind, and IsDirtyChanged is raised. A row with no
		/// matching item changes nothing.
		/// </summary>
		private void DeleteCurrentFeedChannelItem()
		{
			if (CurrentDataRow != null)
			{
				foreach (FeedChannelItemModel feedChannelItem in _feedChannel.FeedChannelItems)
				{
					if (feedChannelItem.Guid == ((Guid) CurrentDataRow[2]))
					{
						// remove new feed channel items
						if (feedChannelItem.IsAdded)
						{
							_feedChannel.FeedChannelItems.Remove(feedChannelItem);
							// Returning right after Remove keeps the foreach from continuing over
							// a modified collection, which would throw.
							return;
						}

						// flag existing ones for deletion
						feedChannelItem.IsDeleted = true;
						// Must setIsDirty to true so that it will be flagged for saving.
						// otherwise it wont get deleted if no other items were changed or added
						InvokeIsDirtyChanged();

						return;
					}
				}
			}

			// no changes needed if we get to this point
		}

		/// <summary>
		/// Load the current feed channel item into the viewed region
		/// </summary>
		private void LoadCurrentFeedChannelItem()
		{
			// Dont load anything if the title is blank.  This can happen
			// when a the user has added a new row but has never typed anything into the
			// title box.
			if (_descriptionUltraTextEditor.TextLength == 0)
				return;

			// Reset before the search, so a failed lookup leaves null and falls through to Clear.
			_currentFeedChannelItem = null;

			if (CurrentDataRow != null)
			{
				foreach (FeedChannelItemModel feedChannelItem in _feedChannel.FeedChannelItems)
				{
					if (feedChannelItem.Guid == ((Guid) CurrentDataRow[2]))
					{
						_currentFeedChannelItem = feedChannelItem;
						break;
					}
				}
			}

			if (_currentFeedChannelItem != null)
			{
				_addressUltraTextEditor.Text = _currentFeedChannelItem.Url;
				_publicationDateDropDownCalendar.Value =
					_currentFeedChannelItem.OriginalPublicationDate.Value;
				_editableWebBrowser.InnerHtml = _currentFeedChannelItem.Content;
				if ( _currentFeedChannelItem.Enclosures.Count > 0 )
				{
					_enclosureTitleUltraTextEditor.Text = _currentFeedChannelItem.Enclosures[0].Title;
					_enclosureAddressUltraTextEditor.Text = _currentFeedChannelItem.Enclosures[0].Url;
				    LoadEnclosureType(_currentFeedChannelItem.Enclosures[0].Type);
				}
			}
			else
			{
				Clear();
			}
		}

		/// <summary>
		/// Shows the caption and icon for a type; a value outside the four cases leaves the button
		/// unchanged.
		/// </summary>
		private void LoadEnclosureType(FeedEnclosureType enclosureType)
		{
			switch(enclosureType)
			{
				case FeedEnclosureType.Audio:
					this._enclosureTypeUltraDropDownButton.Text = PortletStrings.AudioLinkText;
					this._enclosureTypeUltraDropDownButton.Appearance.Image = Properties.Resources.FeedEnclosureAudio16x16;
					break;
				case FeedEnclosureType.Video:
					this._enclosureTypeUltraDropDownButton.Text = PortletStrings.VideoLinkText;
					this._enclosureTypeUltraDropDownButton.Appearance.Image = Properties.Resources.FeedEnclosureVideo16x16;
					break;
				case FeedEnclosureType.Image:
					this._enclosureTypeUltraDropDownButton.Text = PortletStrings.ImageLinkText;
					this._enclosureTypeUltraDropDownButton.Appearance.Image = Properties.Resources.FeedEnclosurePicture16x16;
					break;
				case FeedEnclosureType.Enclosure:
					this._enclosureTypeUltraDropDownButton.Text = PortletStrings.EnclosureLinkText;
					this._enclosureTypeUltraDropDownButton.Appearance.Image = Properties.Resources.FeedEnclosure16x16;
					break;
			}
		}

		/// <summary>
		/// Reverses LoadEnclosureType by comparing the button text to the translated captions; text
		/// equal to AudioLinkText gives Audio, and any unmatched text gives Enclosure.
		/// </summary>
		private FeedEnclosureType GetEnclosureType()
		{
			if (this._enclosureTypeUltraDropDownButton.Text == PortletStrings.ImageLinkText)
				return FeedEnclosureType.Image;

			if (this._enclosureTypeUltraDropDownButton.Text == PortletStrings.AudioLinkText)
				return FeedEnclosureType.Audio;

			if (this._enclosureTypeUltraDropDownButton.Text == PortletStrings.VideoLinkText)
				return FeedEnclosureType.Video;

			return FeedEnclosureType.Enclosure;
		}

		/// <summary>
		/// AddNew creates a pending row with the table defaults: empty title, current time and
		/// Guid.Empty. Clearing _currentFeedChannelItem makes the Validating handlers compare
		/// against empty values.
		/// </summary>
		private void Add()
		{
			_titlesSelectionGridControl.AddNew();
			Clear();
			ReadOnly = false;
			_descriptionUltraTextEditor.Select();

			_currentFeedChannelItem = null;
		}

		private void Edit()
		{
			// A new edit resets the flag that Undo uses to tell a cancel from a plain undo.
			_isCancel = false;

			LoadCurrentFeedChannelItem();

			// No rows will be seen when the grid is clearing the bindings
			ReadOnly = CurrentDataRow == null;

			_descriptionUltraTextEditor.Focus();
		}

		private void Delete(EditSequencerCancelEventArgs e)
		{
			// The first row is remembered before deletion and reactivated afterwards so the grid
			// keeps a current row.
			var initialActiveRow =_titlesSelectionGridControl.UltraGrid.Rows.Count != 0
				? _titlesSelectionGridControl.UltraGrid.Rows[0]
				: null;

			try
			{
				DeleteCurrentFeedChannelItem();

				// The next row in the grid needs to be active when this completes
				_titlesSelectionGridControl.UltraGrid.ActiveRow.Delete(false);
				initialActiveRow?.Activate();
			}
			catch (PortletsException ex)
			{
				// Display message on row and prevent Edit Onload
				DataRow row = CurrentDataRow;
				if (row != null)
					row.RowError = ex.Message;

				e.Cancel = true;
			}

			// Commits the row deletion in the copied table.
			_dataView.Table.AcceptChanges();

			// Clear the undeleted form when there are no more rows in the grid
			if (_titlesSelectionGridControl.UltraGrid.Rows.Count == 0)
				Clear();

			// Must clear this out each time.
			e.Cancel = false;

			// No rows will be seen when the grid is clearing the bindings
			ReadOnly = CurrentDataRow == null;
		}

		/// <summary>
		/// In add mode a model item is created; in edit mode the matched item is updated. Both
		/// raise IsDirtyChanged and clear the sequencer's dirty flag, then re-sort and commit the
		/// table. A PortletsException puts its message on the title editor, where SaveFailed finds
		/// it, and cancels. The pane stays editable only when the save was cancelled.
		/// </summary>
		private void Save(EditSequencerCancelEventArgs e)
		{
			e.Cancel = false;

			try
			{
				if (_editSequencer.IsNew)
				{
					AddCurrentFeedChannelItem();
					InvokeIsDirtyChanged();
					_editSequencer.IsDirty = false;

					// This is required so that the correct title is selected.  When a new row is
					// added we go from whatever row is selected to the new row and then back to
					// the row that *was* selected for just a brief moment and then back to the
					// newly added row.  So we actually have to check to see if we have clicked
					// on a different row previously before we do an Edit().
					_titlesSelectionGridControl.CancelCurrentEdit();

					// BQ-5401 Without this refresh() the correct row did not appear
					// selected.
					_titlesSelectionGridControl.UltraGrid.Rows.Refresh(RefreshRow.ReloadData);
				}
				else if (_editSequencer.IsEdit)
				{
					UpdateCurrentFeedChannelItem();
					InvokeIsDirtyChanged();
					_editSequencer.IsDirty = false;

					// Only a repaint is needed here, since the bound title and date are already in
					// the row.
					_titlesSelectionGridControl.UltraGrid.Rows.Refresh(RefreshRow.RefreshDisplay);
				}

				// Re-sorting moves an item whose date or title changed into its place.
				_titlesSelectionGridControl.UltraGrid.DisplayLayout.Bands[0].SortedColumns.RefreshSort(true);

				// commit the changes
				_dataView.Table.AcceptChanges();
			}
			catch (PortletsException ex)
			{
				// Display message on the error provider
				_errorProvider.SetError(_descriptionUltraTextEditor, ex.Message);

				// Cancel
				e.Cancel = true;
			}

			// No rows will be seen when the grid is clearing the bindings
			// BQII-655.
			this.ReadOnly = !e.Cancel;
		}

		/// <summary>
		/// When _isCancel is unset, an undo in edit mode saves the pending changes and one in add
		/// mode clears the editors. The row's pending edit is then cancelled and the pane locked.
		/// </summary>
		private void Undo(EditSequencerCancelEventArgs e)
		{
			// Prompt the user to save or discard the changes to the current feed item
			if (!_isCancel && _editSequencer.IsEdit)
				Save(e);
			else if (!_isCancel)
				Clear();

			if (CurrentDataRow != null)
				CurrentDataRow.CancelEdit();

			ReadOnly = true;
		}

		/// <summary>
		/// Cancelling the binding manager's edit reverts the bound title and date, or drops a
		/// pending new row. Setting _isCancel keeps the next Undo from saving.
		/// </summary>
		private void CancelPendingEdits()
		{
			BindingManagerBase bm;
			bm = this.BindingContext[_dataView, string.Empty];
			bm.CancelCurrentEdit();
			_isCancel = true;
		}

		/// <summary>
		/// Validation runs only when the pane is editable; read-only state always passes. A valid
		/// edit is committed through the binding manager.
		/// </summary>
		private void EndPendingEdits(EditSequencerCancelEventArgs e)
		{
			e.Cancel = !ReadOnly && !IsValidated;
			if (!e.Cancel)
			{
				BindingManagerBase bm;
				bm = this.BindingContext[_dataView, string.Empty];
				bm.EndCurrentEdit();
			}
		}

		/// <summary>
		/// Marks the prompt handled when the title editor already shows an error, such as one set
		/// by Save or IsValidated.
		/// </summary>
		private void SaveFailed(EditSequencerPromptEventArgs e)
		{
			e.Handled = (this._errorProvider.GetError(this._descriptionUltraTextEditor).Length > 0);
		}

		/// <summary>
		/// Replaces the prompt text with the row error that Delete stored from a PortletsException.
		/// </summary>
		private void DeleteFailed(EditSequencerPromptEventArgs e)
		{
			DataRow row = CurrentDataRow;

			if (row != null && row.RowError.Length > 0)
			{
				e.Text = row.RowError;
				e.Handled = true;
			}
		}
		#endregion
		#region Child Control Delegates
		/// <summary>
		/// Any exception from an action cancels it, so the sequencer does not move on.
		/// </summary>
		private void _editSequencer_Perform(object sender,
			EditSequencerCancelEventArgs e)
		{
			try
			{
				switch (e.Action)
				{
					case EditSequencerAction.Add:
						Add();
						break;
					case EditSequencerAction.Edit:
						Edit();
						break;
					case EditSequencerAction.Delete:
						Delete(e);
						break;
					case EditSequencerAction.Save:
						Save(e);
						break;
					case EditSequencerAction.Undo:
						Undo(e);
						break;
					case EditSequencerAction.CancelPendingEdits:
						// Need to determine here if this is an edit and if the user has
						// actually made any changes.  If they have, then we should go to EditSequencerAction.EndPendingEdits
						bool makeChanges = false;
						// Content is not bound, so a plain cancel would drop HTML edits silently.
						// When editing and the content differs from the stored item, the cancel
						// becomes an end-pending-edits instead.
						if (_editSequencer.IsEdit && _currentFeedChannelItem != null && _currentFeedChannelItem.Content != _editableWebBrowser.InnerHtml)
						{
						    makeChanges = true;
						}

						if (makeChanges)
						{
						    this._editSequencer.IsDirty = true;
						    this._editSequencer.PerformEndPendingEdits();
						}
						else
						{
						    CancelPendingEdits();
						}

						break;
					case EditSequencerAction.EndPendingEdits:
						EndPendingEdits(e);
						break;
				}
			}
			catch (Exception)
			{
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Dirty state is cleared after Added, Saved and Undone; Edited and Deleted leave it alone.
		/// </summary>
		private void _editSequencer_Performed(object sender,
			EditSequencerEventArgs e)
		{
			switch (e.Action)
			{
				case EditSequencerAction.Added:
				case EditSequencerAction.Saved:
				case EditSequencerAction.Undone:
					EditSequencer.IsDirty = false;
					break;
			}
		}

		private void _editSequencer_Prompt(object sender,
			EditSequencerPromptEventArgs e)
		{
			switch (e.Reason)
			{
				case EditSequencerPromptReason.SaveFailed:
					SaveFailed(e);
					break;
				case EditSequencerPromptReason.DeleteFailed:
					DeleteFailed(e);
					break;
			}
		}

		/// <summary>
		/// Blocks leaving the current row while the unbound HTML has changes, marking the sequencer
		/// dirty.
		/// </summary>
		private void _titlesSelectionGridControl_CurrentChanging(object sender,
			System.ComponentModel.CancelEventArgs e)
		{
			// Solves issue where values of webbrowser are
			// changed and not checked for unsaved data
			if (IsDirtyAdditionalCheck())
			{
				_editSequencer.IsDirty = true;
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Each move to a new row reloads the unbound editors from the matching model item.
		/// </summary>
		private void _titlesSelectionGridControl_CurrentChanged(object sender,
			EventArgs e)
		{
			LoadCurrentFeedChannelItem();
		}

		/// <summary>
		/// Fires for any column in the copied table, including the guid and date stamps from
		/// AddCurrentFeedChannelItem. It counts only when the pane is editable and DataBind is not
		/// running.
		/// </summary>
		private void Title_ColumnChanged(object sender, DataColumnChangeEventArgs e)
		{
			if (!ReadOnly && !_loading)
			{
				// dont invoke IsDirtyChanged here also - otherwise dups found in bc
				this.EditSequencer.IsDirty = true;
			}
		}

		/// <summary>
		/// Any earlier title error is cleared when the editor validates.
		/// </summary>
		private void _titleUltraTextEditor_Validating(object sender,
			System.ComponentModel.CancelEventArgs e)
		{
			_errorProvider.SetError(this._descriptionUltraTextEditor, string.Empty);
		}

		/// <summary>
		/// Opens the hyperlink picker seeded with the current address. A result differing only in
		/// letter case, such as Page against PAGE, is ignored and not marked dirty.
		/// </summary>
		private void _urlButton_Click(object sender, EventArgs e)
		{
			using (SelectHyperlinkForm form = new SelectHyperlinkForm())
			{
				form.Text = PortletStrings.SelectAddressText;
				form.Hyperlink = _addressUltraTextEditor.Text;

				if (form.ShowDialog() == DialogResult.OK)
				{
					if (!_addressUltraTextEditor.Text.Equals(form.Hyperlink, StringComparison.OrdinalIgnoreCase))
					{
						_addressUltraTextEditor.Text = form.Hyperlink;
						_editSequencer.IsDirty = true;
						InvokeIsDirtyChanged();
					}
				}
			}
		}

		/// <summary>
		/// Same as the address picker, but for the enclosure address.
		/// </summary>
		private void _enclosureUrlButton_Click(object sender, EventArgs e)
		{
			using (SelectHyperlinkForm form = new SelectHyperlinkForm())
			{
				form.Text = PortletStrings.SelectAddressText;
				form.Hyperlink = _enclosureAddressUltraTextEditor.Text;

				if (form.ShowDialog() == DialogResult.OK)
				{
					if (!_enclosureAddressUltraTextEditor.Text.Equals(form.Hyperlink, StringComparison.OrdinalIgnoreCase))
					{
						_enclosureAddressUltraTextEditor.Text = form.Hyperlink;
						_editSequencer.IsDirty = true;
						InvokeIsDirtyChanged();
					}
				}
			}
		}
		#endregion

		#region Control Wireup Methods
		/// <summary>
		/// Preserve original accept button
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void _editableWebBrowser_Enter(object sender, EventArgs e)
		{
			// While the browser has focus the parent's accept button is detached, so pressing
			// Enter edits the content instead of clicking the form's default button.
			if (this.ParentForm != null)
			{
				_acceptButton = this.ParentForm.AcceptButton;
				this.ParentForm.AcceptButton = null;
			}
		}

		/// <summary>
		/// Restore original accept button
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void _editableWebBrowser_Leave(object sender, EventArgs e)
		{
			// Puts back the accept button saved on Enter.
			if (this.ParentForm != null)
			{
				this.ParentForm.AcceptButton = _acceptButton;
			}
		}

		/// <summary>
		/// Choosing a type marks the item dirty only in add or edit mode; the switch then shows the
		/// chosen type on the drop-down button.
		/// </summary>
		private void _ultraToolbarsManager_ToolClick(object sender, ToolClickEventArgs e)
		{
			if (this._editSequencer.IsNew || this._editSequencer.IsEdit)
			{
				_editSequencer.IsDirty = true;
				this.InvokeIsDirtyChanged();
			}

			switch (e.Tool.Key)
			{
				case "_enclosureButtonTool":
					this.LoadEnclosureType(FeedEnclosureType.Enclosure);
					break;
				case "_imageButtonTool":
					this.LoadEnclosureType(FeedEnclosureType.Image);
					break;
				case "_audioButtonTool":
					this.LoadEnclosureType(FeedEnclosureType.Audio);
					break;
				case "_videoButtonTool":
					this.LoadEnclosureType(FeedEnclosureType.Video);
					break;
			}
		}

		/// <summary>
		/// Compares the address against the loaded item's Url, or against empty in add mode, and
		/// marks dirty on a difference. The static Equals also handles a null Url.
		/// </summary>
		private void _addressUltraTextEditor_Validating(object sender,
			System.ComponentModel.CancelEventArgs e)
		{
			if (_editSequencer.IsNew || _editSequencer.IsEdit)
			{
				string oldValue = String.Empty;
				if (_currentFeedChannelItem != null)
				{
					oldValue = _currentFeedChannelItem.Url;
				}

				if (!Equals(oldValue, _addressUltraTextEditor.Text))
				{
					_editSequencer.IsDirty = true;
					InvokeIsDirtyChanged();
				}
			}
		}

		/// <summary>
		/// Same comparison for the HTML content, against the stored Content.
		/// </summary>
		private void _editableWebBrowser_Validating(object sender,
			System.ComponentModel.CancelEventArgs e)
		{
			if (_editSequencer.IsNew || _editSequencer.IsEdit)
			{
				string oldValue = "";
				if (_currentFeedChannelItem != null)
				{
					oldValue = _currentFeedChannelItem.Content;
				}

				if (!Equals(oldValue, _editableWebBrowser.InnerHtml))
				{
					_editSequencer.IsDirty = true;
					InvokeIsDirtyChanged();
				}
			}
		}

		/// <summary>
		/// Compares against the first enclosure's title, or against empty when there is no loaded
		/// item or no enclosure.
		/// </summary>
		private void _enclosureTitleUltraTextEditor_Validating(object sender,
			System.ComponentModel.CancelEventArgs e)
		{
			if (_editSequencer.IsNew || _editSequencer.IsEdit)
			{
				string oldValue = String.Empty;
				if (_currentFeedChannelItem != null && _currentFeedChannelItem.Enclosures.Count > 0)
				{
					oldValue = _currentFeedChannelItem.Enclosures[0].Title;
				}

				if (!Equals(oldValue, _enclosureTitleUltraTextEditor.Text))
				{
					_editSequencer.IsDirty = true;
					InvokeIsDirtyChanged();
				}
			}
		}

		/// <summary>
		/// Compares against the first enclosure's Url, using the same empty fallback.
		/// </summary>
		private void _enclosureAddressUltraTextEditor_Validating(object sender,
			System.ComponentModel.CancelEventArgs e)
		{
			if (_editSequencer.IsNew || _editSequencer.IsEdit)
			{
				string oldValue = String.Empty;
				if (_currentFeedChannelItem != null && _currentFeedChannelItem.Enclosures.Count > 0)
				{
					oldValue = _currentFeedChannelItem.Enclosures[0].Url;
				}

				if (!Equals(oldValue, _enclosureAddressUltraTextEditor.Text))
				{
					_editSequencer.IsDirty = true;
					InvokeIsDirtyChanged();
				}
			}
		}
		#endregion
		#region Auto-Generated Code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Disposes the designer container, which owns the error provider and toolbar manager.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Member Variables
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		[SuppressMessage("Microsoft.Performance", "CA1805:DoNotInitializeUnnecessarily", Justification = "Auto-generated by Visual Studio")]
		private EditableWebBrowser _editableWebBrowser = null;
		private CaptionHeaderLabel _headerLabel2;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor
			_descriptionUltraTextEditor;
		private CaptionLabel _label3;
		private CaptionLabel _label1;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor
			_addressUltraTextEditor;
		private CaptionHeaderLabel _headerLabel1;
		private CaptionLabel _label2;
		private CaptionLabel _label4;
		private CaptionLabel _label5;
		private CaptionHeaderLabel _headerLabel3;
		private Button _urlButton;
		private Button _enclosureUrlButton;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor
			_enclosureTitleUltraTextEditor;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor
			_enclosureAddressUltraTextEditor;
		private CaptionLabel _label7;
		private ErrorProvider _errorProvider;
		private DropDownCalendar _publicationDateDropDownCalendar;
		private Panel InternalFeedChannelItemSetupDetail_Fill_Panel;
		private UltraToolbarsDockArea
			_InternalFeedChannelItemSetupDetail_Toolbars_Dock_Area_Left;
		private UltraToolbarsManager _ultraToolbarsManager;
		private UltraToolbarsDockArea
			_InternalFeedChannelItemSetupDetail_Toolbars_Dock_Area_Right;
		private UltraToolbarsDockArea
			_InternalFeedChannelItemSetupDetail_Toolbars_Dock_Area_Top;
		private UltraToolbarsDockArea
			_InternalFeedChannelItemSetupDetail_Toolbars_Dock_Area_Bottom;
		private FilteredUltraDropDownButton _enclosureTypeUltraDropDownButton;
		private const int _titleColumnIndex = 0;
		/// <summary>
		/// These column names are shared by ItemTitles and the data bindings. Their order of title,
		/// date and guid matches the indexes used by the grid layout and CurrentDataRow[2].
		/// </summary>
		private const string _titleColumnName = "title";
		private const int _orignalPublicationDateIndex = 1;
		private const string _originalPublicationDateColumnName = "original_publication_date";
		private const int _guidColumnIndex = 2;
		/// <summary>
		/// Marker HTML used by Clear and by the add-mode check in IsDirtyAdditionalCheck.
		/// </summary>
		private const string WebBrowserNavigateEmptyHtml = "";
		private const string _guidColumnName = "guid";
		private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel;
		/// <summary>
		/// Parent form's accept button, held while the browser has focus.
		/// </summary>
		private IButtonControl _acceptButton;
		/// <summary>
		/// Item the editors were last loaded from or saved to; null in add mode or when no item
		/// matched.
		/// </summary>
		private FeedChannelItemModel _currentFeedChannelItem;
		/// <summary>
		/// Set by CancelPendingEdits and reset by Edit; Undo reads it.
		/// </summary>
		private bool _isCancel = false;
		
		#endregion
		/// <summary>
		/// Designer layout. The tool keys created here are the ones that PerformTranslation and
		/// _ultraToolbarsManager_ToolClick look up by string, so renaming a key here breaks those
		/// lookups.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool1 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("_enclosureTypePopupMenuTool");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool6 = new Infragistics.Win.UltraWinToolbars.ButtonTool("_enclosureButtonTool");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool7 = new Infragistics.Win.UltraWinToolbars.ButtonTool("_imageButtonTool");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool8 = new Infragistics.Win.UltraWinToolbars.ButtonTool("_audioButtonTool");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool9 = new Infragistics.Win.UltraWinToolbars.ButtonTool("_videoButtonTool");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool11 = new Infragistics.Win.UltraWinToolbars.ButtonTool("_enclosureButtonTool");
			Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool12 = new Infragistics.Win.UltraWinToolbars.ButtonTool("_audioButtonTool");
			Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool13 = new Infragistics.Win.UltraWinToolbars.ButtonTool("_videoButtonTool");
			Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool14 = new Infragistics.Win.UltraWinToolbars.ButtonTool("_imageButtonTool");
			Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
			this._headerLabel2 = new TelveTro.Common.Controls.CaptionHeaderLabel();
			this._descriptionUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this._label3 = new TelveTro.Common.Controls.CaptionLabel();
			this._label1 = new TelveTro.Common.Controls.CaptionLabel();
			this._addressUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this._headerLabel1 = new TelveTro.Common.Controls.CaptionHeaderLabel();
			this._label2 = new TelveTro.Common.Controls.CaptionLabel();
			this._label4 = new TelveTro.Common.Controls.CaptionLabel();
			this._label5 = new TelveTro.Common.Controls.CaptionLabel();
			this._headerLabel3 = new TelveTro.Common.Controls.CaptionHeaderLabel();
			this._urlButton = new System.Windows.Forms.Button();
			this._enclosureUrlButton = new System.Windows.Forms.Button();
			this._enclosureTitleUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this._enclosureAddressUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this._label7 = new TelveTro.Common.Controls.CaptionLabel();
			this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this._publicationDateDropDownCalendar = new TelveTro.Common.Controls.DropDownCalendar();
			this.InternalFeedChannelItemSetupDetail_Fill_Panel = new System.Windows.Forms.Panel();
			this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this._editableWebBrowser = new TelveTro.Common.Portlets.Presentation.EditableWebBrowser();
			this._enclosureTypeUltraDropDownButton = new TelveTro.Common.Controls.FilteredUltraDropDownButton();
			this._InternalFeedChannelItemSetupDetail_Toolbars_Dock_Area_Left = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
			this._ultraToolbarsManager = new Infragistics.Win.UltraWinToolbars.UltraToolbarsManager(this.components);
			this._InternalFeedChannelItemSetupDetail_Toolbars_Dock_Area_Right = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
			this._InternalFeedChannelItemSetupDetail_Toolbars_Dock_Area_Top = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
			this._InternalFeedChannelItemSetupDetail_Toolbars_Dock_Area_Bottom = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
			((System.ComponentModel.ISupportInitialize)(this._descriptionUltraTextEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._addressUltraTextEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._enclosureTitleUltraTextEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._enclosureAddressUltraTextEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._publicationDateDropDownCalendar)).BeginInit();
			this.InternalFeedChannelItemSetupDetail_Fill_Panel.SuspendLayout();
			this._tableLayoutPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._ultraToolbarsManager)).BeginInit();
			this.SuspendLayout();
			this._headerLabel2.AutoSize = true;
			this._tableLayoutPanel.SetColumnSpan(this._headerLabel2, 6);
			this._headerLabel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this._headerLabel2.Location = new System.Drawing.Point(3, 0);
			this._headerLabel2.Name = "headerLabel2";
			this._headerLabel2.Size = new System.Drawing.Size(538, 24);
			this._headerLabel2.TabIndex = 0;
			this._tableLayoutPanel.SetColumnSpan(this._descriptionUltraTextEditor, 3);
			this._descriptionUltraTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._descriptionUltraTextEditor.Location = new System.Drawing.Point(52, 27);
			this._descriptionUltraTextEditor.Name = "_descriptionUltraTextEditor";
			this._descriptionUltraTextEditor.ReadOnly = true;
			this._descriptionUltraTextEditor.Size = new System.Drawing.Size(476, 21);
			this._descriptionUltraTextEditor.TabIndex = 2;
			this._descriptionUltraTextEditor.Validating += new System.ComponentModel.CancelEventHandler(this._titleUltraTextEditor_Validating);
			this._label3.AutoSize = true;
			this._label3.Dock = System.Windows.Forms.DockStyle.Fill;
			this._label3.Location = new System.Drawing.Point(11, 24);
			this._label3.MinimumSize = new System.Drawing.Size(0, 23);
			this._label3.Name = "label3";
			this._label3.Size = new System.Drawing.Size(35, 27);
			this._label3.TabIndex = 1;
			this._label1.AutoSize = true;
			this._label1.Dock = System.Windows.Forms.DockStyle.Fill;
			this._label1.Location = new System.Drawing.Point(11, 51);
			this._label1.MinimumSize = new System.Drawing.Size(0, 23);
			this._label1.Name = "label1";
			this._label1.Size = new System.Drawing.Size(35, 30);
			this._label1.TabIndex = 3;
			this._addressUltraTextEditor.AcceptsReturn = true;
			this._tableLayoutPanel.SetColumnSpan(this._addressUltraTextEditor, 2);
			this._addressUltraTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._addressUltraTextEditor.Location = new System.Drawing.Point(52, 56);
			this._addressUltraTextEditor.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
			this._addressUltraTextEditor.Name = "_addressUltraTextEditor";
			this._addressUltraTextEditor.ReadOnly = true;
			this._addressUltraTextEditor.Size = new System.Drawing.Size(448, 21);
			this._addressUltraTextEditor.TabIndex = 4;
			this._addressUltraTextEditor.Validating += new System.ComponentModel.CancelEventHandler(this._addressUltraTextEditor_Validating);
			this._headerLabel1.AutoSize = true;
			this._tableLayoutPanel.SetColumnSpan(this._headerLabel1, 6);
			this._headerLabel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this._headerLabel1.Location = new System.Drawing.Point(3, 108);
			this._headerLabel1.Name = "headerLabel1";
			this._headerLabel1.Size = new System.Drawing.Size(538, 24);
			this._headerLabel1.TabIndex = 8;
			this._label2.AutoSize = true;
			this._label2.Dock = System.Windows.Forms.DockStyle.Fill;
			this._label2.Location = new System.Drawing.Point(11, 81);
			this._label2.MinimumSize = new System.Drawing.Size(0, 23);
			this._label2.Name = "label2";
			this._label2.Size = new System.Drawing.Size(35, 27);
			this._label2.TabIndex = 6;
			this._label4.AutoSize = true;
			this._label4.Dock = System.Windows.Forms.DockStyle.Fill;
			this._label4.Location = new System.Drawing.Point(11, 323);
			this._label4.Name = "label4";
			this._label4.Size = new System.Drawing.Size(35, 27);
			this._label4.TabIndex = 11;
			this._label5.AutoSize = true;
			this._label5.Dock = System.Windows.Forms.DockStyle.Fill;
			this._label5.Location = new System.Drawing.Point(11, 380);
			this._label5.Name = "label5";
			this._label5.Size = new System.Drawing.Size(35, 28);
			this._label5.TabIndex = 16;
			this._headerLabel3.AutoSize = true;
			this._tableLayoutPanel.SetColumnSpan(this._headerLabel3, 6);
			this._headerLabel3.Dock = System.Windows.Forms.DockStyle.Fill;
			this._headerLabel3.Location = new System.Drawing.Point(3, 299);
			this._headerLabel3.Name = "headerLabel3";
			this._headerLabel3.Size = new System.Drawing.Size(538, 24);
			this._headerLabel3.TabIndex = 10;
			this._urlButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._urlButton.Enabled = false;
			this._urlButton.Image = global::TelveTro.Common.Portlets.Properties.Resources.SearchWeb16x16;
			this._urlButton.ImageAlign = System.Drawing.ContentAlignment.BottomCenter;
			this._urlButton.Location = new System.Drawing.Point(503, 54);
			this._urlButton.Margin = new System.Windows.Forms.Padding(0, 3, 2, 3);
			this._urlButton.Name = "_urlButton";
			this._urlButton.Size = new System.Drawing.Size(26, 24);
			this._urlButton.TabIndex = 5;
			this._urlButton.UseVisualStyleBackColor = true;
			this._urlButton.Click += new System.EventHandler(this._urlButton_Click);
			this._enclosureUrlButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._enclosureUrlButton.Enabled = false;
			this._enclosureUrlButton.Image = global::TelveTro.Common.Portlets.Properties.Resources.SearchWeb16x16;
			this._enclosureUrlButton.ImageAlign = System.Drawing.ContentAlignment.BottomCenter;
			this._enclosureUrlButton.Location = new System.Drawing.Point(503, 353);
			this._enclosureUrlButton.Margin = new System.Windows.Forms.Padding(0, 3, 2, 3);
			this._enclosureUrlButton.Name = "_enclosureUrlButton";
			this._enclosureUrlButton.Size = new System.Drawing.Size(26, 24);
			this._enclosureUrlButton.TabIndex = 15;
			this._enclosureUrlButton.UseVisualStyleBackColor = true;
			this._enclosureUrlButton.Click += new System.EventHandler(this._enclosureUrlButton_Click);
			this._tableLayoutPanel.SetColumnSpan(this._enclosureTitleUltraTextEditor, 3);
			this._enclosureTitleUltraTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._enclosureTitleUltraTextEditor.Location = new System.Drawing.Point(52, 326);
			this._enclosureTitleUltraTextEditor.Name = "_enclosureTitleUltraTextEditor";
			this._enclosureTitleUltraTextEditor.ReadOnly = true;
			this._enclosureTitleUltraTextEditor.Size = new System.Drawing.Size(476, 21);
			this._enclosureTitleUltraTextEditor.TabIndex = 12;
			this._enclosureTitleUltraTextEditor.Validating += new System.ComponentModel.CancelEventHandler(this._enclosureTitleUltraTextEditor_Validating);
			this._tableLayoutPanel.SetColumnSpan(this._enclosureAddressUltraTextEditor, 2);
			this._enclosureAddressUltraTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._enclosureAddressUltraTextEditor.Location = new System.Drawing.Point(52, 355);
			this._enclosureAddressUltraTextEditor.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
			this._enclosureAddressUltraTextEditor.Name = "_enclosureAddressUltraTextEditor";
			this._enclosureAddressUltraTextEditor.ReadOnly = true;
			this._enclosureAddressUltraTextEditor.Size = new System.Drawing.Size(448, 21);
			this._enclosureAddressUltraTextEditor.TabIndex = 14;
			this._enclosureAddressUltraTextEditor.Validating += new System.ComponentModel.CancelEventHandler(this._enclosureAddressUltraTextEditor_Validating);
			this._label7.AutoSize = true;
			this._label7.Dock = System.Windows.Forms.DockStyle.Fill;
			this._label7.Location = new System.Drawing.Point(11, 350);
			this._label7.Name = "label7";
			this._label7.Size = new System.Drawing.Size(35, 30);
			this._label7.TabIndex = 13;
			this._errorProvider.ContainerControl = this;
			this._publicationDateDropDownCalendar.Dock = System.Windows.Forms.DockStyle.Fill;
			this._publicationDateDropDownCalendar.Location = new System.Drawing.Point(52, 84);
			this._publicationDateDropDownCalendar.Name = "_publicationDateDropDownCalendar";
			this._publicationDateDropDownCalendar.NonAutoSizeHeight = 21;
			this._publicationDateDropDownCalendar.ReadOnly = true;
			this._publicationDateDropDownCalendar.Size = new System.Drawing.Size(221, 21);
			this._publicationDateDropDownCalendar.TabIndex = 7;
			this._publicationDateDropDownCalendar.Value = new System.DateTime(2007, 9, 11, 0, 0, 0, 0);
			this.InternalFeedChannelItemSetupDetail_Fill_Panel.Controls.Add(this._tableLayoutPanel);
			this.InternalFeedChannelItemSetupDetail_Fill_Panel.Cursor = System.Windows.Forms.Cursors.Default;
			this.InternalFeedChannelItemSetupDetail_Fill_Panel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.InternalFeedChannelItemSetupDetail_Fill_Panel.Location = new System.Drawing.Point(0, 0);
			this.InternalFeedChannelItemSetupDetail_Fill_Panel.Name = "InternalFeedChannelItemSetupDetail_Fill_Panel";
			this.InternalFeedChannelItemSetupDetail_Fill_Panel.Size = new System.Drawing.Size(544, 416);
			this.InternalFeedChannelItemSetupDetail_Fill_Panel.TabIndex = 0;
			this._tableLayoutPanel.ColumnCount = 6;
			this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 13F));
			this._tableLayoutPanel.Controls.Add(this._headerLabel1, 0, 4);
			this._tableLayoutPanel.Controls.Add(this._editableWebBrowser, 0, 5);
			this._tableLayoutPanel.Controls.Add(this._headerLabel2, 0, 0);
			this._tableLayoutPanel.Controls.Add(this._enclosureTypeUltraDropDownButton, 2, 9);
			this._tableLayoutPanel.Controls.Add(this._label3, 1, 1);
			this._tableLayoutPanel.Controls.Add(this._label5, 1, 9);
			this._tableLayoutPanel.Controls.Add(this._enclosureUrlButton, 4, 8);
			this._tableLayoutPanel.Controls.Add(this._enclosureAddressUltraTextEditor, 2, 8);
			this._tableLayoutPanel.Controls.Add(this._descriptionUltraTextEditor, 2, 1);
			this._tableLayoutPanel.Controls.Add(this._label7, 1, 8);
			this._tableLayoutPanel.Controls.Add(this._label1, 1, 2);
			this._tableLayoutPanel.Controls.Add(this._addressUltraTextEditor, 2, 2);
			this._tableLayoutPanel.Controls.Add(this._enclosureTitleUltraTextEditor, 2, 7);
			this._tableLayoutPanel.Controls.Add(this._urlButton, 4, 2);
			this._tableLayoutPanel.Controls.Add(this._headerLabel3, 0, 6);
			this._tableLayoutPanel.Controls.Add(this._label4, 1, 7);
			this._tableLayoutPanel.Controls.Add(this._publicationDateDropDownCalendar, 2, 3);
			this._tableLayoutPanel.Controls.Add(this._label2, 1, 3);
			this._tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
			this._tableLayoutPanel.Name = "_tableLayoutPanel";
			this._tableLayoutPanel.RowCount = 11;
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this._tableLayoutPanel.Size = new System.Drawing.Size(544, 416);
			this._tableLayoutPanel.TabIndex = 19;
			this._editableWebBrowser.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._tableLayoutPanel.SetColumnSpan(this._editableWebBrowser, 5);
			this._editableWebBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
			this._editableWebBrowser.Enabled = false;
			this._editableWebBrowser.Location = new System.Drawing.Point(3, 135);
			this._editableWebBrowser.Name = "_editableWebBrowser";
			this._editableWebBrowser.Size = new System.Drawing.Size(525, 161);
			this._editableWebBrowser.TabIndex = 9;
			this._editableWebBrowser.Enter += new System.EventHandler(this._editableWebBrowser_Enter);
			this._editableWebBrowser.Leave += new System.EventHandler(this._editableWebBrowser_Leave);
			this._editableWebBrowser.Validating += new System.ComponentModel.CancelEventHandler(this._editableWebBrowser_Validating);
			appearance7.Image = global::TelveTro.Common.Portlets.Properties.Resources.FeedEnclosure16x16;
			appearance7.TextHAlignAsString = "Left";
			this._enclosureTypeUltraDropDownButton.Appearance = appearance7;
			this._enclosureTypeUltraDropDownButton.AutoSize = true;
			this._enclosureTypeUltraDropDownButton.Dock = System.Windows.Forms.DockStyle.Fill;
			this._enclosureTypeUltraDropDownButton.Enabled = false;
			this._enclosureTypeUltraDropDownButton.Location = new System.Drawing.Point(52, 383);
			this._enclosureTypeUltraDropDownButton.Name = "_enclosureTypeUltraDropDownButton";
			this._enclosureTypeUltraDropDownButton.ShowFocusRect = false;
			this._enclosureTypeUltraDropDownButton.Size = new System.Drawing.Size(221, 22);
			this._enclosureTypeUltraDropDownButton.TabIndex = 18;
			this._InternalFeedChannelItemSetupDetail_Toolbars_Dock_Area_Left.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this._InternalFeedChannelItemSetupDetail_Toolbars_Dock_Area_Left.BackColor = System.Drawing.SystemColors.Control;
			this._InternalFeedChannelItemSetupDetail_Toolbars_Dock_Area_Left.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Left;
			this._InternalFeedChannelItemSetupDetail_Toolbars_Dock_Area_Left.ForeColor = System.Drawing.SystemColors.ControlText;
			this._InternalFeedChannelItemSetupDetail_Toolbars_Dock_Area_Left.Location = new System.Drawing.Point(0, 0);
			this._InternalFeedChannelItemSetupDetail_Toolbars_Dock_Area_Left.Name = "_InternalFeedChannelItemSetupDetail_Toolbars_Dock_Area_Left";
			this._InternalFeedChannelItemSetupDetail_Toolbars_Dock_Area_Left.Size = new System.Drawing.Size(0, 416);
			this._InternalFeedChannelItemSetupDetail_Toolbars_Dock_Area_Left.ToolbarsManager = this._ultraToolbarsManager;
			this._ultraToolbarsManager.DesignerFlags = 1;
			this._ultraToolbarsManager.DockWithinContainer = this;
			this._ultraToolbarsManager.ShowFullMenusDelay = 500;
			popupMenuTool1.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool6,
            buttonTool7,
            buttonTool8,
            buttonTool9});
			appearance8.Image = global::TelveTro.Common.Portlets.Properties.Resources.FeedEnclosure16x16;
			buttonTool11.SharedPropsInternal.AppearancesSmall.Appearance = appearance8;
			appearance9.Image = global::TelveTro.Common.Portlets.Properties.Resources.FeedEnclosureAudio16x16;
			buttonTool12.SharedPropsInternal.AppearancesSmall.Appearance = appearance9;
			appearance10.Image = global::TelveTro.Common.Portlets.Properties.Resources.FeedEnclosureVideo16x16;
			buttonTool13.SharedPropsInternal.AppearancesSmall.Appearance = appearance10;
			appearance11.Image = global::TelveTro.Common.Portlets.Properties.Resources.FeedEnclosurePicture16x16;
			buttonTool14.SharedPropsInternal.AppearancesSmall.Appearance = appearance11;
			this._ultraToolbarsManager.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            popupMenuTool1,
            buttonTool11,
            buttonTool12,
            buttonTool13,
            buttonTool14});
			this._ultraToolbarsManager.ToolClick += new Infragistics.Win.UltraWinToolbars.ToolClickEventHandler(this._ultraToolbarsManager_ToolClick);
			this._InternalFeedChannelItemSetupDetail_Toolbars_Dock_Area_Right.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this._InternalFeedChannelItemSetupDetail_Toolbars_Dock_Area_Right.BackColor = System.Drawing.SystemColors.Control;
			this._InternalFeedChannelItemSetupDetail_Toolbars_Dock_Area_Right.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Right;
			this._InternalFeedChannelItemSetupDetail_Toolbars_Dock_Area_Right.ForeColor = System.Drawing.SystemColors.ControlText;
			this._InternalFeedChannelItemSetupDetail_Toolbars_Dock_Area_Right.Location = new System.Drawing.Point(544, 0);
			this._InternalFeedChannelItemSetupDetail_Toolbars_Dock_Area_Right.Name = "_InternalFeedChannelItemSetupDetail_Toolbars_Dock_Area_Right";
			this._InternalFeedChannelItemSetupDetail_Toolbars_Dock_Area_Right.Size = new System.Drawing.Size(0, 416);
			this._InternalFeedChannelItemSetupDetail_Toolbars_Dock_Area_Right.ToolbarsManager = this._ultraToolbarsManager;
			this._InternalFeedChannelItemSetupDetail_Toolbars_Dock_Area_Top.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this._InternalFeedChannelItemSetupDetail_Toolbars_Dock_Area_Top.BackColor = System.Drawing.SystemColors.Control;
			this._InternalFeedChannelItemSetupDetail_Toolbars_Dock_Area_Top.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Top;
			this._InternalFeedChannelItemSetupDetail_Toolbars_Dock_Area_Top.ForeColor = System.Drawing.SystemColors.ControlText;
			this._InternalFeedChannelItemSetupDetail_Toolbars_Dock_Area_Top.Location = new System.Drawing.Point(0, 0);
			this._InternalFeedChannelItemSetupDetail_Toolbars_Dock_Area_Top.Name = "_InternalFeedChannelItemSetupDetail_Toolbars_Dock_Area_Top";
			this._InternalFeedChannelItemSetupDetail_Toolbars_Dock_Area_Top.Size = new System.Drawing.Size(544, 0);
			this._InternalFeedChannelItemSetupDetail_Toolbars_Dock_Area_Top.ToolbarsManager = this._ultraToolbarsManager;
			this._InternalFeedChannelItemSetupDetail_Toolbars_Dock_Area_Bottom.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this._InternalFeedChannelItemSetupDetail_Toolbars_Dock_Area_Bottom.BackColor = System.Drawing.SystemColors.Control;
			this._InternalFeedChannelItemSetupDetail_Toolbars_Dock_Area_Bottom.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Bottom;
			this._InternalFeedChannelItemSetupDetail_Toolbars_Dock_Area_Bottom.ForeColor = System.Drawing.SystemColors.ControlText;
			this._InternalFeedChannelItemSetupDetail_Toolbars_Dock_Area_Bottom.Location = new System.Drawing.Point(0, 416);
			this._InternalFeedChannelItemSetupDetail_Toolbars_Dock_Area_Bottom.Name = "_InternalFeedChannelItemSetupDetail_Toolbars_Dock_Area_Bottom";
			this._InternalFeedChannelItemSetupDetail_Toolbars_Dock_Area_Bottom.Size = new System.Drawing.Size(544, 0);
			this._InternalFeedChannelItemSetupDetail_Toolbars_Dock_Area_Bottom.ToolbarsManager = this._ultraToolbarsManager;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoScroll = true;
			this.AutoScrollMinSize = new System.Drawing.Size(400, 416);
			this.Controls.Add(this.InternalFeedChannelItemSetupDetail_Fill_Panel);
			this.Controls.Add(this._InternalFeedChannelItemSetupDetail_Toolbars_Dock_Area_Left);
			this.Controls.Add(this._InternalFeedChannelItemSetupDetail_Toolbars_Dock_Area_Right);
			this.Controls.Add(this._InternalFeedChannelItemSetupDetail_Toolbars_Dock_Area_Bottom);
			this.Controls.Add(this._InternalFeedChannelItemSetupDetail_Toolbars_Dock_Area_Top);
			this.Name = "InternalFeedChannelItemSetupDetail";
			this.Size = new System.Drawing.Size(544, 416);
			((System.ComponentModel.ISupportInitialize)(this._descriptionUltraTextEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._addressUltraTextEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._enclosureTitleUltraTextEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._enclosureAddressUltraTextEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._publicationDateDropDownCalendar)).EndInit();
			this.InternalFeedChannelItemSetupDetail_Fill_Panel.ResumeLayout(false);
			this._tableLayoutPanel.ResumeLayout(false);
			this._tableLayoutPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._ultraToolbarsManager)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
