/*
 * Base for one Digita communication against a single entity, configured through fluent With and
 * When setters that store values and callbacks on the same instance and return it for chaining.
 * Derived types implement Start and read these callbacks and the Message result. The contact
 * helpers edit the DataSet that owns LocalData, so LocalData must be set before them, and Entity
 * must be set before adding contact links or viewing import exceptions. Each instance keeps its
 * own import exception log for the whole run.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Principal;
using System.Windows.Forms;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using Digita.Integration.Client.ImportLog;
using Digita.Integration.Common.Messages;
using Digita.Integration.Core;
using Digita.Integration.Framework;
using Digita.Integration.Framework.Base.Messages;
using IntegrationContext = Digita.Integration.Core.Integration;

namespace TelveTro.Practice.Integration.Digita
{
	public abstract partial class DigitaCommunicationBase<TDigitaCommunicationType> : IDigitaCommunication<TDigitaCommunicationType>, IDigitaCommunication
	{
		/// <summary>
		/// Created once per instance and stamped with the application product name and the current
		/// Windows user.
		/// </summary>
		private readonly ImportExceptionLog importExceptionLog;
		
		public abstract void Start();
		
		public DigitaEntity Entity { get; set; }

		public ICollection<DigitaEntityDataModel> EntitiesData { get; private set; }

		public DataRow LocalData { get; set; }

		public Func<IWin32Window> GetParentDialog { get; set; }
		
		public DigitaEntityDataModel EntityData { get; set; }

		public Action<TDigitaCommunicationType> OnSuccess { get; set; }
		public Action<TDigitaCommunicationType> OnFailure { get; set; }
		public Action<TDigitaCommunicationType> OnStart { get; set; }
		public Action<TDigitaCommunicationType> OnEnd { get; set; }
		public Action<TDigitaCommunicationType> OnUserInteractionRequired { get; set; }
		public Action<Action> OnShowingUserInteraction { get; set; }
		public Action<DigitaEntity> OnEntityOutOfDate { get; set; }
		public Action<TDigitaCommunicationType> OnEntityNotExisting { get; set; }
		
		internal MessageBase Message { get; set; }

		/// <summary>
		/// Reads through Message, which starts null, so a result message must be assigned before
		/// this is read.
		/// </summary>
		public string ServiceProviderId => Message.ServiceProviderId;

		protected ImportExceptionLog ImportExceptionLog => importExceptionLog;

		protected DigitaCommunicationBase()
		{
			OnSuccess = null;
			OnFailure = null;
			OnStart = null;
			OnEnd = null;
			OnUserInteractionRequired = null;
			LocalData = null;
			GetParentDialog = null;
			Message = null;
			importExceptionLog = new ImportExceptionLog
			{
				SourceDomain = Application.ProductName,
				User = WindowsIdentity.GetCurrent().Name
			};
			
			// Starts empty and cannot be replaced from outside, so callers add to this list
			// without a null check.
			EntitiesData = new List<DigitaEntityDataModel>();
		}

		/// <summary>
		/// Each fluent setter only assigns and returns this instance, so a later call to the same
		/// setter overwrites the earlier value.
		/// </summary>
		public IDigitaCommunication<TDigitaCommunicationType> ForEntity(DigitaEntity entity)
		{
			Entity = entity;
			return this;
		}

		public IDigitaCommunication<TDigitaCommunicationType> WithLocalData(DataRow localData)
		{
			LocalData = localData;
			return this;
		}

		public IDigitaCommunication<TDigitaCommunicationType> WithParentDialog(Func<IWin32Window> getParentDialog)
		{
			GetParentDialog = getParentDialog;
			return this;
		}

		public IDigitaCommunication<TDigitaCommunicationType> WithData(DigitaEntityDataModel entityData)
		{
			EntityData = entityData;
			return this;
		}

		public IDigitaCommunication<TDigitaCommunicationType> WhenSuccessful(Action<TDigitaCommunicationType> onSuccess)
		{
			OnSuccess = onSuccess;
			return this;
		}

		public IDigitaCommunication<TDigitaCommunicationType> WhenFailed(Action<TDigitaCommunicationType> onFailure)
		{
			OnFailure = onFailure;
			return this;
		}

		public IDigitaCommunication<TDigitaCommunicationType> WhenStarted(Action<TDigitaCommunicationType> onStart)
		{
			OnStart = onStart;
			return this;
		}

		public IDigitaCommunication<TDigitaCommunicationType> WhenEnded(Action<TDigitaCommunicationType> onEnd)
		{
			OnEnd = onEnd;
			return this;
		}

		public IDigitaCommunication<TDigitaCommunicationType> WhenUserInteractionIsRequired(Action<TDigitaCommunicationType> onUserInteractionRequired)
		{
			OnUserInteractionRequired = onUserInteractionRequired;
			return this;
		}

		public IDigitaCommunication<TDigitaCommunicationType> WhenEntityIsOutOfDate(Action<DigitaEntity> onEntityOutOfDate)
		{
			OnEntityOutOfDate = onEntityOutOfDate;
			return this;
		}

		public IDigitaCommunication<TDigitaCommunicationType> WhenEntityDoesNotExist(Action<TDigitaCommunicationType> onEntityNotExisting)
		{
			OnEntityNotExisting = onEntityNotExisting;
			return this;
		}

		public IDigitaCommunication<TDigitaCommunicationType> WhenShowingUserInteraction(Action<Action> onShowingUserInteraction)
		{
			OnShowingUserInteraction = onShowingUserInteraction;
			return this;
		}

		public string GetStatusTextFromMessage(DigitaEntityStatus status)
		{
			return DigitaClient.GetStatusText(status, Entity, Message);
		}

		public bool HasImportExceptions()
		{
			return importExceptionLog.Exceptions.Count > 0;
		}

		/// <summary>
		/// The entity is registered with the service manager before the summary opens;
		/// GetParentDialog is invoked here, at call time, and must be set.
		/// </summary>
		public void ViewImportExceptions()
		{
			IntegrationContext.Instance.EntityServiceManager.SetEntity(Entity.Id, Entity.EntityType.ToIntegrationEntityType());
			IntegrationContext.Instance.EntityServiceManager.ShowImportExceptionSummary(importExceptionLog, GetParentDialog());
		}

		/// <summary>
		/// For each obsolete contact id, deletes the active link row that joins it to this entity's
		/// local id; ids with no such link are skipped.
		/// </summary>
		public void RemoveObsoleteContacts(DigitaEntityDataModel entity)
		{
			var dataset = LocalData.Table.DataSet;
			
			foreach (var childContactKey in entity.ObsoleteContactIds)
			{
				var obsoleteContactId = childContactKey;
				_RemoveAdditionalContactRow(obsoleteContactId, entity.Entity.LocalId, dataset);
			}
		}
		
		/// <summary>
		/// Deleted and detached rows are skipped, since reading current values from a deleted row
		/// throws.
		/// </summary>
		private IEnumerable<DataRow> _ActiveRows(DataTable table)
		{
			return table.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted && r.RowState != DataRowState.Detached);
		}

		
		private void _RemoveAdditionalContactRow(int childContactKey, int parentContactKey, DataSet dataSet)
		{
			// A row matches only when both the child and the parent key are equal.
			var additionalContactRow = _ActiveRows(dataSet.Tables["Additional_Contact"]).FirstOrDefault(r =>
				r[AdditionalContactEntity.ChildContactKey].Equals(childContactKey) &&
				r[AdditionalContactEntity.ParentContactKey].Equals(parentContactKey));
			
			if (additionalContactRow != null)
			{
				// Delete marks the row for removal when the DataSet is saved, or drops it at once
				// if it was only added and never saved.
				additionalContactRow.Delete();	
			}
			
		}

		public void CreateNewContacts(DigitaEntityDataModel entity, string serviceProviderId)
		{
			var dataset = LocalData.Table.DataSet;
			
			// Add all contacts that do not exist in the local machine and make them local
			var newDigitaContacts = entity.Contacts.Union(new[] { entity.PreferredContact }).Where(e =>
					e != null && e.Entity.LocalId == 0);
			
			foreach (var newContact in newDigitaContacts)
			{
					// Guid.Parse throws FormatException when the Digita id is not a GUID.
					var id = Guid.Parse(newContact.Entity.Id);
					
					var contactRow = _GetContact(dataset, id);
					
					_CreateAdditionalContact(contactRow, dataset);
					
					// Merge with DPA 
					_CopyToDPA(contactRow, newContact, serviceProviderId);
					
			}
		}

		/// <summary>
		/// Returns a row inside the given DataSet for the Digita id: an existing stored contact is
		/// merged in and then located there, otherwise a default standalone contact row is added.
		/// </summary>
		protected DataRow _GetContact(DataSet dataset, Guid digitaId)
		{
			// Search DPA first
			var digitaContacts = ServiceManager.CurrentDataService.Get("Contact", null, NameValuePair.Build(ContactEntity.DigitaEntityId.ColumnName, digitaId));
			
			var contactRow = digitaContacts.Tables["Contact"].Rows.Cast<DataRow>().FirstOrDefault();

			if (contactRow == null)
			{
				contactRow = ContactEntity.Instance.AddDefaultContactRow(ServiceManager.CurrentDataService, dataset, ContactType.Standalone, null);
			}
			else
			{
				dataset.Merge(digitaContacts);
				// The row is taken from the local DataSet after the merge, not from the query
				// result, so later edits land in the DataSet that will be saved.
				contactRow = dataset.Tables["Contact"].Rows.Cast<DataRow>().FirstOrDefault(r => r[ContactEntity.DigitaEntityId.ColumnName].Equals(digitaId));
			}

			return contactRow;
		}

		/// <summary>
		/// Links the contact as a child of the current Entity unless an active link already exists,
		/// so repeated calls never add a duplicate; it returns contactRow unchanged.
		/// </summary>
		protected DataRow _CreateAdditionalContact(DataRow contactRow, DataSet dataset)
		{
			// Add Additional_Contact information
			var additionalContactRow =
				_ActiveRows(dataset.Tables["Additional_Contact"]).FirstOrDefault(r =>
					Entity.LocalId.Equals(r[AdditionalContactEntity.ParentContactKey]) &&
					contactRow["contact_KEY"].Equals(r[AdditionalContactEntity.ChildContactKey]));
 
			if (additionalContactRow == null)
			{
								
				var newAdditionalContact = dataset.Tables["Additional_Contact"].NewRow();
				newAdditionalContact[AdditionalContactEntity.ParentContactKey] = Entity.LocalId;
				newAdditionalContact[AdditionalContactEntity.ChildContactKey] = (int)contactRow["contact_KEY"];
				dataset.Tables["Additional_Contact"].Rows.Add(newAdditionalContact);	
			}
			
			return contactRow;
		}

		private object _parent;

		public object Parent
		{
			get
			{
				return _parent;
			}

			set
			{
				_parent = value;
			}
		}

		/// <summary>
		/// Sets the same field as the Parent property setter.
		/// </summary>
		public void SetParent(object parent)
		{
			_parent = parent;
		}
	}
}
