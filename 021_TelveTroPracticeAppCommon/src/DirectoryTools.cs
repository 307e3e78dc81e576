#if !SILVERLIGHT

namespace TelveTro.Practice.AppCommon
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Security.AccessControl;
    using System.Text;
    using TelveTro.Common;
    using TelveTro.Common.Log;

    /// <summary>
    /// Utility class to create directories and test access to them.
    /// </summary>
    public static class DirectoryTools
    {
        /// <summary>
        /// Creates a directory safely
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static Tuple<bool, string> CreateDirectorySafely(string path)
        {
            string errorMessage = string.Empty;
            try
            {
                Directory.CreateDirectory(path);
            }
            catch (DirectoryNotFoundException)
            {
                errorMessage = AppCommonStrings.DirectoryTools_DirectoryPathInvalidPrompt;
            }
            catch (IOException)
            {
                errorMessage = AppCommonStrings.DirectoryTools_DirectoryCannotBeCreated;
            }
            catch (UnauthorizedAccessException)
            {
                errorMessage = AppCommonStrings.DirectoryTools_CreateDirectorySafely_DirectoryCannotBeCreatedPermissionPrompt;
            }

            return new Tuple<bool, string>(string.IsNullOrEmpty(errorMessage), errorMessage);
        }

        /// <summary>
        /// Creates a directory and sees if the user has proper access
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static Tuple<bool, string> CreateDirectoryAndVerifyAccess(string path)
        {
            if (!Directory.Exists(path))
            {
                //It wasn't successfuly created so return the error
                Tuple<bool, string> result = CreateDirectorySafely(path);
                if (!result.Item1)
                {
                    return result;
                }
            }

            string errorMessage = string.Empty;
            try
            {
                DirectoryTools.TestDirectoryReadPermission(path);
            }
            catch (UnauthorizedAccessException)
            {
                errorMessage = AppCommonStrings.DirectoryTools_DirecotryPermissionErrorPrompt;
            }

            return new Tuple<bool, string>(string.IsNullOrEmpty(errorMessage), errorMessage);
        }

        /// <summary>
        /// Test whether read permissions exist for a path
        /// </summary>
        /// <param name="path"></param>
        /// <remarks>
        /// <exception cref="System.UnauthorizedAccessException">
        /// Thrown when the caller does not have the required permissions to access the path.  Not Caught.
        /// </exception>
        /// </remarks>
        public static void TestDirectoryReadPermission(string path)
        {
            Directory.GetFiles(path);
        }

        /// <summary>
        /// Test whether read/write permissions exist for a path.  
        /// This creates a temporary file that is deleted on close in the given directory.
        /// </summary>
        /// <param name="path">
        /// The path of the directory.
        /// </param>
        /// <param name="testFilePrefix">
        /// The test file prefix.
        /// </param>
        public static void TestDirectoryWritePermission(string path, string testFilePrefix)
        {
            string p = path;
            string r = testFilePrefix;
            string d = "_Test_File_";
            Guid g = Guid.NewGuid();
            using (FileStream f = File.Create(Path.Combine(p, r + d + g + ".txt"), 4096, FileOptions.DeleteOnClose))
            {
                StreamWriter st = new StreamWriter(f);
                st.WriteLine("This file was created by {0} to test access to this directory and can safely be deleted.", BrandManager.GetProductName(Formatter.CurrentUICulture));
                st.Flush();
            }
        }

        /// <summary>
        /// Test whether read/write permissions exist for a path
        /// </summary>
        /// <param name="path"></param>
        /// <param name="testFilePrefix"></param>
        public static void TestDirectoryReadWritePermission(string path, string testFilePrefix)
        {
            DirectoryTools.TestDirectoryReadPermission(path);
            DirectoryTools.TestDirectoryWritePermission(path, testFilePrefix);
        }

        /// <summary>
        /// Try to delete a file silently.
        /// </summary>
        /// <param name="deletePath"></param>
        public static void DeleteFileSafely(string deletePath)
        {
            try
            {
                File.Delete(deletePath);
            }
            catch (IOException io)
            {
                Logger.Info(io);
            }
            catch (UnauthorizedAccessException uae)
            {
                Logger.Info(uae);
            }
        }

        /// <summary>
        /// Removes characters that are invalid in file names and paths.
        /// </summary>
        /// <param name="fileName"></param>
        public static void RemoveInvalidFileNameCharacters(StringBuilder fileName)
        {
            foreach (char ch in System.IO.Path.GetInvalidFileNameChars())
            {
                fileName.Replace(ch.ToString(CultureInfo.InvariantCulture), string.Empty);
            }

            foreach (char ch in System.IO.Path.GetInvalidPathChars())
            {
                fileName.Replace(ch.ToString(CultureInfo.InvariantCulture), string.Empty);
            }
        }
    }
}
#endif
