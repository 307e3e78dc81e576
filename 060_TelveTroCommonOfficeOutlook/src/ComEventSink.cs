using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace TelveTro.Common.Office.Outlook {
	/// <summary>
	/// Base of the classes that receive the events of a COM object. A derived sink implements the COM
	/// source interface and names one static key per event, "{EventName}Event"; the wrapper adds and
	/// removes the handlers of its events interface here, and the sink is advised to the COM object
	/// while it has handlers.
	/// </summary>
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	public abstract class ComEventSink {
		private readonly EventHandlerList _handlers = new EventHandlerList();
		private IConnectionPoint _connectionPoint;
		private int _cookie;
		private int _handlerCount;

		/// <summary>The wrapper whose events this sink raises; handlers get it as sender.</summary>
		protected internal object Sender { get; internal set; }

		/// <summary>True while the sink is advised to a COM connection point.</summary>
		public bool IsConnected => _connectionPoint != null;

		internal bool HasHandlers => _handlerCount > 0;

		/// <summary>Advises this sink to the source interface of the COM object.</summary>
		internal void Connect(object source, Guid interfaceId) {
			if (IsConnected) {
				return;
			}
			IConnectionPointContainer container = source as IConnectionPointContainer;
			if (container == null) {
				throw new InvalidOperationException("The object does not raise COM events.");
			}
			IConnectionPoint point;
			container.FindConnectionPoint(ref interfaceId, out point);
			point.Advise(this, out _cookie);
			_connectionPoint = point;
		}

		/// <summary>Unadvises the sink; failures are ignored since the COM object may be gone.</summary>
		internal void Disconnect() {
			IConnectionPoint point = _connectionPoint;
			_connectionPoint = null;
			if (point == null) {
				return;
			}
			try {
				point.Unadvise(_cookie);
			}
			catch (Exception) {
			}
			finally {
				if (Marshal.IsComObject(point)) {
					Marshal.ReleaseComObject(point);
				}
			}
		}

		internal void AddHandler(string eventName, Delegate handler) {
			if (handler == null) {
				return;
			}
			_handlers.AddHandler(GetEventKey(eventName), handler);
			_handlerCount++;
		}

		internal void RemoveHandler(string eventName, Delegate handler) {
			if (handler == null) {
				return;
			}
			object key = GetEventKey(eventName);
			Delegate before = _handlers[key];
			_handlers.RemoveHandler(key, handler);
			if (!Equals(before, _handlers[key])) {
				_handlerCount--;
			}
		}

		/// <summary>Calls the handlers of the event with the given sender and arguments.</summary>
		protected void RaiseEvent(object eventKey, object sender, EventArgs e) {
			Delegate handler = _handlers[eventKey];
			if (handler != null) {
				try {
					handler.DynamicInvoke(sender, e);
				}
				catch (TargetInvocationException ex) when (ex.InnerException != null) {
					throw ex.InnerException;
				}
			}
		}

		/// <summary>Calls the handlers of an event that carries no data.</summary>
		protected void RaiseEvent(object eventKey) {
			RaiseEvent(eventKey, Sender, EventArgs.Empty);
		}

		private object GetEventKey(string eventName) {
			FieldInfo field = GetType().GetField(eventName + "Event", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
			if (field == null) {
				throw new MissingMemberException(GetType().FullName, eventName + "Event");
			}
			return field.GetValue(null);
		}
	}
}
