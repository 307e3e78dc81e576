/*
 * Base user control for item detail views that tracks the data-binding managers of its child
 * controls and moves focus to the first control showing a validation error. The manager list is
 * built lazily from the control tree. It is added to a shared list when the "Update list of
 * Binding Managers" event fires, and dropped on the clear event so the next read rebuilds it.
 * Error focusing starts at SetFocusToFirstControlWithError, walks the tree with each registered
 * error provider, and selects the tab pages holding the control in error. Disposal walks the same
 * tree to dispose binding sources used by grids, combos and data bindings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using TelveTro.Common.Controls.SmartControls;
using TelveTro.Common.Controls.SmartControls.Grid;
using TelveTro.Common.Controls.SmartControls.Panel;
using TelveTro.Common.Controls.SmartControls.UserControl;
using TelveTro.Common.DataSharing;
using TelveTro.Common.Model.Controls;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinToolbars;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.Utility;
using Microsoft.Practices.CompositeUI.WinForms;
using Infragistics.Win;

namespace TelveTro.Common.Controls.SetupView.ItemDetailControl
{
   public class ItemControlBase<TPanel> : SmartUserControlBase<TPanel>, IViewWithErrorHandling, IControlWithPrivileges
      where TPanel : SmartPanel, new()
   {
      /// <summary>
      /// Cached result of binding-manager discovery; null means it was not yet built or was cleared
      /// by the clear event.
      /// </summary>
      private List<BindingManagerBase> _bindingManagers;

      private bool _canBeShown = true;
      private bool _disposed;
      private IContainer components;

      public ItemControlBase()
      {
         InitializeComponent();

         // The default provider's ContainerControl is this control, which Dispose checks before
         // disposing it. It is also the first entry of AllErrorProviders, so it is tried before
         // any provider added through RegisterAlternativeErrorProvider.
         ErrorProvider = new SmartErrorProvider { ContainerControl = this };
         AllErrorProviders = new List<ErrorProvider> { ErrorProvider };
      }

      [EventSubscription("Clear list of Binding Managers")]
      public void CabItemDetailClearListOfCommonBindingManagers(object sender, EventArgs e)
      {
         // The next read of BindingManagers rediscovers managers from the current control tree.
         _bindingManagers = null;
      }

      [EventSubscription("Update list of Binding Managers")]
      public void CabItemDetailUpdateListOfBindingManagers(object sender, DataEventArgs<List<Tuple<Control, BindingManagerBase>>> e)
      {
         // Reading BindingManagers here triggers discovery if the cache was cleared. Tuple
         // equality compares both items, so a manager this control already contributed is not
         // added twice, while the same manager paired with another control is kept.
         foreach (var bindingManager in BindingManagers)
         {
            var entry = new Tuple<Control, BindingManagerBase>(this, bindingManager);
            if (!e.Data.Contains(entry))
            {
               e.Data.Add(entry);
            }
         }
      }

      #region IViewWithErrorHandling Members

      /// <summary>
      /// Each provider is tried against parent itself first, then each child in turn. A child that
      /// handles its own errors is asked through SetFocusToFirstControlWithError, and its subtree
      /// is not walked here whether or not it found an error. Other children are searched
      /// recursively. On a hit, the containing tab page is selected on the way back up, so nested
      /// tabs each bring the error into view.
      /// </summary>
      public bool SetFocusOnFirstError(Control parent, IEnumerable<ErrorProvider> errorProviders)
      {
         // Materialized once, because the sequence is enumerated again for every control in the
         // recursion.
         var allErrorProviders = errorProviders as ErrorProvider[] ?? errorProviders.ToArray();

         foreach (var errorProvider in allErrorProviders)
         {
            if (SetFocusIfError(parent, errorProvider))
            {
               SelectDetailTabHavingControlWithError(parent);
               return true;
            }
         }

         foreach (Control control in parent.Controls)
         {
            var view = control as IViewWithErrorHandling;
            if (view != null)
            {
               if (view.SetFocusToFirstControlWithError())
               {
                  SelectDetailTabHavingControlWithError(control);
                  return true;
               }

               continue;
            }

            if (SetFocusOnFirstError(control, allErrorProviders))
            {
               SelectDetailTabHavingControlWithError(control);
               return true;
            }
         }

         return false;
      }

      /// <summary>
      /// Acts only on a TabPage hosted by a TabControl. Anything else is ignored, including null
      /// from a parent search that found no tab page.
      /// </summary>
      private static void SelectDetailTabHavingControlWithError(Control control)
      {
         if (control == null || !(control is TabPage))
         {
            return;
         }

         if (!(control.Parent is TabControl))
         {
            return;
         }

         // A TabWorkspace has already passed the TabControl check above, so only the name decides
         // whether this deck is left untouched.
         if (control.Parent is TabWorkspace && control.Parent.Name == "_itemDetailMainDeck")
         {
            // Do not want to change the active TabPage.
            return;
         }

         (control.Parent as TabControl).SelectedTab = control as TabPage;
      }

      /// <summary>
      /// The field is assigned before discovery starts because AddBindingManagersUsedByControl
      /// reads this property while adding. A null field at that point would restart discovery.
      /// </summary>
      public List<BindingManagerBase> BindingManagers
      {
         get
         {
            if (_bindingManagers == null)
            {
               _bindingManagers = new List<BindingManagerBase>();

               DiscoverBindingManagers();
            }

            return _bindingManagers;
         }
      }

      public virtual void ClearErrors()
      {
         ErrorProvider.Clear();
      }

      /// <summary>
      /// When the provider is bound to a data source, its errors are first refreshed from the data
      /// so the search sees the current validation state.
      /// </summary>
      public virtual bool SetFocusToFirstControlWithError()
      {
         if (ErrorProvider.DataSource != null)
         {
            ErrorProvider.UpdateBinding();
         }

         return SetFocusOnFirstError(this, AllErrorProviders);
      }

      #endregion

      /// <summary>
      /// Gets or sets a value indicating whether this control, being a main deck, is expected to be shown,
      /// when the WorkItemManager redisplays controls.
      /// </summary>
      [Browsable(false)]
      [DefaultValue(true)]
      public bool CanBeShown
      {
         get { return _canBeShown; }
         set { _canBeShown = value; }
      }

      /// <summary>
      /// Optional delegate to determine whether we can edit the selected item.
      /// Typically used for copy operations on an item that is not really an item.
      /// </summary>
      [Browsable(false)]
      [DefaultValue(null)]
      public Func<bool> CanBeEdited { get; set; }

      protected virtual ZenlelixHelp HelpProvider
      {
         get { return ZenlelixHelp.Default; }
      }

      /// <summary>
      /// Settable, so Dispose disposes the current provider only when its ContainerControl is this
      /// control.
      /// </summary>
      public SmartErrorProvider ErrorProvider { get; set; }
      protected List<ErrorProvider> AllErrorProviders { get; private set; }

      #region System.ComponentModel.Component

      /// <summary>
      /// Guarded by _disposed, so repeated calls do nothing. Managed cleanup releases the
      /// CanBeEdited delegate, the owned error provider, the designer container and the binding
      /// sources found under each child control, then calls the base.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         if (_disposed)
         {
            return;
         }

         if (disposing)
         {
            CanBeEdited = null;

            if (ErrorProvider != null && ErrorProvider.ContainerControl == this)
            {
               ErrorProvider.Dispose();
            }

            if (components != null)
            {
               components.Dispose();
            }

            foreach (var control in Controls)
            {
               DisposeOfControlsBindingSources((Control) control);
            }
         }

         _disposed = true;

         base.Dispose(disposing);
      }

      /// <summary>
      /// Recursive over the whole subtree. Each control is checked for grid band binding sources,
      /// grid and combo data sources, and the sources behind its data bindings.
      /// </summary>
      private static void DisposeOfControlsBindingSources(Control control)
      {
         if (control == null)
         {
            return;
         }

         var ultraGrid = control as UltraGrid;
         if (ultraGrid != null)
         {
            // Starts at index 1, so only bands after the first are looked up. Each is resolved in
            // the grid's binding context by the grid's data source plus the band key as data
            // member. It is disposed when that currency manager's list is a BindingSource.
            for (var i = 1; i < ultraGrid.DisplayLayout.Bands.Count; i++)
            {
               var dataSource = ultraGrid.DataSource;
               var dataMember = ultraGrid.DisplayLayout.Bands[i].Key;

               BindingSource bindingSourceToDispose = null;
               // Checking Contains first avoids having the indexer create a binding manager only
               // to dispose it.
               if (ultraGrid.BindingContext.Contains(dataSource, dataMember))
               {
                  if (ultraGrid.BindingContext[dataSource, dataMember] is CurrencyManager bindingManager && bindingManager.List != null)
                  {
                     bindingSourceToDispose = bindingManager.List as BindingSource;
                  }
               }

               if (bindingSourceToDispose != null)
               {
                  bindingSourceToDispose.Dispose();
               }
            }

            if (ultraGrid is SmartGridBase smartGridBase)
            {
               smartGridBase.DisposeOfBindingSources();
            }

            if (ultraGrid.DataSource is IDisposable dataSource2)
            {
               dataSource2.Dispose();
            }
         }

         var ultraCombo = control as UltraCombo;
         if (ultraCombo != null)
         {
            if (ultraCombo.DataSource is IDisposable combo)
            {
               combo.Dispose();
            }
         }

         foreach (Binding binding in control.DataBindings)
         {
            var bindingMemberInfo = binding.BindingMemberInfo;
            // An empty binding path means the binding targets its data source directly, so that
            // source is disposed when disposable. Otherwise the BindingSource serving as the
            // currency manager's list is disposed.
            if (string.IsNullOrEmpty(bindingMemberInfo.BindingPath))
            {
               if (binding.DataSource is IDisposable bindingSource)
               {
                  bindingSource.Dispose();
               }
            }
            else
            {
               var currencyManager = binding.BindingManagerBase as CurrencyManager;
               var bindingSourceToDispose = currencyManager == null ? null : currencyManager.List as BindingSource;
               if (bindingSourceToDispose != null)
               {
                  bindingSourceToDispose.Dispose();
               }
            }
         }

         // Handle nested controls
         foreach (Control innerControl in control.Controls)
         {
            DisposeOfControlsBindingSources(innerControl);
         }
      }

      #endregion

      /// <summary>
      /// Setting a data source makes SetFocusToFirstControlWithError refresh the provider's errors
      /// before searching.
      /// </summary>
      protected void SetErrorProviderBindingSource(BindingSource bindingSource)
      {
         ErrorProvider.DataSource = bindingSource;
      }

      /// <summary>
      /// Added providers are tried after the default one, in registration order.
      /// </summary>
      protected void RegisterAlternativeErrorProvider(ErrorProvider errorProvider)
      {
         AllErrorProviders.Add(errorProvider);
      }

      /// <summary>
      /// The default walks every child subtree but not this control's own DataBindings. An override
      /// can narrow or widen which controls contribute managers.
      /// </summary>
      protected virtual void DiscoverBindingManagers()
      {
         foreach (Control control in Controls)
         {
            DiscoverBindingManagers(control);
         }
      }

      protected void DiscoverBindingManagers(Control control)
      {
         AddBindingManagersUsedByControl(control);

         foreach (Control childControl in control.Controls)
         {
            DiscoverBindingManagers(childControl);
         }
      }

      /// <summary>
      /// Bindings without a manager are skipped, and a manager already in the list is not added
      /// again.
      /// </summary>
      protected void AddBindingManagersUsedByControl(Control c)
      {
         foreach (Binding binding in c.DataBindings)
         {
            if (binding.BindingManagerBase != null && !BindingManagers.Contains(binding.BindingManagerBase))
            {
               BindingManagers.Add(binding.BindingManagerBase);
            }
         }
      }

      /// <summary>
      /// Only controls nested inside the provider's ContainerControl are checked. A grid takes the
      /// grid-aware path only when the provider is a SmartErrorProvider; otherwise it is treated
      /// like any control.
      /// </summary>
      private static bool SetFocusIfError(Control parent, ErrorProvider errorProvider)
      {
         if (errorProvider.ContainerControl != null && errorProvider.ContainerControl.Contains(parent))
         {
            var smartErrorProvider = errorProvider as SmartErrorProvider;
            var smartGrid = parent as SmartGridBase;
            if (smartGrid != null && smartErrorProvider != null)
            {
               return SetFocusOnGridIfItHasError(smartGrid, smartErrorProvider);
            }

            return SetFocusOnControlIfItHasError(parent, errorProvider);
         }

         return false;
      }

      /// <summary>
      /// Returns true when the grid itself has an error, with focus only, or when some row is in
      /// error, even if no cell is then activated. Returns false only when neither is found.
      /// </summary>
      private static bool SetFocusOnGridIfItHasError(SmartGridBase smartGrid, SmartErrorProvider smartErrorProvider)
      {
         var gridLevelError = smartErrorProvider.SetPossibleGridLevelError(smartGrid);
         if (!string.IsNullOrEmpty(gridLevelError))
         {
            smartGrid.Focus();

            return true;
         }

         var rowIndex = smartErrorProvider.GetGridRowIndexInError(smartGrid);
         if (!rowIndex.HasValue)
         {
            return false;
         }

         var ultraGridRow = smartGrid.Rows[rowIndex.Value];

         // A zero resolved width means no row selectors are shown, which decides how the error is
         // reported below.
         bool isShowRowSelectors = ultraGridRow.Band.RowSelectorWidthResolved > 0;

         // Walks up to the nearest enclosing TabPage. If there is none, target ends as null and
         // the tab selection does nothing.
         Control target = smartGrid.Parent;
         while (target != null)
         {
            if (target is TabPage)
            {
               break;
            }

            target = target.Parent;
         }
         SelectDetailTabHavingControlWithError(target);

         smartGrid.Focus();
         smartGrid.ActiveRow = ultraGridRow;
         smartGrid.ActiveRowScrollRegion.ScrollRowIntoView(ultraGridRow);

         // If row selectors are not present, tell the user about the row that has the error because they cannot see it 
         if (!isShowRowSelectors)
         {
            // gridLevelError is empty at this point, so only the row object's own error text is
            // shown. No message appears when the row has no IDataErrorInfo or its text is empty.
            var errors = ultraGridRow.ListObject as IDataErrorInfo;
            if (errors != null)
            {
               gridLevelError = errors.Error;
            }

            if (!string.IsNullOrEmpty(gridLevelError))
            {
               var msg = new StringBuilder(gridLevelError);
               
               MessageBox.Show(
                  smartGrid, msg.ToString(),
                  BrandManager.GetProductName(Formatter.CurrentUICulture),
                  MessageBoxButtons.OK,
                  MessageBoxIcon.Asterisk,
                  MessageBoxDefaultButton.Button1);
            }
         }
         else
         {
            var lastErrors = ultraGridRow.ListObject as IDataErrorInfo;
            if (lastErrors != null)
            {
               // In cell order, activates and enters edit mode on the first visible cell whose
               // column reports an error. Hidden columns are skipped.
               foreach (UltraGridCell cell in ultraGridRow.Cells)
               {
                  if (!string.IsNullOrEmpty(lastErrors[cell.Column.Key]) && cell.Column.Hidden == false)
                  {
                     smartGrid.ActiveCell = cell;
                     smartGrid.PerformAction(UltraGridAction.EnterEditMode);
                     break;
                  }
               }
            }
         }

         return true;
      }

      private static bool SetFocusOnControlIfItHasError(Control parent, ErrorProvider errorProvider)
      {
         if (!string.IsNullOrEmpty(errorProvider.GetError(parent)))
         {
            parent.Focus();
            return true;
         }

         return false;
      }

      /// <summary>
      /// The container created here is disposed in Dispose.
      /// </summary>
      private void InitializeComponent()
      {
         components = new Container();
         AutoScaleMode = AutoScaleMode.Font;
      }
   }
}
