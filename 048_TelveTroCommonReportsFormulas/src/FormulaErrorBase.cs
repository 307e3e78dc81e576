/*
 * The base class for formula error values, plus a static registry of error types found by their
 * attributes. The static constructor scans the assembly's folder. ReloadFormulaErrors can add more
 * folders, and changing OnlyLoadZenlelixFiles clears the registry and rescans. Scan results pass
 * through the shared tempList, which the AttributeFound handler fills and which skips text already
 * registered, so the first registration wins. Instances look up their text from the attribute on
 * their class, and CreateFormulaError maps text back to a new instance.
 */
using TelveTro.Common.Reflection;
using System;
using System.Collections;
using System.Diagnostics.CodeAnalysis;

namespace TelveTro.Common.Reports.Formulas
{
	public abstract class FormulaErrorBase : ParameterItemBase, IConversionController
	{
		private static readonly Hashtable errorStringHash = new Hashtable();
		private readonly string stringRepresentation;
		private string errorMessage;
		private static ArrayList tempList;
		private static FormulaErrorAttribute[] allFormulaErrorAttributes;
		private static bool onlyLoadZenlelixFiles;
		[CLSCompliant(false)]
		public static FormulaErrorAttribute[] AllFormulaErrorAttributes => allFormulaErrorAttributes;

		public static bool OnlyLoadZenlelixFiles {
			get {
				return onlyLoadZenlelixFiles;
			}
			set {
				// Setting the same value does nothing. A change clears the registry and rescans
				// the assembly folder with the new setting.
				if (onlyLoadZenlelixFiles == value) {
					return;
				}
				onlyLoadZenlelixFiles = value;
				allFormulaErrorAttributes = null;
				ReloadFormulaErrors(Array.Empty<string>());
			}
		}

		public override string StringRepresentation => stringRepresentation;

		public string ErrorMessage {
			get {
				return errorMessage;
			}
			set {
				errorMessage = value;
			}
		}
		
		/// <summary>
		/// Errors never convert to number, date or boolean, so conversion helpers given an error
		/// always report failure.
		/// </summary>
		public bool CanConvertToDouble => false;

		public bool CanConvertToDateTime => false;

		public bool CanConvertToBoolean => false;

		static FormulaErrorBase() {
			onlyLoadZenlelixFiles = true; // default
			ReloadFormulaErrors(Array.Empty<string>());
		}

		protected FormulaErrorBase() {
			Type type = GetType();
			int typeHashCode = type.GetHashCode();
			// The text is cached per type hash code. A class without the attribute caches nothing,
			// so it is looked up again on every construction and its text stays null.
			if (errorStringHash[typeHashCode] == null) {
				object[] attributes = type.GetCustomAttributes(typeof(FormulaErrorAttribute), false);
				int attributeCount = 0;
				foreach (FormulaErrorAttribute attribute in attributes) {
					// More than one FormulaErrorAttribute on a single class throws
					// InvalidOperationException.
					if (attributeCount > 0) {
						throw new InvalidOperationException(DoNotTranslate.ErrorMessage_FormulaErrorAttributeClassCanOnlyHaveOne);
					}
					errorStringHash[typeHashCode] = attribute.StringRepresentation;
					attributeCount++;
					stringRepresentation = attribute.StringRepresentation;
				}
			} else {
				stringRepresentation = (string)errorStringHash[typeHashCode];
			}
			errorMessage = string.Empty;
		}
		
		protected FormulaErrorBase(string errorMessage)
			: this() {
			this.errorMessage = errorMessage;
		}
		
		/// <summary>
		/// Errors never ask for recalculation, not even for a forced one.
		/// </summary>
		public override bool ShouldRecalculate(RecalculationReasonBase reason) {
			return false;
		}
		
		public static void ReloadFormulaErrors(params string[] pathsToSearch) {
			// The scan list starts from the attributes already registered, so those are kept and
			// new duplicates are skipped.
			tempList = allFormulaErrorAttributes == null ? new ArrayList() : new ArrayList(allFormulaErrorAttributes);
			// Scans when the cache is empty or when folders are given; errors already loaded are
			// kept.
			if (allFormulaErrorAttributes == null || allFormulaErrorAttributes.Length == 0 || (pathsToSearch != null && pathsToSearch.Length > 0)) {
				pathsToSearch = GetResolvedPathsToSearch(pathsToSearch);
				foreach (string path in pathsToSearch) {
					var typeLoader = new TypeLoader(typeof(FormulaErrorAttribute), path, false, OnlyLoadZenlelixFiles, false);
					typeLoader.AttributeFound += typeLoader_AttributeFound;
					typeLoader.AssembliesToSearch = VariableListManager.VariableAssemblies;
					// The handler is attached only for the duration of LoadTypes.
					typeLoader.LoadTypes();
					typeLoader.AttributeFound -= typeLoader_AttributeFound;
				}
				allFormulaErrorAttributes = (FormulaErrorAttribute[])tempList.ToArray(typeof(FormulaErrorAttribute));
				tempList = null;
			}
		}
		
		public static FormulaErrorBase CreateFormulaError(string errorText) {
			FormulaErrorAttribute[] allFormulaErrorAttributes = AllFormulaErrorAttributes;
			foreach (FormulaErrorAttribute attribute in allFormulaErrorAttributes) {
				// An exact match on the text is needed. The class is created through its
				// parameterless constructor, and null means no error type is registered with that
				// text.
				if (attribute.StringRepresentation == errorText) {
					return (FormulaErrorBase)Activator.CreateInstance(attribute.ClassType);
				}
			}
			return null;
		}

		public static string AssemblyLocation {
			get {
				string location = typeof(FormulaErrorBase).Assembly.Location;
				// The path is cut at its last directory separator, so "dir/file.dll" gives "dir".
				// A path without a separator is returned unchanged.
				int lastSeparatorIndex = StringOrdinal.LastIndexOf(location, System.IO.Path.DirectorySeparatorChar.ToString());
				if (lastSeparatorIndex != -1) {
					location = location.Substring(0, lastSeparatorIndex);
				}
				return location;
			}
		}

		internal static string[] GetResolvedPathsToSearch(string[] pathsToSearch) {
			if (pathsToSearch == null || pathsToSearch.Length == 0) {
				return new [] { AssemblyLocation };
			}
			return pathsToSearch;
		}

		private static void typeLoader_AttributeFound(object sender, AttributeFoundEventArgs e) {
			foreach (FormulaErrorAttribute attribute in e.Attributes) {
				var addAttribute = true;
				foreach (FormulaErrorAttribute listAttribute in tempList) {
					if (listAttribute.StringRepresentation == attribute.StringRepresentation) {
						addAttribute = false;
						break;
					}
				}
				if (addAttribute) {
					tempList.Add(attribute);
				}
			}
		}
	}
}
