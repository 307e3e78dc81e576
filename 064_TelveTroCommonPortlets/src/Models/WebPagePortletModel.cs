/*
 * Portlet model holding a single web page URL in the base value store. A null assignment is
 * ignored, and an unset URL reads as empty.
 */
using System;

using TelveTro.Common.Models;

namespace TelveTro.Common.Portlets.Models
{
   [CLSCompliant(false)]
   public class WebPagePortletModel : CustomPortletModel
   {
      #region Properties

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

      #endregion // Properties
   }
}
