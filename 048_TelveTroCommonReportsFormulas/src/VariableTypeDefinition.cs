using System;
using System.Collections;
using TelveTro.Common.Reflection;

namespace TelveTro.Common.Reports.Formulas {
  /// <summary>
  /// Used to hold a combination of <see cref="VariableTypeDefinitionAttribute" /> and the
  /// <see cref="VariableBase" />-derived class.
  /// </summary>
  public class VariableTypeDefinition {
    /// <summary>
    /// Only used as a buffer while ReloadItems runs; typeLoader_AttributeFound adds to it and it is
    /// null otherwise.
    /// </summary>
    private static ArrayList tempList;
    private static bool onlyLoadZenlelixFiles = true;

    /// <summary>
    /// Initializes a new instance of <see cref="VariableTypeDefinition" />.
    /// </summary>
    /// <param name="vtda"><see cref="VariableTypeDefinitionAttribute" />.  Cannot be null.</param>
    /// <param name="variableType"><see cref="VariableBase" />-derived class.  Cannot be null.</param>
    private VariableTypeDefinition(VariableTypeDefinitionAttribute vtda, Type variableType) {
      if (vtda == null) {
        throw new ArgumentNullException(nameof(vtda));
      }
      if (variableType == null) {
        throw new ArgumentNullException(nameof(variableType));
      }
      // A bad parameter type or a class that is not a variable throws while loading, which stops
      // the whole reload.
      ValidateParameterTypes(vtda.ParameterTypes);
      ValidateVariableType(variableType);
      VariableType = variableType;
      LastParameterCanBeMultiple = vtda.LastParameterCanBeMultiple;
      ParameterTypes = vtda.ParameterTypes;
      Required = vtda.Required;
    }

    /// <summary>
    /// <see langword="false"/> if the parameters may be left out altogether.
    /// </summary>
    public bool Required { get; private set; }

    /// <summary>
    /// Global collection of <see cref="VariableTypeDefinition" /> created from objects in the base path.
    /// </summary>
    public static VariableTypeDefinition[] AllVariableTypeDefinitions {
      get;
      private set;
    }

    /// <summary>
    /// Returns true if only the .ZENLELIX files should be loaded.  Setting this property to a different value
    /// clears and reloads the <see cref="VariableTypeDefinition" /> classes.
    /// </summary>
    public static bool OnlyLoadZenlelixFiles {
      get { return onlyLoadZenlelixFiles; }
      set {
        if (onlyLoadZenlelixFiles == value) {
          return;
        }
        onlyLoadZenlelixFiles = value;
        AllVariableTypeDefinitions = null;
        ReloadItems();
      }
    }

    /// <summary>
    /// <see cref="Type" /> of the variable.  The type is what is passed to the constructor of the
    /// <see cref="VariableBase" />-derived class, so this will be the <see cref="Type" /> in that constructor.  Cannot be null.
    /// </summary>
    /// <value>
    /// The type of the variable.
    /// </value>
    public Type VariableType {
      get;
      private set;
    }

    /// <summary>
    /// <c>true</c> if the last parameter can be used multiple times.  Example would be the MIN
    /// variable that should be MIN(double, double, ... double).
    /// </summary>
    /// <value>
    ///   <c>true</c> if [last parameter can be multiple]; otherwise, <c>false</c>.
    /// </value>
    public bool LastParameterCanBeMultiple {
      get;
      private set;
    }

    /// <summary>
    /// Array of types for the parameters.  If <see cref="ParameterItemBase" /> is used as the value, then any
    /// parameter type may be passed as a parameter.
    /// </summary>
    /// <value>
    /// The parameter types.
    /// </value>
    public Type[] ParameterTypes {
      get;
      private set;
    }

    #region Static Methods

    /// <summary>
    /// The first use of this type loads every definition from the base directory.
    /// </summary>
    static VariableTypeDefinition() {
      ReloadItems();
    }

    /// <summary>
    /// Reloads the <see cref="VariableTypeDefinition" /> classes from all .NET assemblies located in the
    /// <paramref name="pathsToSearch" /> paths. If no paths are passed, then the base directory is used.  Use
    /// an asterisk in the file name to find all files that match, or no asterisk to search for files with a
    /// specific file name.
    /// </summary>
    /// <param name="pathsToSearch">
    /// <see cref="String" /> array of paths that contain .NET assemblies to search.  Can be empty or null.
    /// </param>
    public static void ReloadItems(params string[] pathsToSearch) {
      tempList = AllVariableTypeDefinitions == null ? new ArrayList() : new ArrayList(AllVariableTypeDefinitions);
      // Once definitions are loaded, later calls without paths do nothing; given paths are scanned
      // and definitions already loaded are kept. An empty result causes a rescan each time.
      if (AllVariableTypeDefinitions != null && AllVariableTypeDefinitions.Length != 0 && (pathsToSearch == null || pathsToSearch.Length == 0)) {
        return;
      }
      pathsToSearch = FormulaErrorBase.GetResolvedPathsToSearch(pathsToSearch);
      foreach (var path in pathsToSearch) {
        var typeLoader = new TypeLoader(typeof (VariableTypeDefinitionAttribute),
          path,
          true,
          OnlyLoadZenlelixFiles,
          VariableListManager.SearchInheritedClassesForVariableTypeDefinitions)
                                         {
                                           AssembliesToSearch = VariableListManager.VariableAssemblies
                                         };
        try {
          typeLoader.AttributeFound += typeLoader_AttributeFound;
          typeLoader.LoadTypes();
        } finally {
          typeLoader.AttributeFound -= typeLoader_AttributeFound;
        }
      }
      AllVariableTypeDefinitions = (VariableTypeDefinition[]) tempList.ToArray(typeof (VariableTypeDefinition));
      tempList = null;
    }

    /// <summary>
    /// Returns all of the <see cref="VariableTypeDefinition" />s for a <see cref="VariableBase" />-derived class specified
    /// in <paramref name="variableClassType" />.
    /// Can return empty array.
    /// </summary>
    /// <param name="variableClassType"><see cref="Type" /> of the class derived from
    /// <see cref="VariableBase" />.
    /// Cannot be null.</param>
    /// <returns>
    /// <see cref="VariableTypeDefinition" /> array.
    /// </returns>
    public static VariableTypeDefinition[] GetVariableTypeDefinitions(Type variableClassType) {
      ArrayList variableTypeDefinitions = new ArrayList();
      // Exact type match only; definitions declared for a base class do not apply to derived
      // classes.
      foreach (VariableTypeDefinition variable in AllVariableTypeDefinitions) {
        if (variable.VariableType != variableClassType) {
          continue;
        }
        variableTypeDefinitions.Add(variable);
      }
      return (VariableTypeDefinition[]) variableTypeDefinitions.ToArray(typeof (VariableTypeDefinition));
    }

    /// <summary>
    /// Returns the <see cref="VariableTypeDefinition" /> that matches the <see cref="Type" /> and
    /// <see cref="ParameterItemBase" /> array types.  The <see cref="ParameterItemBase" /> array may be null
    /// if parameters are not used.  Returns <c>null</c> is not found.
    /// </summary>
    /// <param name="variableClassType"><see cref="Type" /> of the class derived from
    /// <see cref="VariableBase" />.
    /// Cannot be null.</param>
    /// <param name="parameters"><see cref="ParameterItemBase" /> parameters to use.</param>
    /// <returns>
    /// <see cref="VariableTypeDefinition" /> instance.
    /// </returns>
    public static VariableTypeDefinition GetVariableTypeDefinition(
      Type variableClassType, params ParameterItemBase[] parameters) {
      var allVariableDefinitions = GetVariableTypeDefinitions(variableClassType);
      foreach (var variableDefinition in allVariableDefinitions) {
        if (variableDefinition.ValidateParameters(parameters)) {
          return variableDefinition;
        }
      }
      return null;
    }

    /// <summary>
    /// Checks to see if the the current <see cref="VariableTypeDefinition" /> is valid for the given
    /// <see cref="ParameterItemBase" /> parameters.
    /// </summary>
    /// <param name="parameters"><see cref="ParameterItemBase" /> parameters to use.</param>
    public bool ValidateParameters(params ParameterItemBase[] parameters) {
      if (parameters == null) {
        parameters = new ParameterItemBase[0];
      }
      if (parameters.Length == 0 && !Required) {
        return true;
      }
      // A signature with no parameters accepts only an empty argument list, even when it is marked
      // as repeating.
      if (parameters.Length != 0 && ParameterTypes.Length == 0) {
        return false;
      }
      if (LastParameterCanBeMultiple) {
        // A repeating signature needs at least every declared position filled; extra arguments are
        // checked against the last type.
        if (parameters.Length < ParameterTypes.Length) {
          return false;
        }
      } else if (parameters.Length != ParameterTypes.Length) {
        return false;
      }
      for (int i = 0; i < parameters.Length; i++) {
        if (i < ParameterTypes.Length) {
          if (!ValidateParameter(parameters[i], ParameterTypes[i])) {
            return false;
          }
        } else if (!ValidateParameter(parameters[i], ParameterTypes[ParameterTypes.Length - 1])) {
          return false;
        }
      }
      return true;
    }

    private static void typeLoader_AttributeFound(object sender, AttributeFoundEventArgs e) {
      // A class already loaded, e.g. from a folder scanned before, is not added twice.
      foreach (VariableTypeDefinition definition in tempList) {
        if (definition.VariableType == e.ClassType) {
          return;
        }
      }
      foreach (VariableTypeDefinitionAttribute attribute in (Array) e.Attributes) {
        tempList.Add(new VariableTypeDefinition(attribute, e.ClassType));
      }
    }

    private static bool ValidateParameter(ParameterItemBase actualParameter, Type expectedType) {
      // A formula error is accepted in any position, so errors pass through to the variable.
      if (actualParameter is FormulaErrorBase) {
        return true;
      }
      // A null parameter never fits any expected type.
      if (expectedType.IsInstanceOfType(actualParameter)) {
        return true;
      }
      return false;
    }

    private static void ValidateParameterTypes(Type[] parameterTypes) {
      foreach (Type parameterType in parameterTypes) {
        if (parameterType.IsInterface) {
          continue;
        }
        // ParameterItemBase itself accepts any parameter, so it is allowed along with its
        // subclasses and interfaces.
        if (parameterType == typeof (ParameterItemBase)) {
          continue;
        }
        if (parameterType.IsSubclassOf(typeof (ParameterItemBase))) {
          continue;
        }
        throw new InvalidOperationException(DoNotTranslate.ErrorMessage_ClassNotDerivedFromParameterItemBase);
      }
    }

    private static void ValidateVariableType(Type variableType) {
      if (!variableType.IsSubclassOf(typeof (VariableBase))) {
        throw new InvalidOperationException(DoNotTranslate.ErrorMessage_ClassNotDerivedFromVariableBase);
      }
      var constructorInfo = variableType.GetConstructor(new[] {
        typeof (VariableDefinition),
        typeof (ParameterItemBase[]),
        typeof (Formula)
      });
      if (constructorInfo == null) {
        throw new InvalidOperationException(StringFormatter.Format(
          DoNotTranslate.ErrorFormat_VariableTypeDoesNotHaveExpectedConstructor,
          variableType.Name));
      }
    }

    #endregion
  }
}
