/*
 * Refreshes a local cache of portal users, staff first and then clients, from a REST portal
 * service. UpdateAsync hands BeginAsync an ordered chain of steps. Each phase sets Mode,
 * optionally looks up the newest cached modification date, downloads users and merges the XML into
 * the shared UpdateSet; one save at the end covers both phases. The steps pass state through Mode,
 * _cacheAge, _downloadedData and UpdateSet. Each step finishes with InvokeNextStepAsync or
 * AbortOperation, and the download step resumes only from the WebClient completion handler.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Xml;
using System.Xml.Linq;
using System.Globalization;
using System.Windows.Forms;
using System.Threading;
using TelveTro.Common.DataService;
using TelveTro.Common.Controls;
using JetBrains.Annotations;
using TelveTro.Common;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.Practice.Controls;

// ReSharper disable once CheckNamespace
namespace TelveTro.Practice.Integration.Portal
{
	/// <summary>
	/// A single instance can run UpdateAsync more than once, because that method resets all per-run
	/// state first.
	/// </summary>
	public sealed class PortalUserPortalOperation : PortalOperationBase
	{
		#region Public API

		/// <summary>
		/// PortalDownloadUsers only starts the request, so these handlers are what report progress
		/// and move the chain on to parsing.
		/// </summary>
		public PortalUserPortalOperation()
		{
			WebClient.DownloadDataCompleted += WebClient_DownloadDataCompleted;
			WebClient.DownloadProgressChanged += WebClient_DownloadProgressChanged;
		}

		/// <summary>
		/// With getChangesOnly false, NoOpStep replaces QueryCacheAge, _cacheAge stays null and
		/// both phases request the full user list.
		/// </summary>
		[NotNull]
		public void UpdateAsync(bool getChangesOnly = true)
		{
			_downloadedData = null;

			// ReSharper disable once RedundantNameQualifier
			_cacheAge = null;
			UpdateSet = PortalUserEntity.Instance.GetEmpty();
			// Order matters: Mode must be set before QueryCacheAge and PortalDownloadUsers, which
			// branch on it. Both phases merge into the same UpdateSet, so client rows are added
			// beside the staff rows before the single save.
			BeginAsync(SimpleStep(() => Mode = GetPortalMode.Staff),
				getChangesOnly ? QueryCacheAge : NoOpStep(),
				PortalDownloadUsers,
				ParseGetUsersResults,
				SimpleStep(() => Mode = GetPortalMode.Client),
				getChangesOnly ? QueryCacheAge : NoOpStep(),
				PortalDownloadUsers,
				ParseGetUsersResults,
				() =>
				{
					OnStatusChanged(new PortalOperationStatusChangedEventArgs { Message = IntegrationStrings.PortalUserPortalOperation_UpdatingPortalCache });
					UpdateStep(UpdateSet);
				},
				Complete
			);
		}

		/// <summary>
		/// Blocking form of UpdateAsync; it returns whatever status WaitWhile yields for the run.
		/// </summary>
		[NotNull]
		public PortalOperationStatusChangedEventArgs Update(bool getChangesOnly = true)
		{
			return WaitWhile(() => UpdateAsync(getChangesOnly));
		}

		public static void BackgroundUpdatePortalUser(IDataService dataService)
		{
			// The worker runs against a clone of the data service rather than the caller's
			// instance, and the returned status is discarded.
			ThreadPool.QueueUserWorkItem(ignoredValue =>
			{
				using (var portalUpdater = new PortalUserPortalOperation { DataService = dataService.Clone() })
				{
					portalUpdater.Update();
				}
			});
		}

		public static string DoPortalUpdate(Form parentForm, IDataService dataService, Action<PortalUserPortalOperation> action)
		{
			// This stays the generic failure text unless a final status with Success set arrives,
			// so an action that never finishes an operation still reports failure.
			var error = IntegrationStrings.PortalUserPortalOperation_OperationFailed;

			using (var portalUserUpdater = new PortalUserPortalOperation { DataService = dataService })
			{
				// There's nothing real complicated in the Portal User update, so we're going to elect to use a progress icon animation dialog instead of a progress bar dialog
				ThreadTools.CallWithModalBusyIndicator(reportProgress =>
				{
					portalUserUpdater.StatusChanged += (sender, e) =>
					{
						// Progress reports carry PercentComplete but no Success. Final reports set
						// Success, and an empty error string then means success. Reports with
						// neither are ignored.
						if (!e.Success.HasValue && e.PercentComplete.HasValue)
						{
							reportProgress(e.PercentComplete.Value, e.Message);
						}
						else if (e.Success != null)
						{
							if (e.Success.Value)
							{
								error = string.Empty;
							}
							else
							{
								error = e.Message;
							}
						}
					};

					// The caller chooses the work, for example p => p.Update(). CancelAsync is
					// passed as the indicator's cancel callback.
					action(portalUserUpdater);
				}, portalUserUpdater.CancelAsync, parentForm);
			}

			return error;
		}

		#endregion

		#region Private State/methods

		/// <summary>
		/// Selects the netclient or netstaff URL segment, the user type used to filter the
		/// cache-age query and the type forced onto parsed rows.
		/// </summary>
		private GetPortalMode Mode { get; set; }

		private DataSet UpdateSet { get; set; }

		/// <summary>
		/// Date of the newest cached row for the current Mode; null means a full download.
		/// </summary>
		private DateTime? _cacheAge;

		/// <summary>
		/// Response body handed from the completion callback to ParseGetUsersResults.
		/// </summary>
		private string _downloadedData;

		private bool _disposed;

		#endregion

		#region Control Flow steps

		/// <summary>
		/// Takes the maximum LastModificationDate over cached users of the current type for the
		/// licensed firm. A result that is not a DateTime, such as when no rows match, becomes null
		/// through the as cast, which forces a full download.
		/// </summary>
		private void QueryCacheAge()
		{
			OnStatusChanged(new PortalOperationStatusChangedEventArgs { Message = IntegrationStrings.PortalUserPortalOperation_PreparingToUpdatePortalUserInformation });

			// ReSharper disable once RedundantNameQualifier
			var exp = Entities.PortalUser.Restrict(Fields.PortalUserTypeKey == (Enum)(Mode == GetPortalMode.Client ? PortalUserType.NetClient : PortalUserType.NetStaff) & Fields.FirmId == ServiceManager.CurrentDataService.License.FirmId).
				SummarizeBy(Enumerable.Empty<FieldReference>(), Fields.LastModificationDate.DefinedAs(Expression.Max(Fields.LastModificationDate)));

			var result = DataService.QueryScalar(exp);
			_cacheAge = result as DateTime?;

			InvokeNextStepAsync();
		}

		private void PortalDownloadUsers()
		{
			OnStatusChanged(new PortalOperationStatusChangedEventArgs { Message = Mode == GetPortalMode.Client ? IntegrationStrings.PortalUserPortalOperation_DownloadingClientPortals : IntegrationStrings.PortalUserPortalOperation_DownloadingStaffPortals });

			// For example, in staff mode with no cache age this ends in users/netstaff/. With a
			// cache age it ends in users/netstaff?from= plus the date as yyyy-MM-dd. The time of
			// day is dropped, so users changed earlier on that same day are downloaded again.
			var reqString = $"{UriBase}PortalService/rest/users/{(Mode == GetPortalMode.Client ? "netclient" : "netstaff")}";

			if (_cacheAge != null)
			{
				reqString += $"?from={((DateTime)_cacheAge).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)}";
			}
			else
			{
				reqString += "/";
			}

			// Headers and credentials are applied before every request, keyed by the firm id.
			WebClientHeaderAndCredentialsManager(ref WebClient, FirmId.ToString());

			try
			{
				// Returns at once; the result arrives in WebClient_DownloadDataCompleted. The
				// catch only covers exceptions thrown while starting the request.
				WebClient.DownloadDataAsync(new Uri(reqString));
			}
			catch (WebException ex)
			{
				AbortOperation(new PortalOperationStatusChangedEventArgs { Message = IntegrationStrings.PortalUserPortalOperation_CouldNotDownloadPortalUsers, Exception = ex });
			}
		}

		#endregion

		#region WebClient callbacks

		private void WebClient_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
		{
			var message = new PortalOperationStatusChangedEventArgs ();
			// Mode's description names which portal type is downloading.
			message.Message = StringFormatter.Format(IntegrationStrings.PortalUserPortalOperation_DownloadingPortals, Mode.GetEnumDescription());
			message.PercentComplete = e.ProgressPercentage;

			OnStatusChanged(message);
		}

		private void WebClient_DownloadDataCompleted(object sender, DownloadDataCompletedEventArgs e)
		{
			PortalOperationStatusChangedEventArgs status;

			// Both an error and a cancellation abort the run, so ParseGetUsersResults never sees a
			// failed download.
			if (e.Error != null)
			{
				status = new PortalOperationStatusChangedEventArgs();
				status.Message =
					StringFormatter.Format(IntegrationStrings.PortalUserPortalOperation_ErrorEncounteredWhileDownloadingPortalInformation, Mode.GetEnumDescription());
				status.Exception = e.Error;

				AbortOperation(status);

				return;
			}

			if (e.Cancelled)
			{
				AbortOperation(new PortalOperationStatusChangedEventArgs { Message = IntegrationStrings.PortalUserPortalOperation_UserCanceledWhileDownloadingPortalInformation });
				return;
			}

			status = new PortalOperationStatusChangedEventArgs();
			status.Message = StringFormatter.Format(IntegrationStrings.PortalUserPortalOperation_DownloadedPortalInformation, Mode.GetEnumDescription());
			OnStatusChanged(status);

			_downloadedData = BytesToString(e.Result);

			InvokeNextStepAsync();
		}

		#endregion

		#region Linq to Xml parsing methods

		private void ParseGetUsersResults()
		{
			// A null or empty body aborts rather than parsing.
			if (string.IsNullOrEmpty(_downloadedData))
			{
				var status = new PortalOperationStatusChangedEventArgs { Message = StringFormatter.Format(IntegrationStrings.PortalUserPortalOperation_CouldNotReadPortalInformation, Mode.GetEnumDescription()) };
				AbortOperation(status);
				return;
			}

			var readingStatus = new PortalOperationStatusChangedEventArgs ();
			readingStatus.Message = StringFormatter.Format(IntegrationStrings.PortalUserPortalOperation_ReadingPortalInformation, Mode.GetEnumDescription());
			OnStatusChanged(readingStatus);

			XElement xml = null;
			try
			{

				xml = XElement.Parse(_downloadedData);

				// Collects the integer id attribute of each top-level User element. These keys
				// limit the database query to users present in the response.
				var userIDs = from userElement in xml.Elements("User")
							  from userAttribute in userElement.Attributes()
							  where userAttribute.Name == "id"
							  select Convert.ToInt32(userAttribute.Value, CultureInfo.InvariantCulture);

				// Columns are restricted to those of UpdateSet's Portal_User table so the merged
				// rows match its schema. Merging the existing rows first lets updated users modify
				// their cached row instead of adding a duplicate.
				var exp = Entities.PortalUser.DropAllBut(FieldReference.FromDataTable(UpdateSet.Tables["Portal_User"])).
					// ReSharper disable once RedundantNameQualifier
					Restrict(Fields.PortalUserKey.In(userIDs.Select(id => new Expression(id))));

				var tbl = DataService.QueryTable("Portal_User", exp);
				UpdateSet.Merge(tbl);

				var ds = UpdateSet.Tables[0];

				// Maps key to row for quick lookup; with duplicate keys the last row wins.
				var currentUsers = new Dictionary<int, DataRow>(ds.Rows.Count);
				foreach (var row in ds.AsEnumerable())
				{
					currentUsers[row.Field<int>(PortalUserEntity.PortalUserKey)] = row;
				}

				var userDatas = from user in xml.Elements("User")
								let registrationDate = user.Element("RegistrationDate")
								let registrationSentDate = user.Element("RegistrationSentDate")
								let expirationDate = user.Element("ExpirationDate")
								let endDate = user.Element("EndDate")
								let firstName = user.Element("FirstName")
								let lastName = user.Element("LastName")
								let email = user.Element("Email")
								let login = user.Element("Login")
								let updateDate = user.Element("UpdateDate")
								select new
								{
									// Id comes from the element's first attribute, while the key
									// query above matches attributes named id; the two agree when
									// id is the first attribute. Missing child elements yield
									// null.
									Id = (int)user.Attributes().First(),
									FirstName = firstName != null ? firstName.Value : null,
									LastName = lastName != null ? lastName.Value : null,
									Email = email != null ? email.Value : null,
									Login = login != null ? login.Value : null,
									LastModificationDate = updateDate != null ? Convert.ToDateTime(updateDate.Value, CultureInfo.InvariantCulture) : null as DateTime?,
									RegistrationDate = registrationDate != null ? Convert.ToDateTime(registrationDate.Value, CultureInfo.InvariantCulture) : null as DateTime?,
									RegistrationSentDate = registrationSentDate != null ? Convert.ToDateTime(registrationSentDate.Value, CultureInfo.InvariantCulture) : null as DateTime?,
									ExpirationDate = expirationDate != null ? Convert.ToDateTime(expirationDate.Value, CultureInfo.InvariantCulture) : null as DateTime?,
									EndDate = endDate != null ? Convert.ToDateTime(endDate.Value, CultureInfo.InvariantCulture) : null as DateTime?
								};

				var firmId = ServiceManager.CurrentDataService.License.FirmId;

				// This updates the DataSet created from the DB with the values from the web service.
				foreach (var user in userDatas)
				{
					DataRow currentUser;
					if (!currentUsers.TryGetValue(user.Id, out currentUser))
					{
						currentUser = ds.NewRow();
					}

					currentUser.SetField(PortalUserEntity.FirmId, firmId);
					currentUser.SetField(PortalUserEntity.PortalUserKey, user.Id);

					// Text fields are written only when their element is present, so an absent
					// FirstName keeps the cached value.
					if (user.FirstName != null)
					{
						currentUser.SetField(PortalUserEntity.FirstName, user.FirstName ?? string.Empty);
					}

					if (user.LastName != null)
					{
						currentUser.SetField(PortalUserEntity.LastName, user.LastName ?? string.Empty);
					}

					if (user.Login != null)
					{
						currentUser.SetField(PortalUserEntity.Login, user.Login ?? string.Empty);
					}

					if (user.Email != null)
					{
						currentUser.SetField(PortalUserEntity.EmailAddress, user.Email ?? string.Empty);
					}

					if (user.LastModificationDate != null)
					{
						currentUser.SetField(PortalUserEntity.LastModificationDate, Convert.ToDateTime(user.LastModificationDate, CultureInfo.InvariantCulture));
					}

					// this is a "forced" override, but only when it's hard set to one of the two individual types, NOT 'default'
					if (Mode == GetPortalMode.Client || Mode == GetPortalMode.Staff)
					{
						// Staff mode always gives NetStaff. In client mode a user with an
						// ExpirationDate becomes TemporaryNetClient, otherwise NetClient.
						currentUser.SetField(PortalUserEntity.PortalUserTypeKey, Mode == GetPortalMode.Staff ? PortalUserType.NetStaff : user.ExpirationDate != null ? PortalUserType.TemporaryNetClient : PortalUserType.NetClient);
					}

					// Unlike the text fields, the dates are always written, and a missing element
					// clears the cached value to DBNull.
					if (user.EndDate != null)
					{
						currentUser.SetField(PortalUserEntity.EndDate, (DateTime)user.EndDate);
					}
					else
					{
						currentUser.SetField(PortalUserEntity.EndDate, DBNull.Value);
					}

					if (user.ExpirationDate != null)
					{
						currentUser.SetField(PortalUserEntity.ExpirationDate, (DateTime)user.ExpirationDate);
					}
					else
					{
						currentUser.SetField(PortalUserEntity.ExpirationDate, DBNull.Value);
					}

					if (user.RegistrationDate != null)
					{
						currentUser.SetField(PortalUserEntity.RegistrationDate, (DateTime)user.RegistrationDate);
					}
					else
					{
						currentUser.SetField(PortalUserEntity.RegistrationDate, DBNull.Value);

					}

					if (user.RegistrationSentDate != null)
					{
						currentUser.SetField(PortalUserEntity.RegistrationSentDate, (DateTime)user.RegistrationSentDate);
					}
					else
					{
						currentUser.SetField(PortalUserEntity.RegistrationSentDate, DBNull.Value);
					}

					// New rows from NewRow stay detached until added here; existing rows were
					// already changed in place.
					if (currentUser.RowState == DataRowState.Detached)
					{
						ds.Rows.Add(currentUser);
					}
				}
			}
			catch (XmlException ex)
			{
				// Only XmlException is handled here. If XElement.Parse itself failed, xml is still
				// null and AdditionalMessage is empty.
				var status = new PortalOperationStatusChangedEventArgs { Message = StringFormatter.Format(IntegrationStrings.PortalUserPortalOperation_CouldNotReadPortalInformation, Mode.GetEnumDescription()), Exception = ex, AdditionalMessage = xml == null ? string.Empty : xml.ToString() };
				AbortOperation(status);
				return;
			}

			InvokeNextStepAsync();
		}

		#endregion

		/// <summary>
		/// Last step of the chain; reports a successful cache update through EndOperation.
		/// </summary>
		private void Complete()
		{
			EndOperation(new PortalOperationStatusChangedEventArgs { Message = IntegrationStrings.PortalUserPortalOperation_PortalUserCacheUpdatedSuccessfully });
		}

		protected override void Dispose(bool disposing)
		{
			// Guards against repeated Dispose calls so the base cleanup runs once.
			if (_disposed)
			{
				return;
			}

			base.Dispose(disposing);

			_disposed = true;
		}
	}
}
