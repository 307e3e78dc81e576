/*
 * Writes a zip with SharpZipLib that holds a folder entry and a file under it, extracts it with
 * PODUtility.UnzipFile, and checks the file's text. A unique temporary folder keeps runs apart and
 * is deleted in the finally block.
 */
using System;
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using TelveTro.Practice.Core.Facade.OnlineBillPay;
using Xunit;

namespace Program.Tests.P016
{
    public class PODUtilityTests
    {
        [Fact]
        public void UnzippingAnArchiveWithAFolderEntryWritesItsFiles()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            var output = Directory.CreateDirectory(Path.Combine(folder, "out")).FullName;
            try
            {
                var zip = Path.Combine(folder, "payments.zip");
                using (var zipOut = new ZipOutputStream(File.Create(zip)))
                {
                    // The explicit directory entry is written first because it is the case under
                    // test; the file entry follows under the same prefix.
                    zipOut.PutNextEntry(new ZipEntry("payments/"));
                    zipOut.CloseEntry();
                    zipOut.PutNextEntry(new ZipEntry("payments/a.pod"));
                    var bytes = Encoding.ASCII.GetBytes("pod");
                    zipOut.Write(bytes, 0, bytes.Length);
                    zipOut.CloseEntry();
                }

                PODUtility.UnzipFile(zip, output);

                // The file is expected straight under the output folder, so the payments/ prefix
                // of the entry is not recreated there.
                Assert.Equal("pod", File.ReadAllText(Path.Combine(output, "a.pod")));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
