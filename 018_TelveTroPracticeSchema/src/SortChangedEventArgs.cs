/*
 * Carries a sort specification as a sequence of SortElement. The constructor rejects null and
 * keeps the reference as given, so SortSpecification reflects any later changes to that sequence.
 */
using System.Collections.Generic;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema
{
  public class SortChangedEventArgs : System.EventArgs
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

    public SortChangedEventArgs(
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
