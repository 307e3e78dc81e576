namespace TelveTro.Practice.Presentation.View
{
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public class ViewStrings {
    private static global::System.Resources.ResourceManager resourceMan;
    private static global::System.Globalization.CultureInfo resourceCulture;

    internal ViewStrings() {
    }

    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    public static global::System.Resources.ResourceManager ResourceManager {
      get {
        if (object.ReferenceEquals(resourceMan, null)) {
          global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("TelveTro.Practice.Presentation.View.ViewStrings", typeof(ViewStrings).Assembly);
          resourceMan = temp;
        }
        return resourceMan;
      }
    }

    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    public static global::System.Globalization.CultureInfo Culture {
      get {
        return resourceCulture;
      }
      set {
        resourceCulture = value;
      }
    }

    public static string ClientDashboardPanel_AddView {
      get {
        return ResourceManager.GetString("ClientDashboardPanel_AddView", resourceCulture);
      }
    }

    public static string ClientDashboardPanel_IncludeClientFamilyData {
      get {
        return ResourceManager.GetString("ClientDashboardPanel_IncludeClientFamilyData", resourceCulture);
      }
    }

    public static string ClientDashboardPanel_SelectLayout {
      get {
        return ResourceManager.GetString("ClientDashboardPanel_SelectLayout", resourceCulture);
      }
    }

    public static string ClientDashboardPanel_SelectPortlets {
      get {
        return ResourceManager.GetString("ClientDashboardPanel_SelectPortlets", resourceCulture);
      }
    }

    public static string ClientDashboardPanel_Title {
      get {
        return ResourceManager.GetString("ClientDashboardPanel_Title", resourceCulture);
      }
    }

    public static string DashboardLayoutForm_Layout {
      get {
        return ResourceManager.GetString("DashboardLayoutForm_Layout", resourceCulture);
      }
    }

    public static string DashboardScreen_DefaultDashboardLayoutDeleteError {
      get {
        return ResourceManager.GetString("DashboardScreen_DefaultDashboardLayoutDeleteError", resourceCulture);
      }
    }

    public static string DashboardScreen_DefaultDashboardSaveError {
      get {
        return ResourceManager.GetString("DashboardScreen_DefaultDashboardSaveError", resourceCulture);
      }
    }

    public static string DashboardScreen_DeleteLayout {
      get {
        return ResourceManager.GetString("DashboardScreen_DeleteLayout", resourceCulture);
      }
    }

    public static string DashboardScreen_DeleteLayoutConfirm {
      get {
        return ResourceManager.GetString("DashboardScreen_DeleteLayoutConfirm", resourceCulture);
      }
    }

    public static string DashboardScreen_DeleteLayoutError {
      get {
        return ResourceManager.GetString("DashboardScreen_DeleteLayoutError", resourceCulture);
      }
    }

    public static string DashboardScreen_LayoutExists {
      get {
        return ResourceManager.GetString("DashboardScreen_LayoutExists", resourceCulture);
      }
    }

    public static string DashboardScreen_NewStaffLayoutDeleteError {
      get {
        return ResourceManager.GetString("DashboardScreen_NewStaffLayoutDeleteError", resourceCulture);
      }
    }

    public static string DashboardScreen_SaveAs {
      get {
        return ResourceManager.GetString("DashboardScreen_SaveAs", resourceCulture);
      }
    }

    public static string DashboardScreen_SaveCurrentLayout {
      get {
        return ResourceManager.GetString("DashboardScreen_SaveCurrentLayout", resourceCulture);
      }
    }

    public static string DashboardScreen_SaveLayoutAs {
      get {
        return ResourceManager.GetString("DashboardScreen_SaveLayoutAs", resourceCulture);
      }
    }

    public static string Select_Layout {
      get {
        return ResourceManager.GetString("Select_Layout", resourceCulture);
      }
    }

    public static string Select_Layout_With_Ellipsis {
      get {
        return ResourceManager.GetString("Select_Layout_With_Ellipsis", resourceCulture);
      }
    }
  }
}
