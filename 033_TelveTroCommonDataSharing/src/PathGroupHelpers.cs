/*
 * Extension methods that turn any IPathGroup into display text by passing its paths to a localized
 * format string from CommonStrings, with null paths replaced by empty strings. GenerateDescription
 * pairs each path with a product display name, while GenerateToString lists only the paths.
 */
#region Usings


using JetBrains.Annotations;

#endregion

namespace TelveTro.Common.Datasharing
{
	public static class PathGroupHelpers
	{
		#region Public Methods

		/// <summary>Formats the string with the product names and paths.</summary>
		[NotNull]
		public static string GenerateDescription([NotNull] this IPathGroup pathGroup)
		{
			// The format string receives sixteen values in this fixed order: for each of the eight
			// products, a display name followed by a path. The resource text's placeholders must
			// follow the same order.
			return StringFormatter.Format(
				   CommonStrings.PathGroup_Description(Formatter.CurrentUICulture),
				   new[]
				   {
					StringConstants.PracticeCS.DisplayName,
					pathGroup.PracticePath ?? string.Empty,
					StringConstants.UltraTaxCS.DisplayName, 
					pathGroup.UltraTaxPath ?? string.Empty,
					StringConstants.Csa.DisplayName,
					pathGroup.AccountingPath ?? string.Empty,
					StringConstants.FileCabinetCS.DisplayName,
					pathGroup.FileCabinetPath ?? string.Empty,
					StringConstants.AccountingCS.DisplayName,
					pathGroup.AcsPath ?? string.Empty,
					StringConstants.SbprCS.DisplayName,
					pathGroup.SbprPath ?? string.Empty,
					StringConstants.FixedAssetsCS.DisplayName,
					pathGroup.FixedAssetsPath ?? string.Empty,
					StringConstants.Solbenor.DisplayName,
					pathGroup.SolbenorPath ?? string.Empty
				   });
		}

		/// <summary>Formats the string with just the paths.</summary>
		[NotNull]
		public static string GenerateToString([NotNull] this IPathGroup pathGroup)
		{
			// Eight values in the same product order as GenerateDescription, without names; a
			// group whose paths are all null yields the format text with every slot empty.
			return StringFormatter.Format(
				   CommonStrings.PathGroup_ToString(Formatter.CurrentUICulture),
				   new[]
				   {
					pathGroup.PracticePath ?? string.Empty,
					pathGroup.UltraTaxPath ?? string.Empty,
					pathGroup.AccountingPath ?? string.Empty,
					pathGroup.FileCabinetPath ?? string.Empty,
					pathGroup.AcsPath ?? string.Empty,
					pathGroup.SbprPath ?? string.Empty,
					pathGroup.FixedAssetsPath ?? string.Empty,
					pathGroup.SolbenorPath ?? string.Empty
				   });
		}

		#endregion
	}
}
