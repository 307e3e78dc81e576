using Digita.Integration.Common.Xps.DomainModel;
using Digita.Integration.Core;
using Digita.Integration.Framework.Base.Messages;
using Digita.Integration.Framework;
using Digita.Integration.Common.Messages;
using Digita.Integration.Framework.Interfaces;
using Digita.Integration.Common.Metadata;

namespace TelveTro.Practice.Integration.Digita
{
    /// <summary>
    /// Manages the adding of a new client to Digita.
    /// </summary>
    public partial class IntegrationCommunicationForCreate : DigitaCommunicationBase<IDigitaCommunicationForNew>, IDigitaCommunicationForNew
    {
    }
}
