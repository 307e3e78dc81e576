/*
 * Runs the add, edit and delete model of a setup screen inside a CompositeUI work item, with
 * Screen at the other end of every event-broker topic the model publishes or listens to. Build
 * registers a data service that answers each call with a default. It then puts the data set, two
 * client entities and a save callback into the work item's State under topic keys, and only after
 * that adds Screen and the model. Tests drive the model through its methods and through Screen's
 * published selection and load events. They then check what Screen recorded and what the save
 * callback was handed.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.Utility;
using Microsoft.Practices.ObjectBuilder;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Constants;
using TelveTro.Common.Controls.SetupView.AddEditDeleteControl;
using TelveTro.Common.Controls.SmartControls.Combo;
using TelveTro.Common.DataService;
using TelveTro.Common.Model.Controls;
using TelveTro.Common.Model.SetupView.AddEditDeleteControl;
using Xunit;

namespace Program.Tests.P061
{
    /// <summary>
    /// Each test calls Build for a fresh work item, so no model, screen or data set is shared
    /// between tests.
    /// </summary>
    public class SetupModelTests
    {
        /// <summary>A data service that answers every call with its type's default (no database here).</summary>
        private class NoDatabase : RealProxy
        {
            /// <summary>
            /// Passing ICommonDataService to the RealProxy base lets GetTransparentProxy be cast to
            /// that interface, which is how Build registers it as a service.
            /// </summary>
            public NoDatabase() : base(typeof(ICommonDataService)) { }
            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                var type = ((System.Reflection.MethodInfo)call.MethodBase).ReturnType;
                // A value type other than void gets a new default instance, because a null answer
                // could not be unboxed by the caller; a bool method answers false, a DataSet
                // method answers null.
                object result = type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
                // The call's own arguments go back as out arguments, so ref and out parameters
                // keep what the caller passed.
                return new ReturnMessage(result, call.Args, call.ArgCount, call.LogicalCallContext, call);
            }
        }

        /// <summary>
        /// Names the client table and its key column client_KEY, the column Screen.Select reads;
        /// Build puts a separate instance under each of the two entity keys.
        /// </summary>
        private class ClientEntity : CommonEntityBase
        {
            public override string TableName => "client";
            public override bool PersistChanges => true;
            public override IEntity CreateBusinessEntity(string tableName) => null;
            public override string PrimaryKeyName => "client_KEY";
        }

        /// <summary>Stands where the setup screen's view and presenter stand: answers and watches the model's topics.</summary>
        public class Screen
        {
            /// <summary>
            /// Added and Selected hold the rows last seen; Edited and Deleted count how often those
            /// topics arrived.
            /// </summary>
            public DataRow Added, Selected;
            public int Edited, Deleted;
            /// <summary>
            /// Null until the model publishes the dirty-flag topic, so a test can tell a published
            /// false from no publication.
            /// </summary>
            public bool? Dirty;
            /// <summary>
            /// RefuseAdd makes Adding cancel the add; ConfirmDeletes makes the custom delete prompt
            /// report itself handled.
            /// </summary>
            public bool RefuseAdd, ConfirmDeletes;

            [EventPublication("Search result selection changed", PublicationScope.WorkItem)]
            public event EventHandler<DataEventArgs<Tuple<object, object>>> SelectionChanged;
            /// <summary>
            /// Keeps the row for OnDelete and publishes its client_KEY as the tuple's first item,
            /// with null as the second.
            /// </summary>
            public void Select(DataRow row) { Selected = row; SelectionChanged?.Invoke(this, new DataEventArgs<Tuple<object, object>>(Tuple.Create(row["client_KEY"], (object)null))); }

            [EventPublication("Search results data loaded", PublicationScope.WorkItem)]
            public event EventHandler<DataEventNullableArgs<object>> Loaded;
            /// <summary>
            /// The third test raises this with null and with a real key to see a pending edit
            /// dropped or run.
            /// </summary>
            public void Load(object key) => Loaded?.Invoke(this, new DataEventNullableArgs<object>(key));

            /// <summary>
            /// The default delete prompt's wording, delete this client, is built from this reply.
            /// </summary>
            [EventSubscription("Get item type name")]
            public void ItemTypeName(object s, DataRequestEventArgs<string> e) => e.Data = "client";
            [EventSubscription("Adding item")]
            public void Adding(object s, CancelEventArgs e) => e.Cancel = RefuseAdd;
            [EventSubscription("Added item")]
            public void OnAdded(object s, DataEventArgs<DataRow> e) => Added = e.Data;
            [EventSubscription("Edited item")]
            public void OnEdited(object s, EventArgs e) => Edited++;
            /// <summary>
            /// With Handled left false the model asks through its own YesNo prompt on
            /// ShowPromptToUser, which the second test answers.
            /// </summary>
            [EventSubscription("Show custom delete prompt")]
            public void DeletePrompt(object s, ShowCustomDeletePromptEventArgs e) => e.Handled = ConfirmDeletes;
            /// <summary>
            /// Removes the row last passed to Select, so a test must select a row before DeleteItem
            /// or Selected is null here.
            /// </summary>
            [EventSubscription("Delete item")]
            public void OnDelete(object s, CancelHandledEventArgs e) => Selected.Delete();
            [EventSubscription("Deleted item")]
            public void OnDeleted(object s, EventArgs e) => Deleted++;
            [EventSubscription("Set dirty flag")]
            public void OnDirty(object s, DataEventArgs<bool> e) => Dirty = e.Data;
        }

        /// <summary>
        /// The service and every State entry are in place before AddNew, so they are there when
        /// Screen and the model are built into the work item.
        /// </summary>
        private static WinAddEditDeleteModel Build(DataSet ds, out Screen screen, Action<ICommonDataService, DataSet, CommonEntityBase> save)
        {
            var wi = new WorkItem();
            wi.InitializeRootWorkItem(new Builder());
            wi.Services.Add<ICommonDataService>((ICommonDataService)new NoDatabase().GetTransparentProxy());
            wi.State["topic://EnterCancelControl/uberdataset"] = ds;
            wi.State["topic://SetupViews/entityInstance"] = new ClientEntity();
            wi.State["topic://SetupViews/primaryEntityInstance"] = new ClientEntity();
            // The callback gets the data service, the data set the model saves and an entity,
            // letting each test capture that data set or mark a row failed.
            wi.State["topic://SetupViews/databaseCustomSave"] = save;
            screen = wi.Items.AddNew<Screen>();
            return wi.Items.AddNew<WinAddEditDeleteModel>();
        }

        private static DataSet Clients(params string[] names)
        {
            var ds = new DataSet("uber");
            ds.Tables.Add(ModelTests.ClientTable());
            foreach (var n in names) ds.Tables[0].Rows.Add(null, n, 0m);
            // AcceptChanges leaves every row Unchanged, so later RowState checks see only what the
            // model did.
            ds.AcceptChanges();
            return ds;
        }

        [Fact]
        public void AddEditAndDeleteRunThroughTheWorkItem()
        {
            var ds = Clients("Acme");
            DataSet saved = null;
            var model = Build(ds, out var screen, (svc, copy, entity) => saved = copy);
            // The custom prompt reports itself handled, so DeleteItem goes on to delete without
            // asking.
            screen.ConfirmDeletes = true;
            Assert.True(model.CanBeAdded);
            Assert.False(model.CanBeEdited || model.CanBeDeleted);

            screen.Select(ds.Tables[0].Rows[0]);
            Assert.True(model.CanBeEdited && model.CanBeDeleted);
            model.EditItem();
            Assert.Equal(1, screen.Edited);
            Assert.False(model.CanBeEdited);

            screen.Select(ds.Tables[0].Rows[0]);
            model.DeleteItem();
            // The saved data set still holds the row as Deleted while ds has none, so the save got
            // a data set other than ds and the delete was then accepted into ds; an unaccepted
            // delete would still count in Rows.
            Assert.Equal(DataRowState.Deleted, saved.Tables[0].Rows[0].RowState);
            Assert.Equal(0, ds.Tables[0].Rows.Count);
            Assert.Equal(1, screen.Deleted);
            // Dirty was published as false after the save, not left null.
            Assert.False(screen.Dirty);

            model.AddItem();
            Assert.NotNull(screen.Added);
            Assert.Same(ds.Tables[0], screen.Added.Table);
            Assert.Equal(DataRowState.Added, screen.Added.RowState);
            // While the new row is pending, a second add is not offered.
            Assert.False(model.CanBeAdded);
        }

        [Fact]
        public void AVetoedAddOrAFailedDeleteLeavesTheData()
        {
            var ds = Clients("Acme");
            // A RowError written into the data set handed to the save is what the model reads as a
            // failed save of that row.
            var model = Build(ds, out var screen, (svc, copy, entity) => copy.Tables[0].Rows[0].RowError = "in use");
            MessageBoxEventArgs prompt = null;
            // The handler replaces prompt on each message, so later asserts read the latest one.
            model.ShowPromptToUser += (s, e) => prompt = e;

            screen.RefuseAdd = true;
            model.AddItem();
            Assert.Null(screen.Added);
            Assert.Single(ds.Tables[0].Rows);

            // Unanswered, the default prompt asks first; "No" keeps the client.
            screen.Select(ds.Tables[0].Rows[0]);
            model.DeleteItem();
            Assert.Equal("Are you sure you want to delete this client?", prompt.Text);
            Assert.Equal(CommonMessageBoxButtons.YesNo, prompt.Buttons);
            prompt.DialogResponse(CommonDialogResult.No, null);
            Assert.Equal(DataRowState.Unchanged, ds.Tables[0].Rows[0].RowState);

            // "Yes" tries; the save reports the row in use, so the delete is rolled back.
            prompt.DialogResponse(CommonDialogResult.Yes, null);
            // prompt now holds the second message, whose text is the row error the save wrote.
            Assert.Equal("in use", prompt.Text);
            Assert.Equal(DataRowState.Unchanged, ds.Tables[0].Rows[0].RowState);
            // The deleted topic was still published once even though the row was rolled back to
            // Unchanged.
            Assert.Equal(1, screen.Deleted);
        }

        [Fact]
        public void APendingEditRunsWhenItsKeyLoadsAndIsDroppedWhenNothingLoads()
        {
            var ds = Clients("Acme");
            var model = Build(ds, out var screen, (svc, copy, entity) => { });
            var key = ds.Tables[0].Rows[0]["client_KEY"];

            // The edit waits in OnTheFlyContext until a search-result load arrives.
            model.OnTheFlyContext = new OnTheFlyContext { OnTheFlyOperation = OnTheFlyOperations.Edit, KeyValue = key };
            screen.Load(null);
            Assert.Null(model.OnTheFlyContext);
            Assert.Equal(0, screen.Edited);

            model.OnTheFlyContext = new OnTheFlyContext { OnTheFlyOperation = OnTheFlyOperations.Edit, KeyValue = key };
            // The row is selected before its key loads, so Screen holds it when the model carries
            // out the edit.
            screen.Select(ds.Tables[0].Rows[0]);
            screen.Load(key);
            Assert.Null(model.OnTheFlyContext);
            Assert.Equal(1, screen.Edited);
        }
    }
}
