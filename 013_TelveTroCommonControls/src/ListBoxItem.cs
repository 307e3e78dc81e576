namespace TelveTro.Common.Controls
{
	/// <summary>
	/// Describes the variables of a ListBoxItem.
	/// </summary>
	public class ListBoxItem
	{
		/// <summary>
		/// tag
		/// </summary>
		private object tag;
		/// <summary>
		/// text
		/// </summary>
		private string text;
		/// <summary>
		/// value
		/// </summary>
		private object value;

		/// <summary>
		/// Tag of the ListBoxItem.
		/// </summary>
		public object Tag
		{
			get { return tag; }
			set { tag = value; }
		}

		/// <summary>
		/// Text of the ListBoxItem.
		/// </summary>
		public string Text
		{
			get { return text; }
			set { text = value; }
		}

		/// <summary>
		/// Value of the ListBoxItem.
		/// </summary>
		public object Value
		{
			get { return value; }
			set { this.value = value; }
		}

		/// <summary>
		/// Overrides ToString to return Text.
		/// </summary>
		/// <returns>text of list item</returns>
		public override string ToString()
		{
			// Returning Text lets a list control show this item by its text while Value and Tag
			// carry the data; a null Text gives a null display string.
			return Text;
		}
	}
}
