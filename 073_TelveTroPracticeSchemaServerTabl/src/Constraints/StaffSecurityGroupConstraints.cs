// Editor Tabs = 4
namespace TelveTro.PracticeSchema.Server.TableModules.Constraints
{
	#region USINGS
	using System.Data ;
	using System.Linq ;

	using TelveTro.Common ;
	using TelveTro.Common.DataAccess.Server ;
	using TelveTro.Common.DataService ;
	using TelveTro.PracticeSchema.Enumerations ;

	using JetBrains.Annotations ;
	#endregion

	[ UsedImplicitly ]
	[ ContainsConstraintSchedulers ]
	internal class StaffSecurityGroupConstraints
	{
		/// <summary>
		/// Registered for both Staff_Security_Group and Staff. It makes sure the Administrator
		/// group keeps at least one member.
		/// </summary>
		[ SchedulesTestOf ( "Staff_Security_Group" ) ]
		[ SchedulesTestOf ( nameof( TelveTro.PracticeSchema.Entities.Staff ) ) ]
		[ UsedImplicitly ]
		public static void MustAlwaysBeAtLeastOneAdministrator ( CommonRequestContext context ,
				DataSet changes )
		{
			// Added membership rows can't remove an administrator, so only deletions or
			// modifications of memberships, deletions of staff, or a null change set trigger the
			// check. The expression left-joins the Administrator group to its memberships. A row
			// with a null StaffKey appears only when the group has no members at all.
			if ( changes == null
					|| changes.RowsOfTable ( "Staff_Security_Group" ).TouchedRows ( DataRowState.Deleted | DataRowState.Modified ).Any ( )
					|| changes.RowsOfTable ( "Staff" ).TouchedRows ( DataRowState.Deleted ).Any ( ) ) {
				// See whether an administrator has been deleted, or changed to another security group, or deleted
				var expression = TelveTro.PracticeSchema.Entities.SecurityGroup
						.Restrict ( Fields.SecurityGroupKey == SecurityGroup.Administrator )
						.LeftJoin ( TelveTro.PracticeSchema.Entities.StaffSecurityGroup.DropAllBut ( Fields.SecurityGroupKey , Fields.StaffKey ) ,
								Fields.SecurityGroupKey )
						.Restrict ( Fields.StaffKey.IsNull ( ) ) ;
				var descriptor =
						new ConstraintViolationQueryDescriptor ( expression ,
								new EntityRelationship ( Fields.SecurityGroupKey , StaffSecurityGroupEntity.Instance ) ,
								new EntityRelationship ( Fields.StaffKey , StaffEntity.Instance ) ) ;

				// Uses the unfiltered query, so the whole Administrator group is checked whichever
				// rows changed.
				context.AddIntegrityConstraintTest ( ( ) => {
					var violationsTable = context.DataService.QueryTable ( descriptor.ViolationQueryExpression ) ;
					descriptor.BuildAndThrowDataConstraintViolation ( violationsTable ,
							StringFormatter.Format ( ServerStrings.StaffSecurityGroupConstraints_Error ( context.DataService.LanguageProvider.Language ) , new[] { "<Staff>" } ) ) ;
				} ) ;
				}
		}
	}
}
