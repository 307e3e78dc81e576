/*
 * Presents an add-in's configuration UI to the host. The constructor holds the contract's lifetime
 * with a ContractHandle, asks the contract for its native-handle contract and converts that into a
 * WPF element, which becomes this view's content. Every property and method after that forwards
 * directly to the same contract.
 */
using System.AddIn.Pipeline;
using CyvaVio.MobileCs.AddInContracts;
using CyvaVio.MobileCS.Internal;

namespace CyvaVio.MobileCs.AddInHostAdapters
{
    [HostAdapter]
    public class ConfigurationWindowHostAdapter : ConfigurationWindowHostView
    {
        private readonly IConfigurationWindowContract _contract;
        /// <summary>
        /// Holds a lifetime token on the contract so the add-in side stays alive while this adapter
        /// exists.
        /// </summary>
        private ContractHandle _contractHandle;

        public ConfigurationWindowHostAdapter(IConfigurationWindowContract uiContract)
        {
            _contract = uiContract;
            _contractHandle = new ContractHandle(_contract);
            // QueryContract looks up the wanted contract type by its assembly-qualified name. The
            // explicit cast on the next line throws if the returned object is a different contract
            // type.
            var typeName = typeof(global::System.AddIn.Contract.INativeHandleContract).AssemblyQualifiedName;
            var nativeHandleContract = (global::System.AddIn.Contract.INativeHandleContract)_contract.QueryContract(typeName);
            var settingsElement = System.AddIn.Pipeline.FrameworkElementAdapters.ContractToViewAdapter(nativeHandleContract);
            this.Content = settingsElement;
        }

        public override string Configuration 
        {
            get { return _contract.Configuration; }
            set { _contract.Configuration = value; }
        }

        public override string ProductCode
        {
            get { return _contract.ProductCode; }
        }

        public override int FirmId
        {
            get { return _contract.FirmId; }
        }

        public override string NiceName
        {
            get { return _contract.NiceName; }
        }


        public override bool Validate()
        {
            return _contract.Validate();
        }


        public override void EnableControls(bool enable)
        {
            _contract.EnableControls(enable);
        }
    }
}
