/*
 * Holds the module filter control factories by name, starting with the Common factory that the
 * type initializer registers on first use of this class.
 */
using System;
using System.Collections.Generic;

using anchor=TelveTro.Common.Controls.Filters.IModuleFilterControlFactory;

namespace TelveTro.Practice.Controls.Filters
{
  public static class FilterControlFactories
  {
    static FilterControlFactories()
    {
      //register the IModuleFilterControlFactory objects here.
      //module filter control factories are generally provided by designers.
      Register(new CommonFilterControlFactory("Common"));
    }

    internal static ICollection<anchor> Factories => _factories.Values;

    public static void Register(anchor factory)
    {
      if (factory is null) throw new ArgumentNullException(nameof(factory));
      // The indexer replaces any factory already registered under the same name instead of
      // throwing.
      _factories[factory.Name] = factory;
    }
    public static void Unregister(string factoryName)
    {
      // Null or empty names throw; an unknown name is ignored.
      if (string.IsNullOrEmpty(factoryName)) throw new ArgumentNullException(nameof(factoryName));
      if (_factories.ContainsKey(factoryName))
        _factories.Remove(factoryName);
    }

    #region Properties

    private static readonly IDictionary<string, anchor> _factories = new Dictionary<string, anchor>();

    #endregion
  }
}
