using System;
using System.Text;
using TelveTro.Common.Models;
using TelveTro.Common.Portlets.Enumerations;

namespace TelveTro.Common.Portlets.Models {
	/// <summary>
	/// Encapsulates an enclosure of a feed channel item.
	/// </summary>
#if !DESIGNER4
	[CLSCompliant(false)]
#endif
	public class FeedChannelItemEnclosureModel : ModelBase {
		/// <summary>
		/// Gets or sets the feed channel item enclosure key.
		/// </summary>
		/// <value>The feed channel item enclosure key.</value>
		public int FeedChannelItemEnclosureKey {
			get {
				return GetValue_Int("feed_channel_item_enclosure_KEY");
			}
			set {
				SetValue_Int("feed_channel_item_enclosure_KEY", value);
			}
		}
		/// <summary>
		/// Gets or sets the feed channel item key it is related to.
		/// </summary>
		public int FeedChannelItemKey {
			get {
				return GetValue_Int("feed_channel_item_KEY");
			}
			set {
				SetValue_Int("feed_channel_item_KEY", value);
			}
		}
		/// <summary>
		/// Gets or sets the title.
		/// </summary>
		public string Title {
			get {
				return GetValue_String("title");
			}
			set {
				if(value != null) {
					SetValue_String("title", value);
				}
			}
		}
		/// <summary>
		/// Gets or sets the url destination.
		/// </summary>
		public string Url {
			get {
				return GetValue_String("url");
			}
			set {
				if(value != null) {
					SetValue_String("url", value);
				}
			}
		}
		/// <summary>
		/// Gets or sets the type.
		/// </summary>
		public FeedEnclosureType Type {
			get {
				return GetValue_Enum<FeedEnclosureType>("enclosure_type", FeedEnclosureType.None);
			}
			set {
				SetValue_Enum("enclosure_type", value);
			}
		}

		/// <summary>
		/// Determines whether the specified <see cref="object"/> is equal to this instance.
		/// </summary>
		/// <param name="obj">The <see cref="object"/> to compare with this instance.</param>
		/// <returns>
		/// true if the specified <see cref="object"/> is equal to this instance; otherwise, false.
		/// </returns>
		public override bool Equals(object obj) {
			//
			// Net 1.1 requires override of Equals and GetHashcode in order to determine distinct items in the collection
			// and to remove duplicate items.
			//
			if(obj == null) {
				return false;
			}
			if(obj is FeedChannelItemEnclosureModel == false) {
				return false;
			}
			return (this.ToString() == obj.ToString());
		}
		/// <summary>
		/// Returns the hash code for this instance.
		/// </summary>
		/// <returns>
		/// A 32-bit integer hash; aka Hashcode.
		/// </returns>
		public override int GetHashCode() {
			return this.ToString().GetHashCode();
		}
		/// <summary>
		/// Returns a <see cref="System.String"/> that represents this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/> that represents this instance.
		/// </returns>
		public override string ToString() {
			StringBuilder builder = new StringBuilder();
			builder.AppendFormat("[Title={0};", Title);
			builder.AppendFormat(" Url={0};", Url);
			builder.AppendFormat(" Type={0}]", Type);
			return builder.ToString();
		}
	}
}
