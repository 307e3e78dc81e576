/*
 * Marks a class as supplying a named formula variable and may appear several times on one class.
 * Each constructor passes its arguments unchanged to VariableAttribute, adding no data or
 * behaviour of its own.
 */
using System;

namespace TelveTro.Common.Reports.Formulas
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class PracticeVariableAttribute : VariableAttribute
	{
		public PracticeVariableAttribute(string variableName)
			: base(variableName)
		{
		}

		public PracticeVariableAttribute(string variableName, int orderIndex)
			: base(variableName, orderIndex)
		{
		}

		public PracticeVariableAttribute(string variableName, int orderIndex, bool isNodeOnly)
			: base(variableName, orderIndex, isNodeOnly)
		{
		}

		public PracticeVariableAttribute(string variableName, int orderIndex, string parentNodeName)
			: base(variableName, orderIndex, parentNodeName)
		{
		}

		public PracticeVariableAttribute(string variableName, int orderIndex, string parentNodeName,
			bool isNodeOnly)
			: base(variableName, orderIndex, parentNodeName, isNodeOnly)
		{
		}
	}
}
