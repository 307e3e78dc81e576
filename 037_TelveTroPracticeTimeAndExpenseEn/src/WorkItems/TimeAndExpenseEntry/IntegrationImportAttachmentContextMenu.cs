/*
 * Provides the right-click menu for one imported sheet entry's attachment, letting the user view
 * it, save it to disk, export it to a cabinet drawer, print it through an authenticated session
 * dialog, or remove it. ShowDropDown must run before any click, because it stores the
 * DisconnectedExportSheetEntry in _model and sets every caption, visibility and check mark. Each
 * action handler first loads the bytes through QueryAttachmentContent and stops quietly when that
 * returns null, since the message was already shown there. When a save yields a target, the
 * handler stores the chosen AttachmentAction on the model, and one of the CreateLinkTo methods
 * clears the entry's links through DeleteExistingLinks and adds a single new link. The handlers
 * then raise AttachmentActionChanged.
 */
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.DataService;
using TelveTro.Common.Export;
using TelveTro.Common.Glossary;
using TelveTro.Common.License;
using TelveTro.Common.Log;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;
using TelveTro.Practice.AppCommon;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Integration.GoFileRoom;
using TelveTro.Practice.Reports.ReportOutput;
using static TelveTro.Practice.Reports.ReportOutput.FileCabinetIntegration;
using TelveTro.Practice.TimeAndExpenseEntry.Models;
using TelveTro.PracticeSchema.TableModules.Models;
using Infragistics.Win.UltraWinGrid;
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
	/// <summary>
	/// One instance can serve many cells, because each ShowDropDown call overwrites _model and
	/// every caption before the menu opens.
	/// </summary>
	internal class IntegrationImportAttachmentContextMenu : ContextMenuStrip
	{
		private ToolStripMenuItem _viewAttachmentMenuItem;
		private ToolStripMenuItem _saveToFileCabMenuItem;
		private ToolStripMenuItem _saveToGoFileRoomMenuItem;
		private ToolStripMenuItem _saveToFileMenuItem;
		private ToolStripMenuItem _removeAttachmentMenuItem;
		/// <summary>
		/// Entry that the click handlers act on. It stays null until ShowDropDown runs, and every
		/// handler dereferences it.
		/// </summary>
		private DisconnectedExportSheetEntry _model;
		/// <summary>
		/// Starts null, so the first SaveFileDialog opens at AppConfigFile.AppDataPath. It is set
		/// from the chosen path before the write is attempted, so it keeps that folder even when
		/// the write fails.
		/// </summary>
		private string _lastSaveDirectory;
		private readonly Form _parentForm;
		/// <summary>
		/// The values are upper-case and include the dot because CheckFileExtension upper-cases
		/// Path.GetExtension before comparing. This list limits which attachments the cabinet
		/// export accepts.
		/// </summary>
		private readonly string[] _imageExtensions;
		/// <summary>
		/// The seven image types plus ten more. An attachment outside this list can still be
		/// viewed, but only after a Yes/No confirmation.
		/// </summary>
		private readonly string[] _safeExtensions;
		public event EventHandler AttachmentActionChanged;
		public IntegrationImportAttachmentContextMenu(Control parentControl)
		{
			this._imageExtensions = new string[]
			{
				".JPG",
				".JPEG",
				".GIF",
				".PNG",
				".TIF",
				".TIFF",
				".BMP"
			};
			this._safeExtensions = this._imageExtensions.Concat(new string[]
			{
				".TXT",
				".DOC",
				".PPS",
				".PDF",
				".MP3",
				".WAV",
				".AVI",
				".MPG",
				".MPEG",
				".WMV"
			}).ToArray<string>();
			// Owner for every MessageBox and dialog raised by this menu. FindForm returns null
			// when parentControl is not yet placed on a form.
			this._parentForm = parentControl.FindForm();
			// Creates the five menu items and wires their Click handlers, so the fields are
			// non-null once the constructor ends.
			this.InitializeComponent();
		}
		public void ShowDropDown(UltraGrid grid, UltraGridCell cell, DisconnectedExportSheetEntry model)
		{
			// Replaced on every call. A click always acts on the entry of the cell most recently
			// shown.
			this._model = model;
			this._viewAttachmentMenuItem.Text = TimeAndExpenseEntryStrings.IntegrationImportAttachmentContextMenu_ViewMenuItemText;
			this._saveToFileCabMenuItem.Text = StringFormatter.Format(TimeAndExpenseEntryStrings.IntegrationImportAttachmentContextMenu_PrintToFileCabinetMenuItemText, new string[]
			{
				BrandManager.GetString("FileCabinet_CS", Formatter.CurrentUICulture)
			});
			this._saveToGoFileRoomMenuItem.Text = StringFormatter.Format(TimeAndExpenseEntryStrings.IntegrationImportAttachmentContextMenu_PrintToGoFileRoomMenuItemText, new string[]
			{
				BrandManager.GetString("GoFileRoom", Formatter.CurrentUICulture)
			});
			this._saveToFileMenuItem.Text = TimeAndExpenseEntryStrings.IntegrationImportAttachmentContextMenu_SaveAsMenuItemText;
			this._removeAttachmentMenuItem.Text = TimeAndExpenseEntryStrings.IntegrationImportAttachmentContextMenu_RemoveAttachmentMenuItemText;
			// The cabinet and session-print items are shown or hidden on each call. View, save-as
			// and remove are never hidden here.
			this._saveToFileCabMenuItem.Visible = FileCabinet.WriteAccessAvailable;
			this._saveToGoFileRoomMenuItem.Visible = Utilities.DisplayMenuItems;
			DisconnectedExportSheetEntry.AttachmentAction attachmentUserAction = model.AttachmentUserAction;
			// At most one of the three items is checked. An action value matching none of them
			// leaves all three unchecked.
			this._saveToFileMenuItem.Checked = (attachmentUserAction == DisconnectedExportSheetEntry.AttachmentAction.SaveToDisk);
			this._saveToFileCabMenuItem.Checked = (attachmentUserAction == DisconnectedExportSheetEntry.AttachmentAction.SaveToFileCabinet);
			this._saveToGoFileRoomMenuItem.Checked = (attachmentUserAction == DisconnectedExportSheetEntry.AttachmentAction.SaveToGoFileRoom);
			// The menu opens at the cell's centre in grid coordinates. For a cell rect of X=100,
			// Y=40, Width=80 and Height=20, it opens at (140, 50).
			Rectangle rect = cell.GetUIElement().Rect;
			base.Show(grid, rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
		}
		private void _removeAttachmentMenuItem_Click(object sender, EventArgs e)
		{
			// Nothing changes unless the user answers Yes.
			if (MessageBox.Show(this._parentForm, TimeAndExpenseEntryStrings.IntegrationImportAttachmentContextMenu_ConfirmDeleteAttachmentPrompt, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
			{
				IDataService currentDataService = ServiceManager.CurrentDataService;
				// The links are deleted and written through the data service at once, while
				// AttachmentRow.Delete only changes the row in its DataTable. Saving that row
				// change is left to whoever owns the table.
				IntegrationImportAttachmentContextMenu.DeleteExistingLinks(currentDataService, this._model.IntegrationSheetEntryKey);
				this._model.AttachmentRow.Delete();
				this.OnAttachmentActionChanged();
			}
		}
		private void _saveToGoFileRoomMenuItem_Click(object sender, EventArgs e)
		{
			IDataService currentDataService = ServiceManager.CurrentDataService;
			DataRow attachmentRow = this._model.AttachmentRow;
			byte[] attachmentContentData = this.QueryAttachmentContent(currentDataService, attachmentRow.Field<int>(AttachmentEntity.AttachmentContentKey));
			if (attachmentContentData == null)
			{
				return;
			}
			string fileName = this.GenerateAttachmentFileName(attachmentRow);
			// The print form needs an extension, so a name without one stops here with a message.
			// The leading dot is then cut, so ".pdf" becomes "pdf".
			string fileExtension = Path.GetExtension(fileName);
			if (string.IsNullOrEmpty(fileExtension))
			{
				MessageBox.Show(this._parentForm, StringFormatter.Format(TimeAndExpenseEntryStrings.IntegrationImportAttachmentContextMenu_GFRPrintFailure_InvalidFileType, new string[]
				{
					fileName,
					BrandManager.GetString("GoFileRoom", Formatter.CurrentUICulture)
				}), BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}
			fileExtension = fileExtension.Substring(1);
			string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(fileName);
			// The session is created before the firm configuration is checked, so it exists even
			// on the paths that return early below.
			IGoFileRoomSession goFileRoomSession = Utilities.CreateAuthenticatedSession(this._parentForm, null, null);
			// Firm-level setting read as a single scalar. A null, non-string or empty value means
			// no index mapping is configured, and the print is refused.
			string gofileroomConfiguration = currentDataService.QueryScalar(Entities.Firm.DropAllBut(new FieldReference[]
			{
				Fields.GofileroomConfiguration
			})) as string;
			if (string.IsNullOrEmpty(gofileroomConfiguration))
			{
				MessageBox.Show(this._parentForm, StringFormatter.Format(TimeAndExpenseEntryStrings.IntegrationImportAttachmentContextMenu_GFRPrintFailure_IndexMappingNotSet, new string[]
				{
					BrandManager.GetString("GoFileRoom", Formatter.CurrentUICulture)
				}), BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}
			string reportsMappingXml = null;
			string xml = null;
			bool alwaysDisplayGfrDialogForReports = false;
			// The configuration is unpacked into three outputs. The second one, xml, holds the
			// tables read below: "Mapping" for index values and the drawer table for the drawer
			// id.
			Utilities.UnpackMappingXml(gofileroomConfiguration, out reportsMappingXml, out xml, out alwaysDisplayGfrDialogForReports);
			DataSet dataSet = new DataSet
			{
				Locale = CultureInfo.InvariantCulture
			};
			// The DataSet uses the invariant culture so that values in the mapping XML do not
			// depend on the user's locale.
			dataSet.ReadXml(new MemoryStream(Encoding.UTF8.GetBytes(xml)));
			DataTable table = dataSet.Tables["Mapping"];
			// The drawer comes from the mapping data, but the print form may change it, so drawerId
			// is read back from the form after the dialog before it is used for the link.
			string drawerId = Utilities.GetDrawerInfo(dataSet.Tables[Strings.DrawerTable._TableName]).Key;
			if (string.IsNullOrEmpty(drawerId))
			{
				Logger.Warning("Could not read drawer from index mapping data.");
				MessageBox.Show(this._parentForm, StringFormatter.Format(TimeAndExpenseEntryStrings.IntegrationImportAttachmentContextMenu_GFRPrintFailure_InvalidIndexMapping, new string[]
				{
					BrandManager.GetString("GoFileRoom", Formatter.CurrentUICulture)
				}), BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}
			// The resolved values, built from the client key, today's date, the file name stem and
			// the drawer, are copied into a list. This evaluates them once here rather than each
			// time the form enumerates them.
			IEnumerable<IndexMapping> indexesAndValues = new List<IndexMapping>(Utilities.GetResolvedIndexValues(currentDataService, goFileRoomSession, table, this._model.ClientKEY, DateTime.Today, fileNameWithoutExtension, drawerId));
			using (GoFileRoomPrintForm goFileRoomPrintForm = new GoFileRoomPrintForm())
			{
				goFileRoomPrintForm.StartPosition = FormStartPosition.CenterParent;
				goFileRoomPrintForm.DrawerId = drawerId;
				goFileRoomPrintForm.FileBytes = attachmentContentData;
				goFileRoomPrintForm.FileExtension = fileExtension;
				goFileRoomPrintForm.IndexesAndValues = indexesAndValues;
				// The dialog result is not inspected. An empty DocumentId afterwards means nothing
				// was stored, so no link is made and AttachmentUserAction keeps its old value, yet
				// the event below is still raised.
				goFileRoomPrintForm.ShowDialog(this._parentForm);
				string documentId = goFileRoomPrintForm.DocumentId;
				drawerId = goFileRoomPrintForm.DrawerId;
				if (!string.IsNullOrEmpty(documentId))
				{
					this._model.AttachmentUserAction = DisconnectedExportSheetEntry.AttachmentAction.SaveToGoFileRoom;
					this.CreateLinkToGoFileRoom(currentDataService, fileNameWithoutExtension, drawerId, documentId);
				}
			}
			this.OnAttachmentActionChanged();
		}
		private void _saveToFileCabMenuItem_Click(object sender, EventArgs e)
		{
			IDataService currentDataService = ServiceManager.CurrentDataService;
			DataRow attachmentRow = this._model.AttachmentRow;
			byte[] attachmentContentData = this.QueryAttachmentContent(currentDataService, attachmentRow.Field<int>(AttachmentEntity.AttachmentContentKey));
			if (attachmentContentData == null)
			{
				return;
			}
			string filepath = this.GenerateAttachmentFileName(attachmentRow);
			// Only image extensions pass, because SendToFileCabinet decodes the bytes with
			// Image.FromStream.
			if (!IntegrationImportAttachmentContextMenu.CheckFileExtension(filepath, this._imageExtensions))
			{
				MessageBox.Show(this._parentForm, StringFormatter.Format(TimeAndExpenseEntryStrings.IntegrationImportAttachmentContextMenu_FCSPrintFailure_NotAnImage, new string[]
				{
					filepath,
					BrandManager.GetString("FileCabinet_CS", Formatter.CurrentUICulture)
				}), BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}
			string itemName = Path.GetFileNameWithoutExtension(filepath) ?? string.Empty;
			string dataLocation = string.Empty;
			IFileCabinetDrawer fileCabinetDrawer = null;
			// The drawer comes from the client's contact key. A missing ClientKEY, a missing
			// client row or a null contact all leave fileCabinetDrawer null and end with the
			// drawer-not-specified message.
			int? clientKEY = this._model.ClientKEY;
			if (clientKEY.HasValue)
			{
				object contactKey = currentDataService.QueryScalar(Entities.Client.Restrict(Fields.ClientKey == clientKEY.Value).DropAllBut(new FieldReference[]
				{
					Fields.ContactKey
				}));
				if (contactKey != null)
				{
					fileCabinetDrawer = FileCabinetDrawer.CreateDrawer(contactKey);
				}
			}
			if (fileCabinetDrawer == null)
			{
				MessageBox.Show(this._parentForm, StringFormatter.Format(TimeAndExpenseEntryStrings.IntegrationImportAttachmentContextMenu_FCSPrintFailure_DrawerNotSpecified, new string[]
				{
					filepath,
					BrandManager.GetString("FileCabinet_CS", Formatter.CurrentUICulture),
					GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.File, null, null).Singular
				}), BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}
			FileCabinetImageExporter fileCabinetImageExporter = new FileCabinetImageExporter();
			// Written inside the nested delegate and read only after CallWithModalBusyIndicator
			// returns. It stays true unless SendToFileCabinet reports a decoding failure.
			bool saveSuccess = true;
			ThreadTools.CallWithModalBusyIndicator(delegate (ReportProgress progress)
			{
				progress.Invoke(-1, StringFormatter.Format(TimeAndExpenseEntryStrings.IntegrationImportAttachmentContextMenu_AcceptingFCSDialogProgressIndicatorPrompt, new string[]
				{
					BrandManager.GetString("FileCabinet_CS", Formatter.CurrentUICulture)
				}));
				// Invoke moves the export onto this menu's UI thread, while the busy indicator
				// delegate itself may run elsewhere.
				this.Invoke(new MethodInvoker(delegate
				{
					saveSuccess = SendToFileCabinet(attachmentContentData, dataLocation, fileCabinetDrawer, itemName, fileCabinetImageExporter);
				}));
			}, null, this._parentForm, 0, null);
			if (!saveSuccess)
			{
				MessageBox.Show(this._parentForm, StringFormatter.Format(TimeAndExpenseEntryStrings.IntegrationImportAttachmentContextMenu_FCSPrintFailure_ImageIsCorrupt, new string[]
				{
					filepath,
					BrandManager.GetString("FileCabinet_CS", Formatter.CurrentUICulture)
				}), BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}
			// dataLocation was still empty when BeginExport received it. The exporter's actual
			// location is read back here for the link.
			dataLocation = fileCabinetImageExporter.GetCurrentDataLocationPath();
			// The stored item is looked up by drawer id and item name. An empty id means no link
			// is created and the model's action stays unchanged.
			string idForPageGroup = fileCabinetImageExporter.GetIdForPageGroup(fileCabinetDrawer.Id, itemName);
			if (!string.IsNullOrEmpty(idForPageGroup))
			{
				this._model.AttachmentUserAction = DisconnectedExportSheetEntry.AttachmentAction.SaveToFileCabinet;
				this.CreateLinkToFileCabinet(currentDataService, itemName, dataLocation, idForPageGroup);
			}
			this.OnAttachmentActionChanged();
		}
		/// <summary>
		/// Returns false only when the bytes cannot be decoded as an image, which Image.FromStream
		/// signals with ArgumentException. Exceptions from the export calls propagate to the click
		/// handler.
		/// </summary>
		private static bool SendToFileCabinet(byte[] attachmentContentData, string dataLocation, IFileCabinetDrawer fileCabinetDrawer, string itemName, FileCabinetImageExporter fileCabinetImageExporter)
		{
			fileCabinetImageExporter.BeginExport(dataLocation);
			using (MemoryStream memoryStream = new MemoryStream(attachmentContentData))
			{
				Image image;
				try
				{
					image = Image.FromStream(memoryStream);
				}
				catch (ArgumentException ex)
				{
					Logger.Error(ex);
					return false;
				}
				// One document is built from the decoded image, and it is exported to the drawer
				// together with the firm's PeriodEndDate and the drawer's Tin and Email.
				FileCabinetDocument document = fileCabinetImageExporter.CreateExportDocument(image, itemName);
				fileCabinetImageExporter.Export(new FileCabinetDocument[]
				{
					document
				}, fileCabinetDrawer.Id, fileCabinetDrawer.Name, FileCabinetData.ProductIdentifier, FirmSettings.Instance.PeriodEndDate, fileCabinetDrawer.Tin, fileCabinetDrawer.Email);
			}
			fileCabinetImageExporter.EndExport();
			return true;
		}
		private void _saveToFileMenuItem_Click(object sender, EventArgs e)
		{
			IDataService currentDataService = ServiceManager.CurrentDataService;
			DataRow attachmentRow = this._model.AttachmentRow;
			byte[] attachmentContentData = this.QueryAttachmentContent(currentDataService, attachmentRow.Field<int>(AttachmentEntity.AttachmentContentKey));
			if (attachmentContentData == null)
			{
				return;
			}
			using (SaveFileDialog saveFileDialog = new SaveFileDialog())
			{
				// This is the first-use fallback. RestoreDirectory below only resets the process's
				// current directory after the dialog closes and does not affect
				// _lastSaveDirectory.
				saveFileDialog.InitialDirectory = (string.IsNullOrEmpty(this._lastSaveDirectory) ? Path.GetFullPath(AppConfigFile.AppDataPath) : this._lastSaveDirectory);
				saveFileDialog.FileName = this.GenerateAttachmentFileName(attachmentRow);
				saveFileDialog.Title = TimeAndExpenseEntryStrings.IntegrationImportAttachmentContextMenu_SaveFileAsDialogTitle;
				saveFileDialog.Filter = TimeAndExpenseEntryStrings.IntegrationImportAttachmentContextMenu_SaveFileAsFilter;
				saveFileDialog.RestoreDirectory = true;
				// A cancel or an empty name returns without any link, model change or event.
				if (saveFileDialog.ShowDialog(this._parentForm) != DialogResult.OK || string.IsNullOrEmpty(saveFileDialog.FileName))
				{
					return;
				}
				string fullFilePath = saveFileDialog.FileName;
				string fileName = Path.GetFileName(fullFilePath);
				this._lastSaveDirectory = Path.GetDirectoryName(fullFilePath);
				if (!IntegrationImportAttachmentContextMenu.TryWriteFile(fullFilePath, attachmentContentData))
				{
					MessageBox.Show(this._parentForm, TimeAndExpenseEntryStrings.IntegrationImportAttachmentContextMenu_SaveFileAsFailure, BrandManager.GetProductName(Formatter.CurrentUICulture));
					return;
				}
				this._model.AttachmentUserAction = DisconnectedExportSheetEntry.AttachmentAction.SaveToDisk;
				// The link description is only the file name, while its target is the full chosen
				// path.
				this.CreateLinkToFile(currentDataService, fileName, fullFilePath);
				this.OnAttachmentActionChanged();
			}
		}
		/// <summary>
		/// Each of the three link builders deletes the links that LinksControlData.Get loads for
		/// the sheet entry, then creates one link under the same group description. After a save,
		/// the entry carries only the newest link.
		/// </summary>
		private void CreateLinkToFile(IDataService dataService, string linkName, string fullFilePath)
		{
			IntegrationImportAttachmentContextMenu.DeleteExistingLinks(dataService, this._model.IntegrationSheetEntryKey);
			LinksControlData.CreateLink(dataService, LinkType.FileSystemFile, 216, this._model.IntegrationSheetEntryKey, delegate (LinkModel linkModel)
			{
				linkModel.Description = linkName;
				linkModel.Comment = StringFormatter.Format(TimeAndExpenseEntryStrings.IntegrationImportAttachmentContextMenu_AutomaticLinkComment, new string[]
				{
					this._model.IntegrationApplicationDescription
				});
				linkModel.Target = fullFilePath;
				return null;
			}, TimeAndExpenseEntryStrings.IntegrationImportAttachmentContextMenu_AutomaticLinkGroupDescription);
		}
		private void CreateLinkToFileCabinet(IDataService dataService, string linkName, string dataLocationPath, string itemId)
		{
			// The alias is derived from the data location path. A null result becomes an empty
			// string before it is passed to SetFileCabinetTarget.
			string dataPathAlias = new FileCabinetData().GetDataPathAlias(dataLocationPath) ?? string.Empty;
			IntegrationImportAttachmentContextMenu.DeleteExistingLinks(dataService, this._model.IntegrationSheetEntryKey);
			LinksControlData.CreateLink(dataService, LinkType.FileCabinetDocument, 216, this._model.IntegrationSheetEntryKey, delegate (LinkModel linkModel)
			{
				linkModel.Description = linkName;
				linkModel.Comment = StringFormatter.Format(TimeAndExpenseEntryStrings.IntegrationImportAttachmentContextMenu_AutomaticLinkComment, new string[]
				{
					this._model.IntegrationApplicationDescription
				});
				linkModel.SetFileCabinetTarget(dataPathAlias, dataLocationPath, itemId);
				return null;
			}, TimeAndExpenseEntryStrings.IntegrationImportAttachmentContextMenu_AutomaticLinkGroupDescription);
		}
		private void CreateLinkToGoFileRoom(IDataService dataService, string linkName, string drawerId, string documentId)
		{
			IntegrationImportAttachmentContextMenu.DeleteExistingLinks(dataService, this._model.IntegrationSheetEntryKey);
			LinksControlData.CreateLink(dataService, LinkType.GoFileRoomDocument, 216, this._model.IntegrationSheetEntryKey, delegate (LinkModel linkModel)
			{
				linkModel.Description = linkName;
				linkModel.Comment = StringFormatter.Format(TimeAndExpenseEntryStrings.IntegrationImportAttachmentContextMenu_AutomaticLinkComment, new string[]
				{
					this._model.IntegrationApplicationDescription
				});
				// The target records the drawer id as the print form returned it, which may differ
				// from the one taken from the mapping data.
				linkModel.SetGoFileRoomTarget(drawerId, documentId);
				return null;
			}, TimeAndExpenseEntryStrings.IntegrationImportAttachmentContextMenu_AutomaticLinkGroupDescription);
		}
		/// <summary>
		/// FileMode.Create overwrites an existing file of the same name. FileShare.ReadWrite lets
		/// other processes open the file while it is being written.
		/// </summary>
		private static bool TryWriteFile(string filepath, byte[] attachmentContentData)
		{
			try
			{
				using (FileStream fileStream = new FileStream(filepath, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
				{
					using (BinaryWriter binaryWriter = new BinaryWriter(fileStream))
					{
						binaryWriter.Write(attachmentContentData);
						// Only the listed I/O, access and security exceptions become false;
						// others propagate to the caller.
						return true;
					}
				}
			}
			catch (System.Security.SecurityException ex)
			{
				Logger.Info(ex);
			}
			catch (UnauthorizedAccessException ex)
			{
				Logger.Info(ex);
			}
			catch (DirectoryNotFoundException ex)
			{
				Logger.Info(ex);
			}
			catch (NotSupportedException ex)
			{
				Logger.Info(ex);
			}
			catch (IOException ex)
			{
				Logger.Info(ex);
			}
			return false;
		}
		/// <summary>
		/// The links are loaded into a scratch DataSet, marked deleted there, and written back.
		/// Update runs only when something was marked, so an entry without links costs no write.
		/// </summary>
		private static void DeleteExistingLinks(IDataService dataService, int integrationSheetEntryKey)
		{
			DataSet dataSet = new DataSet
			{
				Locale = CultureInfo.InvariantCulture
			};
			LinksControlData.Get(dataService, dataSet, "Integration_Sheet_Entry", integrationSheetEntryKey);
			LinksControlData.DeleteLinkData(dataSet, "Integration_Sheet_Entry", integrationSheetEntryKey);
			if (dataSet.HasChanges())
			{
				dataService.Update(dataSet);
			}
		}
		private void _viewAttachmentMenuItem_Click(object sender, EventArgs e)
		{
			DataRow attachmentRow = this._model.AttachmentRow;
			byte[] attachmentContentData = this.QueryAttachmentContent(ServiceManager.CurrentDataService, attachmentRow.Field<int>(AttachmentEntity.AttachmentContentKey));
			if (attachmentContentData == null)
			{
				return;
			}
			string fileName = this.GenerateAttachmentFileName(attachmentRow);
			// Listed extensions open directly. Any other extension, including none, needs a Yes
			// before the file is written.
			if (!IntegrationImportAttachmentContextMenu.CheckFileExtension(fileName, this._safeExtensions) && MessageBox.Show(this._parentForm, StringFormatter.Format(TimeAndExpenseEntryStrings.IntegrationImportAttachmentContextMenu_ViewAttachmentForUnapprovedFileTypeDialog, new string[]
			{
				fileName
			}), BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) != DialogResult.Yes)
			{
				return;
			}
			string folderPath = TemporaryFolder.Instance.FolderPath;
			// Path.GetFileName keeps only the last path segment of the generated name, so a stored
			// name such as "..\a.txt" becomes "a.txt" in the temporary folder.
			string filePath = Path.Combine(folderPath, Path.GetFileName(fileName));
			// The file is written only when its resolved full path lies directly in the temporary
			// folder. Otherwise, or when the write fails, the same error message is shown.
			if (!IntegrationImportAttachmentContextMenu.IsDirectlyInFolder(folderPath, filePath) || !IntegrationImportAttachmentContextMenu.TryWriteFile(filePath, attachmentContentData))
			{
				MessageBox.Show(this._parentForm, TimeAndExpenseEntryStrings.IntegrationImportAttachmentContextMenu_ViewAttachmentErrorSavingFile, BrandManager.GetProductName(Formatter.CurrentUICulture));
				return;
			}
			try
			{
				// Process.Start with a file path opens the file with its associated program.
				// Launch failures are only logged, and the user sees no message.
				if (File.Exists(filePath))
				{
					Process.Start(filePath);
				}
			}
			catch (Win32Exception ex)
			{
				Logger.Info(ex);
			}
			catch (FileNotFoundException ex)
			{
				Logger.Info(ex);
			}
			catch (ObjectDisposedException ex)
			{
				Logger.Info(ex);
			}
		}
		/// <summary>
		/// Compares full paths case-insensitively after trimming trailing separators. With folder
		/// "C:\Temp\", the file "C:\Temp\a.pdf" gives true, while "C:\Temp\sub\a.pdf" gives false.
		/// </summary>
		private static bool IsDirectlyInFolder(string folderPath, string filePath)
		{
			char[] separators = new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
			string directory = Path.GetDirectoryName(Path.GetFullPath(filePath));
			return directory != null && string.Equals(directory.TrimEnd(separators), Path.GetFullPath(folderPath).TrimEnd(separators), StringComparison.OrdinalIgnoreCase);
		}
		/// <summary>
		/// For "report.pdf", the extension ".PDF" is looked up after upper-casing. A name without
		/// an extension yields "", which matches no entry, so the result is false.
		/// </summary>
		private static bool CheckFileExtension(string filename, IEnumerable<string> extensionList)
		{
			string extension = Path.GetExtension(filename);
			return extension != null && extensionList.Contains(extension.ToUpperInvariant());
		}
		/// <summary>
		/// Returns null when no content row exists or the value is not a byte array, for example
		/// DBNull. The message is shown here, so callers only return.
		/// </summary>
		[CanBeNull]
		private byte[] QueryAttachmentContent(IDataService dataService, int attachmentContentKey)
		{
			Expression expression = Entities.AttachmentContent.Restrict(Fields.AttachmentContentKey == attachmentContentKey).DropAllBut(new FieldReference[]
			{
				Fields.AttachmentContent
			});
			byte[] attachmentContentData = dataService.QueryScalar(expression) as byte[];
			if (attachmentContentData == null)
			{
				MessageBox.Show(this._parentForm, TimeAndExpenseEntryStrings.IntegrationImportAttachmentContextMenu_AttachmentDoesNotExistError, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
			return attachmentContentData;
		}
		private void OnAttachmentActionChanged()
		{
			// Copying the delegate to a local first means a handler removed after the null check
			// cannot cause a null call.
			EventHandler attachmentActionChanged = this.AttachmentActionChanged;
			if (attachmentActionChanged != null)
			{
				attachmentActionChanged(this, EventArgs.Empty);
			}
		}
		/// <summary>
		/// Returns the stored attachment name unchanged when that name, ClientID or
		/// ActivityDescription is empty, or when EntryDate is missing. Otherwise it builds
		/// "ClientID Activity yyyy-MM-dd [comment]" and keeps the stored extension.
		/// </summary>
		private string GenerateAttachmentFileName(DataRow attachmentRow)
		{
			string attachmentName = attachmentRow.Field<string>(AttachmentEntity.AttachmentName);
			if (string.IsNullOrEmpty(attachmentName) || string.IsNullOrEmpty(this._model.ClientID) || string.IsNullOrEmpty(this._model.ActivityDescription) || !this._model.EntryDate.HasValue)
			{
				return attachmentName;
			}
			string extension = Path.GetExtension(attachmentName) ?? string.Empty;
			StringBuilder stringBuilder = new StringBuilder(this._model.ClientID + " " + this._model.ActivityDescription + " " + this._model.EntryDate.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
			if (!string.IsNullOrEmpty(this._model.Comment))
			{
				// The trimmed comment is limited to 40 characters before it is appended.
				stringBuilder.Append(" " + StringTools.Truncate(this._model.Comment.Trim(), 40));
			}
			// Invalid file-name characters are removed from the built stem only. The extension is
			// appended afterwards as taken from the stored name.
			DirectoryTools.RemoveInvalidFileNameCharacters(stringBuilder);
			// The stem is limited so that stem plus extension fit in 160 characters. With ".pdf",
			// the stem may keep at most 156.
			return StringTools.Truncate(stringBuilder.ToString().Trim(), 160 - extension.Length) + extension;
		}
		/// <summary>
		/// The order of AddRange sets the order of the menu items. Captions are left empty here
		/// because ShowDropDown fills them on each call.
		/// </summary>
		private void InitializeComponent()
		{
			this._viewAttachmentMenuItem = new ToolStripMenuItem();
			this._saveToFileCabMenuItem = new ToolStripMenuItem();
			this._saveToGoFileRoomMenuItem = new ToolStripMenuItem();
			this._saveToFileMenuItem = new ToolStripMenuItem();
			this._removeAttachmentMenuItem = new ToolStripMenuItem();
			base.SuspendLayout();
			this._viewAttachmentMenuItem.Name = "_viewAttachmentMenuItem";
			this._viewAttachmentMenuItem.Size = new Size(201, 22);
			this._viewAttachmentMenuItem.Click += this._viewAttachmentMenuItem_Click;
			this._saveToFileCabMenuItem.Name = "_saveToFileCabMenuItem";
			this._saveToFileCabMenuItem.Size = new Size(201, 22);
			this._saveToFileCabMenuItem.Click += this._saveToFileCabMenuItem_Click;
			this._saveToGoFileRoomMenuItem.Name = "_saveToGoFileRoomMenuItem";
			this._saveToGoFileRoomMenuItem.Size = new Size(201, 22);
			this._saveToGoFileRoomMenuItem.Click += this._saveToGoFileRoomMenuItem_Click;
			this._saveToFileMenuItem.Name = "_saveToFileMenuItem";
			this._saveToFileMenuItem.Size = new Size(201, 22);
			this._saveToFileMenuItem.Click += this._saveToFileMenuItem_Click;
			this._removeAttachmentMenuItem.Name = "_removeAttachmentMenuItem";
			this._removeAttachmentMenuItem.Size = new Size(201, 22);
			this._removeAttachmentMenuItem.Click += this._removeAttachmentMenuItem_Click;
			base.Items.AddRange(new ToolStripItem[]
			{
				this._viewAttachmentMenuItem,
				this._saveToFileCabMenuItem,
				this._saveToGoFileRoomMenuItem,
				this._saveToFileMenuItem,
				this._removeAttachmentMenuItem
			});
			base.ResumeLayout(false);
		}
	}
}
