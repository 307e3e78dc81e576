#region Namespace Imports

using System;
using System.Data;
using Infragistics.Win;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls.IUI;
using TelveTro.Practice.Core;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.Practice.Presentation.View.CalendarControls;
using TelveTro.Common.Glossary;

#endregion

using TelveTro.Practice.Resources;

namespace TelveTro.Practice.Presentation.View.CalendarView
{
   /// <summary>
   /// Firm Calendar
   /// </summary>
   [Screen( typeof( CalendarViewLinkInfo ), false, true, true )]
   public partial class FirmCalendarScreen : StaffCalendarBaseScreen
   {
      
      #region Constructors and Destructors

      /// <summary>
      /// 
      /// </summary>
      public FirmCalendarScreen()
         : base()
      {
         // This call is required by the Windows.Forms Designer.
         InitializeComponent();

         // Set Calendar owner style to Firm
         StaffCalendarView.CalendarOwnerStyle = CalendarOwnerStyle.Merged;
      }

      #endregion

      #region Methods

      /// <summary>
      /// Occurs when the screen is loaded for internationalization
      /// </summary>
      public override void PerformTranslation()
      {
         base.PerformTranslation();
         Text = StringFormatter.Format( TelveTro.Practice.Resources.Strings.FirmCalendarScreen_Title, GlossaryTerms.Instance.GetGlossaryTerm( CustomTerm.StaffEntity ).Singular );
      }

      #endregion

      #region Data Loading

      /// <summary>
      /// Gets the schedule item description.
      /// </summary>
      /// <param name="row">The row.</param>
      /// <param name="ownerKey">The owner key.</param>
      /// <param name="dateType">Type of the date.</param>
      /// <returns></returns>
      protected override string GetScheduleItemDescription( DataRow row, int? ownerKey, ScheduleItemDateType dateType )
      {
        // The base description is kept as is when there is no owner key or no matching staff row.
        String description = base.GetScheduleItemDescription( row, ownerKey, dateType );
        if( ownerKey.HasValue )
          {
          // Rows.Find needs a primary key on the staff table; the owner key is looked up against
          // it.
          DataRow staffRow = StaffDataTable.Rows.Find(ownerKey.Value);
          if(staffRow != null)
            {
              // The staff member's id is prefixed to the description so items from different staff
              // can be told apart on the firm calendar.
              return TelveTro.Common.StringFormatter.Format(Practice.Controls.ControlStrings.FirmCalendarScreen_ScheduleItemDescription, staffRow.Field<string>("staff_id"), description);
            }
          }
         return description;
      }

      #endregion
   }
}
