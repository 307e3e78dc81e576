using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Security;
using System.Threading;

namespace TelveTro.Common.Log
{
	public abstract class LogFileBase
	{
		private string _logFile;
		private bool _usingEmergencyStream;

		private bool _enabled = true;
		private FileArchiver _archiver;

		private string _user;
		private string _database;
		
		private Hashtable _extendedProperties;

		public abstract void WriteLine(string message, string category);
		protected abstract void WriteRaw(StreamWriter writer, string message);

		/// <summary>
		/// Fallback location under the common application data folder, keeping only the original
		/// file name. On failure, logging is disabled for good and null is returned.
		/// </summary>
		private FileStream OpenEmergencyWriteableStream()
		{
			string basePath;
			FileStream writeableStream = null;
			
			string fileOnly = Path.GetFileName(_logFile);

			basePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\TelveTro\\"  + CommonApplication.ProductName;
			basePath = basePath + "\\" + fileOnly; 

			try
			{
				Directory.CreateDirectory(Path.GetDirectoryName(basePath));
				//read-only streams won't trigger this.
				writeableStream = new FileStream(basePath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.Read);

				// From now on every write goes to the fallback file, since _logFile is replaced.
				_logFile = basePath;

				return writeableStream;
			}
			catch (Exception e)
			{
				_enabled = false;
				Trace.WriteLine(e.ToString());
			}
			return writeableStream;
		}
		/// <summary>
		/// IO and access errors are retried every 50 ms. After more than about 1 second of waiting,
		/// the fallback file is used instead. A missing directory or a security error switches to
		/// the fallback at once. Any other exception is rethrown.
		/// </summary>
		private FileStream OpenWriteableStream()
		{
			FileStream writeableStream = null;
			bool retry = true;
			int timeWaitedInMilliseconds = 0;

			while (retry)
			{
				//assume things will work this time.
				retry = false;
				try
				{
					writeableStream = new FileStream(_logFile, FileMode.OpenOrCreate, FileAccess.Write, FileShare.Read);
				}
				catch (DirectoryNotFoundException e)
				{
					if (_usingEmergencyStream)
						_enabled = false; //mark the logfile as not enabled (stop retrying to open it)
					else
					{
						writeableStream = OpenEmergencyWriteableStream();
						if (writeableStream != null)
							writeableStream.Close();
						writeableStream = null;
						_usingEmergencyStream = true;
						// This call is recursive through WriteLine and WriteToFile. It runs after
						// _usingEmergencyStream is set and after the stream just opened is
						// closed; the loop then reopens the fallback file.
						WriteLine("Opened emergency stream due to the following error:" + e, "ERROR");
						retry = _enabled;
					}
				}
				catch (SecurityException e)
				{
					if (_usingEmergencyStream)
						_enabled = false; //mark the logfile as not enabled (stop retrying to open it)
					else
					{
						writeableStream = OpenEmergencyWriteableStream();
						if (writeableStream != null)
							writeableStream.Close();
						writeableStream = null;
						_usingEmergencyStream = true;
						WriteLine("Opened emergency stream due to the following error:" + e, "ERROR");
						retry = _enabled;
					}
				}
				catch (Exception e)
				{
					//IO and security exceptions are standard for slow networked drives. 
					//Since we're just saving some audit information about the app, no need
					//to bomb the app if writes fail
					if ((e is System.UnauthorizedAccessException) || (e is System.IO.IOException))
					{
						// There are about 21 sleeps of 50 ms before timeWaitedInMilliseconds
						// exceeds 1000.
						int WaitIncrement = 50; // give time to the client and/or server to catch up to us.
						if (timeWaitedInMilliseconds > 1000)
						{
							writeableStream = OpenEmergencyWriteableStream();
							if (writeableStream != null)
								writeableStream.Close();
							writeableStream = null;
							_usingEmergencyStream = true;
							WriteLine("Opened emergency stream due to the following error:" + e, "ERROR");
							retry = _enabled;
						}
						else
						{
							Thread.Sleep(WaitIncrement);
							timeWaitedInMilliseconds += WaitIncrement;
							retry = true;
						}
					}
					else
						throw;
				}
			}
			return writeableStream;
		}
		protected void WriteToFile(string message)
		{
			if (!_enabled)
				return;

			FileStream writeableStream = OpenWriteableStream();

			if (writeableStream == null)
				return; //_enabled will be set to false here

			// An empty stream means a new or rolled file, so the subclass may write a header
			// first.
			if (writeableStream.Length == 0) //Just opened a new StreamWriter
			{
				//'Write' abstract method will take care of itself...we just need to
				//get this new stream set up.
				InitializeNewFile(writeableStream);
			}

			// The file is opened with OpenOrCreate, which starts at offset 0, so the position is
			// moved to the end to append.
			writeableStream.Position = writeableStream.Length; //will append...

			var sw = new StreamWriter(writeableStream);
			WriteRaw(sw, message);
			sw.Flush();
			sw.Close();
		}

		/// <summary>
		/// The check always passes in a constructor, because _logFile is still null.
		/// </summary>
		protected LogFileBase(string logFile)
		{
			if (!(_logFile == null || _logFile.Length == 0))
				throw new ApplicationException("There were multiple attempts to initialize the log file.");

			// Setting this allows static methods in the FileStream class to work correctly and
			// m_LogFile is used throughout this class
			_logFile = logFile;

			// Rolling happens once, at construction. When it fails, the error is logged and the
			// archiver is dropped, so LogFiles then lists only the current file.
			_archiver = new FileArchiver(_logFile);
			try
			{
				var initializer = new FileArchiver.FileInitializer(InitializeNewFile);
				_archiver.ManageArchives(initializer);
			}
			catch (Exception e)
			{
				// This is a virtual call made from the base constructor, so subclass fields may
				// not be initialised yet.
				WriteLine("Unable to manage archives due to the following error:" + e, "ERROR");
				_archiver = null;
			}
		}
		//assumptions: previous  me hod had confirmed a new stream and string was allocated..
		protected virtual void InitializeNewFile(FileStream stream)
		{
		}

		public string User
		{
			get
			{
				if (_user == null)
					_user = "";

				return _user;
			}
			set
			{
				if (value == null)
					_user = "";
				else
					_user = value;
			}
		}
		public string Database
		{
			get
			{
				if (_database == null)
					_database = "";

				return _database;
			}
			set
			{
				if (value == null)
					_database = "";
				else
					_database = value;
			}
		}

		public Hashtable ExtendedProperties
		{
			get
			{
				if (_extendedProperties == null)
				{
					_extendedProperties = new Hashtable();
				}
				return _extendedProperties;
			}
		}

		public FileInfo LogFile
		{
			get 
			{
				if (_logFile == null || _logFile.Length == 0)
					return null;
				return new FileInfo(_logFile);
			}
		}
		// May return a zero-length array
		// It should also contain the original log file that we're managing
		//also, It should be backwards compatible
		//workaround implemented to use an arraylist so we can add the current log file
		//UNLESS the threshold was exceeded (very unlikely) looking for just a complete solution
		//if that CAN'T be reached (very likely) an log file is returned at least
		public FileInfo[] LogFiles
		{
			get
			{
				//Don't need to interlock here since the results are really just a snapshot at a given time.
				var logFiles = new ArrayList();
				//force the file name in the search
				if (!(_logFile == null || _logFile.Length == 0))
					logFiles.Add(new FileInfo(_logFile));

				// If the archiver has not been sucessfully initialized, it will be null
				if (_archiver != null)
				{
					FileInfo[] files = _archiver.ManagedFiles;

					if (files != null)
					{
						if (logFiles.Count == 0) //no added log--unusual but still valid
							logFiles.AddRange(files);
						else
						{
							//manually search for the multiple assignment in this case
							foreach (FileInfo f in files)
							{
								if (!f.FullName.Equals(_logFile, StringComparison.OrdinalIgnoreCase))
									logFiles.Add(f);
							}
						}
					}
				}

				//we'll always add at least the current log file
				var tempFiles = new FileInfo[logFiles.Count];
				logFiles.CopyTo(tempFiles);

				return tempFiles;
			}
		}
	}
}
