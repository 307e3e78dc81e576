using System.Data;
using System.Data.Common;
using System.Collections;

using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.DataAccess;
using TelveTro.Common.DataAccess.Server;
using FilterEntity = TelveTro.Common.Schema.FilterEntity;
using FilterLineEntity = TelveTro.Common.Schema.FilterLineEntity;
using FilterSelectEntity = TelveTro.Common.Schema.FilterSelectEntity;

namespace TelveTro.PracticeSchema.Server.TableModules
{
	using PracticeSchema.TableModules;

	/// <summary>
	/// Server-side table module for Filter_Select.
	/// </summary>
	class FilterSelectModule : ServerTableModuleBase, IServerTableModule
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="FilterSelectModule"/> class.
		/// </summary>
		/// <param name="data">The data.</param>
		/// <param name="context">The table module context to use.</param>
		public FilterSelectModule(DataSet data, ServerTableModuleContext context) : base(new FilterSelect(data, context.DataService), context)
		{
		}

		/// <summary>
		/// Validates the data.
		/// </summary>
		/// <returns>
		/// <c>true</c> if data is valid, <c>false</c> otherwise.
		/// </returns>
		public override bool ValidateData()
		{
			object dummyValue = new object();
			Hashtable filterLineKey = new Hashtable();
			Hashtable filterKey = new Hashtable();

			foreach (DataRow row in Table.Rows)
			{
				if (row.RowState != DataRowState.Deleted)
				{
					object lineKey = row[FilterSelectEntity.FilterLineKey];
					if (!filterLineKey.ContainsKey(lineKey))
					{
						DataTable line = Table.DataSet.Tables[FilterLineEntity._TableName];
						DataRow lineRow = line.Rows.Find(lineKey);
						if (null == lineRow)
						{
							row.RowError = ServerStrings.FilterSelectModule_ParentFilterLineRowUpdateError(Context.DataService.LanguageProvider.Language);
							continue;
						}
						else
						{
							filterLineKey[lineKey] = dummyValue;
						}

						object fltKey = lineRow[FilterLineEntity.FilterKey];
						if (!filterKey.ContainsKey(fltKey))
						{
							DataTable filter = Table.DataSet.Tables[FilterEntity._TableName];
							DataRow filterRow = filter.Rows.Find(fltKey);
							if (null == filterRow)
							{
								row.RowError = ServerStrings.FilterSelectModule_RowCannotBeUpdated(Context.DataService.LanguageProvider.Language);
							}
							else
							{
								filterKey[fltKey] = dummyValue;
							}
						}
					}
				}
			}

			// Can't modify because of referential error.
			if (Table.HasErrors)
			{
				return false;
			}

			return base.ValidateData();
		}
	}
}
