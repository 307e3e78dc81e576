/*
 * Portlet model that carries one feed channel. The channel starts as a new empty model and the
 * setter ignores null, so FeedChannel never returns null.
 */
using System;

namespace TelveTro.Common.Portlets.Models
{
   [CLSCompliant(false)]
   public class FeedPortletModel : CustomPortletModel
   {
      #region Properties

      public FeedChannelModel FeedChannel
      {
         get { return _feedChannelModel; }
         set
         {
            if (value != null)
            {
               _feedChannelModel = value;
            }
         }
      }

      #endregion // Properties

      #region Private Fields

      private FeedChannelModel _feedChannelModel = new FeedChannelModel();

      #endregion // Private Fields
   }
}
