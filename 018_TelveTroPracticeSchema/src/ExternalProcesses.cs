namespace TelveTro.PracticeSchema
{
	using System;
	using System.Diagnostics.CodeAnalysis;

	/// <summary>
	/// Contains enumeration-like constants for the built-in external processes in the practice schema.
	/// </summary>
	public static class ExternalProcesses
	{
		/// <summary>
		/// Constant computted based on known UltraTax Build history.
		/// This constant is used to translate (for mapping) the ProcessName into
		/// a known valid UltraTaxWorks version.
		/// </summary>
		public const string UTW25 = "2025 UltraTax CS";

		/// <summary>
		/// Constant computted based on known UltraTax Build history.
		/// This constant is used to translate (for mapping) the ProcessName into
		/// a known valid UltraTaxWorks version.
		/// </summary>
		public const string UTW24 = "2024 UltraTax CS";

		/// <summary>
		/// Constant computted based on known UltraTax Build history.
		/// This constant is used to translate (for mapping) the ProcessName into
		/// a known valid UltraTaxWorks version.
		/// </summary>
		public const string UTW23 = "2023 UltraTax CS";

		/// <summary>
		/// Constant computted based on known UltraTax Build history.
		/// This constant is used to translate (for mapping) the ProcessName into
		/// a known valid UltraTaxWorks version.
		/// </summary>
		public const string UTW22 = "2022 UltraTax CS";

		/// <summary>
		/// Constant computted based on known UltraTax Build history.
		/// This constant is used to translate (for mapping) the ProcessName into
		/// a known valid UltraTaxWorks version.
		/// </summary>
		public const string UTW21 = "2021 UltraTax CS";

		/// <summary>
		/// Constant computted based on known UltraTax Build history.
		/// This constant is used to translate (for mapping) the ProcessName into
		/// a known valid UltraTaxWorks version.
		/// </summary>
		public const string UTW20 = "2020 UltraTax CS";

		/// <summary>
		/// Constant computted based on known UltraTax Build history.
		/// This constant is used to translate (for mapping) the ProcessName into
		/// a known valid UltraTaxWorks version.
		/// </summary>
		public const string UTW19 = "2019 UltraTax CS";

		/// <summary>
		/// Constant computted based on known UltraTax Build history.
		/// This constant is used to translate (for mapping) the ProcessName into
		/// a known valid UltraTaxWorks version.
		/// </summary>
		public const string UTW18 = "2018 UltraTax CS";

		/// <summary>
		/// Constant computted based on known UltraTax Build history.
		/// This constant is used to translate (for mapping) the ProcessName into
		/// a known valid UltraTaxWorks version.
		/// </summary>
		public const string UTW17 = "2017 UltraTax CS";

		/// <summary>
		/// Constant computted based on known UltraTax Build history.
		/// This constant is used to translate (for mapping) the ProcessName into
		/// a known valid UltraTaxWorks version.
		/// </summary>
		public const string UTW16 = "2016 UltraTax CS";

		/// <summary>
		/// Constant computted based on known UltraTax Build history.
		/// This constant is used to translate (for mapping) the ProcessName into
		/// a known valid UltraTaxWorks version.
		/// </summary>
		public const string UTW15 = "2015 UltraTax CS";

		/// <summary>
		/// Constant computted based on known UltraTax Build history.
		/// This constant is used to translate (for mapping) the ProcessName into
		/// a known valid UltraTaxWorks version.
		/// </summary>
		public const string UTW14 = "2014 UltraTax CS";

		/// <summary>
		/// Constant computted based on known UltraTax Build history.
		/// This constant is used to translate (for mapping) the ProcessName into
		/// a known valid UltraTaxWorks version.
		/// </summary>
		public const string UTW13 = "2013 UltraTax CS";

		/// <summary>
		/// Constant computted based on known UltraTax Build history.
		/// This constant is used to translate (for mapping) the ProcessName into
		/// a known valid UltraTaxWorks version.
		/// </summary>
		public const string UTW12 = "2012 UltraTax CS";

		/// <summary>
		/// Constant computted based on known UltraTax Build history.
		/// This constant is used to translate (for mapping) the ProcessName into
		/// a known valid UltraTaxWorks version.
		/// </summary>
		public const string UTW11 = "2011 UltraTax CS";

		/// <summary>
		/// Constant computted based on known UltraTax Build history.
		/// This constant is used to translate (for mapping) the ProcessName into
		/// a known valid UltraTaxWorks version.
		/// </summary>
		public const string UTW10 = "2010 UltraTax CS";

		/// <summary>
		/// Constant computted based on known UltraTax Build history.
		/// This constant is used to translate (for mapping) the ProcessName into
		/// a known valid UltraTaxWorks version.
		/// </summary>
		public const string UTW09 = "2009 UltraTax CS";

		/// <summary>
		/// Constant computted based on known UltraTax Build history.
		/// This constant is used to translate (for mapping) the ProcessName into
		/// a known valid UltraTaxWorks version.
		/// </summary>
		public const string UTW08 = "2008 UltraTax CS";

		/// <summary>
		/// Constant computted based on known UltraTax Build history.
		/// This constant is used to translate (for mapping) the ProcessName into
		/// a known valid UltraTaxWorks version.
		/// </summary>
		public const string UTW07 = "2007 UltraTax CS";

		/// <summary>
		/// Constant computted based on known UltraTax Build history.
		/// This constant is used to translate (for mapping) the ProcessName into
		/// a known valid UltraTaxWorks version.
		/// </summary>
		public const string UTW06 = "2006 UltraTax CS";

		/// <summary>
		/// Constant computted based on known UltraTax Build history.
		/// This constant is used to translate (for mapping) the ProcessName into
		/// a known valid UltraTaxWorks version.
		/// </summary>
		public const string UTW05 = "2005 UltraTax CS";

		/// <summary>
		/// Constant representing UltraTax when a version is unknown.
		/// </summary>
		public const string UTW = "UltraTax CS";

		/// <summary>
		/// Constant representing Fixed Asset.
		/// </summary>
		public const string DSW = "Fixed Assets CS";

		/// <summary>
		/// Process Name representing WORD 97, 2000, or 2002
		/// </summary>
		public const string WORD = "Microsoft Word"; // WORD 97, 2000 and 2002

		/// <summary>
		/// Process Name representing EXCEL 97, 2000, or 2002
		/// </summary>
		public const string EXCEL = "Microsoft Excel"; // EXCEL 97, 2000, 2002

		/// <summary>
		/// Constant representing TelveTro Accounting.
		/// </summary>
		public const string CSA = "TelveTro Accounting";

        /// <summary>
        /// Constant representing Accounting CS.
        /// </summary>
        public const string ACS = "Accounting CS";

        /// <summary>
        /// Constant representing Financial Analysis CS.
        /// </summary>
        public const string FACS = "Financial Analysis CS";

		/// <summary>
		/// Any other external process.
		/// </summary>
		public const string OTHER = "Other"; // Any other process

		/// <summary>
		/// Translate the date months to find the corresponding UltraTax process.
		/// This is used when using a template.
		/// </summary>
		/// <param name="date"></param>
		/// <returns>the appropriate UltraTax process for this date.</returns>
		private static string CorrespondingUltraTax(DateTime date)
		{
			/* Not strictly correct. If SubProcess attribute is defined we could 
			 * just use date to be the FYE. The SubProcess would have the current 
			 * years information. SubProcess could never be changed by the user
			 * so therefore we could know the exact year. And if the date was the 31st
			 * we could know the appropriate month. */

            if (date.Year == 2005) return UTW05;

			// Each year from 2005 to 2024 maps to its own versioned constant.
			if (date.Year == 2006) return UTW06;
			if (date.Year == 2007) return UTW07;
			if (date.Year == 2008) return UTW08;
			if (date.Year == 2009) return UTW09;
			if (date.Year == 2010) return UTW10;
			if (date.Year == 2011) return UTW11;
			if (date.Year == 2012) return UTW12;
			if (date.Year == 2013) return UTW13;
			if (date.Year == 2014) return UTW14;
			if (date.Year == 2015) return UTW15;
			if (date.Year == 2016) return UTW16;
			if (date.Year == 2017) return UTW17;
			if (date.Year == 2018) return UTW18;
			if (date.Year == 2019) return UTW19;
			if (date.Year == 2020) return UTW20;
			if (date.Year == 2021) return UTW21;
			if (date.Year == 2022) return UTW22;
            if (date.Year == 2023) return UTW23;
            if (date.Year == 2024) return UTW24;
            // Every other year falls through to here, including years before 2005 and
            // DateTime.MaxValue, so they all map to the 2025 version; a new version needs a
            // constant here and in both switch lists below.
            return UTW25;
		}

		/// <summary>
		/// Translates a solution name given a date and offset.
		/// </summary>
		/// <param name="solutionName">The name of the solution that the template resides in.</param>
		/// <param name="date">The date, must be nullable so that equality checks can be done.</param>
		/// <param name="clientFyeOffset">The number of months forward the template is from the client's FYE.</param>
		/// <returns>For UltraTax templates, the appropriate UltraTax solution name. For all other solutions, the same
		/// solution name.</returns>
		public static string TranslateFromTemplate(string solutionName, DateTime? date, int clientFyeOffset)
		{
			// To translate a template need to:
			// 1) Have the client's FYE, for example 8
            // 2) The date such as 1/31/2001 (required for nullable) from the template row.
			if(solutionName == UTW)
			{
				if(date.HasValue)
				{
					// The loop only corrects negative values, so when the date month equals the
					// offset the result is 0 and the date is not shifted.
					int month = date.Value.Month - clientFyeOffset;
					while(month < 0)
						month += 12;
					// Worked example: 1/31/2001 with offset 8 gives month 1-8=-7, then 5; stepping
					// back 5 months gives 8/31/2000.
					var templateFyeDate = ((DateTime) date).AddMonths(-month);
					// Snaps to the last day of that month, e.g. 8/31/2000, so short months do not
					// shift the result.
					var calendarMonth = new DateTime(templateFyeDate.Year, templateFyeDate.Month, 1).AddMonths(1).AddDays(-1);
					// One year back plus one day gives the start of the fiscal year, e.g.
					// 9/1/1999; its Year picks the version, and 1999 falls to the latest version.
					var templateFye = (calendarMonth.AddYears(-1)).AddDays(1);
					return CorrespondingUltraTax(templateFye);
				}
				// A template without a date maps to the newest UltraTax version.
				return CorrespondingUltraTax(DateTime.MaxValue);
			}

			// Only the unversioned UltraTax name is translated; the comparison is exact and
			// case-sensitive, and any other name is returned unchanged.
			return solutionName;
		}

		/// <summary>
		/// determines if the process name is an UltraTax Solution for
		/// rules processing when dealing with UltraTax Specific Items like: Supported Rules,
		/// computing the UltraTax data path.
		/// </summary>
		/// <param name="processName">The external process name to look up.</param>
		/// <returns>true if the process supports UltraTax Date rules.</returns>
		public static bool IsUltraTaxSolution(string processName)
		{
			// Only UltraTax versions supports user defined events
			return SupportsUserDefinedEvents(processName);
		}

		/// <summary>
		/// determines if the process name supports User Defined Events.
		/// </summary>
		/// <param name="processName">The external process name to look up.</param>
		/// <returns>true if the process supports User Defined Events.</returns>
		[SuppressMessage("ReSharper", "StringLiteralTypo")]
		public static bool SupportsUserDefinedEvents(string processName)
		{
			// Only UltraTax solutions support user defined events
			switch (processName)
			{
				// Every versioned UltraTax name plus the unversioned UTW returns true;
				// IsUltraTaxSolution depends on this list.
				case UTW25:
				case UTW24:
				case UTW23:
				case UTW22:
				case UTW21:
				case UTW20:
				case UTW19:
				case UTW18:
				case UTW17:
				case UTW16:
				case UTW15:
				case UTW14:
				case UTW13:
				case UTW12:
				case UTW11:
				case UTW10:
				case UTW09:
				case UTW08:
				case UTW07:
				case UTW06:
				case UTW05:
				case UTW:
					return true;
				// Matching is exact and case-sensitive, so a null or differently cased name
				// returns false.
				default:
					return false;
			}
		}

		/// <summary>
		/// determines if the process name supports Extending Projects for the extendedProjectRelationship.
		/// </summary>
		/// <param name="processName">The external process name to look up.</param>
		/// <returns>true if the process supports Extending Projects.</returns>
		[SuppressMessage("ReSharper", "StringLiteralTypo")]
		public static bool SupportExtendingProjects(string processName)
		{
			// Only UltraTax versions supports supports extending projects
			switch (processName)
			{
				// Unlike user defined events, the 2005 to 2009 versions are left out here and
				// cannot extend projects.
				case UTW25:
				case UTW24:
				case UTW23:
				case UTW22:
				case UTW21:
				case UTW20:
				case UTW19:
				case UTW18:
				case UTW17:
				case UTW16:
				case UTW15:
				case UTW14:
				case UTW13:
				case UTW12:
				case UTW11:
				case UTW10:
				case UTW:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// determines if the process name needs the path attribute set from the extension attribute
		/// </summary>
		/// <param name="processName">The external process name to look up.</param>
		/// <returns>true if the process supports the file path.</returns>
		public static bool SupportsFilePath(string processName)
		{
			// Only WORD, EXCEL and OTHER set support the filePath relationship
			if (processName == WORD || processName == EXCEL || processName == OTHER)
				return true;

			// Any other name, including null, returns false.
			return false;
		}

		/// <summary>
		/// determines if the process name is OTHER for the documents to know
		/// if the process is any other external process.
		/// </summary>
		/// <param name="processName">The external process name to look up.</param>
		/// <returns>true if the process supports OTHER.</returns>
		public static bool IsOther(string processName)
		{
			// Calling Equals on the constant means a null processName returns false instead of
			// throwing; the comparison is case-sensitive.
			return OTHER.Equals(processName);
		}
    }
}
