using System;

namespace TelveTro.Common.Office.Outlook {
	/// <summary>
	/// Names the COM class (by ProgID) that a wrapper interface stands for; COMWrapper.CreateInstance
	/// creates that class and wraps it in the interface.
	/// </summary>
	[AttributeUsage(AttributeTargets.Interface, Inherited = false, AllowMultiple = false)]
	public sealed class ComProgIdAttribute : Attribute {
		public ComProgIdAttribute(string value) {
			Value = value;
		}

		/// <summary>The ProgID, e.g. "Outlook.Application".</summary>
		public string Value { get; }

		/// <summary>The attribute on the given interface, or null when it has none.</summary>
		public static ComProgIdAttribute GetAttribute(Type type) {
			if (type == null) {
				throw new ArgumentNullException(nameof(type));
			}
			return (ComProgIdAttribute)GetCustomAttribute(type, typeof(ComProgIdAttribute), false);
		}
	}
}
