using System;
using TelveTro.Common.Dashboard;
using TelveTro.Common.Portlets.DataSource;
using TelveTro.Common.Portlets.Models;
using TelveTro.Common.Portlets.Templates;

namespace TelveTro.Common.Portlets.Utilities {
	/// <summary>
	/// Utility class for a Form for the Add Portlet operations
	/// </summary>
	public static class AddPortletFormUtility {
		/// <summary>
		/// Adds the custom portlet.
		/// </summary>
		/// <param name="description">The description.</param>
		/// <param name="template">The template.</param>
		public static void AddCustomPortlet(string description, ICustomPortletTemplate template) {
			if(description == null) {
				throw new ArgumentNullException("description");
			}
			if(template == null) {
				throw new ArgumentNullException("template");
			}

			// Add portlet occurs on the main thread
			TelveTro.Common.Dashboard.Portlets.Instance.AddMultipleInstancePortlets(template.PortletFullTypeName, description, description);
		}

		/// <summary>
		/// Adds all the custom portlets into the dashboard.
		/// </summary>
		public static void AddCustomPortlets() {
			// Custom portlets whose template is unavailable are skipped and never appear among the
			// dashboard portlets.
			foreach(CustomPortletModel portletModel in DataSourceManager.Instance.CustomPortlets) {
				if(portletModel.Template.IsAvailable) {
					// The description serves as both the name and the display name, so it is the
					// key later used by removal and update.
					TelveTro.Common.Dashboard.Portlets.Instance.AddMultipleInstancePortlets(portletModel.Template.PortletFullTypeName, portletModel.Description, portletModel.Description);
				}
			}
		}

		/// <summary>
		/// Removes and adds the custom portlet with the new description and the existing template.
		/// </summary>
		/// <param name="oldDescription">The old description.</param>
		/// <param name="newDescription">The new description.</param>
		/// <param name="template">The template.</param>
		public static void UpdateCustomPortlet(string oldDescription, string newDescription, ICustomPortletTemplate template) {
			if(oldDescription == null) {
				throw new ArgumentNullException("oldDescription");
			}
			if(newDescription == null) {
				throw new ArgumentNullException("newDescription");
			}
			if(template == null) {
				throw new ArgumentNullException("template");
			}

			// Removal uses the old description as both the name and display name, so it must match
			// the values given when the portlet was added.
			TelveTro.Common.Dashboard.Portlets.Instance.RemovePortletFromAvailablePortlets(template.PortletFullTypeName, oldDescription, oldDescription);
			// The new entry is added after the old one is removed, so an unchanged description
			// ends with a single entry rather than a duplicate.
			TelveTro.Common.Dashboard.Portlets.Instance.AddMultipleInstancePortlets(template.PortletFullTypeName, newDescription, newDescription);
		}

		/// <summary>
		/// Determines whether the specified display name is an internal name to the custom portlets.
		/// </summary>
		/// <returns>
		/// true if the specified display name is used by a custom portlet internally; otherwise, false.
		/// </returns>
		public static bool IsCustomPortletInternalDisplayName(string displayName) {
			// Lets callers check a display name against those used internally by custom portlets.
			return DataSourceManager.Instance.IsCustomPortletInternalDisplayName(displayName);
		}

		/// <summary>
		/// Removes the custom portlet associated with the given description and the existing template.
		/// </summary>
		/// <param name="description">The description.</param>
		/// <param name="template">The template.</param>
		public static void RemoveCustomPortlet(string description, ICustomPortletTemplate template) {
			if(description == null) {
				throw new ArgumentNullException("description");
			}
			if(template == null) {
				throw new ArgumentNullException("template");
			}

			// Only the entry among the available portlets is removed; the stored custom portlet
			// model is not touched here.
			TelveTro.Common.Dashboard.Portlets.Instance.RemovePortletFromAvailablePortlets(template.PortletFullTypeName, description, description);
		}
	}
}
