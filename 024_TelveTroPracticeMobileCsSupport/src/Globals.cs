using System.Diagnostics.CodeAnalysis;
using System.Reflection;

namespace TelveTro.PracticeMobileCs.Support
{
	/// <summary>
	/// Globally applicable values that are not tightly coupled to their usage context.
	/// </summary>
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling",
		Justification = "Generated code.")]
	internal static class Globals
	{
		/// <summary>
		/// Read from the executing assembly on each access, so it reflects the deployed build.
		/// </summary>
		private static System.Version _version
		{
			get { return Assembly.GetExecutingAssembly().GetName().Version; }
		}

		public static string ProgramNameVersion
		{
			get { return "MobileCS-Firm-Service/" + _version; }
		}
	}
}
