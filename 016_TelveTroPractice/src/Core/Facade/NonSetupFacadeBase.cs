/*
 * Holds a DataSet and sends its pending changes through a data service. Update clears old errors,
 * takes the changed rows, and trims each changed table to the columns its entity schema declares.
 * It then runs Validate, and only if that passes sends the changes to the service. The result is
 * merged back, and Update reports success when no row errors remain.
 */
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Core.Facade
{
    public class NonSetupFacadeBase
    {
        private IDataService _dataService;
        private DataSet _dataSource = InvariantCulture.NewDataSet();

        protected NonSetupFacadeBase()
        {
            // When this flag is set, the service stays null until a caller assigns DataService.
            if (!ZenlelixEnvironment.InVisualStudio)
                _dataService = ServiceManager.CurrentDataService;
        }

        public virtual IDataService DataService
        {
            get { return _dataService; }
            set { _dataService = value; }
        }

        public virtual DataSet DataSource
        {
            get { return _dataSource; }
            set { _dataSource = value; }
        }

        public virtual bool Validate(DataSet dataSet) => true;

        public virtual bool Update()
        {
            DataSetTools.ClearErrors(_dataSource);
            // GetChanges returns null when nothing is pending, so Update then succeeds without
            // calling the service.
            var changes = _dataSource.GetChanges();

            if (changes == null)
                return true;

            var dataTemplate = InvariantCulture.NewDataSet();
            foreach (DataTable table in _dataSource.Tables)
            {
                // A table whose entity lookup throws EntityNotFoundException is skipped and keeps
                // all of its columns.
                try
                {
                    IEntity commonEntity;

                    DataService.TryGetEntity(table.TableName, out commonEntity);

                    commonEntity.FillSchema(dataTemplate, false);

                    // The loop runs backwards so that RemoveAt does not shift columns it has not
                    // yet checked. Only columns in the entity's schema are sent.
                    for (var i = changes.Tables[commonEntity.TableName].Columns.Count - 1; i >= 0; i--)
                        if (!dataTemplate.Tables[commonEntity.TableName].Columns.Contains(
                            changes.Tables[commonEntity.TableName].Columns[i].ColumnName))
                            changes.Tables[commonEntity.TableName].Columns.RemoveAt(i);
                }
                catch (EntityNotFoundException)
                {
                }
            }

            // When validation fails, the changes are not sent but are still merged back. Any row
            // errors that Validate set then make HasErrors true, and Update returns false.
            if (Validate(changes))
                changes = DataService.Update(changes);

            _dataSource.Merge(changes);
            return !_dataSource.HasErrors;
        }
    }
}
