/*
 * Edits bank account setup data held in this SetupFacade dataset: the constructor loads the
 * Bank_Account schema and marks the dataset dirty on column changes, Load merges a row fetched by
 * key, and Validate checks through BankAccount.
 */
using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.Practice.Core.Facade
{
	public class BankAccountSetupFacade : SetupFacade
	{
		private readonly DataTable _bankAccountTable;
		private readonly BankAccountEntity _bankAccountEntity = BankAccountEntity.Instance;

		public BankAccountSetupFacade()
		{
			_bankAccountEntity.FillSchema(this);
			_bankAccountTable = Tables[@"Bank_Account"];
			_bankAccountTable.ColumnChanged += ColumnChangedDirty;
		}

		protected override void OnInitialize()
		{
			// DataService is set first because AddRelations reads it.
			DataService = ServiceManager.CurrentDataService;
			EntityTools.AddRelations(DataService, this);
			base.OnInitialize();
		}

		public DataTable BankAccountTable
		{
			get { return _bankAccountTable; }
		}

		public Boolean Delete(Int32 primaryKey)
		{
			return Delete(_bankAccountEntity, primaryKey);
		}

		public void Load(Int32 primaryKey)
		{
			var dataSet = DataService.GetByKey(_bankAccountEntity.TableName, _bankAccountEntity.PrimaryKeyName, primaryKey);
			// Merging adds or updates the fetched rows in this dataset instead of replacing it.
			Merge(dataSet);
		}

		public override Boolean Validate(DataSet dataSet)
		{
			return new BankAccount(dataSet, DataService).DataValidation();
		}
	}
}
