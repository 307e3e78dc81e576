using System.Globalization;
using System.IO;

namespace TelveTro.Common.Log
{
	// Use this class to host a generic to manage a file's physical relationship bewtween subsequent backup versions.
	[System.Runtime.InteropServices.ComVisible(false)]
	public class FileArchiver
	{
		private string _fileNameOnly;
		private string _filePath;
		private string _filePathSlash;
		private int _maxArchives = 5;
		private int _sizeThreshold = 100000;
		public delegate void FileInitializer(FileStream stream);

		// fileName consists of the entire path of the file
		public FileArchiver(string filePath)
		{
			// _filePathSlash keeps the directory with its trailing separator so archive names can
			// be built by plain concatenation.
			_filePath = Path.GetDirectoryName(filePath);
			_fileNameOnly = Path.GetFileName(filePath);
			_filePathSlash = filePath.Substring(0, filePath.Length - _fileNameOnly.Length);
			// A bare file name has no directory part, so the current directory is used for both
			// the search and the concatenated paths.
			if (_filePathSlash.Length == 0)
			{
				_filePath = ".";
				_filePathSlash = ".\\";
			}
			else
				_filePath = _filePathSlash.Substring(0, _filePathSlash.Length - 1);
		}
		/// <summary>
		/// Capped at 999 because backup suffixes are formatted with three digits; values of 999 or
		/// more become 999.
		/// </summary>
		public int MaxArchives
		{
			get { return _maxArchives; }
			// we don't want to bump into the '999' character limit
			set
			{
				if (value < 999)
					_maxArchives = value;
				else
					_maxArchives = 999;
			}
		}
		// size in bytes that triggers rolling to a backup file
		public int SizeThreshold
		{
			get { return _sizeThreshold; }
			set { _sizeThreshold = value; }
		}

		/// <summary>
		/// Creates the file if absent and closes it at once; the result is not checked.
		/// </summary>
		protected virtual void InitializeNewFile()
		{
			// here, we just want to get something out there and not have to mess with a return value to determine success
			var f = new FileStream(_filePathSlash + _fileNameOnly, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
			f.Close();
		}

		/// <summary>
		/// The prefix search also matches unrelated files that merely start with the same name, as
		/// well as the live file itself.
		/// </summary>
		public FileInfo[] ManagedFiles
		{
			get
			{
				var d = new DirectoryInfo(_filePath);
				var efi = d.GetFiles(_fileNameOnly + "*");
				return efi;
			}
		}

		/// <summary>
		/// Rolls only when the live file exceeds SizeThreshold; a missing or small file is left
		/// untouched.
		/// </summary>
		public void ManageArchives(FileInitializer initializer)
		{
			bool previousFilePresent;
			string filePathAndName;

			if (_filePath.Length > 0)
			{
				if (!Directory.Exists(_filePath))
				{
					Directory.CreateDirectory(_filePath);
				}
			}
			filePathAndName = _filePathSlash + _fileNameOnly;
			// Here's an obvious restriction--we're expecting fileName to be a simple fileopath string;

			previousFilePresent = File.Exists(filePathAndName);

			if (previousFilePresent)
			{
				var fileInfo = new FileInfo(filePathAndName);
				//if file is bigger than a certain threshold,
				//find/create a new file to use and assert it as the log file.
				if (fileInfo.Length > SizeThreshold)
				{
					// With MaxArchives 5 the slot .005 is deleted, then .004 moves to .005, and so
					// on down to .000 moving to .001, and the live file becomes .000.
					int archiveCounter = MaxArchives;

					//eliminate whatever was the oldest log in our library
					string thisShouldRollOff = CreateBackupfilePath(filePathAndName, archiveCounter);

					if (File.Exists(thisShouldRollOff))
					{
						//delete the oldest archive..we don't need it any more.
						File.Delete(thisShouldRollOff);
					}

					// Shifting runs from the highest slot downward so that each MoveTo targets a
					// slot that has already been vacated.
					archiveCounter--;
					while (archiveCounter >= 0)
					{
						//starting with the last 'last' log working our way down
						//make a new name--all backup files follow a pattern...
						string oldBackupFilePath = CreateBackupfilePath(filePathAndName, archiveCounter);

						if (File.Exists(oldBackupFilePath))
						{
							//move it down the line
							var currentBackupFileInfo = new FileInfo(oldBackupFilePath);
							currentBackupFileInfo.MoveTo(CreateBackupfilePath(filePathAndName, archiveCounter + 1));
						}

						archiveCounter--;
					}
					// Move the current log file over to the first archived slot
					fileInfo.MoveTo(CreateBackupfilePath(filePathAndName, 0));

					//presist new log file
					var stream = new FileStream(_filePathSlash + _fileNameOnly, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
					// The initializer gets the fresh empty stream, so headers can be written
					// before any message.
					if (initializer != null) initializer(stream);
					stream.Close();
				}
			}
		}

		/// <summary>
		/// For example, log.txt with 7 gives log.txt.007; the invariant culture keeps the digits
		/// ASCII.
		/// </summary>
		private static string CreateBackupfilePath(string filePath, int extension)
		{
			return filePath + string.Format(
				CultureInfo.InvariantCulture,
				".{0:000}",
				extension);
		}

	}
}
