using System.Collections;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataAccess.Server;
using TelveTro.PracticeSchema.Enumerations;
using JetBrains.Annotations;
using FilterEntity = TelveTro.Common.Schema.FilterEntity;
using FilterLineEntity = TelveTro.Common.Schema.FilterLineEntity;

namespace TelveTro.PracticeSchema.Server.TableModules
{
	using PracticeSchema.TableModules;

	/// <summary>
	/// Server-side table module for Filter_Line.
	/// </summary>
	class FilterLineModule : ServerTableModuleBase, IServerTableModule
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="FilterLineModule"/> class.
		/// </summary>
		/// <param name="data">The data.</param>
		/// <param name="context">The table module context to use.</param>
		public FilterLineModule(DataSet data, ServerTableModuleContext context) : base(new FilterLine(data, context.DataService), context)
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
			// One shared placeholder value, since the hashtable is used only as a set of filter
			// keys already found.
			object dummyValue = new object();
			Hashtable existingFilterKeys = new Hashtable();

			foreach (DataRow row in Table.Rows)
			{
				if (row.RowState != DataRowState.Deleted)
				{
					// Each distinct filter key is looked up once, and a key is recorded only when
					// its parent filter exists.
					object filterKey = row[FilterLineEntity.FilterKey];
					if (!existingFilterKeys.ContainsKey(filterKey))
					{
						DataTable filter = Table.DataSet.Tables[FilterEntity._TableName];
						// The parent must be present in the Filter table of the same data set; a
						// line whose filter is absent from that set is flagged even if the filter
						// exists in the database.
						DataRow filterRow = filter.Rows.Find(filterKey);
						if (filterRow == null)
						{
							// A key whose parent is missing is not recorded, so every line sharing
							// that key is looked up again and gets its own row error.
							row.RowError = ServerStrings.FilterLineModule_RowUpdateError(DataService.LanguageProvider.Language);
						}
						else
						{
							existingFilterKeys[filterKey] = dummyValue;
						}
					}
				}
			}

			// Can't modify because of referential error.
			if (Table.HasErrors)
			{
				// Base validation is skipped when any row has an error, including errors set
				// before this method ran.
				return false;
			}

			return base.ValidateData();
		}
	}
}
