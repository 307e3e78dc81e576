/*
 * Windows Forms item detail model that commits or cancels pending edits on item detail views'
 * binding managers when the "End current edit" and "Cancel current edit" events arrive. It gathers
 * the managers by publishing a work-item-scoped event whose subscribers append control and manager
 * pairs to a shared list. The list is cached and dropped on the clear event. It also mirrors the
 * current data row into work item state before the base model updates its bindings.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using TelveTro.Common.Controls.SetupView.SearchResultsControl;
using TelveTro.Common.Controls.SmartControls;
using TelveTro.Common.DataService;
using TelveTro.Common.Model.SetupView;
using Infragistics.Win.UltraWinEditors;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.Utility;
using SetupViewMethods = TelveTro.Common.Model.SetupView.SetupViewMethods;

namespace TelveTro.Common.Controls.SetupView.ItemDetailControl
{
   public class WinItemDetailModel : TelveTro.Common.Model.SetupView.ItemDetailControl.ItemDetailModel
   {
      private List<Tuple<Control, BindingManagerBase>> _bindingManagers;

      /// <summary>
      /// WorkItem is null when the injected work item is not a SetupViewWorkItemBase;
      /// ChangeCurrentEdit treats that like having no event directors.
      /// </summary>
      public WinItemDetailModel([ServiceDependency] ICommonDataService dataService, [ServiceDependency] WorkItem workItem)
         : base(dataService)
      {
         WorkItem = workItem as SetupViewWorkItemBase;
      }

      protected SetupViewWorkItemBase WorkItem { get; private set; }

      protected override bool WorkItemHasEventDirectors
      {
         get { return WorkItem.HasEventDirectors; }
      }

      protected override bool IsDetailWorkItem
      {
         get { return WorkItem.IsDetailWorkItem; }
      }

      [EventPublication("Update list of Binding Managers", PublicationScope.WorkItem)]
      public event EventHandler<DataEventArgs<List<Tuple<Control, BindingManagerBase>>>> CabItemDetailUpdateListOfBindingManagers;

      [EventSubscription("End current edit")]
      public void CabEndCurrentEdit(object sender, EventArgs e)
      {
         ChangeCurrentEdit(true);
      }

      [EventSubscription("Cancel current edit")]
      public void CabItemDetailCancelCurrentEdit(object sender, EventArgs e)
      {
         ChangeCurrentEdit(false);

         // After the cancel, clears a focused calculator dropdown, then focuses the search results
         // grid looked up in work item state by its view name. Each step is skipped when its
         // object is absent.
         var smartCalculatorDropDown = Tools.FindFocus() as SmartCalculatorDropDown;
         smartCalculatorDropDown?.Clear();

         // Move the focus to the grid when the user clicks the cancel ToolbarButton
         var setupViewMethodsTriadName = SetupViewMethods.TriadNames[SetupViewMethods.SetupViewTriad.SearchResults];
         var searchResultsView = WorkItem.State[setupViewMethodsTriadName.ViewName] as SearchResultsView;
         searchResultsView?.UltraGrid.Focus();
      }

      [EventSubscription("Clear list of Binding Managers")]
      public void CabItemDetailClearListOfCommonBindingManagers(object sender, EventArgs e)
      {
         _bindingManagers = null;
      }

      public List<Tuple<Control, BindingManagerBase>> BindingManagers
      {
         get
         {
            // Built on first read by raising the update event with an empty list that each
            // subscriber fills. It stays cached until the clear event, so views added later are
            // not included until then.
            if (_bindingManagers == null)
            {
               _bindingManagers = new List<Tuple<Control, BindingManagerBase>>();

               var eventHandler = CabItemDetailUpdateListOfBindingManagers;
               if (eventHandler != null)
               {
                  eventHandler(this, new DataEventArgs<List<Tuple<Control, BindingManagerBase>>>(_bindingManagers));
               }
            }

            return _bindingManagers;
         }
      }

      protected override void UpdateModelBindings(System.Data.DataRow dataRow)
      {
         // Removing the entry for a null row keeps readers of this state key from seeing a
         // previous row.
         if (dataRow == null)
         {
            WorkItem.State.Remove("topic://SetupViews/currentdatarow");
         }
         else
         {
            WorkItem.State["topic://SetupViews/currentdatarow"] = dataRow;
         }

         base.UpdateModelBindings(dataRow);
      }

      private void ChangeCurrentEdit(bool performEndEdit)
      {
         foreach (var tuple in BindingManagers)
         {
            ChangeCurrentEdit(tuple.Item1, tuple.Item2, performEndEdit);
         }
      }

      private static void UpdateBindingManager(BindingManagerBase bindingManager, bool performEndEdit)
      {
         if (performEndEdit)
         {
            bindingManager.EndCurrentEdit();
         }
         else
         {
            bindingManager.CancelCurrentEdit();
         }
      }

      /// <summary>
      /// Without event directors, every manager is updated. With them, a manager is updated only if
      /// its control is, or lies inside, a view of a director whose tab is live. Returning after
      /// the first match keeps a manager from being ended or cancelled twice.
      /// </summary>
      private void ChangeCurrentEdit(Control controlLinkedToBindingManager, BindingManagerBase bindingManager, bool performEndEdit)
      {
         if (WorkItem == null || !WorkItem.HasEventDirectors)
         {
            UpdateBindingManager(bindingManager, performEndEdit);
            return;
         }

         foreach (var keyValuePair in WorkItem.EventDirectors)
         {
            var eventDirector = keyValuePair.Value;
            if (!eventDirector.IsLiveTab)
            {
               continue;
            }

            foreach (var view in eventDirector.Views)
            {
               if (view == controlLinkedToBindingManager || view.Contains(controlLinkedToBindingManager))
               {
                  UpdateBindingManager(bindingManager, performEndEdit);
                  return;
               }
            }
         }
      }
   }
}
