/*
 * Models one sort key with a direction as a value type in all but name: two elements are equal
 * when their key text and direction match. Single elements or whole sequences convert into
 * OrderingListElement values for the data service's expression model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelveTro.Common.DataService;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema
{
  public class SortElement : IEquatable<SortElement>
  {
    private readonly string _key;
    private readonly bool _isAscending;

    [NotNull]
    public string Key
    {
      get
      {
        return _key;
      }
    }

    public bool IsAscending
    {
      get
      {
        return _isAscending;
      }
    }

    public SortElement([NotNull]string key, bool isAscending)
    {
      if (key == null)
      {
        throw new ArgumentNullException(nameof(key));
      }

      _key = key;
      _isAscending = isAscending;
    }

    /// <summary>
    /// Defaults to ascending order.
    /// </summary>
    public SortElement([NotNull]string key)
      : this(key, true)
    {
    }

    public bool Equals(SortElement other)
    {
      if (ReferenceEquals(other, null))
      {
        return false;
      }

      if (ReferenceEquals(this, other))
      {
        return true;
      }

      // The static object.Equals on the two key strings uses string equality, which is
      // case-sensitive and ordinal.
      return Equals(other.Key, Key) && other.IsAscending == IsAscending;
    }

    public override bool Equals(object obj)
    {
      if (ReferenceEquals(obj, null))
      {
        return false;
      }

      if (ReferenceEquals(this, obj))
      {
        return true;
      }

      // Requiring the exact type means an instance of a subclass never equals a SortElement, so
      // equality stays symmetric.
      if (obj.GetType() != typeof (SortElement))
      {
        return false;
      }

      return Equals((SortElement)obj);
    }

    public override int GetHashCode()
    {
      // Equal elements get equal hashes. For example, a key hashing to 1 sorted ascending gives (1
      // * 397) ^ 1 = 396.
      return (Key.GetHashCode() * 397) ^ IsAscending.GetHashCode();
    }

    [NotNull]
    public OrderingListElement ToOrderingListElement()
    {
      var key = new FieldReference(Key);

      // Ascending returns the bare FieldReference through its conversion to OrderingListElement,
      // while descending wraps it with Expression.Descending.
      return IsAscending ? (OrderingListElement)key : Expression.Descending(key);
    }
  }

  public static class SortElementExtensions
  {
    [NotNull]
    public static ICollection<OrderingListElement> ToOrderingListElements(
      [NotNull]this IEnumerable<SortElement> sortElements)
    {
      // ToArray evaluates the sequence at once, so the result is a fixed snapshot in input order.
      return sortElements.Select(element => element.ToOrderingListElement())
        .ToArray();
    }
  }
}
