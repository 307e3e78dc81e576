/*
 * A tree of presenters. AddPresenterToCollection links each child to its parent. Save preparation,
 * post-load setup, enable mode, client data, successful-save handling and reloads pass down to
 * each child in turn. OnValueChanged passes up through each parent to the root.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using TelveTro.Common.DataService;
using TelveTro.Common.Controls.SmartControls.UserControl;
using Microsoft.Practices.CompositeUI;

namespace TelveTro.Common.Controls.CommonShell
{
    public class PresenterBase
    {
        private ICommonDataService _dataService;
        private SmartUserControl _smartPart;
        private WorkItem _workItem;
        private PresenterBase _parentPresenter;
        private List<PresenterBase> _presenterCollection;

        public PresenterBase(SmartUserControl smartPart)
        {
            _smartPart = smartPart;
        }

        public PresenterBase()
        {

        }

        /// <summary>
        /// Only the first non-null value is kept, so a later injection or assignment cannot replace
        /// an existing service.
        /// </summary>
        [Bindable(false), Browsable(false),
            ServiceDependency]
        public ICommonDataService DataService
        {
            get { return _dataService; }
            set
            {
                if (_dataService == null)
                    _dataService = value;
            }
        }

        public virtual SmartUserControl SmartPart
        {
            get { return _smartPart; }
            set { _smartPart = value; }
        }

        [ServiceDependency]
        public WorkItem WorkItem
        {
            get { return _workItem; }
            set { _workItem = value; }
        }

        public PresenterBase ParentPresenter
        {
            get { return _parentPresenter; }
            set { _parentPresenter = value; }
        }

        /// <summary>
        /// Created on first access, so callers never see null.
        /// </summary>
        public List<PresenterBase> PresenterCollection
        {
            get
            {
                if (_presenterCollection == null)
                {
                    _presenterCollection = new List<PresenterBase>();
                }

                return _presenterCollection;
            }
        }

        public virtual void PrepareDataForSave()
        {
            PresenterCollection.ForEach(p => p.PrepareDataForSave());
        }

        public virtual void InitializeAfterDataLoad()
        {
            PresenterCollection.ForEach(p => p.InitializeAfterDataLoad());
        }

        public virtual void SetEnableMode(bool enabled)
        {
            PresenterCollection.ForEach(p => p.SetEnableMode(enabled));
        }

        /// <summary>
        /// Method allows a subclass/custom presenter to pass up notification of value changes(when needed)
        /// so everyone can be a monitor.  
        /// Call this method when propogation of value change is needed.
        /// ** NOTE: when calling this make sure it is not causing an infinite loop!  YOU are responsible for
        /// preventing this.
        /// </summary>
        public virtual void OnValueChanged(object sender, EventArgs e)
        {
            // Forwards up one level at a time until a presenter with no parent is reached;
            // overrides that call back down can loop.
            if (this.ParentPresenter != null)
            {
                this.ParentPresenter.OnValueChanged(sender, e);
            }
        }

        /// <summary>
        /// Null is ignored. The list accepts duplicates, so a presenter added twice receives every
        /// fanned-out call twice.
        /// </summary>
        public void AddPresenterToCollection(PresenterBase presenter)
        {
            if (presenter == null)
                return;

            presenter.ParentPresenter = this;
            PresenterCollection.Add(presenter);
        }

        public void RemovePresenterFromCollection(PresenterBase presenter)
        {
            // Removes only the first occurrence, and the child's ParentPresenter still points here
            // afterwards.
            PresenterCollection.Remove(presenter);
        }

        public bool IsPresenterInCollection(PresenterBase presenter)
        {
            return PresenterCollection.Contains(presenter);
        }

        protected virtual bool AddClientData(DataSet ds, ref bool defaultAddData)
        {
            var returnValue = true;

            // Every child is visited even after one returns false. The ref flag is passed along,
            // so a change made by one child is what the next child sees.
            foreach (var presenter in PresenterCollection)
            {
                if (!presenter.AddClientData(ds, ref defaultAddData))
                {
                    returnValue = false;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Just delegating here.  This way we have a standardized pattern across
        /// presenters
        /// </summary>
        public void RefreshDataAfterActivate()
        {
            // ReloadData is virtual, so this reaches a subclass override; the default
            // implementation only reloads the children.
            this.ReloadData();
        }

        protected virtual void HandleSuccesfulSave()
        {
            PresenterCollection.ForEach(p => p.HandleSuccesfulSave());
        }

        protected virtual void ReloadData()
        {
            this.ReloadDataForPresenterCollection();
        }

        /// <summary>
        /// Lets an override of ReloadData reload its children without calling the base method.
        /// </summary>
        protected void ReloadDataForPresenterCollection()
        {
            this.PresenterCollection.ForEach(p => p.ReloadData());
        }
    }
}
