/*
 * Process-wide registry of the portlet types available to the current user, built by reflecting
 * over registered assemblies. Each candidate type must implement IPortlet, be concrete, carry one
 * PortletAttribute and expose static IsAvailable and ContextPrivileges properties. It is kept only
 * if at least one context is permitted by the current authorization token. The table is built
 * lazily on first access and dropped when an active token replaces the current one, so the next
 * read gathers again. Query methods filter it by context privilege, by type, or against portlets
 * already open. Multiple-instance entries are stored under their own keys.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using TelveTro.Common.Controls;
using TelveTro.Common.Glossary;
using TelveTro.Common.Log;
using TelveTro.Common.Security;
using TelveTro.Common.Settings.Client;
using System.Linq;

namespace TelveTro.Common.Dashboard
{
	public class Portlets
	{
		public static readonly Portlets Instance = new Portlets();

		private Portlets()
		{
			_allAssemblies = new ArrayList();
			// Subscribes to a static event for the lifetime of the singleton so that a new login
			// discards the cached table.
			CommonServiceManager.CurrentAuthorizationTokenChanged += AuthorizationToken_AuthorizationTokenChanged;
		}

		private Hashtable _allPortlets;
		private Hashtable AllPortlets
		{
			get
			{
				// Without an active token an empty table is cached, and it is rebuilt only after
				// the token-changed handler clears it. GatherPortlets writes back through this
				// property, but _allPortlets is already non-null by then, so there is no
				// recursion.
				if(_allPortlets == null)
				{
					_allPortlets = new Hashtable();
					if(CommonServiceManager.IsCurrentAuthorizationTokenActive)
					{
						foreach(string assemblyName in _allAssemblies)
						{
							GatherPortlets(assemblyName);
						}
					}
				}
				return _allPortlets;
			}
		}
		private ArrayList _allAssemblies;

		public void RegisterPortletSourceAssembly(string assemblyName)
		{
			// Duplicate names are ignored. A name registered after the table has been built is
			// picked up only on the next rebuild, unless GatherPortlets is called for it.
			if(!_allAssemblies.Contains(assemblyName))
			{
				_allAssemblies.Add(assemblyName);
			}
		}

		public void GatherPortlets(string assemblyName)
		{
			Assembly assembly = Assembly.Load(assemblyName);
			Type[] types = assembly.GetExportedTypes();
			foreach(Type t in types)
			{
				AddPortlet(t);
			}
		}

		public void AddPortlet(Type type)
		{
			// This one type is excluded for one brand id.
			if(type.Name == "FileTransferPortlet" && BrandManager.BrandId == "DPM")
			{
				return;
			}

			if(null == type.GetInterface(typeof(IPortlet).FullName))
			{
				return;
			}

			if(type.IsAbstract || type.IsInterface)
			{
				return;
			}

			// The attribute is not inherited, so subclasses need their own PortletAttribute; zero
			// or several attributes skip the type.
			object[] attributes = type.GetCustomAttributes(typeof(PortletAttribute), false);
			if(attributes.Length != 1)
			{
				return;
			}

			PortletAttribute portletAttribute = (PortletAttribute)attributes[0];

			BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.GetProperty | BindingFlags.FlattenHierarchy;

			PropertyInfo isAvailableProperty = type.GetProperty("IsAvailable", flags);
			if(isAvailableProperty == null || isAvailableProperty.PropertyType != typeof(bool))
			{
				Logger.Warning("Found possibly malformed portlet: " + type.FullName);
				return;
			}

			PropertyInfo requiredPrivilegeProperty = type.GetProperty("ContextPrivileges", flags);
			if(requiredPrivilegeProperty == null || requiredPrivilegeProperty.PropertyType != typeof(Hashtable))
			{
				Logger.Warning("Found possibly malformed portlet: " + type.FullName);
				return;
			}

			Hashtable contextPrivileges;
			// Exceptions thrown inside the static getters arrive wrapped in
			// TargetInvocationException; both the wrapper and the inner exception are logged, and
			// the type is skipped.
			try
			{
				if(!(bool)isAvailableProperty.GetValue(null, null))
				{
					return;
				}
				contextPrivileges = (Hashtable)requiredPrivilegeProperty.GetValue(null, null);
			}
			catch(TargetInvocationException exception)
			{
				Logger.Error(exception);
				Logger.Error(exception.InnerException);
				return;
			}

			ArrayList applicableContexts = new ArrayList();
			// The loop stops at the first context the user may see, so one permitted context is
			// enough to register the type. Later contexts are checked per call in GetPortlets. A
			// value that is neither a string nor a Privilege counts as not permitted.
			foreach(DictionaryEntry de in contextPrivileges)
			{
				bool hasPrivilege = false;
				AuthorizationToken authorizationToken = CommonServiceManager.CurrentDataService.Authorization;
				if(de.Value is string)
				{
					string role = (string)de.Value;
					//if it is the empty string, that's the same as no requirement to display it.
					if(string.IsNullOrEmpty(role))
					{
						hasPrivilege = true;
					}
					else
					{
						hasPrivilege = authorizationToken.Privileges.HasRole((string)de.Value);
					}
				}
				else if(de.Value is Privilege)
				{
					hasPrivilege = authorizationToken.Privileges.HasRole((Privilege)de.Value);
				}
				if(hasPrivilege)
				{
					applicableContexts.Add(de.Key);
				}
				if(applicableContexts.Count > 0)
				{
					break;
				}
			}
			if(applicableContexts.Count == 0)
			{
				return;
			}

			PortletData portletData = new PortletData(portletAttribute.CaptionText, type, portletAttribute, contextPrivileges);
			// Keyed by the type's full name, so adding the same type again replaces the earlier
			// entry.
			AllPortlets[type.FullName] = portletData;
		}

		public void AddMultipleInstancePortlets(string portletTypeFullName, string portletDisplayName, int reportId)
		{
			AddMultipleInstancePortlets(portletTypeFullName, portletDisplayName, Formatter.FormatInteger(reportId, CultureInfo.InvariantCulture, true));
		}

		/// <summary>
		/// Copies the entry for the given type under portletKey, with its caption set to display
		/// name plus key. The copy is added only if that key is not present yet. The loop breaks
		/// right after the insert, because continuing to enumerate a Hashtable after changing it
		/// throws.
		/// </summary>
		public void AddMultipleInstancePortlets(string portletTypeFullName, string portletDisplayName, string portletKey)
		{
			foreach(DictionaryEntry de in AllPortlets)
			{
				PortletData portletData = (PortletData)de.Value;
				if(portletData.PortletType.FullName == portletTypeFullName)
				{
					object[] attributes = portletData.PortletType.GetCustomAttributes(typeof(PortletAttribute), false);

					if(attributes.Length == 1)
					{
						PortletAttribute portletAttribute = (PortletAttribute)attributes[0];
						portletAttribute.CaptionText = portletDisplayName + portletKey;
						PortletData newPortlet = new PortletData(portletDisplayName, portletData.PortletType, portletAttribute, portletData.ContextPrivileges);
						if(!AllPortlets.ContainsKey(portletKey))
						{
							AllPortlets[portletKey] = newPortlet;
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Removes the portletKey entry once any entry matches both the type and the display name.
		/// If nothing matches, or the key is absent, nothing changes.
		/// </summary>
		public void RemovePortletFromAvailablePortlets(string portletTypeFullName, string portletDisplayName, string portletKey)
		{
			foreach(DictionaryEntry de in AllPortlets)
			{
				PortletData portletData = (PortletData)de.Value;
				if(portletData.PortletType.FullName == portletTypeFullName && portletData.DisplayName == portletDisplayName && AllPortlets.ContainsKey(portletKey))
				{
					AllPortlets.Remove(portletKey);
					break;
				}
			}
		}

		/// <summary>
		/// Renames the portlet and all instances of portlets.  It is assumed the caption text for a class is brought up through the mulitple instance portlets
		/// captionText + instanceReportID
		/// </summary>
		public void RenamePortlet(string newReportName, int ReportID)
		{
			// For example, if report 42 formats to "42", an entry with display name "Sales" and
			// caption "Sales42" gets caption "New42" and display name "New" when renamed to "New".
			string reportIDAsString = Formatter.FormatInteger(ReportID, CultureInfo.InvariantCulture, true);
			foreach(DictionaryEntry de in AllPortlets)
			{
				PortletData portletData = (PortletData)de.Value;
				// Renames only the first entry whose caption is its display name followed by the
				// report id.
				if(!string.IsNullOrEmpty(portletData.PortletAttribute.CaptionText) && portletData.PortletAttribute.CaptionText.Trim().Length > 0 &&
					portletData.PortletAttribute.CaptionText.Length >= reportIDAsString.Length &&
					portletData.PortletAttribute.CaptionText == portletData.DisplayName + reportIDAsString)
				{
					portletData.PortletAttribute.CaptionText = newReportName + reportIDAsString;
					portletData.DisplayName = newReportName;
					break;
				}
			}
		}

		#region Get Portlets

		public ArrayList GetPortlets(string context)
		{
			ArrayList result = new ArrayList();
			foreach(DictionaryEntry de in AllPortlets)
			{
				PortletData portletData = (PortletData)de.Value;
				// Display names made only of whitespace hide an entry; a null or empty name still
				// passes.
				if(!string.IsNullOrEmpty(portletData.DisplayName) && portletData.DisplayName.Trim() == string.Empty)
				{
					continue;
				}
				string requiredPrivilege = portletData.GetPrivilegeForContext(context);
				// A null privilege means the portlet is not offered in this context; an empty one
				// means no role is required.
				if(requiredPrivilege == null)
				{
					continue;
				}
				//if it is the empty string, that's the same as no requirement to display it.
				if(requiredPrivilege.Length == 0)
				{
					result.Add(portletData);
				}
				//Otherwise, check for the privilege
				else if(CommonServiceManager.CurrentDataService.Authorization.Privileges.HasRole(requiredPrivilege))
				{
					result.Add(portletData);
				}
			}
			return result;
		}

		/// <summary>
		/// Unlike the single-argument overload, this one only requires a privilege entry for the
		/// context and does not check the user's roles.
		/// </summary>
		public ArrayList GetPortlets(string context, string portletType)
		{
			ArrayList result = new ArrayList();
			foreach(DictionaryEntry de in AllPortlets)
			{
				PortletData portletData = (PortletData)de.Value;
				if(!string.IsNullOrEmpty(portletData.DisplayName) && portletData.DisplayName.Trim() == string.Empty)
				{
					continue;
				}
				string requiredPrivilege = portletData.GetPrivilegeForContext(context);
				if(requiredPrivilege == null)
				{
					continue;
				}

				if(requiredPrivilege != null && portletData.PortletType.Name == portletType)
				{
					result.Add(portletData);
				}
			}
			return result;
		}

		public ArrayList GetPortlets(string context, ArrayList alreadyOpenPortlets)
		{
			// Get the available portlets:
			ArrayList result = GetPortlets(context);

			//Build a list of portlets to add:
			ArrayList portletsToList = new ArrayList();

			ArrayList subListOfPortlets = new ArrayList();
			ArrayList captionTextList = new ArrayList();

			foreach(IPortlet portlet in alreadyOpenPortlets)
			{
				// Pane text plus state, cut at the first '|', rebuilds the caption a custom
				// portlet was given. For example, pane "Report" with state "42|x" yields
				// "Report42".
				string textToStore = portlet.Pane.Text + portlet.State;
				if (textToStore.Contains("|"))
				{
					textToStore = textToStore.Substring(0, textToStore.IndexOf('|'));
				}

				captionTextList.Add(textToStore);
				subListOfPortlets.Add(portlet.GetType().Name);
			}

			foreach(PortletData portletData in result)
			{
				// Custom portlets can be opened once per caption and are compared by translated
				// caption; other portlets are one per type and are excluded once any instance of
				// their type is open.
				if(portletData.PortletAttribute.IsCustomPortlet)
				{
					if(!captionTextList.Contains(GlossaryTerms.Instance.Translate(portletData.PortletAttribute.CaptionText)))
					{
						portletsToList.Add(portletData);
					}
				}
				else if(!subListOfPortlets.Contains(portletData.PortletType.Name))
				{
					portletsToList.Add(portletData);
				}
			}

			return portletsToList;
		}

		public string GetCaptionText(string context, IPortlet portlet)
		{
			return GetCaptionText(context, portlet.GetType().Name);
		}

		/// <summary>
		/// Attempts to get the portlet's caption text based off of it's type name
		/// </summary>
		public string GetCaptionText(string context, string portletTypeName)
		{
			foreach(PortletData portletDatum in GetPortlets(context))
			{
				if(portletDatum.PortletType.Name == portletTypeName)
				{
					// Uses the first permitted match, preferring the static PortletName over the
					// attribute caption, and translates it. Returns an empty string when no
					// permitted portlet has that type name.
					return GlossaryTerms.Instance.Translate((portletDatum.PortletName ?? portletDatum.PortletAttribute.CaptionText));
				}
			}
			return string.Empty;
		}

		#endregion

		private void AuthorizationToken_AuthorizationTokenChanged(object sender, EventArgs e)
		{
			if(CommonServiceManager.IsCurrentAuthorizationTokenActive)
			{
				// Clearing the cache only when the new token is active means the next read gathers
				// portlets with the new user's privileges.
				_allPortlets = null;
			}
		}

	}
}
