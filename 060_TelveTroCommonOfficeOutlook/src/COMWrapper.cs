using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace TelveTro.Common.Office.Outlook {
	/// <summary>
	/// The wrapper engine: a transparent proxy that lets a COM object be used through one of the
	/// wrapper interfaces of this library (Application, MailItem, Items, ...). Every member call is
	/// sent to the COM object by name through late binding (IDispatch); results that are COM objects
	/// come back wrapped, enums and numbers are converted to the declared type, and a failing call
	/// throws OutlookComWrapperException around the original error. Casts ("is MailItem") are
	/// answered from the object's Outlook class; events of interfaces marked [ComEvents] are
	/// received by the named sink, advised while it has handlers. Dispose releases the COM object.
	/// </summary>
	public sealed class COMWrapper : RealProxy, IDisposable, IRemotingTypeInfo {
		private const BindingFlags GetOrCall = BindingFlags.InvokeMethod | BindingFlags.GetProperty;

		/// <summary>The wrapper interface for each Outlook object class.</summary>
		private static readonly Dictionary<OlObjectClass, Type> ClassTypes = new Dictionary<OlObjectClass, Type> {
			{ OlObjectClass.olApplication, typeof(Application) },
			{ OlObjectClass.olNamespace, typeof(NameSpace) },
			{ OlObjectClass.olFolder, typeof(MAPIFolder) },
			{ OlObjectClass.olFolders, typeof(Folders) },
			{ OlObjectClass.olItems, typeof(Items) },
			{ OlObjectClass.olExplorer, typeof(Explorer) },
			{ OlObjectClass.olExplorers, typeof(Explorers) },
			{ OlObjectClass.olRecipient, typeof(Recipient) },
			{ OlObjectClass.olRecipients, typeof(Recipients) },
			{ OlObjectClass.olAddressEntry, typeof(AddressEntry) },
			{ OlObjectClass.olAttachment, typeof(Attachment) },
			{ OlObjectClass.olAttachments, typeof(Attachments) },
			{ OlObjectClass.olRecurrencePattern, typeof(RecurrencePattern) },
			{ OlObjectClass.olUserProperties, typeof(UserProperties) },
			{ OlObjectClass.olUserProperty, typeof(UserProperty) },
			{ OlObjectClass.olItemProperties, typeof(ItemProperties) },
			{ OlObjectClass.olItemProperty, typeof(ItemProperty) },
			{ OlObjectClass.olLink, typeof(Link) },
			{ OlObjectClass.olLinks, typeof(Links) },
			{ OlObjectClass.olMail, typeof(MailItem) },
			{ OlObjectClass.olAppointment, typeof(AppointmentItem) },
			{ OlObjectClass.olContact, typeof(ContactItem) },
			{ OlObjectClass.olTask, typeof(TaskItem) },
			{ OlObjectClass.olMeetingRequest, typeof(MeetingItem) },
			{ OlObjectClass.olMeetingCancellation, typeof(MeetingItem) },
			{ OlObjectClass.olMeetingResponseNegative, typeof(MeetingItem) },
			{ OlObjectClass.olMeetingResponsePositive, typeof(MeetingItem) },
			{ OlObjectClass.olMeetingResponseTentative, typeof(MeetingItem) },
		};

		private readonly Type _interceptType;
		private readonly Dictionary<Type, ComEventSink> _sinks = new Dictionary<Type, ComEventSink>();
		private object _comObject;
		private Type _classType;
		private bool _classTypeRead;

		private COMWrapper(object comObject, Type interceptType) : base(interceptType) {
			_comObject = comObject;
			_interceptType = interceptType;
		}

		#region Creating and wrapping

		/// <summary>
		/// Creates the COM class named by the [ComProgId] of the interface T and wraps it in T.
		/// </summary>
		/// <exception cref="ArgumentException">T is not an interface, has no ProgID, or its class is not registered.</exception>
		public static T CreateInstance<T>() {
			Type type = typeof(T);
			if (!type.IsInterface) {
				throw new ArgumentException(StringFormatter.Format("{0} is not an interface.", type.FullName));
			}
			ComProgIdAttribute progId = ComProgIdAttribute.GetAttribute(type);
			if (progId == null || string.IsNullOrEmpty(progId.Value)) {
				throw new ArgumentException(StringFormatter.Format("The interface {0} has no ComProgId.", type.FullName));
			}
			Type comType;
			try {
				comType = Type.GetTypeFromProgID(progId.Value, false);
			}
			catch (Exception e) {
				throw new ArgumentException(StringFormatter.Format("The COM class {0} could not be found.", progId.Value), e);
			}
			if (comType == null) {
				throw new ArgumentException(StringFormatter.Format("The COM class {0} is not registered on this machine.", progId.Value));
			}
			return (T)Wrap(Activator.CreateInstance(comType), type);
		}

		/// <summary>Wraps an object in the interface of its Outlook class (Common when the class is not known).</summary>
		public static object Wrap(object comObject) {
			if (comObject == null || IsWrapper(comObject)) {
				return comObject;
			}
			return Wrap(comObject, ReadClassType(comObject) ?? typeof(Common));
		}

		/// <summary>Wraps an object in the given wrapper interface; null stays null, a wrapper stays as it is.</summary>
		public static object Wrap(object comObject, Type type) {
			if (type == null) {
				throw new ArgumentNullException(nameof(type));
			}
			if (!type.IsInterface) {
				throw new ArgumentException(StringFormatter.Format("{0} is not an interface.", type.FullName), nameof(type));
			}
			if (comObject == null || IsWrapper(comObject)) {
				return comObject;
			}
			return new COMWrapper(comObject, type).GetTransparentProxy();
		}

		/// <summary>True when the object is a proxy made by this class.</summary>
		public static bool IsWrapper(object value) {
			return value != null && RemotingServices.IsTransparentProxy(value) && RemotingServices.GetRealProxy(value) is COMWrapper;
		}

		/// <summary>The object behind a wrapper (null once disposed); any other value as it is.</summary>
		internal static object Unwrap(object value) {
			return IsWrapper(value) ? ((COMWrapper)RemotingServices.GetRealProxy(value))._comObject : value;
		}

		#endregion

		#region RealProxy

		public override IMessage Invoke(IMessage msg) {
			IMethodCallMessage call = (IMethodCallMessage)msg;
			object[] args = call.Args;
			try {
				object result = Dispatch((MethodInfo)call.MethodBase, args);
				return new ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
			}
			catch (Exception e) {
				return new ReturnMessage(e, call);
			}
		}

		private object Dispatch(MethodInfo method, object[] args) {
			string name = method.Name;
			if (method.DeclaringType == typeof(object)) {
				switch (name) {
					case "Equals": return _comObject != null && Equals(_comObject, Unwrap(args[0]));
					case "GetHashCode": return _comObject == null ? 0 : _comObject.GetHashCode();
					case "GetType": return _interceptType;
					default: return "COMWrapper(" + _interceptType.Name + ")";
				}
			}
			if (method.DeclaringType == typeof(IDisposable)) {
				Dispose();
				return null;
			}
			if (_comObject == null) {
				throw new ObjectDisposedException(_interceptType.Name);
			}
			if (name == "GetEnumerator" && method.ReturnType == typeof(IEnumerator)) {
				return GetEnumerator();
			}
			if (method.IsSpecialName && (name.StartsWith("add_", StringComparison.Ordinal) || name.StartsWith("remove_", StringComparison.Ordinal))) {
				ChangeHandler(method, (Delegate)args[0]);
				return null;
			}

			ParameterInfo[] parameters = method.GetParameters();
			object[] comArgs = new object[args.Length];
			for (int i = 0; i < args.Length; i++) {
				comArgs[i] = Unwrap(args[i]);
			}
			object result;
			if (name.StartsWith("set_", StringComparison.Ordinal)) {
				result = CallComObject(name.Substring(4), BindingFlags.SetProperty, comArgs, parameters);
			}
			else {
				result = CallComObject(name.StartsWith("get_", StringComparison.Ordinal) ? name.Substring(4) : name, GetOrCall, comArgs, parameters);
			}
			for (int i = 0; i < parameters.Length; i++) {
				if (parameters[i].ParameterType.IsByRef) {
					args[i] = FromCom(comArgs[i], parameters[i].ParameterType.GetElementType());
				}
			}
			return FromCom(result, method.ReturnType);
		}

		private object CallComObject(string member, BindingFlags flags, object[] args, ParameterInfo[] parameters) {
			ParameterModifier[] modifiers = null;
			if (args.Length > 0) {
				ParameterModifier modifier = new ParameterModifier(args.Length);
				bool byRef = false;
				for (int i = 0; i < parameters.Length && i < args.Length; i++) {
					modifier[i] = parameters[i].ParameterType.IsByRef;
					byRef |= modifier[i];
				}
				if (byRef) {
					modifiers = new[] { modifier };
				}
			}
			try {
				return _comObject.GetType().InvokeMember(member, flags, null, _comObject, args, modifiers, CultureInfo.InvariantCulture, null);
			}
			catch (Exception e) {
				throw Failure(e);
			}
		}

		/// <summary>The wrapper exception for a failed call, marked fatal or cancelled from the Outlook error table.</summary>
		private static OutlookComWrapperException Failure(Exception e) {
			bool fatal = false;
			try {
				fatal = ExceptionDataSet.IsFatalException(e);
			}
			catch (Exception lookupFailure) {
				// The error table needs the brand's strings; without them the failure counts as not fatal.
				OfficeUtil.LogWarning("The Outlook error table could not be read.", lookupFailure);
			}
			return new OutlookComWrapperException(e, fatal, ExceptionDataSet.IsCancelled(e));
		}

		/// <summary>Turns a value from the COM object into the declared type: wrappers for interfaces, enums from numbers.</summary>
		private static object FromCom(object value, Type type) {
			if (type == typeof(void)) {
				return null;
			}
			if (value == null || value is DBNull) {
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			}
			if (type.IsEnum) {
				return Enum.ToObject(type, value);
			}
			if (type.IsInterface) {
				return IsWrapper(value) || type == typeof(IEnumerator) ? value : Wrap(value, type);
			}
			if (type == typeof(object)) {
				return IsWrappable(value) ? Wrap(value) : value;
			}
			if (type.IsInstanceOfType(value)) {
				return value;
			}
			return value is IConvertible ? Convert.ChangeType(value, type, CultureInfo.InvariantCulture) : value;
		}

		/// <summary>COM objects, and (for objects that are not COM) any reference value that is not plain data.</summary>
		private static bool IsWrappable(object value) {
			if (IsWrapper(value)) {
				return false;
			}
			return Marshal.IsComObject(value) || !(value is IConvertible || value is Array || value.GetType().IsValueType);
		}

		private IEnumerator GetEnumerator() {
			IEnumerable enumerable = _comObject as IEnumerable;
			if (enumerable == null) {
				throw new NotSupportedException(StringFormatter.Format("{0} cannot be enumerated.", _interceptType.Name));
			}
			return WrapItems(enumerable.GetEnumerator());
		}

		private static IEnumerator WrapItems(IEnumerator inner) {
			while (inner.MoveNext()) {
				yield return FromCom(inner.Current, typeof(object));
			}
		}

		#endregion

		#region Events

		private void ChangeHandler(MethodInfo accessor, Delegate handler) {
			bool add = accessor.Name.StartsWith("add_", StringComparison.Ordinal);
			string eventName = accessor.Name.Substring(add ? 4 : 7);
			Type eventsInterface = accessor.DeclaringType;
			ComEventsAttribute events = ComEventsAttribute.GetAttribute(eventsInterface);
			if (events == null) {
				throw new NotSupportedException(StringFormatter.Format("{0} does not declare COM events.", eventsInterface.FullName));
			}
			ComEventSink sink;
			if (!_sinks.TryGetValue(eventsInterface, out sink)) {
				if (!add) {
					return;
				}
				sink = (ComEventSink)Activator.CreateInstance(events.SinkType, true);
				sink.Sender = GetTransparentProxy();
				_sinks.Add(eventsInterface, sink);
			}
			if (!add) {
				sink.RemoveHandler(eventName, handler);
				if (!sink.HasHandlers) {
					sink.Disconnect();
				}
				return;
			}
			sink.AddHandler(eventName, handler);
			if (!sink.IsConnected) {
				try {
					sink.Connect(_comObject, events.InterfaceId);
				}
				catch (Exception e) {
					sink.RemoveHandler(eventName, handler);
					throw Failure(e);
				}
			}
		}

		#endregion

		#region IRemotingTypeInfo

		public string TypeName {
			get { return _interceptType.FullName; }
			set { }
		}

		/// <summary>
		/// A cast succeeds to the wrapped interface and its bases, and to the interface of the object's
		/// Outlook class ("is MailItem" holds for a mail). When the class cannot be read, any wrapper
		/// interface that is not an item type is allowed (late binding decides).
		/// </summary>
		public bool CanCastTo(Type fromType, object o) {
			if (fromType.IsAssignableFrom(_interceptType)) {
				return true;
			}
			if (_comObject == null || !fromType.IsInterface) {
				return false;
			}
			if (!_classTypeRead) {
				_classType = ReadClassType(_comObject);
				_classTypeRead = true;
			}
			if (_classType != null) {
				return fromType.IsAssignableFrom(_classType);
			}
			return fromType.Assembly == typeof(COMWrapper).Assembly && !typeof(Item).IsAssignableFrom(fromType);
		}

		/// <summary>The wrapper interface for the object's Outlook class (its Class property), or null.</summary>
		private static Type ReadClassType(object comObject) {
			try {
				object value = comObject.GetType().InvokeMember("Class", BindingFlags.GetProperty, null, comObject, null, CultureInfo.InvariantCulture);
				Type type;
				return value != null && ClassTypes.TryGetValue((OlObjectClass)Convert.ToInt32(value, CultureInfo.InvariantCulture), out type) ? type : null;
			}
			catch (Exception) {
				return null;
			}
		}

		#endregion

		#region IDisposable

		/// <summary>Unadvises the event sinks and releases the COM object; later calls fail with ObjectDisposedException.</summary>
		public void Dispose() {
			foreach (ComEventSink sink in _sinks.Values) {
				sink.Disconnect();
			}
			_sinks.Clear();
			object comObject = _comObject;
			_comObject = null;
			if (comObject == null) {
				return;
			}
			if (Marshal.IsComObject(comObject)) {
				try {
					Marshal.ReleaseComObject(comObject);
				}
				catch (Exception e) {
					OfficeUtil.LogWarning("Releasing a COM object failed.", e);
				}
			}
			else {
				(comObject as IDisposable)?.Dispose();
			}
		}

		#endregion
	}
}
