//Editor Tabs = 4
namespace TelveTro.PracticeSchema.Server.TableModules.Constraints
{
	#region USINGS
	using System.Data ;
	using System.Linq ;

	using TelveTro.Common ;
	using TelveTro.Common.DataAccess.Server ;
	using TelveTro.Common.DataService ;

	using JetBrains.Annotations ;
	#endregion

	/// <summary>
	/// Do not remove the <see cref="UsedImplicitlyAttribute"/> below.
	/// Although these methods appear to ReSharper to be "Unused," they are in fact found and called at runtime.
	/// </summary>
	[ UsedImplicitly ]
	[ ContainsConstraintSchedulers ]
	internal class ScheduleItemAssignmentConstraints
	{
		#region CUSTOM_METHODS
		/// <summary>
		/// Registered for changes to Schedule_Item_Assignment. Schedule items of type Project or
		/// Task need exactly one primary assignment, and items of any other type need none. When
		/// the only problem is a missing primary, the test repairs the data instead of failing.
		/// </summary>
		[ MayScheduleChangesTo ( "Schedule_Item_Assignment" ) ]
		[ UsedImplicitly ]
		public static void AssignedScheduleItemsMustHaveExactlyOnePrimaryAssignment ( CommonRequestContext context , DataSet changes )
		{
			// These are the item types that must have one primary assignment.
			var primaryAssignmentEntities = new Expression[] {
					Enumerations.ScheduleItemType.Project ,
					Enumerations.ScheduleItemType.Task
			} ;
			var primaryAssignmentCount = new FieldReference ( "primary_assignment_count" ) ;

			// Assignments are grouped per schedule item. The count of primaries is the sum of 1
			// for each primary row and 0 for the rest, and the lowest assignment key is kept as
			// the item's representative. Only items with at least one assignment row appear. For
			// example, a Task with two primaries gets count 2 and is a violation that can't be
			// fixed. A Task with none gets count 0, is a violation, and is marked fixable. Any
			// other type with one primary is a violation that can't be fixed.
			var expression = (
					Entities.ScheduleItemAssignment.SummarizeBy (
							new[] { Fields.ScheduleItemKey } ,
							primaryAssignmentCount.DefinedAs ( Expression.Sum ( Expression.IfThenElse ( Fields.IsPrimaryAssignment == true , 1 , 0 ) ) ) ,
							Fields.ScheduleItemAssignmentKey.DefinedAs ( Expression.Min ( Fields.ScheduleItemAssignmentKey ) )
					)
							.Join ( Entities.ScheduleItem.DropAllBut ( Fields.ScheduleItemKey , Fields.ScheduleItemTypeKey ) ,
									Fields.ScheduleItemKey
							)
							.Extend ( new FieldReference ( "fixable" ) ,
									Expression.IfThenElse ( Fields.ScheduleItemTypeKey.In ( primaryAssignmentEntities ) & primaryAssignmentCount == 0 , true , false )
							)
							.Restrict ( ( Fields.ScheduleItemTypeKey.In ( primaryAssignmentEntities ) & primaryAssignmentCount != 1 )
								| (
										!Fields.ScheduleItemTypeKey.In ( primaryAssignmentEntities )
										& primaryAssignmentCount != 0
								)
							)
			) ;

			var violationQueryDescriptor = new ConstraintViolationQueryDescriptor (
					expression ,
					new EntityRelationship ( Fields.ScheduleItemKey ,
											ScheduleItemAssignmentEntity.Instance )
			) ;
			// Narrows the violation query to the rows affected by the proposed changes.
			var violationQuery = violationQueryDescriptor.GetViolationQueryFilteredByProposedChanges ( changes , "AssignedScheduleItemsMustHaveExactlyOnePrimaryAssignment" ) ;

			context.AddIntegrityConstraintTest ( ( ) => {
				var errors = context.DataService.QueryTable ( violationQuery ) ;
				// No violating items means there is nothing to report or repair.
				if ( errors.Rows.Count == 0 ) {
					return ;
					}
				// Throws if at least one row can't be fixed. The message for each row depends on
				// that row's item type.
				if ( !errors.AsEnumerable ( ).All ( row => row.Field<bool> ( "fixable" ) ) ) {
					violationQueryDescriptor.BuildAndThrowDataConstraintViolation ( errors , dataRow => {
						var itemType = (Enumerations.ScheduleItemType)dataRow[ Fields.ScheduleItemTypeKey.Name ] ;
						switch ( itemType ) {
							case Enumerations.ScheduleItemType.Project :
							case Enumerations.ScheduleItemType.Task :
								return StringFormatter.Format ( ServerStrings.ScheduleItemAssignmentConstraints_ExactlyOneAssignedStaffError ( context.DataService.LanguageProvider.Language ) , new[] { "<Projects>" , "<ProjectTasks>" , "<ProjectAssigned>" , "<Staff>" } ) ;
							default :
								return StringFormatter.Format ( ServerStrings.ScheduleItemAssignmentConstraints_AssignedStaffError ( context.DataService.LanguageProvider.Language ) , new[] { "<Projects>" , "<ProjectTasks>" , "<ProjectAssigned>" , "<Staff>" } ) ;
							}
					} ) ;
					}
				// Only reached when every violation is a Project or Task with no primary. These
				// are repaired by promoting the representative assignment.
				FixPrimaryAssignment ( context , errors ) ;
			} ) ;
		}

		/// <summary>
		/// Builds an update that marks each item's lowest-keyed assignment as primary, then runs it
		/// as a triggered action.
		/// </summary>
		private static void FixPrimaryAssignment ( CommonRequestContext context , DataTable errors )
		{
			var changes = new DataSet {
				Locale = System.Globalization.CultureInfo.InvariantCulture
			} ;
			// The change set holds only the key and the primary flag, so the update touches only
			// those columns.
			ScheduleItemAssignmentEntity.Instance.FillSchema ( changes , ScheduleItemAssignmentEntity.ScheduleItemAssignmentKey ,
					ScheduleItemAssignmentEntity.IsPrimaryAssignment ) ;
			var newAssignments = changes.Tables[ 0 ] ;
			foreach ( DataRow error in errors.Rows ) {
				// The row is added with false and accepted, then set to true. This leaves it in
				// the Modified state, with original value false and current value true, so it is
				// applied as an update to the existing assignment. If the value were set before
				// AcceptChanges, the row would still be Added and would be treated as an insert.
				var assignment = newAssignments.NewRow ( ) ;
				assignment[ ScheduleItemAssignmentEntity.ScheduleItemAssignmentKey ] = error[ ScheduleItemAssignmentEntity.ScheduleItemAssignmentKey ] ;
				assignment[ ScheduleItemAssignmentEntity.IsPrimaryAssignment ] = false ;
				newAssignments.Rows.Add ( assignment ) ;
				assignment.AcceptChanges ( ) ;
				assignment[ ScheduleItemAssignmentEntity.IsPrimaryAssignment ] = true ;
				}
			// If the triggered update fails, its first error is put into a localized message and
			// thrown as a ConstraintException.
			context.AddTriggeredAction ( changes , ds => {
				var firstError = StringFormatter.Format ( ServerStrings.ScheduleItemAssignmentConstraints_PrimaryStaffError ( context.DataService.LanguageProvider.Language ) , new[] { "<Staff>" , ds.GetFirstError ( ) } ) ;
				throw new ConstraintException ( firstError ) ;
			} ) ;
		}

		#endregion
	}
}
