// Missing from the tree: SetupViewBase's add, edit and delete for on-the-fly use, written from the
// IOnTheFlyControl contract and the add/edit/delete model that the setup work item keeps in its state.
using TelveTro.Common.Model.SetupView.AddEditDeleteControl;

namespace TelveTro.Common.Controls.SetupView {
    public partial class SetupViewBase {
        private IAddEditDeleteModel OnTheFlyAddEditDeleteModel {
            get { return WorkItem == null ? null : WorkItem.State["topic://SearchResultsControl/AddEditDeletemodel"] as IAddEditDeleteModel; }
        }

        /// <summary>Starts adding a record; the new item's text is not used by a setup view.</summary>
        public bool AddItem(string newItem) {
            var model = OnTheFlyAddEditDeleteModel;
            if (model == null) return false;
            model.AddItem();
            return true;
        }

        /// <summary>Deletes the current record; the model asks for confirmation itself.</summary>
        public bool Delete(bool showConfirmationPrompt) {
            var model = OnTheFlyAddEditDeleteModel;
            if (model == null) return false;
            model.DeleteItem();
            return true;
        }

        public bool Edit() {
            var model = OnTheFlyAddEditDeleteModel;
            if (model == null) return false;
            model.EditItem();
            return true;
        }
    }
}
