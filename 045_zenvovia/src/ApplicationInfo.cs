/*
 * Keeps application settings passed in over COM as name/value pairs in one static dictionary, so
 * every instance and the static accessors share the data of the last init call. Until init runs,
 * applicationName and UICulture give their defaults; init also matches the thread or resource
 * culture to the configured UI language.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace zenvovia
{
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class ApplicationInfo : cabioifc.IApplicationInfo
	{
		/// <summary>
		/// Returns 1 on success. Earlier fields are cleared first, a repeated name keeps its last
		/// value, and a SetThreadUILanguage value that is not a bool throws on the cast.
		/// </summary>
		public sbyte init(string[] field_descrs, object[] field_data)
		{
			if (field_descrs.Length != field_data.Length)
				return 0; // mismatched array sizes

			s_fields.Clear();
			int index = 0;
			foreach (string descr in field_descrs)
				s_fields[descr] = field_data.GetValue(index++);
			object val;
			if ((s_fields.TryGetValue("SetThreadUILanguage", out val)) && ((bool)val))
				if (UICulture().Name != System.Threading.Thread.CurrentThread.CurrentUICulture.Name)
					System.Threading.Thread.CurrentThread.CurrentUICulture = UICulture();
			// Still differs only when the thread culture was not switched above, so resource
			// lookups follow the configured language anyway.
			if (UICulture().Name != System.Threading.Thread.CurrentThread.CurrentUICulture.Name)
				Resources.Culture = UICulture();

			return 1;
		}
		static public string applicationName()
		{
			object val;
			if (s_fields.TryGetValue("ApplicationName", out val))
				return val.ToString();

			return Resources.applicationinfo_filecabinetcs;
		}

		static public System.Globalization.CultureInfo UICulture()
		{
			object val;
			if (s_fields.TryGetValue("UILanguage", out val))
				return new System.Globalization.CultureInfo(val.ToString());
			return System.Threading.Thread.CurrentThread.CurrentUICulture;
		}
		static private Dictionary<string, object> s_fields = new Dictionary<string, object>();
	}
}
