/*
 * Marks a class with a help file name, stored as given and read back through HelpFile.
 */
using System;

namespace TelveTro.Common.Controls {
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class ZenlelixHelpAttribute : Attribute {
    private readonly string _helpFile;

    public ZenlelixHelpAttribute(string helpFile) {
      _helpFile = helpFile;
    }

    public string HelpFile {
      get { return _helpFile; }
    }
  }
}
