/*
 * Lets a ConfigurationWindow add-in view cross the add-in pipeline boundary as
 * IConfigurationWindowContract. Every contract member forwards straight to the wrapped view, so
 * the adapter keeps no state of its own beyond that reference. QueryContract and GetHandle also
 * expose the view as a native WPF element through FrameworkElementAdapters, which lets the host
 * display it.
 */
using System;
using System.AddIn.Pipeline;
using System.Windows;
using System.Security.Permissions;
using System.AddIn.Contract;
using CyvaVio.MobileCs.AddInContracts;
using CyvaVio.MobileCs.AddInViews;

namespace CyvaVio.MobileCs.AddInAdapters
{
    [AddInAdapter]
    public class ConfigurationWindowAdapter : ContractBase, IConfigurationWindowContract, INativeHandleContract
    {
        private readonly ConfigurationWindow view;

        public ConfigurationWindowAdapter(ConfigurationWindow view)
        {
            this.view = view;
        }

        public override IContract QueryContract(string contractIdentifier)
        {
            // The host asks for the native handle contract by its assembly-qualified name. Any
            // other identifier falls through to ContractBase's lookup.
            if (contractIdentifier.Equals(typeof(INativeHandleContract).AssemblyQualifiedName))
            {
                return FrameworkElementAdapters.ViewToContractAdapter((FrameworkElement)view);
            }

            return base.QueryContract(contractIdentifier);
        }

        /// <summary>
        /// Callers up the stack must hold unmanaged-code permission before the window handle is
        /// returned.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        public IntPtr GetHandle()
        {
            return FrameworkElementAdapters.ViewToContractAdapter(view).GetHandle();
        }

        public string Configuration
        {
            get { return view.Configuration; }
            set { view.Configuration = value; }
        }

        public string NiceName
        {
            get { return view.NiceName; }
        }

        public string ProductCode
        {
            get { return view.ProductCode; }
        }

        public void EnableControls(bool enable)
        {
            view.EnableControls(enable);
        }

        public int FirmId
        {
            get { return view.FirmId; }
        }

        public bool Validate()
        {
            return view.Validate();
        }
    }
}
