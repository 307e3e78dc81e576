/*
 * Covers client notes from the control down to their stored form. It tests a control that takes
 * plain text and saves it as XML, a note collection that goes through a content tree and back,
 * merging two collections, and a section that holds one field per application path. Note builds a
 * note for an application path with its text and date; collections are keyed by the note's
 * application name.
 */
using System;
using System.Linq;
using ClientNoteManagement.DataManagement;
using ClientNoteManagement.Forms;
using ClientNoteManagement.Interop;
using Xunit;

namespace Program.Tests.P050
{
    public class ClientNoteTests
    {
        private const string HostPath = @"C:\Program Files\Practice\TelveTro.Practice.exe";
        private const string PartnerPath = @"C:\WinCSI\UT23\utw23.exe";

        private static ClientNote Note(string path, string text, DateTime date)
        {
            var note = new ClientNote(path) { RichText = text, Date = date };
            return note;
        }

        [Fact]
        public void PlainTextSettingsBecomeAnImportedHostNoteThatSavesAsXmlAndReadsBack()
        {
            var control = new ClientNoteControl();
            control.Initialize(HostPath, null, "123-45-6789", "Call client about \u0093estimates\u0094");

            Assert.True(control.getChanged());
            Assert.Equal("Call client about \"estimates\"", control.getClientNoteData("plain").TrimEnd('\n'));
            // The saved text starts with an XML declaration and an LF. Loading it into a new
            // control gives an unchanged note with the same RTF.
            string saved = control.getHostAppSettings();
            Assert.StartsWith("<?xml version=\"1.0\" encoding=\"utf-8\"?>\n", saved);

            var again = new ClientNoteControl();
            again.Initialize(HostPath, null, "123-45-6789", saved);
            Assert.False(again.getChanged());
            Assert.Equal(control.getClientNoteData("rtf"), again.getClientNoteData("rtf"));
            // "html" is not an accepted format and throws ArgumentException.
            Assert.Throws<ArgumentException>(() => again.getClientNoteData("html"));
        }

        [Fact]
        public void ContentTreeRoundTripKeepsEveryNoteWithDateStateAndHistory()
        {
            var notes = new ClientNoteCollection();
            var host = Note(HostPath, @"{\rtf1 host}", DateTime.MinValue);
            host.AddHistory("Created", "Practice CS");
            notes.Add(host.AppName, host);
            var partner = Note(PartnerPath, "", new DateTime(2024, 3, 1, 10, 0, 0, DateTimeKind.Utc));
            partner.Deleted = true;
            notes.Add(partner.AppName, partner);

            // The tree is written to XML and parsed into a new tree before the ClientNotes node is
            // read, so the whole text form is exercised. The minimum date, the UTC date, the
            // deleted flag, the single history entry and the partner's full path all survive.
            var tree = new ContentTree { Root = notes.ToContentNode() };
            var read = new ClientNoteCollection();
            read.FromContentNode(new ContentTree(tree.ToXml()).Find("ClientNotes"));

            Assert.Equal(new[] { "Practice CS", "UltraTax CS" }, read.Keys.OrderBy(k => k).ToArray());
            Assert.Equal(@"{\rtf1 host}", read["Practice CS"].RichText);
            Assert.Equal(host.Date, read["Practice CS"].Date);
            Assert.Equal("Created", read["Practice CS"].History.Single().Action);
            Assert.True(read["UltraTax CS"].Deleted);
            Assert.Equal(partner.Date, read["UltraTax CS"].Date);
            Assert.Equal(PartnerPath, read["UltraTax CS"].AppPath);
        }

        [Fact]
        public void MergeKeepsTheNewerNoteClearsDeletedTextAndAddsMissingApps()
        {
            var t0 = new DateTime(2024, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            var live = new ClientNoteCollection();
            live.Add("Practice CS", Note(HostPath, "live", t0.AddDays(1)));
            int changes = 0;
            live.ClientNoteChanged += (s, e) => changes++;

            var older = new ClientNoteCollection();
            older.Add("Practice CS", Note(HostPath, "older", t0));
            older.Add("UltraTax CS", Note(PartnerPath, "partner", t0));
            // For the host note the live copy, a day newer, wins over the older one; the partner
            // note is added because live had none.
            live.Merge(older);
            Assert.Equal("live", live["Practice CS"].RichText);
            Assert.Equal("partner", live["UltraTax CS"].RichText);

            var deletion = new ClientNoteCollection();
            var deleted = Note(HostPath, "stale text", t0.AddDays(2));
            deleted.Deleted = true;
            deleted.ChangedByUser = true;
            deletion.Add("Practice CS", deleted);
            // The deleted note is dated two days after t0, so it is newer and wins. Its stale text
            // is cleared to an empty string and its user-change flag carries over.
            live.Merge(deletion);
            Assert.True(live["Practice CS"].Deleted);
            Assert.Equal("", live["Practice CS"].RichText);
            Assert.True(live["Practice CS"].ChangedByUser);
            Assert.Equal(2, changes);
        }

        [Fact]
        public void SectionFieldsFollowTheHostPathAndReportOnlyRealChanges()
        {
            var section = new ClientNoteSection("123");
            // The call returns true only when the stored value changes, so repeating the same
            // value returns false. The partner path maps to the field name read below, and a path
            // with no value set reads as "".
            Assert.True(section.SetFieldFromPath(PartnerPath, "notes"));
            Assert.False(section.SetFieldFromPath(PartnerPath, "notes"));
            Assert.Equal("notes", section.getFieldData("UltraTax08"));
            Assert.Equal("notes", section.GetFieldFromPath(PartnerPath));
            Assert.Equal("", section.GetFieldFromPath(HostPath));
            // The section has four fields, with the host's field "Practice" at index 3; setting an
            // unknown field throws.
            Assert.Equal(4, section.fieldCount());
            Assert.Equal("Practice", section.fieldAt(3));
            Assert.Throws<ArgumentException>(() => section.setFieldData("Unknown", "x"));
            Assert.Equal("FileCabinet CS", AppNameManager.AppNameFromPath(@"D:\CABINET\fcab.exe"));
            Assert.Equal("UltraTax CS", AppNameManager.ConvertAppName("UltraTax08"));
        }
    }
}
