using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace TelveTro.Common.Reflection {
  /// <summary>
  /// Used to load types that have custom attributes of a specific type attached to them.
  /// </summary>
  public class TypeLoader {
    private readonly Type[] attributeTypesToFind;
    private readonly string[] folderPathsToSearch;
    private readonly bool searchSubfolders;
    private readonly bool onlyLoadZenlelixFiles;
    private readonly bool searchInheritedClasses;

    /// <summary>
    /// Occurs when a custom attribute of type T is found on a class.
    /// </summary>
    public event AttributeFoundEventHandler AttributeFound;
    /// <summary>
    /// Occurs when the type loader is handling an exception that was thrown while trying to 
    /// load different types.
    /// </summary>
    public event HandledExceptionEventHandler HandledException;

    /// <summary>
    /// Gets the the custom attribute types that the type loader is searching for.
    /// </summary>
    /// <value>The attributes to find.</value>
    public Type[] AttributeTypesToFind {
      get { return attributeTypesToFind; }
    }
    /// <summary>
    /// Gets the loading paths.
    /// </summary>
    /// <value>The loading paths.</value>
    public string[] FolderPathsToSearch {
      get { return folderPathsToSearch; }
    }
    /// <summary>
    /// Gets or sets the assemblies to search.
    /// </summary>
    /// <value>The assemblies to search.</value>
    private List<string> assembliesToSearch = new List<string>();
    public List<string> AssembliesToSearch {
      get { return assembliesToSearch; }
      // The old list is cleared before being replaced, so a caller still holding the previous list
      // sees it emptied. Names must be upper case file names with extension, since they are
      // compared against the upper-cased file name.
      set { assembliesToSearch.Clear(); assembliesToSearch = value; }
    }
    /// <summary>
    /// Gets a value indicating whether [search sub folders].
    /// </summary>
    /// <value><c>true</c> if [search sub folders]; otherwise, <c>false</c>.</value>
    public bool SearchSubfolders {
      get { return searchSubfolders; }
    }
    /// <summary>
    /// Gets a value indicating whether [only load zenlelix files].
    /// </summary>
    /// <value><c>true</c> if [only load zenlelix files]; otherwise, <c>false</c>.</value>
    public bool OnlyLoadZenlelixFiles {
      get { return onlyLoadZenlelixFiles; }
    }
    /// <summary>
    /// Gets a value indicating whether or not to search inherited classes
    /// </summary>
    /// <value><c>true</c> if [search inherited classes]; otherwise, <c>false</c>.</value>
    public bool SearchInheritedClasses {
      get { return searchInheritedClasses; }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="TypeLoader"/> class.
    /// </summary>
    /// <param name="attributeTypeToFind">The attribute type to find.</param>
    /// <param name="folderPathToSearch">The loading path.</param>
    /// <param name="searchSubfolders">if set to <c>true</c> [search subfolders].</param>
    /// <param name="onlyLoadZenlelixFiles">if set to <c>true</c> [only load ZENLELIX files].</param>
    public TypeLoader(Type attributeTypeToFind, string folderPathToSearch, bool searchSubfolders, bool onlyLoadZenlelixFiles, bool searchInheritedClasses) {
      if (attributeTypeToFind == null) {
        throw new ArgumentNullException("attributeTypeToFind");
      }
      else if (!attributeTypeToFind.IsSubclassOf(typeof(Attribute))) {
        // IsSubclassOf is false for System.Attribute itself, so passing typeof(Attribute) is
        // rejected too.
        throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Type '{0}' does not derive from System.Attribute.", attributeTypeToFind.FullName));
      }
      this.attributeTypesToFind = new Type[] { attributeTypeToFind };
      // The single path is not checked for null here, unlike the array constructors; a null path
      // fails only when LoadTypes calls Directory.GetFiles.
      this.folderPathsToSearch = new string[] { folderPathToSearch };
      this.searchSubfolders = searchSubfolders;
      this.onlyLoadZenlelixFiles = onlyLoadZenlelixFiles;
      this.searchInheritedClasses = searchInheritedClasses;
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="TypeLoader"/> class.
    /// </summary>
    /// <param name="attributeTypesToFind">The attribute type to find.</param>
    /// <param name="folderPathToSearch">The loading path.</param>
    /// <param name="searchSubfolders">if set to <c>true</c> [search subfolders].</param>
    /// <param name="onlyLoadZenlelixFiles">if set to <c>true</c> [only load ZENLELIX files].</param>
    /// <param name="searchInheritedClasses">If set to true, will search for types with the given attribute on classes that are inherited by the classes in the assemblies being searched.</param>
    public TypeLoader(Type[] attributeTypesToFind, string folderPathToSearch, bool searchSubfolders, bool onlyLoadZenlelixFiles, bool searchInheritedClasses) {
      if (attributeTypesToFind == null) {
        throw new ArgumentNullException("attributeTypesToFind");
      }

      //We only need to do this if there is something in the array
      if (attributeTypesToFind.Length == 0) {
        throw new InvalidOperationException("You must specify at least one attribute type to load.");
      }
      else {
        foreach (Type attributeType in attributeTypesToFind) {
          // A null element in the array throws NullReferenceException here rather than
          // ArgumentNullException.
          if (!attributeType.IsSubclassOf(typeof(Attribute))) {
            throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Type '{0}' does not derive from System.Attribute.", attributeType.FullName));
          }
        }
      }

      // The caller's array is kept, not copied, so later changes to it affect LoadTypes.
      this.attributeTypesToFind = attributeTypesToFind;
      this.folderPathsToSearch = new string[] { folderPathToSearch };
      this.searchSubfolders = searchSubfolders;
      this.onlyLoadZenlelixFiles = onlyLoadZenlelixFiles;
      this.searchInheritedClasses = searchInheritedClasses;
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="TypeLoader"/> class.
    /// </summary>
    /// <param name="attributeTypeToFind">The attribute type to find.</param>
    /// <param name="folderPathsToSearch">The loading paths.</param>
    /// <param name="searchSubfolders">if set to <c>true</c> [search subfolders].</param>
    /// <param name="onlyLoadZenlelixFiles">if set to <c>true</c> [only load ZENLELIX files].</param>
    public TypeLoader(Type attributeTypeToFind, string[] folderPathsToSearch, bool searchSubfolders, bool onlyLoadZenlelixFiles, bool searchInheritedClasses) {
      if (attributeTypeToFind == null) {
        throw new ArgumentNullException("attributeTypeToFind");
      }
      else if (!attributeTypeToFind.IsSubclassOf(typeof(Attribute))) {
        throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Type '{0}' does not derive from System.Attribute.", attributeTypeToFind.FullName));
      }
      else if (folderPathsToSearch == null) {
        throw new ArgumentNullException("folderPathsToSearch");
      }
      else if (folderPathsToSearch.Length == 0) {
        throw new InvalidOperationException("You must specify at least one folder path to search.");
      }
      else {
        this.attributeTypesToFind = new Type[] { attributeTypeToFind };
        this.folderPathsToSearch = folderPathsToSearch;
        this.searchSubfolders = searchSubfolders;
        this.onlyLoadZenlelixFiles = onlyLoadZenlelixFiles;
        this.searchInheritedClasses = searchInheritedClasses;
      }
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="TypeLoader"/> class.
    /// </summary>
    /// <param name="attributeTypesToFind">The attribute type to find.</param>
    /// <param name="folderPathsToSearch">The loading paths.</param>
    /// <param name="searchSubfolders">if set to <c>true</c> [search subfolders].</param>
    /// <param name="onlyLoadZenlelixFiles">if set to <c>true</c> [only load ZENLELIX files].</param>
    public TypeLoader(Type[] attributeTypesToFind, string[] folderPathsToSearch, bool searchSubfolders, bool onlyLoadZenlelixFiles, bool searchInheritedClasses) {
      if (attributeTypesToFind == null) {
        throw new ArgumentNullException("attributeTypesToFind");
      }

      //We only need to do this if there is something in the array
      if (attributeTypesToFind.Length == 0) {
        throw new InvalidOperationException("You must specify at least one attribute type to load.");
      }
      else {
        foreach (Type attributeType in attributeTypesToFind) {
          if (!attributeType.IsSubclassOf(typeof(Attribute))) {
            throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Type '{0}' does not derive from System.Attribute.", attributeType.FullName));
          }
        }
      }

      if (folderPathsToSearch == null) {
        throw new ArgumentNullException("folderPathsToSearch");
      }
      else if (folderPathsToSearch.Length == 0) {
        throw new InvalidOperationException("You must specify at least one folder path to search.");
      }

      this.attributeTypesToFind = attributeTypesToFind;
      this.folderPathsToSearch = folderPathsToSearch;
      this.searchSubfolders = searchSubfolders;
      this.onlyLoadZenlelixFiles = onlyLoadZenlelixFiles;
      this.searchInheritedClasses = searchInheritedClasses;
    }

    /// <summary>
    /// Loads the types with the custom attribute T.
    /// You must handle <see cref="AttributeFound"/> before you can use this.
    /// </summary>
    public void LoadTypes() {
      // Checked before any file is touched, so no assembly is loaded when nobody listens.
      if (AttributeFound == null) {
        throw new InvalidOperationException("You must handle the AttributeFound event if you want the TypeLoader class to be of any use to you.");
      }

      //Go through the load paths...
      foreach (string attributePath in FolderPathsToSearch) {
        //Get the files that are there in this path
        foreach (string file in Directory.GetFiles(attributePath, "*", SearchSubfolders ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly)) {
          //Make sure that it's either an EXE or DLL, as reflection 
          //only works on those assemblies
          string extension = Path.GetExtension(file).ToUpper(CultureInfo.InvariantCulture);
          // Comparing the upper-cased extension makes ".dll" and ".Dll" match as well.
          if (extension == ".DLL" || extension == ".EXE") {
            string fileName = Path.GetFileName(file).ToUpper(CultureInfo.InvariantCulture);
            //If we are only having to look at ZENLELIX based files...
            if (!OnlyLoadZenlelixFiles || fileName.IndexOf("TELVETRO.", StringComparison.OrdinalIgnoreCase) != -1) {
              // An empty AssembliesToSearch list means every remaining file is searched.
              if (AssembliesToSearch.Count > 0 && !assembliesToSearch.Contains(fileName)) {
                continue;
              }
              else {
                Assembly assembly = null;

                //Attempt to load the assembly, and then all of the types...
                try {
                  // LoadFrom loads into the current domain and cannot be unloaded, so each
                  // searched file stays loaded after the scan.
                  assembly = Assembly.LoadFrom(file);
                  Type[] types;
                  //If we can't get the types for some reason,
                  //we do this so that we can get the types 
                  //that were able to be loaded.
                  //This can happen for some built-in DLLs in the runtime folders.
                  try {
                    types = assembly.GetTypes();
                  }
                  catch (ReflectionTypeLoadException ex) {
                    //If this is being handled, let the event handler
                    //decide what to do about it.
                    if (HandledException != null) {
                      HandledExceptionEventArgs heea = new HandledExceptionEventArgs(ex);
                      HandledException(this, heea);
                      // Rethrowing here leaves the outer catches unused because they filter on
                      // other exception types, so the error reaches the caller of LoadTypes and
                      // ends the whole scan.
                      if (heea.DontEatException) {
                        throw;
                      }
                    }
                    // Types that failed to load appear as null entries in ex.Types, which is why
                    // the loop below skips nulls.
                    types = ex.Types;
                  }

                  //Loop through each type and check if it has a specific custom attribute
                  //attached to it
                  foreach (Type type in types) {
                    // Null entries only come from a partial ReflectionTypeLoadException result.
                    if (type != null) {
                      foreach (Type attributeTypeToFind in AttributeTypesToFind) {
                        // With SearchInheritedClasses true, attributes declared on base classes
                        // also count, provided the attribute allows inheritance.
                        object[] attributes = type.GetCustomAttributes(attributeTypeToFind, SearchInheritedClasses);

                        AttributeFoundEventArgs afea = null;
                        if (attributes.Length > 0) {
                          afea = new AttributeFoundEventArgs(attributes, type);
                          AttributeFound(this, afea);

                          //Stop searching for attributes, if that is what the event handler wants.
                          if (afea.StopLooking) {
                            // Breaks only the attribute-type loop; scanning continues with the
                            // next type and the next file.
                            break;
                          }
                        }
                      }
                    }
                  }
                }
                catch (BadImageFormatException ex) {
                  //If this is being handled, let the event handler
                  //decide what to do about it.
                  if (HandledException != null) {
                    HandledExceptionEventArgs heea = new HandledExceptionEventArgs(ex);
                    HandledException(this, heea);
                    if (heea.DontEatException) {
                      throw;
                    }
                  }
                }
                catch (FileLoadException ex) {
                  //If this is being handled, let the event handler
                  //decide what to do about it.
                  if (HandledException != null) {
                    HandledExceptionEventArgs heea = new HandledExceptionEventArgs(ex);
                    HandledException(this, heea);
                    if (heea.DontEatException) {
                      throw;
                    }
                  }
                }
              }
            }
          }
        }
      }
    }
  }
}
