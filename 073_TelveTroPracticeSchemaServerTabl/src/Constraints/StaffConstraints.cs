// Editor Tabs = 4
namespace TelveTro.PracticeSchema.Server.TableModules.Constraints
{
	#region USINGS
	using System.Data ;
	using System.Linq ;
	using TelveTro.Common ;
	using TelveTro.Common.DataAccess.Server ;
	using TelveTro.Common.DataService ;
	using TelveTro.Common.License ;
	using TelveTro.PracticeSchema.Enumerations ;
	using JetBrains.Annotations ;
	#endregion

	[ UsedImplicitly ]
	[ ContainsConstraintSchedulers ]
	internal class StaffConstraints
	{
		/// <summary>
		/// Registered as a test of Staff. It fails when the number of active staff is greater than
		/// the licensed staff count.
		/// </summary>
		[ SchedulesTestOf ( nameof( TelveTro.PracticeSchema.Entities.Staff ) ) ]
		[ UsedImplicitly ]
		public static void LicensedStaffLimitNotExceeded ( CommonRequestContext context , DataSet changes )
		{
			// A licensed count of 0 means there is no limit.
			var staffAllowed = ( (IDataService) context.DataService ).License.StaffAllowed ;
			if ( staffAllowed == 0 ) {
				// No need for validation not limit on staff allowed
				return ;
				}

			// The check runs only when a row was added or changed its staff_status_KEY and now
			// holds Active. Other staff edits can't raise the active count.
			if ( changes != null ) {
				// Only need perform query if the set contains changes that might effect the constraint
				var statusChanged =
					changes.RowsOfTable ( "Staff" )
							.TouchedRows ( DataRowState.Added | DataRowState.Modified , "staff_status_KEY" )
							.Where ( row => row.Field<StaffStatus> ( "staff_status_KEY" ) == StaffStatus.Active )
							.Any ( ) ;
				if ( !statusChanged ) {
					return ;
					}
				}

			var countField = new FieldReference ( "count" ) ;
			// Counts the active staff and keeps the single count row only when it is over the
			// limit. For example, with 5 allowed, 6 active staff gives one row with count 6, and 5
			// active staff gives an empty result.
			var summaryExpression = (
					Entities.Staff
							.Physical ( ) // this is in the server not a part of ISchema...
							.Restrict ( Fields.StaffStatusKey == StaffStatus.Active )
							.DropAllBut ( Fields.StaffKey )
							.SummarizeBy ( countField.DefinedAs ( Expression.Count ( ) ) )
							.Restrict ( countField > staffAllowed )
			) ;

			// Lists every active staff member, but only when the over-limit summary exists.
			// Otherwise the result is empty.
			var countExists = Expression.Constant ( Entities.Staff
													.Physical ( ) // this is in the server not a part of ISchema...
													.Restrict ( Fields.StaffStatusKey == StaffStatus.Active )
													.DropAllBut ( Fields.StaffKey )
													.Restrict ( Expression.Exists ( summaryExpression ) ) ) ;
			var descriptor = new ConstraintViolationQueryDescriptor ( countExists , new EntityRelationship ( Fields.StaffKey , StaffEntity.Instance ) ) ;
			// A null delegate means no relevant change needs checking, so no test is scheduled.
			var getViolationsQuery = descriptor.GetViolationQueryFilteredByProposedChangesDelegate ( changes , "LicensedStaffLimitNotExceeded" ) ;
			if ( getViolationsQuery == null ) {
				return ;
				}

			context.AddIntegrityConstraintTest ( ( ) => {
				var violationsQuery = getViolationsQuery ( ) ;
				// The cast to object makes this a reference check. On the expression type, ==
				// builds a query expression instead of comparing.
				if ( (object)violationsQuery == null ) {
					return ;
					}
				var violationTable = context.DataService.QueryTable ( violationsQuery ) ;
				// The message includes the brand's sales phone string, looked up for the request's
				// language.
				descriptor.BuildAndThrowDataConstraintViolation ( violationTable ,
						StringFormatter.Format ( ServerStrings.StaffConstraints_Error ( context.DataService.LanguageProvider.Language ) , new[] { "<Staff>" , BrandManager.GetString ( "SalesRepPhone" , context.DataService.LanguageProvider.Language ) } )
				) ;
			} ) ;
		}
	}
}
