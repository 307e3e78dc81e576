namespace TelveTro.Common.WebService.RestServices
{
	/// <summary>
	/// Translation values for HTTP methods to strings; since the method strings are case-sensitive, we
	/// introduce this translation to ensure that we get the spelling right.
	/// </summary>
	public static class HttpMethod
	{
		/// <summary>
		/// The HTTP method strings are case-sensitive, so requests take their method from these
		/// properties.
		/// </summary>
		public static string Delete
		{
			get { return "DELETE"; }
		}

		public static string Get
		{
			get { return "GET"; }
		}

		public static string Post
		{
			get { return "POST"; }
		}

		public static string Put
		{
			get { return "PUT"; }
		}
	}
}
