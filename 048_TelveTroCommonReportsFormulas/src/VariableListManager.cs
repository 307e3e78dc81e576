using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using TelveTro.Common.Reflection;

namespace TelveTro.Common.Reports.Formulas {
  /// <summary>
  /// Contains all of the <see cref="VariableDefinition" /> classes derived from <see cref="VariableBase" />.
  /// Can easily create <see cref="VariableBase" /> classes by passing in the variableName and an array of
  /// <see cref="FormulaItemBase" /> for the parameters.  The manager will ensure that the correct version of
  /// <see cref="VariableTypeDefinitionAttribute" /> is found for the variable and the correct
  /// <see cref="VariableBase" />-derived class is created.
  /// </summary>
  public class VariableListManager {
    /// <summary>
    /// Assembly file names are upper case, so any name added here is presumably compared in upper
    /// case; a library missing from this list is not searched for variables, node items or type
    /// definitions.
    /// </summary>
    internal static readonly List<string> VariableAssemblies = new List<string>(new[] {
      "TELVETRO.COMMON.REPORTS.FORMULAS.DLL",
      "TELVETRO.COMMON.SCHEMA.REPORTS.VARIABLES.DLL",
      "TELVETRO.COMMON.SCHEMA.REPORTS.DATA.DLL",
      "TELVETRO.PRACTICESCHEMA.REPORTS.VARIABLES.DLL",
      "TELVETRO.PRACTICESCHEMA.REPORTS.DATA.DLL",
      "TELVETRO.COMMON.REPORTS.GRIDBASED.DLL",
      "TELVETRO.COMMON.REPORTS.GRIDBASED.VARIABLES.DLL",
      "TELVETRO.COMMON.REPORTS.PROPERTIES.DLL",
      "TELVETRO.COMMON.REPORTS.FORMULAS.TESTCOLLECTION.DLL",
      "TELVETRO.ACCOUNTING.FAS.REPORTS.FORMULAS.DLL"
    });

    /// <summary>
    /// Cleared by OnlyLoadZenlelixFiles so that the next read of AllVariableDefinitions triggers a
    /// full reload.
    /// </summary>
    private static bool loadedVariableDefinitions;
    private static bool loadedVariableNodeItems;
    /// <summary>
    /// Directories loaded by the last full reload; ReloadForFormulaEngine compares against it to
    /// skip directories already loaded.
    /// </summary>
    private static List<string> loadedVariablePathList;
    /// <summary>
    /// Shared by every manager instance; each instance only caches its own filtered view of it.
    /// </summary>
    protected static VariableDefinitionCollection allVariables = new VariableDefinitionCollection();
    private static readonly VariableNodeItemCollection allVariableNodeItems = new VariableNodeItemCollection();
    private static readonly object reloadLock = new object();
    /// <summary>
    /// Passed to every TypeLoader as its file filter, so it changes which assemblies are scanned.
    /// </summary>
    private static bool onlyLoadZenlelixFiles = true;
    private static bool searchInheritedClassesForVariableTypeDefinitions = true;

    private static event EventHandler VariableDefinitionsReloaded;

    private static event EventHandler VariableNodeItemsReloaded;

    /// <summary>
    /// Name-uniqueness table used only during a reload; it maps upper-case variable names to the
    /// full name of the defining class and is dropped when loading ends.
    /// </summary>
    private Hashtable allVariableDefinitionClasses;
    private static VariableListManager defaultListManager;

    /// <summary>
    /// Initializes a new instance of <see cref="VariableListManager"/>.
    /// </summary>
    /// <param name="subsetCriteria"><see cref="VariableSubsetCriteriaBase"/> used to determine which set of
    /// variables should be valid for this Manager.  If null, a default criteria is used.</param>
    internal VariableListManager(VariableSubsetCriteriaBase subsetCriteria = null) {
      if (subsetCriteria == null) {
        subsetCriteria = new VariableSubsetCriteriaBase();
      }
      this.subsetCriteria = subsetCriteria;
      // Static events keep a reference to every instance ever created, so instances are never
      // released while the process runs.
      VariableDefinitionsReloaded += VariableListManager_VariableDefinitionsReloaded;
      VariableNodeItemsReloaded += VariableListManager_VariableNodeItemsReloaded;
    }

    private VariableSubsetCriteriaBase subsetCriteria;

    private Hashtable variableDefinitionsForThisCriteria;
    private Hashtable variableNodeItemsForThisCriteria;

    /// <summary>
    /// Default singleton of <see cref="VariableListManager"/>.  This singleton should be the general purpose
    /// manager, meaning that the variables will be loaded as if <see cref="SubsetCriteria"/> is null.
    /// If another place needs something different, another instance of a directly-initialized manager should
    /// be created.
    /// </summary>
    public static VariableListManager DefaultListManager {
      get {
        if (defaultListManager == null) {
          defaultListManager = new VariableListManager();
        }
        return defaultListManager;
      }
      set { defaultListManager = value; }
    }

    /// <summary>
    /// Returns true if only the .ZENLELIX files should be loaded.  Returns false if all files should be loaded.
    /// Setting this property after the <see cref="VariableTypeDefinition"/> and
    /// <see cref="VariableDefinition"/> classes have been loaded will force them to be reloaded.
    /// </summary>
    public static bool OnlyLoadZenlelixFiles {
      get { return onlyLoadZenlelixFiles; }
      set {
        // Returning early on an unchanged value avoids forcing a needless full reload.
        if (onlyLoadZenlelixFiles == value) {
          return;
        }
        onlyLoadZenlelixFiles = value;
        loadedVariableDefinitions = false;
        loadedVariableNodeItems = false;
      }
    }

    public static bool SearchInheritedClassesForVariableTypeDefinitions {
      get { return searchInheritedClassesForVariableTypeDefinitions; }
      set { searchInheritedClassesForVariableTypeDefinitions = value; }
    }

    /// <summary>
    /// <see cref="VariableSubsetCriteriaBase"/> used to determine which set of
    /// variables should be valid for this Manager.
    /// Setting this property resets the cached variable lists for the criteria.
    /// </summary>
    public VariableSubsetCriteriaBase SubsetCriteria {
      get { return subsetCriteria; }
      set {
        // Don't allow null for the subset criteria
        if (value == null) {
          value = new VariableSubsetCriteriaBase();
        }
        subsetCriteria = value;
        // The shared collections cache filtered lists per criteria, so the entries for the new
        // criteria are cleared and rebuilt on the next read.
        allVariables.ResetVariableDefinitionsForCriteria(subsetCriteria);
        allVariableNodeItems.ResetVariableNodeItemsForCriteria(subsetCriteria);
        variableDefinitionsForThisCriteria = null;
        variableNodeItemsForThisCriteria = null;
      }
    }

    public Hashtable AllVariableDefinitions {
      get {
        // Loads all definitions on first use only; later reads return the cached filtered table
        // until a reload event clears it.
        ReloadVariables(false, true);
        return variableDefinitionsForThisCriteria;
      }
    }

    public Hashtable AllVariableNodeItems {
      get {
        // Like AllVariableDefinitions, this load runs under reloadLock.
        lock (reloadLock) {
          if (!loadedVariableNodeItems) {
            ReloadVariableNodeItems();
          }
          if (variableNodeItemsForThisCriteria == null) {
            variableNodeItemsForThisCriteria = allVariableNodeItems.GetAllVariableNodeItems(SubsetCriteria);
          }
          return variableNodeItemsForThisCriteria;
        }
      }
    }

    public string[] AllVariableCategories {
      get {
        // SortedList drops duplicate categories and returns them ordered; a null category would
        // make Add throw.
        SortedList categories = new SortedList();
        foreach (string key in AllVariableNodeItems.Keys) {
          var nodeItem = (VariableNodeItem) AllVariableNodeItems[key];
          if (!categories.Contains(nodeItem.VariableCategory)) {
            categories.Add(nodeItem.VariableCategory, nodeItem.VariableCategory);
          }
        }
        var list = new ArrayList(categories.Values);
        return (String[]) list.ToArray(typeof (String));
      }
    }

    /// <summary>
    /// Creates a derived instance of <see cref="VariableBase" /> with the given <paramref name="variableName" />
    /// and <paramref name="parameters" />.
    /// </summary>
    /// <param name="variableName">Name of the variable.  Cannot be null or empty string.</param>
    /// <param name="parameters">Parameters for the variable.</param>
    /// <param name="containingFormula">Parent <see cref="Formula"/>.  Cannot be null.</param>
    /// <returns>Instance of <see cref="VariableBase"/>.  Should never be null.</returns>
    internal VariableBase CreateVariable(string variableName, ParameterItemBase[] parameters, Formula containingFormula) {
      if (containingFormula == null) {
        throw new ArgumentNullException(nameof(containingFormula));
      }
      // A null name throws NullReferenceException here instead of ArgumentException.
      if (variableName.Length == 0) {
        throw new ArgumentException($"{nameof(variableName)}.{nameof(variableName.Length)} == 0");
      }
      var variableDefinition = GetVariableDefinition(variableName);
      if (variableDefinition == null) {
        throw new InvalidVariableException(
          variableName,
          parameters,
          StringFormatter.Format(
            FormulaStrings.ErrorFormat_VariableDoesNotExist(containingFormula.LanguageInfo),
            variableName));
      }
      // A definition may hold several parameter signatures; passing any one of them is enough, and
      // the error reports only the parameter count.
      if (!variableDefinition.ValidateParameters(parameters)) {
        throw new InvalidVariableException(
          variableName,
          parameters,
          containingFormula.FormulaEngine.FormatDisplayString(
            FormulaStrings.ErrorFormat_VariableDoesNotExistWithParameters,
            variableName,
            parameters.Length));
      }
      // ValidateVariableType requires this (VariableDefinition, ParameterItemBase[], Formula)
      // constructor, so this call matches it.
      var variableBase = (VariableBase) Activator.CreateInstance(variableDefinition.VariableClassType,
        variableDefinition,
        parameters,
        containingFormula);
      return variableBase;
    }

    internal VariableDefinition GetVariableDefinition(string variableName) {
      return allVariables.GetVariableDefinition(variableName, SubsetCriteria);
    }

    /// <summary>
    /// Finds all of the parameter types available for the given <paramref name="variableName"/>.
    /// </summary>
    /// <param name="variableName">Name of the variable to find parameter types for.  Cannot be null or empty string.</param>
    /// <param name="parameterTypesAlreadyFound"><see cref="Type"/> array of the parameters found so far.  If this is
    /// empty, the first parameters are looked for.</param>
    /// <returns>Possible options for the next parameters, if any.</returns>
    internal ExpectedParameterTypeCollection GetExpectedParameterTypes(
      string variableName,
      Type[] parameterTypesAlreadyFound) {
      ArrayList expectedParameterTypes = new ArrayList();
      VariableDefinition variableDefinition = GetVariableDefinition(variableName);
      if (variableDefinition == null) {
        return null;
      }
      foreach (VariableTypeDefinition definition in variableDefinition.VariableTypeDefinitions) {
        bool parameterFound = false;
        // A signature is dropped (parameterFound = true) when any parameter already given does not
        // fit it, so the flag actually means "mismatch found".
        for (int i = 0; i < parameterTypesAlreadyFound.Length; i++) {
          var thisType = parameterTypesAlreadyFound[i];
          Type expectedType;
          if (definition.ParameterTypes.Length > i) {
            expectedType = definition.ParameterTypes[i];
          } else if (definition.LastParameterCanBeMultiple) {
            expectedType = definition.ParameterTypes[definition.ParameterTypes.Length - 1];
          } else {
            parameterFound = true;
            break;
          }

          // An interface type is matched only against the interfaces the given type implements; an
          // error type does not bypass this check.
          if (expectedType.IsInterface) {
            bool thisTypeImplementsInterface = false;
            foreach (var thisTypeInterface in thisType.GetInterfaces()) {
              if (thisTypeInterface != expectedType) {
                continue;
              }
              thisTypeImplementsInterface = true;
              break;
            }
            if (thisTypeImplementsInterface) {
              continue;
            }
            parameterFound = true;
            break;
          }
          // Formula errors fit any class position, so a parameter that is already an error does
          // not rule out a signature.
          if (!thisType.IsSubclassOf(typeof (FormulaErrorBase)) && thisType != expectedType &&
              !thisType.IsSubclassOf(expectedType)) {
            parameterFound = true;
            break;
          }
        }
        if (!parameterFound) {
          // Example: two types found for a signature of three gives ParameterTypes[2] as the next
          // expected type.
          if (parameterTypesAlreadyFound.Length < definition.ParameterTypes.Length) {
            Type expectedParameterType = definition.ParameterTypes[parameterTypesAlreadyFound.Length];
            if (!expectedParameterTypes.Contains(expectedParameterType)) {
              expectedParameterTypes.Add(expectedParameterType);
            }
          } else if (definition.LastParameterCanBeMultiple) {
            Type expectedParameterType = definition.ParameterTypes[definition.ParameterTypes.Length - 1];
            if (!expectedParameterTypes.Contains(expectedParameterType)) {
              expectedParameterTypes.Add(expectedParameterType);
            }
          }
        }
      }
      return new ExpectedParameterTypeCollection(expectedParameterTypes);
    }

    /// <summary>
    /// Checks to see if the variable name already exists, adds it to the hashtable for further uniqueness
    /// checking, and adds it to the list.
    /// </summary>
    /// <param name="variableDefinition"><see cref="VariableDefinition"/> that will be added to the internal
    /// list.</param>
    /// <param name="variableClassType"><see cref="Type"/> of the class that contains the
    /// <see cref="VariableDefinition"/>.</param>
    private void AddVariableDefinition(VariableDefinition variableDefinition, Type variableClassType) {
      if (allVariableDefinitionClasses == null) {
        allVariableDefinitionClasses = new Hashtable();
      }
      var name = variableDefinition.VariableName;
      // Uniqueness ignores case: "Total" and "TOTAL" collide, and the error names both defining
      // classes.
      var upperName = name.ToUpperInvariant();
      var existingClassName = allVariableDefinitionClasses[upperName] as string;
      if (existingClassName != null) {
        throw new InvalidOperationException(
          InvariantCulture.Format(DoNotTranslate.ErrorFormat_DuplicateVariableNameEncountered,
            name,
            existingClassName,
            variableClassType.FullName));
      }
      allVariableDefinitionClasses[upperName] = variableClassType.FullName;
      allVariables.Add(variableDefinition);
    }

    #region Static Methods

    /// <summary>
    /// The force flag skips the already-loaded check; forThisCriteria also builds this instance's
    /// filtered cache.
    /// </summary>
    private void ReloadVariables(bool forceReload, bool forThisCriteria, params string[] pathsToSearch) {
      lock (reloadLock) {
        if (forceReload || !loadedVariableDefinitions) {
          // Stays set while the collection is cleared and refilled, and is reset in the finally
          // block even when a type loader throws.
          allVariables.LoadingVariableDefinitions = true;
          try {
            pathsToSearch = FormulaErrorBase.GetResolvedPathsToSearch(pathsToSearch);
            allVariables.Clear();
            loadedVariablePathList = new List<string>(pathsToSearch.Length);
            // Starts every full reload with an empty duplicate-name table, so names from a
            // previous load never count as duplicates.
            allVariableDefinitionClasses = null;
            foreach (var path in pathsToSearch) {
              var typeLoader = new TypeLoader(new[] {
                typeof (VariableAttribute),
                typeof (CustomLoadVariableDefinitionsAttribute)
              }, path, true, OnlyLoadZenlelixFiles, false) {
                                               AssembliesToSearch = VariableAssemblies
                                             };
              try {
                typeLoader.AttributeFound += variableTypeLoader_AttributeFound;
                typeLoader.LoadTypes();
                // A path is recorded only after its types load without throwing.
                loadedVariablePathList.Add(path);
              } finally {
                typeLoader.AttributeFound -= variableTypeLoader_AttributeFound;
              }
            }
          } finally {
            allVariableDefinitionClasses = null;
            allVariables.LoadingVariableDefinitions = false;
          }
          // Not reached when loading throws, so the next access tries the load again.
          loadedVariableDefinitions = true;
          if (VariableDefinitionsReloaded != null) {
            // Raised while reloadLock is held; every instance then drops its filtered cache.
            VariableDefinitionsReloaded(this, EventArgs.Empty);
          }
        }
        if (forThisCriteria && variableDefinitionsForThisCriteria == null) {
          variableDefinitionsForThisCriteria = allVariables.GetAllVariableDefinitions(SubsetCriteria);
        }
      }
    }

    /// <summary>
    /// Reloads the <see cref="VariableDefinition"/> classes from all .NET assemblies located in the
    /// <paramref name="pathsToSearch"/> paths.  If no paths are passed, then the base directory is used.  Use
    /// an asterisk in the file name to find all files that match, or no asterisk to search for files with a
    /// specific file name.
    /// </summary>
    /// <param name="pathsToSearch"><see cref="String"/> array of paths that contain .NET assemblies to
    /// search.  Can be empty or null.</param>
    public void ReloadVariables(params string[] pathsToSearch) {
      ReloadVariables(true, false, pathsToSearch);
    }

    /// <summary>
    /// Reloads only when at least one directory of the given file paths has not been loaded before.
    /// Errors, type definitions and node items are reloaded before the variables, since variable
    /// definitions depend on them.
    /// </summary>
    public void ReloadForFormulaEngine(string[] pathsToSearch) {
      lock (reloadLock) {
        // See what directories still need to be loaded
        List<string> newDirectories = new List<string>();
        List<string> newDirectoriesLoaded = new List<string>();
        foreach (string path in pathsToSearch) {
          string directory = Path.GetDirectoryName(path);
          if (newDirectories.Contains(directory)) {
            continue;
          }
          newDirectories.Add(directory);
          if (loadedVariablePathList != null && loadedVariablePathList.Contains(directory)) {
            newDirectoriesLoaded.Add(directory);
          }
        }
        // Directories are compared, not files; a new file in a directory already loaded does not
        // cause a reload.
        if (newDirectories.Count > newDirectoriesLoaded.Count) {
          var pathsToLoad = newDirectories.ToArray();
          FormulaErrorBase.ReloadFormulaErrors(pathsToLoad);
          VariableTypeDefinition.ReloadItems(pathsToLoad);
          ReloadVariableNodeItems(pathsToLoad);
          ReloadVariables(pathsToLoad);
        }
      }
    }

    public void ValidateVariableName(string variableName) {
      // No empty string
      if (string.IsNullOrEmpty(variableName)) {
        throw new InvalidVariableDefinitionException(
          variableName, InvalidVariableDefinitionErrorCode.TooShort);
      }
      // Valid characters
      if (Regex.IsMatch(variableName, "[^A-Za-z0-9_' ]")) {
        throw new InvalidVariableDefinitionException(
          variableName, InvalidVariableDefinitionErrorCode.InvalidCharacter);
      }
      // Starts with a letter or underscore
      if (!Regex.IsMatch(variableName.Substring(0, 1), "[A-Za-z_]")) {
        throw new InvalidVariableDefinitionException(
          variableName, InvalidVariableDefinitionErrorCode.MustStartWithLetterOrUnderscore);
      }
      var variableNameUpper = variableName.ToUpperInvariant();
      // Doesn't contain a math operator
      foreach (Operator op in Operator.AllOperators) {
        string upperVariable = variableNameUpper;
        if (!StringOrdinal.Contains(upperVariable, op.OperatorStringUpper)) {
          continue;
        }
        // The words AND and OR may appear inside a name such as "BRANDON", but not as a leading
        // word such as "AND X". Every other operator is rejected wherever it appears.
        if ((op.OperatorString != "AND" && op.OperatorString != "OR") ||
            (StringOrdinal.StartsWith(upperVariable, "AND ") || StringOrdinal.StartsWith(upperVariable, "OR "))) {
          throw new InvalidVariableDefinitionException(
            variableName, InvalidVariableDefinitionErrorCode.ContainsOperator);
        }
      }
      // Doesn't contain a formula error
      foreach (FormulaErrorAttribute attribute in FormulaErrorBase.AllFormulaErrorAttributes) {
        if (StringOrdinal.Contains(variableNameUpper, attribute.StringRepresentation.ToUpperInvariant())) {
          throw new InvalidVariableDefinitionException(
            variableName, InvalidVariableDefinitionErrorCode.ContainsFormulaError);
        }
      }
      // Is not a reserved keyword
      if (variableNameUpper == "TRUE" || variableNameUpper == "FALSE" || variableNameUpper == "AND" ||
          variableNameUpper == "OR") {
        throw new InvalidVariableDefinitionException(
          variableName, InvalidVariableDefinitionErrorCode.ReservedKeyword);
      }
      // No matching variable accounting for case
      foreach (Hashtable variableDefinition in AllVariableDefinitions.Values) {
        foreach (string name in variableDefinition.Keys) {
          if (variableNameUpper == name.ToUpperInvariant()) {
            throw new InvalidVariableDefinitionException(
              variableName, InvalidVariableDefinitionErrorCode.SameNameAsExistingVariable);
          }
        }
      }
    }

    /// <summary>
    /// Reloads the <see cref="VariableNodeItem"/> classes from all .NET assemblies located in the
    /// <paramref name="pathsToSearch"/> paths.  If no paths are passed, then the base directory is used.  Use
    /// an asterisk in the file name to find all files that match, or no asterisk to search for files with a
    /// specific file name.
    /// </summary>
    /// <param name="pathsToSearch"><see cref="String"/> array of paths that contain .NET assemblies to
    /// search.  Can be empty or null.</param>
    public void ReloadVariableNodeItems(params string[] pathsToSearch) {
      // Unlike ReloadVariables, this runs without reloadLock and does not use try/finally, so an
      // exception here leaves the items partly loaded and the handler still attached.
      allVariableNodeItems.Clear();
      pathsToSearch = FormulaErrorBase.GetResolvedPathsToSearch(pathsToSearch);
      foreach (var path in pathsToSearch) {
        var typeLoader = new TypeLoader(new[] {
          typeof (VariableAttribute),
          typeof (CustomLoadVariableNodeItemsAttribute)
        }, path, true, OnlyLoadZenlelixFiles, false) {
                                         AssembliesToSearch = VariableAssemblies
                                       };
        typeLoader.AttributeFound += nodeTypeLoader_AttributeFound;
        typeLoader.LoadTypes();
        typeLoader.AttributeFound -= nodeTypeLoader_AttributeFound;
      }
      loadedVariableNodeItems = true;
      if (VariableNodeItemsReloaded != null) {
        VariableNodeItemsReloaded(this, EventArgs.Empty);
      }
    }

    private void variableTypeLoader_AttributeFound(object sender, AttributeFoundEventArgs e) {
      foreach (Attribute attribute in (Array) e.Attributes) {
        var variableAttribute = attribute as VariableAttribute;
        if (variableAttribute != null) {
          // Node-only variables go to the node item list, not the formula engine.
          if (variableAttribute.IsNodeOnly) {
            // This is only supposed to be used for the Node GUI, so don't add it to the formula engine
            continue;
          }
          AddVariableDefinition(new VariableDefinition(variableAttribute, e.ClassType), e.ClassType);
        } else if (attribute is CustomLoadVariableDefinitionsAttribute) {
          // Look for a LoadVariableDefinitions static method that has no parameters
          var loadVarDefinitions = e.ClassType.GetMethod("LoadVariableDefinitions", new Type[0]);
          if (loadVarDefinitions == null) {
            throw new InvalidOperationException(DoNotTranslate.ErrorMessage_MissingLoadVariableDefinitions);
          }
          var variableDefinitions = (VariableDefinition[]) loadVarDefinitions.Invoke(e.ClassType, new object[0]);
          foreach (VariableDefinition variableDefinition in variableDefinitions) {
            AddVariableDefinition(variableDefinition, e.ClassType);
          }
        }
      }
    }

    private static void nodeTypeLoader_AttributeFound(object sender, AttributeFoundEventArgs e) {
      foreach (Attribute attribute in (Array) e.Attributes) {
        // Node items include node-only variables and are not checked for duplicate names.
        if (attribute is VariableAttribute) {
          var variableAttribute = (VariableAttribute) attribute;
          allVariableNodeItems.Add(new VariableNodeItem(variableAttribute, e.ClassType));
        } else if (attribute is CustomLoadVariableNodeItemsAttribute) {
          // Look for a LoadVariableNodeItems static method that has no parameters
          var loadVarDefinitions = e.ClassType.GetMethod("LoadVariableNodeItems", new Type[0]);
          if (loadVarDefinitions == null) {
            throw new InvalidOperationException(DoNotTranslate.ErrorMessage_MissingLoadVariableNodeItems);
          }
          var variableNodeItems = (VariableNodeItem[]) loadVarDefinitions.Invoke(e.ClassType, new object[0]);
          foreach (VariableNodeItem variableNodeItem in variableNodeItems) {
            allVariableNodeItems.Add(variableNodeItem);
          }
        }
      }
    }

    private void VariableListManager_VariableDefinitionsReloaded(object sender, EventArgs e) {
      allVariables.ResetVariableDefinitionsForCriteria(SubsetCriteria);
      variableDefinitionsForThisCriteria = null;
    }

    private void VariableListManager_VariableNodeItemsReloaded(object sender, EventArgs e) {
      allVariableNodeItems.ResetVariableNodeItemsForCriteria(SubsetCriteria);
      variableNodeItemsForThisCriteria = null;
    }

    #endregion
  }
}
