/*
 * Evaluates aggregate summaries for a group node by copying numeric field values from its
 * descendant nodes into a private DataTable and calling DataTable.Compute. Each SummaryInfo pairs
 * a summary name, an aggregate function name and a formula. BuildMetaData searches groups from a
 * starting level downward for the first level whose layout fields share that formula, adds decimal
 * columns for those fields and records the level. LoadTable then fills one table row per
 * descendant node at each recorded level, and Compute aggregates the first value column over
 * non-null rows. Static helpers collect summary names or value names per group.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.Log;
using JetBrains.Annotations;

namespace TelveTro.Practice.Billing.DetailBilling.Compose
{
	// produces a DataTable for the summary subgroup that is used to compute a value directly.
	//
	internal class DocumentGroupNodeSummary : Component
	{
		private IDocument _document;
		/// <summary>
		/// Always the default filter here, which accepts any non-empty formula.
		/// </summary>
		private readonly ISummaryFormulaFilter _summaryFormulaFilter;
		/// <summary>
		/// Summaries still listed after BuildMetaData have at least one value name.
		/// </summary>
		private readonly List<SummaryInfo> _summaryInfoList = new List<SummaryInfo>();
		/// <summary>
		/// Captured once at construction, after BuildMetaData has dropped summaries without value
		/// names.
		/// </summary>
		private readonly List<string> _summaryNames = new List<string>();

		private readonly DataTable _table = InvariantCulture.NewDataTable(null);	// table used for summary and compute

		private DocumentGroupNodeSummary()
		{
			_summaryFormulaFilter = new DefaultSummaryFormulaFilter();
		}

		/// <summary>
		/// The given group supplies the summary definitions; the values come from the groups
		/// beneath it.
		/// </summary>
		internal DocumentGroupNodeSummary(IDocument document, DocumentGroup group)
		{
			if (document == null) throw new ArgumentNullException("document");
			if (group == null) throw new ArgumentNullException("group");
			_document = document;
			_summaryFormulaFilter = new DefaultSummaryFormulaFilter();
			InitializeForSummaryGroup(group);
		}

		public List<string> SummaryNames
		{
			get { return _summaryNames; }
		}

		public void LoadData(DocumentGroupNode node)
		{
			LoadData(node, false);
		}

		public void LoadData(DocumentGroupNode node, bool excludeInaccessibleData)
		{
			if (node == null) return;
			LoadTable(node, excludeInaccessibleData);
		}

		/// <summary>
		/// Example: function "Sum" and value name "Amt" give the filter "Amt IS NOT NULL" and the
		/// expression "Sum(Amt)". Only the first value name is aggregated, even when several fields
		/// share the formula. An unknown name throws ArgumentException.
		/// </summary>
		public decimal? Compute(string summaryName)
		{
			if (String.IsNullOrEmpty(summaryName)) throw new ArgumentNullException("summaryName");
			SummaryInfo info = _summaryInfoList.Find(si => si.Name == summaryName);
			if (info == null) throw new ArgumentException("summaryFieldName");
			if (info.ValueNames.Count == 0) return null;
			string name = info.ValueNames[0];
			if (String.IsNullOrEmpty(name)) return null;
			object value;
			try
			{
				string notNullFilter = StringFormatter.Format("{0} IS NOT NULL", name);
				string expression = StringFormatter.Format("{0}({1})", info.SummaryFuction, name);
				// With no non-null rows the result is null, so even a Count over no values returns
				// null rather than 0.
				if (_table.Select(notNullFilter).Length == 0) return null;
				value = _table.Compute(expression, notNullFilter);
			}
			catch (DataException ex)
			{
				// note that this exception is returned whenever aggregate function included in
				// expression does not conform to the following syntax (function name, field name,parent reference)
				throw new ApplicationException(BillingStrings.Compose_ComputeCouldNotCalculateTheSummaryValuePrompt, ex);
			}
			// The DataTable aggregate may return a decimal, an int (Count) or a double (StDev, Var),
			// so the result is converted to decimal.
			return value != DBNull.Value ? (decimal?)Convert.ToDecimal(value) : null;
		}

		/// <summary>
		/// Builds a one-off summary named "x" over the groups below start's group and evaluates it
		/// once.
		/// </summary>
		public static decimal? Compute(IDocument document, DocumentGroupNode start, string function, string formula, bool excludeInaccessibleData)
		{
			if (document == null) throw new ArgumentNullException("document");
			if (start == null) throw new ArgumentNullException("start");
			if (String.IsNullOrEmpty(function)) throw new ArgumentException("String.IsNullOrEmpty(function)");
			if (String.IsNullOrEmpty(formula)) throw new ArgumentException("String.IsNullOrEmpty(formula)");

			using (DocumentGroupNodeSummary summary = new DocumentGroupNodeSummary())
			{
				// The private constructor leaves _document unset; it must be assigned before
				// BuildMetaData, because GetLayoutFields reads the layout from it.
				summary._document = document;
				summary._summaryInfoList.Add(new SummaryInfo("x", function, formula));

				DocumentGroup firstChildGroup = InferFirstChildGroup(start);
				// Null when start has no group and is not the root, or when no group follows.
				if (firstChildGroup == null) return null;
				summary.BuildMetaData(firstChildGroup);
				summary.LoadData(start, excludeInaccessibleData);

				return summary.Compute("x");
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && _table != null)
			{
				_table.Dispose();
			}
			base.Dispose(disposing);
		}

		[NotNull]
		internal static List<string> BuildSummaryValueNamesList([NotNull] IDocument document)
		{
			List<string> summaryValueNamesRaw = new List<string>();
			// Walks from the detail group up through each previous group and concatenates their
			// names; duplicates are kept.
			for (DocumentGroup group = document.Groups.Detail; group != null; group = group.GetPreviousGroup())
			{
				summaryValueNamesRaw.AddRange(GetSummaryValueNames(document, group));
			}
			return summaryValueNamesRaw;
		}

		[NotNull]
		internal static Dictionary<string, List<DocumentField>> BuildSummaryValueSuppressedFieldsDictionary([NotNull] IDocument document, [NotNull] DocumentGroup group)
		{
			// One empty list per distinct name; repeated names are added once.
			Dictionary<string, List<DocumentField>> summaryValueSuppressedFieldsDictionary = new Dictionary<string, List<DocumentField>>();
			List<string> summaryValueNamesRaw = GetSummaryValueNames(document, group);
			foreach (string summaryValueName in summaryValueNamesRaw)
			{
				if (!summaryValueSuppressedFieldsDictionary.ContainsKey(summaryValueName))
				{
					summaryValueSuppressedFieldsDictionary.Add(summaryValueName, new List<DocumentField>());
				}
			}
			return summaryValueSuppressedFieldsDictionary;
		}

		private static List<string> GetSummaryValueNames([NotNull] IDocument document, [NotNull] DocumentGroup group)
		{
			// A detail group holds no summary definitions of its own. For it, the previous group's
			// summaries are built and their value names (the fields feeding them) are returned;
			// for other groups, the summary names are returned.
			DocumentGroup groupWithSummaryDefinitions = group.IsDetail ? group.GetPreviousGroup() : group;
			using (DocumentGroupNodeSummary summary = new DocumentGroupNodeSummary(document, groupWithSummaryDefinitions))
			{
				if (group.IsDetail)
				{
					return summary._summaryInfoList.SelectMany(summaryInfo => summaryInfo.ValueNames).ToList();
				}
				else
				{
					return summary._summaryNames;
				}
			}
		}

		private void InitializeForSummaryGroup(DocumentGroup group)
		{
			if (group == null) return;
			InferSummaryList(group);
			// Summaries defined on one group take their values from the levels below it, so
			// metadata starts at the next group.
			BuildMetaData(group.GetNextGroup());
			_summaryNames.AddRange(GetSummaryNames());
		}

		private void InferSummaryList(DocumentGroup group)
		{
			if (group == null) return;
			_summaryInfoList.Clear();
			// Each summary field supplies its own name, summary function and formula.
			foreach (DocumentField field in GetSummaryFields(group))
			{
				_summaryInfoList.Add(new SummaryInfo(field.Name, field.SummaryFunction, field.Formula));
			}
		}

		private static DocumentGroup InferFirstChildGroup(DocumentGroupNode node)
		{
			if (node == null) return null;
			if (node.Document == null) return null;
			if (node.Group == null)
			{
				// A root node has no group, so the search starts at the group after the document's
				// Top group.
				if (node.IsRoot)
				{
					DocumentGroup topGroup = node.Document.Groups.Top;
					return topGroup != null
						? topGroup.GetNextGroup()
						: null;
				}
				else
				{
					return null;
				}
			}
			else
			{
				return node.Group.GetNextGroup();
			}
		}

		private void BuildMetaData(DocumentGroup first)
		{
			if (first == null) return;

			// for each detail-layout group at and beneath this level, maintain a set of fields grouped by formula
			Dictionary<int, List<DocumentField>> fieldsMap = GetLayoutFieldsMap(first);

			foreach (SummaryInfo info in _summaryInfoList)
			{
				DocumentGroup group = first;
				// The map holds every level from first downward, so each level visited in the loop
				// has an entry.
				List<DocumentField> summaryFields = FindFieldsWithFormula(fieldsMap[group.Level], info.Formula);
				// Example: for formula "amount", if level 2 has no matching field but level 3 has
				// Amt1 and Amt2, then columns Amt1 and Amt2 are added, ValueNames becomes [Amt1,
				// Amt2] and ValueGroup is level 3. The search stops at the first level that has
				// matches.
				while (group != null)
				{
					AddFieldColumns(summaryFields);
					info.ValueNames.AddRange(summaryFields.ConvertAll(f => f.Name));
					if (info.ValueNames.Count != 0)
					{
						info.ValueGroup = group;
						group = null;
					}
					else
					{
						group = group.GetNextGroup();
						if (group != null)
						{
							summaryFields = FindFieldsWithFormula(fieldsMap[group.Level], info.Formula);
						}
					}
				}
			}

			// remove all summary-info with no value names
			_summaryInfoList.RemoveAll(si => si.ValueNames.Count == 0);
		}

		private static List<DocumentField> FindFieldsWithFormula(List<DocumentField> fields, string formula)
		{
			// Compares formulas ordinally, ignoring case.
			return fields.FindAll(f => StringOrdinal.EqualsIgnoreCase(f.Formula, formula));
		}

		private void AddFieldColumns(IEnumerable<DocumentField> fields)
		{
			foreach (DocumentField field in fields)
			{
				// Checking first lets several summaries share a column when they match the same
				// field.
				if (!_table.Columns.Contains(field.Name))
				{
					_table.Columns.Add(field.Name, typeof(decimal));
				}
			}
		}

		private Dictionary<int, List<DocumentField>> GetLayoutFieldsMap(DocumentGroup start)
		{
			Dictionary<int, List<DocumentField>> fieldsMap = new Dictionary<int, List<DocumentField>>();
			for (DocumentGroup group = start; group != null; group = group.GetNextGroup())
			{
				fieldsMap[group.Level] = GetLayoutFields(group);
			}
			return fieldsMap;
		}

		private void LoadTable(DocumentGroupNode summaryNode, bool excludeInaccessibleData)
		{
			// Clear removes rows but keeps the columns built by BuildMetaData.
			_table.Clear();
			Dictionary<int, List<DocumentGroupNode>> groupMap = new Dictionary<int, List<DocumentGroupNode>>();
			// Example: summary A valued at level 3 with 5 nodes and summary B at level 2 with 2
			// nodes make 5 rows. B fills rows 0 and 1 and leaves its columns DBNull in rows 2 to
			// 4, which Compute's IS NOT NULL filter skips. Node lists are fetched once per level.
			foreach (SummaryInfo si in _summaryInfoList)
			{
				// Null here means BuildMetaData never ran for this summary.
				if (si.ValueGroup == null) continue;
				if (!groupMap.ContainsKey(si.ValueGroup.Level))
				{
					groupMap[si.ValueGroup.Level] = DocumentGroupTree.GetChildNodesWithGroup(summaryNode, si.ValueGroup);
				}
				int rowsNeeded = groupMap[si.ValueGroup.Level].Count;
				if (rowsNeeded > _table.Rows.Count)
				{
					int rowsToAdd = rowsNeeded - _table.Rows.Count;
					for (int i = 0; i < rowsToAdd; i++)
					{
						DataRow row = _table.NewRow();
						_table.Rows.Add(row);
					}
				}
				int rowIndex = 0;
				foreach (DocumentGroupNode node in groupMap[si.ValueGroup.Level])
				{
					LoadRowFromNode(_table.Rows[rowIndex], node, si.ValueNames, excludeInaccessibleData);
					rowIndex++;
				}
			}
		}

		/// <summary>
		/// Cells stay DBNull for fields that are missing, have empty text, are text areas, or are
		/// inaccessible when excluded.
		/// </summary>
		private static void LoadRowFromNode(DataRow row, DocumentGroupNode node, IEnumerable<string> names, bool excludeInaccessibleData)
		{
			DocumentFieldCollection fields = node.Fields;
			foreach (string valueName in names)
			{
				try
				{
					if (String.IsNullOrEmpty(valueName)) continue;
					if (!fields.Contains(valueName)) continue;
					DocumentField field = fields[valueName];
					if (String.IsNullOrEmpty(field.PlainText)) continue;
					if (DocumentUtility.FieldIsTextArea(field)) continue;
					if (excludeInaccessibleData && !DocumentUtility.FieldIsAccessible(field)) continue;
					row[valueName] = DocumentUtility.GetFieldDecimalValue(field);
				}
				catch (ArgumentException)
				{
					// thrown if value being added is not a decimal type (in DataRow); ignored
				}
				catch (Exception ex) when (ex is FormatException || ex is OverflowException)
				{
					// Unparsable or overflowing field values are logged and their cell stays
					// DBNull.
					Logger.Info(ex);
				}
			}
		}

		private List<string> GetSummaryNames()
		{
			List<string> summaryNames = new List<string>();
			foreach (SummaryInfo info in _summaryInfoList)
			{
				summaryNames.Add(info.Name);
			}
			return summaryNames;
		}

		private IEnumerable<DocumentField> GetSummaryFields(DocumentGroup group)
		{
			foreach (DocumentField field in GetLayoutFields(group))
			{
				// A summary field must have a formula the filter accepts, be flagged IsSummary and
				// hold a Number type.
				if (_summaryFormulaFilter.CanSummarize(field.Formula) &&
					field.IsSummary &&
					field.DataType == DocumentFieldDataType.Number)
				{
					yield return field;
				}
			}
		}

		private List<DocumentField> GetLayoutFields(DocumentGroup group)
		{
			List<DocumentField> fields = new List<DocumentField>();
			// Creates fresh header, detail and footer sections from the layout on each call, so
			// the fields come from the group's layout rather than from any node.
			fields.AddRange(_document.Layout.CreateHeader(group).Fields);
			fields.AddRange(_document.Layout.CreateDetail(group).Fields);
			fields.AddRange(_document.Layout.CreateFooter(group).Fields);
			return fields;
		}

		internal interface ISummaryFormulaFilter
		{
			bool CanSummarize(string formula);
		}

		private class DefaultSummaryFormulaFilter : ISummaryFormulaFilter
		{
			public bool CanSummarize(string formula)
			{
				if (String.IsNullOrEmpty(formula)) return false;
				return true;
			}
		}

		private class SummaryInfo
		{
			private readonly string _name;
			private readonly string _summaryFunction;
			private readonly string _formula;
			private readonly List<string> _valueNames = new List<string>();
			/// <summary>
			/// Set by BuildMetaData to the level where the value fields were found; LoadTable skips
			/// summaries where it is null.
			/// </summary>
			private DocumentGroup _valueGroup;

			public SummaryInfo(string name, string summaryFunction, string formula)
			{
				_name = name;
				_summaryFunction = summaryFunction;
				_formula = formula;
			}

			public string Name
			{
				get { return _name; }
			}

			public string SummaryFuction
			{
				get { return _summaryFunction; }
			}

			public string Formula
			{
				get { return _formula; }
			}

			public DocumentGroup ValueGroup
			{
				get { return _valueGroup; }
				set { _valueGroup = value; }
			}

			public List<string> ValueNames
			{
				get { return _valueNames; }
			}
		}
	}
}
