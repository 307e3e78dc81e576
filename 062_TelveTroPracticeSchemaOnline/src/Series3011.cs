/*
 * Lists the ordered chain of schema update steps for the 3011 series, starting from version
 * 3010.0.173. Each step names a target version and may add an embedded SQL script, an array of
 * command actions, or nothing beyond the version. One action, UpdateTo258, reads every contact
 * that has a non-empty email and parses its free-form name through ContactNameParser into prefix,
 * first, middle, last and suffix. It then writes back an email display string built from the
 * parsed parts. The parser peels pieces off a string passed by ref: trailing parenthesized text,
 * prefix, suffix, a surname before a comma, first name and last name, leaving the rest as middle
 * name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using TelveTro.Common.SchemaUpdateTools;
using TelveTro.PracticeSchema.Enumerations;
using System.Data.SqlClient;
using System.Globalization;

namespace TelveTro.PracticeSchema.Online
{
    public partial class DatabaseUpdater : IDatabaseUpdater
	{
		private static partial class Series3011
		{
			#region Updates

			/// <summary>
			/// Returns the steps as a fixed array in version order. The first step names its
			/// starting version explicitly, and later steps give only a target, each following the
			/// one before it. The step to 3011.0.276 names its start again, 3011.0.273, so it moves
			/// from 273 straight to 276 with one script and has no 274 or 275 entry. Steps with
			/// only To carry no script or action of their own.
			/// </summary>
			internal static IEnumerable<IUpdateAction> GetUpdates()
			{
				// Steps with an Action<SqlCommand> array list their actions in order, and
				// UpdateAction.Resource entries sit beside methods in the same array. Step 176
				// runs script 176a, UpdateTo176, script 176b, then a lambda that leaves the
				// command with no parameters. Step 214 puts UpdateTo214 ahead of its script, and
				// PopulateReportDefinitionUpdateList is used twice, for 269 and 283.
				return new IUpdateAction[]
				{
					UpdateSchema.From("3010.0.173").To("3011.0.100").ByRunning("ServicePacks.V3011_0.100.sql"),
					UpdateSchema.To("3011.0.101").ByRunning("ServicePacks.V3011_0.101.sql"),
					UpdateSchema.To("3011.0.102"),
					UpdateSchema.To("3011.0.103"),
					UpdateSchema.To("3011.0.104"),
					UpdateSchema.To("3011.0.105"),
					UpdateSchema.To("3011.0.106"),
					UpdateSchema.To("3011.0.107"),
					UpdateSchema.To("3011.0.108"),
					UpdateSchema.To("3011.0.109"),
					UpdateSchema.To("3011.0.110"),
					UpdateSchema.To("3011.0.111").ByRunning("ServicePacks.V3011_0.111.sql"),
					UpdateSchema.To("3011.0.112"),
					UpdateSchema.To("3011.0.113").ByRunning("ServicePacks.V3011_0.113.sql"),
					UpdateSchema.To("3011.0.114"),
					UpdateSchema.To("3011.0.115"),
					UpdateSchema.To("3011.0.116"),
					UpdateSchema.To("3011.0.117").ByRunning("ServicePacks.V3011_0.117.sql"),
					UpdateSchema.To("3011.0.118"),
					UpdateSchema.To("3011.0.119"),
					UpdateSchema.To("3011.0.120").ByRunning("ServicePacks.V3011_0.120.sql"),
					UpdateSchema.To("3011.0.121").ByRunning("ServicePacks.V3011_0.121.sql"),
					UpdateSchema.To("3011.0.122").ByRunning("ServicePacks.V3011_0.122.sql"),
					UpdateSchema.To("3011.0.123").ByRunning("ServicePacks.V3011_0.123.sql"),
					UpdateSchema.To("3011.0.124"),
					UpdateSchema.To("3011.0.125").ByRunning("ServicePacks.V3011_0.125.sql"),
					UpdateSchema.To("3011.0.126"),
					UpdateSchema.To("3011.0.127"),
					UpdateSchema.To("3011.0.128").ByRunning("ServicePacks.V3011_0.128.sql"),
					UpdateSchema.To("3011.0.129"),
					UpdateSchema.To("3011.0.130").ByRunning("ServicePacks.V3011_0.130.sql"),
					UpdateSchema.To("3011.0.131"),
					UpdateSchema.To("3011.0.132").ByRunning("ServicePacks.V3011_0.132.sql"),
					UpdateSchema.To("3011.0.133").ByRunning("ServicePacks.V3011_0.133.sql"),
					UpdateSchema.To("3011.0.134").ByRunning("ServicePacks.V3011_0.134.sql"),
					UpdateSchema.To("3011.0.135"),
					UpdateSchema.To("3011.0.136").ByRunning("ServicePacks.V3011_0.136.sql"),
					UpdateSchema.To("3011.0.137").ByRunning("ServicePacks.V3011_0.137.sql"),
					UpdateSchema.To("3011.0.138"),
					UpdateSchema.To("3011.0.139"),
					UpdateSchema.To("3011.0.140").ByRunning("ServicePacks.V3011_0.140.sql"),
					UpdateSchema.To("3011.0.141"),
					UpdateSchema.To("3011.0.142"),
					UpdateSchema.To("3011.0.143").ByRunning("ServicePacks.V3011_0.143.sql"),
					UpdateSchema.To("3011.0.144"),
					UpdateSchema.To("3011.0.145").ByRunning("ServicePacks.V3011_0.145.sql"),
					UpdateSchema.To("3011.0.146").ByRunning("ServicePacks.V3011_0.146.sql"),
					UpdateSchema.To("3011.0.147").ByRunning("ServicePacks.V3011_0.147.sql"),
					UpdateSchema.To("3011.0.148").ByRunning("ServicePacks.V3011_0.148.sql"),
					UpdateSchema.To("3011.0.149"),
					UpdateSchema.To("3011.0.150").ByRunning("ServicePacks.V3011_0.150.sql"),
					UpdateSchema.To("3011.0.151").ByRunning("ServicePacks.V3011_0.151.sql"),
					UpdateSchema.To("3011.0.152").ByRunning("ServicePacks.V3011_0.152.sql"),
					UpdateSchema.To("3011.0.153"),
					UpdateSchema.To("3011.0.154").ByRunning("ServicePacks.V3011_0.154.sql"),
					UpdateSchema.To("3011.0.155").ByRunning("ServicePacks.V3011_0.155.sql"),
					UpdateSchema.To("3011.0.156"),
					UpdateSchema.To("3011.0.157"),
					UpdateSchema.To("3011.0.158"),
					UpdateSchema.To("3011.0.159"),
					UpdateSchema.To("3011.0.160"),
					UpdateSchema.To("3011.0.161"),
					UpdateSchema.To("3011.0.162"),
					UpdateSchema.To("3011.0.163").ByRunning("ServicePacks.V3011_0.163.sql"),
					UpdateSchema.To("3011.0.164"),
					UpdateSchema.To("3011.0.165").ByRunning(new Action<SqlCommand>[] { UpdateTo165 }),
					UpdateSchema.To("3011.0.166").ByRunning("ServicePacks.V3011_0.166.sql"),
					UpdateSchema.To("3011.0.167").ByRunning("ServicePacks.V3011_0.167.sql"),
					UpdateSchema.To("3011.0.168"),
					UpdateSchema.To("3011.0.169"),
					UpdateSchema.To("3011.0.170"),
					UpdateSchema.To("3011.0.171"),
					UpdateSchema.To("3011.0.172").ByRunning("ServicePacks.V3011_0.172.sql"),
					UpdateSchema.To("3011.0.173").ByRunning(new Action<SqlCommand>[] { UpdateTo173 }),
					UpdateSchema.To("3011.0.174").ByRunning("ServicePacks.V3011_0.174.sql"),
					UpdateSchema.To("3011.0.175").ByRunning("ServicePacks.V3011_0.175.sql"),
					UpdateSchema.To("3011.0.176").ByRunning(new Action<SqlCommand>[]
					{
						UpdateAction.Resource("ServicePacks.V3011_0.176a.sql"),
						UpdateTo176,
						UpdateAction.Resource("ServicePacks.V3011_0.176b.sql"),
						command => command.Parameters.Clear()
					}),
					UpdateSchema.To("3011.0.177").ByRunning("ServicePacks.V3011_0.177.sql"),
					UpdateSchema.To("3011.0.178").ByRunning("ServicePacks.V3011_0.178.sql"),
					UpdateSchema.To("3011.0.179").ByRunning("ServicePacks.V3011_0.179.sql"),
					UpdateSchema.To("3011.0.180"),
					UpdateSchema.To("3011.0.181"),
					UpdateSchema.To("3011.0.182"),
					UpdateSchema.To("3011.0.183"),
					UpdateSchema.To("3011.0.184"),
					UpdateSchema.To("3011.0.185").ByRunning("ServicePacks.V3011_0.185.sql"),
					UpdateSchema.To("3011.0.186").ByRunning("ServicePacks.V3011_0.186.sql"),
					UpdateSchema.To("3011.0.187"),
					UpdateSchema.To("3011.0.188").ByRunning("ServicePacks.V3011_0.188.sql"),
					UpdateSchema.To("3011.0.189").ByRunning("ServicePacks.V3011_0.189.sql"),
					UpdateSchema.To("3011.0.190").ByRunning("ServicePacks.V3011_0.190.sql"),
					UpdateSchema.To("3011.0.191"),
					UpdateSchema.To("3011.0.192").ByRunning("ServicePacks.V3011_0.192.sql"),
					UpdateSchema.To("3011.0.193"),
					UpdateSchema.To("3011.0.194"),
					UpdateSchema.To("3011.0.195").ByRunning("ServicePacks.V3011_0.195.sql"),
					UpdateSchema.To("3011.0.196").ByRunning("ServicePacks.V3011_0.196.sql"),
					UpdateSchema.To("3011.0.197").ByRunning("ServicePacks.V3011_0.197.sql"),
					UpdateSchema.To("3011.0.198"),
					UpdateSchema.To("3011.0.199").ByRunning("ServicePacks.V3011_0.199.sql"),
					UpdateSchema.To("3011.0.200").ByRunning("ServicePacks.V3011_0.200.sql"),
					UpdateSchema.To("3011.0.201"),
					UpdateSchema.To("3011.0.202").ByRunning("ServicePacks.V3011_0.202.sql"),
					UpdateSchema.To("3011.0.203").ByRunning("ServicePacks.V3011_0.203.sql"),
					UpdateSchema.To("3011.0.204").ByRunning("ServicePacks.V3011_0.204.sql"),
					UpdateSchema.To("3011.0.205").ByRunning("ServicePacks.V3011_0.205.sql"),
					UpdateSchema.To("3011.0.206").ByRunning("ServicePacks.V3011_0.206.sql"),
					UpdateSchema.To("3011.0.207").ByRunning("ServicePacks.V3011_0.207.sql"),
					UpdateSchema.To("3011.0.208").ByRunning(new Action<SqlCommand>[]
					{
						UpdateAction.Resource("ServicePacks.V3011_0.208.sql"),
						UpdateTo208
					}),
					UpdateSchema.To("3011.0.209").ByRunning("ServicePacks.V3011_0.209.sql"),
					UpdateSchema.To("3011.0.210").ByRunning("ServicePacks.V3011_0.210.sql"),
					UpdateSchema.To("3011.0.211").ByRunning("ServicePacks.V3011_0.211.sql"),
					UpdateSchema.To("3011.0.212").ByRunning("ServicePacks.V3011_0.212.sql"),
					UpdateSchema.To("3011.0.213").ByRunning("ServicePacks.V3011_0.213.sql"),
					UpdateSchema.To("3011.0.214").ByRunning(new Action<SqlCommand>[]
					{
						UpdateTo214,
						UpdateAction.Resource("ServicePacks.V3011_0.214.sql")
					}),
					UpdateSchema.To("3011.0.215").ByRunning("ServicePacks.V3011_0.215.sql"),
					UpdateSchema.To("3011.0.216").ByRunning("ServicePacks.V3011_0.216.sql"),
					UpdateSchema.To("3011.0.217"),
					UpdateSchema.To("3011.0.218").ByRunning("ServicePacks.V3011_0.218.sql"),
					UpdateSchema.To("3011.0.219").ByRunning("ServicePacks.V3011_0.219.sql"),
					UpdateSchema.To("3011.0.220").ByRunning("ServicePacks.V3011_0.220.sql"),
					UpdateSchema.To("3011.0.221").ByRunning("ServicePacks.V3011_0.221.sql"),
					UpdateSchema.To("3011.0.222").ByRunning("ServicePacks.V3011_0.222.sql"),
					UpdateSchema.To("3011.0.223").ByRunning(new Action<SqlCommand>[] { UpdateTo223 }),
					UpdateSchema.To("3011.0.224").ByRunning("ServicePacks.V3011_0.224.sql"),
					UpdateSchema.To("3011.0.225").ByRunning("ServicePacks.V3011_0.225.sql"),
					UpdateSchema.To("3011.0.226"),
					UpdateSchema.To("3011.0.227").ByRunning("ServicePacks.V3011_0.227.sql"),
					UpdateSchema.To("3011.0.228").ByRunning("ServicePacks.V3011_0.228.sql"),
					UpdateSchema.To("3011.0.229"),
					UpdateSchema.To("3011.0.230"),
					UpdateSchema.To("3011.0.231"),
					UpdateSchema.To("3011.0.232"),
					UpdateSchema.To("3011.0.233"),
					UpdateSchema.To("3011.0.234").ByRunning("ServicePacks.V3011_0.234.sql"),
					UpdateSchema.To("3011.0.235").ByRunning("ServicePacks.V3011_0.235.sql"),
					UpdateSchema.To("3011.0.236"),
					UpdateSchema.To("3011.0.237").ByRunning("ServicePacks.V3011_0.237.sql"),
					UpdateSchema.To("3011.0.238").ByRunning("ServicePacks.V3011_0.238.sql"),
					UpdateSchema.To("3011.0.239").ByRunning("ServicePacks.V3011_0.239.sql"),
					UpdateSchema.To("3011.0.240"),
					UpdateSchema.To("3011.0.241"),
					UpdateSchema.To("3011.0.242").ByRunning("ServicePacks.V3011_0.242.sql"),
					UpdateSchema.To("3011.0.243").ByRunning("ServicePacks.V3011_0.243.sql"),
					UpdateSchema.To("3011.0.244").ByRunning("ServicePacks.V3011_0.244.sql"),
					UpdateSchema.To("3011.0.245").ByRunning("ServicePacks.V3011_0.245.sql"),
					UpdateSchema.To("3011.0.246"),
					UpdateSchema.To("3011.0.247"),
					UpdateSchema.To("3011.0.248"),
					UpdateSchema.To("3011.0.249").ByRunning("ServicePacks.V3011_0.249.sql"),
					UpdateSchema.To("3011.0.250").ByRunning("ServicePacks.V3011_0.250.sql"),
					UpdateSchema.To("3011.0.251"),
					UpdateSchema.To("3011.0.252"),
					UpdateSchema.To("3011.0.253"),
					UpdateSchema.To("3011.0.254"),
					UpdateSchema.To("3011.0.255"),
					UpdateSchema.To("3011.0.256").ByRunning("ServicePacks.V3011_0.256.sql"),
					UpdateSchema.To("3011.0.257").ByRunning("ServicePacks.V3011_0.257.sql"),
					UpdateSchema.To("3011.0.258").ByRunning(new Action<SqlCommand>[] { UpdateTo258 }),
					UpdateSchema.To("3011.0.259").ByRunning("ServicePacks.V3011_0.259.sql"),
					UpdateSchema.To("3011.0.260"),
					UpdateSchema.To("3011.0.261").ByRunning("ServicePacks.V3011_0.261.sql"),
					UpdateSchema.To("3011.0.262"),
					UpdateSchema.To("3011.0.263").ByRunning("ServicePacks.V3011_0.263.sql"),
					UpdateSchema.To("3011.0.264").ByRunning("ServicePacks.V3011_0.264.sql"),
					UpdateSchema.To("3011.0.265").ByRunning("ServicePacks.V3011_0.265.sql"),
					UpdateSchema.To("3011.0.266"),
					UpdateSchema.To("3011.0.267").ByRunning("ServicePacks.V3011_0.267.sql"),
					UpdateSchema.To("3011.0.268").ByRunning("ServicePacks.V3011_0.268.sql"),
					UpdateSchema.To("3011.0.269").ByRunning(new Action<SqlCommand>[] { DatabaseUpdater.PopulateReportDefinitionUpdateList }),
					UpdateSchema.To("3011.0.270").ByRunning("ServicePacks.V3011_0.270.sql"),
					UpdateSchema.To("3011.0.271").ByRunning("ServicePacks.V3011_0.271.sql"),
					UpdateSchema.To("3011.0.272").ByRunning("ServicePacks.V3011_0.272.sql"),
					UpdateSchema.To("3011.0.273"),
					UpdateSchema.From("3011.0.273").To("3011.0.276").ByRunning("ServicePacks.V3011_0.276.sql"),
					UpdateSchema.To("3011.0.277").ByRunning("ServicePacks.V3011_0.277.sql"),
					UpdateSchema.To("3011.0.278").ByRunning("ServicePacks.V3011_0.278.sql"),
					UpdateSchema.To("3011.0.279").ByRunning("ServicePacks.V3011_0.279.sql"),
					UpdateSchema.To("3011.0.280").ByRunning("ServicePacks.V3011_0.280.sql"),
					UpdateSchema.To("3011.0.281").ByRunning("ServicePacks.V3011_0.281.sql"),
					UpdateSchema.To("3011.0.282").ByRunning("ServicePacks.V3011_0.282.sql"),
					UpdateSchema.To("3011.0.283").ByRunning(new Action<SqlCommand>[] { DatabaseUpdater.PopulateReportDefinitionUpdateList }),
					UpdateSchema.To("3011.0.284"),
					UpdateSchema.To("3011.0.285"),
					UpdateSchema.To("3011.0.286").ByRunning("ServicePacks.V3011_0.286.sql"),
					UpdateSchema.To("3011.0.287"),
					UpdateSchema.To("3011.0.288").ByRunning("ServicePacks.V3011_0.288.sql"),
					UpdateSchema.To("3011.0.289"),
					UpdateSchema.To("3011.0.290"),
					UpdateSchema.To("3011.0.291"),
				};
			}

			/// <summary>
			/// Recomputes the display text of every non-empty email row from its contact's parsed
			/// name. It reads all matching contacts first and packs each key and display name into
			/// one XML document. It then sends that document as a single xml parameter to one
			/// set-based UPDATE, rather than issuing one update per contact.
			/// </summary>
			private static void UpdateTo258(SqlCommand command)
			{
				// Clears the parameters so that none left on the command from earlier use are sent
				// with the SELECT.
				command.Parameters.Clear();
				// Reads only contacts with at least one non-empty email, matching the WHERE of the
				// later UPDATE. Columns are read by position, so key, name and file_as must stay
				// in this order.
				command.CommandText =
	@"SELECT 
	contact_KEY
	, name
	, file_as
FROM dbo.Contact 
WHERE contact_KEY IN (
	SELECT contact_KEY 
	FROM dbo.Contact_Email
	WHERE email <> ''
)";

				int count = 0;
				var sb = new StringBuilder();

				// Both usings end before the UPDATE runs. The reader must be closed before the
				// same command executes again. Disposing the XmlWriter flushes its output into sb,
				// so sb.ToString() further down sees the finished document.
				using (var reader = command.ExecuteReader())
				using (var xw = XmlWriter.Create(sb, new XmlWriterSettings { OmitXmlDeclaration = true }))
				{
					// One parser serves every row; it holds only its fixed word lists, so reuse
					// carries nothing from one name to the next.
					var parser = new ContactNameParser();

					// Builds Names containing one r element per contact with key and name
					// attributes, the shape the UPDATE reads through nodes('/Names/r').
					xw.WriteStartElement("Names");
					while (reader.Read())
					{
						int contactKey = reader.GetInt32(0);
						string fullName = reader.GetString(1);
						string fileAs = reader.GetString(2);
						var contactName = parser.Parse(fullName);

						// Drops the prefix but keeps the suffix. For "Dr. John Smith Jr. (Lawyer)"
						// the parser gives prefix "Dr.", first "John", last "Smith" and suffix
						// "Jr. (Lawyer)", so the display name is "John Smith Jr. (Lawyer)".
						string displayName = ContactName.JoinStrings(
							contactName.FirstName,
							contactName.MiddleName,
							contactName.LastName,
							contactName.Suffix
						);

						// A name holding only a prefix, such as "Dr.", parses to empty first,
						// middle, last and suffix parts, so the stored file_as value is used
						// instead.
						if (displayName.Length == 0)
						{
							displayName = fileAs;
						}

						xw.WriteStartElement("r");
						// Invariant culture writes the key as plain digits, which the SQL side
						// reads back with value('./@key', 'int').
						xw.WriteAttributeString("key", contactKey.ToString(CultureInfo.InvariantCulture));
						xw.WriteAttributeString("name", displayName);
						xw.WriteEndElement();

						// Counts the rows written so that an empty result can skip the UPDATE.
						count++;
					}
					xw.WriteEndElement();
				}

				// With no rows the document would be an empty Names element, so nothing is sent
				// and the command keeps its SELECT text.
				if (count == 0) { return; }

				// Joins the parsed names back by contact key and sets display_as to the
				// left-trimmed name, a space and the email in parentheses. The result is cut to
				// 320 characters and then right-trimmed. A contact with several non-empty emails
				// has each of them set from the same name.
				command.CommandText =
@"WITH X AS 
(
	SELECT 
		N.r.value('./@key', 'int') AS contact_KEY
		, N.r.value('./@name', 'nvarchar(50)') AS name
	FROM 
		@x.nodes('/Names/r') AS N(r) 
)

UPDATE dbo.Contact_Email SET 
display_as = rtrim(substring(ltrim(name) + ' (' + email + ')', 1, 320))
FROM dbo.Contact_Email
JOIN X
ON dbo.Contact_Email.contact_KEY = X.contact_KEY
WHERE email <> ''";

				// Ensures @x is the only parameter sent with the UPDATE.
				command.Parameters.Clear();
				// The xml type lets the server shred the string with nodes() and value() without a
				// conversion step.
				var param = command.Parameters.Add("@x", System.Data.SqlDbType.Xml);
				param.Value = sb.ToString();

				command.ExecuteNonQuery();

				// Leaves the command without the xml parameter once the update has run.
				command.Parameters.Clear();
			}

			#endregion Updates

			#region Parser

			/// <summary>
			/// Holds the five parsed parts. The constructor turns null into empty strings, so
			/// callers can test Length and join parts without null checks.
			/// </summary>
			private class ContactName
			{
				public string Prefix { get; private set; }
				public string FirstName { get; private set; }
				public string MiddleName { get; private set; }
				public string LastName { get; private set; }
				public string Suffix { get; private set; }

				public ContactName(string prefix, string first, string middle, string last, string suffix)
				{
					this.Prefix = prefix ?? string.Empty;
					this.FirstName = first ?? string.Empty;
					this.MiddleName = middle ?? string.Empty;
					this.LastName = last ?? string.Empty;
					this.Suffix = suffix ?? string.Empty;
				}

				/// <summary>
				/// Joins the non-empty parts with single spaces, skipping null and empty ones.
				/// ("John", "", "Smith") gives "John Smith", and all-empty input gives an empty
				/// string. Parse and UpdateTo258 rely on this to avoid doubled or trailing spaces.
				/// </summary>
				public static string JoinStrings(params string[] parts)
				{
					return string.Join(" ", parts.Where(part => !string.IsNullOrEmpty(part)));
				}
			}

			/// <summary>
			/// Splits a full name, including any prefix, suffix and trailing parenthesized description, into its component parts.
			/// </summary>
			/// <remarks>
			/// This is not meant to be a perfect parser which recognizes all possible names. It does its
			/// best to handle common cases.
			/// </remarks>
			private class ContactNameParser
			{
				/// <summary>
				/// Each helper takes its part through a ref argument and leaves the rest in
				/// fullName. For "Smith Jr., John", period spacing gives "Smith Jr. , John", there
				/// is no prefix, and the last word "John" is no suffix. The comma then splits off
				/// "Smith Jr.", whose suffix "Jr." is taken, and the remainder "John" becomes the
				/// first name. The result is first "John", last "Smith" and suffix "Jr.".
				/// </summary>
				public ContactName Parse(string fullName)
				{
					// Trim leading and trailing whitespace
					fullName = fullName.Trim();

					// Extract job description from the end (stuff in parentheses)
					string discriptor = GetLastParenthesizedPart(ref fullName);

					// Separate individual periods to distinguish names like "L." from last ones like "Jr."
					// Separate closing parentheses from following spaces in case additional description follows
					// Trim again for conditions that follow
					fullName = fullName.Replace(".", ". ").Replace(")", ") ").Trim();

					// Bell Character (\x07) used with double spaces serves as a temporary place-holder to support names like "Joe Schmo Jr. , Lawyer"
					fullName = fullName.Replace("\x07", " ").Replace("  ", " \x07").Replace("\x07 ", "").Replace("\x07", "");

					// Declare variables to hold parts of the name as they're extracted
					string firstName = "";
					string lastName = "";
					// Bell characters already present became spaces above and runs of spaces
					// collapsed to one, so "Dr.  John" reads as "Dr." and "John". The prefix is
					// taken from the front of the whole name before any comma split.
					string prefix = GetPrefix(ref fullName);
					// The parenthesized descriptor goes after any suffix word, so "John Smith Jr.
					// (Lawyer)" yields suffix "Jr. (Lawyer)".
					string suffix = ContactName.JoinStrings(GetSuffix(ref fullName), discriptor);

					// Drops a comma left dangling once a suffix or descriptor is removed. "John
					// Smith, (Lawyer)" becomes "John Smith," after the descriptor goes, and
					// without this step the comma split below would file all of "John Smith" as
					// the last name.
					if ((suffix.Length > 0) && fullName.EndsWith(",", StringComparison.Ordinal))
					{
						fullName = fullName.Substring(0, fullName.Length - 1).Trim();
					}

					// Sometimes people write names with a comma which puts the surname first
					// If there is such a comma, what comes before it is the last name (with its own suffix)
					// and what comes after it may carry a further prefix
					int indexOfLastComma = fullName.IndexOf(",", StringComparison.Ordinal);
					// IndexOf finds the first comma, so any text after a second comma stays in the
					// remainder.
					if (indexOfLastComma >= 0)
					{
						lastName = fullName.Substring(0, indexOfLastComma).Trim();
						fullName = fullName.Substring(indexOfLastComma + 1).TrimStart();
						// A suffix found on the surname side comes before the one found at the end
						// of the whole name.
						suffix = ContactName.JoinStrings(GetSuffix(ref lastName), suffix);
						// Prefix words found after the comma, as in "Smith, Dr. John", are
						// appended to any prefix found at the front.
						prefix = ContactName.JoinStrings(prefix, GetPrefix(ref fullName));
					}

					// Without a prefix, the first word is the first name and the last name comes
					// from what follows. With a prefix, the last name is taken first and the first
					// name after it, so "Mr. Smith" yields last "Smith" and no first name.
					if (prefix.Length == 0)
					{
						firstName = GetFirstName(ref fullName);
					}

					// Extract last name if not already handled
					if (lastName.Length == 0)
					{
						lastName = GetLastName(ref fullName);
					}

					if (prefix.Length != 0)
					{
						firstName = GetFirstName(ref fullName);
					}

					// Treat anything that remains as middle name
					string middleName = fullName.Trim();

					// Treats a lone word with a suffix and no prefix as a surname. "Smith Jr."
					// leaves first "Smith" and an empty last name after the steps above, and this
					// moves the word to the last name.
					if ((suffix.Length > 0) && (prefix.Length == 0) && (middleName.Length == 0) && (firstName.Length > 0) && (lastName.Length == 0))
					{
						lastName = firstName;
						firstName = "";
					}

					return new ContactName(prefix, firstName, middleName, lastName, suffix);
				}

				/// <summary>
				/// Split off the parenthesized parts from the end of the contact's name.
				/// </summary>
				private static string GetLastParenthesizedPart(ref string fullName)
				{
					// Get the description in the trailing brackets, possibly including nested brackets
					if (fullName.EndsWith(")", StringComparison.Ordinal))
					{
						// Scans right to left counting closing parentheses; the opening
						// parenthesis that brings depth back to zero starts the descriptor. "Ann
						// (Sales (EU))" gives "(Sales (EU))" and leaves "Ann".
						int depth = 0;
						for (int i = fullName.Length - 1; i >= 0; --i)
						{
							char here = fullName[i];
							if (here == ')')
							{
								++depth;
								continue;
							}

							if (here == '(')
							{
								--depth;
								if (depth == 0)
								{
									string discriptor = fullName.Substring(i);
									// Trims the remainder so later steps see no trailing space
									// before the removed descriptor.
									fullName = fullName.Substring(0, i).TrimEnd();
									return discriptor;
								}
							}
						}
					}

					// Returned when the name does not end in ')' or no opening parenthesis
					// balances the trailing ones; fullName is then unchanged.
					return string.Empty;
				}

				/// <summary>
				/// Takes the first word and joins it with the next when it is a first-name
				/// modifier, as in "el Sayed". If a concatenator follows, it recursively takes
				/// another first name, so "John and Mary Smith" gives "John and Mary" and leaves
				/// "Smith". Work is done on copies and input is written only at the end, so a
				/// rejected look-ahead leaves the remainder unchanged.
				/// </summary>
				private string GetFirstName(ref string input)
				{
					string fullName = input;
					string nameWord = FirstWord(ref fullName);
					if (FirstNameModifiers.Contains(nameWord, StringComparer.OrdinalIgnoreCase))
					{
						string temp = fullName;
						string nextWord = FirstWord(ref temp);
						// A modifier with nothing after it stays a one-word name.
						if (nextWord.Length > 0)
						{
							nameWord = ContactName.JoinStrings(nameWord, nextWord);
							fullName = temp;
						}
					}

					string test = fullName;
					string concatenator = FirstWord(ref test);
					if (IsConcatenator(concatenator))
					{
						string nextFirstName = GetFirstName(ref test);
						// When nothing follows the concatenator, the concatenator stays in the
						// remainder and is not joined.
						if (nextFirstName.Length > 0)
						{
							fullName = test;
							nameWord = ContactName.JoinStrings(nameWord, concatenator, nextFirstName);
						}
					}

					input = fullName;
					return nameWord;
				}

				/// <summary>
				/// Get the last name in (the last fully parsed part of) the full name, also removing punctuation.
				/// </summary>
				private string GetLastName(ref string input)
				{
					// Checks two-word modifiers before one-word ones, so "Ludwig van der Berg"
					// yields "van der Berg" rather than "der Berg" and leaves "Ludwig". A
					// concatenator before the surname pulls in another last name recursively, so
					// "John Smith and Jones" yields "Smith and Jones".
					string fullName = input;
					string nameWord = LastWord(ref fullName);

					string prefixTest = fullName;
					string nameBeforeThat = LastWord(ref prefixTest);
					string secondPrefixTest = prefixTest;
					// When fewer than two words come before the surname, the missing one is empty
					// and JoinStrings leaves only nameBeforeThat, so this test then repeats the
					// single-word test.
					string nameTwoBeforeHere = ContactName.JoinStrings(
						LastWord(ref secondPrefixTest),
						nameBeforeThat
						);

					if (LastNameModifiers.Contains(nameTwoBeforeHere, StringComparer.OrdinalIgnoreCase))
					{
						nameWord = ContactName.JoinStrings(nameTwoBeforeHere, nameWord);
						fullName = secondPrefixTest;
					}
					else if (LastNameModifiers.Contains(nameBeforeThat, StringComparer.OrdinalIgnoreCase))
					{
						nameWord = ContactName.JoinStrings(nameBeforeThat, nameWord);
						fullName = prefixTest;
					}

					// Look for concatenators like "and" between last names.
					string test = fullName;
					string concatenator = LastWord(ref test);
					if (IsConcatenator(concatenator))
					{
						string firstName = GetLastName(ref test);
						if (firstName.Length > 0)
						{
							fullName = test;
							nameWord = ContactName.JoinStrings(firstName, concatenator, nameWord);
						}
					}

					input = fullName;
					return nameWord;
				}

				/// <summary>
				/// Splits off the last word of the name, leaving the rest in <paramref name="fullName"/>.
				/// </summary>
				/// <param name="fullName">Entire inputted name</param>
				private static string LastWord(ref string fullName)
				{
					// Splits at the last whitespace or comma after trimming the end. "John Smith"
					// gives "Smith" and leaves "John", and "Smith,John" gives "John" and leaves
					// "Smith". The remainder is not trimmed. With no break the whole trimmed text
					// is returned and the remainder becomes empty, so empty input gives two empty
					// strings.
					string result = fullName.TrimEnd();
					int inputEnd = result.Length - 1;
					int currentEnd = inputEnd;

					for (int i = currentEnd; i > 0; i--)
					{
						char c = result[i];
						if (char.IsSeparator(c) && (i == currentEnd))
						{
							currentEnd--;
						}
						else if (char.IsWhiteSpace(c) || char.IsSeparator(c) || c == ',')
						{
							// A comma at the very end yields an empty word: "Jr. ," gives "" and
							// leaves "Jr. ".
							string returnValue = result.Substring(i + 1, currentEnd - i);
							fullName = result.Substring(0, i);
							return returnValue;
						}
					}
					fullName = string.Empty;
					return result;
				}

				/// <summary>
				/// Splits off the first word of the name, leaving the rest in <paramref name="fullName"/>.
				/// </summary>
				/// <param name="fullName">Entire inputted name</param>
				private static string FirstWord(ref string fullName)
				{
					// Returns the text up to the first whitespace or comma and keeps the rest from
					// that character on, start-trimmed. A comma is not trimmed, so "Smith, John"
					// gives "Smith" and leaves ", John", and a later call on that returns an empty
					// word without consuming anything.
					string result = fullName.TrimStart();
					string returnValue;
					int currentStart = 0;

					for (int i = currentStart; i < result.Length; i++)
					{
						var c = result[i];
						if (char.IsSeparator(c) && (i == currentStart))
						{
							currentStart++;
						}
						else if (char.IsWhiteSpace(c) || char.IsSeparator(c) || c == ',')
						{
							returnValue = result.Substring(currentStart, i - currentStart);
							fullName = result.Substring(i).TrimStart();
							return returnValue;
						}
					}
					returnValue = result;
					fullName = string.Empty;
					return returnValue;
				}

				private string GetSuffix(ref string fullName)
				{
					string input = fullName;
					string test = LastWord(ref input);
					// && binds tighter than ||, so the last word is accepted when it is a known
					// suffix or is wrapped in parentheses. With "Smith (A) (B)", Parse removes
					// "(B)", and this step finds "(A)" for a suffix of "(A) (B)". fullName changes
					// only on a match.
					if (IsKnownSuffix(test) || test.StartsWith("(", StringComparison.Ordinal) && test.EndsWith(")", StringComparison.Ordinal))
					{
						fullName = input;
						return test;
					};

					return string.Empty;
				}

				private string GetPrefix(ref string fullName)
				{
					string input = fullName;
					string test = FirstWord(ref input);
					// "Dr. and Mrs. John Smith" gives "Dr. and Mrs." and leaves "John Smith". The
					// word after the concatenator is not checked against the prefix list. When
					// nothing follows the concatenator, only the first prefix is returned and the
					// concatenator stays in the remainder.
					if (IsKnownPrefix(test))
					{
						fullName = input;

						// Handle concatenator after prefix like "Dr. and Mrs."
						string afterPrefix = input;
						string concatenator = FirstWord(ref afterPrefix);
						if (IsConcatenator(concatenator))
						{
							string afterConcatenator = afterPrefix;
							string prefix = FirstWord(ref afterConcatenator);
							if (prefix.Length > 0)
							{
								fullName = afterConcatenator;
								return ContactName.JoinStrings(test, concatenator, prefix);
							}
						}
						return test;
					}

					return string.Empty;
				}

				private bool IsConcatenator(string word)
				{
					// All three lookups compare ordinally and ignore case.
					return NameConcatenators.Contains(word, StringComparer.OrdinalIgnoreCase);
				}

				private bool IsKnownPrefix(string firstWord)
				{
					return KnownPrefixes.Contains(firstWord, StringComparer.OrdinalIgnoreCase);
				}

				private bool IsKnownSuffix(string lastWord)
				{
					return KnownSuffixes.Contains(lastWord, StringComparer.OrdinalIgnoreCase);
				}

				/// <summary>
				/// Entries appear both with and without a period, because period spacing in Parse
				/// leaves "Dr." as one word while names typed without one give "Dr". "The" also
				/// appears among the concatenators, but at the front of a name it is taken here
				/// first.
				/// </summary>
				private readonly IEnumerable<string> KnownPrefixes = new string[] {
					// Common appellations
					"Dr.", "Dr",
					"Drs.", "Drs",
					"Miss",
					"Mr.", "Mr",
					"Messrs.", "Messrs",
					"Mrs.", "Mrs",
					"Mesdames",
					"Ms.", "Ms",
					"Mss.", "Mss",
					"Mses",
					"Prof.",

					"BC",
					"The",
					"Master",

					// Religious titles
					"Fr.", "Fr",

					// Occupational titles
					"Dent",
					"PA",
				};

				/// <summary>
				/// Matched only against the final word, after periods are spaced out; "PHD" also
				/// matches "PhD" because case is ignored.
				/// </summary>
				private readonly IEnumerable<string> KnownSuffixes = new string[] {
					// Gernerational and miscellaneous marks
					"I", "II", "III", "IV", "V", "VI", // Numeral suffixes
					"Jr", "Jr.",
					"Sr", "Sr.",
					"Esq.", "Esq", "Esquire",
					"MD",
					"DDS",
					"PHD",
				};

				/// <summary>
				/// Must stand as separate words, as in "John &amp; Mary"; GetPrefix, GetFirstName
				/// and GetLastName use them to link two parts into one.
				/// </summary>
				private readonly IEnumerable<string> NameConcatenators = new string[] {
					//When separating names by this
					"and", "&", "+", "or", "'n", "/", "of", "the"
				};

				/// <summary>
				/// Two-word entries such as "van der" and "de la" match only through the two-word
				/// test in GetLastName. Single entries match the one word before the surname, so
				/// "Anna de Vries" gives last "de Vries".
				/// </summary>
				private readonly IEnumerable<string> LastNameModifiers = new string[] {
					"della", "du", "pietro",

					"st.", "ter", "vanden", "vere",

					"bar", "ben", "da", "dal", "de la", "de", "del", "den", "der", "di", "ibn", "la", "le", "san", "st", "ste",
					"van", "van der", "van den", "vel", "von", "von der",

					// Scottish and Irish
					"mac", "mc",

					"les"
			    };

				/// <summary>
				/// GetFirstName joins a listed word with the word after it.
				/// </summary>
				private readonly IEnumerable<string> FirstNameModifiers = new string[] {
					//Arabic and Hebrew
					"el" };
			}

			#endregion Parser
		}
	}
}
