/*
 * Carries a sort specification together with the Cancel flag inherited from CancelEventArgs, which
 * a handler can set so the code raising the event knows to skip the change. Null specifications
 * are rejected.
 */
using System.Collections.Generic;
using System.ComponentModel;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema
{
  public class SortChangingEventArgs : CancelEventArgs
  {
    private readonly IEnumerable<SortElement>
      _sortSpecification;

    [NotNull]
    public IEnumerable<SortElement> SortSpecification
    {
      get
      {
        return _sortSpecification;
      }
    }

    public SortChangingEventArgs(
      [NotNull]IEnumerable<SortElement> sortSpecification)
    {
      if (sortSpecification == null)
      {
        throw new System.ArgumentNullException(nameof(sortSpecification));
      }

      _sortSpecification = sortSpecification;
    }
  }
}
