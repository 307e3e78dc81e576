/*
 * Declares a replaceable callback taking a DataRowWrapper, a string and an optional int.
 */
using System;
using TelveTro.Common.Models;

namespace TelveTro.Practice.TimeAndExpenseEntry.Models
{
    internal interface IHasSubModels
    {
        Action<DataRowWrapper, string, int?> InitializeModelDelegate { get; set; }
    }
}
