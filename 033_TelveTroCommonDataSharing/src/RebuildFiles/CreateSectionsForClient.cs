using System;
using TelveTro.Common.Datasharing;

namespace TelveTro.Common.DataSharing.RebuildFiles
{
	/// <summary>
	/// Base for per-product section builders: Initialize runs once before the loop, then
	/// LoadClientInformation runs before each client's Generate calls.
	/// </summary>
	public abstract class CreateSectionsForClient
	{
		public virtual void Initialize()
		{
			// Override to provide logic for anything needed prior to running a large loop
		} 

		public abstract void LoadClientInformation(int clientKey);

		public abstract SectionData GenerateClientSection();

		/// <summary>
		/// Null means no spouse section is generated for the loaded client.
		/// </summary>
		public virtual SectionData GenerateSpouseSection()
		{
			return null;
		}

		public abstract string Id { get; }

		public abstract string Description { get; }

		public abstract string Tin { get; }

		public virtual DateTime? FiscalYearEnd => null;
	} //End Class
} //End Namespace
