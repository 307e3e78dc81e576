using System.Collections.Generic;

namespace TelveTro.Practice.Billing.DetailBilling.Compose
	{
	/// <summary>
	/// Provides a collection class that derives from List{T}.
	/// </summary>
	public class DocumentGroupCollection : List<DocumentGroup>
		{
		public DocumentGroup Top
			{
			get { return GetTopGroup(); }
			}

		public DocumentGroup Detail
			{
			get { return GetDetailGroup(); }
			}

		public DocumentGroup FindByName(string name)
			{
			if (string.IsNullOrEmpty(name))
				{
				return null;
				}
			if (this.Count == 0)
				{
				return null;
				}

			// Returns the first group with this exact name, or null when none matches.
			return Find(group => group.Name == name);
			}

		/// <summary>
		/// Routine for sorting the collection in order from top to bottom.
		/// </summary>
		public void SortByLevel()
			{
			// Lower levels come first, and equal levels compare as 0. List.Sort is not stable, so
			// groups with the same level may change places.
			Sort((first, second) => first.Level <= second.Level
																 ? first.Level != second.Level
																	   ? -1
																	   : 0
																 : 1);
			}

		private DocumentGroup GetTopGroup()
			{
			if (Count == 0)
				{
				return null;
				}
			// Returns the first level-0 group, or null when none exists.
			return Find(group => group.IsTopLevel);
			}

		private DocumentGroup GetDetailGroup()
			{
			if (Count == 0)
				{
				return null;
				}
			return Find(group => group.IsDetail);
			}
		}
	}
