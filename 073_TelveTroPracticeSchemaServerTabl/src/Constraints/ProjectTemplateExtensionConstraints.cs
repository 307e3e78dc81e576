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

	[ ContainsConstraintSchedulers ]
	internal class ProjectTemplateExtensionConstraints
	{
		/// <summary>
		/// Registered as a test of Project_Template_Extension. It looks for consecutive extensions
		/// of one template whose combined day values do not strictly increase, and schedules a
		/// query that reports each such pair.
		/// </summary>
		[ SchedulesTestOf ( "Project_Template_Extension" ) ]
		public static void CheckProjectExtensionDatesValid ( CommonRequestContext context , [ CanBeNull ] DataSet changes )
		{
			// Turns a month and day into one number that can be compared. For example, month 2,
			// day 5 gives 5 + 2 * 31 = 67. As long as the day stays within 1 to 31, a later date
			// always gives a larger value.
			var calculatedEndDay = Fields.ExtensionDay + Fields.ExtensionMonth * 31 ;
			var nextExtensionNumber = new FieldReference ( "next__extension_number" ) ;
			var extensionDays = new FieldReference ( "extension_days" ) ;
			var nextExtensionDays = new FieldReference ( "next__extension_days" ) ;
			var nextProjectTemplateExtensionKey = new FieldReference ( "next__project_template_extension_KEY" ) ;
			// The query joins the extension table with a "next__" prefixed copy of itself on the
			// template key, so only extensions of the same template are paired. The NotExists
			// clause drops any pair that has an extension numbered between the two. This leaves
			// only neighbours, such as 2 with 3, and never 2 with 4. The second Restrict then
			// keeps the pairs whose earlier day value is greater than or equal to the later one.
			var query = (
					Entities.ProjectTemplateExtension.Extend ( extensionDays , calculatedEndDay )
						.Join ( Entities.ProjectTemplateExtension.Extend ( extensionDays , calculatedEndDay )
										.Prefix ( "" , "next__" )
										.Rename ( new FieldReference ( "next__project_template_KEY" ) , Fields.ProjectTemplateKey ) ,
								Fields.ProjectTemplateKey
						)
						.Restrict (
								(Fields.ExtensionNumber < nextExtensionNumber)
									& Expression.NotExists (
											Entities.ProjectTemplateExtension
													.Prefix ( "" , "x__" )
													.Restrict (
															(Fields.ProjectTemplateKey ==
																new FieldReference ( "x__project_template_KEY" ))
																& (
																		new FieldReference ( "x__extension_number" ) >
																				Fields.ExtensionNumber
																)
																& (
																		new FieldReference ( "x__extension_number" ) <
																				nextExtensionNumber
																)
													)
									)
					)
					.Restrict ( extensionDays >= nextExtensionDays )
					.DropAllBut ( Fields.ProjectTemplateKey , Fields.ProjectTemplateExtensionKey , nextProjectTemplateExtensionKey ) ) ;
			// Relates both keys of a violating pair to the extension entity. The "next__" key is
			// mapped onto the entity's own key field.
			var violationQueryDescriptor = new ConstraintViolationQueryDescriptor (
					query ,
					new EntityRelationship ( Fields.ProjectTemplateExtensionKey , ProjectTemplateExtensionEntity.Instance ) ,
					new EntityRelationship ( nextProjectTemplateExtensionKey , ProjectTemplateExtensionEntity.Instance ,
											Fields.ProjectTemplateExtensionKey )) ;
			// If changes is null, changedRows stays null and the scheduled test checks every
			// template.
			DataRow[] changedRows = null ;
			if ( changes != null ) {
				// The empty filter and sort select the added rows and the current versions of
				// modified rows, but not deleted rows. If there are none, nothing can break the
				// ordering and no test is scheduled.
				changedRows = changes.Tables[ "Project_Template_Extension" ].Select ( string.Empty , string.Empty , DataViewRowState.Added | DataViewRowState.ModifiedCurrent ) ;
				if ( changedRows.Length == 0 ) {
					return ;
					}
				}

			// The query runs later, inside the integrity test, and uses the changedRows captured
			// here.
			context.AddIntegrityConstraintTest ( ( ) => {
				var baseQuery = query ;
				if ( changedRows != null ) {
					var proposedProjectTemplateExtensionKeys = (
										from DataRow row in changedRows select new Expression ( row[ ProjectTemplateExtensionEntity.ProjectTemplateExtensionKey ] ) )
								.ToArray ( ) ;
					// A changed extension can clash with the one before it or the one after it. So
					// the pairs are kept where the changed key is on either side: editing
					// extension 3 checks the pair 2–3 through the next key and the pair 3–4
					// through the plain key.
					baseQuery = query.Restrict (
							Fields.ProjectTemplateExtensionKey.In ( proposedProjectTemplateExtensionKeys )
						| nextProjectTemplateExtensionKey.In ( proposedProjectTemplateExtensionKeys )
					) ;
					}
				var violationsTable = context.DataService.QueryTable ( baseQuery ) ;
				// The violating pairs and the localized message go to the descriptor, which builds
				// the error from them.
				violationQueryDescriptor.BuildAndThrowDataConstraintViolation ( violationsTable , ServerStrings.ProjectTemplateExtensionConstraints_Error ( context.DataService.LanguageProvider.Language ) ) ;
			} ) ;
		}
	}
}
