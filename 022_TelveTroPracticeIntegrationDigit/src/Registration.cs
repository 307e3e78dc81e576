/*
 * Registers the Digita integration's services with the service locator the host supplies. These
 * are the client, the create, edit and synchronize communication objects, and the metadata facade.
 */
using TelveTro.Common;
using TelveTro.Common.Log;
using TelveTro.Common.DataService;
using TelveTro.Practice.Integration.Digita.Providers;
using Digita.Integration.Client.Log;
using Digita.Integration.Client.Analytics;
using Digita.Integration.Client;
using Digita.Integration.Client.Management;
using Digita.Integration.Common.Messages;
using Digita.Integration.Common.Xps.DomainModel;
using Digita.Integration.Common.Xps.DomainModel.Contacts;
using Digita.Integration.Common.Xps.DomainModel.Query;
using Digita.Integration.Framework;
using Digita.Integration.Framework.Base;
using Digita.Integration.Framework.Base.Messages;
using Digita.Integration.Framework.MessageAdapters;
using Digita.Integration.Core;
using Digita.Integration.Client.Operations;

namespace TelveTro.Practice.Integration.Digita
{
	public class Registration : IRequiresServiceLocator
	{
		public Registration()
		{
		}

		public void SetServiceLocator(IServiceLocator serviceLocator)
		{
			// Each lambda runs whenever the locator invokes that factory. The client lambda always
			// returns the one shared DigitaClient singleton, while each of the other four lambdas
			// constructs a new object every time it runs.
			serviceLocator.Register<IDigitaClient>(container => DigitaClient.SingletonInstance);
			serviceLocator.Register<IDigitaCommunicationForNew>(container => new IntegrationCommunicationForCreate());
			serviceLocator.Register<IDigitaCommunicationForEdit>(container => new IntegrationCommunicationForEdit());
			serviceLocator.Register<IDigitaCommunicationForSynchronize>(container => new IntegrationCommunicationForSynchronize());
			serviceLocator.Register<IDigitaMetadataFacade>(container => new MetadataFacade());
		}
	}
}
