/*
 * Wraps a list of items handed to an export; the parameterless constructor leaves Items null.
 */
using System.Collections.Generic;

namespace TelveTro.Practice.Presentation.File.Export {
 public class ExportArgument<T> {
  private readonly List<T> _items;

  public ExportArgument() {
  }

  public ExportArgument(List<T> items) {
   _items = items;
  }

  public List<T> Items { get { return _items; } }
 }
}
