using Digita.Integration.Common.Messages;
using Digita.Integration.Framework;
using Digita.Integration.Framework.Base.Messages;
using Digita.Integration.Framework.Interfaces;

namespace TelveTro.Practice.Integration.Digita
{
    using Integration = global::Digita.Integration.Core.Integration;

    public partial class IntegrationCommunicationForCreate
    {
        /// <summary>
        /// As the edit exchange, but for an entity that the service does not know yet: the message carries no
        /// entity id, so the service offers to create (or pick) the entity to link.
        /// </summary>
        public override void Start()
        {
            Check.AndEnforce.IsNotNull(Entity);
            OnStart?.Invoke(this);

            CommonEntityBrokerMessageBase message = new CommonEntityBrokerMessage
            {
                EntityType = Entity.EntityType.ToIntegrationEntityType(),
                ServiceProviderId = DigitaEntity.GetServiceProviderFromMetadata(Entity.Metadata)
            };
            Message = message;

            IEntityData response = null;
            // Each pass sends the last reply back to the service together with the parent dialog.
            // The loop ends once a result other than None or InProgress arrives, or once the reply
            // is null or is not a broker message.
            while (message != null && (message.Result == MessageResult.None || message.Result == MessageResult.InProgress))
            {
                message = Integration.Instance.EntityServiceManager.Edit(message, GetParentDialog()) as CommonEntityBrokerMessageBase;
                response = message as IEntityData;
                if (response != null)
                    Integration.Instance.EntityServiceManager.ProcessMessage(ref response, GetParentDialog());
            }

            // Only a successful entity reply fills EntityData. If the final reply is not entity
            // data, neither OnSuccess nor OnFailure is raised, but OnEnd still is.
            if (response != null && response.Result == MessageResult.Success)
            {
                EntityData = new DigitaEntityDataModel().ForEntity(Entity).PopulateFromDigita(response.PracticeDomain, ImportExceptionLog);
                OnSuccess?.Invoke(this);
            }
            else if (response != null)
            {
                OnFailure?.Invoke(this);
            }

            OnEnd?.Invoke(this);
        }
    }
}
