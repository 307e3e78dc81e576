using System.IO;
using System.Text;
using System.Windows.Forms;

namespace TelveTro.Common.Portlets.Presentation
{
   /// <summary>
   /// provides support for obtaining a drag/drop address on virtually any control
   /// </summary>
   public static class DragAndDropAddressHandler
   {
      /// <summary>
      /// determines if the specified data object contains a drag/drop address
      /// </summary>
      /// <param name="data">the data the object to inspect</param>
      /// <returns>true if the data object contains a drag/drop address, otherwise false</returns>
      public static bool ContainsAddress(IDataObject data)
      {
         // Both checks use the Unicode clipboard formats, so a source that offers only the ANSI
         // ones is not recognised.
         return (data.GetDataPresent("UniformResourceLocatorW") || data.GetDataPresent("FileNameW"));
      }

      /// <summary>
      /// gets the drag/drop address for the specified data object
      /// </summary>
      /// <param name="data">the data the object to obtain the address from</param>
      /// <returns>the drag/drop address</returns>
      public static string GetAddress(IDataObject data)
      {
         string address = null;

         if (data.GetDataPresent("UniformResourceLocatorW"))
         {
            // The URL format arrives as a stream of UTF-16 text, read here with Encoding.Unicode.
            using (MemoryStream ms = (MemoryStream) data.GetData("UniformResourceLocatorW"))
            {
               using (StreamReader sr = new StreamReader(ms, Encoding.Unicode))
               {
                  address = sr.ReadToEnd();
                  // The data is usually padded with NUL characters, which are trimmed so they
                  // don't end up in the address.
                  address = address.TrimEnd(new char[1]);
               }
            }
         }
         else if (data.GetDataPresent("FileNameW"))
         {
            // Only the first dropped file is used, and the rest are ignored.
            string[] files = (string[]) data.GetData("FileNameW", true);
            if (files.Length > 0)
            {
               address = files[0];
            }
         }

         // The result is null when neither format yields an address or the file list is empty.
         return (address);
      }
   }
}
