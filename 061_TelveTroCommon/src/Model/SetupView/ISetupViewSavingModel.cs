/*
 * Exposes a replaceable delegate that saves a dataset for an entity through the data service.
 */
using System;
using System.Data;
using TelveTro.Common.DataService;

namespace TelveTro.Common.Model.SetupView
{
    public interface ISetupViewSavingModel
    {
        Action<ICommonDataService, DataSet, CommonEntityBase> DatabaseSaveAction { get; set; }
    }
}
