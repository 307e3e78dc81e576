using TelveTro.Common.Models;
using TelveTro.Common.Portlets.Templates;

namespace TelveTro.Common.Portlets.Models {
	/// <summary>
	/// Encapsulates a definition for a Portlet composed from existing
	/// portlets and templates.
	/// </summary>
	public class CustomPortletModel : ModelBase {
		/// <summary>
		/// Gets or sets the template this portlet model derives from.
		/// </summary>
		public ICustomPortletTemplate Template {
			get; set;
		}

		/// <summary>
		/// Gets or sets the custom portlet key
		/// </summary>
		public int CustomPortletKey {
			get {
				return GetValue_Int("custom_portlet_KEY");
			}
			set {
				SetValue_Int("custom_portlet_KEY", value);
			}
		}
		/// <summary>
		/// Gets or sets the description of the portlet
		/// </summary>
		public string Description {
			get {
				return GetValue_String("description");
			}
			set {
				// A null description is ignored rather than stored, so the previous value stays in
				// place.
				if(value != null) {
					SetValue_String("description", value);
				}
			}
		}
		/// <summary>
		/// Gets or sets the type of the custom portlet.
		/// </summary>
		/// <value>The type of the custom portlet.</value>
		public int CustomPortletType {
			get {
				// WebBrowserPortlet sets 1 for web page portlets and 2 for feed portlets, matching
				// the template index it chooses.
				return GetValue_Int("custom_portlet_type_KEY");
			}
			set {
				SetValue_Int("custom_portlet_type_KEY", value);
			}
		}
		/// <summary>
		/// Gets or sets if publicly accessible
		/// </summary>
		public bool IsPublic {
			get {
				// A model with no stored value reads as public because the default passed is true.
				return GetValue_Bool("is_public", true);
			}
			set {
				SetValue_Bool("is_public", value);
			}
		}
	}
}
