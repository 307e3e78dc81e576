using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace TelveTro.Common.Reports.Formulas
{
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [DebuggerNonUserCode]
    internal class DoNotTranslate
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    ResourceManager resourceManager = new ResourceManager("TelveTro.Common.Reports.Formulas.DoNotTranslate", typeof(DoNotTranslate).Assembly);
                    resourceMan = resourceManager;
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string ErrorFormat_ColumnAssignedMultipleSources
        {
            get
            {
                return ResourceManager.GetString("ErrorFormat_ColumnAssignedMultipleSources", resourceCulture);
            }
        }

        internal static string ErrorFormat_DuplicateVariableNameEncountered
        {
            get
            {
                return ResourceManager.GetString("ErrorFormat_DuplicateVariableNameEncountered", resourceCulture);
            }
        }

        internal static string ErrorFormat_OperatorNotImplemented
        {
            get
            {
                return ResourceManager.GetString("ErrorFormat_OperatorNotImplemented", resourceCulture);
            }
        }

        internal static string ErrorFormat_StringRepresentationContainsInvalidCharacter
        {
            get
            {
                return ResourceManager.GetString("ErrorFormat_StringRepresentationContainsInvalidCharacter", resourceCulture);
            }
        }

        internal static string ErrorFormat_VariableTypeDoesNotHaveExpectedConstructor
        {
            get
            {
                return ResourceManager.GetString("ErrorFormat_VariableTypeDoesNotHaveExpectedConstructor", resourceCulture);
            }
        }

        internal static string ErrorMessage_CannotRoundValue
        {
            get
            {
                return ResourceManager.GetString("ErrorMessage_CannotRoundValue", resourceCulture);
            }
        }

        internal static string ErrorMessage_ClassNotDerivedFromParameterItemBase
        {
            get
            {
                return ResourceManager.GetString("ErrorMessage_ClassNotDerivedFromParameterItemBase", resourceCulture);
            }
        }

        internal static string ErrorMessage_ClassNotDerivedFromVariableBase
        {
            get
            {
                return ResourceManager.GetString("ErrorMessage_ClassNotDerivedFromVariableBase", resourceCulture);
            }
        }

        internal static string ErrorMessage_FormulaEngineDoesNotMatch
        {
            get
            {
                return ResourceManager.GetString("ErrorMessage_FormulaEngineDoesNotMatch", resourceCulture);
            }
        }

        internal static string ErrorMessage_FormulaErrorAttributeClassCanOnlyHaveOne
        {
            get
            {
                return ResourceManager.GetString("ErrorMessage_FormulaErrorAttributeClassCanOnlyHaveOne", resourceCulture);
            }
        }

        internal static string ErrorMessage_FormulaErrorAttributeClassMustDerive
        {
            get
            {
                return ResourceManager.GetString("ErrorMessage_FormulaErrorAttributeClassMustDerive", resourceCulture);
            }
        }

        internal static string ErrorMessage_InvalidVariableDefinition
        {
            get
            {
                return ResourceManager.GetString("ErrorMessage_InvalidVariableDefinition", resourceCulture);
            }
        }

        internal static string ErrorMessage_ListCanContainOnlyStringsAndFormulas
        {
            get
            {
                return ResourceManager.GetString("ErrorMessage_ListCanContainOnlyStringsAndFormulas", resourceCulture);
            }
        }

        internal static string ErrorMessage_MissingLoadVariableDefinitions
        {
            get
            {
                return ResourceManager.GetString("ErrorMessage_MissingLoadVariableDefinitions", resourceCulture);
            }
        }

        internal static string ErrorMessage_MissingLoadVariableNodeItems
        {
            get
            {
                return ResourceManager.GetString("ErrorMessage_MissingLoadVariableNodeItems", resourceCulture);
            }
        }

        internal static string ErrorMessage_StringRepresentationCannotStartWithNumber
        {
            get
            {
                return ResourceManager.GetString("ErrorMessage_StringRepresentationCannotStartWithNumber", resourceCulture);
            }
        }

        internal static string ErrorMessage_TypedValueConversionError
        {
            get
            {
                return ResourceManager.GetString("ErrorMessage_TypedValueConversionError", resourceCulture);
            }
        }

        internal DoNotTranslate()
        {
        }
    }
}
