/*
 * Builds triad registration keys by appending a fixed suffix, for example
 * GetPresenterKey("ItemDetailControl") gives "ItemDetailControlpresenter", and holds the per-triad
 * name block type.
 */
namespace TelveTro.Common.Model.SetupView
{
	public static class ViewMethods
	{
		public static string GetModelKey(string key)
		{
			return key + "model";
		}

		public static string GetPresenterKey(string key)
		{
			return key + "presenter";
		}

		public static string GetViewKey(string key)
		{
			return key + "view";
		}

		#region Nested type: TriadNameBlock

		public class TriadNameBlock
		{
			public string ModelName { get; set; }
			public string ViewName { get; set; }
			public string PresenterName { get; set; }
			public string WorkspaceName { get; set; }
		}
		#endregion
	}
}
