/*
 * Describes one feed channel: its URL, link, title and publication date, its refresh and retention
 * settings, and the list of item models it holds. Scalar values are stored through the ModelBase
 * accessors.
 */
using System;
using System.Collections.Generic;

using TelveTro.Common.Models;

namespace TelveTro.Common.Portlets.Models
{
   [CLSCompliant(false)]
   public class FeedChannelModel : ModelBase
   {
      #region Constants

      /// <summary>
      /// These are the defaults passed to the base getters when minutes_to_live or items_to_keep
      /// has no stored value: 5 minutes and 200 items.
      /// </summary>
      private const int _defaultMinutesToLive = 5;
      private const int _defaultItemsToKeep = 200;

      #endregion // Constants

      #region Properties

      public int FeedChannelKey
      {
         get { return GetValue_Int("feed_channel_KEY", 0, FieldLocation.DataSource); }
         set { SetValue_Int("feed_channel_KEY", value, FieldLocation.DataSource); }
      }

      public string Url
      {
         get { return GetValue_String("url", String.Empty, FieldLocation.DataSource); }
         set
         {
            // A null assignment is ignored, so the stored value or the empty-string default
            // remains; Link and Title follow the same rule.
            if (value != null)
            {
               SetValue_String("url", value, FieldLocation.DataSource);
            }
         }
      }

      public string Link
      {
         get { return GetValue_String("link", String.Empty, FieldLocation.DataSource); }
         set
         {
            if (value != null)
            {
               SetValue_String("link", value, FieldLocation.DataSource);
            }
         }
      }

      public string Title
      {
         get { return GetValue_String("title", String.Empty, FieldLocation.DataSource); }
         set
         {
            if (value != null)
            {
               SetValue_String("title", value, FieldLocation.DataSource);
            }
         }
      }

      public DateTime PublicationDate
      {
         // Unlike the other getters, this one passes no default, so the result for an unset date
         // depends on the base accessor.
         get { return GetValue_DateTime("publication_date", FieldLocation.DataSource); }
         set { SetValue_DateTime("publication_date", value, FieldLocation.DataSource); }
      }
 

      public int MinutesToLive
      {
         get { return GetValue_Int("minutes_to_live", _defaultMinutesToLive, FieldLocation.DataSource); }
         set { SetValue_Int("minutes_to_live", value, FieldLocation.DataSource); }
      }
       
      public int ItemsToKeep
      {
         get { return GetValue_Int("items_to_keep", _defaultItemsToKeep, FieldLocation.DataSource); }
         set { SetValue_Int("items_to_keep", value, FieldLocation.DataSource); }
      }

      public List<FeedChannelItemModel> FeedChannelItems
      {
         // Always returns the list created with the instance; items are added to and removed from
         // it in place.
         get { return _feedChannelItemModels; }
      }
       

      #endregion // Properties

      #region Private Fields

      private List<FeedChannelItemModel> _feedChannelItemModels = new List<FeedChannelItemModel>();

      #endregion // Private Fields
   }
}
