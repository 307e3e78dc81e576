/*
 * Round-trips the client settings through their XML form: values are set in memory, serialized,
 * written to a temporary file and read back with BestEffortRead. Other tests cover a saved
 * password in the older plain form being turned into a protected one. They also cover the
 * fallbacks and errors on missing, broken or malformed files, and storing a grid view style on a
 * screen's settings.
 */
using System;
using System.IO;
using System.Linq;
using Infragistics.Win.UltraWinGrid;
using TelveTro.Common.Security;
using TelveTro.Common.Settings.Client;
using Xunit;

namespace Program.Tests.P068
{
    public class ClientSettingsTests
    {
        /// <summary>
        /// Each call uses a new folder named by a fresh GUID, so files from different tests never
        /// collide and the invalid-XML copy lands beside its own file.
        /// </summary>
        private static string TempFile() => Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "ClientSettings.xml");

        private static string Write(string path, string text)
        {
            // The GUID folder doesn't exist yet, so it is created before writing.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void SettingsAreSavedAndReadBack()
        {
            var settings = new ClientSettings();
            int changes = 0;
            settings.ClientSettingsChanged += (s, e) => changes++;
            settings.SaveLastLogin("Firm A", "anna", new LoginTicket(new byte[] { 1, 2, 3 }), "anna@example.com");
            settings.SaveLastFirmLogin("Firm B", "bob");
            settings.SetOptionalPromptDialogSetting("confirm-delete", "never");
            settings.LastOpenedVersion = "5.2.1";
            // Each of the four changes raises ClientSettingsChanged once.
            Assert.Equal(4, changes);

            var path = Write(TempFile(), ClientSettings.Serialize(settings));
            var read = ClientSettings.BestEffortRead(path);

            read.GetLastLogin(out var firm, out var user, out var ticket, out var email);
            Assert.Equal(("Firm A", "anna", "anna@example.com"), (firm, user, email));
            Assert.Equal(new byte[] { 1, 2, 3 }, ticket.Data.ToArray());
            // A firm login saved without a ticket reads back a null ticket.
            read.GetLastFirmLogin("Firm B", out user, out ticket, out email);
            Assert.Equal("bob", user);
            Assert.Null(ticket);
            Assert.Equal("never", read.GetOptionalPromptDialogSetting("confirm-delete"));
            Assert.Equal("5.2.1", read.LastOpenedVersion);
        }

        [Fact]
        public void ASavedPasswordIsKeptProtectedForTheUser()
        {
            var legacy = "<ClientSettings><LogonSettings LastFirmName=\"Firm A\"><FirmLogonSettingsCollection><FirmLogonSettings><FirmName>Firm A</FirmName>" +
                         "<LastUser>anna</LastUser><SavedPassword>s3cret-pw</SavedPassword></FirmLogonSettings></FirmLogonSettingsCollection></LogonSettings></ClientSettings>";
            var read = ClientSettings.BestEffortRead(Write(TempFile(), legacy));
            // The older plain password element is read into ProtectedPassword and can be
            // unprotected again.
            Assert.Equal("s3cret-pw", read.LogonSettings.FirmLogonSettingsCollection["Firm A"].ProtectedPassword.ToUnprotectedString());

            var xml = ClientSettings.Serialize(read);
            // Once serialized, the password appears only inside its protected element.
            Assert.DoesNotContain("s3cret-pw", xml);
            Assert.Contains("<ProtectedPassword>", xml);
            var again = ClientSettings.BestEffortRead(Write(TempFile(), xml));
            Assert.Equal("s3cret-pw", again.LogonSettings.FirmLogonSettingsCollection["Firm A"].ProtectedPassword.ToUnprotectedString());
        }

        [Fact]
        public void BadInputFallsBackOrIsRefused()
        {
            // A file that doesn't exist gives default settings, with version 0.0.0.
            Assert.Equal("0.0.0", ClientSettings.BestEffortRead(TempFile()).LastOpenedVersion);

            var broken = Write(TempFile(), "<ClientSettings LastOpenedVersion=\"1.0\"><unclosed>");
            Assert.Equal("0.0.0", ClientSettings.BestEffortRead(broken).LastOpenedVersion);
            // Broken XML also falls back to defaults, and the bad file is kept beside it as
            // InvalidXmlClientSettings.xml.
            Assert.True(File.Exists(Path.Combine(Path.GetDirectoryName(broken), "InvalidXmlClientSettings.xml")));

            // A version that isn't a version string is refused when it is set.
            Assert.ThrowsAny<ArgumentException>(() => new ClientSettings().LastOpenedVersion = "five");
            var outOfOrder = "<ClientSettings><LogonSettings><FirmLogonSettingsCollection><FirmLogonSettings><FirmName>F</FirmName><Oops/></FirmLogonSettings></FirmLogonSettingsCollection></LogonSettings></ClientSettings>";
            // An unknown element inside the firm logon settings is not skipped: the read throws.
            Assert.ThrowsAny<InvalidOperationException>(() => ClientSettings.BestEffortRead(Write(TempFile(), outOfOrder)));
        }

        [Fact]
        public void AGridStyleIsKeptOnAScreenThatHasNoStringsYet()
        {
            // The invoice tab adds its screen settings this way, without a Strings collection.
            var screen = new ScreenSettings { Key = "InvoiceTab" };
            int changes = 0;
            screen.ScreenSettingsChanged += (s, e) => changes++;

            // The screen has no Strings collection yet; setting a style must still work and raise
            // exactly one change.
            screen.SetGridHeaderViewStyle("Invoices", ViewStyleBand.OutlookGroupBy);

            Assert.Equal(ViewStyleBand.OutlookGroupBy, screen.GetGridHeaderViewStyle("Invoices"));
            Assert.Equal(1, changes);
        }
    }
}
