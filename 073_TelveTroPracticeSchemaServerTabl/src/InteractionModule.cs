/*
 * Handles Interaction saves on the server. It enforces a license cap on interaction records. It
 * also remembers added rows during row validation, so that a later queued job can record events.
 * ValidateDataRow fills the added-row list and the phone-message key set. HasQueuedJobs reports
 * whether rows are pending. ProcessQueuedJobs then records an event for each monitored
 * IncomingContact event, and does this only for added phone-message interactions. After
 * processing, it clears the row list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.PracticeSchema.Server.TableModules
{
	/// <summary>
	/// Server-side DataTable module for Interaction
	/// </summary>
	internal class InteractionModule : ServerTableModuleBase, IQueuingServerTableModule, IEventRecorder
	{
		/// <summary>
		/// Rows added in the current save, filled by ValidateDataRow and cleared at the end of
		/// ProcessQueuedJobs.
		/// </summary>
		private readonly List<DataRow> _addedInteractionRows = new List<DataRow>();
		/// <summary>
		/// Keys of added rows with one of the three phone-message subtypes. A key is removed only
		/// when an event is recorded for it, not by the Clear in ProcessQueuedJobs.
		/// </summary>
		private readonly HashSet<int> _addedPhoneMessageInteractionKeys = new HashSet<int>();
		/// <summary>
		/// Interaction / InteractionModule
		/// </summary>
		public InteractionModule(DataSet data, ServerTableModuleContext context) : base(new TelveTro.PracticeSchema.TableModules.Interaction(data, context.DataService), context)
		{
		}

		/// <summary>
		/// Verifies relationships and/or calculations before saving
		/// </summary>
		public override void ValidateData(DataSet dataSet)
		{
			base.ValidateData(dataSet);
			// Runs after base validation and returns early if the table already has errors, so
			// other errors come first.
			ValidateInteractionLimit(Table);
		}

		/// <summary>
		/// Verifies the business logic
		/// </summary>
		public override bool ValidateDataRow(DataRow row)
		{
			var validOperation = base.ValidateDataRow(row);
			if (row.RowState == DataRowState.Added)
			{
				// Only added rows are queued; modified and deleted rows never reach the queued
				// job.
				RememberAddedRowsForQueuedJob(row);
			}
			return validOperation;
		}

		/// <summary>
		/// Allows server table modules to queue jobs for later processing
		/// </summary>
		public bool HasQueuedJobs
		{
			// Pending work depends only on the row list, not on the phone-message key set.
			get { return _addedInteractionRows.Count > 0; }
		}

		/// <summary>
		/// Allows server table modules to queue jobs for later processing
		/// </summary>
		public bool ProcessQueuedJobs()
		{
			if (_addedInteractionRows.Count > 0)
			{
				// Look through interactions that were added.
				// Check list of 'watched' items: new interactions, phone tickets, etc
				foreach (DataRow addedInteraction in _addedInteractionRows)
				{
					var interactionKey = (int)addedInteraction[InteractionEntity.InteractionKey];

					// Rows whose subtype is not a phone message were never put in this set, so
					// they are skipped.
					if (_addedPhoneMessageInteractionKeys.Contains(interactionKey))
					{
						// Any watcher "tagged" for notification of new or modified phone messages?
						var monitoredEvents = MonitoredEvent.GetMonitoredEventRows(Context.MonitoredEvents, EventType.IncomingContact, EventClassType.Interaction);
						foreach (var monitoredEvent in monitoredEvents)
						{
							// Only report on added or taken messages.
							switch (addedInteraction.Field<InteractionSubtype>(InteractionEntity.InteractionSubtypeKey))
							{
								case InteractionSubtype.PleaseCallBackPhoneMessage:
								case InteractionSubtype.WillCallBackPhoneMessage:
								case InteractionSubtype.ReturnedYourCallPhoneMessage:
									var monitoredEventKey = (int)monitoredEvent[MonitoredEventEntity.MonitoredEventKey];
									// Removing the key does not stop later monitored events in
									// this loop, because the set was checked before the loop
									// began.
									_addedPhoneMessageInteractionKeys.Remove(interactionKey);

									// Looks up the client key of the Originator contact, joined to
									// Client by contact key.
									var contactKeyExpr = Entities.InteractionContact
										.Restrict(Fields.InteractionAssociationKey == InteractionAssociation.Originator & Fields.InteractionKey == interactionKey)
										.Join(Entities.Client.DropAllBut(Fields.ContactKey, Fields.ClientKey), Fields.ContactKey)
										.DropAllBut(Fields.ClientKey); // does this message have a client?

									// If no caller contact is linked to a client, 0 is passed as
									// the client key.
									var callerClientKey = Context.DataService.QueryScalar(contactKeyExpr) as int? ?? 0;
									var interactionContactListExpr = Entities.Interaction
										.Restrict(Fields.InteractionKey == interactionKey)
										.DropAllBut(Fields.ContactList);

									var interactionPhoneNumberExpr = Entities.InteractionPhoneNumber
										.Restrict(Fields.InteractionKey == interactionKey)
										.DropAllBut(Fields.PhoneNumber);

									// Null or empty texts are replaced by this resolver for the
									// "not entered" resource, so the values array holds either
									// strings or the resolver.
									var notEnteredLanguageResolver = new PracticeSchemaStringsTextResolver
									{
										ResourceName = "Notification_EmailBody_NotEntered"
									};
									Func<string, object> removeNullOrEmptyValues =
										valueToCheck => string.IsNullOrEmpty(valueToCheck) ? notEnteredLanguageResolver : valueToCheck;

									var interactionCaller = removeNullOrEmptyValues((string)Context.DataService.QueryScalar(interactionContactListExpr));
									var interactionCallbackNumber = removeNullOrEmptyValues((string)Context.DataService.QueryScalar(interactionPhoneNumberExpr));
									var messageText = removeNullOrEmptyValues(addedInteraction.Field<string>(InteractionEntity.Subject));
									// The value passed as priority is taken from the row's Body
									// column.
									var priority = removeNullOrEmptyValues(addedInteraction.Field<string>(InteractionEntity.Body));
									// The order of Values must match the placeholders of the named
									// resource string; Environment.NewLine is the fifth value.
									var eventDescription = new RecordedEventDetailsInfo
									{
										ResourceString = "Notification_EmailBody_InteractionPhoneMessage_Taken",
										Values = new object[]{interactionCaller, interactionCallbackNumber, messageText, priority, Environment.NewLine}
									};

									// Records the event against the monitored event and caller
									// client key, with a short description built from the
									// interaction's contacts.
									RecordedEvent.CreateRecordedEventData2(Context.MonitoredEvents, monitoredEventKey, Context.RecordedEvents, callerClientKey, (int)EventClassType.Interaction, addedInteraction, interactionKey, DataService, null, DescriptionForRecordedEvent(interactionKey), false, eventDescription);
									break;
							}
						}
					}
				}
				// Cleared so the same rows are not processed again on a later call.
				_addedInteractionRows.Clear();
			}
			return true;
		}

		private void ValidateInteractionLimit(DataTable table)
		{
			if (table.HasErrors) // skip if other constraints failed
			{
				return;
			}
			var maxAllowed = DataService.License.InteractionsAllowed;
			// A cap of 0 means no limit; imports also skip the check.
			if (maxAllowed == 0 || ImportInProgress) // skip if license unlimited
			{
				return;
			}

			// Builds a "column <> value" row filter that leaves out NotDefined rows, which are not
			// counted toward the cap.
			var filter = string.Format(new DataSetExpressionFormatter(), "{0:@} <> {1}", InteractionEntity.InteractionSubtypeKey, (int)InteractionSubtype.NotDefined); // bookkeeping interaction
			DataRow[] addedRows = table.Select(filter, string.Empty, DataViewRowState.Added);
			DataRow[] deletedRows = table.Select(filter, string.Empty, DataViewRowState.Deleted);

			// Only care if this save is to add records
			int netAddedCount = addedRows.Length - deletedRows.Length;
			// For example, 3 added and 1 deleted give a net of 2. A net of 0 or less never
			// triggers the check.
			if (netAddedCount <= 0)
			{
				return;
			}

			// Counts committed Interaction records whose subtype is not NotDefined; a null result
			// counts as 0.
			var bookkeepingCountExpr = Entities.Interaction
				.Restrict(Fields.InteractionSubtypeKey != InteractionSubtype.NotDefined)
				.SummarizeBy(new FieldReference("count").DefinedAs(Expression.Count()));
			var currentRecordCount = (DataService.QueryScalar(bookkeepingCountExpr) as int?).GetValueOrDefault();

			// For example, with a cap of 100, 99 existing records and a net of 2 added, 101 > 100,
			// so the error is raised.
			if ((currentRecordCount + netAddedCount) > maxAllowed)
			{
				var language = DataService.LanguageProvider.Language;
				var message = ServerStrings.InteractionModule_TrialLicenseError(language).Format(
					Formatter.FormatInteger(maxAllowed, DataService.GetFormatProvider(), true),
					Pluralizer.PluralizeTerm(maxAllowed, "<Interaction>", "<Interactions>", language),
					BrandManager.GetString("SalesRepPhone", language),
					"<Interactions>");
				// The error goes on every changed row, which fails the whole save.
				DataSetTools.AddErrorToAllChangedRows(message, table, language);
			}
		}

		private void RememberAddedRowsForQueuedJob(DataRow interactionDataRow)
		{
			// Every added row is queued; only phone-message subtypes also have their key recorded.
			switch (interactionDataRow.Field<InteractionSubtype>(InteractionEntity.InteractionSubtypeKey))
			{
				case InteractionSubtype.PleaseCallBackPhoneMessage:
				case InteractionSubtype.WillCallBackPhoneMessage:
				case InteractionSubtype.ReturnedYourCallPhoneMessage:
					_addedPhoneMessageInteractionKeys.Add((int)interactionDataRow[InteractionEntity.InteractionKey]);
					break;
			}
			_addedInteractionRows.Add(interactionDataRow);
		}

		private bool ImportInProgress
		{
			// An import is flagged by the presence of the import_in_progress key in the table's
			// ExtendedProperties; its value is not read.
			get { return Table != null && Table.ExtendedProperties.ContainsKey("import_in_progress"); }
		}

		/// <summary>
		/// Event classes recorded by this component.
		/// </summary>
		public IEnumerable<EventClassType> EventClasses
		{
			get
			{
				return new List<EventClassType>{EventClassType.Interaction};
			}
		}

		/// <summary>
		/// Returns a text resource string and values appropriate for this table module's recorded event.
		/// </summary>
		public RecordedEventDetailsInfo DescriptionForRecordedEvent(int interactionKey)
		{
			// Gets the description of the Originator and Recipient contacts of the interaction.
			var query = Entities.InteractionContact // Look at interaction contacts
				.Join(Entities.Contact, Fields.ContactKey) // And the associated contacts for this interaction
				.Restrict(Fields.InteractionAssociationKey.In(InteractionAssociation.Originator, InteractionAssociation.Recipient) & Fields.InteractionKey == interactionKey)
				.DropAllBut(Fields.InteractionAssociationKey, Fields.Description);

			string callerPhoneNumber = string.Empty;
			string calleePhoneNumber = string.Empty;
			var result = DataService.QueryTable(query);
			foreach (DataRow row in result.Rows)
			{
				var association = row.Field<InteractionAssociation>(InteractionContactEntity.InteractionAssociationKey);
				if (association == InteractionAssociation.Originator)
				{
					// If several rows share an association, the last one read wins.
					callerPhoneNumber = (string)row["description"];
				}

				if (association == InteractionAssociation.Recipient)
				{
					calleePhoneNumber = (string)row["description"];
				}
			}

			// The "Taken" text with both numbers is used only when both descriptions are
			// non-empty; otherwise the "New" text is used with just the placeholder.
			if (!string.IsNullOrEmpty(callerPhoneNumber) && !string.IsNullOrEmpty(calleePhoneNumber))
			{
				return new RecordedEventDetailsInfo
				{
					ResourceString = "Notification_InteractionPhoneMessage_Taken",
					Values = new object[] {"<InteractionPhoneMessage>", callerPhoneNumber, calleePhoneNumber}
				};
			}
			return new RecordedEventDetailsInfo{ResourceString="Notification_InteractionPhoneMessage_New", Values = new object[]{"<InteractionPhoneMessage>"}};
		}
	}
}
