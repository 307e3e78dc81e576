/*
 * Records one schema object by name, the resource that holds it, whether it has been added to the
 * schema yet, and the names it depends on. ToString prints these for tracing, for example "A
 * Added{B C} res.sql".
 */
using System.Collections.Generic;
using System.Text;

namespace TelveTro.PracticeSchema.Online
{
	internal class Dependency
	{
		private readonly string _resourceName;
		private readonly string _objectName;
		/// <summary>
		/// Only ever moves from false to true, through AddedToSchema.
		/// </summary>
		private bool _addedToSchema;
		private readonly List<string> _dependencies = new List<string>();

		public Dependency(string resourceName, string objectName, bool addedToSchema)
		{
			_resourceName = resourceName;
			_objectName = objectName;
			_addedToSchema = addedToSchema;
		}

		public Dependency(string resourceName, string objectName) : this(resourceName, objectName, false)
		{
		}

		public void AddedToSchema()
		{
			_addedToSchema = true;
		}

		public string Key
		{
			get { return _objectName; }
		}

		public string ResourceName
		{
			get { return _resourceName; }
		}

		/// <summary>
		/// Returns the live list, so callers add dependency names through it.
		/// </summary>
		public IList<string> Dependencies
		{
			get { return _dependencies; }
		}

		public override string ToString()
		{
			var builder = new StringBuilder(Key);
			builder.Append(_addedToSchema ? " Added" : " NotAdded");
			builder.Append("{");
			bool first = true;
			foreach (var dependency in Dependencies)
			{
				if (!first)
				{
					builder.Append(" ");
				}
				else
				{
					first = false;
				}
				builder.Append(dependency);
			}
			builder.Append("} ");
			builder.Append(ResourceName);
			return builder.ToString();
		}
	}
}
