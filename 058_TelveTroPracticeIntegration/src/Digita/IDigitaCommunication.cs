/*
 * Declares a fluent configuration for one exchange with the Digita integration. The non-generic
 * interface carries the shared state: entity, local DataRow, parent-window factory, data models,
 * status text, import exceptions and contact upkeep. The generic interface adds callbacks typed on
 * the concrete communication, and each For, With and When method returns that interface so calls
 * can be chained. The synchronize interface closes the generic one over itself, so its callbacks
 * receive an object that can also say whether to apply changes, prompt for them or unlink data.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace TelveTro.Practice.Integration.Digita
{
    /// <summary>
    /// Mediator that allows the client to interact with Digita Integration
    /// </summary>
    public interface IDigitaCommunication
    {
        DigitaEntity Entity { get; set; }

        ICollection<DigitaEntityDataModel> EntitiesData { get; }
        DataRow LocalData { get; set; }

        Func<IWin32Window> GetParentDialog { get; set; }
        DigitaEntityDataModel EntityData { get; set; }

        string GetStatusTextFromMessage(DigitaEntityStatus status);

        bool HasImportExceptions();
        void ViewImportExceptions();
        string ServiceProviderId { get; }

        void CreateNewContacts(DigitaEntityDataModel entity, string serviceProviderId);

        void RemoveObsoleteContacts(DigitaEntityDataModel entity);
    }

    /// <summary>
    /// Lists IDigitaCommunication directly as well as through the generic base; the set of members
    /// is the same either way.
    /// </summary>
    public interface IDigitaCommunicationForSynchronize : IDigitaCommunication<IDigitaCommunicationForSynchronize>, IDigitaCommunication
    {
        bool ShouldApplyChanges();
        bool ShouldPromptToApplyChanges();
        bool PromptToApplyChanges();

        bool PromptToUnlinkData();
        bool HasChanges();
    }

    public interface IDigitaCommunication<TDigitaCommunicationType> : IDigitaCommunication
    {
        Action<TDigitaCommunicationType> OnSuccess { get; set; }
        Action<TDigitaCommunicationType> OnFailure { get; set; }
        Action<TDigitaCommunicationType> OnUserInteractionRequired { get; set; }
        /// <summary>
        /// Receives the entity itself rather than the communication object, unlike the other
        /// callbacks.
        /// </summary>
        Action<DigitaEntity> OnEntityOutOfDate { get; set; }
        Action<TDigitaCommunicationType> OnEntityNotExisting { get; set; }
        Action<TDigitaCommunicationType> OnStart { get; set; }
        Action<TDigitaCommunicationType> OnEnd { get; set; }

        IDigitaCommunication<TDigitaCommunicationType> ForEntity(DigitaEntity entity);
        IDigitaCommunication<TDigitaCommunicationType> WithLocalData(DataRow localData);
        IDigitaCommunication<TDigitaCommunicationType> WithParentDialog(Func<IWin32Window> getParentDialog);
        IDigitaCommunication<TDigitaCommunicationType> WithData(DigitaEntityDataModel entityData);
        IDigitaCommunication<TDigitaCommunicationType> WhenSuccessful(Action<TDigitaCommunicationType> onSuccess);
        IDigitaCommunication<TDigitaCommunicationType> WhenFailed(Action<TDigitaCommunicationType> onFailure);
        IDigitaCommunication<TDigitaCommunicationType> WhenUserInteractionIsRequired(Action<TDigitaCommunicationType> onUserInteractionRequired);
        /// <summary>
        /// Takes an Action&lt;Action&gt;, a callback handed an action to run, and has no matching
        /// property, unlike the other When methods.
        /// </summary>
        IDigitaCommunication<TDigitaCommunicationType> WhenShowingUserInteraction(Action<Action> onShowingUserInteraction);
        IDigitaCommunication<TDigitaCommunicationType> WhenStarted(Action<TDigitaCommunicationType> onStart);
        IDigitaCommunication<TDigitaCommunicationType> WhenEnded(Action<TDigitaCommunicationType> onEnd);
        IDigitaCommunication<TDigitaCommunicationType> WhenEntityIsOutOfDate(Action<DigitaEntity> onEntityOutOfDate);
        IDigitaCommunication<TDigitaCommunicationType> WhenEntityDoesNotExist(Action<TDigitaCommunicationType> onEntityNotExisting);

        void Start();
        void SetParent(object parent);
    }
}
