/*
 * A scheduled task that moves legacy portal assignments onto contacts. TaskAction takes an
 * exclusive application lock for the current catalog and then runs ConvertPortalData. That method
 * loads the legacy mapping rows, the contacts they refer to and the matching active portal users.
 * Each mapping row is then either applied, by setting the contact's portal_user_KEY, deleting the
 * mapping row and saving, or recorded in an ErrorData table. Failures are logged and then shown
 * through the parent form's UI thread, first as a prompt and then, if asked for, as a grid.
 * TaskAction sets NextFireTime to DateTime.MaxValue and ComputeNextFireTime leaves it unchanged,
 * so the task does not schedule a repeat by itself.
 */
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Log;
using TelveTro.Common.Glossary;
using TelveTro.Common.Controls.VistaStyleTaskDialog;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Controls.SmartControls.SmartCombo;
using TelveTro.Practice.Images;
using TelveTro.Practice.Integration.Portal;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Practice.Presentation.Main
{
	/// <summary>
	/// This class is responsible for updating the <see cref="LegacyContactPortalMappingEntity"/> table from the <see cref="ContactEntity"/> table if
	/// it contains 'portal_user_KEY's in it when the Practice CS Main Frame Form opens.
	/// </summary>
	public sealed class ConvertPortalDataCronTask : CronTaskChime
	{
		/// <summary>
		/// Supplies the authorization catalog, the application lock, the license check, the queries
		/// and the saves used during conversion.
		/// </summary>
		private readonly IDataService _dataService;
		/// <summary>
		/// Owner of both dialogs and the control whose BeginInvoke moves error display from the
		/// task thread onto the UI thread; unlike dataService it is not null-checked here.
		/// </summary>
		private readonly Form _parentForm;

		public ConvertPortalDataCronTask([NotNull] IDataService dataService, Form parentForm)
		{
			if (dataService == null)
				throw new ArgumentNullException("dataService");

			_dataService = dataService;
			_parentForm = parentForm;
			// If the key is absent the delay is 10 seconds. A negative value turns the task off by
			// setting NextFireTime to DateTime.MaxValue, so -1 disables it and 0 makes it due at
			// once.
			var initialDelaySeconds = AppConfigFile.GetKeyData("ConvertPortalDataInitialDelaySeconds", 10);
			NextFireTime =
				initialDelaySeconds >= 0
					? DateTime.Now.AddSeconds(initialDelaySeconds)
					: DateTime.MaxValue;
		}

		/// <summary>
		/// Left empty on purpose so the base class cannot move the fire time; the constructor and
		/// TaskAction's finally block are the only places that set it.
		/// </summary>
		public override void ComputeNextFireTime(DateTime baseTime)
		{
		}

		protected override void TaskAction()
		{
			try
			{
				// Acquire lock
				var catalog = _dataService.Authorization.CatalogName;
				// The lock name includes the catalog, so instances working on the same database
				// run the conversion one at a time while other catalogs are not blocked.
				String appKey = "Convert Portal Data for " + catalog;
				using (IAppLock appLock = _dataService.ObtainAppLock(appKey, AppLockMode.Exclusive, PracticeAppConfigFile.AppLockTimeoutMilliseconds))
				{
					// When no lock is granted within the configured timeout the conversion is
					// skipped, and an AppLockException is swallowed below; in both cases nothing
					// is reported.
					if (appLock != null)
					{
						ConvertPortalData();
					}
				}
			}
			catch(AppLockException)
			{
			}
			finally
			{
				// Runs even when an exception other than AppLockException escapes
				// ConvertPortalData, so a failed run is not retried on a schedule.
				NextFireTime = DateTime.MaxValue;
			}
		}

		/// <summary>
		/// Returns OK only when the user picks the "SeeError" task button; the "Continue" button,
		/// the OK common button and closing the dialog all give Cancel.
		/// </summary>
		private static DialogResult PromptError(Form parentForm)
		{
			using(var task = new VistaStyleTaskDialog())
			{
				task.Text = BrandManager.GetProductName(Formatter.CurrentUICulture);
				task.BoxIcon = Loader.LoadImage("warning");
				task.InstructionText = "Some portals in NetFirm CS could not be assigned";
				task.DetailText =
					GlossaryTerms.Instance.Translate("To resolve these conflicts, use the list of portals in NetFirm CS that could not be assigned, available below, to edit the affected <Clients> and <Staff> and choose the resolution." + Environment.NewLine +
					                                 Environment.NewLine +
					                                 "It is safe to continue working in Practice CS before resolving the conflicts." + Environment.NewLine +
					                                 Environment.NewLine +
					                                 "During the update Practice CS, one or more of these conflicts were detected:" + Environment.NewLine +
					                                 Environment.NewLine +
					                                 "- A portal in NetClient CS assigned to a <Client> cannot be found." + Environment.NewLine +
					                                 "- A portal in NetStaff CS assigned to a <Staff> cannot be found." + Environment.NewLine +
					                                 "- There are multiple <Clients> with the same Billing <Contact> and different portals in NetClient CS." + Environment.NewLine +
					                                 "- A <Client> configured for NetClient CS Invoices has a Billing <Contact> that is a <Staff> or <Office>." + Environment.NewLine +
					                                 Environment.NewLine +
					                                 "Printing Invoices to NetClient CS, File Transfers, and/or Mobile CS integration will not be available for these <Clients> and <Staff> until these conflicts have been resolved.");
				task.PromptText = "What do you want to do?";
				var taskButtons = new List<VistaStyleTaskDialog.TaskButton>
				{
					new VistaStyleTaskDialog.TaskButton("Continue") {Text = "Continue working"},
					new VistaStyleTaskDialog.TaskButton("SeeError") {Text = "See a list of portals in NetFirm CS that could not be assigned"}
				};
				task.TaskButtons = taskButtons.ToArray();
				task.CommonButtons = VistaStyleTaskDialog.CommonButton.OK;
				task.ShowDialog(parentForm);
				// A value in CommonButtonResult means the OK button ended the dialog, which falls
				// through to Cancel.
				if(!task.DialogResult.CommonButtonResult.HasValue && !string.IsNullOrEmpty(task.DialogResult.TaskButtonResultKey))
				{
					switch(task.DialogResult.TaskButtonResultKey)
					{
						case "Continue":
							return DialogResult.Cancel;
						case "SeeError":
							return DialogResult.OK;
					}
				}
				return DialogResult.Cancel;
			}
		}

		/// <summary>
		/// The header counts every row without an error as converted. For example, totalCount 12
		/// with 3 error rows gives "Converted 9 of 12 Portals" and "There were 3 exceptions"; a
		/// single error row gives "was" and no plural "s".
		/// </summary>
		private static void ShowErrors(Form parentForm, int totalCount, DataTable errorTable)
		{
			int errorCount = errorTable.Rows.Count;
			string were;
			string s;
			if(errorCount == 1)
			{
				were = "was";
				s = "";
			}
			else
			{
				were = "were";
				s = "s";
			}
			string message = StringFormatter.Format("Converted {0} of {1} Portals:\r\n\r\nThere {2} {3} exception{4}:", Formatter.FormatInteger(totalCount - errorCount, Formatter.CurrentCulture, true), Formatter.FormatInteger(totalCount, Formatter.CurrentCulture, true), were, Formatter.FormatInteger(errorCount, Formatter.CurrentCulture, true), s);
			using(var form = new MessageGridForm(message, errorTable) {Text = BrandManager.GetProductName(Formatter.CurrentUICulture)})
			{
				form.GridInitializeLayout += delegate(object sender, InitializeLayoutEventArgs e)
				{
					var band = e.Layout.Bands[0];
					var keepColumns = new[]
					{
						"contact_type_KEY",
						"contact_type__description",
						"contact_id",
						"description",
						LegacyContactPortalMappingEntity.Login,
						"error"
					};
					// Every other column that ErrorData puts in the table is hidden, leaving these
					// six in the order set below.
					GridEffects.HideAllBut(band.Columns, keepColumns);

					// Set up the grid layout while calculating the width of the other columns
					int position = 0;
					// The fixed columns use 20+50+100+150+200 = 520 pixels, plus this 30, for a
					// total of 550. A grid 900 pixels wide therefore leaves 350 for the error
					// column.
					int otherWidths = 30;
					var column = band.Columns["contact_type_KEY"];
					column.Header.Caption = "";
					column.Header.VisiblePosition = ++position;
					column.Header.ToolTipText = "Type";
					// Sorts the icon column by contact type rather than by the raw integer key.
					column.SortComparer = new ContactTypeComparer("contact_type_KEY");
					column.LockedWidth = true;
					column.Width = 20;
					otherWidths += column.Width;
					column = band.Columns["contact_type__description"];
					column.Header.Caption = "Type";
					column.Header.VisiblePosition = ++position;
					column.Width = 50;
					otherWidths += column.Width;
					column = band.Columns["contact_id"];
					column.Header.Caption = "ID";
					column.Header.VisiblePosition = ++position;
					column.Width = 100;
					otherWidths += column.Width;
					column = band.Columns["description"];
					column.Header.Caption = "Description";
					column.Header.VisiblePosition = ++position;
					column.Width = 150;
					otherWidths += column.Width;
					column = band.Columns[LegacyContactPortalMappingEntity.Login];
					column.Header.Caption = "NetFirm CS Portal Login";
					column.Header.VisiblePosition = ++position;
					column.Width = 200;
					otherWidths += column.Width;
					column = band.Columns["error"];
					column.Header.Caption = "Error";
					column.Header.VisiblePosition = ++position;

					// Make the error column fit the rest of the width
					column.Width = e.Layout.Grid.Width - otherWidths;
				};
				form.GridInitializeRow += delegate(object sender, InitializeRowEventArgs e)
				{
					// Rows with no cells are skipped; the others get their setup from the contact
					// selection screen's shared helper, with contact_type_KEY passed for both
					// column arguments.
					if(e.Row.Cells.Count > 0)
					{
						ContactMultipleSelectionScreen.InitializeRow(e, "contact_type_KEY", "contact_type_KEY");
					}
				};
				form.ShowDialog(parentForm);
			}
		}

		/// <summary>
		/// The result comes only from the StatusChanged events raised during Update. It stays false
		/// if no event fires or the last event's Success is null or false.
		/// </summary>
		private bool UpdatePortalUserCache()
		{
			var updateSucceeded = false;
			using(var portalUserOperation = new PortalUserPortalOperation {DataService = _dataService})
			{
				portalUserOperation.StatusChanged += delegate(object sender, PortalOperationStatusChangedEventArgs e)
				{
					// Each event overwrites the flag, so the last reported status decides the
					// result.
					updateSucceeded = e.Success.HasValue && e.Success.Value;
				};
				portalUserOperation.Update(true);
			}
			return updateSucceeded;
		}
		
		private void ProcessErrors(ErrorData errorData)
		{
			LogError(errorData);
			// BeginInvoke queues the dialogs on the form's UI thread and returns at once, so the
			// task thread does not wait for the user. The error is always logged before anything
			// is shown.
			_parentForm.BeginInvoke(new Action(delegate()
			{
				// Prompt before showing a message that could be difficult for them to get rid of
				if (PromptError(_parentForm) == DialogResult.OK)
				{
					ShowErrors(_parentForm, errorData.ExpectedCount, errorData.ErrorTable);
				}
			}));
		}

		private static void LogError(ErrorData errorData)
		{
			// The log text is a heading line, then the column captions separated by tabs, then one
			// tab-separated line for each error row.
			var stringBuilder = new StringBuilder("The following portals failed to convert:");
			stringBuilder.AppendLine();
			// Reset for each line so tabs go only between values, never before the first one.
			var insertTab = false;
			foreach(DataColumn column in errorData.ErrorTable.Columns)
			{
				if(insertTab)
				{
					stringBuilder.Append("\t");
				}
				stringBuilder.Append(column.Caption);
				insertTab = true;
			}
			stringBuilder.AppendLine();
			foreach(DataRow row in errorData.ErrorTable.Rows)
			{
				insertTab = false;
				foreach(DataColumn column in errorData.ErrorTable.Columns)
				{
					if(insertTab)
					{
						stringBuilder.Append("\t");
					}
					stringBuilder.Append(row[column]);
					insertTab = true;
				}
				stringBuilder.AppendLine();
			}
			Logger.Error(stringBuilder.ToString());
		}

		/// <summary>
		/// Staff mappings, those with a NetstaffId, match a portal user whose key equals that id; a
		/// portal user with a null key never matches. Other mappings match on login with
		/// case-sensitive string equality. The first match is returned, or null when nothing
		/// matches.
		/// </summary>
		private static DataRow GetPortalUserRow(DataTable portalUserTable, DataRow legacyDataRow)
		{
			var netstaffIdColumn = legacyDataRow.Table.Columns[LegacyContactPortalMappingEntity.NetstaffId];
			if (!legacyDataRow.IsNull(netstaffIdColumn))
			{
				return portalUserTable
					.AsEnumerable()
					.Select(
						portalUserRow => new
						{
							portalUserRow,
							netStaffId = legacyDataRow.Field<int>(netstaffIdColumn)
						})
					.Select(a => new { a, localPortalUserKey = a.portalUserRow.Field<int?>(PortalUserEntity.PortalUserKey)})
					.Where(a => a.a.netStaffId == a.localPortalUserKey)
					.Select(a => a.a.portalUserRow)
					.FirstOrDefault();
			}
			else
			{
				return portalUserTable
					.AsEnumerable()
					.Select(
						portalUserRow => new
						{
							portalUserRow,
							legacyLogin = legacyDataRow.Field<string>(LegacyContactPortalMappingEntity.Login)
						})
					.Select(a => new { a, portalUserLogin = a.portalUserRow.Field<string>(PortalUserEntity.Login) })
					.Where(a => a.a.legacyLogin == a.portalUserLogin)
					.Select(a => a.a.portalUserRow)
					.FirstOrDefault();
			}
		}

		private void ConvertPortalData()
		{
			// Unless the license includes the practice portal, nothing is loaded and no errors are
			// raised.
			if(!_dataService.License.IsPracticePortal)
			{
				return;
			}
			var data = LegacyContactPortalMappingEntity.Instance.GetEmpty();
			// Adds only the Contact columns that this method and AddError read, so the merged
			// query results line up with this schema.
			ContactEntity.Instance.FillSchema(data, ContactEntity.ContactKeyColumnDescriptor, ContactEntity.PortalUserKeyColumnDescriptor, ContactEntity.ContactTypeKeyColumnDescriptor, ContactEntity.ContactIdColumnDescriptor, ContactEntity.DescriptionColumnDescriptor, ContactEntity.FileAsColumnDescriptor);
			// Adds the relations that the GetParentRow calls below look up by name, both to the
			// mapping's contact and to its primary contact.
			EntityTools.AddRelations(_dataService, data);
			var legacyContactPortalMappings = data.Tables["Legacy_Contact_Portal_Mapping"];
			var contacts = data.Tables["Contact"];
			var legacyContactPortalMapping = Entities.LegacyContactPortalMapping;
			// Loads every contact referenced by a mapping row either as contact_KEY or as
			// primary_contact_KEY, so both parent lookups find their rows.
			var contactExpression =
				Entities.Contact.Restrict(
					Fields.ContactKey.In(legacyContactPortalMapping.DropAllBut(Fields.PrimaryContactKey))
						| Fields.ContactKey.In(legacyContactPortalMapping.DropAllBut(Fields.ContactKey))).DropAllBut(FieldReference.FromDataTable(contacts));
			var newData = _dataService.QueryTables(new[] {new TableQuery("Legacy_Contact_Portal_Mapping", legacyContactPortalMapping, Fields.ContactKey), new TableQuery("Contact", contactExpression) });
			data.Merge(newData);
			// The portal user cache is refreshed only when there are mapping rows. If the refresh
			// fails, no row is converted and no error is shown.
			if (legacyContactPortalMappings.Rows.Count > 0 && UpdatePortalUserCache())
			{
				PortalUserEntity.Instance.FillSchema(data, false);
				var portalUsersTable = data.Tables["Portal_User"];
				// Only active portal users (no EndDate) are loaded: staff users by key matching
				// NetstaffId, client users by login. An ended portal user therefore produces the
				// "could not be found" error.
				var portalUserExpression =
					Entities.PortalUser.Restrict(
						((Fields.PortalUserTypeKey == PortalUserType.NetStaff
							& Fields.PortalUserKey.In(legacyContactPortalMapping.DropAllBut(Fields.NetstaffId)))
							| (Fields.PortalUserTypeKey == PortalUserType.NetClient
							& Fields.Login.In(legacyContactPortalMapping.DropAllBut(Fields.Login))))
						& Fields.EndDate.IsNull())
						.DropAllBut(FieldReference.FromDataTable(portalUsersTable));
				data.Merge(_dataService.QueryTables(new[] { new TableQuery("Portal_User", portalUserExpression) }));
				// ExpectedCount is fixed at the starting row count and becomes the total shown in
				// ShowErrors.
				var rowCount = legacyContactPortalMappings.Rows.Count;
				var errorData = new ErrorData("Portal Contact Mappings",
				                                      new ErrorDataColumn[]
				                                      {
				                                      	new ErrorDataColumn("contact_type_KEY", typeof(int)),
				                                      	new ErrorDataColumn("contact_type__description"),
				                                      	new ErrorDataColumn("contact_id"),
				                                      	new ErrorDataColumn("description"),
				                                      	new ErrorDataColumn(LegacyContactPortalMappingEntity.Login),
				                                      	new ErrorDataColumn("error"),
				                                      }) {ExpectedCount = rowCount};
				var glossaryTerms = GlossaryTerms.Instance;
				// Select() returns an array snapshot, so deleting rows inside the loop does not
				// disturb the iteration.
				foreach(var legacyDataRow in legacyContactPortalMappings.Select())
				{
					// Counted before the null-contact skip, so skipped rows still count as
					// processed.
					++errorData.ProcessedCount;
					var contactRow = legacyDataRow.GetParentRow("FK_Legacy_Contact_Portal_Mapping__Contact");
					// Adding a PLACE Contact could delete rows from Legacy_Contact_Portal_Mapping
					if (contactRow == null)
					{
						continue;
					}
					// A null NetstaffId marks a login-based client portal mapping, which must pass
					// the billing checks below before any lookup.
					var netStaffIdWasNull = legacyDataRow.IsNull(LegacyContactPortalMappingEntity.NetstaffId);
					if (netStaffIdWasNull)
					{
						var login = legacyDataRow.Field<string>(LegacyContactPortalMappingEntity.Login);
						var contactType = contactRow.Field<ContactType>("contact_type_KEY");
						// A login mapping on a Staff or Office contact is never applied; the error
						// is reported against the primary contact row, which is the client.
						if (contactType == ContactType.Staff || contactType == ContactType.Office)
						{
							var primaryContactRow = legacyDataRow.GetParentRow("FK_Legacy_Contact_Portal_Mapping__Contact__primary__contact_KEY");
							var billingError = glossaryTerms.Translate(StringFormatter.Format("A portal in NetClient CS is assigned to a <Client> whose Billing <Contact> is a <Staff> or <Office>. {0} '{1}' is assigned as the Billing <Contact> of <Client> '{2}'. The portal '{3}' in NetClient CS cannot be assigned to a <Staff> or <Office>.  Invoices for this <Client> cannot be printed to NetClient CS.",
							                                                            EnumCache.GetTranslatedEnumDescription(contactType), contactRow.Field<string>("description"), primaryContactRow.Field<string>("description"), login));
						    AddError(legacyDataRow, primaryContactRow, billingError, errorData);
						    continue;
						}
						// Looks for another mapping row with the same contact and a different
						// login. If contact 5 is mapped to logins "a" and "b", each row finds the
						// other and both become errors.
						var foundRowSelector = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1} AND {2:@} <> {3}", LegacyContactPortalMappingEntity.ContactKey, legacyDataRow[LegacyContactPortalMappingEntity.ContactKey], LegacyContactPortalMappingEntity.Login, login);
						// By default DataTable.Select ignores rows already deleted earlier in this
						// loop.
						var foundRows = legacyContactPortalMappings.Select(foundRowSelector);
						if(foundRows.Length > 0)
						{
							var multipleError = glossaryTerms.Translate(StringFormatter.Format("Multiple portals in NetClient CS for the <Contact> '{0}'. <Contact> '{0}' is assigned as the Billing <Contact> for more than one <Client> and the <Clients> use different portals in NetClient CS. No portal has been assigned to <Contact> '{0}'.", contactRow.Field<string>("file_as")));
							var primaryContactRow = legacyDataRow.GetParentRow("FK_Legacy_Contact_Portal_Mapping__Contact__primary__contact_KEY");
							AddError(legacyDataRow, primaryContactRow, multipleError, errorData);
							continue;
						}
					}
					// If the contact already has a portal user key, no lookup is done and the
					// mapping row is simply deleted and saved below.
					var portalUserKeyWasNull = contactRow.Field<int?>("portal_user_KEY") == null;
					if (portalUserKeyWasNull)
					{
						var localLegacyRow = legacyDataRow;
						var portalUserRow = GetPortalUserRow(portalUsersTable, localLegacyRow);
						if (portalUserRow != null)
						{
							contactRow["portal_user_KEY"] = portalUserRow.Field<int>(PortalUserEntity.PortalUserKey);
							// NetClient CS Users are set to "Online Bill Pay" by default unless the Legacy_Contact_Portal_Mapping row indicated they were "MobileCS Only"
							// which is the old terminology for "MobileCS Access Enabled"
							if (netStaffIdWasNull)
							{
								// Login-based client users always get online bill pay; staff users
								// get mobile access only when the legacy row's MobilecsEnabled is
								// true.
								portalUserRow[PortalUserEntity.OnlineBillPayEnabled] = true;
							}
							else if (localLegacyRow.Field<bool>(LegacyContactPortalMappingEntity.MobilecsEnabled))
							{
								portalUserRow[PortalUserEntity.MobilecsEnabled] = true;
							}
							portalUserKeyWasNull = false;
						}
					}
					var error = string.Empty;
					if (!portalUserKeyWasNull)
					{
						// The delete is saved in the same Update as the contact and portal user
						// changes, so each row's conversion is stored before the next row is
						// handled.
						legacyDataRow.Delete();
						var result = _dataService.Update(data);
						if (result.HasErrors)
						{
							portalUserKeyWasNull = true;
							// Undoes the pending changes, restoring the deleted row. Without this,
							// reading its Login in AddError would throw because the row is
							// deleted.
							data.RejectChanges();
							error = glossaryTerms.Translate(DataSetTools.GetFirstError(result));
							DataSetTools.ClearErrors(result);
						}
					}
					else
					{
						// Reached when the contact had no key and GetPortalUserRow found no active
						// portal user.
						error = "An active portal with this login could not be found.";
					}
					if(portalUserKeyWasNull)
					{
						// For a client's login mapping, the error names the billing contact and is
						// then reported against the primary contact row instead.
						if (netStaffIdWasNull && contactRow.Field<ContactType>("contact_type_KEY") == ContactType.Client)
						{
							error = StringFormatter.Format("{0} (Billing {1} '{2}')", error, glossaryTerms.GetGlossaryTerm(CustomTerm.Client, null).Singular, contactRow.Field<string>("description"));
							contactRow = legacyDataRow.GetParentRow("FK_Legacy_Contact_Portal_Mapping__Contact__primary__contact_KEY");
						}
						AddError(legacyDataRow, contactRow, error, errorData);
					}
				}
				// ProcessErrors, with its log entry and prompt, runs only when at least one row
				// failed.
				if(errorData.ErrorTable.Rows.Count > 0)
				{
					ProcessErrors(errorData);
				}
			}
		}

		/// <summary>
		/// The values are passed in the same order as the ErrorDataColumn list that
		/// ConvertPortalData declares, with the contact type given both as its int value and as its
		/// translated description.
		/// </summary>
		private static void AddError(DataRow legacyDataRow, DataRow contactRow, string error, ErrorData errorData)
		{
			var contactType = contactRow.Field<ContactType>("contact_type_KEY");
			errorData.AddError((int) contactType, EnumCache.GetTranslatedEnumDescription(contactType), contactRow["contact_id"], contactRow["description"], legacyDataRow[LegacyContactPortalMappingEntity.Login], error);
		}
	}
}
