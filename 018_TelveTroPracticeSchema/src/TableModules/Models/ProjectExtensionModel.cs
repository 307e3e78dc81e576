/*
 * Wraps one project extension row: each property reads or writes a single column of that entity
 * through the typed ModelBase accessors, so the model keeps no values apart from its row.
 * FillSchema prepares a DataSet for such rows by filling the entity's table schema and then adding
 * the entity relations.
 */
using TelveTro.Common.DataService;
using TelveTro.Common.Models;
using System;
using System.Data;

namespace TelveTro.PracticeSchema.TableModules.Models
{
    public class ProjectExtensionModel : ModelBase
    {
        public static void FillSchema(DataSet dataSet, IDataService dataService)
        {
            // The table schema goes in first so that AddRelations runs against a DataSet that
            // already holds this entity's table.
            ProjectExtensionEntity.Instance.FillSchema(dataSet, false);
            EntityTools.AddRelations(dataService, dataSet);
        }

        public int ProjectExtensionKey
        {
            get => GetValue_Int(ProjectExtensionEntity.ProjectExtensionKey);
            set => SetValue_Int(ProjectExtensionEntity.ProjectExtensionKey, value);
        }

        public int ProjectKey
        {
            get => GetValue_Int(ProjectExtensionEntity.ProjectKey);
            set => SetValue_Int(ProjectExtensionEntity.ProjectKey, value);
        }

        public int ExtensionNumber
        {
            get => GetValue_Int(ProjectExtensionEntity.ExtensionNumber);
            set => SetValue_Int(ProjectExtensionEntity.ExtensionNumber, value);
        }

        public DateTime DueDate
        {
            get => GetValue_DateTime(ProjectExtensionEntity.DueDate);
            set => SetValue_DateTime(ProjectExtensionEntity.DueDate, value);
        }

        public DateTime OriginalDueDate
        {
            get => GetValue_DateTime(ProjectExtensionEntity.OriginalDueDate);
            set => SetValue_DateTime(ProjectExtensionEntity.OriginalDueDate, value);
        }
    }
}
