/*
 * Collects the distinct field names a chart uses, notes which of them also filter groups, and
 * resolves a group id for each data row. The constructor picks the fallback group id from the
 * layout kind: the invoice report type description, else the statement description, else the
 * glossary's singular client term. The two-argument AddFieldName records a group filter name only
 * when the base overload accepted the name.
 */
using System.Collections.Generic;
using System.Data;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Controls;
using TelveTro.PracticeSchema.Enumerations;
using DataDynamics.ActiveReports.Chart;
using JetBrains.Annotations;

namespace TelveTro.Practice.Reports.CustomLayout
{
	internal class ChartControlData
	{
		private readonly string _groupIdDefault;

		internal ChartControlData([NotNull] CustomReportLayout customLayout)
		{
			FieldNameList = new List<string>();
			GroupFilterFieldNameList = new List<string>();
			_groupIdDefault = customLayout.IsMainInvoiceLayout() ? EnumCache.GetEnumDescription(ReportType.Invoice) : (customLayout.IsMainStatementLayout() ? EnumCache.GetEnumDescription(ReportType.Statement) : GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular);
		}

		internal List<string> FieldNameList { get; private set; }

		internal List<string> GroupFilterFieldNameList { get; private set; }

		internal string GroupIdFieldName { get; set; }

		internal SeriesCollection OriginalSeries { get; set; }

		/// <summary>
		/// Returns false only for a null or empty name; a duplicate is not added again but still
		/// returns true.
		/// </summary>
		internal bool AddFieldName(string fieldName)
		{
			if (string.IsNullOrEmpty(fieldName))
			{
				return false;
			}

			if (!FieldNameList.Contains(fieldName))
			{
				FieldNameList.Add(fieldName);
			}
			return true;
		}

		internal bool AddFieldName(string fieldName, bool addGroupFilterFieldName)
		{
			bool added = AddFieldName(fieldName);

			if (added && addGroupFilterFieldName)
			{
				if (!GroupFilterFieldNameList.Contains(fieldName))
				{
					GroupFilterFieldNameList.Add(fieldName);
				}
			}
			return added;
		}

		/// <summary>
		/// A missing column or a null cell falls back to the default chosen in the constructor.
		/// </summary>
		internal string GetGroupId([NotNull] DataRow dataRow, [CanBeNull] DataColumn groupIdDataColumn)
		{
			if (groupIdDataColumn != null && !dataRow.IsNull(groupIdDataColumn))
			{
				// The cast assumes the column holds strings; DBNull values use the default.
				return (string) dataRow[groupIdDataColumn];
			}
			return _groupIdDefault;
		}
	}
}
