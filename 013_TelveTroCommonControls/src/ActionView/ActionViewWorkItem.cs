/*
 * Hosts a typed action view control inside a composite-UI work item and places
 * model-view-presenter triads into named deck and tab workspaces. On run start it creates the
 * action view, wires its single-filter callback and adds an item-detail triad whose model it
 * keeps. On activation it sizes the top and bottom areas from recorded view sizes, enables the
 * item detail view and shows the action view in the configured workspace. AddToView builds the
 * model, view and presenter under keys made from the caller's key plus the workspace type.
 * AddViewToWorkspace then records the largest size per workspace and picks a host, creating a
 * nested deck or tab workspace on first use. OnRunStarted must run before OnActivated and Title,
 * since both dereference the control it creates.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common.Controls.CommonShell;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.Controls.SetupView;
using TelveTro.Common.Controls.SetupView.ItemDetailControl;
using TelveTro.Common.DataService;
using TelveTro.Common.Model.ActionView;
using TelveTro.Common.Model.SetupView;
using TelveTro.Common.Model.SetupView.ItemDetailControl;
using TelveTro.Common.Models;
using TelveTro.Common.Settings;
using Microsoft.Practices.CompositeUI.Collections;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.CompositeUI.Utility;
using Microsoft.Practices.CompositeUI.WinForms;
using JetBrains.Annotations;

namespace TelveTro.Common.Controls.ActionView
{
	public abstract class ActionViewWorkItem<TActionView> : ActionViewWorkItemBase where TActionView : ActionViewBase
	{
		private TActionView _actionViewControl;
		private ActionViewItemDetailModel _itemDetailModel;
		/// <summary>
		/// Default shell workspace that OnActivated shows the action view in; it can be replaced
		/// through WorkSpaceNameForView.
		/// </summary>
		private string _workspaceNameForView = "_shellDeckWorkspace"; 
		protected ActionViewWorkItem()
		{
			LargestViewItemSize = new Dictionary<WorkspaceType, Size>();
		}

		public Control ActionViewControl
		{
			get { return _actionViewControl; }
		}

		public override Size ClientSize
		{
			get
			{
				// Width is the widest of the Top, Detail and Bottom entries and height is their
				// sum, while ItemDetail sizes are left out. Example: Top 300x100 and Detail
				// 500x200 give 500x300, and with no entries the result is 0x0.
				int width = 0;

				int height = 0;
				foreach (var currentDictionaryEntry in LargestViewItemSize)
				{
					if (currentDictionaryEntry.Key == WorkspaceType.Top ||
						currentDictionaryEntry.Key == WorkspaceType.Detail ||
						currentDictionaryEntry.Key == WorkspaceType.Bottom)
					{
						if (width < currentDictionaryEntry.Value.Width)
						{
							width = currentDictionaryEntry.Value.Width;
						}
						height += currentDictionaryEntry.Value.Height;
					}
				}

				return new Size(width, height);
			}
		}

		public override string DetailDialogTitle { get; set; }

		public override string WorkSpaceNameForView
		{
			get { return _workspaceNameForView; }
			set { _workspaceNameForView = value; }
		}

		public override string Title
		{
			get
			{
				return _actionViewControl.Title;
			}
			set
			{
				// Writes the title both to the control and to the work item state under this topic
				// key, so anything reading that state sees the same value.
				State["topic://ActionViews/title"] = _actionViewControl.Title = value;
			}
		}

		public IWorkspace GetWorkspace(WorkspaceType workspaceType)
		{
			var workspaceName = getMainDeckName(workspaceType);
			return Workspaces[workspaceName];
		}

		public MvpTriad<TModel, TView, TPresenter> AddToView<TModel, TView, TPresenter>(WorkspaceType workspace, AddToViewParms parameters)
			where TModel : ModelBase
			where TView : UserControl
			where TPresenter : class, IDisposable
		{
			// The key is the caller's key followed by the enum name, so "ItemDetail" in
			// WorkspaceType.ItemDetail becomes "ItemDetailItemDetail"; RemoveFromView must be
			// given the same key and workspace to rebuild it.
			var key = String.Concat(parameters.Key, workspace);

			var model = ScreenAddModel<TModel>(key);
			UserControl view = ScreenAddView(key, typeof(TView), parameters) as TView;
			var presenter = ScreenAddPresenter<TPresenter>(key);

			AddViewToWorkspace(view, parameters, workspace);

			return new MvpTriad<TModel, TView, TPresenter>(model, (TView)view, presenter, null);
		}
		
		public virtual void RemoveFromView(WorkspaceType workspace, string key)
		{
			var fullKey = key + workspace;
			RemoveMvp(fullKey);
		}

		protected TPresenter ScreenAddPresenter<TPresenter>(string key)
		{
			var presKey = ViewMethods.GetPresenterKey(key);
			return Items.AddNew<TPresenter>(presKey);
		}

		protected UserControl ScreenAddView(string key, Type viewType, AddToViewParms parameters)
		{
			var viewKey = ViewMethods.GetViewKey(key);

			return CreateView(viewType, viewKey, true);
		}

		protected TModel ScreenAddModel<TModel>(string key) where TModel : ModelBase
		{
			var modelKey = ViewMethods.GetModelKey(key);
			return CreateModel<TModel>(modelKey);
		}

		protected CommonDeckWorkspace GetDetailDeckWorkspace()
		{
			// Reads the part currently shown in the Detail main deck, which
			// ensureItemDetailWorkspaceExists puts there; the cast yields null when that part is
			// the other workspace type.
			return ((GetWorkspace(WorkspaceType.Detail) as CommonDeckWorkspace).CurrentSmartPart as
					CommonDeckWorkspace);
		}

		protected CommonTabWorkspace GetDetailTabWorkspace()
		{
			return ((GetWorkspace(WorkspaceType.Detail) as CommonDeckWorkspace).CurrentSmartPart as
					CommonTabWorkspace);
		}

		protected override void OnRunStarted()
		{
			base.OnRunStarted();
			// Created first because Title, the filter wiring and OnActivated all use this field.
			_actionViewControl = SmartParts.AddNew<TActionView>();
			_actionViewControl.Title = PluralTerm;
			_actionViewControl.Text = PluralTerm;
			
			SetSingleFilterControl();
			
			// No tab title or hosting workspace is set, so the item detail view lands in a nested
			// deck workspace under the ItemDetail main deck.
			var parameters = new AddToViewParms {Key = "ItemDetail"};
			var retVal = AddToView<ActionViewItemDetailModel, ItemDetailView, ItemDetailPresenter>(WorkspaceType.ItemDetail, parameters);
			_itemDetailModel = retVal.Model;
		}

		protected override void OnActivated()
		{
			base.OnActivated();
			if (LargestViewItemSize.ContainsKey(WorkspaceType.Top))
			{
				_actionViewControl.PrepareTopView(LargestViewItemSize[WorkspaceType.Top]);
			}

			// if there's a bottom view, prepare it
			if (LargestViewItemSize.ContainsKey(WorkspaceType.Bottom))
			{
				_actionViewControl.PrepareBottomView(LargestViewItemSize[WorkspaceType.Bottom]);
			}

			// Re-enables the item detail view through its model on every activation, before the
			// action view is shown.
			_itemDetailModel.InvokeUpdateViewEnabledState(new DataEventArgs<bool>(true));
			Workspaces[WorkSpaceNameForView].Show(_actionViewControl);
		}
		
		protected Dictionary<WorkspaceType, Size> LargestViewItemSize { get;  private set; }

		protected string PluralTerm { get; set; }
		protected string SingularTerm { get; set; }

		protected void AddViewToWorkspace(Control view, AddToViewParms parms, WorkspaceType workspaceType)
		{
			// A CanBeShown value in the parameters overrides the view's own flag, and a hidden
			// view is neither measured nor shown. Views without privileges always go on.
			var iview = view as IControlWithPrivileges;
			if (iview != null)
			{
				if (parms.CanBeShown.HasValue)
				{
					iview.CanBeShown = parms.CanBeShown.Value;
				}
				if (!iview.CanBeShown)
				{
					return;
				}
				iview.CanBeEdited = parms.CanBeEdited;
			}


			// Keep the largest size seen per workspace; the minimum size is needed by views that export their content.
			var newWidth = view.Size.Width;
			// Each dimension grows independently: a stored 400x150 and a new view of 300x200 give
			// 400x200.
			var newHeight = view.Size.Height;
			if (LargestViewItemSize.ContainsKey(workspaceType))
			{
				if (LargestViewItemSize[workspaceType].Height > view.Size.Height)
				{
					newHeight = LargestViewItemSize[workspaceType].Height;
				}
				if (LargestViewItemSize[workspaceType].Width > view.Size.Width)
				{
					newWidth = LargestViewItemSize[workspaceType].Width;
				}
			}
			LargestViewItemSize[workspaceType] = new Size(newWidth, newHeight);

			// Is set to true if this view is brought into focus
			var activateTab = false;

			var mainWorkspace = getMainDeckName(workspaceType);

			IWorkspace hostWorkspace;

			// Without a named host, the view goes into a nested workspace under the main deck, a
			// deck when there is no tab title and tabs otherwise. That nested workspace is created
			// only while the main deck is empty, and the view is activated only in that case.
			if (String.IsNullOrEmpty(parms.HostingWorkspace))
			{
				if (String.IsNullOrEmpty(parms.TabTitle))
				{
					if (ensureItemDetailWorkspaceExists<CommonDeckWorkspace>(mainWorkspace))
					{
						activateTab = true;
					}
				}
				else
				{
					if (ensureItemDetailWorkspaceExists<CommonTabWorkspace>(mainWorkspace))
					{
						activateTab = true;
					}
				}
				hostWorkspace = Workspaces[getDetailWorkspaceName(mainWorkspace)];

			}
			else
			{
				// A named host must already exist, and the view is activated only when it is the
				// host's first part.
				hostWorkspace = Workspaces[parms.HostingWorkspace];

				if (hostWorkspace == null)
				{
					throw new InvalidOperationException("Workspace " + parms.HostingWorkspace + " does not exist");
				}
				activateTab = hostWorkspace.SmartParts.Count == 0;
			}

			// ActiveTab can only force activation on; false leaves the computed choice unchanged.
			if(parms.ActiveTab.HasValue)
			{
				if(parms.ActiveTab.Value)
				{
					activateTab = true;
				}
			}

			var tabInfo = new TabSmartPartInfo
			              	{
			              		Title = parms.TabTitle,
							  ActivateTab = activateTab
			              	};

			hostWorkspace.Show(view, tabInfo);
		}

		/// <summary>
		/// Unknown workspace types give an empty name.
		/// </summary>
		private static string getMainDeckName(WorkspaceType workspaceType)
		{
			switch (workspaceType)
			{
				case WorkspaceType.Top:
					return "_topDeckWorkspace";
				case WorkspaceType.Bottom:
					return "_bottomDeckWorkspace";
				case WorkspaceType.ItemDetail:
					return "_detailWorkspace";
				case WorkspaceType.Detail:
					return "_itemDetailMainDeck";
				default:
					return string.Empty;
			}
		}

		private static string getDetailWorkspaceName(string name)
		{
			// For example, "_itemDetailMainDeck" becomes "_itemDetailMainDeckDetailWorkspace", the
			// name AddViewToWorkspace looks up after ensuring it exists.
			return name + "DetailWorkspace";
		}

		private bool ensureItemDetailWorkspaceExists<TWorkspace>(string workspaceName) where TWorkspace : Control, IWorkspace
		{
			// The only test is whether the main deck is empty, so the nested workspace is added
			// once and later calls return false.
			if (Workspaces[workspaceName].SmartParts.Count == 0)
			{
				var detailWorkspace = Workspaces.AddNew<TWorkspace>(getDetailWorkspaceName(workspaceName));
				detailWorkspace.TabStop = false;
				Workspaces[workspaceName].Show(detailWorkspace);
				return true;
			}

			return false;
		}

		private void SetSingleFilterControl()
		{
			// Every action view is an ISingleFilterControlUser, so only a missing view goes without
			// the callback; the default action does nothing.
			ISingleFilterControlUser single = _actionViewControl;
			if (single != null)
			{
				single.SingleFilterControlAction = SingleFilterControlAction;
			}
		}

		/// <summary>
		/// The default does nothing; subclasses override it to react when the action view invokes
		/// its single filter control callback.
		/// </summary>
		protected virtual void SingleFilterControlAction(Control control)
		{

		}
	}
}
