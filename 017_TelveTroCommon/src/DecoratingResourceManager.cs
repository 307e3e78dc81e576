using System;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace TelveTro.Common;

/// <summary>
/// A manager for localized resources which "decorates" a resource string to allow clear testing of which resources
/// have no localization or are overlooked. Optionally the resource name can be shown instead of its value.
/// </summary>
/// <remarks>
/// Note that the classes have to be relinked to the decorating resource manager after the initial load.
/// This class provides a static convenience method for this purpose.
/// </remarks>
public class DecoratingResourceManager : ResourceManager
{
    /// <summary>
    /// These flags are static, so they switch decoration on or off for every instance at once.
    /// </summary>
    public static bool DecorationEnabled;

    public static bool ShowNames;

    public DecoratingResourceManager(string baseName, Assembly assembly)
        : base(baseName, assembly) { }

    /// <summary>
    /// Returns the value of the specified string resource named by the specified name for the specified culture.
    /// If <paramref name="resourceCulture"/> is <b>null</b> then <see cref="Formatter.CurrentUICulture"/> is used.
    /// </summary>
    /// <param name="name">Name of the resource to grab the value of</param>
    /// <param name="resourceCulture">Which culture to obtain, or <b>null</b> for <see cref="Formatter.CurrentUICulture"/></param>
    /// <returns>Value of the string resource for the specified culture.</returns>
    public override string GetString(string name, CultureInfo resourceCulture)
    {
        var value = base.GetString(name, resourceCulture ?? Formatter.CurrentUICulture);
        // A missing resource stays null and is not decorated, so callers can still tell it is
        // missing.
        if (value == null) return null;
        // ShowNames takes precedence over the localized value, but the name is still decorated
        // when decoration is on.
        if (ShowNames) value = name;
        return DecorationEnabled ? "←" + value + "→" : value;
    }

    public static void SetResourceManager(Type type)
    {
        // This relies on the generated resource class keeping its manager in a private static
        // field named "resourceMan". If there is no such field, the call does nothing.
        var field = type.GetField("resourceMan", BindingFlags.NonPublic | BindingFlags.Static);
        if (field != null) field.SetValue(null, new DecoratingResourceManager(type.FullName, type.Assembly));
    }
}
