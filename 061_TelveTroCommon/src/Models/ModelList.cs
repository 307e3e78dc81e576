using System;
using System.Collections.Generic;
using System.ComponentModel;
using TelveTro.Common.Model;
using TelveTro.Common.Model.Models;

namespace TelveTro.Common.Models
{
    /// <summary>
    /// Generic BindingList extension that provides constructors that allow a collection
    /// to be imported (thus avoiding boxing/unboxing unless you choose to).
    /// </summary>
    /// <typeparam name="ModelType">Type of business model object stored in collection.</typeparam>
    public class ModelList<ModelType>: BindingList<ModelType>, IModelList<ModelType>
        where ModelType : class
    {
        /// <summary>
        /// A scoped flag that BindDeletingTemporaryRow sets for the life of the returned
        /// IDisposable.
        /// </summary>
        private readonly DynamicallyBindable<bool> _deletingTemporaryRow = new DynamicallyBindable<bool>();
        private ModelListClearOptions.ClearOptions _clearOptions;
        private ModelType _itemBeingDeleted;

        /// <summary>
        /// Generic ModelList constructor -- empty method.
        /// </summary>
        public ModelList()
            : this(null)
        {
        }

        /// <summary>
        /// Generic ModelList constructor -- provides a collection of models to be imported.
        /// </summary>
        /// <param name="models">IEnumerable collection of ModelType type of model objects</param>
        public ModelList(IEnumerable<ModelType> models)
        {
            // Import runs before the handler is attached, so imported items raise no ItemDeleted.
            Import(models);
            ListChanged += ModelListListChanged;
        }

        /// <summary>
        /// Event fired when an item is deleted.
        /// </summary>
        public event EventHandler<DataEventNullableArgs<ModelType>> ItemDeleted;


        /// <summary>
        /// This method will return the type set when the ModelList was created.
        /// </summary>
        public Type ListType
        {
            get { return typeof (ModelType); }
        }

        /// <summary>
        /// Imports a collection of model objects into the ModelList object.
        /// </summary>
        /// <param name="models">IEnumerable collection of ModelType</param>
        public void Import(IEnumerable<ModelType> models)
        {
            if (models == null)
            {
                return;
            }
            foreach (ModelType item in models)
            {
                Add(item);
            }
        }

        /// <summary>
        /// Can be used to add a new model to the collection that will be saved at a later point in time.
        /// This is similar to Add, but additionally provides a sequence comparer to determine the position
        /// of the item in the collection.
        /// </summary>
        /// <param name="itemModel">The model you wish to add to the collection.</param>
        /// <param name="sequenceComparer">A comparer to see how where in the sequence the new item should be added.</param>
        public void Add(ModelType itemModel, Func<object, object, bool> sequenceComparer)
        {
            bool inserted = false;
            int index = 0;

            // Inserts before the first item for which the comparer returns true; if none does,
            // appends at the end. An empty list always appends.
            while (index < Count && !inserted)
            {
                if (sequenceComparer(itemModel, this[index]))
                {
                    inserted = true;
                }
                else
                {
                    index++;
                }
            }

            if (inserted)
            {
                Insert(index, itemModel);
            }
            else
            {
                Add(itemModel);
            }
        }

        public void RemoveItems(Func<ModelType, bool> predicate)
        {
            var removalList = new List<ModelType>();

            // Matches are collected first, because removing while enumerating Items would throw.
            foreach (ModelType item in Items)
            {
                if (predicate(item))
                {
                    removalList.Add(item);
                }
            }

            foreach (ModelType remove in removalList)
            {
                Remove(remove);
            }
        }

        /// <summary>
        /// Allows for clearing the list without firing the ItemDeleted event
        /// </summary>
        /// <param name="clearOptions"> </param>
        public void Clear(ModelListClearOptions.ClearOptions clearOptions)
        {
            var oldOptions = _clearOptions;

            // The finally block restores the previous option even if a handler throws, so the next
            // plain Clear behaves as before.
            try
            {
                _clearOptions = clearOptions;
                Clear();
            }
            finally
            {
                _clearOptions = oldOptions;
            }
        }

        #region Overrides of BindingList<T>

        /// <summary>
        /// Removes all elements from the collection
        /// </summary>
        protected override void ClearItems()
        {
            EventHandler<DataEventNullableArgs<ModelType>> itemDeleted = ItemDeleted;

            // Clear raises no ItemDeleted through ListChanged, so it is raised here, once per
            // non-null item, before the items are gone.
            if (_clearOptions == ModelListClearOptions.ClearOptions.FireItemDeleted && itemDeleted != null)
            {
                foreach (ModelType item in Items)
                {
                    if (item != null)
                    {
                        itemDeleted(this, item.MakeNullableEventArgs());
                    }
                }
            }

            base.ClearItems();
        }

        /// <summary>
        /// Clears any pending changes on the newly added item so that they will
        /// not be saved.
        /// </summary>
        /// <param name="index">The index at which to insert item.</param>
        /// <param name="item">The object to insert.</param>
        protected override void InsertItem(int index, ModelType item)
        {
            ModelBase modelBase = item as ModelBase;
            try
            {
                if (modelBase != null)
                {
                    // Stops the binding list's BeginEdit from opening an edit on the new item; the
                    // flag is always reset after the insert.
                    modelBase.IgnoreBeginEditCall = true;
                }
                base.InsertItem(index, item);
            }
            finally
            {
                if (modelBase != null)
                {
                    modelBase.IgnoreBeginEditCall = false;
                }
            }
        }

        /// <summary>
        /// Intercepts the item being removed from the underlying list and caches a copy for comparison
        /// post removal.
        /// </summary>
        /// <param name="index">The zero-based index of the item to remove.</param>
        protected override void RemoveItem(int index)
        {
            // The item is saved before removal, because by the time ListChanged reports
            // ItemDeleted the index no longer points to it.
            _itemBeingDeleted = this[index];
            base.RemoveItem(index);
        }

        /// <summary>
        /// Checks the change type to see if the item was removed, raises the delete trigger
        /// event if the entity was deleted from the collection.
        /// </summary>
        /// <param name="sender">The object that generated the event.</param>
        /// <param name="e">Containing the information about the element being changed.</param>
        private void ModelListListChanged(object sender, ListChangedEventArgs e)
        {
            if (e.ListChangedType == ListChangedType.ItemDeleted)
            {
                EventHandler<DataEventNullableArgs<ModelType>> itemDeleted = ItemDeleted;
                if (itemDeleted != null && _itemBeingDeleted != null)
                {
                    itemDeleted(this, _itemBeingDeleted.MakeNullableEventArgs());
                }

                // Cleared after use so an unrelated later delete notification cannot report a
                // stale item.
                _itemBeingDeleted = null;
            }
        } 
        #endregion

        #region Dynamic Properties
        public void AddDynamicProperty(String name, DynamicDataType dataType, int relationalDepth = 0)
        {
            var prop = ModelListHelper.AddDynamicProperty(name, dataType, typeof (ModelType), relationalDepth);
            // Tells bound grids the schema changed so they show the new column.
            OnListChanged(new ListChangedEventArgs(ListChangedType.PropertyDescriptorAdded, prop));
        }

        public void ClearDynamicProperties()
        {
            ModelListHelper.ClearDynamicProperties();
            // Reset makes bound controls reload their columns after the dynamic properties are
            // dropped.
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }
        #endregion

        #region IModelList member

        public IDisposable BindDeletingTemporaryRow(bool deletingTemporaryRow)
        {
            return _deletingTemporaryRow.BoundTo(deletingTemporaryRow);
        }

        public bool DeletingTemporaryRow
        {
            get { return _deletingTemporaryRow.Value; }
        }

        #endregion

        #region ITypedList member

        string ITypedList.GetListName(PropertyDescriptor[] listAccessors)
        {
            return ModelListHelper.GetListAccessorType(listAccessors, typeof (ModelType)).Name;
        }

        PropertyDescriptorCollection ITypedList.GetItemProperties(PropertyDescriptor[] listAccessors)
        {
            return ModelListHelper.GetItemProperties(listAccessors, typeof (ModelType));
        }

        #endregion
        bool IModelList<ModelType>.IsReadOnly
        {
            // Passes through to the collection's IsReadOnly, so this interface reports the same
            // value.
            get { return ((ICollection<ModelType>) this).IsReadOnly; }
        }
    }
}
