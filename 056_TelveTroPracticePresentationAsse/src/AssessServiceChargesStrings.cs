using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace TelveTro.Practice.Presentation.AssessServiceCharges
{
    /// <summary>
    /// A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [GeneratedCode( "System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0" )]
    [DebuggerNonUserCode]
    public class AssessServiceChargesStrings
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal AssessServiceChargesStrings()
        {
        }

        /// <summary>
        /// Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [EditorBrowsable( EditorBrowsableState.Advanced )]
        public static ResourceManager ResourceManager
        {
            get
            {
                if ( resourceMan == null )
                {
                    var temp = new ResourceManager( "TelveTro.Practice.Presentation.AssessServiceCharges.AssessServiceChargesStrings", typeof( AssessServiceChargesStrings ).Assembly );
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Overrides the current thread's CurrentUICulture property for all
        /// resource lookups using this strongly typed resource class.
        /// </summary>
        [EditorBrowsable( EditorBrowsableState.Advanced )]
        public static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static string AssessServiceCharges_GridToolTip_CalculatedAmountCell
        {
            get { return ResourceManager.GetString( "AssessServiceCharges_GridToolTip_CalculatedAmountCell", resourceCulture ); }
        }

        public static string AssessServiceChargesControl_DeleteOverrideContextMenuText
        {
            get { return ResourceManager.GetString( "AssessServiceChargesControl_DeleteOverrideContextMenuText", resourceCulture ); }
        }

        public static string AssessServiceChargesControl_DeSelectAllContextMenuText
        {
            get { return ResourceManager.GetString( "AssessServiceChargesControl_DeSelectAllContextMenuText", resourceCulture ); }
        }

        public static string AssessServiceChargesControl_JournalButtonText
        {
            get { return ResourceManager.GetString( "AssessServiceChargesControl_JournalButtonText", resourceCulture ); }
        }

        public static string AssessServiceChargesControl_PostSelectedButtonAndContextMenuText
        {
            get { return ResourceManager.GetString( "AssessServiceChargesControl_PostSelectedButtonAndContextMenuText", resourceCulture ); }
        }

        public static string AssessServiceChargesControl_PrintGridContextMenuText
        {
            get { return ResourceManager.GetString( "AssessServiceChargesControl_PrintGridContextMenuText", resourceCulture ); }
        }

        public static string AssessServiceChargesControl_SelectAllContextMenuText
        {
            get { return ResourceManager.GetString( "AssessServiceChargesControl_SelectAllContextMenuText", resourceCulture ); }
        }

        public static string AssessServiceChargesControl_ThroughDateLabelText
        {
            get { return ResourceManager.GetString( "AssessServiceChargesControl_ThroughDateLabelText", resourceCulture ); }
        }

        public static string AssessServiceChargesControl_UnpostSelectedContextMenuText
        {
            get { return ResourceManager.GetString( "AssessServiceChargesControl_UnpostSelectedContextMenuText", resourceCulture ); }
        }

        public static string AssessServiceChargeScreen_GridColumnCaption_Description
        {
            get { return ResourceManager.GetString( "AssessServiceChargeScreen_GridColumnCaption_Description", resourceCulture ); }
        }

        public static string AssessServiceChargeScreen_GridColumnCaption_DueDate
        {
            get { return ResourceManager.GetString( "AssessServiceChargeScreen_GridColumnCaption_DueDate", resourceCulture ); }
        }

        public static string AssessServiceChargeScreen_GridColumnCaption_PastDue
        {
            get { return ResourceManager.GetString( "AssessServiceChargeScreen_GridColumnCaption_PastDue", resourceCulture ); }
        }

        public static string AssessServiceChargeScreen_GridColumnCaption_Selected
        {
            get { return ResourceManager.GetString( "AssessServiceChargeScreen_GridColumnCaption_Selected", resourceCulture ); }
        }

        public static string AssessServiceChargesScreen_AssessServiceChargesTitle
        {
            get { return ResourceManager.GetString( "AssessServiceChargesScreen_AssessServiceChargesTitle", resourceCulture ); }
        }

        public static string AssessServiceChargesScreen_ServiceChargesNotEnabledMessage
        {
            get { return ResourceManager.GetString( "AssessServiceChargesScreen_ServiceChargesNotEnabledMessage", resourceCulture ); }
        }
    }
}
