/*
 * Static entry points for creating, activating and showing work items, plus a command handler that
 * republishes FilePrintReports as an event-broker event. CreateOrActivateWorkItem reuses an
 * existing or active work item of the requested type when it can. Otherwise it saves the current
 * view, consults the optional EvaluateWorkItemActivation and PrepareToActivateWorkItem hooks,
 * creates and runs a child work item, and activates it. Termination of the replaced work item
 * recorded by the activation service is posted to the UI thread through the first open form, with
 * an optional forced collection switched by debug values. The ShowDialog overloads build a work
 * item and modal form, and save and restore the global filter selection around it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinSchedule;

using JetBrains.Annotations;

using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.Collections;
using Microsoft.Practices.CompositeUI.Commands;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.CompositeUI.Utility;
using Microsoft.Practices.CompositeUI.WinForms;
using Microsoft.Practices.ObjectBuilder;

using TelveTro.Common;
using TelveTro.Common.Controls.Filters;
using static TelveTro.Common.Controls.Filters.MultipleSelectionTypes;
using TelveTro.Common.Controls.SetupDialog;
using TelveTro.Common.Controls.SetupView;
using TelveTro.Common.Controls.SetupView.AddEditDeleteControl;
using TelveTro.Common.Controls.SetupView.EnterCancelControl;
using TelveTro.Common.Controls.SetupView.SearchFilterControl;
using TelveTro.Common.Controls.SmartControls.Combo;
using TelveTro.Common.Log;
using TelveTro.Common.Services;
using TelveTro.Common.Services.Cab;

namespace TelveTro.Common.Controls.CommonShell
{
	public class MainMenuController : Controller
	{
		/// <summary>
		/// Debug value names read through ZenlelixEnvironment.GetDebugValue; a non-null value
		/// switches each behavior on.
		/// </summary>
		private const string ReportOnWorkItemGarbageCollection = "ReportOnWorkItemGarbageCollection";
		private const string TurnOffWorkItemGarbageCollection = "TurnOffWorkItemGarbageCollection";
		private const string TurnOnWorkItemGarbageCollection = "TurnOnWorkItemGarbageCollection";

		[EventPublication("CommonShell/file Print Reports")]
		public event EventHandler<EventArgs> FilePrintReports;

		/// <summary>
		/// Optional veto hook, called with the active work item's type (or WorkItem when none is
		/// active) and the requested type. Returning false makes CreateOrActivateWorkItem return
		/// null before anything is created.
		/// </summary>
		public static Func<Type, Type, bool> EvaluateWorkItemActivation { private get; set; }
		/// <summary>
		/// Optional hook called with the requested type just before a new instance is created or a
		/// supplied one is refreshed.
		/// </summary>
		public static Action<Type> PrepareToActivateWorkItem { private get; set; }

		[CommandHandler("FilePrintReports")]
		public void OnFilePrintReports(object sender, EventArgs args)
		{
			// Republishes the command under the event topic declared above.
			FilePrintReports.Invoke(sender, args);
		}

        /// <summary>
        /// Passes typeof(TWorkItem), so reuse of an existing or active item matches that exact
        /// type, not subclasses.
        /// </summary>
        public static TWorkItem CreateOrActivateWorkItem<TWorkItem>(TWorkItem workItem, WorkItem parentWorkItem, bool saveIfPossible)
			where TWorkItem : WorkItem
		{
			return CreateOrActivateWorkItem(typeof(TWorkItem), workItem, parentWorkItem, saveIfPossible) as TWorkItem;
		}

        public static WorkItem CreateOrActivateWorkItem(Type workItemType, [CanBeNull]  WorkItem workItemInstance, WorkItem parentWorkItem, bool saveIfPossible, bool? excludeFromWorkItemManagement = null)
        {
            // Rejects types not derived from WorkItem before any lookup or creation.
            if (!typeof(WorkItem).IsAssignableFrom(workItemType))
            {
                throw new ArgumentException("workItemType must be a WorkItem class.");
            }

            // An explicit argument wins; null falls back to the parent's own exclusion flag.
            var excludeWorkItemDuringManagement = excludeFromWorkItemManagement ?? parentWorkItem.ExcludeWorkItemDuringManagement();

            var currentWorkItemIfCancelableWorkItemActivationService = parentWorkItem.RootWorkItem.Services.Get<IWorkItemActivationService>() as CancelableWorkItemActivationService;
            // Excluded items are looked up among the root's direct children and reused if found.
            // Otherwise the active item is reused only when its runtime type equals workItemType
            // exactly. Either hit returns early, skipping saving, hooks and activation.
            if (excludeWorkItemDuringManagement)
            {
                WorkItem childWorkItemFromRoot = GetChildWorkItemFromRoot(parentWorkItem.RootWorkItem, workItemType);
                if (childWorkItemFromRoot != null)
                {
                    return childWorkItemFromRoot;
                }
            }
            else if (currentWorkItemIfCancelableWorkItemActivationService != null && currentWorkItemIfCancelableWorkItemActivationService.ActiveWorkItem != null && currentWorkItemIfCancelableWorkItemActivationService.ActiveWorkItem.GetType() == workItemType)
            {
                return currentWorkItemIfCancelableWorkItemActivationService.ActiveWorkItem;
            }

            // The save step runs only for managed items. If the active part is an ISaveableView,
            // saving is requested and SaveRecord returns false, nothing is created and null is
            // returned.
            var workspace = parentWorkItem.RootWorkItem.Workspaces.Get<CommonDeckWorkspace>("_shellDeckWorkspace");

            if (workspace != null && excludeWorkItemDuringManagement == false)
			{
				var view = workspace.ActiveSmartPart as ISaveableView;
				if (view != null && saveIfPossible && !view.SaveRecord())
				{
					return null;
				}
				if (saveIfPossible)
				{
					// After a successful save, or when there is no saveable view, the goto tools
					// controller records restore information for its checked item.
					var gotoToolsController = parentWorkItem.RootWorkItem.Items.Get<IGotoToolsController>("topic://gototoolscontroller");
					if (gotoToolsController != null)
					{
						gotoToolsController.SetRestoreInformationOnCheckedItem();
					}
				}
			}

			var evaluateWorkItemActivation = EvaluateWorkItemActivation;
			if (evaluateWorkItemActivation != null)
			{
				var oldWorkItem = typeof(WorkItem);
				if ((currentWorkItemIfCancelableWorkItemActivationService != null) && (currentWorkItemIfCancelableWorkItemActivationService.ActiveWorkItem != null))
				{
					oldWorkItem = currentWorkItemIfCancelableWorkItemActivationService.ActiveWorkItem.GetType();
				}
				if (!evaluateWorkItemActivation(oldWorkItem, workItemType))
				{
					return null;
				}
			}

			if (PrepareToActivateWorkItem != null)
			{
				PrepareToActivateWorkItem(workItemType);
			}

            // A new instance is created as a child of parentWorkItem with populating blocked until
            // after activation; a supplied instance is only refreshed, and only when it is a
            // SetupViewWorkItemBase.
            if (workItemInstance == null)
			{
                workItemInstance = CreateWorkItem(workItemType, parentWorkItem);
                SetupViewWorkItemBase.AllowPopulateToHappen(workItemInstance, false);
				if (excludeWorkItemDuringManagement)
				{
                    workItemInstance.SetWorkItemToBeExcludedDuringManagement();
				}

                // Work items using the multiple selection filter load their own global selection;
                // any other item clears it so an earlier screen's selection is not left in place.
                var filterUser = workItemInstance as IFilterMultipleSelectionUser;
				if (filterUser != null)
				{
					filterUser.UpdateFilterMultipleSelectionGlobal();
				}
				else
				{
					SingleFilterControl.FilterMultipleSelectionGlobal = null;
				}

                // Run happens before Activate, and only for newly created instances.
                workItemInstance.Run();
			}
			else
			{
				var setupViewWorkItemBase = workItemInstance as SetupViewWorkItemBase;
				if (setupViewWorkItemBase != null)
				{
					setupViewWorkItemBase.Refresh();
				}
			}
            workItemInstance.Activate();
			// While RestoringWorkItem is set, populating stays blocked after activation.
			if (!RestoringWorkItem)
			{
                SetupViewWorkItemBase.AllowPopulateToHappen(workItemInstance, true);
			}

            // Activation may leave a weak reference to the replaced work item in the parent's
            // service, which must be CancelableWorkItemActivationService or the cast throws. If
            // the target is still alive, termination is queued with BeginInvoke on the first open
            // form, so it runs after this call returns.
            var weakRefOldWorkItem = ((CancelableWorkItemActivationService)parentWorkItem.Services.Get<IWorkItemActivationService>()).WorkItemToTerminate;

			var oldWorkItem2 = (weakRefOldWorkItem == null ? null : weakRefOldWorkItem.Target as WorkItem);
            if (oldWorkItem2 != null)
			{
                Application.OpenForms[0].BeginInvoke(new Action<bool>(TerminateOldWorkItemLater), new object[] {excludeWorkItemDuringManagement});
			}

            return workItemInstance;
		}


        /// <summary>
        /// Static flag shared by every call; it decides whether populating is re-enabled after
        /// activation.
        /// </summary>
        public static bool RestoringWorkItem { get; set; }

        /// <summary>
        /// Runs later from the message loop. It re-reads the weak reference, terminates the item if
        /// it is alive and not already terminated, and then clears the reference. ignoreWorkItem is
        /// the exclusion flag of the activation that queued it; excluded items skip the forced
        /// collection.
        /// </summary>
        private static void TerminateOldWorkItemLater(bool ignoreWorkItem)
        {
            // Uses the service of DropDownListManagerBase.WorkItem, not that of the parent passed
            // to the queuing call.
            var workItemService = (CancelableWorkItemActivationService)DropDownListManagerBase.WorkItem.Services.Get<IWorkItemActivationService>();
            var weakRefOldWorkItem = workItemService.WorkItemToTerminate;

            var oldWorkItem = (weakRefOldWorkItem == null ? null : weakRefOldWorkItem.Target as WorkItem);
            if (oldWorkItem != null && oldWorkItem.Status != WorkItemStatus.Terminated)
            {
                oldWorkItem.Terminate();

                //The foolowing is a hack, but necessary to keep the memory leaks from getting out of control.
                if (DoWeForceAGarbageCollection() && !ignoreWorkItem && weakRefOldWorkItem.Target != null)
                {
                    var name = weakRefOldWorkItem.Target.GetType().Name; //Save this now, while it's here!
                    if (ZenlelixEnvironment.GetDebugValue(ReportOnWorkItemGarbageCollection) != null)
                    {
                        MessageBox.Show("We're going to purge our terminated work item ({0}).".Format(name), "Purging", MessageBoxButtons.OK);
                    }
                    // The collection is queued again, so it runs only after this method has
                    // returned.
                    Application.OpenForms[0].BeginInvoke(new Action<string>(ForceAGarbageCollection), new object[] {name});
                }
            }
            if (weakRefOldWorkItem != null)
            {
                workItemService.WorkItemToTerminate = null;
            }
        }

        /// <summary>
        /// Off wins over on: TurnOff returns false even when TurnOn is also set, and with neither
        /// present no collection is forced.
        /// </summary>
        private static bool DoWeForceAGarbageCollection()
        {
            if (ZenlelixEnvironment.GetDebugValue(TurnOffWorkItemGarbageCollection) != null)
            {
                return false;
            }
            return ZenlelixEnvironment.GetDebugValue(TurnOnWorkItemGarbageCollection) != null;
        }

        /// <summary>
        /// Returns early when the reference is null or no longer alive. Otherwise it runs a full
        /// collection and, if the target survived, logs a warning and throws
        /// InvalidOperationException. The finally clears the reference on every path past the null
        /// check.
        /// </summary>
        private static void ForceAGarbageCollection(string name)
        {
            var workItemService = (CancelableWorkItemActivationService)DropDownListManagerBase.WorkItem.Services.Get<IWorkItemActivationService>();
            var weakRefOldWorkItem = workItemService.WorkItemToTerminate;

            if (weakRefOldWorkItem == null)
            {
                if (ZenlelixEnvironment.GetDebugValue(ReportOnWorkItemGarbageCollection) != null)
                {
                    MessageBox.Show("Weak reference to ({0}) has been set to null.".Format(name));
                }
                return;
            }

            try
            {
                if (!weakRefOldWorkItem.IsAlive)
                {
                    if (ZenlelixEnvironment.GetDebugValue(ReportOnWorkItemGarbageCollection) != null)
                    {
                        MessageBox.Show("Weak reference to ({0}) is no longer alive.".Format(name));
                    }
                    return;
                }

                GC.Collect();

                if (ZenlelixEnvironment.GetDebugValue(ReportOnWorkItemGarbageCollection) != null)
                {
                    MessageBox.Show("Garbage collection has finished for ({0}).".Format(name));
                }

                if (weakRefOldWorkItem.Target != null)
                {
                    var msg = "Failed to have our work item ({0}) purged from memory.\r\n\r\nIf this is happening CONSISTENTLY, then we probably have a memory leak.\r\nLook here for info on what to do about this: http://wiki.example/index.pl?WorkItemDismissal".Format(name);
                    Logger.Warning(msg);
                    throw new InvalidOperationException(msg);
                }
            }
            finally
            {
                workItemService.WorkItemToTerminate = null;
            }
        }


        /// <summary>
        /// Creates an item excluded from management under DropDownListManagerBase.WorkItem, without
        /// saving. An existing child of the root with that exact type is returned instead of
        /// creating a new one.
        /// </summary>
        public static TWorkItem CreateIgnoredWorkItem<TWorkItem>()
            where TWorkItem : WorkItem
        {
            return CreateOrActivateWorkItem(typeof(TWorkItem), null, DropDownListManagerBase.WorkItem, false, true) as TWorkItem;
        }

		/// <summary>
		/// Defaults saveIfPossible to true.
		/// </summary>
		public static TWorkItem CreateOrActivateWorkItem<TWorkItem>(TWorkItem workItem, WorkItem parentWorkItem)
			where TWorkItem : WorkItem
		{
			return CreateOrActivateWorkItem(workItem, parentWorkItem, true);
		}

		/// <summary>
		/// Goes through CreateOrActivateWorkItem with saving enabled, so an active item of that
		/// exact type is reused rather than a new one created.
		/// </summary>
		public static TWorkItem CreateWorkItem<TWorkItem>()
			where TWorkItem : WorkItem
		{
			return CreateOrActivateWorkItem(default(TWorkItem), DropDownListManagerBase.WorkItem, true);
		}

		/// <summary>
		/// Adds a new child only when workItem is null, and neither runs nor activates it.
		/// </summary>
		public static TWorkItem CreateWorkItem<TWorkItem>(TWorkItem workItem, WorkItem parentWorkItem)
			where TWorkItem : WorkItem
		{
			if (workItem == null)
			{
				workItem = parentWorkItem.WorkItems.AddNew<TWorkItem>();
			}
			return workItem;
		}

        public static WorkItem CreateWorkItem(Type workItemType, WorkItem parentWorkItem)
        {
            return parentWorkItem.WorkItems.AddNew(workItemType);
        }

        /// <summary>
        /// Allows the active work item to be deactivated only when parentWorkItem has no parent,
        /// that is, when it is a root.
        /// </summary>
        public static DialogResult ShowDialog<TWorkItem, TDialog>(WorkItem parentWorkItem, Control parentControl)
			where TWorkItem : WorkItem
			where TDialog : JalsaLiaForm
		{
			var allowActiveWorkItemToDeactivated = false;
			if (parentWorkItem.Parent == null)
			{
				allowActiveWorkItemToDeactivated = true;
			}
			return ShowDialog<TWorkItem, TDialog>(parentWorkItem, parentControl, allowActiveWorkItemToDeactivated);
		}

		public static DialogResult ShowDialog<TWorkItem, TDialog>(WorkItem parentWorkItem, Control parentControl, bool allowActiveWorkItemToDeactivated)
			where TWorkItem : WorkItem
			where TDialog : JalsaLiaForm
		{
			return ShowDialog<TWorkItem, TDialog>(parentWorkItem, parentControl, allowActiveWorkItemToDeactivated, false);
		}

		public static DialogResult ShowDialog<TWorkItem, TDialog>(WorkItem parentWorkItem, Control parentControl, bool allowActiveWorkItemToDeactivated, bool resizable)
			where TWorkItem : WorkItem
			where TDialog : JalsaLiaForm
		{
			return ShowDialog<TWorkItem, TDialog>(parentWorkItem, parentControl, allowActiveWorkItemToDeactivated, resizable, null);
		}

		/// <summary>
		/// Gets the DialogResult created by the specified dialog.
		/// </summary>
		/// <typeparam name="TWorkItem">The type of the work item.</typeparam>
		/// <typeparam name="TDialog">The type of the dialog.</typeparam>
		/// <param name="parentWorkItem">The parent work item.</param>
		/// <param name="parentControl">The parent control.</param>
		/// <param name="allowActiveWorkItemToDeactivated">if set to <c>true</c> [allow active work item to deactivated].</param>
		/// <param name="resizable">if set to <c>true</c> [resizable].</param>
		/// <param name="context">The AOF context.</param>
		public static DialogResult ShowDialog<TWorkItem, TDialog>(WorkItem parentWorkItem, Control parentControl, bool allowActiveWorkItemToDeactivated, bool resizable, OnTheFlyContext context)
			where TWorkItem : WorkItem
			where TDialog : JalsaLiaForm
		{
			//Perserve filter state on dialog
			var filtersSelectedItems = SingleFilterControl.FilterMultipleSelectionGlobal;

			try
			{
				// The work item is disposed when the dialog closes, and the finally restores the
				// global filter selection even if showing throws.
				using (var workItem = parentWorkItem.WorkItems.AddNew<TWorkItem>())
				{
					var filterUser = workItem as IFilterMultipleSelectionUser;
					if (filterUser != null)
					{
						filterUser.UpdateFilterMultipleSelectionGlobal();
					}

					var showDialogParams = new ShowDialogParms()
					{
						ParentWorkItem = parentWorkItem,
						ParentControl = parentControl,
						AllowActiveWorkItemToDeactivated = allowActiveWorkItemToDeactivated,
						AofContext = context,
						Resizable = resizable
					};

					return ShowDialog<TDialog>(showDialogParams, workItem);
				}
			}
			finally
			{
				//Restore filter state on dialog
				SingleFilterControl.FilterMultipleSelectionGlobal = filtersSelectedItems;
			}
		}

		public static DialogResult ShowDialog<TDialog>(ShowDialogParms showDialogParms)
			where TDialog : JalsaLiaForm
		{
			//Perserve filter state on dialog
			var filtersSelectedItems = SingleFilterControl.FilterMultipleSelectionGlobal;

			try
			{
				// The created instance is disposed at the end only when it implements IDisposable;
				// otherwise the using block holds null.
				using (var instance = showDialogParms.CreateInstance() as IDisposable)
				{
					var workItem = instance as WorkItem;

					var filterUser = instance as IFilterMultipleSelectionUser;
					if (filterUser != null)
					{
						filterUser.UpdateFilterMultipleSelectionGlobal();
					}

					showDialogParms.ParentWorkItem.WorkItems.Add(workItem);
					return ShowDialog<TDialog>(showDialogParms, workItem);
				}
			}
			finally
			{
				//Restore filter state on dialog
				SingleFilterControl.FilterMultipleSelectionGlobal = filtersSelectedItems;
			}
		}

		/// <summary>
		/// Returns Abort without showing anything when there is no work item. Everything from
		/// closing the drop-down to the modal show runs inside the ActiveWorkItemPreserver scope,
		/// and the dialog is disposed after that scope ends.
		/// </summary>
		private static DialogResult ShowDialog<TDialog>(ShowDialogParms showDialogParms, WorkItem workItem) where TDialog : JalsaLiaForm
		{
			if (workItem == null)
			{
				return DialogResult.Abort;
			}

			TDialog dlg;
			DialogResult ret;
			using (new ActiveWorkItemPreserver(showDialogParms.ParentWorkItem, showDialogParms.AllowActiveWorkItemToDeactivated))
			{
				// An open drop-down of the on-the-fly context is closed before the modal dialog
				// appears.
				if (showDialogParms.AofContext != null && showDialogParms.AofContext.DropDownList != null && showDialogParms.AofContext.DropDownList.IsDroppedDown)
				{
					showDialogParms.AofContext.DropDownList.ToggleDropdown();
				}

				// The dialog is built through the work item's Items, so it is created and
				// registered within that work item.
				dlg = (TDialog)workItem.Items.AddNew(typeof(TDialog), null);
				if (showDialogParms.AofContext != null)
				{
					var setupDialog = dlg as SetupDialog.SetupDialog;
					if (setupDialog != null)
					{
						setupDialog.OnTheFlyContext = showDialogParms.AofContext;
					}
				}

				// inResize suppresses the clamp-and-center step while the user drags the border,
				// so only size changes outside a drag are handled.
				var inResize = false;
				dlg.ResizeBegin += (b, c) => inResize = true;
				dlg.ResizeEnd += (b, c) => inResize = false;
				dlg.SizeChanged += (b, c) =>
				{
					//Have to do this in case window is set to a positon outside of the boundaries of the screen it's on
					if (!inResize)
					{
						int screenHeight;
						int screenWidth;

						// Without a parent control, the screen containing the dialog's top-left
						// corner is used, falling back to the primary screen; if several screens
						// match, the last one wins.
						if (showDialogParms.ParentControl == null)
						{
							var primaryScreen = Screen.PrimaryScreen;
							foreach (var screen in Screen.AllScreens)
							{
								if (dlg.Location.X >= screen.Bounds.Left && dlg.Location.X <= screen.Bounds.Right && dlg.Location.Y >= screen.Bounds.Top && dlg.Location.Y <= screen.Bounds.Bottom)
								{
									primaryScreen = screen;
								}
							}
							screenHeight = primaryScreen.WorkingArea.Height;
							screenWidth = primaryScreen.WorkingArea.Width;
						}
						else
						{
							screenHeight = Screen.GetWorkingArea(showDialogParms.ParentControl).Height;
							screenWidth = Screen.GetWorkingArea(showDialogParms.ParentControl).Width;
						}

						//Make sure we're not outside of the screens working area size
						if (dlg.Height > screenHeight)
						{
							dlg.Height = screenHeight;
						}
						if (dlg.Width > screenWidth)
						{
							dlg.Width = screenWidth;
						}

						// Centers on working-area size alone, ignoring the area's offset: a
						// 1920x1040 area and an 800x600 dialog give a location of (560, 220).
						dlg.Location = new Point((screenWidth / 2) - (dlg.Width / 2), (screenHeight / 2) - (dlg.Height / 2));
					}
				};
				dlg.Shown += (b, c) =>
						{
							// A zero minimum size is replaced by the first shown size, so the
							// dialog cannot then be shrunk below it.
							if (dlg.MinimumSize == new Size(0, 0))
							{
								dlg.MinimumSize = dlg.Size;
							}
						};

				if (!showDialogParms.Resizable)
				{
					dlg.FormBorderStyle = FormBorderStyle.FixedDialog;
				}

				// On setup dialogs, SaveDataIndependentOfParent turns off detail work item mode.
				if (showDialogParms.SaveDataIndependentOfParent)
				{
					var setupDialog = dlg as SetupDialog.SetupDialog;
					if (setupDialog != null)
					{
						setupDialog.IsDetailWorkItem = false;
					}
				}

				ret = dlg.ShowDialog(showDialogParms.ParentControl);
			}
			dlg.Dispose();

			return ret;
		}

		public static DialogResult ShowDialog<TModel, TView, TPresenter>(WorkItem workItem, IWin32Window owner, TModel model)
			where TModel : Models.Model
			where TView : JalsaLiaForm
			where TPresenter : IDisposable
		{
			return ShowDialog<TModel, TPresenter>(workItem, owner, model, typeof(TView));
		}

		/// <summary>
		/// The model and view are stored in the work item's State under their full type names
		/// before the presenter is created. The finally removes both entries and both items, and
		/// disposes the presenter and view on every path.
		/// </summary>
		public static DialogResult ShowDialog<TModel, TPresenter>(WorkItem workItem, IWin32Window owner, TModel model, Type viewType)
			where TModel : Models.Model
			where TPresenter : IDisposable
		{
			var modelName = typeof(TModel).FullName;
			var formName = viewType.FullName;

			workItem.State[modelName] = model;

			var box = (JalsaLiaForm)workItem.Items.AddNew(viewType);
			workItem.State[formName] = box;

			var presenter = workItem.Items.AddNew<TPresenter>();

			try
			{
				return box.ShowDialog(owner);
			}
			finally
			{
				workItem.State.Remove(formName);
				workItem.State.Remove(modelName);
				workItem.Items.Remove(box);
				workItem.Items.Remove(presenter);
				presenter.Dispose();
				box.Dispose();
			}

		}

		/// <summary>
		/// Linear scan of the root's direct children comparing exact runtime types; the first match
		/// wins, and subclasses do not match.
		/// </summary>
		private static WorkItem GetChildWorkItemFromRoot(WorkItem rootWorkItem, Type childWorkItemType)
		{
			foreach (KeyValuePair<string, WorkItem> pair in rootWorkItem.WorkItems)
			{
				if (pair.Value.GetType() == childWorkItemType)
				{
					return pair.Value;
				}
			}
			return null;
		}
	}
}
