/*
 * Defines the attribute that names a custom formula function on a variable class, optionally tied
 * to a table, a tree visibility rule and a default argument layout. AddTreeNodes reads the
 * CustomVariableAttribute and EntityTableNameAttribute instances on class T. It checks that T
 * derives from the variable type for the requested data type, and that the table name comes from
 * exactly one source. It then hands each selected function's resource name and parameter format to
 * the callback. A resource name is the function name with spaces turned into underscores and the
 * table prefix removed.
 */
using System;
using System.Collections.Generic;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Reports.Formulas;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Reports.Variables.DataVariables;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Reports.Variables
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class CustomVariableAttribute : VariableAttribute
	{
		private readonly string _tableName;
		private readonly ShowInTree _showInTree;
		private readonly string _parameterFormat;

		internal CustomVariableAttribute(
			[NotNull] string variableName,
			[CanBeNull] string tableName,
			ShowInTree showInTree,
			ArgDefault argDefault)
			: base(variableName)
		{
			// An empty name is rejected as well as a null one.
			if (string.IsNullOrEmpty(variableName))
			{
				throw new ArgumentNullException("variableName");
			}

			_tableName = tableName;
			_showInTree = showInTree;
			_parameterFormat = argDefault == ArgDefault.Row_Zero_Last ? "({0}, 0, last)" : "({0})";
		}

		internal CustomVariableAttribute(string variableName)
			: this(variableName, null, ShowInTree.Always, ArgDefault.Row)
		{
		}

		internal CustomVariableAttribute(string variableName, string tableName)
			: this(variableName, tableName, ShowInTree.Always, ArgDefault.Row)
		{
		}

		internal CustomVariableAttribute(string variableName, ShowInTree showInTree)
			: this(variableName, null, showInTree, ArgDefault.Row)
		{
		}

		internal CustomVariableAttribute(string variableName, ArgDefault argDefault)
			: this(variableName, null, ShowInTree.Always, argDefault)
		{
		}

		/// <summary>
		/// Requires the attribute to be shown in the tree and, if it has its own table, that table
		/// must match. E.g. function Client Open Balance with table Client becomes
		/// Client_Open_Balance, passes the Client_ prefix check and returns Open_Balance; a name
		/// without that prefix throws.
		/// </summary>
		private string ResourceName([NotNull] string tableName)
		{
			if (string.IsNullOrEmpty(tableName))
			{
				throw new ArgumentNullException("tableName");
			}

			if (_showInTree == ShowInTree.Never || _tableName != null && _tableName != tableName)
			{
				throw new InvalidOperationException("ShowInTree.Never || this._tableName != tableName");
			}

			var resourceName = VariableName.Replace(" ", "_");
			if (!StringOrdinal.StartsWith(resourceName, tableName + "_"))
			{
				throw new InvalidOperationException("!StartsWith(resourceName, tableName + \"_\")");
			}

			return resourceName.Substring(tableName.Length + 1);
		}

		/// <summary>
		/// Only VariableTextVariable takes an entity; AddTreeNodes requires an entity for that type
		/// and forbids one for every other type.
		/// </summary>
		private static bool IsMixedEntityVariable(Type type)
		{
			return type == typeof(VariableTextVariable);
		}

		public static void AddTreeNodes<T>(
			CustomFormulaDataType dataType,
			[CanBeNull] ShowInTree? showInTree,
			[CanBeNull] IEntity entity,
			[NotNull] Action<string, string> addVariableNode)
		{
			if (addVariableNode == null)
			{
				throw new ArgumentNullException("addVariableNode");
			}

			// Numeric maps to DecimalVariable, String to StringVariable and any other data type to
			// DateVariable.
			var baseType =
				dataType == CustomFormulaDataType.Numeric ? typeof(DecimalVariable)
				: dataType == CustomFormulaDataType.String ? typeof(StringVariable)
				: typeof(DateVariable);
			var type = typeof(T);
			if (!type.IsSubclassOf(baseType))
			{
				throw new InvalidOperationException("!type.IsSubclassOf(baseType)");
			}

			var gotEntity = entity != null;
			if (gotEntity != IsMixedEntityVariable(type))
			{
				throw new InvalidOperationException("gotEntity != IsMixedEntityVariable(type)");
			}

			// These flags record which table name source was seen: the passed entity through
			// table-named attributes, or the class's EntityTableNameAttribute.
			var gotEntityTableNameAttribute = false;
			var gotCustomVariableAttributeWithTableName = false;
			var entityTableName = gotEntity ? entity.TableName : null;
			var customVariableList = new List<CustomVariableAttribute>();
			foreach (var attrib in type.GetCustomAttributes(false))
			{
				var customVariableAttribute = attrib as CustomVariableAttribute;
				if (customVariableAttribute != null)
				{
					var gotVariableTableName = customVariableAttribute._tableName != null;
					// With an entity every custom attribute must carry a table name; without one,
					// none may.
					if (gotEntity != gotVariableTableName)
					{
						throw new InvalidOperationException("gotEntity != gotVariableTableName");
					}

					if (gotVariableTableName)
					{
						gotCustomVariableAttributeWithTableName = true;
					}

					// Attributes marked Always are kept, and others only when their setting equals
					// the request, so a null showInTree keeps only the Always ones.
					if (customVariableAttribute._showInTree != ShowInTree.Always && customVariableAttribute._showInTree != showInTree)
					{
						continue;
					}

					// With an entity, only attributes for that entity's table are listed.
					if (!gotEntity || customVariableAttribute._tableName == entityTableName)
					{
						customVariableList.Add(customVariableAttribute);
					}
				}
				else
				{
					var entityTableNameAttribute = attrib as EntityTableNameAttribute;
					if (entityTableNameAttribute != null)
					{
						if (gotEntity)
						{
							throw new InvalidOperationException("gotEntity");
						}

						gotEntityTableNameAttribute = true;
						entityTableName = entityTableNameAttribute.TableName;
					}
				}
			}

			// Without an entity the class must carry EntityTableNameAttribute; with one, it must
			// have table-named attributes; anything else throws.
			if (gotEntityTableNameAttribute == gotCustomVariableAttributeWithTableName)
			{
				throw new InvalidOperationException("gotEntityTableNameAttribute == gotCustomVariableAttributeWithTableName");
			}

			// A request that matches no function throws rather than adding nothing.
			if (customVariableList.Count == 0)
			{
				throw new InvalidOperationException("customVariableList.Count == 0");
			}

			foreach (var customVariableAttribute in customVariableList)
			{
				// entityTableName is the entity's table or the attribute's table, and ResourceName
				// strips that prefix.
				addVariableNode(customVariableAttribute.ResourceName(entityTableName), customVariableAttribute._parameterFormat);
			}
		}
	}
}
