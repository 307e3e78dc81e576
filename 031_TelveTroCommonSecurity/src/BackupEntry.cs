/*
 * Holds a read-only description of one backup set: its description, catalog, position, finish date
 * and file location. From the catalog name it also takes a firm name.
 */
using System;
using System.Text.RegularExpressions;

namespace TelveTro.Common.Security
{
	public class BackupEntry
	{
		private readonly string _backupDescription;
		private readonly string _firmName;
		private readonly string _filePath;
		private readonly string _fileName;
		private readonly int _position;

		private readonly DateTime _backupFinishDate;

		public BackupEntry(string description, string catalogName, int position, DateTime backupFinishDate, string filePath, string fileName)
		{
			CatalogName = catalogName;
			_backupDescription = description;
			_fileName = fileName;
			_position = position;
			_backupFinishDate = backupFinishDate;
			_filePath = filePath;

			// The catalog name must not be null, because Regex.Match throws on null.
			Match match = _firmRegex.Match(catalogName);

			// "ABC_12_Smith" gives FirmName "Smith". A name that does not match, such as "Smith",
			// gives "".
			_firmName = match.Success ? match.Groups["firm"].Value : "";
		}

		/// <summary>
		/// The pattern needs upper-case letters, an underscore, digits and another underscore;
		/// everything after them is the firm.
		/// </summary>
		private static readonly Regex _firmRegex = new Regex(@"^[A-Z]+_[0-9]+_(?<firm>.*)$");

		public string BackupDescription
		{
			get { return _backupDescription; }
		}

		public string CatalogName { get; private set; }

		public string FirmName
		{
			get { return _firmName; }
		}

		public string FileName
		{
			get { return _fileName; }
		}

		public DateTime BackupFinishDate
		{
			get { return _backupFinishDate; }
		}

		public int Position
		{
			get { return _position; }
		}

		public string FilePath
		{
			get { return _filePath; }
		}
	}
}
