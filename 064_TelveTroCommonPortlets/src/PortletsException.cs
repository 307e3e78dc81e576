using System;

namespace TelveTro.Common.Portlets {
	/// <summary>
	/// PortletsException
	/// </summary>
	[Serializable]
	public class PortletsException : Exception {
		/// <summary>
		/// Portlets Exception
		/// </summary>
		public PortletsException() {}
		/// <summary>
		/// Portlets Exception
		/// </summary>
		/// <param name="message">Exception message</param>
		public PortletsException(string message) : base(message) {}
		/// <summary>
		/// Portlets Exception
		/// </summary>
		/// <param name="message">Exception message</param>
		/// <param name="inner">Inner exception</param>
		public PortletsException(string message, Exception inner) : base(message, inner) {}
		/// <summary>
		/// Portlets Exception
		/// </summary>
		/// <param name="info">Serialization info</param>
		/// <param name="context">Streaming Context</param>
		protected PortletsException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) {}
	}
}
