/*
 * Builds the billing module's tabs according to the user's privileges and keeps a per-view state
 * dictionary keyed by view Name. That dictionary is filled when a tab is deselected or SaveState
 * is called, and it is replayed into each view before the view loads. ReloadData picks the active
 * or default view, activates it and loads it; a tab the user activates goes through
 * WorkSpace_SmartPartActivated to the same LoadView. The _isLoading flag is set around
 * programmatic activation and tab rebuilding, so those steps neither load a view twice nor
 * overwrite saved states. Firm settings changes add or remove the integration tab at once when a
 * billing view is visible, or mark the change for the next reload.
 */
using System;
using System.Collections.Generic;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.SmartParts;
using TelveTro.Practice.AppCommon.WorkItems;
using TelveTro.Practice.Billing.Selection;
using TelveTro.Practice.Billing.Recurring;
using TelveTro.PracticeSchema;
using Microsoft.Practices.CompositeUI.WinForms;
using TelveTro.Common.Controls;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI.EventBroker;
using TelveTro.PracticeSchema.Reports;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Billing.Review;
using TelveTro.Practice.Billing.Integration;
using TelveTro.PracticeSchema.Settings;

namespace TelveTro.Practice.Billing
{
	public class BillingWorkItem : SimpleViewWorkItem
	{
		#region fields
		/// <summary>
		/// Saved view states keyed by view Name; each value is whatever that view's SaveState
		/// returned, possibly null.
		/// </summary>
		private readonly Dictionary<string, object> _viewStates = new Dictionary<string, object>();
		private bool _useSimpleViewAsOriginatingView;
		private string _viewsWorkSpaceName;
		private bool _isLoading;
		/// <summary>
		/// Set when firm settings changed while no billing view was visible; the next ReloadData
		/// then adds or removes the integration tab.
		/// </summary>
		private bool _checkIntegrationInvoiceView;

		#endregion

		#region properties
		public string ViewsWorkSpaceName
		{
			get { return _viewsWorkSpaceName; }
			set
			{
				_viewsWorkSpaceName = value;
			}
		}

		public bool UseSimpleViewAsOriginatingView
		{
			get { return _useSimpleViewAsOriginatingView; }
			set { _useSimpleViewAsOriginatingView = value; }
		}


		#endregion


		public void CleanUp()
		{
			BillingViewBase view = Items.Get<SelectionView>("SelectionView");
			if (view != null)
			{
				view.CleanUp();
			}

			view = Items.Get<RecurringBillView>("RecurringBillView");
			if (view != null)
			{
				view.CleanUp();
			}

			view = Items.Get<ReviewInvoicesView>("ReviewInvoicesView");
			if (view != null)
			{
				view.CleanUp();
			}

			view = Items.Get<IntegrationInvoiceView>("IntegrationInvoiceView");
			if (view != null)
			{
				view.CleanUp();
			}
			// Clearing the states makes the next load hand each view a null state unless
			// ReloadData supplies one.
			_viewStates.Clear();
		}

		public void ResetFocus()
		{
			if (!(Workspaces["detailWorkspace"].ActiveSmartPart is BillingViewBase view)) return;
			view.ResetFocus();
		}

		private SelectionView _selectionView;
		private ReviewInvoicesView _reviewInvoicesView;
		private RecurringBillView _recurringBillView;
		private IntegrationInvoiceView _integrationInvoiceView;
		/// <summary>
		/// Only a boxed true counts; a null or non-bool setting value yields false.
		/// </summary>
		private static bool AllowIntegration => FirmSettings.Instance.IsIntegrationAllowed as bool? == true;

		public static string GetSelectionViewTitle()
		{
			var glossaryTerms = GlossaryTerms.Instance;
			// Picks the tab caption from the billing method and fills it with the plural glossary
			// term; any other method gives an empty title.
			if (UserPreferences.Instance.BillingBillingMethod.Equals(TelveTro.PracticeSchema.Enumerations.BillingMethod.Client))
				return TelveTro.Common.StringFormatter.Format(BillingStrings.Billing_BillByClientsTab, new[] { glossaryTerms.GetGlossaryTerm(TelveTro.Common.Glossary.CustomTerm.Client, null).Plural });

			if (UserPreferences.Instance.BillingBillingMethod.Equals(TelveTro.PracticeSchema.Enumerations.BillingMethod.Engagement))
				return TelveTro.Common.StringFormatter.Format(BillingStrings.Billing_BillByEngagementsTab, new[] { glossaryTerms.GetGlossaryTerm(TelveTro.Common.Glossary.CustomTerm.Engagement, null).Plural });

			if (UserPreferences.Instance.BillingBillingMethod.Equals(TelveTro.PracticeSchema.Enumerations.BillingMethod.Project))
				return TelveTro.Common.StringFormatter.Format(BillingStrings.Billing_BillByProjectsTab, new[] { glossaryTerms.GetGlossaryTerm(TelveTro.Common.Glossary.CustomTerm.Project, null).Plural });

			return string.Empty;
		}

		#region methods
		public void RefreshData()
		{
			// Reloads the tab that is showing, without replacing or replaying saved states.
			ReloadData(null, false, false);
		}

		public void ReloadData(object state, bool activateDefaultView)
		{
			ReloadData(state, true, activateDefaultView);
		}

		public object SaveState()
		{
			if (Workspaces["detailWorkspace"].ActiveSmartPart is BillingViewBase view)
			{
				// Only the active view's entry is refreshed here; the others keep what was saved
				// when their tab was last deselected. A copy is returned so later changes to
				// _viewStates do not alter the caller's snapshot.
				_viewStates[view.Name] = view.SaveState();
				return new Dictionary<string, object>(_viewStates);
			}

			return null;
		}

		protected override void OnRunStarted()
		{
			base.OnRunStarted();
			if (ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Actions_Billing_Bill))
			{
				// The bill privilege adds the Selection and Recurring tabs, plus Integration when
				// integration is allowed, with Selection as the default. Review is added with the
				// review privilege and becomes the default only when no Selection tab exists.
				_selectionView = AddTabToView<SelectionView, SelectionPresenter>("SelectionView", GetSelectionViewTitle(), true);

				DefaultView = _selectionView;

				_recurringBillView = AddTabToView<RecurringBillView, RecurringBillPresenter>("RecurringBillView", BillingStrings.Billing_GenerateRecurringBillsTab, false);

				if (AllowIntegration)
				{
					_integrationInvoiceView = AddTabToView<IntegrationInvoiceView, IntegrationInvoicePresenter>("IntegrationInvoiceView", BillingStrings.Billing_IntegratedInvoicesTab, false);
				}

			}

			if (ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Actions_Billing_Review))
			{
				_reviewInvoicesView = AddTabToView<ReviewInvoicesView, ReviewInvoicesPresenter>("ReviewInvoicesView", BillingStrings.Billing_ReviewTab, false);

				if (DefaultView == null)
				{
					DefaultView = _reviewInvoicesView;
				}
			}

			// Dispose detaches the same four handlers, including the static FirmSettingsChanged
			// one.
			AttachEvents(true);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				AttachEvents(false);
			}
			base.Dispose(disposing);
		}

		#endregion
		public void PerformTranslation()
		{
			IWorkspace detailWorkspace = Workspaces["detailWorkspace"];
			SetTitle(detailWorkspace, _selectionView, GetSelectionViewTitle());
			SetTitle(detailWorkspace, _recurringBillView, BillingStrings.Billing_GenerateRecurringBillsTab);
			SetTitle(detailWorkspace, _integrationInvoiceView, BillingStrings.Billing_IntegratedInvoicesTab);
			SetTitle(detailWorkspace, _reviewInvoicesView, BillingStrings.Billing_ReviewTab);
		}

		/// <summary>
		/// Tabs that were never created are null and skipped.
		/// </summary>
		private static void SetTitle(IWorkspace detailWorkspace, object tab, string title)
		{
			if (tab != null)
				detailWorkspace.ApplySmartPartInfo(tab, new TabSmartPartInfo { Title = title, ActivateTab = false });
		}

		public override string WorkSpaceName => ViewsWorkSpaceName;

		private BillingViewBase DefaultView { get; set; }

		#region private members

		private void ReloadData(object state, bool restoreState, bool activateDefaultView)
		{
			// A deferred integration tab change is applied first so the view chosen below sees the
			// current tab set.
			if (_checkIntegrationInvoiceView)
			{
				AddRemoveIntegrationInvoiceView();
			}
			if (restoreState)
			{
				_viewStates.Clear();
				// A state that is not a Dictionary<string, object>, including null, leaves the
				// states empty.
				if (state is Dictionary<string, object> states)
				{
					foreach (var s in states)
					{
						_viewStates[s.Key] = s.Value;
					}
				}
			}

			object obj = Workspaces["detailWorkspace"].ActiveSmartPart;
			BillingViewBase view = null;
			// The active tab is reused unless the caller asks for the default view or the active
			// part is not a billing view.
			if (!activateDefaultView)
			{
				view = obj as BillingViewBase;
			}
			if (view == null)
				view = DefaultView;
			// _isLoading stops WorkSpace_SmartPartActivated from loading the view during
			// activation, since LoadView is called right after; the finally block clears it even
			// if loading throws.
			_isLoading = true;
			try
			{
				if (view != obj)
				{
					Workspaces["detailWorkspace"].Activate(view);
				}
				LoadView(view, restoreState);
			}
			finally
			{
				_isLoading = false;
			}
		}



		private void AttachEvents(bool attach)
		{
			TabWorkspace workspace = Workspaces["detailWorkspace"] as TabWorkspace;
			if (attach)
			{
				if (workspace != null)
				{
					workspace.Deselecting += TabWorkspace_Deselecting;
				}
				Workspaces["detailWorkspace"].SmartPartActivated += WorkSpace_SmartPartActivated;
				UserPreferences.Instance.UserPreferencesChanged += UserPreferences_UserPreferencesChanged;
				FirmSettings.FirmSettingsChanged += FirmSettings_FirmSettingsChanged;
			}
			else
			{
				if (workspace != null)
				{
					workspace.Deselecting -= TabWorkspace_Deselecting;
				}
				Workspaces["detailWorkspace"].SmartPartActivated -= WorkSpace_SmartPartActivated;
				UserPreferences.Instance.UserPreferencesChanged -= UserPreferences_UserPreferencesChanged;
				FirmSettings.FirmSettingsChanged -= FirmSettings_FirmSettingsChanged;
			}
		}

		private void AddRemoveIntegrationInvoiceView()
		{
			IntegrationInvoiceView integrationInvoiceView = Items.Get<IntegrationInvoiceView>("IntegrationInvoiceView");
			_isLoading = true;
			try
			{
				if (AllowIntegration)
				{
					// Nothing to do when the integration tab is already shown.
					if (integrationInvoiceView != null && Workspaces[WorkSpaceName].SmartParts.Contains(integrationInvoiceView))
						return;
					if (integrationInvoiceView == null)
					{
						integrationInvoiceView = Items.AddNew<IntegrationInvoiceView>("IntegrationInvoiceView");
					}
					var activeSmartPart = Workspaces[WorkSpaceName].ActiveSmartPart;
					var sparts = Workspaces[WorkSpaceName].SmartParts;
					// All tabs are closed and shown again so the integration tab can sit just
					// before the Review tab, giving the order Selection, Recurring, Integration,
					// Review. _isLoading keeps the closing from saving states in
					// TabWorkspace_Deselecting and keeps the reshowing from loading views.
					foreach (var smartpart in sparts)
					{
						Workspaces[WorkSpaceName].Close(smartpart);
					}

					var smartPartInfo = new TabSmartPartInfo();
					foreach (var spart in sparts)
					{
						if (spart is SelectionView)
						{
							smartPartInfo.Title = GetSelectionViewTitle();
						}
						else if (spart is RecurringBillView)
						{
							smartPartInfo.Title = BillingStrings.Billing_GenerateRecurringBillsTab;
						}
						else if (spart is ReviewInvoicesView)
						{
							smartPartInfo.Title = BillingStrings.Billing_IntegratedInvoicesTab;
							Workspaces[WorkSpaceName].Show(integrationInvoiceView, smartPartInfo);
							smartPartInfo.Title = BillingStrings.Billing_ReviewTab;
						}
						// Only the tab that was active before the rebuild is re-activated.
						smartPartInfo.ActivateTab = activeSmartPart == spart;
						Workspaces[WorkSpaceName].Show(spart, smartPartInfo);
					}
					_integrationInvoiceView = integrationInvoiceView;
				}
				else
				{
					// When integration is no longer allowed, the tab is closed only if it is
					// currently shown.
					if (Workspaces[WorkSpaceName].SmartParts.Contains(integrationInvoiceView))
					{
						Workspaces[WorkSpaceName].Close(integrationInvoiceView);
						_integrationInvoiceView = null;
					}
				}
			}
			finally
			{
				// The pending flag is cleared on every path, including the early return.
				_checkIntegrationInvoiceView = false;
				_isLoading = false;
			}

		}

		private void LoadView(BillingViewBase view, bool restoreState = true)
		{
			if (restoreState)
			{
				// A missing entry leaves state null, and that null is passed on to RestoreState.
				_viewStates.TryGetValue(view.Name, out object state);
				view.RestoreState(state);
			}
			view.LoadView();
			view.ResetFocus();
		}

		private void AssignSelectionViewTitle()
		{
			var selectionView = Items.Get<SelectionView>("SelectionView");
			if (selectionView != null)
			{
				selectionView.AssignViewTitle(GetSelectionViewTitle());
			}
		}
		#endregion

		#region event handlers

		private void WorkSpace_SmartPartActivated(object sender, WorkspaceEventArgs e)
		{
			if (_isLoading)
				return;
			if (e.SmartPart is BillingViewBase view)
			{
				LoadView(view);
			}
		}

		private void TabWorkspace_Deselecting(object sender, TabControlCancelEventArgs e)
		{
			BillingViewBase view = null;
			// Each view is matched by its Parent, the tab page that hosts it; views not yet
			// created are skipped by the null checks.
			if (_selectionView != null && e.TabPage == _selectionView.Parent)
			{
				view = _selectionView;
			}
			else if (_recurringBillView != null && e.TabPage == _recurringBillView.Parent)
			{
				view = _recurringBillView;
			}
			else if (_integrationInvoiceView != null && e.TabPage == _integrationInvoiceView.Parent)
			{
				view = _integrationInvoiceView;
			}
			else if (_reviewInvoicesView != null && e.TabPage == _reviewInvoicesView.Parent)
			{
				view = _reviewInvoicesView;
			}
			if (view != null)
			{
				// State is saved only for user tab switches, not while ReloadData or the tab
				// rebuild is running; CleanUp runs in both cases.
				if (!_isLoading)
					_viewStates[view.Name] = view.SaveState();
				view.CleanUp();
			}
		}

		private void UserPreferences_UserPreferencesChanged(object sender, EventArgs e)
		{
			// The billing method may have changed, so the selection tab is retitled; a visible
			// integration view is reloaded without replaying its saved state.
			AssignSelectionViewTitle();
			var integration = Workspaces[WorkSpaceName].ActiveSmartPart as IntegrationInvoiceView;
			if (integration != null && integration.Visible)
			{
				LoadView(integration, false);
			}
		}

		private void FirmSettings_FirmSettingsChanged(object sender, EventArgs e)
		{
			// When no billing view is visible, the change waits for the next ReloadData through
			// _checkIntegrationInvoiceView.
			if (Workspaces[WorkSpaceName].ActiveSmartPart is BillingViewBase activeview && activeview.Visible)
			{
				AddRemoveIntegrationInvoiceView();
			}
			else
			{
				_checkIntegrationInvoiceView = true;
			}
		}
		#endregion

	}
}
