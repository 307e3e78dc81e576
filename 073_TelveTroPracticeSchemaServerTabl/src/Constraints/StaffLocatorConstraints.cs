//Editor Tabs = 4
namespace TelveTro.PracticeSchema.Server.TableModules.Constraints
{
	using System ;
	using System.Data ;
	using System.Linq ;

	using TelveTro.Common ;
	using TelveTro.Common.DataAccess.Server ;
	using TelveTro.Common.DataService ;

	using JetBrains.Annotations ;

	[ UsedImplicitly ]
	[ ContainsConstraintSchedulers ]
	internal class StaffLocatorConstraints
	{
		/// <summary>
		/// Registered as a test of Staff. It may write to Staff_Locator, because it creates locator
		/// rows for staff that have none rather than failing.
		/// </summary>
		[ SchedulesTestOf ( nameof( TelveTro.PracticeSchema.Entities.Staff ) ) ]
		[ MayScheduleChangesTo ( "Staff_Locator" ) ]
		[ UsedImplicitly ]
		public static void StaffMustHaveLocatorRecord ( CommonRequestContext context , DataSet changes )
		{
			// A left join from staff to locators. A null locator key means the staff member has no
			// locator record.
			var query = TelveTro.PracticeSchema.Entities.Staff
					.DropAllBut ( Fields.StaffKey )
					.LeftJoin ( TelveTro.PracticeSchema.Entities.StaffLocator
										.DropAllBut ( Fields.StaffKey , Fields.StaffLocatorKey ) ,
							Fields.StaffKey )
					.Restrict ( Fields.StaffLocatorKey.IsNull ( ) ) ;
			var descriptor = new ConstraintViolationQueryDescriptor ( query , new EntityRelationship ( Fields.StaffKey , StaffLocatorEntity.Instance ) , new EntityRelationship ( Fields.StaffKey , StaffEntity.Instance ) ) ;
			var getViolationQuery = descriptor.GetViolationQueryFilteredByProposedChangesDelegate ( changes , "StaffMustHaveLocatorRecord" ) ;
			if ( getViolationQuery == null ) {
				return ;
				}
			context.AddIntegrityConstraintTest ( ( ) => {
				var violationQuery = getViolationQuery ( ) ;
				// Compared as object, so that == is a reference check and not an expression.
				if ( (object)violationQuery == null ) {
					return ;
					}
				var violationsTable = context.DataService.QueryTable ( violationQuery ) ;
				if ( violationsTable.Rows.Count == 0 ) {
					return ;
					}
				var newLocatorChanges = StaffLocatorEntity.Instance.GetEmpty ( ) ;
				var newLocatorTable = newLocatorChanges.Tables[ StaffLocatorEntity.Instance.TableName ] ;
				// One timestamp, truncated to the minute, is shared by every new locator row
				// created in this pass.
				var overRideTimeUtc = DateTimeTools.TruncateToMinute ( DateTime.UtcNow ) ;
				// Creates one locator row for each staff member without one, with ReturningUtc set
				// to the current time.
				foreach ( DataRow violations in violationsTable.AsEnumerable ( ) ) {
					var newLocator = newLocatorTable.NewRow ( ) ;
					newLocator[ StaffLocatorEntity.StaffKey ] = violations[ StaffLocatorEntity.StaffKey ] ;
					newLocator[ StaffLocatorEntity.ReturningUtc ] = overRideTimeUtc ;
					newLocatorTable.Rows.Add ( newLocator ) ;
					}
				// The new locators are applied as a triggered action. If they fail, the original
				// violations are reported with the first error from that action.
				context.AddTriggeredAction ( newLocatorChanges , errors =>
						descriptor.BuildAndThrowDataConstraintViolation ( violationsTable ,
									errors.GetFirstError ( ) ) ) ;
			} ) ;
		}
	}
}
