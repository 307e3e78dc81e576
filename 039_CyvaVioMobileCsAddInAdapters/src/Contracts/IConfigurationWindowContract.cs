using System.AddIn.Contract;
using System.AddIn.Pipeline;

namespace CyvaVio.MobileCs.AddInContracts
{
    /// <summary>
    /// The pipeline contract of an add-in's configuration window; its visual crosses as an INativeHandleContract.
    /// </summary>
    [AddInContract]
    public interface IConfigurationWindowContract : IContract
    {
        string Configuration { get; set; }

        string NiceName { get; }

        string ProductCode { get; }

        int FirmId { get; }

        void EnableControls(bool enable);

        bool Validate();
    }
}
