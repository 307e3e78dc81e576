using Digita.Integration.Framework;
using Digita.Integration.Framework.Base.Messages;
using Digita.Integration.Common.Metadata;
using Digita.Integration.Core;
using Digita.Integration.Framework.Interfaces;
using Digita.Integration.Common.Messages;

namespace TelveTro.Practice.Integration.Digita
{
    using Integration = global::Digita.Integration.Core.Integration;

    /// <summary>
    /// Manages the bridge between the Practice and Digita
    /// </summary>
    public class IntegrationCommunicationForEdit : DigitaCommunicationBase<IDigitaCommunicationForEdit>, IDigitaCommunicationForEdit
    {
        /// <summary>
        /// Starts the edit automation process.
        /// </summary>
        public override void Start()
        {
            Check.AndEnforce.IsNotNull(Entity);
            Check.AndWarn.IsNotNull(OnSuccess);
            Check.AndWarn.IsNotNull(OnFailure);

            if (OnStart != null)
            {
                OnStart(this);
            }    

            // create the message
            CommonEntityBrokerMessageBase message = new CommonEntityBrokerMessage
            {
                EntityId = Entity.Id,
                EntityType = Entity.EntityType.ToIntegrationEntityType(),
                ServiceProviderId = DigitaEntity.GetServiceProviderFromMetadata(Entity.Metadata)
            };

            Message = message;

            IEntityData response = null;

            // iterate through the result handling until we can no longer process server messages else the user has dismissed the UI
            while(message!=null && (message.Result == MessageResult.None || message.Result == MessageResult.InProgress))
            {
                message = Integration.Instance.EntityServiceManager.Edit(message, GetParentDialog()) as CommonEntityBrokerMessageBase;

                // Stays null if the message is not IEntityData, and in that case only OnEnd fires.
                response = message as IEntityData;
                // let the service manager process any pending messages before the interacition is shown
                if (response != null)
                    Integration.Instance.EntityServiceManager.ProcessMessage(ref response, GetParentDialog());
            }

            if (response != null)
            {
                if (response.Result == MessageResult.Success)
                {
                    // EntityData is refreshed only on Success. On failure it keeps its previous
                    // value.
                    EntityData = new DigitaEntityDataModel().ForEntity(Entity).PopulateFromDigita(response.PracticeDomain, ImportExceptionLog);

                    if (OnSuccess != null)
                    {
                        OnSuccess(this);
                    }
                }

                if (response.Result != MessageResult.Success)
                {
                    if (OnFailure != null)
                    {
                        OnFailure(this);
                    }
                }
            }

            // OnEnd is raised once after the loop, whatever the outcome.
            if (OnEnd != null)
            {
                OnEnd(this);
            }
        }
    }
}
