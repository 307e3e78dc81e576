/*
 * Marks a method as the schema update step for one version, once per method. The raw name is kept
 * and also parsed by System.Version, so "2.1" yields version 2.1 and a malformed name makes the
 * constructor throw.
 */
using System;
using JetBrains.Annotations;

namespace TelveTro.Common.SchemaUpdateTools {
	[AttributeUsage(AttributeTargets.Method, Inherited = false, AllowMultiple = false)]
	[MeansImplicitUse]
	public sealed class SchemaUpdateStepAttribute : Attribute {
		public SchemaUpdateStepAttribute(string versionName) {
			if (versionName == null) { throw new ArgumentNullException(nameof(versionName)); }

			VersionName = versionName;
			_version = new Version(versionName);
		}

		public string VersionName { get; private set; }

		private readonly Version _version;
		public Version Version => _version;
	}
}
