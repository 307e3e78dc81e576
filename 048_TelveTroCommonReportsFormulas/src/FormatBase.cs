using System;
using System.Drawing;
using System.Runtime.Serialization;

namespace TelveTro.Common.Reports.Formulas
{
	/// <summary>
	/// Subclasses must provide the serialization constructor and GetObjectData themselves; the base
	/// stores nothing.
	/// </summary>
	[Serializable]
	public abstract class FormatBase : ISerializable, ICloneable
	{
        #region Properties

        public abstract string Description { get;}
		#endregion Properties

		#region Public Methods
		/// <summary>
		/// Formats the value.
		/// </summary>
		///<param name="value">The value to format.</param>
		/// <returns>The formatted value.</returns>
		public abstract string FormatValue(object value);

		public abstract bool IsFormatEqual(FormatBase format);

		/// <summary>
		/// Get our data.
		/// </summary>
		///<param name="info">Properties store.</param>
		/// <param name="context">The current stream.</param>
		public abstract void GetObjectData(SerializationInfo info, StreamingContext context);

		/// <summary>
		/// Can Format
		/// </summary>
		/// <param name="value">value.</param>
		/// <returns>True if this format can format the passed value. Otherwise, false.</returns>
		public abstract bool CanFormat(object value);

		/// <summary>
		/// Clone
		/// </summary>
		///<returns>A clone of this object.</returns>
        public abstract object Clone();
		#endregion Public Methods

		#region Constructors
		/// <summary>
		/// Create a format object
		/// </summary>
		protected FormatBase()
		{
		}

		/// <summary>
		/// Reconstruct a object from its properties.
		/// </summary>
		///<param name="info">The object properties.</param>
		/// <param name="context">The persistence stream.</param>
		protected FormatBase(SerializationInfo info, StreamingContext context)
		{
		}
		#endregion Constructors

        #region Non-Public Methods
		/// <summary>
		/// Returns Color.Empty by default, meaning no color override; FormattedValue passes itself
		/// rather than its inner value.
		/// </summary>
		public virtual Color GetForeColor(object value)
		{
			/* Override this to get the foreground color for a value.*/
			return Color.Empty;
		}
        #endregion Non-Public Methods
	}
}
