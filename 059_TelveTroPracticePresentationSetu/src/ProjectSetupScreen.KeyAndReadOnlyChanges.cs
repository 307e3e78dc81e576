/*
 * Keeps the project setup screen's controls, project model and link tables consistent as keys,
 * privileges and read-only state change. RemoveDeletedLinks prunes Link_Group rows for one record
 * and then the Link rows under the group keys it finds. OnReadOnlyChanged and OnClientKeyChanged
 * share GetReadyOnlyAfterPrivileges, so the number box, client box and template list follow one
 * privilege rule. UpdateTextFields copies the current control selections into _projectModel.
 * GetNextKey hands out negative keys for rows that have not been saved.
 */
using System;
using System.Data;
using System.Text;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Security;
using TelveTro.PracticeSchema;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Setup
{
    public partial class ProjectSetupScreen : ApplicationScreenBase
    {
        public static void RemoveDeletedLinks([NotNull] DataSet dataSource, [NotNull] DataSet localDataSource, [NotNull] string tableName, int key)
        {
            // Matches link groups by the table's information key and this record's key, so only
            // one record's groups are touched in each table.
            string linkGroupFilter = string.Format(
                new DataSetExpressionFormatter(),
                "{0:@} = {1} AND {2:@} = {3}",
                LinkGroupEntity.TableInformationKey,
                TableInfo.ForName(tableName).TableInformationKey,
                LinkGroupEntity.RowKey,
                key);
            // Both Link_Group tables, the group key column and the filter go to RemoveDeletedRows
            // before any group keys are read.
            RemoveDeletedRows(
                dataSource.Tables["Link_Group"],
                localDataSource.Tables["Link_Group"],
                LinkGroupEntity.LinkGroupKey,
                linkGroupFilter);

            var keyList = new StringBuilder();

            bool first = true;
            // Group keys are read from dataSource after the call above and joined with commas, so
            // keys 5 and 7 become "5, 7".
            foreach (DataRow row in dataSource.Tables["Link_Group"].Select(linkGroupFilter))
            {
                if (first)
                    first = false;
                else
                    keyList.Append(", ");

                keyList.Append(DataSetExpressionFormatter.FormatItem(row[LinkGroupEntity.LinkGroupKey]));
            }

            // With no matching groups the Link pass is skipped, which also keeps an empty "IN ()"
            // out of the filter.
            if (keyList.Length > 0)
            {
                // For keys 5 and 7 the filter becomes the link-group-key column followed by "IN
                // (5, 7)".
                string linkFilter = StringFormatter.Format(
                    "{0} IN ({1})",
                    LinkEntity.LinkGroupKey,
                    keyList.ToString());
                RemoveDeletedRows(
                    dataSource.Tables["Link"],
                    localDataSource.Tables["Link"],
                    LinkEntity.LinkKey,
                    linkFilter);
            }
        }

        private void OnReadOnlyChanged()
        {
            PrivilegesBase privileges = ServiceManager.CurrentAuthorization.Privileges;

            // A value that ReadOnly already made true stays true, because privileges can only add
            // restrictions.
            bool isReadOnly = GetReadyOnlyAfterPrivileges(privileges);

            _numberUltraTextEditor.ReadOnly = isReadOnly;
            // Runs between the two ReadOnly assignments so the client search box gets the same
            // privilege-based state.
            OnClientKeyChanged();
            _projectTemplateDropDownList.ReadOnly = isReadOnly;
            // This checks whether the linked controls have been set yet to cause a read only refresh.
            ProjectEnabledChanged((_clientSearchTextBox.Key is int && _projectTemplateDropDownList.Value is int));
            // The custom field grid also needs its own custom-fields edit role, even when the rest
            // of the screen is editable.
            _customValueGrid.ReadOnly = (isReadOnly || !privileges.HasRole(Privileges.CSP_Data_SchItem_Project_CustFields_Edit));
        }

        private bool GetReadyOnlyAfterPrivileges(PrivilegesBase privileges)
        {
            bool isReadOnly = ReadOnly;
            // With no added row the screen is editing an existing project and needs the edit
            // privilege; otherwise it needs the add role.
            if (_addedRow == null)
            {
                isReadOnly |= !_hasEditPrivilege;
            }
            else
            {
                isReadOnly |= !privileges.HasRole(Privileges.CSP_Data_SchItem_Project_Add);
            }
            return isReadOnly;
        }

        private void UpdateTextFields()
        {
            string engagementId;
            // When the engagement list has no data source, the id comes from the search box
            // instead.
            if (_engagementDropDownList.DataSource == null)
            {
                engagementId = _engagementSearchTextBox.Id;
            }
            else
            {
                engagementId = _engagementDropDownList.ActiveRow == null
                       ? string.Empty
                       : _engagementDropDownList.ActiveRow.Cells[EngagementEntity.EngagementTemplateEngagementTemplateId].Text;
            }
            _projectModel.EngagementTemplateEngagementTemplateId = engagementId;
            // The previous suspension state is saved and restored in finally, so an outer
            // suspension survives and an exception cannot leave dirty tracking off.
            bool wasDirtySuspended = _localDataSource.IsDirtySuspended;
            _localDataSource.IsDirtySuspended = true;
            try
            {
                _projectModel.ResponsibleStaffStaffId = _responsibleSearchTextBox.Id;
                _projectModel.ResponsibleStaffDescription = _responsibleSearchTextBox.Description;
                _projectModel.AssignedStaffList = _assignmentView.Description;
                _assignedStaffControl.UpdatePrimaryStaffInfo(_projectModel);
            }
            finally
            {
                _localDataSource.IsDirtySuspended = wasDirtySuspended;
            }
            string projectTemplateId;
            if (_projectTemplateDropDownList.ActiveRow == null)
            {
                projectTemplateId = string.Empty;
            }
            else
            {
                projectTemplateId = _projectTemplateDropDownList.ActiveRow.Cells[ProjectTemplateEntity.ProjectTemplateId].Text;
            }
            _projectModel.ProjectTemplateProjectTemplateId = projectTemplateId;
            string priorityDescription;
            if (_priorityDropDownList.ActiveRow == null)
            {
                priorityDescription = string.Empty;
            }
            else
            {
                priorityDescription = _priorityDropDownList.ActiveRow.Cells[PriorityEntity.Description].Text;
            }
            _projectModel.PriorityDescription = priorityDescription;
            string departmentId;
            if (_departmentDropDownList.ActiveRow == null)
            {
                departmentId = string.Empty;
            }
            else
            {
                departmentId = _departmentDropDownList.ActiveRow.Cells[DepartmentEntity.DepartmentId].Text;
            }
            _projectModel.DepartmentId = departmentId;
            // Runs after every id and description above has been assigned to the model.
            _projectModel.UpdateCachedData();
            _projectModel.StaffQualificationsFilterDescription = _assignmentView.StaffQualificationFilterDescription;

            // Runs after all model fields are set.
            EndCurrentEdit();
        }

        private void UpdateEngagementFilter()
        {
            // Without an int client key, the filter uses 0.
            int clientKeyValue = 0;
            if (_clientSearchTextBox.Key is int)
            {
                clientKeyValue = (int)_clientSearchTextBox.Key;
            }
            // The list's data source is cast to DataView so its RowFilter can limit engagements to
            // the selected client.
            if (_engagementDropDownList.DataSource != null)
            {
                ((DataView)_engagementDropDownList.DataSource).RowFilter = string.Format(
                    new DataSetExpressionFormatter(),
                    "{0:@} = {1}",
                    EngagementEntity.ClientKey,
                    clientKeyValue);
            }
            // The search box gets the same client key, so both ways of choosing an engagement stay
            // in step.
            _engagementSearchTextBox.FilterByClientKey = clientKeyValue;
        }

        private void OnClientKeyChanged()
        {
            // Does nothing until a project key has been set.
            if (_projectKey is int)
            {
                // A fixed client key locks the box and takes it out of the tab order.
                if (_clientKey != null)
                {
                    _clientSearchTextBox.Key = _clientKey;
                    _clientSearchTextBox.ReadOnly = true;
                    _clientSearchTextBox.TabStop = false;
                }
                else
                {
                    bool isReadOnly = GetReadyOnlyAfterPrivileges(ServiceManager.CurrentAuthorization.Privileges);
                    if (_clientSearchTextBox.Key == null)
                    {
                        // A null key is replaced with DBNull.Value, so the control holds a
                        // database null instead.
                        _clientSearchTextBox.Key = DBNull.Value;
                    }
                    _clientSearchTextBox.ReadOnly = isReadOnly;
                    _clientSearchTextBox.TabStop = true;
                }
                UpdateEngagementFilter();
            }
        }

        private void OnEngagementKeyChanged()
        {
            if (_engagementKey is int)
            {
                // Keeps an existing client filter and only falls back to _clientKey when none is
                // set.
                _engagementSearchTextBox.FilterByClientKey = _engagementSearchTextBox.FilterByClientKey ?? _clientKey;
                _engagementSearchTextBox.Key = _engagementKey;
                _engagementSearchTextBox.ReadOnly = true;
                _engagementSearchTextBox.TabStop = false;
            }
            else
            {
                if (_engagementSearchTextBox.Key == null)
                {
                    _engagementSearchTextBox.Key = DBNull.Value;
                }
                // This checks whether the linked controls have been set yet to cause a read only refresh.
                _engagementSearchTextBox.ReadOnly = !(_clientSearchTextBox.Key is int && _projectTemplateDropDownList.Value is int);
                _engagementSearchTextBox.TabStop = true;
            }
        }

        private static int GetNextKey(DataSet dataSet, string tableName, string keyName)
        {
            DataTable table = dataSet.Tables[tableName];
            if (table != null)
            {

                // Sorting the negative keys in ascending order puts the most negative key first.
                string filter = keyName + " < 0";
                DataRow[] rows = table.Select(filter, keyName);
                if (rows.Length != 0)
                {
                    // If the smallest key is -3, this returns -4. The checked cast throws
                    // OverflowException at int.MinValue.
                    return checked((int)rows[0][keyName] - 1);
                }
            }
            // A missing table, or one with no negative keys, starts the sequence at -1.
            return -1;
        }

        private void OnProjectKeyChanged()
        {
            // The key only takes effect through the bound data, so it is rejected before binding
            // instead of being applied to nothing.
            if (_dataSource == null)
                throw new ApplicationException("Binding must be done before project key may be set.");

            OnBindingChanged();
        }
    }
}
