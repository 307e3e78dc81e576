using System.Xml.Serialization;

namespace TelveTro.Practice.Billing.DetailBilling.Compose
	{
	/// <summary>
	/// A control providing a visual element that plays the role of a group comprising the document. 
	/// </summary>
	public class DocumentGroup
		{
		[XmlIgnore]
		public IDocument Document
			{
			get { return this._document; }
			set { this._document = value; }
			}

		public string Name
			{
			get { return this._name; }
			set { this._name = value; }
			}

		/// <summary>
		/// The 0-based 'level' for a group. A <seealso cref="IsTopLevel">top level group</seealso> has a value of 0.
		/// </summary>
		public int Level
			{
			get { return this._level; }
			set
				{
				if (value < 0)
					{
					throw new System.ArgumentException("value < 0");
					}
				this._level = value;
				}
			}

		public bool IsTopLevel
			{
			get { return this._level == 0; }
			}

		public bool IsDetail
			{
			get { return this._isDetail; }
			set { this._isDetail = value; }
			}

		private string _name;
		private int _level;
		private bool _isDetail;
		private IDocument _document;

		public DocumentGroup GetNextGroup()
			{
			// A detail group has no group after it, whatever the collection order.
			if (IsDetail)
				{
				return null;
				}

			// This relies on Document having been set and on Groups being kept in level order, for
			// example through SortByLevel.
			var groups = _document.Groups;
			int index = groups.IndexOf(this);
			if ((index != -1) && ((index + 1) < groups.Count))
				{
				return groups[index + 1];
				}
			return null;
			}

		public DocumentGroup GetPreviousGroup()
			{
			// A level-0 group has no previous group even when others come before it in the list.
			if (IsTopLevel)
				{
				return null;
				}

			var groups = _document.Groups;
			int index = groups.IndexOf(this);
			if ((index != -1) && index > 0)
				{
				return groups[index - 1];
				}
			return null;
			}
		}
	}
