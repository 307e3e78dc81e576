/*
 * Marks a variable class with the table its custom functions belong to; AddTreeNodes reads it when
 * no entity is passed, and an empty name throws.
 */
using System;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Reports.Variables
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	public sealed class EntityTableNameAttribute : Attribute
	{
		internal EntityTableNameAttribute([NotNull] string tableName)
		{
			if (string.IsNullOrEmpty(tableName))
			{
				throw new ArgumentNullException("tableName");
			}

			TableName = tableName;
		}

		internal string TableName { get; private set; }
	}
}
