using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.IO;
using TelveTro.Common;
using TelveTro.Common.Log;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Settings;

namespace TelveTro.Practice.Integration
{
	/// <summary>
	/// Provides members to perform Integration service tasks.
	/// </summary>
	/// <remarks>
	/// <para>This class is designed to perform processing for a specific Integration
	/// content type, such as ClientStatusEvent. To process more than one content type,
	/// create an instance of this class for each content type.</para>
	/// </remarks>
	/// <threadsafety static="false" instance="false" />
	public class IntegrationService : Component
	{
		private readonly IntegrationContext _context;
		private readonly StringCollection _errors = new StringCollection();

		/// <summary>
		/// Zero by default, so files are sorted as soon as they appear.
		/// </summary>
		private TimeSpan _fileMinimumAge = new TimeSpan(0);

		public const string ImportCopyDataChannelName = "{3c8231e1-b6f5-41a3-bfa1-45b19924b524}";
		public const string SourceFileNamePropertyName = "SourceFileName";

		/// <summary>
		/// Constructs an object for processing a specific type of Integration data.
		/// </summary>
		/// <param name="type">The root XML element of the data to process.</param>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="type"/> is <see langword="null"/> or empty.</exception>
		public IntegrationService(string type)
		{
			ExceptionHelper.ThrowIfTypeInvalid(type);

			_context = new IntegrationContext(type);
		}

		/// <summary>
		/// Occurs when an import session completes successfully.
		/// </summary>
		public event ImportedEventHandler? Imported;

		/// <summary>
		/// Whether or not the service has errors.
		/// </summary>
		/// <remarks>
		/// This should only be checked after performing an operation.
		/// </remarks>
		public bool HasErrors
		{
			get { return _errors.Count > 0; }
		}

		/// <summary>
		/// The errors in the data set.
		/// </summary>
		/// <remarks>
		/// This should only be checked after performing an operation.
		/// Errors are reported here in a user-friendly way.
		/// </remarks>
		public StringCollection Errors
		{
			// Returns a copy, so callers cannot change the service's own errors.
			get
			{
				var sc = new StringCollection();
				HelperMethods.CopyStringCollection(_errors, sc);
				return sc;
			}
		}

		/// <summary>
		/// The amount of time to wait after an Integration file has been modified before processing it.
		/// </summary>
		public TimeSpan FileMinimumAge
		{
			get { return _fileMinimumAge; }
			// Negative values are stored as zero, so OrganizeFiles never receives a negative age.
			set { _fileMinimumAge = value < TimeSpan.Zero ? TimeSpan.Zero : value; }
		}

		/// <summary>
		/// Removes all the Integration files of a type from the Integration Data path on the disk.
		/// </summary>
		/// <remarks>
		/// This method only affects files that are not locked. If a file has been imported
		/// by this service instance, then it is considered locked by this service.
		/// This method does not remove content from the Practice database.
		/// </remarks>
		public static void Purge(string type)
		{
			// Only files already sorted into the type directory are found; files still in the base
			// directory are left alone.
			var files = IntegrationExternalAdapter.FindFiles(type);
			if (files.Length != 0)
			{
				var adapter = new IntegrationExternalAdapter();
				adapter.DeleteFiles(files);
			}
		}

		/// <summary>
		/// Removes the currently supported Integration files from the Integration Data path on the disk.
		/// </summary>
		/// <remarks>
		/// This only affects files that are not locked. If a file has been imported
		/// by this service instance then it is considered locked by this service.
		/// This method does not remove content from the Practice database.
		/// </remarks>
		public static void Purge()
		{
			// Searches the base directory and every subdirectory, including the invalid directory.
			var files = IntegrationExternalAdapter.FindAllFiles();
			if (files.Length != 0)
			{
				var adapter = new IntegrationExternalAdapter();
				adapter.DeleteFiles(files);
			}
		}

		/// <summary>
		/// Whether or not Integration is actively enabled for the firm.
		/// </summary>
		public static bool Enabled => FirmIntegration.IsIntegrationEnabled(ServiceManager.CurrentDataService);

		/// <summary>
		/// Whether or not Integration is specified as allowed.
		/// </summary>
		public static bool Allowed => (bool)FirmSettings.Instance.IsIntegrationAllowed;

		/// <summary>
		/// Processes all the Integration files supported by this service.
		/// </summary>
		/// <returns><see langword="true"/> if all the files were imported; otherwise, <see langword="false"/>.</returns>
		/// <remarks>
		/// The service can open, read, and import up to 5 files at once. If more 
		/// than 5 files are available, a client must call this method one or more
		/// additional times until all the available files are imported.
		/// Check the processed documents' service properties for results.
		/// </remarks>
		public bool ImportAll()
		{
			// Opens at most the configured batch size of locked files per call; files beyond it
			// are skipped until a later call.
			return PerformFileImport(null);
		}

		/// <summary>
		/// Processes a supported Integration file.
		/// </summary>
		/// <param name="file">A supported Integration file to process.</param>
		/// <returns><see langword="true"/> if the file was imported successfully; otherwise, <see langword="false"/>.</returns>
		/// <remarks>Check the processed document's service properties for results.</remarks>
		public bool ImportFile(string file)
		{
			ExceptionHelper.ThrowIfFileInvalid(file);

			return PerformFileImport(file);
		}

		/// <summary>
		/// Imports all the files supported by this service as data set representations.
		/// </summary>
		/// <returns>Data sets of all the files imported, or an empty list if nothing could be imported.</returns>
		public IEnumerable<DataSet> ImportToDataSets()
		{
			// Sorting runs when enumeration starts, not at the call, because this is an iterator.
			PrepareImport();

			var files = IntegrationExternalAdapter.FindFiles(_context.Type);

			if (files.Length == 0)
			{
				yield break;
			}

			_errors.Clear();

			foreach (var document in LoadDocuments(files))
			{
				DataSet ds;
				try
				{
					ds = _context.InternalAdapter.ImportDocumentToDataSet(document);
				}
				catch (IntegrationImportException e)
				{
					// Every file found is archived as invalid, not only the one that failed.
					HandleIntegrationImportException(files, e);
					continue;
				}

				yield return ds;
			}
		}

		/// <summary>
		/// A list of the Integration documents that have been imported.
		/// </summary>
		public IEnumerable<IntegrationDocument> Documents
		{
			get { return _context.Documents; }
		}

		protected void OnImported(ImportedEventArgs e)
		{
			var eh = Imported;
			eh?.Invoke(this, e);
		}

		/// <summary>
		/// Releases the resources used by the service.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && _context != null)
			{
				_context.Dispose();
			}
			base.Dispose(disposing);
		}

		private bool PerformFileImport(string? file)
		{
			// Sorts new files into type directories first, so files that just arrived are found
			// below.
			PrepareImport();

			if (!CanImportType())
			{
				// Files of a type that cannot be imported are deleted instead of being left to
				// build up.
				DeleteAll();
				return false;
			}

			string[] files;

			if (file == null)
			{
				files = IntegrationExternalAdapter.FindFiles(_context.Type);
			}
			else
			{
				file = IntegrationExternalAdapter.FindFile(file, _context.Type);
				if (string.IsNullOrEmpty(file))
				{
					return false;
				}

				files = new[] { file };
			}

			// Finding no files counts as success.
			if (files.Length == 0)
			{
				return true;
			}

			var success = true;

			_errors.Clear();

			try
			{
				// Documents are loaded lazily, one file per loop step, so load errors and import
				// results are interleaved in the error list.
				foreach (var document in LoadDocuments(files))
				{
					if (_context.InternalAdapter.ImportDocument(document))
					{
						RaiseImported();
					}
					else
					{
						if (_context.InternalAdapter.HasErrors)
						{
							HelperMethods.CopyStringCollection(_context.InternalAdapter.Errors, _errors);
						}

						success = false;
					}
				}
			}
			catch (IntegrationImportException e)
			{
				// Any import exception stops the loop and archives every file in this batch as
				// invalid.
				HandleIntegrationImportException(files, e);
				success = false;
			}

			// Runs whether or not the imports succeeded; files that fail to load are archived
			// separately.
			_context.DeleteDocuments();

			return success;
		}

		private void DeleteAll()
		{
			var files = IntegrationExternalAdapter.FindFiles(_context.Type);
			if (files.Length != 0)
			{
				_context.ExternalAdapter.DeleteFiles(files);
			}
		}

		private IEnumerable<IntegrationDocument> LoadDocuments(IEnumerable<string> files)
		{
			if (files == null)
			{
				throw new ArgumentNullException(nameof(files));
			}

			foreach (var file in files)
			{
				// A file that cannot be opened, including one past the batch limit, gives null and
				// is skipped without being archived.
				var ds = DeserializeToDataSet(file);
				if (ds != null)
				{
					IntegrationDocument doc;
					try
					{
						doc = new IntegrationDocument(_context.Type, ds);
					}
					catch (ArgumentException e)
					{
						HandleLoadException(file, e);
						continue;
					}

					// The file is registered with its document before the document is handed out
					// for import.
					_context.AddDocument(file, doc);

					yield return doc;
				}
			}
		}

		private DataSet? DeserializeToDataSet(string file)
		{
			ExceptionHelper.ThrowIfFileInvalid(file);

			DataSet? ds;
			var useX64InOutlook = _context.Type.Equals(IntegrationDataType.SimpleInvoice, StringComparison.OrdinalIgnoreCase);
			// For simple invoices this is an unlocked stream that is closed here; other streams
			// stay open under the adapter's lock until the file is deleted.
			var stream = _context.ExternalAdapter.OpenFile(file, useX64InOutlook);
			if (stream == null)
			{
				return null;
			}

			try
			{
				ds = _context.Transform.TransformXml(stream);
			}
			catch (IntegrationLoadException e)
			{
				HandleLoadException(file, e);
				return null;
			}
			finally
			{
				if (useX64InOutlook)
				{
					stream.Close();
				}
			}

			if (_context.Transform.HasErrors)
			{
				HelperMethods.CopyStringCollection(_context.Transform.Errors, _errors);
			}

			// Records the source path on the IntegrationData table, if present, so later consumers
			// can tell which file a row came from.
			var table = ds.Tables["IntegrationData"];
			if (table != null)
			{
				table.ExtendedProperties[SourceFileNamePropertyName] = file;
			}

			return ds;
		}

		private void HandleLoadException(string file, Exception e)
		{
			if (string.IsNullOrEmpty(file))
			{
				throw new ArgumentException("The file cannot be null or empty.");
			}

			if (e == null)
			{
				throw new ArgumentNullException(nameof(e));
			}

			var error = StringFormatter.Format(
				IntegrationStrings.IntegrationService_CouldNotLoadIntegrationDataForFile, new string[] { _context.Type, Path.GetFileName(file), e.Message });
			if (e.InnerException != null && !string.IsNullOrEmpty(e.InnerException.Message))
			{
				error = error + " " + e.InnerException.Message;
			}
			_errors.Add(error);
			Logger.Info(error);

			// The failing file is archived and deleted, so it is not read again on the next pass.
			_context.ExternalAdapter.ArchiveInvalidFiles(new[] { file });
		}

		private void HandleIntegrationImportException(IEnumerable<string> files, IntegrationImportException e)
		{
			if (e == null)
			{
				throw new ArgumentNullException(nameof(e));
			}

			var error = StringFormatter.Format(
				IntegrationStrings.IntegrationService_CouldNotImportIntegrationData, new string[] { _context.Type, e.Message });
			if (e.InnerException != null && !string.IsNullOrEmpty(e.InnerException.Message))
			{
				error = error + " " + e.InnerException.Message;
			}
			_errors.Add(error);
			Logger.Info(error);

			_context.ExternalAdapter.ArchiveInvalidFiles(files);
		}

		private bool CanImportType()
		{
			// ClientNoteInteraction is imported only when client management is licensed; every
			// other type is always allowed.
			if (_context.Type.Equals(IntegrationDataType.ClientNoteInteraction, StringComparison.OrdinalIgnoreCase)
					&& !ServiceManager.CurrentDataService.License.IsClientManagementEnabled)
			{
				return false;
			}

			return true;
		}

		private void RaiseImported()
		{
			// The copy is made only when there are subscribers, and each handler sees the same
			// copy, which is safe from the next import's clear.
			if (Imported != null)
			{
				var ds = _context.InternalAdapter.DataSet.Copy();
				OnImported(new ImportedEventArgs(ds, _context.Type));
			}
		}

		private void PrepareImport()
		{
			IntegrationExternalAdapter.OrganizeFiles(_fileMinimumAge);
		}
	}
}
