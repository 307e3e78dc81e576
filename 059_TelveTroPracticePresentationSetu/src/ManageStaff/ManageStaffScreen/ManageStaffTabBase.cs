/*
 * Provides the common lifecycle for tabs on the staff management screen. The first Activate runs
 * the subclass's OnInitialize once and marks the tab initialized, and every Activate then calls
 * OnActivate. RefreshData reaches OnRefreshData only after that initialization. Subclasses supply
 * their view privilege and translated text through the protected virtual hooks, and they share the
 * data service and read queue passed to the constructor.
 */
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Security;
using TelveTro.PracticeSchema;
using Infragistics.Win.UltraWinTabControl;

namespace TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen
{
    internal class ManageStaffTabBase : UltraTab, ITranslator
    {
        protected readonly IDataService _dataService;
        protected readonly BackgroundTaskQueue _readQueue;

        /// <summary>
        /// Returning null, as this base does, makes HasViewPrivileges false, so a subclass must
        /// override this for its tab to be viewable.
        /// </summary>
        protected virtual Privilege ViewPrivilege()
        {
            return null;
        }

        internal bool HasViewPrivileges
        {
            get
            {
                if (ViewPrivilege() == null)
                {
                    // We do not have privilege data available.
                    return false;
                }

                return _dataService.Authorization.Privileges.HasRole(ViewPrivilege());
            }
        }

        protected ManageStaffTabBase(IDataService dataService, BackgroundTaskQueue readQueue)
        {
            _dataService = dataService;
            _readQueue = readQueue;
        }

        internal bool IsInitialized { get; set; }

        public void Activate()
        {
            if (!IsInitialized)
            {
                Initialize();
                IsInitialized = true;
            }

            OnActivate();
        }

        public void Initialize()
        {
            OnInitialize();
        }

        protected virtual void OnInitialize() { }

        protected virtual void OnActivate() { }

        protected virtual void OnDeactivate() { }

        /// <summary>
        /// Skipped before the first Activate, so subclasses can rely on their initialized view
        /// inside OnRefreshData.
        /// </summary>
        public void RefreshData()
        {
            if (IsInitialized)
            {
                OnRefreshData();
            }
        }

        protected virtual void OnRefreshData() { }

        public void Deactivate()
        {
            OnDeactivate();
        }

        public void PerformTranslation()
        {
            OnPerformTranslation();
        }

        protected virtual void OnPerformTranslation() { }
    }
}
