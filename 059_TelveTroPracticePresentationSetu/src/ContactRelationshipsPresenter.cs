/*
 * Builds the list of contacts related to one contact row and binds it to a
 * ContactRelationshipsView when that view raises Load. The list starts with the contact itself,
 * then adds contacts linked through the dataset's Additional_Contact table. Those are fetched by a
 * background query on a cloned data service through a task queue. Setting ContactRelationshipsView
 * moves the Load handler from the old view to the new one, and disposal detaches it and cancels
 * queued work.
 */
using System;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Setup
{
    using System.ComponentModel;
    using System.Data;
    using System.Linq;
    using TelveTro.Common;
    using TelveTro.Common.DataService;

    public class ContactRelationshipsPresenter : IDisposable
    {
        [NotNull]
        private readonly TelveTro.PracticeSchema.IDataService _dataService;

        [NotNull]
        private readonly DataRow _contactRow;

        [CanBeNull]
        private ContactRelationshipsView _contactRelationshipsView;

        private bool _disposed;

        /// <summary>
        /// Runs the contact query through queued tasks; pending tasks are cancelled at each Load
        /// and on an explicit Dispose.
        /// </summary>
        [NotNull]
        private readonly BackgroundTaskQueue _taskQueue = new BackgroundTaskQueue();

        public ContactRelationshipsPresenter(PracticeSchema.IDataService dataService, DataRow contactRow)
        {
            _dataService = dataService;
            _contactRow = contactRow;
        }

        ~ContactRelationshipsPresenter()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs only once, since later calls see _disposed. Both paths unsubscribe from the view,
        /// while queued tasks are cancelled only on an explicit Dispose, not from the finalizer.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                UnRegisterEvents(_contactRelationshipsView);

                if (disposing)
                {
                    _taskQueue.CancelAllTasksAsync();
                }

                _disposed = true;
            }
        }

        public ContactRelationshipsView ContactRelationshipsView
        {
            get
            {
                return _contactRelationshipsView;
            }
            set
            {
                // Reassigning the same view does nothing, so the handler is never added twice;
                // null is allowed and only detaches.
                if (!ReferenceEquals(_contactRelationshipsView, value))
                {
                    UnRegisterEvents(_contactRelationshipsView);
                    _contactRelationshipsView = value;
                    RegisterEvents(_contactRelationshipsView);
                }
            }
        }

        private void UnRegisterEvents(ContactRelationshipsView contactRelationshipsView)
        {
            if (contactRelationshipsView != null)
            {
                contactRelationshipsView.Load -= _contactRelationshipsView_Load;
            }
        }

        private void RegisterEvents(ContactRelationshipsView contactRelationshipsView)
        {
            if (contactRelationshipsView != null)
            {
                contactRelationshipsView.Load += _contactRelationshipsView_Load;
            }
        }
        
        /// <summary>
        /// Returns at once if no view is set; otherwise it asks the queue to cancel earlier tasks
        /// before building a new list.
        /// </summary>
        private void Load()
        {
            if (_contactRelationshipsView == null)
            {
                return;
            }

            _taskQueue.CancelAllTasksAsync();

            var viewModels = new BindingList<ContactRelationshipViewModel>();

            var firstRow = _contactRow.Field<PracticeSchema.Enumerations.ContactType>("contact_type_KEY");

            // The contact itself appears as Self unless its own type is Relationship.
            if (firstRow != PracticeSchema.Enumerations.ContactType.Relationship)
            {
                viewModels.Add(new ContactRelationshipViewModel(_contactRow, PracticeSchema.Enumerations.ContactRelationship.Self));
            }

            var additionalContactKeys = new System.Collections.Generic.List<Expression>();
            var associationKeys = new System.Collections.Generic.List<Expression>();

            // Links are read from the Additional_Contact table of the row's own DataSet; if that
            // table is missing, only the Self entry can be bound. Deleted rows are skipped, and
            // Field<int> needs contact_KEY and both key columns to be non-null.
            var additionalContactTable = _contactRow.Table.DataSet.Tables["Additional_Contact"];

            if (additionalContactTable != null)
            {
                var contactKey = _contactRow.Field<int>("contact_KEY");

                foreach (DataRow row in additionalContactTable.Rows)
                {
                    if (row.RowState != DataRowState.Deleted)
                    {
                        var parentKey = row.Field<int>((string)PracticeSchema.AdditionalContactEntity.ParentContactKey);
                        var childKey = row.Field<int>((string)PracticeSchema.AdditionalContactEntity.ChildContactKey);

                        // A link where this contact is the parent lists the child as Additional; a
                        // link where it is the child lists the parent as Associations. For contact
                        // 7, a row with parent 7 and child 9 adds 9 to the first list.
                        if (parentKey == contactKey)
                        {
                            additionalContactKeys.Add(new Expression(childKey));
                        }

                        if (childKey == contactKey)
                        {
                            associationKeys.Add(new Expression(parentKey));
                        }
                    }
                }
            }

            // With no links, the list, holding at most the Self entry, is bound at once without a
            // query.
            if (additionalContactKeys.Count <= 0 && associationKeys.Count <= 0)
            {
                _contactRelationshipsView.SetDataBinding(viewModels);
                return;
            }

            // Else load them
            _contactRelationshipsView.Loading = true;

            // The background function appends the query rows to the same list that already holds
            // Self; that list is not yet bound to the view while it is being filled.
            _taskQueue.EnqueueSkippableFunction(() =>
            {
                var relationship = new FieldReference("contact_relationship");
                // Two restricted queries, each cut to key, type and description and extended with
                // a constant contact_relationship column, are unioned so that every row carries
                // its own relationship.
                var dataTable = _dataService.Clone()
                                            .QueryTable(PracticeSchema.Entities.Contact.Restrict(PracticeSchema.Fields.ContactKey.In(additionalContactKeys))
                                                                              .DropAllBut(PracticeSchema.Fields.ContactKey, PracticeSchema.Fields.ContactTypeKey, PracticeSchema.Fields.Description)
                                                                              .Extend(relationship, PracticeSchema.Enumerations.ContactRelationship.Additional)
                                                                              .Union(
                                                                                  PracticeSchema.Entities.Contact.Restrict(PracticeSchema.Fields.ContactKey.In(associationKeys))
                                                                                               .DropAllBut(PracticeSchema.Fields.ContactKey, PracticeSchema.Fields.ContactTypeKey, PracticeSchema.Fields.Description)
                                                                                               .Extend(relationship, PracticeSchema.Enumerations.ContactRelationship.Associations)));

                foreach (DataRow row in dataTable.Rows)
                {
                    var contactRelationship = row.Field<PracticeSchema.Enumerations.ContactRelationship>(relationship.Name);
                    viewModels.Add(new ContactRelationshipViewModel(row, contactRelationship));
                }

                return viewModels;
            }, bindingList =>
            {
                // Completion step: it does nothing if the view was removed in the meantime;
                // otherwise it clears Loading and binds the filled list.
                if (_contactRelationshipsView == null)
                {
                    return;
                }

                _contactRelationshipsView.Loading = false;

                _contactRelationshipsView.SetDataBinding(viewModels);
            });
        }

        private void _contactRelationshipsView_Load(object sender, EventArgs e)
        {
            Load();
        }
    }
}
