/*
 * Implements IModuleReportClassFactory so that custom report layouts can be found and loaded from
 * the embedded resources of an assembly, which defaults to the one that holds this class.
 * CanCreateCustomReportLayout and CreateCustomReportLayout both check first that
 * ContainingAssembly is set, then resolve the layout name through CustomReportLayout. The
 * drill-down and hyperlink members take no action and report that they cannot handle anything.
 */
using System.Reflection;

namespace TelveTro.Practice.Reports
{
    /// <summary>
    /// Common Report Class.
    /// </summary>
    public class CommonReportClassFactory : IModuleReportClassFactory
    {
        #region Fields

        /// <summary>
        /// Assembly whose manifest resources are searched for layouts; it can be replaced or
        /// cleared through the ContainingAssembly setter.
        /// </summary>
        private Assembly _containingAssembly;

        //Default name of factory in use, for use by custom reports
        private string _factoryName = "Shell";

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Starts with Name "Shell" and the assembly that contains this code as the resource
        /// source.
        /// </summary>
        public CommonReportClassFactory()
        {
            this.Name = _factoryName;
            this.ContainingAssembly = Assembly.GetExecutingAssembly();
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Builds the qualified resource name, then asks the manifest for it; a missing resource
        /// yields null info and so false.
        /// </summary>
        public bool CanCreateCustomReportLayout(string customLayoutName)
        {
            ValidateContainingAssembly("CanCreateCustomReportLayout");

            string reportResourceName = CustomLayout.CustomReportLayout.GetQualifiedReportResourceName(ContainingAssembly, customLayoutName);

            var manifestInfo = ContainingAssembly.GetManifestResourceInfo(reportResourceName);
            return manifestInfo != null;
        }

        public CustomLayout.CustomReportLayout CreateCustomReportLayout(string customLayout, CustomLayout.CustomReportLayoutUpdaterInfo updaterInfo)
        {
            ValidateContainingAssembly("CanCreateCustomReportLayout");

            // The layout is rebuilt from the given text, with ContainingAssembly passed as
            // context.
            return CustomLayout.CustomReportLayout.Deserialize(customLayout, updaterInfo, ContainingAssembly, string.Empty);
        }

        /// <summary>
        /// Always returns null, whatever the class name.
        /// </summary>
        public DrillDownBase CreateDrillDownClass(string className)
        {
            CanCreateDrillDownClass(className);
            return null;
        }

        /// <summary>
        /// Determines whether this factory supports creation of class with the specified name.
        /// </summary>
        /// <param name="className">Name of the class.</param>
        /// <returns>Returns a value indicating whether [can create drill down class] [the specified class name].</returns>
        public bool CanCreateDrillDownClass(string className)
        {
            return false;
        }

        public bool CanHandleHyperlink(string hyperlink, DrillDownBase drillDownBase)
        {
            return false;
        }

        /// <summary>
        /// Does nothing, consistent with CanHandleHyperlink returning false.
        /// </summary>
        public void HandleHyperlink(string hyperlink, DrillDownBase drillDownBase, ReportViewer.MultiReportViewer viewer)
        {
        }

        #endregion Methods

        #region Properties

        public string Name
        {
            get { return _factoryName; }
            set { _factoryName = value; }
        }

        public Assembly ContainingAssembly
        {
            get { return _containingAssembly; }
            set { _containingAssembly = value; }
        }

        #endregion Properties

        #region Private Methods

        /// <summary>
        /// Throws MemberAccessException with the caller's label in the message if
        /// ContainingAssembly was set to null.
        /// </summary>
        private void ValidateContainingAssembly(string source)
        {
            if (this.ContainingAssembly == null)
            {
                throw new System.MemberAccessException(TelveTro.Common.StringFormatter.Format(DoNotTranslate.ErrorFormat_ContainingAssemblyMissing, source));
            }
        }

        #endregion Private Methods
    }
}
