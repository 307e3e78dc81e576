using System;
using JetBrains.Annotations;
using System.Collections.Generic;

namespace TelveTro.Common.Datasharing
{
	/// <summary>
	/// ToString returns the stored message and inner text, and Message keeps the base default.
	/// </summary>
	public sealed class DatasharingServiceException : Exception
	{
		readonly string _message;
		readonly Exception _innerException;

		public const string ServiceNotEnabledMessage = "DatasharingService must be Enabled to complete this operation.";

		public DatasharingServiceException()
		{
			_message = "DatasharingService failed.";
		}

		public DatasharingServiceException(string message)
			: this()
		{
			// Runs after the default constructor, so the given message replaces the default.
			_message = message;
		}

		public DatasharingServiceException(string message, Exception innerException)
			: this(message)
		{
			_innerException = innerException;
		}

		public override string ToString()
		{
			return _message == null ? String.Empty : _message + _innerException?.ToString();
		}
	}

	/// <summary>
	/// Datasharing logic that does not belong in the COM application component.
	/// </summary>
	public abstract class DatasharingLogicBase
	{
		/// <summary>
		/// Write-once global; it is read without synchronization.
		/// </summary>
		private static DatasharingLogicBase _instance;

		/// <summary>
		/// Is datasharing enabled?
		/// </summary>
		public abstract bool DatasharingEnabled { get; }

		/// <summary>
		/// Special cases for products that do not support data sharing.
		/// </summary>
		public virtual bool DatasharingTurnedOff => false;

		/// <summary>
		/// Datasharing Path.
		/// </summary>
		[NotNull]
		public abstract string DatasharingPath { get; }

		/// <summary>
		/// Application NAme.
		/// </summary>
		[NotNull]
		public abstract string ApplicationName { get; }

		/// <summary>
		/// Path Group for Datasharing.
		/// </summary>
		[NotNull]
		public abstract IPathGroup DatasharingPathGroup { get; }

		/// <summary>
		/// Length in characters to use before adding a dot when joining the TIN to generate a client directory.
		/// </summary>
		public abstract int ClientIDMaximumLengthBeforeDot { get; }

		/// <summary>
		/// Client.
		/// </summary>
		public abstract IWcisClient WcisClient { get; }

		/// <summary>
		/// Commands.
		/// </summary>
		public abstract IWcisCommands WcisCommands { get; }

		/// <summary>
		/// Does this application have the concept of a fiscal year end?
		/// </summary>
		public virtual bool AppHasYearEnd => true;

		/// <summary>
		/// The list of paths for all exchange, 1099, etc directories from the registry.
		/// </summary>
		[NotNull]
		public abstract IList<IPathGroup> Paths { get; }

		/// <summary>
		/// Description for WCIS to use
		/// </summary>
		[NotNull]
		public abstract string SectionDescription { get; }

		/// <summary>
		/// Raised when datasharing is enabled or disabled.
		/// </summary>
		public event EventHandler DatasharingEnabledChanged;

		protected void OnDatasharingEnabledChanged()
		{
			DatasharingEnabledChanged?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Global instance.
		/// </summary>
		/// <remarks>
		/// Can only be set once.
		/// </remarks>
		public static DatasharingLogicBase Instance
		{
			get
			{
				return _instance;
			}
			set
			{
				// A second set throws, even when setting it back to null.
				if (_instance != null) throw new InvalidOperationException("This can only be set once!");
				_instance = value;
			}
		}
	} //End Class
} //End Namespace
