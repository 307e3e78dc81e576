// Stand-in for the missing class EditMultipleSearchTextBoxSync: written from this part's calls.
using System;
using System.Data;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
    /// <summary>
    /// Keeps a client, engagement, project and task search box in step: each box is filtered by the
    /// keys chosen above it, and picking a project fills in its client and engagement.
    /// </summary>
    public class EditMultipleSearchTextBoxSync : IDisposable
    {
        private readonly ClientSearchTextBox _client;
        private readonly EngagementSearchTextBox _engagement;
        private readonly ProjectSearchTextBoxBase _project;
        private readonly TaskSearchTextBox _task;
        /// <summary>
        /// Set to true only while UpdateClientAndEngagementBoxes writes the client and engagement
        /// keys. The KeyChanged handlers those writes raise then return at once, and that method
        /// applies the filters itself in the order it needs.
        /// </summary>
        private bool _updating;

        /// <summary>Syncs the search boxes found in the view's update control.</summary>
        public EditMultipleSearchTextBoxSync(IMultipleUpdateView view)
            : this(Find<ClientSearchTextBox>(view.UpdateControl), Find<EngagementSearchTextBox>(view.UpdateControl),
                   Find<ProjectSearchTextBoxBase>(view.UpdateControl), Find<TaskSearchTextBox>(view.UpdateControl))
        {
        }

        /// <summary>
        /// Any box may be null, for example when Find finds none, and each use checks for that.
        /// Only the client, engagement and project boxes are subscribed; the task box only receives
        /// filters. Dispose removes these same handlers.
        /// </summary>
        public EditMultipleSearchTextBoxSync(ClientSearchTextBox client, EngagementSearchTextBox engagement, ProjectSearchTextBoxBase project, TaskSearchTextBox task)
        {
            _client = client;
            _engagement = engagement;
            _project = project;
            _task = task;
            if (_client != null) _client.KeyChanged += OnKeyChanged;
            if (_engagement != null) _engagement.KeyChanged += OnKeyChanged;
            if (_project != null) _project.KeyChanged += OnProjectKeyChanged;
        }

        /// <summary>
        /// Searches depth first: each child is tested, then its own descendants, before the next
        /// sibling. The first match wins, so a box nested inside an earlier panel is found before a
        /// later top-level one. A null parent or no match gives null.
        /// </summary>
        private static T Find<T>(Control parent) where T : Control
        {
            if (parent == null) return null;
            foreach (Control c in parent.Controls)
            {
                T found = c as T ?? Find<T>(c);
                if (found != null) return found;
            }
            return null;
        }

        private void OnKeyChanged(object sender, EventArgs e)
        {
            if (!_updating) ApplyFilters();
        }

        private void OnProjectKeyChanged(object sender, EventArgs e)
        {
            if (_updating) return;
            // The project's client and engagement are filled in before ApplyFilters runs, so the
            // new filters are built from the project's keys. A key that is not an int becomes
            // null, and that call then does nothing.
            UpdateClientAndEngagementBoxes(_project.Key as int?);
            ApplyFilters();
        }

        /// <summary>
        /// Filters cascade downward: engagement by client, project by client and engagement, task
        /// by all three. A box that is missing, or holds a non-int key, contributes null.
        /// </summary>
        private void ApplyFilters()
        {
            int? clientKey = _client?.Key as int?;
            int? engagementKey = _engagement?.Key as int?;
            if (_engagement != null) _engagement.FilterByClientKey = clientKey;
            if (_project != null)
            {
                _project.FilterByClientKey = clientKey;
                _project.FilterByEngagementKey = engagementKey;
            }
            if (_task != null)
            {
                _task.FilterByClientKey = clientKey;
                _task.FilterByEngagementKey = engagementKey;
                _task.FilterByProjectKey = _project?.Key as int?;
            }
        }

        /// <summary>Sets the client and engagement boxes to those of the given project.</summary>
        public void UpdateClientAndEngagementBoxes(int? projectKey)
        {
            if (!projectKey.HasValue) return;
            DataTable table = ServiceManager.CurrentDataService.QueryTable(
                Entities.Project.Restrict(Fields.ProjectKey == projectKey.Value).DropAllBut(Fields.EngagementKey, Fields.EngagementClientKey));
            // No matching project row leaves every box and filter unchanged.
            if (table.Rows.Count == 0) return;
            _updating = true;
            try
            {
                // The client is set and filters reapplied before the engagement is set, so the
                // engagement box is already limited to the new client when its key arrives.
                if (_client != null) _client.Key = table.Rows[0]["engagement__client_KEY"] as int?;
                ApplyFilters();
                if (_engagement != null) _engagement.Key = table.Rows[0]["engagement_KEY"] as int?;
                ApplyFilters();
            }
            finally
            {
                // Cleared in finally, so a throwing setter cannot leave the handlers switched off
                // for good.
                _updating = false;
            }
        }

        public void Dispose()
        {
            if (_client != null) _client.KeyChanged -= OnKeyChanged;
            if (_engagement != null) _engagement.KeyChanged -= OnKeyChanged;
            if (_project != null) _project.KeyChanged -= OnProjectKeyChanged;
        }
    }
}
