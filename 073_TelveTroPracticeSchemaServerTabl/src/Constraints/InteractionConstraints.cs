using System.ComponentModel;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema.Server.TableModules.Constraints
{
	/// <summary>
	/// Contains constraints for the table Interaction, Interaction_Contact.
	/// </summary>
	[ContainsConstraintSchedulers]
	internal class InteractionConstraints
	{
		/// <summary>
		/// Makes sure <Interaction> has required contributors.
		/// </summary>
		[SchedulesTestOf("Interaction")]
		[SchedulesTestOf("Interaction_Contact")]
		public static void InteractionsHaveRequiredContacts(
			CommonRequestContext context,
			DataSet changes)
		{
			// Each scheduler below follows the same pattern: the view returns violating rows, the
			// descriptor narrows it to rows reached by the proposed changes, and the check runs
			// later as a registered test.
			var violationQuery = new PhysicalTableReference("vv_Interaction_Has_Required_Contacts");
			var describer =
				new ConstraintViolationQueryDescriptor(violationQuery,
				                                       new EntityRelationship(Fields.InteractionKey, InteractionEntity.Instance),
				                                       new EntityRelationship(Fields.InteractionKey, InteractionContactEntity.Instance));
			// Null means nothing in the change set touches the related entities, so no test is
			// registered.
			var filteredQuery = describer.GetViolationQueryFilteredByProposedChanges(changes);

			if ((object)filteredQuery == null)
			{
				return;
			}

			// Find the violations ad hoc; we don't need to prepare / define a SP for this.
			// This allows for much more flexibility.
			context.AddIntegrityConstraintTest(() =>
				{
					var violators = context.DataService.QueryTable(filteredQuery);
					// Throws when the view returned rows; an empty result lets the save proceed.
					describer.BuildAndThrowDataConstraintViolation(
						violators, ServerStrings.InteractionConstraints__ContactIsRequired(context.DataService.LanguageProvider.Language).Format("<Contact>"));
				});
		}

		/// <summary>
		/// Checks that <Contact> and <Interaction_Contact> are members that are valid participants in the association on the <Interaction_Contact>.
		/// </summary>
		[SchedulesTestOf("Contact")]
		[SchedulesTestOf("Interaction_Contact")]
		public static void InteractionContactsAreOfCorrectTypeForAssociation(
			CommonRequestContext context,
			DataSet changes)
		{
			var violationQuery = new PhysicalTableReference("vv_Interaction_Contacts_Are_Of_Correct_Type_For_Association");
			var describer =
				new ConstraintViolationQueryDescriptor(violationQuery,
				                                       new EntityRelationship(Fields.ContactKey, ContactEntity.Instance),
				                                       new EntityRelationship(new[] { Fields.InteractionKey, Fields.ContactKey, Fields.InteractionAssociationKey }, InteractionContactEntity.Instance));
			var filteredQuery = describer.GetViolationQueryFilteredByProposedChanges(changes);

			if ((object)filteredQuery == null)
			{
				return;
			}

			// Find the violations ad hoc; we don't need to prepare / define a SP for this.
			// This allows for much more flexibility.
			context.AddIntegrityConstraintTest(() =>
				{
					var violators = context.DataService.QueryTable(filteredQuery);
					describer.BuildAndThrowDataConstraintViolation(
						violators,
						ServerStrings.InteractionConstraints_ContactTypeInteractionTypeError(context.DataService.LanguageProvider.Language).Format("<Contact>", "<Interaction>"));
				});
		}

		/// <summary>
		/// Checks that <Interaction> is not associated with the same member more than once, per <Interaction_Association>.
		/// </summary>
		/// <param name="context">Execution context.</param>
		/// <param name="changes">Changes to <Interaction> and <Interaction_Contact>.</param>
		[SchedulesTestOf("Interaction")]
		[SchedulesTestOf("Interaction_Contact")]
		public static void InteractionOnlyHasOneContactPerAssociation(
			CommonRequestContext context,
			DataSet changes)
		{
			var violationQuery = new PhysicalTableReference("vv_Interaction_Only_Has_One_Contact_Per_Association");
			var describer =
				new ConstraintViolationQueryDescriptor(violationQuery,
				                                       new EntityRelationship(Fields.InteractionKey, InteractionEntity.Instance),
				                                       new EntityRelationship(new[] { Fields.InteractionKey, Fields.InteractionAssociationKey }, InteractionContactEntity.Instance));
			var filteredQuery = describer.GetViolationQueryFilteredByProposedChanges(changes);

			if ((object)filteredQuery == null)
			{
				return;
			}

			// Find the violations ad hoc; we don't need to prepare / define a SP for this.
			// This allows for much more flexibility.
			context.AddIntegrityConstraintTest(() =>
				{
					var violators = context.DataService.QueryTable(filteredQuery);
					describer.BuildAndThrowDataConstraintViolation(
						violators, ServerStrings.InteractionConstraints_DuplicateError(context.DataService.LanguageProvider.Language).Format("<Interaction>", "<Contact>"));
				});
		}

		/// <summary>
		/// Checks that the contact and of on an interaction are related to each other at the moment that the interaction_contact rows are touched.
		/// </summary>
		[SchedulesTestOf("Interaction_Contact")]
		[Description("Checks that the 'contact' and 'of' on an <Interaction> are related to each other at the moment that the Interaction_Contact rows are touched.")]
		public static void InteractionContactsAreRelated(
			CommonRequestContext context,
			DataSet changes)
		{
			// This scheduler alone guards a null change set; a null here would otherwise reach the
			// descriptor.
			if (changes == null)
			{
				// Work to be done only if there happens to be changes,
				// which will be enforced at the interaction_contact entity level.
				return;
			}

			var violationQuery = new PhysicalTableReference("vv_Interaction_Contacts_Are_Related");
			var describer =
				new ConstraintViolationQueryDescriptor(violationQuery,
				                                       new EntityRelationship(new[] { Fields.InteractionKey, new FieldReference("contact__contact_KEY") }, InteractionContactEntity.Instance,
				                                                              new[] { Fields.InteractionKey, Fields.ContactKey }),
				                                       new EntityRelationship(new[] { Fields.InteractionKey, new FieldReference("of__contact_KEY") }, InteractionContactEntity.Instance,
				                                                              new[] { Fields.InteractionKey, Fields.ContactKey })
					);

			var filteredQuery = describer.GetViolationQueryFilteredByProposedChanges(changes);

			if ((object)filteredQuery == null)
			{
				return;
			}

			// Find the violations ad hoc; we don't need to prepare / define a SP for this.
			// This allows for much more flexibility.
			context.AddIntegrityConstraintTest(() =>
				{
					var violators = context.DataService.QueryTable(filteredQuery);
					describer.BuildAndThrowDataConstraintViolation(
						violators, ServerStrings.InteractionConstraints_ContactAndOfIncompatible(context.DataService.LanguageProvider.Language).Format("<Contact>"));
				});
		}
	}
}
