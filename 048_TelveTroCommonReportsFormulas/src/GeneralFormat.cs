/*
 * A format with no settings that shows values as their invariant strings. Only a version number is
 * written when serializing. Every GeneralFormat counts as equal, and clones are new instances.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace TelveTro.Common.Reports.Formulas
{
	[Serializable]
	public sealed class GeneralFormat : FormatBase
	{
		private static int Version {
			get {
				return 1;
			}
		}

		public override string Description {
			get {
				return "General Format";
			}
		}

		public GeneralFormat() {}

		/// <summary>
		/// The stored version is read but not used.
		/// </summary>
		private GeneralFormat(SerializationInfo info, StreamingContext context) {
			// ignore version
			info.GetInt32("Version");
		}

		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context) {
			info.AddValue("Version", Version);
		}
		
		public override string FormatValue(object value) {
			string returnValue;
			// Null, or a value whose string conversion fails, formats as an empty string.
			if (value != null && FormulaEngine.ConvertToString(value, out returnValue)) {
				return returnValue;
			}
			return string.Empty;
		}
		
		public override bool IsFormatEqual(FormatBase format) {
			// Any GeneralFormat is equal to any other, because the class holds no settings.
			return format is GeneralFormat;
		}

		public override bool CanFormat(object value) {
			return (value != null);
		}

		public override object Clone() {
			return new GeneralFormat();
		}
	}
}
