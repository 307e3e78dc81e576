/*
 * Describes one registered portlet type: its display name, type, attribute, a map from context
 * name to required privilege, and an optional live instance.
 */
using System;
using System.Collections;
using TelveTro.Common.Security;
using System.Reflection;

namespace TelveTro.Common.Dashboard
{
	public class PortletData
	{
		public PortletData(string displayName, Type type, PortletAttribute portletAttribute, Hashtable contextPrivileges)
		{
			DisplayName = displayName;
			PortletType = type;
			PortletAttribute = portletAttribute;
			ContextPrivileges = contextPrivileges;
		}

		public string PortletName
		{
			get
			{
				// Reads a public static PortletName property, including one inherited from a base
				// class. Returns null if that property is absent or its value is not a string.
				PropertyInfo requiredPrivilegeProperty = PortletType.GetProperty("PortletName", BindingFlags.Static | BindingFlags.Public | BindingFlags.GetProperty | BindingFlags.FlattenHierarchy);
				if(requiredPrivilegeProperty != null)
				{
					return requiredPrivilegeProperty.GetValue(null, null) as string;
				}
				return null;
			}
		}

		public override string ToString()
		{
			return DisplayName;
		}

		/// <summary>
		/// A context entry may hold a Privilege, giving its Name, or a string. If the context has
		/// no entry, the "Any" entry is used; if neither exists, the result is null. An entry of
		/// any other type fails the string cast.
		/// </summary>
		public string GetPrivilegeForContext(string context)
		{
			// Check for the context, and if not found, use null:
			string result;
			if(ContextPrivileges[context] is Privilege)
			{
				result = ((Privilege)ContextPrivileges[context]).Name;
			}
			else
			{
				result = (string)ContextPrivileges[context];
			}

			// If not found, use "Any":
			if(result == null)
			{
				result = ContextPrivileges["Any"] is Privilege ? ((Privilege)ContextPrivileges["Any"]).Name : (string)ContextPrivileges["Any"];
			}

			return result;
		}

		private string _displayName;
		public string DisplayName
		{
			get
			{
				return _displayName;
			}
			set
			{
				_displayName = value;
			}
		}

		private Type _portletType;
		public Type PortletType
		{
			get { return _portletType; }
			set { _portletType = value; }
		}

		private PortletAttribute _portletAttribute;
		public PortletAttribute PortletAttribute
		{
			get { return _portletAttribute; }
			set { _portletAttribute = value; }
		}

		private Hashtable _contextPrivileges;
		public Hashtable ContextPrivileges
		{
			get { return _contextPrivileges; }
			set { _contextPrivileges = value; }
		}

		private IPortlet _portlet;
		public IPortlet Portlet
		{
			get { return _portlet; }
			set { _portlet = value; }
		}
	}
}
