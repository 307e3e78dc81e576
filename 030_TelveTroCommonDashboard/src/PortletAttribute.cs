using System;

namespace TelveTro.Common.Dashboard
{
	/// <summary>
	///  Specifies metadata for a portlet.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class PortletAttribute : Attribute
    {
        private string _captionText;
        /// <summary>
        /// IsCustomPortlet is fixed at construction, while CaptionText stays settable.
        /// </summary>
        private readonly bool _isCustomPortlet;

		/// <summary>
		/// Creates a new instance specifying the caption for the portlet.
		/// </summary>
		/// <param name="captionText">The caption to display for the portlet.</param>
		/// <param name="isCustomPortlet">True if this is a custom portlet.</param>
		/// <exception cref="ArgumentNullException">
		/// Thrown if the captionText parameter is null.
		/// </exception>
		/// <exception cref="ArgumentException">
		/// Thrown the captionText parameter is a zero length string.
		/// </exception>
		public PortletAttribute(string captionText, bool isCustomPortlet)
		{
			// Only the captioned constructors reject null or empty captions, and whitespace still
			// passes. The parameterless constructor and the setter accept anything, so CaptionText
			// may be null.
			if(captionText == null)
			{
				throw new ArgumentNullException("captionText");
			}

			if(captionText.Length == 0)
			{
				throw new ArgumentException("Length must be greater than 0.","captionText");
			}

			_captionText = captionText;
			_isCustomPortlet = isCustomPortlet;
		}

		/// <summary>
		/// Creates a new instance specifying the caption for the portlet.
		/// </summary>
		/// <param name="captionText">The caption to display for the portlet.</param>
		/// <exception cref="ArgumentNullException">
		/// Thrown if the captionText parameter is null.
		/// </exception>
		/// <exception cref="ArgumentException">
		/// Thrown the captionText parameter is a zero length string.
		/// </exception>
		public PortletAttribute(string captionText)
            : this(captionText, false)
		{
		}

		/// <summary>
		/// Creates a new instance with no caption.
		/// </summary>
		public PortletAttribute()
		{
			// This goes through the setter, which does no checking.
			this.CaptionText = null;
            _isCustomPortlet = false;
		}

		/// <summary>
		/// Gets/sets the caption text for the portlet.
		/// </summary>
		public string CaptionText
		{
			get
			{
				return _captionText;
			}
			set
			{
				_captionText = value;
			}
		}

		/// <summary>
		/// Gets a value indicating if the portlet is added as part of customization.
		/// </summary>
		public bool IsCustomPortlet
		{
			get
			{
				return _isCustomPortlet;
			}
		}
	}
}
