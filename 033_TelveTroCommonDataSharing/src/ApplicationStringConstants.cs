/*
 * A plain settable bag of per-application strings, including a datasharing subdirectory, tagged
 * with a SupportedApplication value.
 */
namespace TelveTro.Common.Datasharing
{
	public class ApplicationStringConstants
	{
		public SupportedApplication Application { get; set; }

		public string ApplicationName { get; set; }

		public string ProductCharacter { get; set; }

		public string DisplayName { get; set; }

		public string DatasharingSubDirectory { get; set; }
	}
}
