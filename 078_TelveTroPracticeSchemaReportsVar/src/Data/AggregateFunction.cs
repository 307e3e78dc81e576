/*
 * Holds the aggregate function names that report summaries can use and tells which of them can
 * also run on non-numeric data.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace TelveTro.PracticeSchema.Reports.Variables.Data
{
	public static class AggregateFunction
	{
		public const string Average = "Avg";
		public const string Count = "Count";
		public const string Max = "Max";
		public const string Min = "Min";
		public const string StdDev = "StDev";
		public const string StdDevP = "StDevP";
		public const string Sum = "Sum";
		public const string Var = "Var";
		public const string VarP = "VarP";

		public static ReadOnlyCollection<string> SummaryFunctionList
		{
			get { return List.AsReadOnly(); }
		}

		internal static List<string> List
		{
			// A new list is built on each call, so a caller that changes it cannot affect later
			// reads; this order is the order SummaryFunctionList exposes.
			get { return new List<string> { Sum, Average, Count, Min, Max, Var, VarP, StdDev, StdDevP }; }
		}

		internal static bool IsCompatibleWithNonNumericDataType(string aggregateFunction)
		{
			// Only Count, Max and Min pass; every other name, including null or unknown text,
			// gives false.
			return aggregateFunction == Count || aggregateFunction == Max || aggregateFunction == Min;
		}
	}
}
