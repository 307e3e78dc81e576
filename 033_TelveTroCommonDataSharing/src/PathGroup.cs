/*
 * Holds one set of eight optional product folder paths, set once in the constructor and read
 * through IPathGroup. Its Description and ToString text comes from the PathGroupHelpers extension
 * methods, which format those paths with a localized string.
 */
#region Usings


using JetBrains.Annotations;

#endregion

namespace TelveTro.Common.Datasharing
{
	public class PathGroup : IPathGroup
	{
		#region Constructors

		/// <summary>
		/// Stores every argument as given, including null. Nothing is validated or checked on disk
		/// here; folder existence is tested later by DatasharingService.PathExists.
		/// </summary>
		public PathGroup([CanBeNull] string practicePath, [CanBeNull] string ultraTaxPath, [CanBeNull] string accountingPath,
			[CanBeNull] string fileCabinetPath, [CanBeNull] string acsPath, [CanBeNull] string sbprPath, [CanBeNull] string fixedAssetsPath, [CanBeNull] string solbenorPath)
		{
			PracticePath = practicePath;
			UltraTaxPath = ultraTaxPath;
			AccountingPath = accountingPath;
			FileCabinetPath = fileCabinetPath;
			AcsPath = acsPath;
			SbprPath = sbprPath;
			FixedAssetsPath = fixedAssetsPath;
			SolbenorPath = solbenorPath;
		}

		#endregion
		#region Public Properties

		[CanBeNull]
		public string PracticePath { get; private set; }

		[CanBeNull]
		public string UltraTaxPath { get; private set; }

		[CanBeNull]
		public string AccountingPath { get; private set; }

		[CanBeNull]
		public string AcsPath { get; private set; }

		[CanBeNull]
		public string SbprPath { get; private set; }

		[CanBeNull]
		public string FileCabinetPath { get; private set; }

		[CanBeNull]
		public string FixedAssetsPath { get; private set; }

		[CanBeNull]
		public string SolbenorPath { get; private set; }

		#endregion

		#region Public Methods

		/// <summary>
		/// Computed on every read, so it uses the UI culture that is current at that moment.
		/// </summary>
		[NotNull]
		public string Description
		{
			get { return this.GenerateDescription(); }
		}

		[NotNull]
		public override string ToString()
		{
			return this.GenerateToString();
		}

		#endregion
	}
}
