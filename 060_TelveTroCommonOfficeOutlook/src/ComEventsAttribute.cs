using System;

namespace TelveTro.Common.Office.Outlook {
	/// <summary>
	/// Marks an events interface of a wrapper: the sink class that receives the COM events and the
	/// id of the COM source (outgoing) interface it is connected to.
	/// </summary>
	[AttributeUsage(AttributeTargets.Interface, Inherited = false, AllowMultiple = false)]
	public sealed class ComEventsAttribute : Attribute {
		public ComEventsAttribute(Type sinkType, string interfaceId) {
			if (sinkType == null) {
				throw new ArgumentNullException(nameof(sinkType));
			}
			if (!typeof(ComEventSink).IsAssignableFrom(sinkType)) {
				throw new ArgumentException("The sink type must derive from ComEventSink.", nameof(sinkType));
			}
			SinkType = sinkType;
			InterfaceId = new Guid(interfaceId);
		}

		/// <summary>The ComEventSink class that receives the events.</summary>
		public Type SinkType { get; }

		/// <summary>The id of the COM source interface.</summary>
		public Guid InterfaceId { get; }

		/// <summary>The attribute on the given interface, or null when it has none.</summary>
		public static ComEventsAttribute GetAttribute(Type type) {
			if (type == null) {
				throw new ArgumentNullException(nameof(type));
			}
			return (ComEventsAttribute)GetCustomAttribute(type, typeof(ComEventsAttribute), false);
		}
	}
}
