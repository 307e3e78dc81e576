/*
 * Setup facade for the standard-text table. The constructor builds the schema and hooks change
 * tracking. OnInitialize binds the current data service and loads every row. Load, Delete and
 * Validate then work on single records through that service and the StandardText table module.
 */
namespace TelveTro.Practice.Core.Facade
{
	using System.Data;

	using TelveTro.Common.DataService;
	using TelveTro.PracticeSchema;
	using TelveTro.PracticeSchema.TableModules;

	public class StandardTextSetupFacade : SetupFacade
	{
		private readonly DataTable _standardTextTable;

		public StandardTextSetupFacade()
		{
			// The schema must exist before the table can be looked up by name and have its
			// ColumnChanged handler attached.
			StandardTextEntity.Instance.FillSchema(this, false);
			_standardTextTable = Tables[StandardTextEntity._TableName];
			_standardTextTable.ColumnChanged += ColumnChangedDirty;
		}

		public DataTable StandardTextTable
		{
			get { return _standardTextTable; }
		}

		public void Load(int primaryKey)
		{
			DataSet ds = DataService.GetByKey(StandardTextEntity._TableName, StandardTextEntity.StandardTextKey, primaryKey);
			Merge(ds);
		}

		public bool Delete(int primaryKey)
		{
			return base.Delete(StandardTextEntity.Instance, primaryKey);
		}

		protected override void OnInitialize()
		{
			DataService = ServiceManager.CurrentDataService;
			// Rows are merged before base initialization runs, so that initialization sees the
			// loaded data.
			Merge(DataService.Get(StandardTextEntity._TableName));
			base.OnInitialize();
		}

		public override bool Validate(DataSet dataSet)
		{
			bool result = new StandardText(dataSet, DataService).DataValidation();
			return result;
		}
	}
}
