// Stand-in for the missing IDisposableFormulaItem: marks parsed formula items that Formula.Dispose disposes.
using System;

namespace TelveTro.Common.Reports.Formulas
{
    public interface IDisposableFormulaItem : IDisposable
    {
    }
}
