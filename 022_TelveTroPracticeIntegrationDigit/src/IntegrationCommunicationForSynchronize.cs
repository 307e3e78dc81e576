/*
 * Synchronizes a practice entity with Digita asynchronously. Start builds a broker message tagged
 * with a new Guid under "UniqueMessageIdentifier", attaches a metadata bundle, registers the
 * instance in a static list and begins synchronization. When the service manager's queue reports a
 * message, the handler pairs it with the waiting instance by that identifier, removes the
 * instance, marks the message read and raises the callbacks that fit the result. On success it
 * rebuilds the entity data and metadata for the subject and its integrated related entities. The
 * static list and the three event subscriptions are shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Digita.Integration.Client.ImportLog;
using Digita.Integration.Common.Xps.DomainModel;
using Digita.Integration.Core;
using Digita.Integration.Framework;
using Digita.Integration.Framework.Interfaces;
using Digita.Integration.Common.Messages;
using Digita.Integration.Common.Metadata;

namespace TelveTro.Practice.Integration.Digita
{
    using Integration = global::Digita.Integration.Core.Integration;

    public class IntegrationCommunicationForSynchronize : DigitaCommunicationBase<IDigitaCommunicationForSynchronize>, IDigitaCommunicationForSynchronize
    {
        /// <summary>
        /// Instances waiting for a queued response; an entry is removed when its response is
        /// matched and added again only if a response is still in progress after user interaction.
        /// </summary>
        static List<IntegrationCommunicationForSynchronize> Communications;

        public IntegrationCommunicationForSynchronize()
        {

            // Subscriptions happen once per process, on the first construction. Because the
            // handlers are instance methods, they stay bound to that first instance, so
            // EditDpmClient and ReImport act on that instance's Parent.
            if (Communications == null)
            {
                Communications = new List<IntegrationCommunicationForSynchronize>();
                Integration.Instance.EntityServiceManager.SynchronizationQueue.MessageAdded += new RepositoryUpdated(SynchronizationQueue_MessageAdded);
                Integration.Instance.EntityServiceManager.EditClient += new ImportData(EditDpmClient);
                Integration.Instance.EntityServiceManager.ReImport += new ImportData(ReImport);
            }
        }

        /// <summary>
        /// Parent must implement IDigitaController or the cast throws InvalidCastException.
        /// </summary>
        private void EditDpmClient(object sender, ImportDataEventArgs e)
        {
            ((IDigitaController)Parent).EditClient();
        }

        /// <summary>
        /// A re-import request from the service manager restarts synchronization through the parent
        /// controller.
        /// </summary>
        private void ReImport(object sender, ImportDataEventArgs e)
        {
            ((IDigitaController)Parent).BeginSynchronize();
        }


        /// <summary>
        /// A queued message with no matching waiting instance is left unread and ignored.
        /// </summary>
        void SynchronizationQueue_MessageAdded(object sender, MessageRepositoryEventArgs e)
        {
            var response = (IEntitySynchronizationData)Integration.Instance.EntityServiceManager.SynchronizationQueue.Get(e.Key);
            var message = Communications.Find((x) => x.Message["UniqueMessageIdentifier"] == response["UniqueMessageIdentifier"]);

            if (message == null)
                return;

            // Removal before dispatch means each response is handled once per registration.
            Communications.Remove(message);

            Integration.Instance.EntityServiceManager.SynchronizationQueue.MarkAsRead(e.Key);

            // Any result other than Success, NoChange or EntityNotFound, for example InProgress,
            // is treated as needing user interaction.
            if (response != null && response.Result != MessageResult.Success && response.Result != MessageResult.NoChange && response.Result != MessageResult.EntityNotFound)
            {
                // iterate through any subscribers and call the event
                if (message.OnUserInteractionRequired != null)
                {
                    message.OnUserInteractionRequired(message);
                }

                // if there are any subscribers of the OnShowingUserInteraction call it passing a delegate that will
                // be called by the subscriber as soon as it is ready to show it's UI
                if (message.OnShowingUserInteraction != null)
                {
                    // The subscriber calls this delegate when its UI is ready, so it can run after
                    // this handler has returned.
                    message.OnShowingUserInteraction (delegate ()
                    {
                        if (response != null)
                        {
                            // let the service manager process any pending messages before the interacition is shown
                            Integration.Instance.EntityServiceManager.ProcessMessage(ref response, message.GetParentDialog());
                        }

                        // ProcessMessage may replace the captured response by ref. If it is still
                        // InProgress, the instance is registered again and a new round starts, so
                        // this handler runs again for the reply.
                        if (response.Result == MessageResult.InProgress)
                        {
                            // we want to hook up the responding message so we can again call OnUserInteraction, OnSuccess etc
                            Communications.Add( message ) ;

                            // update the message member variable to the response or the messages won't be received again
                            message.Message = response as MessageBase;

                            Integration.Instance.EntityServiceManager.BeginSynchronize(response);
                        }
                    });
                }
            }

            // Stored for every matched result, so PromptToApplyChanges, PromptToUnlinkData and
            // HasChanges read the latest response through Message.
            message.Message = response as MessageBase;

            if (response != null && response.Result == MessageResult.Success)
            {
                // The entity's raw metadata is the base, so GenerateMetadata keeps its existing
                // items and replaces the subject, relationships and contact items.
                message.EntityData = new DigitaEntityDataModel().ForEntity(message.Entity).PopulateFromDigita(response.SubjectEntity.PracticeDomain, message.ImportExceptionLog);
                message.EntityData.Entity.Metadata = message.EntityData.GenerateMetadata(message.Message.ServiceProviderId, message.EntityData.Entity.RawMetadata);

                message.EntitiesData.Add(message.EntityData);

                // add all the related entities
                foreach (var entity in new List<DigitaEntity>(message.Entity.RelatedEntities.Where(entity => entity.IsIntegrated)))
                {
                    // retrieve the data from the response
                    var related = response.GetAdditionalEntity(entity.Id, entity.EntityType.ToIntegrationEntityType()) ??
                        response.SubjectEntity;

                    // When the response has no additional entity with this id and type, the
                    // subject entity's domain is used in its place.
                    var data = new DigitaEntityDataModel().ForEntity(entity).PopulateFromDigita(related.PracticeDomain, message.ImportExceptionLog);
                    // Each related entity's metadata is rewritten in place, using its current
                    // metadata as the base.
                    entity.Metadata = data.GenerateMetadata(message.Message.ServiceProviderId, entity.Metadata);
                    message.EntitiesData.Add(data);
                }

                if (message.OnSuccess != null)
                {
                    message.OnSuccess(message);
                }
            }

            // NoChange skips the interaction block but reaches this branch, so it raises
            // OnFailure. EntityNotFound raises OnEntityNotExisting, which is called without a null
            // check.
            if (response != null && response.Result != MessageResult.Success)
            {
                // the entity doesn't exist 
                if (response.Result == MessageResult.EntityNotFound)
                {
                    message.OnEntityNotExisting(message);
                }
                else
                {
                    if (message.OnFailure != null)
                    {
                        message.OnFailure(message);
                    }
                }
            }

            // Raised for every matched response, including in-progress ones that are handled again
            // later, so a single Start can raise OnEnd more than once.
            if (message.OnEnd != null)
            {
                message.OnEnd(message);
            }
        }

        public override void Start()
        {
            Check.AndEnforce.IsNotNull(Entity);
            Check.AndWarn.IsNotNull(OnUserInteractionRequired);
            Check.AndWarn.IsNotNull(OnSuccess);
            Check.AndWarn.IsNotNull(OnFailure);
            // Missing metadata only warns; _GenerateMetadataBundle then returns a bundle with no
            // subject entity.
            Check.AndWarn.IsNotNull(Entity.Metadata);

            if (OnStart != null)
            {
                OnStart(this);
            }

            var entityMessage = new CommonEntityBrokerMessage
            {
                EntityId = Entity.Id,
                EntityType = Entity.EntityType.ToIntegrationEntityType(),
                ServiceProviderId = DigitaEntity.GetServiceProviderFromMetadata(Entity.Metadata)
            };

            var message = new EntitySynchronizationMessage(entityMessage);
            // The key that SynchronizationQueue_MessageAdded uses to pair a queued response with
            // this instance.
            message["UniqueMessageIdentifier"] = Guid.NewGuid();
            message.ServiceProviderId = entityMessage.ServiceProviderId;
            message.MetadataBundle = _GenerateMetadataBundle();
            Message = message;

            // Registering before BeginSynchronize lets a response raised during that call still
            // find this instance.
            Communications.Add(this);

            Integration.Instance.EntityServiceManager.BeginSynchronize(message);
        }

        public bool ShouldApplyChanges()
        {
            // Automatically, Prompt and UseInfact mean changes are applied; any other behaviour
            // returns false.
            SynchronizationBehaviour behave = Integration.Instance.ConfigurationServiceManager.SynchronizationBehaviour(global::Digita.Integration.Framework.SynchronizationType.PullDownChanges);

            switch (behave)
            {
                case SynchronizationBehaviour.Automatically:
                case SynchronizationBehaviour.Prompt:
                case SynchronizationBehaviour.UseInfact:
                    return true;
            }

            return false;
        }

        public bool ShouldPromptToApplyChanges()
        {
            // Unlike ShouldApplyChanges, UseInfact returns false here, so that mode applies
            // changes without a prompt.
            SynchronizationBehaviour behave = Integration.Instance.ConfigurationServiceManager.SynchronizationBehaviour( global::Digita.Integration.Framework.SynchronizationType.PullDownChanges);
            switch (behave)
            {
                case SynchronizationBehaviour.Automatically:
                case SynchronizationBehaviour.Prompt:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// A Yes answer means apply. The data is passed by ref as a local, so any replacement the
        /// prompt makes is not stored back into Message.
        /// </summary>
        public bool PromptToApplyChanges()
        {
            IEntitySynchronizationData data = Message as IEntitySynchronizationData;

            return Integration.Instance.EntityServiceManager.ShowSynchronizationPrompt(ref data, GetParentDialog()) == DialogResult.Yes;
        }

        /// <summary>
        /// This shows the same prompt as PromptToApplyChanges; only an Abort answer counts as a
        /// request to unlink.
        /// </summary>
        public bool PromptToUnlinkData()
        {
            IEntitySynchronizationData data = Message as IEntitySynchronizationData;

            return Integration.Instance.EntityServiceManager.ShowSynchronizationPrompt(ref data, GetParentDialog()) == DialogResult.Abort;
        }

        /// <summary>
        /// The bundle is rebuilt from the current entity metadata and passed to
        /// ManageAdditionalEntities before ChangeList is read, so the related entities are
        /// reflected in the answer.
        /// </summary>
        public bool HasChanges()
        {
            IEntitySynchronizationData data = Message as IEntitySynchronizationData;

            data.ManageAdditionalEntities(_GenerateMetadataBundle());
            return data.ChangeList.HasChanges;
        }

        /// <summary>
        /// Builds the bundle sent with the synchronization request: the subject's metadata, one
        /// linking item per integrated related entity, and contact items taken from the related
        /// entities' metadata.
        /// </summary>
        IMetadataBundle _GenerateMetadataBundle()
        {
            IMetadataBundle bundle = new MetadataBundle();

            // With empty metadata, the bundle is returned with nothing set.
            if (!string.IsNullOrWhiteSpace(Entity.Metadata))
            {
                bundle.SetSubjectEntity(Entity.Metadata);

                // add any contacts to the metadata so that they are linked correctly
                foreach (var related in Entity.RelatedEntities.Where(entity => entity.IsIntegrated))
                {
                    // Each integrated related entity is recorded as an Equals, shared item whose
                    // RemoteContext points at the subject's entity id and type. Its display value
                    // is read from that entity's own metadata.
                    var metadata = new MetadataItem
                    {
                        EntityId = related.Id,          // get the related entity id
                        EntityType = related.EntityType.ToXAPLEntityType (),
                        IsShared = true,
                        LocalId = related.LocalId.ToString(System.Globalization.CultureInfo.InvariantCulture),
                        RelationshipType = EntityRelationship.Equals,
                        Usage = "Related Contact",
                        Value = DigitaEntity.GetEntityNameFromMetadata(related.Metadata),
                        RemoteContext = new EntityIdentifier {
                            EntityId = bundle.SubjectEntity.SubjectItem.EntityId,
                            EntityType = bundle.SubjectEntity.SubjectItem.EntityType}
                    };

                    bundle.SubjectEntity.Items.Add(metadata);
                }

                // GetMetadataForEntity is supplied as the lookup the bundle uses to find each
                // related entity's metadata.
                bundle.SetRelatedEntities(GetMetadataForEntity, Entity);

                // retrieve any metadata for the client that has been linked to the contact
                foreach (IMetadata source in bundle.RelatedEntities)
                {
                    foreach (IMetadataItem item in source.Items)
                    {
                        // Only Contact items move from related metadata to the subject, each added
                        // as a copy.
                        if (item.EntityType == DomainEntityType.Contact)
                        {
                            bundle.SubjectEntity.Items.Add(item.Copy());
                        }
                    }
                }
            }

            return bundle;
        }

        void GetMetadataForEntity(object sender, IFindMetadataEventArgs e)
        {
            // Matches on both the id and the type converted to its XAPL form. When nothing
            // matches, e.Metadata is left unchanged.
            var metadata = Entity.RelatedEntities.FirstOrDefault(x => x.Id == e.EntityId && x.EntityType.ToXAPLEntityType() == e.EntityType);

            if (metadata != null)
            {
                e.Metadata = metadata.Metadata;
            }
        }
    }
}
