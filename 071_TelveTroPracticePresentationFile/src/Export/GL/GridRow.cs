/*
 * Preview row that wraps a new GLEntry of the given type. Account and both amounts read and write
 * through to that entry, while Description is stored separately and starts empty rather than null.
 */
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Presentation.File.Export.GL
{
	public class GridRow : GridRowBase
	{
		public GridRow(GLEntryExportType type)
		{
			this._entry = new GLEntry(type);
		}

		public string Description
		{
			get { return _description; }
			set { _description = value; }
		}

		public string Account
		{
			get { return _entry.Account; }
			set { _entry.Account = value; }
		}

		public decimal? DebitAmount
		{
			get { return _entry.DebitAmount; }
			set { _entry.DebitAmount = value; }
		}

		public decimal? CreditAmount
		{
			get { return _entry.CreditAmount; }
			set { _entry.CreditAmount = value; }
		}

		private readonly GLEntry _entry;
		private string _description = string.Empty;
	}
}
