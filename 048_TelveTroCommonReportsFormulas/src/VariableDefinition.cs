/*
 * Describes one variable: its name, an upper-cased copy used for lookup, the class that implements
 * it, the type definitions read from that class, subset info and extra data. Both constructors go
 * through Initialize. ValidateParameters accepts a parameter list when any of the type definitions
 * accepts it.
 */
using System;

namespace TelveTro.Common.Reports.Formulas
{
	/// <summary>
	/// Contains information about how the variable parses the parameters and the way it is written in class files.
	/// </summary>
	public class VariableDefinition
	{
		public string VariableName { get; private set; }
		public string VariableNameUPPER { get; private set; }
		public Type VariableClassType { get; private set; }
		public VariableTypeDefinition[] VariableTypeDefinitions { get; private set; }
		public VariableSubsetInfoBase VariableSubset { get; private set; }
		public object OtherInfo { get; private set; }

		public VariableDefinition(VariableAttribute va, Type variableClassType)
		{
			if(va == null)
			{
				throw new ArgumentNullException("va");
			}
			this.Initialize(va.VariableName, variableClassType, va.VariableSubset, va.OtherInfo);
		}

		public VariableDefinition(string variableName, Type variableClassType, VariableSubsetInfoBase variableSubset, object otherInfo)
		{
			Initialize(variableName, variableClassType, variableSubset, otherInfo);
		}

		/// <summary>
		/// variableClassType and variableSubset must be non-null. variableName is not checked here,
		/// but ToUpperInvariant needs it non-null.
		/// </summary>
		private void Initialize(string variableName, Type variableClassType, VariableSubsetInfoBase variableSubset, object otherInfo)
		{
			if(variableClassType == null)
			{
				throw new ArgumentNullException("variableClassType");
			}
			if(variableSubset == null)
			{
				throw new ArgumentNullException("variableSubset");
			}
			VariableName = variableName;
			// VariableDefinitionCollection files definitions by this upper-cased name and by its
			// first character, so lookups ignore case.
			VariableNameUPPER = variableName.ToUpperInvariant();
			VariableClassType = variableClassType;
			VariableTypeDefinitions = VariableTypeDefinition.GetVariableTypeDefinitions(variableClassType);
			VariableSubset = variableSubset;
			OtherInfo = otherInfo;
		}

		/// <summary>
		/// Returns true at the first type definition that accepts the parameters; returns false
		/// when none does, including when there are no type definitions.
		/// </summary>
		internal bool ValidateParameters(ParameterItemBase[] parameters)
		{
			foreach (VariableTypeDefinition variableTypeDefinition in this.VariableTypeDefinitions)
			{
				if (variableTypeDefinition.ValidateParameters(parameters))
				{
					return true;
				}
			}
			return false;
		}
	}
}
