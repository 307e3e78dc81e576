/*
 * Uploads exported files to Solbenor storage through a DraleRenSession that is fetched again on
 * every use. Upload checks the login once. UploadToSolbenor then sends each file of each folder
 * entry through FindOrCreateStorageThenAddDocumentToSolbenor, which resolves or creates the
 * client, project and folder and then calls AddDocumentToSolbenor. On a name conflict
 * AddDocumentToSolbenor asks the feedback manager what to do. Replace looks up the existing
 * document id and updates it; Rename probes numbered names through GetNewSolbenorFilename. Every
 * service call uses the same loop: an Unauthorized RestServiceException triggers one re-login and
 * one retry, and any other failure becomes feedback or a log entry.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using TelveTro.Common;
using TelveTro.Common.Log;
using TelveTro.Common.WebService.RestServices;
using JetBrains.Annotations;
using DraleRen.DTOs.DocumentsServices.Enumerations;
using DraleRen.DTOs.DocumentsServices.Responses;

namespace TelveTro.Practice.Integration.SolbenorDocs
{
	/// <summary>
	/// Wraps Solbenor document calls so that each one is retried once after a fresh login when the
	/// service answers Unauthorized, and failures are reported through the feedback manager instead
	/// of being thrown.
	/// </summary>
	public class PrintToSolbenorRules
	{
		/// <summary>
		/// Called on every access through the DraleRenSession property, so a session replaced
		/// after re-login is picked up by the retry.
		/// </summary>
		private readonly Func<DraleRenSession> _sessionFinder;

		public PrintToSolbenorRules(Func<DraleRenSession> sessionFinder)
		{
			_sessionFinder = sessionFinder;
		}

		/// <summary>
		/// Upload File to a folder, replacing or renaming it on a name conflict
		/// </summary>
		public void AddDocumentToSolbenor([NotNull] IPrintToDraleRenCredentialManager credentialManager, IDraleRenErrorHandler feedbackManager, string folderType, string folderId, string fileName, string filePath)
		{
			// redoUpload limits each call to one re-login retry. retrying stops the finally block
			// from deleting the file that the retried upload still needs.
			var redoUpload = false;
			while (true)
			{
				var retrying = false;
				try
				{
					// Reading DraleRenSession calls _sessionFinder, so a retry after re-login uses
					// the current session.
					var result = DraleRenSession.AddDocument(folderType, folderId, fileName, filePath);
					if (result.Exception != null)
					{
						// If the exception is not a RestServiceException, this cast throws, and
						// the general catch below reports it as a document error.
						var restException = (RestServiceException) result.Exception;
						if (restException.StatusCode == HttpStatusCode.Conflict)
						{
							var fileConflictAction = feedbackManager.GetFileConflictInstruction(fileName);
							switch (fileConflictAction)
							{
								case DraleRenFileConflictAction.Replace:
								case DraleRenFileConflictAction.Rename:
									// Rename takes the extension from filePath, not fileName. The
									// recursive call uploads under the new name and deletes the
									// file itself. An empty name means GetNewSolbenorFilename has
									// already reported the error.
									if (fileConflictAction == DraleRenFileConflictAction.Rename)
									{
										var ext = Path.GetExtension(filePath);
										var rawName = Path.GetFileNameWithoutExtension(fileName);
										var newName = GetNewSolbenorFilename(credentialManager, feedbackManager, folderType, folderId, rawName, ext);
										if (!string.IsNullOrEmpty(newName))
											AddDocumentToSolbenor(credentialManager, feedbackManager, folderType, folderId, newName, filePath);
									}

									if (fileConflictAction == DraleRenFileConflictAction.Replace)
									{
										// Replace finds the existing document's id by the original
										// name and overwrites that document with the local file.
										var getResult = GetDocumentIdFromSolbenor(credentialManager, folderType, folderId, fileName);
										if (getResult.Data != null)
										{
											var updateResult = UpdateDocumentInSolbenor(credentialManager, folderType, folderId, (string) getResult.Data, fileName, filePath);
											if (updateResult.Exception != null)
												AddFeedbackForDocumentError(feedbackManager, fileName, updateResult.Exception);
										}
										else if (getResult.Exception != null)
											AddFeedbackForDocumentError(feedbackManager, fileName, getResult.Exception);
									}
									break;
								default:
									// Any other instruction keeps the existing document and only
									// records an informational note.
									feedbackManager.FeedbackCollector.AddFeedback(-1, FeedbackSeverityLevel.Information, null, null, GetReplaceOrRenameDocumentMessage(fileName));
									break;
							}
						}
						else
							AddFeedbackForDocumentError(feedbackManager, fileName, restException);
					}
					// Every path in the try ends here, including handled conflicts and reported
					// errors; the finally block then deletes the local file.
					return;
				}
				catch (RestServiceException rex)
				{
					if (redoUpload == false)
					{
						if (rex.StatusCode == HttpStatusCode.Unauthorized)
						{
							// If re-login fails, the exception falls through and is reported like
							// any other failure.
							if (credentialManager.EnsureStillLoggedInToSolbenor())
							{
								redoUpload = true;
								retrying = true;
								continue;
							}
						}				
					}

					AddFeedbackForDocumentError(feedbackManager, fileName, rex);
					return;
				}
				catch (Exception ex)
				{
					AddFeedbackForDocumentError(feedbackManager, fileName, ex);
					return;
				}
				finally
				{
					// finally also runs on continue, which is why the retrying flag is needed. On
					// every other exit the local file is deleted, so callers must not reuse
					// filePath.
					if (retrying == false)
						DeleteFile(filePath);
				}
			}
		}

		private static string GetReplaceOrRenameDocumentMessage(string fileName)
		{
			return StringFormatter.Format(IntegrationStrings.DraleRen_DidNotReplaceOrRenameDocument, fileName);
		}

		/// <summary>
		/// The user sees only the general message; the exception text goes to the log.
		/// </summary>
		public static void AddFeedbackForDocumentError(IDraleRenErrorHandler feedbackManager, string fileName, Exception ex = null)
		{
			var generalMessage = StringFormatter.Format(IntegrationStrings.DraleRen_UnableToSendDocument, fileName);
			feedbackManager.GeneralErrorHandler(generalMessage);
			if (ex != null)
				Logger.Error(StringFormatter.Format("Unable to send document: {0} (error: {1})", fileName, ex.Message));
		}

		public static void AddFeedbackForFolderError(IDraleRenErrorHandler feedbackManager, string folderName, Exception ex = null)
		{
			var generalMessage = StringFormatter.Format(IntegrationStrings.DraleRen_UnableToFindOrCreateFolder, folderName);
			feedbackManager.GeneralErrorHandler(generalMessage);
			if (ex != null)
				Logger.Error(StringFormatter.Format("Unable to find or create folder: {0} (error: {1})", folderName, ex.Message));
		}

		/// <summary>
		/// Find ClientFolder, Create if needed, Upload File
		/// </summary>
		/// <returns>The response holding the folderId of the uploaded file.</returns>
		public DraleRen.DTOs.DocumentsServices.Responses.UploadClientDocumentV2ResponseDto FindOrCreateStorageThenAddDocumentToSolbenor([NotNull] IPrintToDraleRenCredentialManager credentialManager, IDraleRenErrorHandler feedbackManager, 
			string clientName, string clientId, string projectName, string folderName, 
			string fileName, string filePath, 
			string entityType, string nationalIdentityKind, string nationalIdentity,
			string emailAddress)
		{
			// Returns null when resolving the folder fails; otherwise returns the folder result
			// even when the upload itself failed.
			DraleRenResult resultContainer;
			UploadClientDocumentV2ResponseDto result = null;
			var redoUpload = false;
			while (true)
			{
				try
				{
					// If the client is not found by id, it is created with the entity and identity
					// details; otherwise the found id is reused.
					var foundClientID = DraleRenSession.FindClient(clientId);
					if (String.IsNullOrEmpty(foundClientID))
					{
						resultContainer = DraleRenSession.FindOrCreateCPF(clientName, clientId, projectName, folderName, entityType, nationalIdentityKind, nationalIdentity, emailAddress);
					}
					else
					{
						resultContainer = DraleRenSession.FindOrCreateCPF(foundClientID, projectName, folderName);
					}		
					
					if (resultContainer.Exception != null)
					{
						AddFeedbackForFolderError(feedbackManager, folderName, resultContainer.Exception);
						return null;
					}
					// The cast assumes Data holds an UploadClientDocumentV2ResponseDto whenever
					// Exception is null.
					result = (UploadClientDocumentV2ResponseDto)resultContainer.Data;
					// AddDocumentToSolbenor handles its own errors and deletes the file, so an upload
					// failure still returns the folder result.
					AddDocumentToSolbenor(credentialManager, feedbackManager, "folders", result.FolderId, fileName, filePath);
				}
				catch (RestServiceException rex)
				{
					if (redoUpload==false)
					{
						if (rex.StatusCode == HttpStatusCode.Unauthorized)
						{
							if (credentialManager.EnsureStillLoggedInToSolbenor())
							{
								redoUpload = true;
								// The retry repeats the whole sequence, starting again from the
								// client lookup.
								continue;
							}
						}
					}
					
					AddFeedbackForDocumentError(feedbackManager, fileName, rex);
				}
				catch (Exception ex)
				{
					AddFeedbackForDocumentError(feedbackManager, fileName, ex);
				}
				// Every path that does not retry leaves the loop here.
				break;
			}

			return result;
		}

		/// <summary>
		/// Find Folder or create it if not found
		/// </summary>
		/// <returns>The (new) folderId</returns>
		public string FindOrCreateFolder([NotNull] IPrintToDraleRenCredentialManager credentialManager, IDraleRenErrorHandler feedbackManager,
			string containerType, string containerId, string folderName)
		{
			var redoUpload = false;

			while (true)
			{
				try
				{
					// Data holds the existing folder's id, or is null or empty when there is no
					// such folder.
					var findResult = DraleRenSession.FolderExists(containerType, containerId, folderName);
					var item = (string) findResult.Data;
					if (!string.IsNullOrEmpty((string) findResult.Data))
						return item; // go found it
					var addResult = DraleRenSession.AddFolder(containerType, containerId, folderName);
					return addResult.Id; // Go create it
				}
				catch (RestServiceException rex)
				{
					if (redoUpload == false)
					{
						if (rex.StatusCode == HttpStatusCode.Unauthorized)
						{
							if (credentialManager.EnsureStillLoggedInToSolbenor())
							{
								redoUpload = true;
								continue;
							}
						}

					}

					AddFeedbackForFolderError(feedbackManager, folderName, rex);
				}
				catch (Exception ex)
				{ // Get out, cannot find container or cannot create folder
					AddFeedbackForFolderError(feedbackManager, folderName, ex);
				}
				// Reached only after a catch has reported the error, so null means failure.
				return null;
			}
		}

		public string GetFirmDocsFolder([NotNull] IPrintToDraleRenCredentialManager credentialManager)
		{
			var redoUpload = false;

			while (true)
			{
				try
				{
					var folders = DraleRenSession.GetFolders();
					// Compares the root type with the enum name case-insensitively by lower-casing
					// both in the invariant culture. Returns null when no folder matches.
					var foundFolder = folders.FirstOrDefault(folder => InvariantCulture.ToLower(folder.RootType) == InvariantCulture.ToLower(FolderRootTypes.FirmTaxAndAccountingLibrary.ToString()));
					return foundFolder?.Id;
				}
				catch (RestServiceException rex)
				{
					
					if (redoUpload == false)
					{
						if (rex.StatusCode == HttpStatusCode.Unauthorized)
						{
							if (credentialManager.EnsureStillLoggedInToSolbenor())
							{
								redoUpload = true;
								continue;
							}
						}

					}
					Logger.Error(rex);
				}
				catch (Exception ex)
				{
					Logger.Error(ex);
				}
				return null;
			}
		}

		public void Upload(IPrintToDraleRenCredentialManager credentialManager, IPrintToDraleRenFeedbackManager feedbackManager, System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<String>> allExportedFiles, ISolbenorPrintingDialogModel model, bool mappingOverrideDialogDesired)
		{
			// The override dialog can abandon the upload before any login is attempted.
			if (mappingOverrideDialogDesired && feedbackManager.DetermineIfSolbenorUploadShouldBeAbandonedAfterProcessingOverrideOpportunity(model))
				return;

			// Login is checked once here; the per-call Unauthorized retries handle a session that
			// expires later.
			if (credentialManager.EnsureStillLoggedInToSolbenor())
				UploadToSolbenor(credentialManager, feedbackManager, allExportedFiles, model);
			else
				feedbackManager.ReportInabilityToBeLoggedInToSolbenor();
		}

		/// <summary>
		/// The Exists check makes a second delete of the same path do nothing, as happens after a
		/// nested rename upload.
		/// </summary>
		private static void DeleteFile(string filepath)
		{
			if (File.Exists(filepath))
				File.Delete(filepath);					
		}

		/// <summary>
		/// Return the first available filename (numbered from 2)
		/// </summary>
		private string GetNewSolbenorFilename([NotNull] IPrintToDraleRenCredentialManager credentialManager, IDraleRenErrorHandler feedbackManager, string folderType, string folderId, string rawName, string ext)
		{
			var stillExists = true;
			var docName = string.Empty;
			var renameIndex = 2;
			var redoUpload = false;
			while (stillExists)
			{
				// For example, rawName "Report" and ext ".pdf" try "Report (2).pdf", then "Report
				// (3).pdf", and so on, returning the first name for which DocumentExists is false.
				docName = rawName + " (" + renameIndex + ")" + ext;
				try
				{
					stillExists = DraleRenSession.DocumentExists(folderType, folderId, docName);					
				}
				catch (RestServiceException rex)
				{
					if (redoUpload == false)
					{
						if (rex.StatusCode == HttpStatusCode.Unauthorized)
						{
							if (credentialManager.EnsureStillLoggedInToSolbenor())
							{
								redoUpload = true;
								// continue skips renameIndex++, so the same name is checked again
								// after re-login. redoUpload is shared by all the checks, so the
								// whole search allows only one re-login.
								continue;
							}
						}

					}
					// Errors are reported under the name without its extension.
					AddFeedbackForDocumentError(feedbackManager, rawName, rex);
					return null;
				}
				catch (Exception ex)
				{
					AddFeedbackForDocumentError(feedbackManager, rawName, ex);
					return null;
				}

				renameIndex++;
			}
			return docName;
		}

		private DraleRenResult GetDocumentIdFromSolbenor([NotNull] IPrintToDraleRenCredentialManager credentialManager, string folderType, string folderId, string fileName)
		{
			var redoUpload = false;
			while (true)
			{
				try
				{
					var result = DraleRenSession.GetIdIfDocumentExists(folderType, folderId, fileName);
					return result;
				}
				catch (RestServiceException rex)
				{
					if (redoUpload == false)
					{
						if (rex.StatusCode == HttpStatusCode.Unauthorized)
						{
							if (credentialManager.EnsureStillLoggedInToSolbenor())
							{
								redoUpload = true;
								continue;
							}
						}

					}

					// Failures are returned inside the result, not thrown, as a new
					// RestServiceException carrying only the message.
					return new DraleRenResult {Exception = new RestServiceException(rex.Message)};
				}
				catch (Exception ex)
				{
					return new DraleRenResult { Exception = new RestServiceException(ex.Message) };
				}
			}
		}

		private DraleRenResult UpdateDocumentInSolbenor([NotNull] IPrintToDraleRenCredentialManager credentialManager, string folderType, string folderId, string fileId, string fileName, string filePath)
		{
			DraleRenResult result;
			var redoUpload = false;
			while (true)
			{
				try
				{
					result = DraleRenSession.UpdateDocument(folderType, folderId, fileId, fileName, filePath);
				}
				catch (RestServiceException rex)
				{
					if (redoUpload == false)
					{
						if (rex.StatusCode == HttpStatusCode.Unauthorized)
						{
							if (credentialManager.EnsureStillLoggedInToSolbenor())
							{
								redoUpload = true;
								continue;
							}
						}

					}

					// Failures are only logged here, and the caller in AddDocumentToSolbenor reports
					// them to the user from the result.
					result = new DraleRenResult { Exception = rex };
					Logger.Error(rex);
				}
				catch (Exception ex)
				{
					result = new DraleRenResult {Exception = ex };
					Logger.Error(ex);
				}
				// Leaves after success or a recorded failure; only the Unauthorized retry loops.
				break;
			}
			return result;
		}

		/// <summary>
		/// Evaluated on every access rather than cached.
		/// </summary>
		private DraleRenSession DraleRenSession => _sessionFinder();

		private void UploadToSolbenor([NotNull] IPrintToDraleRenCredentialManager credentialManager, IDraleRenErrorHandler feedbackManager, System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<String>> exportedFiles, ISolbenorPrintingDialogModel model)
		{
			var rules = this;
			foreach (var folderListModel in model.FolderList)
			{
				// Every folder entry's Id must be a key in exportedFiles, or the dictionary
				// indexer throws.
				var files = exportedFiles[folderListModel.Id];
				foreach (var file in files)
				{
					// The target name is the entry's FileName plus the exported file's extension.
					// Folder1Name and Folder2Name become the project and folder, and the fixed
					// entity and identity kinds matter only when the client has to be created.
					rules.FindOrCreateStorageThenAddDocumentToSolbenor(credentialManager, feedbackManager, folderListModel.ClientName, folderListModel.ClientId, 
						folderListModel.Folder1Name, folderListModel.Folder2Name, folderListModel.FileName + System.IO.Path.GetExtension(file), file,
						// ReSharper disable InconsistentNaming
						"USINDIVIDUAL", "US-SSN", null, null);
						// ReSharper restore InconsistentNaming
				}
			}
		}
	}
}
