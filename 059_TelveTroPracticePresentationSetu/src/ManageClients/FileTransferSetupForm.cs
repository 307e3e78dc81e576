/*
 * Composes a portal file transfer, either sending attached files or requesting files, and also
 * shows a stored transfer read-only. OnLoad copies the caller's DataSource into the fields, and
 * files reach the grid-bound list through the file dialog or drag and drop. Send validates the
 * fields, makes sure the recipient has a usable portal user (offering to create one), then starts
 * the asynchronous send and locks the form. Status events are marshalled to the UI thread; a
 * successful send starts an event download, and that download's final result closes the dialog.
 * The static Show loads one stored transfer, filtered by the viewer's privileges, and opens it
 * read-only.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Images;
using TelveTro.Practice.Integration.Portal;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Setup.ManageClients
{
  /// <summary>
  /// One instance handles one transfer. It closes with OK after the follow-up event download
  /// reports a result, or with Cancel from the status strip's cancel button.
  /// </summary>
  public class FileTransferSetupForm : JalsaLiaForm
  {
    /// <summary>
    /// Attached files shown in the grid. It is bound in OnLoad, seeded from DataSource for send
    /// transfers, grown by AttachFiles and emptied by the remove-all menu item. SendAsync turns
    /// each entry into an upload tuple.
    /// </summary>
    [NotNull]
    private readonly BindingList<FileModel>     _fileModelList = new BindingList<FileModel>();

    /// <summary>
    /// Performs the send or the file request. Its status events go to FileTransferStatusChanged,
    /// and it gets the form as its UI thread.
    /// </summary>
    [NotNull]
    private readonly FileTransferPortalOperation _fileTransferPortalOperation;

    /// <summary>
    /// Started only after a successful send. Its completion, success or failure, closes the form.
    /// </summary>
    [NotNull]
    private readonly EventDownloadPortalOperation _eventDownloader;

    [NotNull]
    private readonly IDataService _dataService;

    /// <summary>
    /// To-contact key recorded on Enter. _toContactSearchBox_Validating uses it to skip
    /// auto-filling the of-contact when the user leaves the same contact in place.
    /// </summary>
    private int? _previousToContactKey;

    private System.ComponentModel.IContainer components;
    private Infragistics.Win.UltraWinDock.UltraDockManager _dockManager;
    private Infragistics.Win.UltraWinDock.UnpinnedTabArea _FileTransferSetupForm2UnpinnedTabAreaLeft;
    private Infragistics.Win.UltraWinDock.UnpinnedTabArea _FileTransferSetupForm2UnpinnedTabAreaRight;
    private Infragistics.Win.UltraWinDock.UnpinnedTabArea _FileTransferSetupForm2UnpinnedTabAreaTop;
    private Infragistics.Win.UltraWinDock.UnpinnedTabArea _FileTransferSetupForm2UnpinnedTabAreaBottom;
    private Infragistics.Win.UltraWinDock.AutoHideControl _FileTransferSetupForm2AutoHideControl;
    private System.Windows.Forms.Panel _filesPanel;
    private Infragistics.Win.UltraWinDock.WindowDockingArea windowDockingArea1;
    private Infragistics.Win.UltraWinDock.DockableWindow dockableWindow1;
    private TelveTro.Practice.Controls.Grid.ContactSearchTextBox _toContactSearchBox;
    private TelveTro.Practice.Controls.Grid.AssociationSearchTextBox _ofContactSearchBox;
    private TelveTro.Practice.Controls.Grid.StaffSearchTextBox _fromStaffSearchBox;
    private Infragistics.Win.UltraWinEditors.UltraTextEditor _subjectTextBox;
    private TelveTro.Common.Controls.CaptionLabel _subjectLabel;
    private TelveTro.Common.Controls.CaptionLabel _ofLabel;
    private Infragistics.Win.UltraWinEditors.UltraTextEditor _bodyTextBox;
    private TelveTro.Common.Controls.CaptionLabel _toLabel;
    private TelveTro.Common.Controls.CaptionLabel _fromStaffLabel;
    private System.Windows.Forms.Button _sendButton;
    private System.Windows.Forms.Panel _composePanel;
    private System.Windows.Forms.Button _addFilesButton;
    private System.Windows.Forms.BindingSource fileModelBindingSource;
    private Infragistics.Win.UltraWinGrid.UltraGrid _fileGrid;
    private System.Windows.Forms.StatusStrip _statusStrip;
    private System.Windows.Forms.ToolStripStatusLabel _statusStripLabel;
    private System.Windows.Forms.ToolStripProgressBar _statusProgressBar;
    private System.Windows.Forms.ToolStripDropDownButton _statusStripCancelButton;
    private System.Windows.Forms.ContextMenuStrip _fileGridContextMenu;
    private System.Windows.Forms.ToolStripMenuItem _fileGridContextMenu_RemoveFileMenuItem;
    private System.Windows.Forms.ToolStripMenuItem _fileGridContextMenu_RemoveAllFilesMenuItem;
    private System.Windows.Forms.ErrorProvider _errorProvider;
    private System.Windows.Forms.ComboBox _secureMessageDeliveryComboBox;
    private System.Windows.Forms.TableLayoutPanel _tableLayoutPanelFileTransferSetup;

    /// <summary>
    /// Both operations are created and wired before InitializeComponent. Their events only arrive
    /// after a send, and a send needs the controls. Every subscription made here is removed in
    /// Dispose.
    /// </summary>
    public FileTransferSetupForm()
    {
      this._dataService = ServiceManager.CurrentDataService;
      this._fileTransferPortalOperation = new FileTransferPortalOperation { DataService = this._dataService, UserInterfaceThread = this };
      this._fileTransferPortalOperation.StatusChanged += this.FileTransferStatusChanged;
      this._eventDownloader = new EventDownloadPortalOperation() { DataService = this._dataService };
      this._eventDownloader.StatusChanged += this.EventDownloaderStatusChanged;
      this.InitializeComponent();
      this._fileGrid.ApplyReadOnlyEffect();
      this._fileGrid.ApplySingleRowSelectEffect();
      this._fileGrid.ApplySelectRowOnMouseDownEffect();
      // Set after the read-only effect so updates stay allowed. Without it the SignatureRequired
      // cell, the one column _fileGrid_InitializeLayout makes editable, could not be toggled.
      this._fileGrid.DisplayLayout.Override.AllowUpdate = DefaultableBoolean.True;
      this._fileGrid.DrawFilter = new NoFocusRect();
      GlossaryTerms.Instance.GlossaryTermsChanged += this.Instance_GlossaryTermsChanged;
    }

    /// <summary>
    /// May be raised off the UI thread; Invoke re-enters this method synchronously on the form's
    /// thread. A null Success means progress: the label shows the message and the bar takes the
    /// percentage when one is given. True resets the strip and starts the event download. False
    /// shows the error, hides the strip and unlocks the form.
    /// </summary>
    private void FileTransferStatusChanged(object sender, PortalOperationStatusChangedEventArgs e)
    {
      if (this.InvokeRequired)
      {
        this.Invoke(new Action<object, PortalOperationStatusChangedEventArgs>(this.FileTransferStatusChanged), sender, e);
        return;
      }

      if (e.Success != null)
      {
        if (e.Success.Value)
        {
          _statusProgressBar.Value = 0;
          _statusStripLabel.Text   = string.Empty;

          // The form stays read-only here. EventDownloaderStatusChanged closes it when the
          // download reports its result.
          _eventDownloader.DownloadEventsAsync();
        }
        else
        {
          MessageBox.Show(this, StringFormatter.Format(Strings.FileTransferSetupForm_CouldNotSendFileMessage, Environment.NewLine, e.Message), BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Error);
          _statusProgressBar.Value = 0;
          _statusStripLabel.Text   = string.Empty;
          _statusStrip.Visible     = false;
          // Unlocking lets the user correct the fields and press Send again; _sendButton_Click
          // locks the form again.
          ReadOnly                 = false;
        }
      }
      else
      {
        _statusStripLabel.Text = e.Message;

        if (e.PercentComplete != null)
        {
          _statusProgressBar.Value = e.PercentComplete.Value;
        }
      }
    }

    /// <summary>
    /// Runs on the UI thread by the same Invoke pattern. Any final result closes the dialog with OK
    /// because the files were already sent; a failure only adds a warning that local transfer
    /// information may be out of date. Progress messages are wrapped in the "sent" caption.
    /// </summary>
    private void EventDownloaderStatusChanged(object sender, PortalOperationStatusChangedEventArgs e)
    {
      if (this.InvokeRequired)
      {
        this.Invoke(new Action<object, PortalOperationStatusChangedEventArgs>(this.EventDownloaderStatusChanged), sender, e);
        return;
      }
      if (e.Success != null)
      {
        if (!e.Success.Value)
        {
          MessageBox.Show(this, StringFormatter.Format(Strings.FileTransferSetupForm_FileTransferInfoNotRetrievedFromServerOutOfDateMessage, BrandManager.GetProductName(Formatter.CurrentUICulture)) + Environment.NewLine + e.Message, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        // OK is returned even after a failed download, since the transfer itself already
        // succeeded.
        this.DialogResult = DialogResult.OK;
        this.Close();
      }
      else
      {
        _statusStripLabel.Text = StringFormatter.Format(Strings.FileTransferSetupForm_FileTransferSent, e.Message);

        if (e.PercentComplete != null)
        {
          _statusProgressBar.Value = e.PercentComplete.Value;
        }
      }
    }

    /// <summary>
    /// The grid is bound before the DataSource check, so it is bound even when no DataSource was
    /// given. The status strip is hidden outside the designer until SendAsync shows it. Without a
    /// DataSource the method returns early: the search boxes get no privilege filters and the title
    /// is not set.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      _fileGrid.DataSource = _fileModelList;
      
      if (!DesignMode)
      {
        _statusStrip.Visible = false;
      }

      if (DataSource == null)
      {
        return;
      }

      // Limits the staff and contact pickers by the send privileges. The staff box uses a
      // privilege for sending on behalf of others; the two contact boxes take the same
      // three-privilege tuple.
      this._fromStaffSearchBox.FilterByOtherOfficeSecurityPrivilege = Privileges.CSP_Data_FileTrans_Send_PracticeCS_ForOthers_MOSO;
      this._fromStaffSearchBox.UseDescriptionForDisplayMember = false;
      this._ofContactSearchBox.UseDescriptionForDisplayMember = true;
      this._ofContactSearchBox.FilterByContactNoOfficePrivileges =
        Tuple.Create(Privileges.CSP_Data_FileTrans_Send_NetFirmCS_MOSS, Privileges.CSP_Data_FileTrans_Send_NetFirmCS_MOSO, Privileges.CSP_Data_FileTrans_Send_NetFirmCS_NoOffice);
      this._toContactSearchBox.FilterByContactNoOfficePrivileges =
        Tuple.Create(Privileges.CSP_Data_FileTrans_Send_NetFirmCS_MOSS, Privileges.CSP_Data_FileTrans_Send_NetFirmCS_MOSO, Privileges.CSP_Data_FileTrans_Send_NetFirmCS_NoOffice);

      this._fromStaffSearchBox.Appearance.Image = ContactTypeImage.GetContactTypeImage(ContactType.Staff);
      this._fromStaffSearchBox.UseDescriptionForDisplayMember = true;
      
      this._subjectTextBox.Text              = DataSource.Subject;
      this._bodyTextBox.Text                 = DataSource.Body;

      this._fromStaffSearchBox.Key     = DataSource.StaffKey;
      this._toContactSearchBox.Key     = DataSource.ContactKey;
      this._ofContactSearchBox.Key     = DataSource.OfContactKey;

      this._sendButton.Image         = Loader.LoadImage("Mail", ResourceLoader.ImageTypes.ImageList);
      this._sendButton.TextAlign     = ContentAlignment.BottomCenter;
      this._sendButton.TextImageRelation = TextImageRelation.ImageAboveText;

      // Index 0 is the first item PerformTranslation loads, the secure-delivery option. SendAsync
      // sends SelectedIndex == 1 as its message-body flag.
      this._secureMessageDeliveryComboBox.SelectedIndex = 0;

      // For a send, stored files come from DataSource.Files, and a null list counts as empty.
      // Item1 is the name or path, Item2 the size in bytes and Item3 the signature flag. A file
      // request has no files, so the whole files docking area is hidden.
      if (DataSource.FileTransferType == FileTransferType.Send)
      {
        var files = DataSource.Files ?? Enumerable.Empty<Tuple<string, int, bool>>();
        foreach (var file in files)
        {
          this._fileModelList.Add(new FileModel(file.Item1, file.Item2) { SignatureRequired = file.Item3 });
        }
      }
      else
      {
        this.windowDockingArea1.Visible = false;
      }

      UpdateTitle();
    }

    /// <summary>
    /// Multiple selection is allowed. Cancelling the dialog adds nothing.
    /// </summary>
    private void _addFilesButton_Click(object sender, EventArgs e)
    {
      using (var fileDialog = new OpenFileDialog
      {
        Multiselect = true
      })
      {
        if (DialogResult.OK == fileDialog.ShowDialog(this))
        {
          AttachFiles(fileDialog.FileNames);
        }
      }
    }

    /// <summary>
    /// Folders are skipped silently, and each file's size is read from disk. Names are compared
    /// after ASCII encoding and case-insensitively. For example, "Résumé.pdf" becomes "R_sum_.pdf",
    /// so a later "RÉSUMÉ.PDF" is rejected. The list grows inside the loop, so duplicates within
    /// one batch are caught too. One warning is shown per batch, however many files were rejected.
    /// </summary>
    private void AttachFiles([NotNull] IEnumerable<string> fileNameAndPath)
    {
      bool duplicateFilesFound = false;

      foreach (var fileName in fileNameAndPath)
      {
        if (Directory.Exists(fileName))
        {
          continue;
        }

        var modelToAdd = new FileModel(fileName, new FileInfo(fileName).Length);

        // Prevent duplicate entries with the same file name.
        bool thereAlreadyIsAFileWithTheSameName = this._fileModelList.Any(existing =>
          string.Equals(existing.FileNameAsciiEncoded, modelToAdd.FileNameAsciiEncoded, StringComparison.OrdinalIgnoreCase));

        if (!thereAlreadyIsAFileWithTheSameName)
        {
          this._fileModelList.Add(modelToAdd);
        }
        else
        {
          duplicateFilesFound = true;
        }
      }
      if (duplicateFilesFound)
      {
        MessageBox.Show(this, Strings.FileTransferSetupForm_CouldNotAddSomeFilesWithDuplicateNames, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Warning);
      }
    }

    /// <summary>
    /// Wired to the form, the files panel and the grid, so a drop on any of them attaches files.
    /// </summary>
    private void DragDropHandler(object sender, DragEventArgs e)
    {
      AttachFiles(GetDroppedFileNames(e));
    }

    /// <summary>
    /// Copy is offered only when the data carries a file drop with at least one name. Otherwise
    /// None is set and the drop is refused.
    /// </summary>
    private void DragEnterHandler(object sender, DragEventArgs e)
    {
      e.Effect = GetDroppedFileNames(e).Any() ? DragDropEffects.Copy : DragDropEffects.None;
    }

    /// <summary>
    /// Escape cancels the drag; any other state keeps it going.
    /// </summary>
    private void QueryContinueDragHandler(object sender, QueryContinueDragEventArgs e)
    {
      e.Action = e.EscapePressed ? DragAction.Cancel : DragAction.Continue;
    }

    /// <summary>
    /// Returns an empty sequence rather than null when the file-drop format is missing or the data
    /// is not a string array. The names may include folders, which AttachFiles skips.
    /// </summary>
    [NotNull]
    private static IEnumerable<string> GetDroppedFileNames([NotNull] DragEventArgs e)
    {
      var formats = e.Data.GetFormats();

      if (formats == null || !formats.Contains(DataFormats.FileDrop))
      {
        return Enumerable.Empty<string>();
      }

      var files = e.Data.GetData(DataFormats.FileDrop) as string[];
      return files ?? Enumerable.Empty<string>();
    }

    /// <summary>
    /// The setter locks or unlocks the editors, pickers, buttons, files panel and delivery combo
    /// together. The getter reports true when either the compose panel or the files panel is
    /// disabled. _sendButton_Click sets it true, a failed send sets it false, and Show opens stored
    /// transfers with it true.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool ReadOnly
    {
      get
      {
        return !(this._composePanel.Enabled && this._filesPanel.Enabled);
      }
      set
      {
        this._filesPanel.Enabled = !value;
        this._subjectTextBox.ReadOnly = value;
        this._bodyTextBox.ReadOnly = value;
        this._fromStaffSearchBox.ReadOnly = value;
        this._toContactSearchBox.ReadOnly = value;
        this._ofContactSearchBox.ReadOnly = value;
        this._addFilesButton.Enabled  = !value;
        this._filesPanel.Enabled      = !value;
        this._sendButton.Enabled      = !value;
        this._secureMessageDeliveryComboBox.Enabled = !value;
      }
    }

    /// <summary>
    /// Must be set before the form loads. Null leaves the fields empty and the title unchanged.
    /// </summary>
    [CanBeNull]
    public FileTransferSetupFormData DataSource { get; set; }

    /// <summary>
    /// Hides the band header and the cell borders. Every column is then disabled except
    /// SignatureRequired, which enters edit mode on click. The file-name column is auto-sized to
    /// the visible rows before AutoFitStyle stretches all columns to the grid width.
    /// </summary>
    private void _fileGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
    {
      UltraGridBand band = e.Layout.Bands[0];

      band.Header.Caption = string.Empty;
      band.HeaderVisible = false;
      

      band.Override.BorderStyleCell = UIElementBorderStyle.None;

      foreach (UltraGridColumn column in band.Columns)
      {
        column.CellActivation = Activation.Disabled;
        if (column.Key == "SignatureRequired")
        {
          column.CellActivation = Activation.AllowEdit;
          column.CellClickAction = CellClickAction.Edit;
          column.CellMultiLine = DefaultableBoolean.True;
        }
      }

      e.Layout.Bands[0].Columns["FileNameAsciiEncoded"].PerformAutoResize(PerformAutoSizeType.VisibleRows, true);
      e.Layout.AutoFitStyle = AutoFitStyle.ResizeAllColumns;
    }

    /// <summary>
    /// The order matters. ValidateFields sets an error text per field, and any non-empty error
    /// stops here. PrepareContactPortal returns null when the recipient is ready, an empty string
    /// for a silent stop, and other text to show in an error box. Only after all this is the send
    /// started and the form locked.
    /// </summary>
    private void _sendButton_Click(object sender, EventArgs e)
    {
      ValidateFields();

      if (!string.IsNullOrEmpty(this._errorProvider.GetError(this._fromStaffSearchBox)) ||
        !string.IsNullOrEmpty(this._errorProvider.GetError(this._toContactSearchBox)) ||
        !string.IsNullOrEmpty(this._errorProvider.GetError(this._subjectTextBox)))
      {
        return;
      }

      string error = PrepareContactPortal();
      if (error != null)
      {
        if (error.Length > 0)
        {
          MessageBox.Show(this, StringFormatter.Format(Strings.FileTransferSetupForm_CouldNotSendFileTransfer, error), BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        return;
      }

      SendAsync();
      // Locks the form while the operation runs; FileTransferStatusChanged unlocks it only on
      // failure.
      ReadOnly = true;
    }

    /// <summary>
    /// Reloads the contact card on each pass. An existing portal user with no end date, and an
    /// expiration that is null or not yet past, is accepted at once. Otherwise the user must hold
    /// the edit role on the contact and is prompted to create a portal user, given the current end
    /// and expiration dates. A returned key is saved on the contact. With no key, the loop repeats
    /// only while the prompt asks for a retry.
    /// </summary>
    private string PrepareContactPortal()
    {
      int? contactKey = this._toContactSearchBox.Key as int?;
      if (contactKey == null)
      {
        return StringFormatter.Format(Strings.FileTransferSetupForm_ContactMustSpecified, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Ordinary).Singular);
      }

      ContactCardViewModel contactCard;
      CreatePortalResult result;
      do
      {
        contactCard = PortalMenuPresenter.GetContactCardViewModel(this._dataService, contactKey.Value);
        if (contactCard == null)
        {
          return StringFormatter.Format(Strings.FileTransferSetupForm_ContactNoLongerExists, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Ordinary).Singular);
        }

        int? portalUserId = contactCard.PortalUserKey;

        DataRow portalUser = null;
        if (portalUserId.HasValue)
        {
          portalUser = this._dataService.QueryRow(Entities.PortalUser
            .Restrict(Fields.PortalUserKey == portalUserId.Value)
            .DropAllBut(Fields.EndDate, Fields.ExpirationDate));
          if (portalUser != null && portalUser.IsNull(PortalUserEntity.EndDate))
          {
            var expirationDate = portalUser.Field<DateTime?>(PortalUserEntity.ExpirationDate);
            // The comparison is >=, so an expiration equal to the current time still counts as
            // valid. An expiration of yesterday falls through to the prompt.
            if (expirationDate == null || expirationDate.Value >= DateTime.Now)
            {
              return null;
            }
          }
        }

        if (!ContactMultipleSelectionScreen.HasEditRole(this._dataService, contactCard.ContactRow))
        {
          return StringFormatter.Format(Strings.FileTransferSetupForm_ContactDoesNotHaveSufficientPrivileges, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Ordinary).Singular);
        }

        result = PortalMenuPresenter.PromptForCreate(
          FindForm(),
          this._dataService,
          CreatePortalSource.AutoSaveFileTransfer,
          contactCard,
          portalUser == null ? (DateTime?)null : portalUser.Field<DateTime?>(PortalUserEntity.EndDate),
          portalUser == null ? (DateTime?)null : portalUser.Field<DateTime?>(PortalUserEntity.ExpirationDate));

        if (result.PortalUserKey != null)
        {
          portalUserId = result.PortalUserKey;

          contactCard.ContactRow.SetField("portal_user_KEY", portalUserId.Value);

          // Merging the contact's table into an empty contact dataset gives Update a dataset that
          // holds only the contact rows.
          DataSet contactDataSet = ContactEntity.Instance.GetEmpty();
          contactDataSet.Merge(contactCard.ContactRow.Table);

          DataSet updateAcknowledgement = this._dataService.Update(contactDataSet);

          if (updateAcknowledgement.HasErrors)
          {
            return StringFormatter.Format(Strings.FileTransferSetupForm_CouldNotUpdateContactInfo, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Ordinary).Singular);
          }

          return null;
        }
      } while (result.Retry);

      // The empty string tells _sendButton_Click to stop without a message. This is reached when
      // the prompt gives neither a key nor a retry.
      return string.Empty;
    }

    /// <summary>
    /// Shows the status strip first, then re-reads the keys as nullable ints. A send uploads each
    /// file as a tuple of a Uri built from its path, its ASCII-encoded name and its signature flag.
    /// A request passes no files. Both calls take SelectedIndex == 1 as the body-in-email flag.
    /// </summary>
    private void SendAsync()
    {
      this._statusStrip.Visible = true;

      int? from = this._fromStaffSearchBox.Key as int?;
      int? to = this._toContactSearchBox.Key as int?;

      if (from == null || to == null)
      {
        return;
      }

      var ofContactKey = (this._ofContactSearchBox.Key as int?);
      if (DataSource.FileTransferType == FileTransferType.Send)
      {
        this._fileTransferPortalOperation.SendFilesAsync(
          from.Value,
          to.Value,
          ofContactKey,
          this._subjectTextBox.Text,
          this._bodyTextBox.Text,
          this._secureMessageDeliveryComboBox.SelectedIndex == 1,
          this._fileModelList.Select(file => Tuple.Create(new Uri(file.Path), file.FileNameAsciiEncoded, file.SignatureRequired)));
      }
      else
      {
        this._fileTransferPortalOperation.SendFileRequestAsync(
          from.Value,
          to.Value,
          ofContactKey,
          this._subjectTextBox.Text,
          this._bodyTextBox.Text,
          this._secureMessageDeliveryComboBox.SelectedIndex == 1);
      }
    }

    /// <summary>
    /// Cancels both operations, whichever one is running, then closes the form with Cancel.
    /// </summary>
    private void _statusStripCancelButton_Click(object sender, EventArgs e)
    {
      this._fileTransferPortalOperation.CancelAsync();
      this._eventDownloader.CancelAsync();
      this._statusStrip.Visible = false;
      this.DialogResult = DialogResult.Cancel;
      this.Close();
    }

    /// <summary>
    /// Records the key before any edit, for comparison when focus leaves.
    /// </summary>
    private void _toContactSearchBox_Enter(object sender, EventArgs e)
    {
      this._previousToContactKey = this._toContactSearchBox.Key as int?;
    }

    /// <summary>
    /// Loads the additional-contact keys for which the to-contact is the child, and restricts the
    /// of-box to them. With exactly one key, for example to 42 with parents [7], the of-box is set
    /// to 7. That fill is skipped if 42 was already chosen on Enter. With no to-contact, the of-box
    /// gets an empty key array with false.
    /// </summary>
    private void _toContactSearchBox_Validating(object sender, CancelEventArgs e)
    {
      int? toKey = this._toContactSearchBox.Key as int?;

      if (toKey.HasValue)
      {
        var additionalContactKeyArray = InteractionSetupPresenter.LoadAdditionalContactKeyArray(AdditionalContactEntity.ChildContactKey, toKey.Value);
        this._ofContactSearchBox.FilterByAdditionalContactKeys(additionalContactKeyArray, true);

        // Auto-select of-contact if descendant has exactly one parent.
        if (additionalContactKeyArray != null && additionalContactKeyArray.Count() == 1)
        {
          if (toKey != this._previousToContactKey) // not if re-entering the same contact.
          {
            this._ofContactSearchBox.Key = additionalContactKeyArray[0];
          }
        }
      }
      else
      {
        this._ofContactSearchBox.FilterByAdditionalContactKeys(new int[0], false);
      }
    }

    /// <summary>
    /// The reverse lookup limits the to-box to the children of the chosen of-contact. With exactly
    /// one child, the to-box is filled every time, with no previous-key check. Clearing the
    /// of-contact removes the to-box filter.
    /// </summary>
    private void _ofContactSearchBox_Validating(object sender, CancelEventArgs e)
    {
      int? ofKey = this._ofContactSearchBox.Key as int?;

      if (ofKey.HasValue)
      {
        this._toContactSearchBox.FilterByAdditionalContactKeyArray = InteractionSetupPresenter.LoadAdditionalContactKeyArray(AdditionalContactEntity.ParentContactKey, ofKey.Value);

        // Auto-select to-contact if parent has exactly one descendant.
        if (this._toContactSearchBox.FilterByAdditionalContactKeyArray != null && this._toContactSearchBox.FilterByAdditionalContactKeyArray.Count() == 1)
        {
          this._toContactSearchBox.Key = this._toContactSearchBox.FilterByAdditionalContactKeyArray[0];
        }
      }
      else
      {
        this._toContactSearchBox.FilterByAdditionalContactKeyArray = null;
      }
    }

    private void _subjectTextBox_TextChanged(object sender, EventArgs e)
    {
      UpdateTitle();
    }

    /// <summary>
    /// Puts the subject, or the untitled caption when the subject is empty, into the request or
    /// send caption. It runs on load, on each subject edit and after translation.
    /// </summary>
    private void UpdateTitle()
    {
      if (DataSource == null)
      {
        return;
      }

      string subject = string.IsNullOrEmpty(this._subjectTextBox.Text) ? Strings.FileTransferSetupForm_Untitled : this._subjectTextBox.Text;

      this.Text = DataSource.FileTransferType == FileTransferType.FileRequest ? StringFormatter.Format(Strings.FileTransferSetupForm_RequestFiles, subject) : StringFormatter.Format(Strings.FileTransferSetupForm_SendFiles, subject);
    }

    /// <summary>
    /// Remove File is shown only while a row is selected. Remove All is enabled only while the grid
    /// has rows.
    /// </summary>
    private void _fileGridContextMenu_Opening(object sender, CancelEventArgs e)
    {
      this._fileGridContextMenu_RemoveFileMenuItem.Visible = this._fileGrid.Selected.Rows.Count > 0;
      this._fileGridContextMenu_RemoveAllFilesMenuItem.Enabled = this._fileGrid.Rows.Count > 0;
    }

    /// <summary>
    /// Only the first selected row is removed. Passing false to Delete skips the grid's
    /// confirmation prompt, and the bound list drops the matching model.
    /// </summary>
    private void _fileGridContextMenu_RemoveFileMenuItem_Click(object sender, EventArgs e)
    {
      var selectedRow = this._fileGrid.Selected.Rows.Cast<UltraGridRow>().FirstOrDefault();
      if (selectedRow == null)
      {
        return;
      }

      selectedRow.Delete(false);
    }

    private void _fileGridContextMenu_RemoveAllFilesMenuItem_Click(object sender, EventArgs e)
    {
      this._fileModelList.Clear();
    }

    /// <summary>
    /// The Validated handlers clear a field's error once it validates, so the marks set by
    /// ValidateFields disappear as the user fixes each field.
    /// </summary>
    private void _toContactSearchBox_Validated(object sender, EventArgs e)
    {
      this._errorProvider.SetError(this._toContactSearchBox, string.Empty);
    }

    private void _fromStaffSearchBox_Validated(object sender, EventArgs e)
    {
      this._errorProvider.SetError(this._fromStaffSearchBox, string.Empty);
    }

    private void _subjectTextBox_Validated(object sender, EventArgs e)
    {
      this._errorProvider.SetError(this._subjectTextBox, string.Empty);
    }

    /// <summary>
    /// The to and from pickers must hold an int key, and the subject must be non-empty. Body and
    /// of-contact are optional. Each call clears the errors of valid fields as well as setting the
    /// errors of invalid ones.
    /// </summary>
    private void ValidateFields()
    {
      this._errorProvider.SetError(this._toContactSearchBox, !(this._toContactSearchBox.Key is int) ? StringFormatter.Format(Strings.FileTransferSetupForm_ContactMustSpecified, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Ordinary).Singular) : string.Empty);
      this._errorProvider.SetError(this._fromStaffSearchBox, !(this._fromStaffSearchBox.Key is int) ? StringFormatter.Format(Strings.FileTransferSetupForm_FromContactMustBeSpecified, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Ordinary).Singular) : string.Empty);
      this._errorProvider.SetError(this._subjectTextBox, string.IsNullOrEmpty(this._subjectTextBox.Text) ? Strings.FileTransferSetupForm_SubjectMustBeSpecified : string.Empty);
    }

    private void Instance_GlossaryTermsChanged(object sender, GlossaryTermsChangedEventArgs e)
    {
      PerformTranslation();
    }

    /// <summary>
    /// Runs again whenever the glossary terms change, so labels that quote glossary terms pick up
    /// the new wording.
    /// </summary>
    public override void PerformTranslation()
    {
      this._sendButton.Text       = Strings.FileTransferSetupForm_Send;
      this._fromStaffLabel.Text   = StringFormatter.Format(Strings.FileTransferSetupForm_FromStaff, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular);
      this._toLabel.Text          = Strings.FileTransferSetupForm_To;
      this._ofLabel.Text          = Strings.FileTransferSetupForm_Of;
      this._subjectLabel.Text     = Strings.FileTransferSetupForm_Subject;

      // Items.Clear resets the selection, so the index is saved and restored across the rebuild.
      var index = this._secureMessageDeliveryComboBox.SelectedIndex;
      this._secureMessageDeliveryComboBox.Items.Clear();
      this._secureMessageDeliveryComboBox.Items.AddRange(new[] { Strings.FileTransferSetupForm_DeliverMessageBodySecurely, Strings.FileTransferSetupForm_IncludeMessageBodyInEmail });
      this._secureMessageDeliveryComboBox.SelectedIndex = index;
      this._secureMessageDeliveryComboBox.DisplayMember = Strings.FileTransferSetupForm_DeliverMessageBodySecurely;

      this._dockManager.DockAreas[0].Panes[0].Text = Strings.FileTransferSetupForm_Files;
      this.dockableWindow1.Text = Strings.FileTransferSetupForm_Files;

      this._addFilesButton.Text                 = Strings.FileTransferSetupForm_AddFiles;
      this._fileGridContextMenu_RemoveFileMenuItem.Text    = Strings.FileTransferSetupForm_RemoveFile;
      this._fileGridContextMenu_RemoveAllFilesMenuItem.Text = Strings.FileTransferSetupForm_RemoveAllFiles;
      this._statusStripCancelButton.Text               = Strings.FileTransferSetupForm_Cancel;
      // This caption remains only without a DataSource; UpdateTitle below replaces it otherwise.
      Text                                            = DesktopEntityExtensions.GetPluralCaption(Formatter.CurrentUICulture, "File_Transfer_Status");

      this._fileGrid.DisplayLayout.Bands[0].Layout.Rows.Refresh(RefreshRow.RefreshDisplay);
      UpdateTitle();

      base.PerformTranslation();
    }

    /// <summary>
    /// Unsubscribes from the shared GlossaryTerms singleton so it no longer refers to this form. It
    /// also detaches and disposes both portal operations.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (this.components != null)
        {
          this.components.Dispose();
        }

        this._fileTransferPortalOperation.StatusChanged -= this.FileTransferStatusChanged;
        this._eventDownloader.StatusChanged -= this.EventDownloaderStatusChanged;
        GlossaryTerms.Instance.GlossaryTermsChanged -= this.Instance_GlossaryTermsChanged;
        this._fileTransferPortalOperation.Dispose();
        this._eventDownloader.Dispose();
      }

      base.Dispose(disposing);
    }

    /// <summary>
    /// Opens a stored transfer read-only. No matching row means the view privileges filtered it
    /// out. A send transfer with no file rows gets its own message.
    /// </summary>
    public static void Show(IWin32Window owner, ICommonDataService dataService, int interactionKey)
    {
      // Joins interaction, transfer event, transfer and staff. The staff contact key is renamed so
      // the join yields the staff_KEY column read below.
      var query = Entities.Interaction
        .Restrict(Fields.InteractionKey == interactionKey)
        .DropAllBut(Fields.FileTransferEventKey)
        .Join(Entities.FileTransferEvent.DropAllBut(Fields.FileTransferEventKey, Fields.FileTransferKey), Fields.FileTransferEventKey)
        .Join(Entities.FileTransfer.DropAllBut(Fields.FileTransferKey, Fields.Subject, Fields.Body, Fields.ContactContactKey, Fields.StaffContactKey, Fields.OfContactKey, Fields.FileTransferTypeKey), Fields.FileTransferKey)
        .Join(Entities.Staff.Rename(Fields.ContactKey, Fields.StaffContactKey).DropAllBut(Fields.StaffKey, Fields.StaffContactKey), Fields.StaffContactKey);

      // The restrictions are applied to the query itself, so rows the viewer may not see never
      // come back and trigger the permission message.
      query = RestrictByViewPrivileges(dataService, query);

      DataTable fileTransferTable = dataService.QueryTable("File_Transfer", query);
      if (fileTransferTable.Rows.Count == 0)
      {
        MessageBox.Show(owner, Strings.FileTransferSetupForm_DoNotHavePermissionToViewFileTransfer);
        return;
      }

      // Only the first row is used.
      var fileTransferRow = fileTransferTable.Rows[0];

      var fileTransferKey = fileTransferRow.Field<int>(FileTransferEntity.FileTransferKey);

      var fileRows = dataService.QueryTable("File_Transfer_File", Entities.FileTransferFile.Restrict(Fields.FileTransferKey == fileTransferKey));
      // Rows with empty file names still count here, although the Files projection below drops
      // them.
      if (fileRows.Rows.Count == 0 && fileTransferRow.Field<FileTransferType>(FileTransferEntity.FileTransferTypeKey) == FileTransferType.Send)
      {
        MessageBox.Show(owner, Strings.FileTransferSetupForm_DoNotHaveSufficientPrivilegesToViewFileTransfer);
        return;
      }

      // Each file's signature flag is true for any signature status other than NotRequired. The
      // using block disposes the form once the modal dialog returns.
      using (var setupForm = new FileTransferSetupForm
      {
        DataSource = new FileTransferSetupFormData
        {
          Subject = fileTransferRow.Field<string>(FileTransferEntity.Subject),
          Body = fileTransferRow.Field<string>(FileTransferEntity.Body),
          ContactKey = fileTransferRow.Field<int>(FileTransferEntity.ContactContactKey),
          FileTransferType = fileTransferRow.Field<FileTransferType>(FileTransferEntity.FileTransferTypeKey),
          StaffKey = fileTransferRow.Field<int>("staff_KEY"),
          OfContactKey = fileTransferRow.Field<int?>(FileTransferEntity.OfContactKey),
          Files = fileRows
            .AsEnumerable()
            .Select(fileRow => new
            {
              fileRow,
              fileName = fileRow.Field<string>(FileTransferFileEntity.FileName)
            })
            .Where(a => !string.IsNullOrEmpty(a.fileName))
            .Select(a => Tuple.Create(a.fileName, a.fileRow.Field<int>(FileTransferFileEntity.FileSize),
              a.fileRow.Field<FileTransferFileSignatureStatus>(FileTransferFileEntity.FileTransferFileSignatureStatusKey) != FileTransferFileSignatureStatus.NotRequired))
        },
        ReadOnly = true
      })
      {
        setupForm.ShowDialog(owner);
      }
    }

    /// <summary>
    /// Adds a staff restriction for own and others' transfers, then a recipient-contact
    /// restriction. Each restriction is skipped when the helper returns null. The query must expose
    /// StaffKey, OfficeKey and ContactContactKey.
    /// </summary>
    [NotNull]
    public static Expression RestrictByViewPrivileges([NotNull] ICommonDataService dataService, [NotNull] Expression query)
    {
      var fileTransferStaffRestriction = Staff.OfficeSecurityForSelfAndOthersRestriction(dataService,
        forSelfPrivilege: Privileges.CSP_Data_FileTrans_View_PracticeCS_ForSelf,
        staffKeyField: Fields.StaffKey,
        forOthersSameOfficePrivilege: Privileges.CSP_Data_FileTrans_View_PracticeCS_ForOthers_MOSS,
        forOthersOtherOfficePrivilege: Privileges.CSP_Data_FileTrans_View_PracticeCS_ForOthers_MOSO,
        officeKeyField: Fields.OfficeKey);

      // The cast to object makes this a plain reference null check, not any operator the
      // expression types define.
      if ((object)fileTransferStaffRestriction != null)
      {
        query = query.Restrict(fileTransferStaffRestriction);
      }

      var fileTransferRecipientRestriction = Contact.OfficeSecurityRestriction(dataService.Authorization, Privileges.CSP_Data_FileTrans_View_NetFirmCS_MOSS, Privileges.CSP_Data_FileTrans_View_NetFirmCS_MOSO, Privileges.CSP_Data_FileTrans_View_NetFirmCS_NoOffice, Fields.ContactContactKey);
      if ((object)fileTransferRecipientRestriction != null)
      {
        query = query.Restrict(fileTransferRecipientRestriction);
      }

      return query;
    }

    /// <summary>
    /// Lays out the grid columns as a two-row cell layout and wires the drag handlers on the form,
    /// files panel and grid. EnableAllowFocusChange lets focus leave a field that failed
    /// validation. For some BrandManager.BrandId values the from-staff box is disabled, so the
    /// staff from DataSource stays fixed.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("FileModel", -1);
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("SignatureRequired");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn2 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Path");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn3 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("FileNameAsciiEncoded");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn4 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("FileSizeText");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn5 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("FileIcon");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn6 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("StaticElectronic");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn7 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("StaticSignature");
      Infragistics.Win.UltraWinDock.DockAreaPane dockAreaPane1 = new Infragistics.Win.UltraWinDock.DockAreaPane(Infragistics.Win.UltraWinDock.DockedLocation.DockedRight, new System.Guid("5920794c-62fb-423e-8f3e-a0624bb7fe35"));
      Infragistics.Win.UltraWinDock.DockableControlPane dockableControlPane1 = new Infragistics.Win.UltraWinDock.DockableControlPane(new System.Guid("15970c08-048c-4a47-bb94-dc61aa9b5095"), new System.Guid("00000000-0000-0000-0000-000000000000"), -1, new System.Guid("5920794c-62fb-423e-8f3e-a0624bb7fe35"), -1);
      this._filesPanel = new System.Windows.Forms.Panel();
      this._fileGrid = new Infragistics.Win.UltraWinGrid.UltraGrid();
      this._fileGridContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
      this._fileGridContextMenu_RemoveFileMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this._fileGridContextMenu_RemoveAllFilesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.fileModelBindingSource = new System.Windows.Forms.BindingSource(this.components);
      this._addFilesButton = new System.Windows.Forms.Button();
      this._dockManager = new Infragistics.Win.UltraWinDock.UltraDockManager(this.components);
      this._FileTransferSetupForm2UnpinnedTabAreaLeft = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
      this._FileTransferSetupForm2UnpinnedTabAreaRight = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
      this._FileTransferSetupForm2UnpinnedTabAreaTop = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
      this._FileTransferSetupForm2UnpinnedTabAreaBottom = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
      this._FileTransferSetupForm2AutoHideControl = new Infragistics.Win.UltraWinDock.AutoHideControl();
      this.dockableWindow1 = new Infragistics.Win.UltraWinDock.DockableWindow();
      this.windowDockingArea1 = new Infragistics.Win.UltraWinDock.WindowDockingArea();
      this._toContactSearchBox = new TelveTro.Practice.Controls.Grid.ContactSearchTextBox();
      this._ofContactSearchBox = new TelveTro.Practice.Controls.Grid.AssociationSearchTextBox();
      this._fromStaffSearchBox = new TelveTro.Practice.Controls.Grid.StaffSearchTextBox();
      this._subjectTextBox = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
      this._subjectLabel = new TelveTro.Common.Controls.CaptionLabel();
      this._ofLabel = new TelveTro.Common.Controls.CaptionLabel();
      this._bodyTextBox = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
      this._toLabel = new TelveTro.Common.Controls.CaptionLabel();
      this._fromStaffLabel = new TelveTro.Common.Controls.CaptionLabel();
      this._sendButton = new System.Windows.Forms.Button();
      this._composePanel = new System.Windows.Forms.Panel();
      this._tableLayoutPanelFileTransferSetup = new System.Windows.Forms.TableLayoutPanel();
      this._secureMessageDeliveryComboBox = new System.Windows.Forms.ComboBox();
      this._statusStrip = new System.Windows.Forms.StatusStrip();
      this._statusStripLabel = new System.Windows.Forms.ToolStripStatusLabel();
      this._statusProgressBar = new System.Windows.Forms.ToolStripProgressBar();
      this._statusStripCancelButton = new System.Windows.Forms.ToolStripDropDownButton();
      this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
      this._filesPanel.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this._fileGrid)).BeginInit();
      this._fileGridContextMenu.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.fileModelBindingSource)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._dockManager)).BeginInit();
      this.dockableWindow1.SuspendLayout();
      this.windowDockingArea1.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this._toContactSearchBox)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._ofContactSearchBox)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._fromStaffSearchBox)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._subjectTextBox)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._bodyTextBox)).BeginInit();
      this._composePanel.SuspendLayout();
      this._tableLayoutPanelFileTransferSetup.SuspendLayout();
      this._statusStrip.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
      this.SuspendLayout();
      // 
      // _filesPanel
      // 
      this._filesPanel.AllowDrop = true;
      this._filesPanel.Controls.Add(this._fileGrid);
      this._filesPanel.Controls.Add(this._addFilesButton);
      this._filesPanel.Dock = System.Windows.Forms.DockStyle.Fill;
      this._filesPanel.Location = new System.Drawing.Point(0, 18);
      this._filesPanel.Name = "_filesPanel";
      this._filesPanel.Size = new System.Drawing.Size(279, 719);
      this._filesPanel.TabIndex = 0;
      this._filesPanel.DragDrop += new System.Windows.Forms.DragEventHandler(this.DragDropHandler);
      this._filesPanel.DragEnter += new System.Windows.Forms.DragEventHandler(this.DragEnterHandler);
      this._filesPanel.QueryContinueDrag += new System.Windows.Forms.QueryContinueDragEventHandler(this.QueryContinueDragHandler);
      // 
      // _fileGrid
      // 
      this._fileGrid.AllowDrop = true;
      this._fileGrid.ContextMenuStrip = this._fileGridContextMenu;
      this._fileGrid.DataSource = this.fileModelBindingSource;
      ultraGridColumn1.Header.VisiblePosition = 0;
      ultraGridColumn1.RowLayoutColumnInfo.LabelPosition = Infragistics.Win.UltraWinGrid.LabelPosition.None;
      ultraGridColumn1.RowLayoutColumnInfo.OriginX = 7;
      ultraGridColumn1.RowLayoutColumnInfo.OriginY = 0;
      ultraGridColumn1.RowLayoutColumnInfo.PreferredCellSize = new System.Drawing.Size(25, 35);
      ultraGridColumn1.RowLayoutColumnInfo.SpanX = 1;
      ultraGridColumn1.RowLayoutColumnInfo.SpanY = 2;
      ultraGridColumn2.Header.VisiblePosition = 1;
      ultraGridColumn2.Hidden = true;
      ultraGridColumn2.RowLayoutColumnInfo.LabelPosition = Infragistics.Win.UltraWinGrid.LabelPosition.None;
      ultraGridColumn2.RowLayoutColumnInfo.OriginX = 9;
      ultraGridColumn2.RowLayoutColumnInfo.OriginY = 1;
      ultraGridColumn2.RowLayoutColumnInfo.PreferredCellSize = new System.Drawing.Size(0, 46);
      ultraGridColumn2.RowLayoutColumnInfo.SpanX = 2;
      ultraGridColumn2.RowLayoutColumnInfo.SpanY = 2;
      ultraGridColumn3.Header.VisiblePosition = 2;
      ultraGridColumn3.RowLayoutColumnInfo.LabelPosition = Infragistics.Win.UltraWinGrid.LabelPosition.None;
      ultraGridColumn3.RowLayoutColumnInfo.OriginX = 2;
      ultraGridColumn3.RowLayoutColumnInfo.OriginY = 0;
      ultraGridColumn3.RowLayoutColumnInfo.PreferredCellSize = new System.Drawing.Size(137, 18);
      ultraGridColumn3.RowLayoutColumnInfo.SpanX = 5;
      ultraGridColumn3.RowLayoutColumnInfo.SpanY = 1;
      ultraGridColumn4.Header.VisiblePosition = 4;
      ultraGridColumn4.RowLayoutColumnInfo.LabelPosition = Infragistics.Win.UltraWinGrid.LabelPosition.None;
      ultraGridColumn4.RowLayoutColumnInfo.OriginX = 2;
      ultraGridColumn4.RowLayoutColumnInfo.OriginY = 1;
      ultraGridColumn4.RowLayoutColumnInfo.PreferredCellSize = new System.Drawing.Size(137, 18);
      ultraGridColumn4.RowLayoutColumnInfo.SpanX = 5;
      ultraGridColumn4.RowLayoutColumnInfo.SpanY = 1;
      ultraGridColumn5.Header.VisiblePosition = 3;
      ultraGridColumn5.RowLayoutColumnInfo.LabelPosition = Infragistics.Win.UltraWinGrid.LabelPosition.None;
      ultraGridColumn5.RowLayoutColumnInfo.OriginX = 0;
      ultraGridColumn5.RowLayoutColumnInfo.OriginY = 0;
      ultraGridColumn5.RowLayoutColumnInfo.PreferredCellSize = new System.Drawing.Size(43, 35);
      ultraGridColumn5.RowLayoutColumnInfo.SpanX = 2;
      ultraGridColumn5.RowLayoutColumnInfo.SpanY = 2;
      ultraGridColumn6.Header.VisiblePosition = 6;
      ultraGridColumn6.RowLayoutColumnInfo.LabelPosition = Infragistics.Win.UltraWinGrid.LabelPosition.None;
      ultraGridColumn6.RowLayoutColumnInfo.OriginX = 9;
      ultraGridColumn6.RowLayoutColumnInfo.OriginY = 0;
      ultraGridColumn6.RowLayoutColumnInfo.PreferredCellSize = new System.Drawing.Size(63, 18);
      ultraGridColumn6.RowLayoutColumnInfo.SpanX = 1;
      ultraGridColumn6.RowLayoutColumnInfo.SpanY = 1;
      ultraGridColumn7.Header.VisiblePosition = 5;
      ultraGridColumn7.RowLayoutColumnInfo.LabelPosition = Infragistics.Win.UltraWinGrid.LabelPosition.None;
      ultraGridColumn7.RowLayoutColumnInfo.OriginX = 8;
      ultraGridColumn7.RowLayoutColumnInfo.OriginY = 1;
      ultraGridColumn7.RowLayoutColumnInfo.PreferredCellSize = new System.Drawing.Size(63, 18);
      ultraGridColumn7.RowLayoutColumnInfo.SpanX = 2;
      ultraGridColumn7.RowLayoutColumnInfo.SpanY = 1;
      ultraGridBand1.Columns.AddRange(new object[] {
            ultraGridColumn1,
            ultraGridColumn2,
            ultraGridColumn3,
            ultraGridColumn4,
            ultraGridColumn5,
            ultraGridColumn6,
            ultraGridColumn7});
      ultraGridBand1.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
      ultraGridBand1.RowLayoutStyle = Infragistics.Win.UltraWinGrid.RowLayoutStyle.ColumnLayout;
      this._fileGrid.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
      this._fileGrid.Dock = System.Windows.Forms.DockStyle.Fill;
      this._fileGrid.Location = new System.Drawing.Point(0, 23);
      this._fileGrid.Name = "_fileGrid";
      this._fileGrid.Size = new System.Drawing.Size(279, 696);
      this._fileGrid.TabIndex = 1;
      this._fileGrid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this._fileGrid_InitializeLayout);
      this._fileGrid.DragDrop += new System.Windows.Forms.DragEventHandler(this.DragDropHandler);
      this._fileGrid.DragEnter += new System.Windows.Forms.DragEventHandler(this.DragEnterHandler);
      this._fileGrid.QueryContinueDrag += new System.Windows.Forms.QueryContinueDragEventHandler(this.QueryContinueDragHandler);
      // 
      // _fileGridContextMenu
      // 
      this._fileGridContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._fileGridContextMenu_RemoveFileMenuItem,
            this._fileGridContextMenu_RemoveAllFilesMenuItem});
      this._fileGridContextMenu.Name = "_fileGridContextMenu";
      this._fileGridContextMenu.Size = new System.Drawing.Size(161, 48);
      this._fileGridContextMenu.Opening += new System.ComponentModel.CancelEventHandler(this._fileGridContextMenu_Opening);
      // 
      // _fileGridContextMenu_RemoveFileMenuItem
      // 
      this._fileGridContextMenu_RemoveFileMenuItem.Name = "_fileGridContextMenu_RemoveFileMenuItem";
      this._fileGridContextMenu_RemoveFileMenuItem.Size = new System.Drawing.Size(160, 22);
      this._fileGridContextMenu_RemoveFileMenuItem.Click += new System.EventHandler(this._fileGridContextMenu_RemoveFileMenuItem_Click);
      // 
      // _fileGridContextMenu_RemoveAllFilesMenuItem
      // 
      this._fileGridContextMenu_RemoveAllFilesMenuItem.Name = "_fileGridContextMenu_RemoveAllFilesMenuItem";
      this._fileGridContextMenu_RemoveAllFilesMenuItem.Size = new System.Drawing.Size(160, 22);
      this._fileGridContextMenu_RemoveAllFilesMenuItem.Click += new System.EventHandler(this._fileGridContextMenu_RemoveAllFilesMenuItem_Click);
      // 
      // fileModelBindingSource
      // 
      this.fileModelBindingSource.DataSource = typeof(FileModel);
      // 
      // _addFilesButton
      // 
      this._addFilesButton.Dock = System.Windows.Forms.DockStyle.Top;
      this._addFilesButton.Location = new System.Drawing.Point(0, 0);
      this._addFilesButton.Name = "_addFilesButton";
      this._addFilesButton.Size = new System.Drawing.Size(279, 23);
      this._addFilesButton.TabIndex = 0;
      this._addFilesButton.UseVisualStyleBackColor = true;
      this._addFilesButton.Click += new System.EventHandler(this._addFilesButton_Click);
      // 
      // _dockManager
      // 
      this._dockManager.CompressUnpinnedTabs = false;
      dockAreaPane1.MinimumSize = new System.Drawing.Size(200, 200);
      dockableControlPane1.Control = this._filesPanel;
      dockableControlPane1.FlyoutSize = new System.Drawing.Size(216, -1);
      dockableControlPane1.OriginalControlBounds = new System.Drawing.Rectangle(434, 443, 200, 100);
      dockableControlPane1.Size = new System.Drawing.Size(100, 100);
      dockAreaPane1.Panes.AddRange(new Infragistics.Win.UltraWinDock.DockablePaneBase[] {
            dockableControlPane1});
      dockAreaPane1.Size = new System.Drawing.Size(279, 737);
      this._dockManager.DockAreas.AddRange(new Infragistics.Win.UltraWinDock.DockAreaPane[] {
            dockAreaPane1});
      this._dockManager.HostControl = this;
      // 
      // _FileTransferSetupForm2UnpinnedTabAreaLeft
      // 
      this._FileTransferSetupForm2UnpinnedTabAreaLeft.Dock = System.Windows.Forms.DockStyle.Left;
      this._FileTransferSetupForm2UnpinnedTabAreaLeft.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this._FileTransferSetupForm2UnpinnedTabAreaLeft.Location = new System.Drawing.Point(0, 0);
      this._FileTransferSetupForm2UnpinnedTabAreaLeft.Name = "_FileTransferSetupForm2UnpinnedTabAreaLeft";
      this._FileTransferSetupForm2UnpinnedTabAreaLeft.Owner = this._dockManager;
      this._FileTransferSetupForm2UnpinnedTabAreaLeft.Size = new System.Drawing.Size(0, 737);
      this._FileTransferSetupForm2UnpinnedTabAreaLeft.TabIndex = 0;
      // 
      // _FileTransferSetupForm2UnpinnedTabAreaRight
      // 
      this._FileTransferSetupForm2UnpinnedTabAreaRight.Dock = System.Windows.Forms.DockStyle.Right;
      this._FileTransferSetupForm2UnpinnedTabAreaRight.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this._FileTransferSetupForm2UnpinnedTabAreaRight.Location = new System.Drawing.Point(875, 0);
      this._FileTransferSetupForm2UnpinnedTabAreaRight.Name = "_FileTransferSetupForm2UnpinnedTabAreaRight";
      this._FileTransferSetupForm2UnpinnedTabAreaRight.Owner = this._dockManager;
      this._FileTransferSetupForm2UnpinnedTabAreaRight.Size = new System.Drawing.Size(0, 737);
      this._FileTransferSetupForm2UnpinnedTabAreaRight.TabIndex = 1;
      // 
      // _FileTransferSetupForm2UnpinnedTabAreaTop
      // 
      this._FileTransferSetupForm2UnpinnedTabAreaTop.Dock = System.Windows.Forms.DockStyle.Top;
      this._FileTransferSetupForm2UnpinnedTabAreaTop.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this._FileTransferSetupForm2UnpinnedTabAreaTop.Location = new System.Drawing.Point(0, 0);
      this._FileTransferSetupForm2UnpinnedTabAreaTop.Name = "_FileTransferSetupForm2UnpinnedTabAreaTop";
      this._FileTransferSetupForm2UnpinnedTabAreaTop.Owner = this._dockManager;
      this._FileTransferSetupForm2UnpinnedTabAreaTop.Size = new System.Drawing.Size(875, 0);
      this._FileTransferSetupForm2UnpinnedTabAreaTop.TabIndex = 2;
      // 
      // _FileTransferSetupForm2UnpinnedTabAreaBottom
      // 
      this._FileTransferSetupForm2UnpinnedTabAreaBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
      this._FileTransferSetupForm2UnpinnedTabAreaBottom.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this._FileTransferSetupForm2UnpinnedTabAreaBottom.Location = new System.Drawing.Point(0, 737);
      this._FileTransferSetupForm2UnpinnedTabAreaBottom.Name = "_FileTransferSetupForm2UnpinnedTabAreaBottom";
      this._FileTransferSetupForm2UnpinnedTabAreaBottom.Owner = this._dockManager;
      this._FileTransferSetupForm2UnpinnedTabAreaBottom.Size = new System.Drawing.Size(875, 0);
      this._FileTransferSetupForm2UnpinnedTabAreaBottom.TabIndex = 3;
      // 
      // _FileTransferSetupForm2AutoHideControl
      // 
      this._FileTransferSetupForm2AutoHideControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this._FileTransferSetupForm2AutoHideControl.Location = new System.Drawing.Point(633, 0);
      this._FileTransferSetupForm2AutoHideControl.Name = "_FileTransferSetupForm2AutoHideControl";
      this._FileTransferSetupForm2AutoHideControl.Owner = this._dockManager;
      this._FileTransferSetupForm2AutoHideControl.Size = new System.Drawing.Size(221, 737);
      this._FileTransferSetupForm2AutoHideControl.TabIndex = 4;
      // 
      // dockableWindow1
      // 
      this.dockableWindow1.Controls.Add(this._filesPanel);
      this.dockableWindow1.Location = new System.Drawing.Point(5, 0);
      this.dockableWindow1.Name = "dockableWindow1";
      this.dockableWindow1.Owner = this._dockManager;
      this.dockableWindow1.Size = new System.Drawing.Size(279, 737);
      this.dockableWindow1.TabIndex = 23;
      // 
      // windowDockingArea1
      // 
      this.windowDockingArea1.Controls.Add(this.dockableWindow1);
      this.windowDockingArea1.Dock = System.Windows.Forms.DockStyle.Right;
      this.windowDockingArea1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.windowDockingArea1.Location = new System.Drawing.Point(591, 0);
      this.windowDockingArea1.Name = "windowDockingArea1";
      this.windowDockingArea1.Owner = this._dockManager;
      this.windowDockingArea1.Size = new System.Drawing.Size(284, 737);
      this.windowDockingArea1.TabIndex = 6;
      // 
      // _toContactSearchBox
      // 
      this._tableLayoutPanelFileTransferSetup.SetColumnSpan(this._toContactSearchBox, 2);
      this._toContactSearchBox.Dock = System.Windows.Forms.DockStyle.Fill;
      this._toContactSearchBox.Location = new System.Drawing.Point(168, 31);
      this._toContactSearchBox.Name = "_toContactSearchBox";
      this._toContactSearchBox.Size = new System.Drawing.Size(404, 21);
      this._toContactSearchBox.TabIndex = 4;
      this._toContactSearchBox.Enter += new System.EventHandler(this._toContactSearchBox_Enter);
      this._toContactSearchBox.Validating += new System.ComponentModel.CancelEventHandler(this._toContactSearchBox_Validating);
      this._toContactSearchBox.Validated += new System.EventHandler(this._toContactSearchBox_Validated);
      // 
      // _ofContactSearchBox
      // 
      this._tableLayoutPanelFileTransferSetup.SetColumnSpan(this._ofContactSearchBox, 2);
      this._ofContactSearchBox.Dock = System.Windows.Forms.DockStyle.Fill;
      this._ofContactSearchBox.Location = new System.Drawing.Point(168, 59);
      this._ofContactSearchBox.Name = "_ofContactSearchBox";
      this._ofContactSearchBox.Size = new System.Drawing.Size(404, 21);
      this._ofContactSearchBox.TabIndex = 6;
      this._ofContactSearchBox.Validating += new System.ComponentModel.CancelEventHandler(this._ofContactSearchBox_Validating);
      // 
      // _fromStaffSearchBox
      // 
      this._tableLayoutPanelFileTransferSetup.SetColumnSpan(this._fromStaffSearchBox, 2);
      this._fromStaffSearchBox.Dock = System.Windows.Forms.DockStyle.Fill;
      this._fromStaffSearchBox.Location = new System.Drawing.Point(168, 3);
      this._fromStaffSearchBox.Name = "_fromStaffSearchBox";
      this._fromStaffSearchBox.Size = new System.Drawing.Size(404, 21);
      this._fromStaffSearchBox.TabIndex = 2;
      this._fromStaffSearchBox.Validated += new System.EventHandler(this._fromStaffSearchBox_Validated);
      if (BrandManager.BrandId == "CS" || BrandManager.BrandId == "DT")
      {
        this._fromStaffSearchBox.Enabled = false;
      }
      // 
      // _subjectTextBox
      // 
      this._tableLayoutPanelFileTransferSetup.SetColumnSpan(this._subjectTextBox, 2);
      this._subjectTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
      this._subjectTextBox.Location = new System.Drawing.Point(168, 87);
      this._subjectTextBox.Name = "_subjectTextBox";
      this._subjectTextBox.Size = new System.Drawing.Size(404, 21);
      this._subjectTextBox.TabIndex = 8;
      this._subjectTextBox.TextChanged += new System.EventHandler(this._subjectTextBox_TextChanged);
      this._subjectTextBox.Validated += new System.EventHandler(this._subjectTextBox_Validated);
      // 
      // _subjectLabel
      // 
      this._subjectLabel.AutoSize = true;
      this._subjectLabel.Dock = System.Windows.Forms.DockStyle.Fill;
      this._subjectLabel.Location = new System.Drawing.Point(81, 84);
      this._subjectLabel.Name = "_subjectLabel";
      this._subjectLabel.Size = new System.Drawing.Size(81, 28);
      this._subjectLabel.TabIndex = 7;
      // 
      // _ofLabel
      // 
      this._ofLabel.AutoSize = true;
      this._ofLabel.Dock = System.Windows.Forms.DockStyle.Fill;
      this._ofLabel.Location = new System.Drawing.Point(81, 56);
      this._ofLabel.Name = "_ofLabel";
      this._ofLabel.Size = new System.Drawing.Size(81, 28);
      this._ofLabel.TabIndex = 5;
      // 
      // _bodyTextBox
      // 
      this._bodyTextBox.AcceptsReturn = true;
      this._tableLayoutPanelFileTransferSetup.SetColumnSpan(this._bodyTextBox, 4);
      this._bodyTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
      this._bodyTextBox.Location = new System.Drawing.Point(11, 143);
      this._bodyTextBox.Multiline = true;
      this._bodyTextBox.Name = "_bodyTextBox";
      this._bodyTextBox.Size = new System.Drawing.Size(561, 583);
      this._bodyTextBox.TabIndex = 10;
      // 
      // _toLabel
      // 
      this._toLabel.AutoSize = true;
      this._toLabel.Dock = System.Windows.Forms.DockStyle.Fill;
      this._toLabel.Location = new System.Drawing.Point(81, 28);
      this._toLabel.Name = "_toLabel";
      this._toLabel.Size = new System.Drawing.Size(81, 28);
      this._toLabel.TabIndex = 3;
      // 
      // _fromStaffLabel
      // 
      this._fromStaffLabel.AutoSize = true;
      this._fromStaffLabel.Dock = System.Windows.Forms.DockStyle.Fill;
      this._fromStaffLabel.Location = new System.Drawing.Point(81, 0);
      this._fromStaffLabel.Name = "_fromStaffLabel";
      this._fromStaffLabel.Size = new System.Drawing.Size(81, 28);
      this._fromStaffLabel.TabIndex = 1;
      // 
      // _sendButton
      // 
      this._sendButton.AutoSize = true;
      this._sendButton.Dock = System.Windows.Forms.DockStyle.Fill;
      this._sendButton.Location = new System.Drawing.Point(11, 3);
      this._sendButton.Name = "_sendButton";
      this._tableLayoutPanelFileTransferSetup.SetRowSpan(this._sendButton, 5);
      this._sendButton.Size = new System.Drawing.Size(64, 134);
      this._sendButton.TabIndex = 0;
      this._sendButton.UseVisualStyleBackColor = true;
      this._sendButton.Click += new System.EventHandler(this._sendButton_Click);
      // 
      // _composePanel
      // 
      this._composePanel.Controls.Add(this._tableLayoutPanelFileTransferSetup);
      this._composePanel.Dock = System.Windows.Forms.DockStyle.Fill;
      this._composePanel.Location = new System.Drawing.Point(0, 0);
      this._composePanel.Name = "_composePanel";
      this._composePanel.Size = new System.Drawing.Size(591, 737);
      this._composePanel.TabIndex = 22;
      // 
      // _tableLayoutPanelFileTransferSetup
      // 
      this._tableLayoutPanelFileTransferSetup.AutoSize = true;
      this._tableLayoutPanelFileTransferSetup.ColumnCount = 6;
      this._tableLayoutPanelFileTransferSetup.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
      this._tableLayoutPanelFileTransferSetup.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this._tableLayoutPanelFileTransferSetup.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this._tableLayoutPanelFileTransferSetup.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
      this._tableLayoutPanelFileTransferSetup.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
      this._tableLayoutPanelFileTransferSetup.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 16F));
      this._tableLayoutPanelFileTransferSetup.Controls.Add(this._fromStaffLabel, 2, 0);
      this._tableLayoutPanelFileTransferSetup.Controls.Add(this._bodyTextBox, 1, 5);
      this._tableLayoutPanelFileTransferSetup.Controls.Add(this._sendButton, 1, 0);
      this._tableLayoutPanelFileTransferSetup.Controls.Add(this._secureMessageDeliveryComboBox, 3, 4);
      this._tableLayoutPanelFileTransferSetup.Controls.Add(this._fromStaffSearchBox, 3, 0);
      this._tableLayoutPanelFileTransferSetup.Controls.Add(this._toLabel, 2, 1);
      this._tableLayoutPanelFileTransferSetup.Controls.Add(this._ofContactSearchBox, 3, 2);
      this._tableLayoutPanelFileTransferSetup.Controls.Add(this._subjectTextBox, 3, 3);
      this._tableLayoutPanelFileTransferSetup.Controls.Add(this._toContactSearchBox, 3, 1);
      this._tableLayoutPanelFileTransferSetup.Controls.Add(this._subjectLabel, 2, 3);
      this._tableLayoutPanelFileTransferSetup.Controls.Add(this._ofLabel, 2, 2);
      this._tableLayoutPanelFileTransferSetup.Dock = System.Windows.Forms.DockStyle.Fill;
      this._tableLayoutPanelFileTransferSetup.Location = new System.Drawing.Point(0, 0);
      this._tableLayoutPanelFileTransferSetup.Name = "_tableLayoutPanelFileTransferSetup";
      this._tableLayoutPanelFileTransferSetup.RowCount = 7;
      this._tableLayoutPanelFileTransferSetup.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
      this._tableLayoutPanelFileTransferSetup.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
      this._tableLayoutPanelFileTransferSetup.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
      this._tableLayoutPanelFileTransferSetup.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
      this._tableLayoutPanelFileTransferSetup.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
      this._tableLayoutPanelFileTransferSetup.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this._tableLayoutPanelFileTransferSetup.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
      this._tableLayoutPanelFileTransferSetup.Size = new System.Drawing.Size(591, 737);
      this._tableLayoutPanelFileTransferSetup.TabIndex = 11;
      // 
      // _secureMessageDeliveryComboBox
      // 
      this._tableLayoutPanelFileTransferSetup.SetColumnSpan(this._secureMessageDeliveryComboBox, 2);
      this._secureMessageDeliveryComboBox.Dock = System.Windows.Forms.DockStyle.Left;
      this._secureMessageDeliveryComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this._secureMessageDeliveryComboBox.FormattingEnabled = true;
      this._secureMessageDeliveryComboBox.Location = new System.Drawing.Point(168, 115);
      this._secureMessageDeliveryComboBox.MaxDropDownItems = 2;
      this._secureMessageDeliveryComboBox.Name = "_secureMessageDeliveryComboBox";
      this._secureMessageDeliveryComboBox.Size = new System.Drawing.Size(340, 21);
      this._secureMessageDeliveryComboBox.TabIndex = 9;
      // 
      // _statusStrip
      // 
      this._statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._statusStripLabel,
            this._statusProgressBar,
            this._statusStripCancelButton});
      this._statusStrip.Location = new System.Drawing.Point(0, 737);
      this._statusStrip.Name = "_statusStrip";
      this._statusStrip.Size = new System.Drawing.Size(875, 22);
      this._statusStrip.TabIndex = 10;
      // 
      // _statusStripLabel
      // 
      this._statusStripLabel.Name = "_statusStripLabel";
      this._statusStripLabel.Size = new System.Drawing.Size(0, 17);
      // 
      // _statusProgressBar
      // 
      this._statusProgressBar.Name = "_statusProgressBar";
      this._statusProgressBar.Size = new System.Drawing.Size(100, 16);
      // 
      // _statusStripCancelButton
      // 
      this._statusStripCancelButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
      this._statusStripCancelButton.ImageTransparentColor = System.Drawing.Color.Magenta;
      this._statusStripCancelButton.Name = "_statusStripCancelButton";
      this._statusStripCancelButton.ShowDropDownArrow = false;
      this._statusStripCancelButton.Size = new System.Drawing.Size(4, 20);
      this._statusStripCancelButton.Click += new System.EventHandler(this._statusStripCancelButton_Click);
      // 
      // _errorProvider
      // 
      this._errorProvider.ContainerControl = this;
      // 
      // FileTransferSetupForm
      // 
      this.AcceptButton = this._sendButton;
      this.AllowDrop = true;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
      this.ClientSize = new System.Drawing.Size(875, 759);
      this.Controls.Add(this._FileTransferSetupForm2AutoHideControl);
      this.Controls.Add(this._composePanel);
      this.Controls.Add(this.windowDockingArea1);
      this.Controls.Add(this._FileTransferSetupForm2UnpinnedTabAreaTop);
      this.Controls.Add(this._FileTransferSetupForm2UnpinnedTabAreaBottom);
      this.Controls.Add(this._FileTransferSetupForm2UnpinnedTabAreaRight);
      this.Controls.Add(this._FileTransferSetupForm2UnpinnedTabAreaLeft);
      this.Controls.Add(this._statusStrip);
      this.MinimumSize = new System.Drawing.Size(650, 350);
      this.Name = "FileTransferSetupForm";
      this.ShowInTaskbar = true;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.DragDrop += new System.Windows.Forms.DragEventHandler(this.DragDropHandler);
      this.DragEnter += new System.Windows.Forms.DragEventHandler(this.DragEnterHandler);
      this.QueryContinueDrag += new System.Windows.Forms.QueryContinueDragEventHandler(this.QueryContinueDragHandler);
      this.Controls.SetChildIndex(this._statusStrip, 0);
      this.Controls.SetChildIndex(this._FileTransferSetupForm2UnpinnedTabAreaLeft, 0);
      this.Controls.SetChildIndex(this._FileTransferSetupForm2UnpinnedTabAreaRight, 0);
      this.Controls.SetChildIndex(this._FileTransferSetupForm2UnpinnedTabAreaBottom, 0);
      this.Controls.SetChildIndex(this._FileTransferSetupForm2UnpinnedTabAreaTop, 0);
      this.Controls.SetChildIndex(this.windowDockingArea1, 0);
      this.Controls.SetChildIndex(this._composePanel, 0);
      this.Controls.SetChildIndex(this._FileTransferSetupForm2AutoHideControl, 0);
      this._filesPanel.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this._fileGrid)).EndInit();
      this._fileGridContextMenu.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.fileModelBindingSource)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._dockManager)).EndInit();
      this.dockableWindow1.ResumeLayout(false);
      this.windowDockingArea1.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this._toContactSearchBox)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._ofContactSearchBox)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._fromStaffSearchBox)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._subjectTextBox)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._bodyTextBox)).EndInit();
      this._composePanel.ResumeLayout(false);
      this._composePanel.PerformLayout();
      this._tableLayoutPanelFileTransferSetup.ResumeLayout(false);
      this._tableLayoutPanelFileTransferSetup.PerformLayout();
      this._statusStrip.ResumeLayout(false);
      this._statusStrip.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    /// <summary>
    /// Row model for the file grid. Its property names match the column keys set in
    /// InitializeComponent, and the two Static properties supply fixed captions shown beside the
    /// signature checkbox.
    /// </summary>
    private class FileModel
    {
      /// <summary>
      /// Encodes to ASCII with "_" as the fallback, so each character outside ASCII becomes "_".
      /// For example, "Café.txt" becomes "Caf_.txt".
      /// </summary>
      private static readonly Encoding _encoding = Encoding.GetEncoding("us-ascii", new EncoderReplacementFallback("_"), new DecoderReplacementFallback("_"));

      [NotNull]
      private readonly string _path;

      [NotNull]
      private readonly string _fileNameAsciiEncoded;

      [NotNull]
      private readonly Image _fileIcon;

      private readonly long _fileSize;

      /// <summary>
      /// The path may be a full local path from the dialog or drop, or a bare name from a stored
      /// transfer. The size is in bytes. When no icon can be extracted, the generic Document image
      /// is used.
      /// </summary>
      public FileModel([NotNull] string path, long fileSize)
      {
        this._path = path;
        this._fileSize = fileSize;
        // GetFileName leaves a bare name unchanged, and a null result becomes an empty name.
        this._fileNameAsciiEncoded = AsciiEncode(System.IO.Path.GetFileName(path) ?? string.Empty);
        this._fileIcon = IconExtractor.GetIconBitmap(path) ?? Loader.LoadImage("Document", ResourceLoader.ImageTypes.Default);
      }

      [NotNull]
      private static string AsciiEncode([NotNull] string fileName)
      {
        return _encoding.GetString(_encoding.GetBytes(fileName));
      }

      /// <summary>
      /// The only editable grid column. It comes from the stored signature status or starts false
      /// for new files, and it is sent as the third tuple item.
      /// </summary>
      [UsedImplicitly]
      public bool SignatureRequired { get; set; }

      [UsedImplicitly]
      public String Path
      {
        get
        {
          return this._path;
        }
      }

      [NotNull]
      public String FileNameAsciiEncoded
      {
        get
        {
          return this._fileNameAsciiEncoded;
        }
      }

      [UsedImplicitly]
      public String FileSizeText
      {
        get
        {
          // Divides the byte count by 1024 and formats the result for the current culture with
          // precision 2. For example, 1536 bytes gives 1.50.
          return StringFormatter.Format(SetupStrings.FileTransferSetupForm_FileSizeInKilobytes, Formatter.FormatNumber(((decimal)this._fileSize / 1024M), Formatter.CurrentCulture, 2));
        }
      }

      [UsedImplicitly]
      public Image FileIcon
      {
        get
        {
          return this._fileIcon;
        }
      }

      [UsedImplicitly]
      public String StaticElectronic
      {
        get
        {
          return SetupStrings.FileTransferSetupForm_Signature;
        }
      }

      [UsedImplicitly]
      public String StaticSignature
      {
        get
        {
          return SetupStrings.FileTransferSetupForm_Required;
        }
      }
    }
  }
}
