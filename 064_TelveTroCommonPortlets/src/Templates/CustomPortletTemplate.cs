/*
 * Defines the templates offered for new custom portlets. Each template supplies a description, the
 * full type name of the portlet class it stands for, a caption constant used as its internal
 * display name, an availability check against the current user's privileges, and a factory for its
 * configuration. The shared base creates that configuration on first use, docks it into the given
 * parent, and clears it when the control is disposed. One control is therefore reused across calls
 * until it is disposed, and the next call then builds a fresh one.
 */
using System.Windows.Forms;

using TelveTro.Common.Portlets.Configuration;

using JetBrains.Annotations;

namespace TelveTro.Common.Portlets.Templates
{
   //--------------------//
   //  Template Members  //
   //--------------------//
   #region CustomPortletTemplateBase
   public abstract class CustomPortletTemplateBase
   {
      /// <summary>
      /// Assigned by LoadConfigurationControl and reset to null by the Disposed handler it
      /// attaches.
      /// </summary>
      public ICustomPortletConfiguration Configuration { get; protected set; }
      /// <summary>
      /// Null when no configuration exists yet or when the configuration is not a Control.
      /// </summary>
      public Control ConfigurationControl { get { return Configuration as Control; } }

      public void LoadConfigurationControl(Control parent)
      {
        Control control = ConfigurationControl;

        // True on the first call and again after the previous control was disposed.
        if (control == null)
        {
          Configuration = CreateConfiguration();
          // Read back through the cast so that the control added to the parent is the newly
          // created configuration.
          control = ConfigurationControl;
          parent.Controls.Add(control);
          control.Dock = DockStyle.Fill;
          // Clearing Configuration on disposal makes the next load create a new control instead of
          // reusing a disposed one.
          control.Disposed += delegate { Configuration = null; };
        }

        // This runs on every call, so a reused control is enabled again and raised above its
        // siblings in the parent.
        control.Enabled = true;
        control.BringToFront();
      }

      /// <summary>
      /// Each template returns its own configuration type; the base calls this only when no
      /// configuration is present.
      /// </summary>
      protected abstract ICustomPortletConfiguration CreateConfiguration();
   }
   #endregion

   /// <summary>
   /// Template for the external feed portlet; it is offered outside the virtual office to users
   /// holding the RSS news privilege.
   /// </summary>
   public class ExternalNewsFeedTemplate : CustomPortletTemplateBase, ICustomPortletTemplate
   {
      //---------------//
      //  Definitions  //
      //---------------//
      #region PortletCaptionText
      public const string PortletCaptionText = "<<<External Feed Portlet>>>";
      #endregion


      //--------------------//
      //  Property Members  //
      //--------------------//
      #region Description
      public string Description 
      { 
         get 
         { 
            return PortletStrings.ExternalNewsFeedText; 
         }
      }
      #endregion
      #region PortletFullTypeName
      public string PortletFullTypeName 
      { 
         get 
         { 
            return "TelveTro.Common.Portlets.ExternalFeedPortlet"; 
         }
      }
      #endregion


      //---------------------------------//
      //  CustomPortletTemplateBase Impl //
      //---------------------------------//
      #region CreateConfiguration
      protected override ICustomPortletConfiguration CreateConfiguration()
      {
         return new ExternalFeedPortletConfiguration();
      }
      #endregion


      //---------------------//
      //  ICustomPortlet Impl//
      //---------------------//
      #region IsAvailable
      public bool IsAvailable
      {
         get
         {
            // Both conditions must hold: not running as virtual office, and the user has the RSS
            // news role.
            return (!ZenlelixEnvironment.ZenlelixVirtualOffice && 
                     Controls.CommonServiceManager.CurrentDataService.Authorization.Privileges.HasRole(
                        Security.CommonPrivilege.View_HomeDash_RSSNews));
         }
      }
      #endregion
      #region PortletInternalDisplayName
      public string PortletInternalDisplayName
      {
         get
         {
            // Returns the angle-bracketed caption constant rather than a translated string.
            return ExternalNewsFeedTemplate.PortletCaptionText;
         }
      }
      #endregion
   }

   /// <summary>
   /// Template for the internal feed portlet, whose description uses the glossary term for Feed.
   /// </summary>
   public class InternalNewsFeedTemplate : CustomPortletTemplateBase, ICustomPortletTemplate
   {
      #region PortletCaptionText
      public const string PortletCaptionText = "<<<Internal Feed Portlet>>>";
      #endregion


      //--------------------//
      //  Property Members  //
      //--------------------//
      #region Description
      public string Description 
      { 
         get 
         {
            // The singular form of the custom Feed glossary term is inserted into the translated
            // description format.
            return StringFormatter.Format(PortletStrings.InternalNewsFeedText,
               Glossary.GlossaryTerms.Instance.GetGlossaryTerm(Glossary.CustomTerm.Feed).Singular);
         }
      }
      #endregion
      #region PortletFullTypeName
      public string PortletFullTypeName 
      { 
         get 
         {
            return "TelveTro.Common.Portlets.InternalFeedPortlet";
         }
      }
      #endregion


      //---------------------------------//
      //  CustomPortletTemplateBase Impl //
      //---------------------------------//
      #region CreateConfiguration
      protected override ICustomPortletConfiguration CreateConfiguration()
      {
          return new InternalFeedPortletConfiguration();
      }
      #endregion


      //---------------------//
      //  ICustomPortlet Impl//
      //---------------------//
      #region IsAvailable
      public bool IsAvailable
      {
        // Unlike the other two templates, this one is gated by the CustomPortletsDisable setting
        // instead of the virtual office check, and it needs the firm news role.
        get { return AppConfigFile.CustomPortletsDisable == false &&
            Controls.CommonServiceManager.CurrentDataService.Authorization.Privileges.HasRole(Security.CommonPrivilege.View_HomeDash_FirmNews);
        }
      }
      #endregion
      #region PortletInternalDisplayName
      public string PortletInternalDisplayName
      {
         get
         {
            return InternalNewsFeedTemplate.PortletCaptionText;
         }
      }
      #endregion
   }

   /// <summary>
   /// Template for the web page portlet; availability follows the same pattern as the external
   /// feed.
   /// </summary>
   public class WebPageTemplate : CustomPortletTemplateBase, ICustomPortletTemplate
   {
      #region PortletCaptionText
      public const string PortletCaptionText = "<<<Web Page Portlet>>>";
      #endregion


      //--------------------//
      //  Property Members  //
      //--------------------//
      #region Description
      public string Description 
      { 
         get 
         { 
            return PortletStrings.WebPageText; 
         }
      }
      #endregion
      #region PortletFullTypeName
      public string PortletFullTypeName 
      { 
         get 
         { 
            return "TelveTro.Common.Portlets.WebPagePortlet"; 
         }
      }
      #endregion


      //---------------------------------//
      //  CustomPortletTemplateBase Impl //
      //---------------------------------//
      #region CreateConfiguration
      protected override ICustomPortletConfiguration CreateConfiguration()
      {
         return new WebPagePortletConfiguration();
      }
      #endregion


      //---------------------//
      //  ICustomPortlet Impl//
      //---------------------//
      #region IsAvailable
      public bool IsAvailable
      {
         get
         {
            // Requires a non-virtual-office environment and the web page role.
            return (!ZenlelixEnvironment.ZenlelixVirtualOffice && 
                     Controls.CommonServiceManager.CurrentDataService.Authorization.Privileges.HasRole(
                           Security.CommonPrivilege.View_HomeDash_WebPage));
         }
      }
      #endregion
      #region PortletInternalDisplayName
      public string PortletInternalDisplayName
      {
         get
         {
            return WebPageTemplate.PortletCaptionText;
         }
      }
      #endregion
   }
}
