/*
 * Static helpers for online bill pay file handling: opening a browser at an address, loading a
 * whole file into memory, and extracting a zip archive into one folder. File problems are rethrown
 * as ArgumentException with a resource message and the original exception inside.
 */
namespace TelveTro.Practice.Core.Facade.OnlineBillPay
{
	using System;
	using System.Diagnostics;
	using System.IO;
	using ICSharpCode.SharpZipLib.Zip;

	public static class PODUtility
	{
		/// <summary>
		/// This field is shared by every caller in the process and is set only by the first call
		/// that gets a Process back.
		/// </summary>
		private static Process _browserProcess;

		/// <summary>
		/// Opens the browser to a target URL.
		/// Only allows one browser instance to be opened per Practice session
		/// </summary>
		/// <param name="arg">The URL to open</param>
		public static void OpenBrowser(string arg)
		{
			if (_browserProcess == null)
			{
				// Process.Start returns null when no new process is started; in that case the
				// field stays null and the next call starts again.
				_browserProcess = Process.Start(arg);
			}
			else
			{
				// Later calls assign a new StartInfo to the stored Process object rather than
				// calling Start.
				_browserProcess.StartInfo = new ProcessStartInfo(arg);
			}
		}

		/// <summary>
		/// Reads a file from the filesystem into a byte array
		/// </summary>
		/// <param name="filePath">The full name (including path) of the file to open</param>
		/// <returns>The contents of the file represented as an array of bytes</returns>
        public static byte[] GetFileBytes(string filePath)
        {
            // A null or empty path returns null instead of throwing.
            if (string.IsNullOrEmpty(filePath))
            {
                return null;
            }
            try
            {
                using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    using (BinaryReader reader = new BinaryReader(fileStream))
                    {
                        // The buffer is sized from the stream length and filled in a loop, because
                        // one Read may return fewer bytes than asked. The loop stops when the
                        // buffer is full or Read returns 0.
                        Byte[] lnByte = new Byte[fileStream.Length];
                        int offset = 0;
                        int numBytesToRead;
                        do
                        {
                            numBytesToRead = reader.Read(lnByte, offset, lnByte.Length - offset);
                            offset += numBytesToRead;
                        }
                        while (numBytesToRead > 0 && offset < lnByte.Length);
                        return lnByte;
                    }
                }            
            }
            catch (NotSupportedException error)
            {
                throw new ArgumentException(FacadeStrings.PODUtility_GetFileBytes_FileCannotBeReadError, error);
            }
            catch (IOException error)
            {
                // FileNotFoundException and DirectoryNotFoundException derive from IOException, so
                // a missing file also arrives here and becomes an ArgumentException.
                throw new ArgumentException(FacadeStrings.PODUtility_GetFileBytes_FileCannotBeReadError, error);
            }
            catch (System.Security.SecurityException error)
            {
                throw new ArgumentException(FacadeStrings.PODUtility_GetFileBytes_FileCannotBeReadError, error);
            }
            catch (UnauthorizedAccessException error)
            {
                throw new ArgumentException(FacadeStrings.PODUtility_GetFileBytes_FileCannotBeReadError, error);
            }
        }

		/// <summary>
		/// Unzips the target file to a destination folder
		/// </summary>
		/// <param name="file">The full path of the zip file</param>
		/// <param name="destinationFolder">The destination folder for the unzipped file(s)</param>
		public static void UnzipFile(string file, string destinationFolder)
		{
			if (string.IsNullOrEmpty(file))
				throw new ArgumentException(FacadeStrings.PODUtility_UnzipFile_FileEmptyOrNullError, "file");
			if (string.IsNullOrEmpty(destinationFolder))
				throw new ArgumentException(FacadeStrings.PODUtility_UnzipFile_FolderEmptyOrNullError, "destinationFolder");
			if (!File.Exists(file))
				throw new ArgumentException(FacadeStrings.PODUtility_UnzipFile_FileDoesNotExistError, "file");
			if (!Directory.Exists(destinationFolder))
				throw new ArgumentException(FacadeStrings.PODUtility_UnzipFile_FolderDoesNotExistError, "destinationFolder");

			try
			{
				using (var input = new ZipInputStream(File.OpenRead(file)))
				{
					ZipEntry entry;
					while ((entry = input.GetNextEntry()) != null)
					{
						// Directory entries are skipped and folders are never created, so every
						// file lands directly in destinationFolder.
						if (entry.IsDirectory)
							continue;
						var name = entry.Name;
						// An entry with no name gets a new GUID plus .pod as its file name.
						if (string.IsNullOrEmpty(name))
							name = Guid.NewGuid() + ".pod";

						// Path.GetFileName drops any folder part, so an entry a/b/report.pod is
						// written as destinationFolder\report.pod.
						var outPath = Path.Combine(destinationFolder, Path.GetFileName(name));

						// An existing file is left untouched and that entry's data is skipped, so
						// when two entries share a file name, only the first is written.
						if (!File.Exists(outPath))
						{
							using (var output = File.Create(outPath))
							{
								int len;
								var buffer = new byte[4096];
								// After GetNextEntry, reading the ZipInputStream returns that
								// entry's uncompressed bytes, which are copied in 4096-byte chunks
								// until Read returns 0.
								while ((len = input.Read(buffer, 0, buffer.Length)) > 0)
								{
									output.Write(buffer, 0, len);
								}
							}
						}
					}
				}
			}
			catch (IOException error)
			{
				throw new ArgumentException(FacadeStrings.PODUtility_UnzipFile_IOError, error);
			}
			catch (UnauthorizedAccessException error)
			{
				throw new ArgumentException(FacadeStrings.PODUtility_UnzipFile_AccessDeniedError, error);
			}
			catch (NotSupportedException error)
			{
				throw new ArgumentException(FacadeStrings.PODUtility_UnzipFile_IOError, error);
			}
			catch (ZipException error)
			{
				// A ZipException marks an archive that cannot be read and gets its own message.
				throw new ArgumentException(FacadeStrings.PODUtility_UnzipFile_ReadError, error);
			}
		}
	}
}
