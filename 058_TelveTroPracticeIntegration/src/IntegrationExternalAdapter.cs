using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Security;
using System.Xml;
using TelveTro.Common;
using TelveTro.Common.Log;
using TelveTro.Practice.AppCommon;
using JetBrains.Annotations;

namespace TelveTro.Practice.Integration
{
	/// <summary>
	/// Moves, opens, locks and deletes integration files on disk, keeping one LockFile per opened
	/// file until the file is deleted or the adapter is disposed.
	/// </summary>
	internal class IntegrationExternalAdapter : Component
	{
		private readonly StringCollection _errors = new StringCollection();

		/// <summary>
		/// Keyed by the full path from GetFullFilePath, so every lookup must pass through the same
		/// resolution or it will miss the entry.
		/// </summary>
		private readonly Hashtable _locks = new Hashtable();

		/// <summary>
		/// Releases the resources used by the adapter.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			// Closes every file still locked when the adapter is disposed; the table is emptied so
			// a second Dispose finds nothing to release.
			if (disposing && _locks != null)
			{
				foreach (LockFile? lf in _locks.Values)
				{
					if (lf != null)
					{
						lf.Dispose();
					}
				}

				_locks.Clear();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Finds a file on the disk.
		/// </summary>
		/// <param name="file">The fully qualified or relative path of an Integration file.</param>
		/// <param name="type">The root element type for the Integration document.</param>
		/// <returns>A fully qualified path to the file, or an empty string.</returns>
		/// 
		/// <remarks>
		/// IntegrationExternalAdapter.OpenFile only supports fully qualified paths. A
		/// client that obtains files from FindFile or FindFiles should always use the
		/// returned path to open the file.
		/// </remarks>
		/// 
		/// <exception cref="ArgumentOutOfRangeException">
		/// <para><paramref name="file"/> is <see langword="null"/> or empty.</para>
		/// -or-
		/// <para><paramref name="type"/> is <see langword="null"/> or empty.</para>
		/// </exception>
		public static string FindFile(string file, string type)
		{
			// Both arguments are checked before touching the disk, so an empty type never turns
			// into a search of the base directory.
			ExceptionHelper.ThrowIfFileInvalid(file);
			ExceptionHelper.ThrowIfTypeInvalid(type);

			// Lookup order is the path as given, then the type directory, then the base
			// integration directory; the first match wins.
			if (File.Exists(file))
			{
				return file;
			}

			// Only the file name is kept here, so a path pointing elsewhere is still found once it
			// has been sorted into its type directory.
			var path = Path.Combine(GetTypeDirectory(type), Path.GetFileName(file));

			if (File.Exists(path))
			{
				return path;
			}

			path = Path.Combine(GetIntegrationDirectory(), Path.GetFileName(file));

			if (File.Exists(path))
			{
				return path;
			}

			return string.Empty;
		}

		/// <summary>
		/// Obtains a list of all the Integration files in an integration data path.
		/// </summary>
		/// <param name="type">A specific type of file to find.</param>
		/// <returns>The names of all the files found.</returns>
		/// 
		/// <remarks>
		/// Searching for files only returns a fully qualified path for each discovered file.
		/// This path should be used with OpenFile, because OpenFile only supports fully
		/// qualified paths for opening a file.
		/// </remarks>
		/// 
		/// <exception cref="ArgumentOutOfRangeException">
		/// <para><paramref name="type"/> is <see langword="null"/> or empty.</para>
		/// </exception>
		public static string[] FindFiles(string type)
		{
			ExceptionHelper.ThrowIfTypeInvalid(type);

			return FindFiles(type, false);
		}

		/// <summary>
		/// Obtains a list of all the Integration files in an integration data path.
		/// </summary>
		/// <returns>The names of all the files found.</returns>
		public static string[] FindAllFiles()
		{
			// A null type selects the base directory, and subdirectories are searched, so files
			// already sorted into type folders are included.
			return FindFiles(null, true);
		}

		/// <summary>
		/// Opens an Integration file.
		/// </summary>
		/// <param name="file">A fully qualified path to an Integration file.</param>
		/// <param name="isSimpleInvoice">Whether or not the Integration file is a Simple Invoice. If so, the file is opened for reading without being locked.</param>
		/// <returns>A data stream for reading the data from the file, or <see langword="null"/> if the file could not be opened.</returns>
		/// 
		/// <remarks>
		/// <para>This method returns <see langword="null"/> when the maximum number of files
		/// have been locked and opened. In that scenario a client can handle the limitation in
		/// different ways. For example, the client can simply try to open the file at a later
		/// time. Or, the client can close one or more files by using the
		/// <see cref="DeleteFiles"/> method to close and delete the files it has opened.</para>
		/// <para>This method only supports fully qualified paths. To specify a relative path
		/// or just to ensure that the path exists, use <see cref="FindFile"/> or
		/// <see cref="FindFiles"/> to obtain a fully qualified path.</para>
		/// </remarks>
		/// 
		/// <exception cref="ArgumentOutOfRangeException">
		/// <para><paramref name="file"/> is <see langword="null"/> or empty.</para>
		/// </exception>
		/// <exception cref="PathTooLongException">
		/// <para>The specified path, file name, or both exceed the system-defined maximum
		/// length. For example, for a system that uses NTFS, a path cannot exceed 32,000
		/// characters in length.</para>
		/// </exception>
		/// <exception cref="InvalidOperationException">
		/// <para>Failed to open the file for some unexpected reason.</para>
		/// </exception>
		[CanBeNull]
		public Stream OpenFile(string file, bool isSimpleInvoice)
		{
			ExceptionHelper.ThrowIfFileInvalid(file);

			// A missing file is recorded in the error list and logged by GetFullFilePath before
			// null is returned here.
			file = GetFullFilePath(file);
			if (file == null)
			{
				return null;
			}

			// Simple invoice files skip the lock table and the batch limit; the caller owns the
			// returned stream and must close it.
			if (isSimpleInvoice)
			{
				var stream = default(FileStream);

				try
				{
					stream = File.Open(file, FileMode.Open, FileAccess.Read, FileShare.Read);
				}
				catch (IOException)
				{
				}
				return stream;
			}

			// The batch limit counts only locked files; with the default of 5, a sixth open
			// returns null until DeleteFiles releases one.
			if (_locks.Count >= AppConfigFile.GetKeyData("IntegrationFileBatchSize", 5))
			{
				return null;
			}

			// Reuses the lock for a file already opened by this adapter instead of creating a
			// second lock on the same path.
			var fl = FindLockFile(file);
			if (fl == null)
			{
				fl = new LockFile(file);
			}

			try
			{
				// The lock must be held before the stream is opened; if either step fails, the
				// lock file is disposed and nothing is added to the table.
				if (fl.TryObtainLock() && fl.TryOpenDataStream())
				{
					AddLockFile(file, fl);

					// Rewinds the stream so a file opened a second time is read again from the
					// start.
					fl.DataStream.Position = 0;

					return fl.DataStream;
				}

				fl.Dispose();
				return null;
			}
			catch (ObjectDisposedException)
			{
				// A disposed lock file is dropped from the table so the next open creates a new
				// one.
				RemoveLockFile(file);
				return null;
			}
		}

		/// <summary>
		/// Deletes a group of Integration files from the disk.
		/// </summary>
		/// <param name="files">Fully qualified paths to the files to delete.</param>
		/// <returns><see langword="true"/> if all files in <paramref name="files"/> are successfully deleted, or <see langword="false"/> if one or more of the files cannot be deleted.</returns>
		/// 
		/// <remarks>
		/// This method thoroughly attempts to delete all of the files, continuing even if
		/// some of the files cannot be deleted, and returns <see langword="false"/> when
		/// one or more files cannot be deleted for any reason.
		/// </remarks>
		/// 
		/// <exception cref="ArgumentNullException">
		/// <paramref name="files"/> is <see langword="null"/>.
		/// </exception>
		public bool DeleteFiles(IEnumerable<string> files)
		{
			if (files == null)
			{
				throw new ArgumentNullException(nameof(files));
			}

			var success = true;

			// Every file is attempted even after a failure; one failure makes the whole result
			// false.
			foreach (var s in files)
			{
				if (!DeleteFile(s))
				{
					success = false;
				}
			}

			return success;
		}

		/// <summary>
		/// Organizes all of the files in the integration directory into directories by file type.
		/// </summary>
		/// <param name="minimumAge">Only move files that have an age that is the same or older than the specified age.</param>
		public static void OrganizeFiles(TimeSpan minimumAge)
		{
			// A negative age is rejected because every file would otherwise qualify, including
			// ones still being written.
			if (minimumAge < TimeSpan.Zero)
			{
				throw new ArgumentException(nameof(minimumAge));
			}

			var baseDirectory = GetIntegrationDirectory();
			if (string.IsNullOrEmpty(baseDirectory))
			{
				return;
			}

			try
			{
				var diBase = new DirectoryInfo(baseDirectory);

				var xmlFiles = diBase.GetFiles("*.xml");

				foreach (var fileInfo in xmlFiles)
				{
					// Files younger than the minimum age stay in the base directory until a later
					// pass.
					if (FileIsOfMinimumAge(fileInfo, minimumAge))
					{
						// Empty files are deleted outright rather than moved to the invalid
						// directory.
						if (fileInfo.Length == 0)
						{
							fileInfo.Delete();
						}
						else
						{
							var type = string.Empty;

							try
							{
								type = IdentifyFileType(fileInfo);
							}
							catch (IntegrationLoadException)
							{
								type = string.Empty;
							}

							if (string.IsNullOrEmpty(type))
							{
								HandleInvalidFileWhileOrganizing(fileInfo);
							}
							else
							{
								var typeDirectory = GetTypeDirectory(baseDirectory, type);
								// If the type directory cannot be created, the file stays where it
								// is and is retried on the next pass.
								if (!string.IsNullOrEmpty(typeDirectory))
								{
									MoveFileWhileOrganizing(fileInfo, typeDirectory);
								}
							}
						}
					}
				}
			}
			catch (UnauthorizedAccessException e)
			{
				Logger.Info(e.Message);
			}
			catch (IOException e)
			{
				Logger.Info(e.Message);
			}
		}

		/// <summary>
		/// Archives the Integration files in the invalid Integration Data directory.
		/// </summary>
		/// <param name="files">Fully qualified paths to the files to archive.</param>
		public void ArchiveInvalidFiles(IEnumerable<string> files)
		{
			if (files == null)
			{
				return;
			}

			var invalidDirectory = GetInvalidDirectory();
			// The files are still deleted below even when the invalid directory is unavailable, so
			// they are lost rather than archived.
			if (string.IsNullOrEmpty(invalidDirectory))
			{
				Logger.Info("The invalid directory was not found and could not be created.");
			}

			foreach (var file in files)
			{
				if (string.IsNullOrEmpty(file))
				{
					continue;
				}

				// The stream must be closed before the copy, because a locked file cannot be read
				// by File.Copy.
				var lockFile = FindLockFile(file);
				if (lockFile != null)
				{
					CloseLockFileDataStream(lockFile);
				}

				try
				{
					if (!string.IsNullOrEmpty(invalidDirectory))
					{
						// Overwrites any earlier archive that has the same file name.
						File.Copy(file, Path.Combine(invalidDirectory, Path.GetFileName(file)), true);
					}
				}
				catch (IOException e)
				{
					Logger.Info(e.Message);
				}
				catch (UnauthorizedAccessException e)
				{
					Logger.Info(e.Message);
				}
			}

			// Deletion runs after archiving and also releases the locks; copy failures do not
			// prevent deletion.
			DeleteFiles(files);
		}

		private static string[] FindFiles(string ofType, bool includingSubDirectories)
		{
			// An empty type means the base directory; any other value means that type's directory,
			// which is created if it is missing.
			var directory = string.IsNullOrEmpty(ofType) ? GetIntegrationDirectory() : GetTypeDirectory(ofType);
			if (string.IsNullOrEmpty(directory))
			{
				Logger.Info("A path to search for Integration files was not found and/or could not be created.");
				return new string[0];
			}

			string[]? files = null;

			try
			{
				var di = new DirectoryInfo(directory);
				files = Array.ConvertAll(di.GetFiles("*.xml", includingSubDirectories ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly), fi => fi.FullName);
			}
			catch (UnauthorizedAccessException e)
			{
				Logger.Info(e.Message);
			}
			catch (IOException e)
			{
				Logger.Info(e.Message);
			}

			// Access or IO errors are logged and give an empty array, so callers never receive
			// null.
			if (files == null)
			{
				return new string[0];
			}

			return files;
		}

		private static string GetUniqueFileName()
		{
			// A GUID name keeps a moved file from overwriting one of the same name already in the
			// type directory.
			return StringFormatter.Format("{0}.xml", Guid.NewGuid().ToString("D", CultureInfo.InvariantCulture));
		}

		private string GetFullFilePath(string file)
		{
			// A relative name is resolved only against the integration data path, not against the
			// type directories.
			if (!File.Exists(file))
			{
				file = Path.Combine(HelperMethods.IntegrationDataPath, file);
				if (!File.Exists(file))
				{
					var error = StringFormatter.Format(
						IntegrationStrings.IntegrationExternalAdapter_FileDoesNotExist, new string[] { file });
					_errors.Add(error);
					Logger.Info(error);
					return null;
				}
			}

			return file;
		}

		private bool DeleteFile(string file)
		{
			try
			{
				file = GetFullFilePath(file);
				if (file == null)
				{
					return false;
				}

				// The stream is closed, the lock released and the table entry removed before
				// deleting, because a file held open cannot be deleted.
				var lockFile = FindLockFile(file);
				try
				{
					if (lockFile != null)
					{
						CloseLockFileDataStream(lockFile);
						lockFile.Dispose();
						RemoveLockFile(file);
					}
				}
				finally
				{
					File.Delete(file);
				}

				return true;
			}
			catch (UnauthorizedAccessException e)
			{
				Logger.Info(e.Message);
			}
			catch (IOException e)
			{
				Logger.Info(e.Message);
			}
			return false;
		}

		private void AddLockFile(string file, LockFile lf)
		{
			file = GetFullFilePath(file);
			// The first lock registered for a path is kept, and a later one for the same path is
			// ignored.
			if (file != null && !_locks.ContainsKey(file))
			{
				_locks[file] = lf;
			}
		}

		private void RemoveLockFile(string file)
		{
			file = GetFullFilePath(file);
			if (file != null && _locks.ContainsKey(file))
			{
				_locks.Remove(file);
			}
		}

		private LockFile? FindLockFile(string file)
		{
			file = GetFullFilePath(file);
			if (file != null)
			{
				// A path that is not in the table gives null from the Hashtable indexer, so no key
				// check is needed.
				var lockFile = (LockFile)_locks[file];
				return lockFile;
			}
			return null;
		}

		private static void CloseLockFileDataStream(LockFile lf)
		{
			if (lf.DataStream != null)
			{
				try
				{
					lf.DataStream.Close();
				}
				catch (ObjectDisposedException e)
				{
					Logger.Info(e.Message);
				}
			}
		}

		private static string IdentifyFileType(FileInfo fileInfo)
		{
			// The file is opened only to read its type and is closed before any move, so MoveTo
			// does not fail on a handle held here.
			using (var fs = fileInfo.OpenRead())
			{
				var type = FindFirstTypeInStream(fs, IntegrationDataType.GetWellKnownTypeNames().ToArray());
				return type;
			}
		}

		private static bool FileIsOfMinimumAge(FileSystemInfo fileInfo, TimeSpan minimumAge)
		{
			// Uses the later of write time and creation time, so a file copied in with an old
			// write time still waits its full age.
			var lastTime = fileInfo.LastWriteTimeUtc > fileInfo.CreationTimeUtc ? fileInfo.LastWriteTimeUtc : fileInfo.CreationTimeUtc;
			var fileAge = DateTime.UtcNow - lastTime;

			// A time later than now, for example from clock skew, never counts as old enough.
			if (fileAge < TimeSpan.Zero)
			{
				return false;
			}

			return fileAge >= minimumAge;
		}

		private static string FindFirstTypeInStream(Stream stream, params string[] types)
		{
			if (stream == null)
			{
				throw new ArgumentNullException(nameof(stream));
			}

			if (!stream.CanRead)
			{
				throw new ArgumentException("The input stream is not readable.", nameof(stream));
			}

			// An empty stream has no type and gives an empty string without reading.
			if (stream.Length == 0)
			{
				return string.Empty;
			}

			if (types == null)
			{
				throw new ArgumentNullException(nameof(types));
			}

			if (types.Length == 0)
			{
				return string.Empty;
			}

			var settings = new XmlReaderSettings();
			// The caller owns the stream, so disposing the reader must not close it.
			settings.CloseInput = false;
			settings.IgnoreComments = true;
			settings.IgnoreProcessingInstructions = true;
			settings.IgnoreWhitespace = true;
			using (var reader = XmlReader.Create(stream, settings))
			{
				try
				{
					// Moves to the root element; the loop then looks only at its direct children,
					// at depth 1.
					reader.MoveToContent();

					while (reader.Read())
					{
						if (ReaderHasFoundTypeName(reader, types))
						{
							return reader.LocalName;
						}
					}
				}
				catch (XmlException e)
				{
					// XML errors are wrapped so callers need to catch only
					// IntegrationLoadException.
					throw new IntegrationLoadException(IntegrationStrings.IntegrationExternalAdapter_InputStreamContentNotXml, e);
				}
			}

			return string.Empty;
		}

		/// <summary>
		/// Matches an element at depth 1 whose local name is exactly one of the types; matching is
		/// case-sensitive and ignores the namespace.
		/// </summary>
		private static bool ReaderHasFoundTypeName(XmlReader reader, string[] types)
		{
			return reader.Depth == 1 && reader.NodeType == XmlNodeType.Element
				&& !string.IsNullOrEmpty(reader.LocalName) && !(Array.IndexOf(types, reader.LocalName) == -1);
		}

		private static string GetTypeDirectory(string type)
		{
			var baseDirectory = GetIntegrationDirectory();
			if (string.IsNullOrEmpty(baseDirectory))
			{
				return string.Empty;
			}

			return GetTypeDirectory(baseDirectory, type);
		}

		/// <summary>
		/// Creates the directory when it is missing; an empty string means it could not be created
		/// and callers must check for that.
		/// </summary>
		private static string GetTypeDirectory(string root, string type)
		{
			var path = Path.Combine(root, type);
			if (!Directory.Exists(path))
			{
				var created = DirectoryTools.CreateDirectorySafely(path);

				if (!created.Item1)
				{
					path = string.Empty;
				}
			}

			return path;
		}

		private static string GetInvalidDirectory()
		{
			var baseDirectory = GetIntegrationDirectory();
			if (string.IsNullOrEmpty(baseDirectory))
			{
				return string.Empty;
			}

			var invalidDirectory = Path.Combine(baseDirectory, "Invalid");
			if (!Directory.Exists(invalidDirectory))
			{
				var created = DirectoryTools.CreateDirectorySafely(invalidDirectory);

				if (!created.Item1)
				{
					invalidDirectory = string.Empty;
				}
			}

			return invalidDirectory;
		}

		/// <summary>
		/// Returns empty when the path is unset or missing, and never creates the base directory.
		/// </summary>
		private static string GetIntegrationDirectory()
		{
			var baseDirectory = HelperMethods.IntegrationDataPath;
			if (string.IsNullOrEmpty(baseDirectory))
			{
				Logger.Info("The Integration data path is empty.");
				return string.Empty;
			}

			if (!Directory.Exists(baseDirectory))
			{
				Logger.Info("The Integration data path does not exist or is inaccessible: " + baseDirectory + ".");
				return string.Empty;
			}

			return baseDirectory;
		}

		private static void HandleInvalidFileWhileOrganizing(FileInfo file)
		{
			if (file == null)
			{
				throw new ArgumentNullException(nameof(file));
			}

			var directory = GetInvalidDirectory();
			try
			{
				// With no invalid directory available, the unreadable file is deleted so it is not
				// examined again on every pass.
				if (string.IsNullOrEmpty(directory))
				{
					Logger.Info("The invalid directory could not be found or created.");
					file.Delete();
				}
				else
				{
					var archivedFilePath = Path.Combine(directory, file.Name);
					// An earlier archived file with the same name is replaced.
					if (File.Exists(archivedFilePath))
					{
						File.Delete(archivedFilePath);
					}

					file.MoveTo(archivedFilePath);
				}
			}
			catch (UnauthorizedAccessException e)
			{
				Logger.Info("The invalid file could not be archived or deleted. " + e.Message);
			}
			catch (SecurityException e)
			{
				Logger.Info("The invalid file could not be archived or deleted. " + e.Message);
			}
			catch (IOException)
			{
			}
		}

		private static void MoveFileWhileOrganizing(FileInfo file, string toDirectory)
		{
			var path = Path.Combine(toDirectory, file.Name);
			if (File.Exists(path))
			{
				path = Path.Combine(toDirectory, GetUniqueFileName());
			}

			try
			{
				file.MoveTo(path);
			}
			catch (UnauthorizedAccessException e)
			{
				Logger.Info("The file could not be moved to its type folder. " + e.Message);
			}
			catch (SecurityException e)
			{
				Logger.Info("The file could not be moved to its type folder. " + e.Message);
			}
			catch (IOException)
			{
			}
		}
	}
}
