using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

using TelveTro.Common.Log;
using JetBrains.Annotations;

namespace TelveTro.Common.Office.Outlook
{
    /// <summary>
    /// Utilities methods for Outlook Manager.
    /// </summary>
    public static class Utilities
    {
        /// <summary>
        /// Disposes the object parameter if it is disposable and then sets the object reference to null.
        /// </summary>
        /// <typeparam name="T">Any object</typeparam>
        /// <param name="mightBeDisposable">Does nothing if the object is not disposable, 
        /// else the object reference is set to null.</param>
        /// <returns>True if the object is <see cref="IDisposable"/></returns>
        internal static bool DisposeAndNullIfDisposable<T>([CanBeNull]ref T mightBeDisposable)
            where T : class
        {
            // Values that are not disposable keep their reference, and the method returns false.
            IDisposable asDisposable = mightBeDisposable as IDisposable;
            if (asDisposable != null)
            {
                asDisposable.Dispose();
                mightBeDisposable = null;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Opens an Outlook Item using the given entryId and storeId.
        /// </summary>
        /// <param name="entryId">The Outlook Item's entryId.</param>
        /// <param name="storeId">The Outlook Item's storeId.</param>
        /// <param name="owner">Window owner of any error dialogs to be displayed.</param>
        /// <returns>True if the item was found and opened</returns>
        /// <exception cref="OutlookComWrapperException"> Thrown if Outlook errors.
        /// This is only thrown when trying to access the Outlook Store.
        /// Problems with display errors are not reported through exceptions. </exception>
        public static bool OpenItem(string entryId, string storeId, IWin32Window owner)
        {
            if (string.IsNullOrEmpty(entryId))
                throw new ArgumentException("entryId must not be null and must not be empty.", "entryId");
            if (string.IsNullOrEmpty(storeId))
                throw new ArgumentException("storeId must not be null and must not be empty.", "storeId");
            if (null == owner)
                throw new ArgumentNullException("owner");

            bool found = false;
            try
            {
                // An item that does not resolve to an Item returns false without throwing.
                using (Item vItem = OutlookManager.InstanceInternal.MapiNamespace.GetItemFromID(entryId, storeId) as Item)
                {
                    if (vItem != null)
                    {
                        found = true;
                        vItem.Display(false);
                    }
                }
            }
            catch (OutlookComWrapperException e)
            {
                Logger.Warning(e);
                OutlookErrorForm.Show(owner, e);
            }
            return found;
        }

        /// <summary>
        /// Finds a folder by the specified folderPath
        /// </summary>
        /// <param name="nameSpace">The name space object to search, must not be null</param>
        /// <param name="folderPath">The path to search for, must not be null</param>
        /// <returns>The MAPI folder if found, Null if not.</returns>
        public static MAPIFolder FindFolder(NameSpace nameSpace, string folderPath)
        {
            if (folderPath == null)
            {
                throw new ArgumentNullException("folderPath");
            }
            if (folderPath.Length == 0)
            {
                throw new ArgumentOutOfRangeException("folderPath", "Parameter must not be of length 0.");
            }
            // Drops the leading two characters of a path like "\\Mailbox\Inbox". Paths shorter
            // than two characters throw ArgumentOutOfRangeException.
            folderPath = folderPath.Remove(0, 2);
            folderPath = folderPath.Replace('/', '\\');
            string[] pathElelist = folderPath.Split(new[] {'\\'});

            bool found = false;
            MAPIFolder folder = null;
            using (Folders subFolders = nameSpace.Folders)
            {
                if (subFolders.Count == 0)
                {
                    return null;
                }

                // COM collections are 1-based. Each store folder that does not match is released
                // in finally, and the matching one is kept.
                for (int i = 1; i <= subFolders.Count; i++)
                {
                    try
                    {
                        folder = subFolders[i];
                        // The first path element is matched to a top-level store name ignoring
                        // case, using the current culture.
                        if (Formatter.CurrentCulture.CompareInfo.Compare(
                            pathElelist[0], folder.Name, CompareOptions.IgnoreCase) == 0)
                        {
                            found = true;
                            break;
                        }
                    }
                    finally
                    {
                        if (!found && folder != null)
                        {
                            folder.Dispose();
                        }
                    }
                }
            }

            if (!found)
            {
                return null;
            }

            if (folder == null)
            {
                return null;
            }

            string folderFullPath = folder.FullFolderPath;
            // An exact full-path match needs no descent. This comparison is case-sensitive and
            // uses backslashes.
            if (folderPath == folderFullPath.Remove(0, 2))
            {
                return folder;
            }

            // Descends one level per path element. A partial match releases the folder reached and
            // returns null.
            for (int j = 1; j < pathElelist.Length; j++)
            {
                using (Folders subFolders = folder.Folders)
                {
                    if (subFolders.Count == 0)
                    {
                        folder.Dispose();
                        return null;
                    }

                    MAPIFolder newFolder = subFolders[pathElelist[j]];
                    if (newFolder == null)
                    {
                        folder.Dispose();
                        return null;
                    }

                    // The parent is released only after its child has been obtained, so exactly
                    // one folder reference stays alive.
                    folder.Dispose();
                    folder = newFolder;
                }
            }

            return folder;
        }

        /// <summary>
        /// Converts a byte array to its string representation, each element
        /// of the array is appended as its invariant decimal number.
        /// </summary>
        /// <param name="bytes">The array of bytes to be converted</param>
        /// <returns>The representative string of the byte array</returns>
        public static string ConvertToString(byte[] bytes)
        {
            StringBuilder output = new StringBuilder();
            foreach (byte t in bytes)
            {
                // Decimal values have no separator and vary in width, so different arrays can give
                // the same string: {1,23} and {12,3} both give "123".
                output.Append(t.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            return output.ToString();
        }


        /// <summary>
        /// Computes a unique hash based on the following properties of the Email Message:
        /// <list type="bullet">
        ///     <item>
        ///         <description>Sender's Email Address</description>
        ///     </item>
        ///     <item>
        ///         <description>Recipient's Email Address</description>
        ///     </item>
        ///     <item>
        ///         <description>Body of the Message</description>
        ///     </item>
        ///     <item>
        ///         <description>Carbon Copy (CC) Email Address</description>
        ///     </item>
        /// </list>
        /// </summary>
        /// <param name="mailItem">A mail item in which the hash is to be generated for</param>
        /// <returns>A hash for the specified mail message</returns>
        public static string GenerateEmailHash(MailItem mailItem)
        {
            byte[] computedHash;
            using (SafeMailItem safeMailItem = COMWrapper.CreateInstance<SafeMailItem>())
            {
                safeMailItem.Item = mailItem;

                UnicodeEncoding textConverter = new UnicodeEncoding();
                // Null fields count as empty strings. The four parts are joined with no delimiter,
                // so text moved from one field into the next gives the same hash.
                byte[] sourceBytes= textConverter.GetBytes(safeMailItem.SenderEmailAddress ?? string.Empty);
                byte[] toBytes = textConverter.GetBytes(safeMailItem.To ?? string.Empty);
                byte[] sourceMessageBytes = textConverter.GetBytes(safeMailItem.Body ?? string.Empty);
                byte[] ccBytes = textConverter.GetBytes(safeMailItem.CC ?? string.Empty);

                SHA1Managed sha1 = new SHA1Managed();

                // The parts are joined in a fixed order: sender, To, body, CC. Changing the order
                // changes every stored hash.
                byte[] header = new byte[sourceBytes.Length + toBytes.Length + sourceMessageBytes.Length + ccBytes.Length];
                int offset = 0;
                foreach (byte[] part in new[] { sourceBytes, toBytes, sourceMessageBytes, ccBytes })
                {
                    Buffer.BlockCopy(part, 0, header, offset, part.Length);
                    offset += part.Length;
                }
                computedHash = sha1.ComputeHash(header);
            }
            return ConvertToString(computedHash);
        }
}
}
