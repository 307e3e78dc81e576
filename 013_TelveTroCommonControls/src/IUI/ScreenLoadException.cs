using System;
using System.Runtime.Serialization;
using System.Security.Permissions;


namespace TelveTro.Common.Controls.IUI
{
	/// <summary>
	/// The exception that is thrown when one IUI screen tries to load another IUI screen and it fails.
	/// </summary>
	[Serializable]
	public sealed class ScreenLoadException : ApplicationException
	{
		/// <summary>
		/// Readonly and only set by constructors, so it stays null when a constructor without a
		/// class name is used.
		/// </summary>
		private readonly string className;

		/// <summary>
		/// The name of the class for the type (possibly screen) that failed to load.
		/// </summary>
		public string ClassName { get { return className; } }

		#region Constructors
		/// <summary>
		/// Constructs a new ScreenLoadException with generic information.
		/// </summary>
		public ScreenLoadException() : base() { }
		/// <summary>
		/// Constructs a new ScreenLoadException with the specified message.
		/// </summary>
		/// <param name="message">A message describing the exception</param>
		public ScreenLoadException(string message) : base(message) { }
		/// <summary>
		/// Constructs a new ScreenLoadException with the specified message and innerException.
		/// </summary>
		/// <param name="message">A message describing the exception</param>
		/// <param name="innerException">The exception that caused this exception</param>
		public ScreenLoadException(string message, Exception innerException) : base(message, innerException) { }
		/// <summary>
		/// Constructs a new ScreenLoadException with the specified message and the class name that triggered the problem.
		/// </summary>
		/// <param name="className">The name of the class that triggered the problem.</param>
		/// <param name="message">A message describing the exception</param> 
		public ScreenLoadException(string className, string message) : base(message) { this.className = className; }
		/// <summary>
		/// Constructs a new ScreenLoadException with the specified message and innerException and className
		/// </summary>
		/// <param name="className">The name of the class that triggered the problem.</param>
		/// <param name="message">A message describing the exception</param>
		/// <param name="innerException">The exception that caused this exception</param>
		public ScreenLoadException(string className, string message, Exception innerException) : base(message, innerException) { this.className = className; }
		#endregion

		#region Serialization 

		/// <summary>
		/// Rebuilds the exception from serialized data; the ClassName key must match the one
		/// written in GetObjectData or deserialization fails.
		/// </summary>
		private ScreenLoadException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			className = info.GetString("ClassName");
		}

		/// <summary>
		/// The serialization formatter permission is demanded so that only code allowed to
		/// serialize can read the exception's state.
		/// </summary>
		[SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter=true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Written under the same key the serialization constructor reads, so the class name
			// survives crossing a serialization boundary.
			info.AddValue("ClassName", ClassName);

			// The base call is needed to keep the message, inner exception and stack trace.
			base.GetObjectData(info, context);
		}
		#endregion
	}
}
