/*
 * Loads and saves the single staff target range row for one staff key and exclusive upper date.
 * The constructor builds an empty schema DataSet, requires an en-US data service, then queries for
 * matching rows. No match gives a new detached row with a freshly allocated key, one match is
 * reused, and more than one leaves RangeRow null and sets Error. Callers fill RangeRow; Update
 * then attaches it and submits the DataSet through the conversion import facade, recording any
 * failure on GlobalRow.
 */
using System;
using System.Data;
using System.Globalization;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.Main.Import;

internal class StaffTargetRangeDataCage
{
	private IDataService DataService { get; set; }

	private DataRow GlobalRow { get; set; }

	public DataSet DataSet { get; private set; }

	private DataTable RangeTable { get; set; }

	public DataRow RangeRow { get; private set; }

	public string Error { get; private set; }

	public StaffTargetRangeDataCage(IDataService dataService, DataRow globalRow, int staffKey, DateTime upperDateExclusive)
	{
		DataSet = new DataSet { Locale = CultureInfo.InvariantCulture };
		// The schema comes first so that RangeTable exists and the query below can be cut down to
		// its columns.
		StaffTargetRangeEntity.Instance.FillSchema(DataSet, false);
		// This check runs after the schema fill; a language other than en-US throws
		// ArgumentOutOfRangeException.
		if (dataService.LanguageProvider.Language.Name != "en-US")
		{
			throw new ArgumentOutOfRangeException("dataService", "Conversion Import requires IDataService.LanguageProvider to be en-US.");
		}
		DataService = dataService;
		GlobalRow = globalRow;
		RangeTable = DataSet.Tables["Staff_Target_Range"];
		Load(staffKey, upperDateExclusive);
	}

	private void Load(int staffKey, DateTime upperDateExclusive)
	{
		// DropAllBut keeps only the columns present in RangeTable, so the merged result fits the
		// schema.
		DataSet.Merge(DataService.QueryTables(new[] {
		                                	new TableQuery("Staff_Target_Range",
		                                	               Entities.StaffTargetRange.Restrict(StaffTargetRangeRestriction(staffKey, upperDateExclusive))
		                                	               	.DropAllBut(TelveTro.Common.DataService.FieldReference.FromDataTable(RangeTable))) }));
		if (RangeTable.Rows.Count == 0)
		{
			RangeRow = RangeTable.NewRow();
			// Only the key is set here; the row stays detached until Update adds it.
			RangeRow[StaffTargetRangeEntity.StaffTargetRangeKey] = DataService.AllocateUniqueIdentifier(StaffTargetRangeEntity.Instance);
		}
		else if (RangeTable.Rows.Count == 1)
		{
			RangeRow = RangeTable.Rows[0];
		}
		else
		{
            Error = Common.StringFormatter.Format(MainStrings.StaffTargetRangeDataCage_UnexpectedStaffTargetRanged,
		                                          Common.Formatter.FormatInteger(staffKey, Common.Formatter.CurrentCulture, true),
		                                          upperDateExclusive.ToString("d", CultureInfo.InvariantCulture),
		                                          GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular);
		}
	}

	static Expression StaffTargetRangeRestriction(int staffKey, DateTime upperDateExclusive)
	{
		// Selects ranges whose key is among the keys of ranges matching both the staff key and the
		// upper date exactly.
		return Fields.StaffTargetRangeKey.In(
		                                 	Entities.StaffTargetRange.Restrict(
		                                 	                                   	Fields.StaffKey == staffKey &
		                                 	                                   	Fields.UpperDateExclusive == upperDateExclusive).DropAllBut(
		                                 	                                                                                            	Fields.StaffTargetRangeKey)
		                                 	);
	}

	public DataSet Update()
	{
		DataSet ret = null;
		try
		{
			if(RangeRow.RowState == DataRowState.Detached)
			{
				// A new row from Load is still detached and is added here so that it is saved.
				RangeTable.Rows.Add(RangeRow);
			}
			EntityTools.AddRelations(DataService, DataSet);
			ret = ConversionDataImportFacade.Update(DataService, GlobalRow, DataSet);
		}
		catch(Exception ex)
		{
			// Any failure is stored as the row error on GlobalRow and null is returned. This
			// includes the case of a null RangeRow after Load set Error.
			GlobalRow.RowError = ex.ToString();
		}
		return ret;
	}}
