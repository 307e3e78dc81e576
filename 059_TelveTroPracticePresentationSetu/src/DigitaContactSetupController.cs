/*
 * Drives the integration status bar and the link lifecycle for one contact or client record on a
 * setup screen. The host supplies the current DataRow through GetLocalData, and CurrentEntity
 * rebuilds a DigitaEntity from that row on each read, caching it in Entity, whose setter pushes a
 * default status. New, Edit, EditClient and BeginSynchronize each resolve a communication object
 * from the service locator, register callbacks and start it. ActiveCommunication tracks the latest
 * started communication, so callbacks for another row or a superseded communication are ignored.
 * Successful results are applied through ApplyChanges or deferred until the View panel is clicked,
 * and Status and StatusText changes reach the bound view through PropertyChanged.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common.DataService;
using TelveTro.Common.Security;
using TelveTro.Practice.Integration.Digita;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.Practice.Presentation.Setup
{
    public class DigitaContactSetupController : IDigitaController, System.ComponentModel.INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Forwards the child's property name, then rebuilds the related entities of the current
        /// entity from ClientContacts.List. Each read of CurrentEntity re-evaluates the local row,
        /// so the entity being cleared is the one cached in Entity.
        /// </summary>
        private void Child_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged(e.PropertyName);
            
            CurrentEntity.RelatedEntities.Clear();
            // Drops the current record and keeps the first item for each Id. For example, list Ids
            // 5, 7, 7, 9 with current LocalId 5 yield related entities for 7 and 9.
            foreach (var client in ClientContacts.List.Where(x => x.Id != CurrentEntity.LocalId).GroupBy(x => x.Id).Select(x => x.First()))
                CurrentEntity.RelatedEntities.Add(GetEntity(client.Id));
        }

        /// <summary>
        /// Looks the contact up by primary key in the Contact table of the current row's DataSet.
        /// It returns Empty when there is no local row or no such contact. An unlinked contact
        /// (empty Guid) becomes a local-only entity, and a linked one carries its related contacts
        /// that are linked too. Its type comes from metadata here, whereas CreateEntity parses the
        /// entity_KEY column.
        /// </summary>
        private DigitaEntity GetEntity(int localId)
        {
            var localData = GetLocalData();
            if (localData == null) return DigitaEntity.Empty;
            var row = localData.Table.DataSet.Tables["Contact"].Rows.Find(localId);
            if (row != null)
            {
                using (var contactBO = new ContactBO(row))
                {
                    if (contactBO.DigitaEntityId == Guid.Empty)
                        return new DigitaEntity(contactBO.LocalId);
                    var entities = contactBO.GetRelatedContacts()
                        .Where(c => c.DigitaEntityId != Guid.Empty)
                        .Select(c => new DigitaEntity(c.DigitaEntityId, c.LocalId, DigitaEntity.GetEntityTypeFromMetadata(c.DigitaMetadata), c.DigitaMetadata));
                    return new DigitaEntity(contactBO.DigitaEntityId, contactBO.LocalId, DigitaEntity.GetEntityTypeFromMetadata(contactBO.DigitaMetadata), contactBO.DigitaMetadata).SetRelatedEntities(entities);
                }
            }
            return DigitaEntity.Empty;
        }

        /// <summary>
        /// Returns true straight away when integration is off, so the caller carries on with a
        /// purely local record. Otherwise the result is whatever the callbacks have set in success
        /// by the time Start returns.
        /// </summary>
        public bool New()
        {
            if (!CheckIntegrationIsOn())
                return true;
            var success = false;
            Services.GetInstance<IDigitaCommunicationForNew>()
                .ForEntity(CurrentEntity)
                .WithParentDialog(GetParentDialog)
                .WithLocalData(CurrentDataRow)
                .WhenStarted(message =>
                {
                    // A record being created starts as not linked until a successful result is
                    // applied.
                    UpdateStatus(DigitaEntityStatus.EntityNotLinked, message);
                    ActiveCommunication = message;
                })
                .WhenEnded(message =>
                {
                    if (ActiveCommunication == message)
                        ActiveCommunication = null;
                })
                .WhenFailed(message =>
                {
                    success = false;
                    UpdateStatus(DigitaEntityStatus.Error, message);
                })
                .WhenSuccessful(message =>
                {
                    // Both guards discard results that belong to another row or to a communication
                    // that has since been replaced.
                    if (CurrentDataRow != message.LocalData) return;
                    if (ActiveCommunication != message) return;
                    ApplyChanges(message);
                    success = true;
                })
                .WhenEntityIsOutOfDate(entity =>
                {
                    if (OnEntityOutOfDate != null) OnEntityOutOfDate(entity.LocalId);
                })
                .Start();
            return success;
        }

        /// <summary>
        /// Targets the current entity when its LocalId matches, otherwise the related entity with
        /// that LocalId. It returns false when neither exists.
        /// </summary>
        public bool Edit(int localId)
        {
            if (!CheckIntegrationIsOn())
                return true;
            var entity = CurrentEntity.LocalId == localId ? CurrentEntity : CurrentEntity.RelatedEntities.FirstOrDefault(x => x.LocalId == localId);
            if (entity == null || entity == DigitaEntity.Empty)
                return false;
            var success = false;
            Services.GetInstance<IDigitaCommunicationForEdit>()
                .ForEntity(entity)
                .WithParentDialog(GetParentDialog)
                .WithLocalData(CurrentDataRow)
                .WhenStarted(message =>
                {
                    ActiveCommunication = message;
                })
                .WhenEnded(message =>
                {
                    if (ActiveCommunication == message)
                        ActiveCommunication = null;
                })
                .WhenFailed(message =>
                {
                    UpdateStatus(DigitaEntityStatus.Error, message);
                })
                .WhenSuccessful(message =>
                {
                    if (CurrentDataRow != message.LocalData) return;
                    if (ActiveCommunication != message) return;
                    success = true;
                    // After a remote edit succeeds, a synchronization pulls the changed data back
                    // into the local row.
                    BeginSynchronize();
                })
                .WhenEntityIsOutOfDate(entity_ => { if (OnEntityOutOfDate != null) OnEntityOutOfDate(entity_.LocalId); })
                .Start();
            return success;
        }

        private bool CheckIntegrationIsOn()
        {
            return Services.GetInstance<IDigitaClient>().IntegrationEnabled;
        }

        /// <summary>
        /// Unlike Edit, this returns true once the communication is started, whatever its outcome.
        /// </summary>
        public bool EditClient()
        {
            if (!CheckIntegrationIsOn())
                return true;
            var entity = CurrentEntity;
            if (entity == DigitaEntity.Empty) 
                return false;
            Services.GetInstance<IDigitaCommunicationForEdit>()
                .ForEntity(entity)
                .WithParentDialog(GetParentDialog)
                .WithLocalData(CurrentDataRow)
                .WhenStarted(message =>
                {
                    ActiveCommunication = message;
                })
                .WhenEnded(message =>
                {
                    if (ActiveCommunication == message)
                        ActiveCommunication = null;
                })
                .WhenFailed(message =>
                {
                    UpdateStatus(DigitaEntityStatus.Error, message);
                })
                .WhenSuccessful(message =>
                {
                    if (CurrentDataRow != message.LocalData) return;
                    if (ActiveCommunication != message) return;
                    BeginSynchronize();
                })
                .WhenEntityIsOutOfDate(entity_ => { if (OnEntityOutOfDate != null) OnEntityOutOfDate(entity_.LocalId); })
                .Start();
            return true;
        }

        /// <summary>
        /// Runs only when integration is on and the current entity is linked with a known type. The
        /// caller also needs edit rights: clients need all four privileges plus office rights for
        /// both privilege pairs, while contacts are checked through Contact.HasOfficeEditRights.
        /// Any failed check sets SynchronizationDisabled.
        /// </summary>
        public void BeginSynchronize()
        {
            if (!CheckIntegrationIsOn())
                return;
            if (CurrentEntity == DigitaEntity.Empty || CurrentEntity.EntityType == EntityType.None)
                return;

            if (IsClient)
            {
                if (!ServiceManager.CurrentAuthorization.Privileges.HasAllRoles(new Privilege[] { Privileges.CSP_Data_Client_Edit, Privileges.CSP_Data_Client_Main_Edit, Privileges.CSP_Data_Client_Contact, Privileges.CSP_Data_Contact_Client_Edit }))
                {
                    UpdateStatus(DigitaEntityStatus.SynchronizationDisabled);
                    return;
                }

                // The as-cast yields null when the column holds DBNull or a non-int value, and
                // that null is passed to the office check.
                var officeKey = CurrentDataRow["office_KEY"] as int?;
                if (!Staff.HasOfficeRights(ServiceManager.CurrentAuthorization, Privileges.CSP_Data_Client_Edit_MOSS,
                    Privileges.CSP_Data_Client_Edit_MOSO, () => officeKey) ||
                   !Staff.HasOfficeRights(ServiceManager.CurrentAuthorization, Privileges.CSP_Data_Contact_Client_Edit_MOSS,
                    Privileges.CSP_Data_Contact_Client_Edit_MOSO, () => officeKey))
                {
                    UpdateStatus(DigitaEntityStatus.SynchronizationDisabled);
                    return;
                }
            }
            else if (!Contact.HasOfficeEditRights(ServiceManager.CurrentDataService, GetLocalData()))
            {
                UpdateStatus(DigitaEntityStatus.SynchronizationDisabled);
                return;
            }

            // Skips starting a second synchronization for the same row while one is still active.
            if (ActiveCommunication is IDigitaCommunicationForSynchronize && CurrentDataRow == ActiveCommunication.LocalData)
                return;

            Services.GetInstance<IDigitaCommunicationForSynchronize>().SetParent(this);
            Services.GetInstance<IDigitaCommunicationForSynchronize>()
                .ForEntity(CurrentEntity)
                .WithParentDialog(GetParentDialog)
                .WithLocalData(CurrentDataRow)
                .WhenStarted(message =>
                {
                    UpdateStatus(DigitaEntityStatus.EntityUpdating, message);
                    ActiveCommunication = message;
                })
                .WhenEnded(message =>
                {
                    if (ActiveCommunication == message)
                        ActiveCommunication = null;
                })
                .WhenFailed(message =>
                {
                    UpdateStatus(DigitaEntityStatus.Error, message);
                })
                .WhenEntityDoesNotExist(_PromptToUnlinkEntity)
                .WhenUserInteractionIsRequired(message =>
                {
                })
                .WhenShowingUserInteraction(action =>
                {
                    // Interaction actions raised by the communication are marshalled onto the
                    // View's UI thread.
                    InvokeOnUIThread(() => action());
                })
                .WhenSuccessful(message =>
                {
                    if (CurrentDataRow != message.LocalData) return;
                    if (ActiveCommunication != message) return;
                    // There are three outcomes. No changes marks the entity as updated. Changes
                    // that must not be applied disable synchronization. Changes to apply are
                    // either applied at once or deferred behind a prompt.
                    if (message.HasChanges())
                    {
                        InvokeOnUIThread(() =>
                        {
                            if (message.ShouldApplyChanges())
                            {
                                if (message.ShouldPromptToApplyChanges()) _PromptToUpdateData(message);
                                else ApplyChanges(message);
                            }
                            else
                            {
                                UpdateStatus(DigitaEntityStatus.SynchronizationDisabled, message);
                            }
                        });
                    }
                    else
                    {
                        UpdateStatus(DigitaEntityStatus.EntityUpdated, message);
                    }
                })
                .WhenEntityIsOutOfDate(entity =>
                {
                    // The out-of-date callback is marshalled to the UI thread because it may be
                    // raised off it.
                    if (OnEntityOutOfDate == null) return;
                    InvokeOnUIThread(() => OnEntityOutOfDate(entity.LocalId));
                })
                .Start();
        }

        /// <summary>
        /// Only shows the EntityDeleted status; the link itself is left untouched here.
        /// </summary>
        private void _PromptToUnlinkEntity(IDigitaCommunicationForSynchronize message)
        {
            UpdateStatus(DigitaEntityStatus.EntityDeleted, message);
        }

        /// <summary>
        /// Shows UpdateAvailable, reports the entity as out of date and parks the apply step until
        /// the next click on the View panel.
        /// </summary>
        private void _PromptToUpdateData(IDigitaCommunicationForSynchronize message)
        {
            UpdateStatus(DigitaEntityStatus.UpdateAvailable, message);
            message.OnEntityOutOfDate(message.Entity);
            InvokeWhenPanelClicked(() =>
            {
                if (CurrentDataRow != message.LocalData) return;
                // Still applies when no communication is active, for example after the
                // synchronization has ended. It refuses only when a different one is running.
                if (ActiveCommunication != message && ActiveCommunication != null) return;
                if (!message.PromptToApplyChanges()) return;
                ApplyChanges(message);
                UpdateStatus(DigitaEntityStatus.EntityUpdated, message);
            });
        }

        /// <summary>
        /// For a client, new contacts are created first, then the client fields and each related
        /// contact are updated. Obsolete contacts are then removed and engagements adjusted. A
        /// contact record only updates its own row.
        /// </summary>
        protected virtual void ApplyChanges(IDigitaCommunication communication)
        {
            UpdateStatus(DigitaEntityStatus.EntityUpdating, communication);
            if (IsClient)
            {
                communication.CreateNewContacts(communication.EntityData, communication.ServiceProviderId);

                using (var item = new ClientBO(CurrentDataRow))
                    ApplyChangesToClient(communication.EntityData, item);

                foreach (var entity in communication.EntitiesData)
                {
                    // Each related entity's contact row is found by its LocalId in the Contact
                    // table of the same DataSet.
                    using (var item = new ContactBO(CurrentDataRow.Table.DataSet.Tables["Contact"].Rows.Find(entity.Entity.LocalId)))
                        ApplyChangesToContact(entity, item);
                }

                communication.RemoveObsoleteContacts(communication.EntityData);

                ApplyChangesToClientEngagements(communication.EntityData);
            }
            else
            {
                using (var item = new ContactBO(CurrentDataRow))
                    ApplyChangesToContact(communication.EntityData, item);
            }
            // The host is notified of modified data before the client's out-of-date flag is
            // cleared.
            if (OnDataModified != null) OnDataModified();
            if (IsClient)
            {
                using (var item = new ClientBO(CurrentDataRow))
                    item.DigitaOutOfDate = false;
            }
            ViewImportExceptions(communication);
            UpdateStatus(DigitaEntityStatus.EntityLastUpdated, communication);
        }

        private static void ViewImportExceptions(IDigitaCommunication communication)
        {
            if (communication != null) communication.ViewImportExceptions();
        }

        /// <summary>
        /// Clears the stored entity id and resets Entity to Empty. The Entity setter posts its own
        /// not-linked text, which the final call replaces with the communication's message.
        /// </summary>
        protected void Unlink(IDigitaCommunication communication)
        {
            UpdateStatus(DigitaEntityStatus.EntityUpdating, communication);
            if (IsClient) RemoveIntegratedEntityId(new ClientBO(CurrentDataRow));
            else RemoveIntegratedEntityId(new ContactBO(CurrentDataRow));
            Entity = DigitaEntity.Empty;
            if (OnDataModified != null) OnDataModified();
            UpdateStatus(DigitaEntityStatus.EntityNotLinked, communication);
        }

        protected virtual void ApplyChangesToContact(DigitaEntityDataModel entityData, ContactBO contactBO)
        {
            // new Guid(string) throws FormatException when the entity Id is not a valid GUID
            // string. The contact gets its id and metadata before the field copy.
            contactBO.DigitaEntityId = new Guid(entityData.Entity.Id);
            contactBO.DigitaMetadata = entityData.Entity.RawMetadata;
            entityData.CopyToLocalData(contactBO);
        }

        protected virtual void ApplyChangesToClient(DigitaEntityDataModel entityData, ClientBO clientBO)
        {
            // For a client, the fields are copied first, and the id and metadata go onto the
            // client's own Contact.
            entityData.CopyToLocalData(clientBO);
            clientBO.Contact.DigitaEntityId = new Guid(entityData.Entity.Id);
            clientBO.Contact.DigitaMetadata = entityData.Entity.RawMetadata;
        }

        /// <summary>
        /// Acts only when IsActive is explicitly false; null or true leaves engagements alone.
        /// </summary>
        private void ApplyChangesToClientEngagements(DigitaEntityDataModel entityData)
        {
            if (!entityData.IsActive.HasValue || entityData.IsActive.Value)
                return;

            // For example, client_KEY 42 gives "ClientKey = 42 AND EngagementStatusKey = 1" with
            // the real column names. Each matching Engagement row is set to status key 2.
            // InvariantCulture keeps the numbers free of culture formatting.
            var query = string.Format(CultureInfo.InvariantCulture, "{0} = {1} AND {2} = {3}",
                EngagementEntity.ClientKey, (int)CurrentDataRow["client_KEY"],
                EngagementEntity.EngagementStatusKey, 1);

            foreach (var row in CurrentDataRow.Table.DataSet.Tables["Engagement"].Select(query))
            {
                row[EngagementEntity.EngagementStatusKey] = 2;
            }
        }

        protected static void RemoveIntegratedEntityId(ClientBO clientBO)
        {
            RemoveIntegratedEntityId(clientBO.Contact);
        }

        protected static void RemoveIntegratedEntityId(ContactBO contactBO)
        {
            contactBO.DigitaEntityId = Guid.Empty;
        }

        /// <summary>
        /// Recomputed on every read and has side effects: it may replace Entity, which changes
        /// Status and StatusText. With integration off, an unlinked record gives Empty, while a
        /// linked one is still built so its link stays visible.
        /// </summary>
        public DigitaEntity CurrentEntity
        {
            get
            {
                var localData = GetLocalData();

                if (localData == null)
                    Entity = DigitaEntity.Empty;
                else if (IsClient)
                {
                    using (var clientBO = new ClientBO(localData))
                    {
                        if (!CheckIntegrationIsOn() && clientBO.Contact.DigitaEntityId == Guid.Empty)
                            Entity = DigitaEntity.Empty;
                        else
                            CreateEntity(localData.RowState, clientBO.Contact);
                        Entity.KnownAsClient = true;
                    }
                }
                else
                {
                    using (var contactBO = new ContactBO(localData))
                    {
                        if (!CheckIntegrationIsOn() && contactBO.DigitaEntityId == Guid.Empty)
                            Entity = DigitaEntity.Empty;
                        else
                            CreateEntity(localData.RowState, contactBO);
                        Entity.KnownAsClient = false;
                    }
                }
                return Entity;
            }
        }

        /// <summary>
        /// Decides by table name, so GetLocalData must return a non-null row here.
        /// </summary>
        private bool IsClient
        {
            get { return GetLocalData().Table.TableName == "Client"; }
        }

        private DigitaEntity Entity
        {
            get { return _Entity; }
            // Fires only when the reference changes. Empty or unintegrated entities show
            // EntityNotLinked, and others show EntityUpdated.
            set
            {
                if (_Entity != value)
                {
                    _Entity = value;
                    NotifyPropertyChanged("Entity");
                    if (value == DigitaEntity.Empty || !value.IsIntegrated)
                    {
                        UpdateStatus(DigitaEntityStatus.EntityNotLinked);
                        return;
                    }
                    UpdateStatus(DigitaEntityStatus.EntityUpdated);
                }
            }
        }

        private DataRow CurrentDataRow
        {
            get { return GetLocalData(); }
        }

        /// <summary>
        /// Rebuilds only when there is no cached entity or its LocalId differs, so repeated reads
        /// for the same row keep the cached entity. An unlinked new (Added) row gets a local-only
        /// entity, a linked row a full one, and an unlinked saved row gets Empty.
        /// </summary>
        private void CreateEntity(DataRowState rowState, ContactBO contactBO)
        {
            if (Entity == null || Entity.LocalId != contactBO.LocalId)
            {
                if (contactBO.DigitaEntityId == Guid.Empty && rowState == DataRowState.Added)
                {
                    Entity = new DigitaEntity(contactBO.LocalId);
                }
                else if (contactBO.DigitaEntityId != Guid.Empty)
                {
                    var entities = contactBO.GetRelatedContacts()
                        .Where(c => c.DigitaEntityId != Guid.Empty)
                        .Select(c => new DigitaEntity(c.DigitaEntityId, c.LocalId, DigitaEntity.GetEntityTypeFromMetadata(c.DigitaMetadata), c.DigitaMetadata));
                    // Enum.Parse accepts the entity_KEY value as either a member name or its
                    // numeric value.
                    Entity = new DigitaEntity(contactBO.DigitaEntityId, contactBO.LocalId, (EntityType)Enum.Parse(typeof (EntityType), CurrentDataRow["entity_KEY"].ToString()), contactBO.DigitaMetadata).SetRelatedEntities(entities);
                }
                else
                {
                    Entity = DigitaEntity.Empty;
                }
            }
        }

        /// <summary>
        /// Runs the last deferred action. The action stays stored, so later clicks run it again.
        /// </summary>
        private void ViewOnClick(object sender, EventArgs eventArgs)
        {
            if (_InvokeWhenPanelClicked != null)
            {
                _InvokeWhenPanelClicked();
            }
        }

        /// <summary>
        /// Services is assigned before Entity because the Entity setter calls UpdateStatus, which
        /// resolves IDigitaClient. _Entity starts as null, so assigning Empty always fires the
        /// not-linked status.
        /// </summary>
        public DigitaContactSetupController(IServiceLocator services)
        {
            Services = services;
            Entity = DigitaEntity.Empty;
            ActiveCommunication = null;
            View = new DigitaUIBar().ForController(this);
            Services.GetInstance<IDigitaClient>().IntegrationOptionsChanged += DigitaContactSetupController_IntegrationOptionsChanged;
            View.Click += ViewOnClick;
        }

        /// <summary>
        /// The starting status is IntegrationDisabled until the first UpdateStatus.
        /// </summary>
        private DigitaEntityStatus _Status = DigitaEntityStatus.IntegrationDisabled;
        private DigitaEntity _Entity;
        private ClientContacts _ClientContacts;
        private string _StatusText;
        private Action _InvokeWhenPanelClicked;

        public DigitaUIBar View { get; private set; }
        /// <summary>
        /// While integration is off, the getter reports IntegrationDisabled whatever value is
        /// stored. The setter raises a change only for a new value.
        /// </summary>
        public DigitaEntityStatus Status
        {
            get
            {
                if (!CheckIntegrationIsOn())
                    return DigitaEntityStatus.IntegrationDisabled;
                return _Status;
            }
            protected set
            {
                if (value != _Status)
                {
                    _Status = value;
                    NotifyPropertyChanged("Status");
                }
            }
        }
        public string StatusText
        {
            get
            {
                // While integration is off, the text is produced afresh from the client on each
                // read instead of the stored value.
                if (!CheckIntegrationIsOn())
                    return Services.GetInstance<IDigitaClient>().GetStatusText(Status, Entity);
                return _StatusText;
            }
            protected set
            {
                if (value != _StatusText)
                {
                    _StatusText = value;
                    NotifyPropertyChanged("StatusText");
                }
            }
        }

        /// <summary>
        /// Must be set, through WithLocalData or directly, before CurrentEntity, IsClient or any
        /// operation is used.
        /// </summary>
        public Func<DataRow> GetLocalData { get; set; }
        public Func<IWin32Window> GetParentDialog { get; set; }
        public Action<int> OnEntityOutOfDate { get; set; }
        public Action OnDataModified { get; set; }

        private IServiceLocator Services { get; set; }
        /// <summary>
        /// Holds the most recently started communication and is cleared only when that same one
        /// ends. Result callbacks compare against it.
        /// </summary>
        private IDigitaCommunication ActiveCommunication { get; set; }

        public ClientContacts ClientContacts
        {
            get { return _ClientContacts; }
            set
            {
                if (_ClientContacts != value)
                {
                    if (value != null) value.PropertyChanged -= Child_PropertyChanged;
                    _ClientContacts = value;
                    if (value != null) value.PropertyChanged += Child_PropertyChanged;

                    // Raising "List" right away rebuilds the related entities from the new list.
                    Child_PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("List"));
                    NotifyPropertyChanged("ClientContacts");
                }
            }
        }

        public DigitaContactSetupController WithLocalData(Func<DataRowView> getLocalData)
        {
            // Unwraps the DataRowView to its DataRow and passes a null view through as null.
            GetLocalData = () =>
            {
                var dataRow = getLocalData();
                return dataRow == null ? null : dataRow.Row;
            };
            return this;
        }

        public DigitaContactSetupController WithLocalData(Func<DataRow> getLocalData)
        {
            GetLocalData = getLocalData;
            return this;
        }

        public DigitaContactSetupController WithParentDialog(Func<IWin32Window> getParentDialog)
        {
            GetParentDialog = getParentDialog;
            return this;
        }

        public DigitaContactSetupController WithClientContacts(ClientContacts clientContacts)
        {
            ClientContacts = clientContacts;
            return this;
        }

        public DigitaContactSetupController WhenEntityIsOutOfDate(Action<int> entityOutOfDate)
        {
            OnEntityOutOfDate = entityOutOfDate;
            return this;
        }

        public DigitaContactSetupController WhenDataIsModified(Action dataModified)
        {
            OnDataModified = dataModified;
            return this;
        }

        /// <summary>
        /// Text comes from the client and reflects the cached Entity.
        /// </summary>
        public void UpdateStatus(DigitaEntityStatus status)
        {
            Status = status;
            StatusText = Services.GetInstance<IDigitaClient>().GetStatusText(status, Entity);
        }

        /// <summary>
        /// Text comes from the communication's message for the given status.
        /// </summary>
        public void UpdateStatus(DigitaEntityStatus status, IDigitaCommunication communication)
        {
            Status = status;
            StatusText = communication.GetStatusTextFromMessage(status);
        }

        /// <summary>
        /// Re-raises both properties so bound views re-read them against the new integration flag,
        /// then tries to synchronize.
        /// </summary>
        private void DigitaContactSetupController_IntegrationOptionsChanged(object sender, EventArgs e)
        {
            NotifyPropertyChanged("Status");
            NotifyPropertyChanged("StatusText");
            BeginSynchronize();
        }

        /// <summary>
        /// Off the UI thread with a created handle, the call is queued with BeginInvoke and does
        /// not wait. In every other case, including before the handle exists, it runs inline.
        /// </summary>
        private void InvokeOnUIThread(MethodInvoker method)
        {
            if (View.IsHandleCreated && View.InvokeRequired)
                View.BeginInvoke(method);
            else method();
        }

        /// <summary>
        /// Holds a single action, and a later call replaces the previous one.
        /// </summary>
        private void InvokeWhenPanelClicked(Action method)
        {
            _InvokeWhenPanelClicked = method;
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null) PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the explicit Dispose path detaches the integration-options and click handlers. The
        /// finalizer path does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                Services.GetInstance<IDigitaClient>().IntegrationOptionsChanged -= DigitaContactSetupController_IntegrationOptionsChanged;
                View.Click -= ViewOnClick;
            }
        }

        ~DigitaContactSetupController()
        {
            Dispose(false);
        }
    }
}
