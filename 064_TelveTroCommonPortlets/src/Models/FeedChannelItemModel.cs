/*
 * Holds one feed item as named fields stored through the ModelBase value accessors, plus an
 * in-memory list of enclosure models. Equality and hashing are based on ToString, which combines
 * title, URL and publication date, so two items with the same three values are equal whatever
 * their keys, content or flags. Ordering through CompareTo and the < and > operators puts later
 * publication dates first and falls back to a case-insensitive title comparison.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

using TelveTro.Common.Models;
using TelveTro.Common.Portlets.Enumerations;
using TelveTro.Common.Portlets.Properties;

namespace TelveTro.Common.Portlets.Models
{
   [CLSCompliant(false)]
   public class FeedChannelItemModel : ModelBase, IComparable
   {
      #region Properties

      /// <summary>
      /// Passes 0 as the default to the base getter, and IsAdded reads that 0 as an item that has
      /// no key yet.
      /// </summary>
      public int FeedChannelItemKey
      {
         get { return GetValue_Int("feed_channel_item_KEY", 0, FieldLocation.DataSource); }
         set { SetValue_Int("feed_channel_item_KEY", value, FieldLocation.DataSource); }
      }

      public int FeedChannelKey
      {
         get { return GetValue_Int("feed_channel_KEY", 0, FieldLocation.DataSource); }
         set { SetValue_Int("feed_channel_KEY", value, FieldLocation.DataSource); }
      }

      public Guid Guid
      {
         get { return GetValue_Guid("guid", Guid.Empty, FieldLocation.DataSource); }
         set { SetValue_Guid("guid", value, FieldLocation.DataSource); }
      }

      public string Title
      {
         // When no title is stored, the getter is given a resource string as its default rather
         // than an empty string.
         get { return GetValue_String("title", Resources.FeedChannelItemModel_FeedChannelDefaultTitle, FieldLocation.DataSource); }
         set
         {
            // A null assignment is ignored and the stored title stays unchanged; Url and Content
            // follow the same rule.
            if (value != null)
            {
               SetValue_String("title", value, FieldLocation.DataSource);
            }
         }
      }

      public string Url
      {
         get { return GetValue_String("url", String.Empty, FieldLocation.DataSource); }
         set
         {
            if (value != null)
            {
               SetValue_String("url", value, FieldLocation.DataSource);
            }
         }
      }

      public string Content
      {
         get { return GetValue_String("content", String.Empty, FieldLocation.DataSource); }
         set
         {
            if (value != null)
            {
               SetValue_String("content", value, FieldLocation.DataSource);
            }
         }
      }

      public DateTime? OriginalPublicationDate
      {
         get { return GetValue_NullableDateTime("original_publication_date", FieldLocation.DataSource); }
         set { SetValue_NullableDateTime("original_publication_date", value, FieldLocation.DataSource); }
      }

      public FeedChannelItemDateType DateType
      {
         get { return GetValue_Enum<FeedChannelItemDateType>("date_type", Enumerations.FeedChannelItemDateType.None, FieldLocation.DataSource); }
         set { SetValue_Enum<FeedChannelItemDateType>("date_type", value, FieldLocation.DataSource); }
      }

      public bool IsAdded
      {
         // Derived rather than stored: true whenever the key is 0, the same value the key getter
         // passes as its default.
         get { return (FeedChannelItemKey == 0); }
      }

      public bool IsUpdated
      {
         get { return GetValue_Bool("is_updated", false, FieldLocation.DataSource); }
         set { SetValue_Bool("is_updated", value, FieldLocation.DataSource); }
      }

      public bool IsDeleted
      {
         get { return GetValue_Bool("is_deleted", false, FieldLocation.DataSource); }
         set { SetValue_Bool("is_deleted", value, FieldLocation.DataSource); }
      }

      public bool IsRead
      {
         get { return GetValue_Bool("is_read", false, FieldLocation.DataSource); }
         set { SetValue_Bool("is_read", value, FieldLocation.DataSource); }
      }

      /// <summary>
      /// Returns the same list instance each time, so callers add or remove enclosures on it
      /// directly; the property itself cannot be replaced.
      /// </summary>
      public List<FeedChannelItemEnclosureModel> Enclosures
      {
         get { return _enclosureModels; }
      }

      #endregion // Properties

      #region Public Methods

      public static bool operator ==(FeedChannelItemModel a, FeedChannelItemModel b)
      {
         // Object.Equals handles the null cases (both null gives true, one null gives false)
         // before calling the overridden Equals below.
         return Object.Equals(a, b);
      }

      public static bool operator !=(FeedChannelItemModel a, FeedChannelItemModel b)
      {
         return !(Object.Equals(a, b));
      }

      public static bool operator <(FeedChannelItemModel a, FeedChannelItemModel b)
      {
         // Delegates to CompareTo, so a true result means a has the later date, or the smaller
         // title when a date is missing or both dates are equal.
         return (a.CompareTo(b) < 0);
      }

      public static bool operator >(FeedChannelItemModel a, FeedChannelItemModel b)
      {
         return (a.CompareTo(b) > 0);
      }

      /// <summary>
      /// Because equality compares the ToString text, it ignores the keys, content, flags and
      /// enclosures.
      /// </summary>
      public override bool Equals(object obj)
      {
         return (((obj != null) && (obj is FeedChannelItemModel) && (ToString() == obj.ToString())));
      }

      public override int GetHashCode()
      {
         // Hashes the same string that Equals compares, so equal items produce equal hash codes.
         return ToString().GetHashCode();
      }

      public override string ToString()
      {
         StringBuilder stringBuilder = new StringBuilder();

         stringBuilder.AppendFormat("[Title={0};", Title);
         if (Url != null)
         {
            stringBuilder.AppendFormat(" Url={0};", Url);
         }
         if (OriginalPublicationDate != null)
         {
            // Formats with the invariant culture so that the text, and with it equality and
            // hashing, does not change with the current thread culture.
            stringBuilder.Append(StringFormatter.Format(" OriginalPublicationDate={0}]", OriginalPublicationDate.Value.ToString("G", CultureInfo.InvariantCulture)));
         }
         else
         {
            stringBuilder.Append(" OriginalPublicationDate=null]");
         }

         return stringBuilder.ToString();
      }

      public int CompareTo(object obj)
      {
         FeedChannelItemModel otherModel = (obj as FeedChannelItemModel);

         // objects that are not models are treated as equal
         if (otherModel == null)
         {
            return (0);
         }

         // titles resolve the order if a publication date is missing or both are equal
         if ((OriginalPublicationDate == null) || (otherModel.OriginalPublicationDate == null) || (OriginalPublicationDate.Value == otherModel.OriginalPublicationDate.Value))
         {
            return (String.Compare(Title, otherModel.Title, StringComparison.OrdinalIgnoreCase));
         }

         // compare model publication dates
         if (OriginalPublicationDate.Value > otherModel.OriginalPublicationDate.Value)
         {
            // A later date returns -1, so sorting a list puts the newest items first.
            return (-1);
         }
         return 1;
      }

      #endregion // Public Methods

      #region Private Fields

      private List<FeedChannelItemEnclosureModel> _enclosureModels = new List<FeedChannelItemEnclosureModel>();

      #endregion // Private Fields
   }
}
