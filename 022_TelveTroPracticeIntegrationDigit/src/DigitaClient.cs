/*
 * Gives the host application one shared gateway to the Digita integration runtime. StartDigita
 * must run first, because every other member that reaches IntegrationContext.Instance depends on
 * the context and configuration provider it installs; StopDigita disposes that context. SetContext
 * and SetProduct write the user name, product name and icon into the shared ContextProvider
 * singleton, which is the same object handed to Initialize. GetStatusText turns an entity status,
 * its stored metadata and an optional result message into display text from the entity service
 * manager.
 */
using System;
using Digita.Integration.Framework;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.PracticeSchema;
using Digita.Integration.Common.Messages;
using Digita.Integration.Framework.Base;
using Digita.Integration.Framework.Base.Messages;
using TelveTro.Practice.Integration.Digita.Providers;
using IntegrationContext = Digita.Integration.Core.Integration;

namespace TelveTro.Practice.Integration.Digita
{
	public class DigitaClient : IDigitaClient
	{
		/// <summary>
		/// Lazy defers construction until first access, and in its default mode only one instance
		/// is created even when threads race.
		/// </summary>
		private static readonly Lazy<DigitaClient> _SingletonInstance = new Lazy<DigitaClient>(() => new DigitaClient());

		public static DigitaClient SingletonInstance => _SingletonInstance.Value;

		public event EventHandler<EventArgs> IntegrationOptionsChanged;

		/// <summary>
		/// Each read loads the icon again and converts it to a new bitmap.
		/// </summary>
		public Image OutOfDateImage => EmbeddedResource.LoadIcon("Action.ico").ToBitmap();

		public Icon GetIcon(string iconName) => EmbeddedResource.LoadIcon(iconName);

		public bool IntegrationEnabled
		{
			get
			{
				// Integration counts as disabled while no configuration provider or system
				// configuration is available, so this can be read before any options have been
				// saved.
				ConfigurationProviderBase configProvider = IntegrationContext.Instance.ConfigurationServiceManager.GetConfigurationProvider();

				if(configProvider == null)
				{
					return false;
				}

				SystemConfigurationBase sysConfig = configProvider.GetSystemConfiguration();

				if(sysConfig == null)
				{
					return false;
				}

				return !sysConfig.General.DisableIntegration;
			}
		}

		private DigitaClient()
		{
		}

		public void StartDigita()
		{
			// Initialize must come before the next line, which reaches the configuration service
			// manager through Instance.
			IntegrationContext.Initialize(ContextProvider.SingletonInstance);
			IntegrationContext.Instance.ConfigurationServiceManager.SetConfigurationProviderAndWrap(new ConfigurationProvider());
		}

		public void StopDigita()
		{
			IntegrationContext.Instance.Dispose();
		}

		public void SetContext(string userName)
		{
			ContextProvider.SingletonInstance.CurrentUserContext.Username = userName;
		}

		public void SetProduct(string productName, Icon productIcon)
		{
			ContextProvider.SingletonInstance.ProductName = productName;
			ContextProvider.SingletonInstance.ProductIcon = productIcon;
		}

		public void ShowIntegrationOptions(IWin32Window owner)
		{
			IntegrationContext.Instance.ConfigurationServiceManager.ShowOptions(owner);
			// The event is raised after the options dialog returns, whether or not anything was
			// changed in it.
			if(IntegrationOptionsChanged != null)
			{
				IntegrationOptionsChanged(this, new EventArgs());
			}
		}

		public void ShowIntegrationLogViewer(IWin32Window owner)
		{
			IntegrationContext.Instance.EntityServiceManager.ShowImportExceptionReport(owner);
		}

		public string GetStatusText(DigitaEntityStatus status, DigitaEntity entity)
		{
			// A null message means neither text replacement below applies and no substitute
			// message is built.
			return DigitaClient.GetStatusText(status, entity, null);
		}

		/// <summary>
		/// Builds a message carrying only the entity's type, converted to the integration type, for
		/// use where the real message has no provider to report.
		/// </summary>
		public static  CommonEntityBrokerMessage CreateEntityMessage(DigitaEntity entity)
		{
			// Make a fake message
			var message = new CommonEntityBrokerMessage();
			message.EntityTypes = new[] {entity.EntityType.ToIntegrationEntityType()};
			return message;
		}
		
		internal static string GetStatusText(DigitaEntityStatus status, DigitaEntity entity, MessageBase message)
		{
			// The cast maps by numeric value, so both enums must keep matching values.
			var integrationState = (IntegrationState) status;
			IDigitaMetadataFacade metadata = new MetadataFacade().CreateFromXml(entity.Metadata);
			// With ErrorServiceProviderEmpty, a message built from the entity takes the place of
			// the received one; any other message, or null, is passed through unchanged.
			var sendMessage = message != null && message.Result==MessageResult.ErrorServiceProviderEmpty ? CreateEntityMessage(entity) : message;
			// Two text arguments are supplied: the last-modified date and short time in the
			// current culture, then the subject name from the metadata.
			var status_text = IntegrationContext.Instance.EntityServiceManager.GetMessageText(integrationState, sendMessage, new []{string.Format(Formatter.CurrentCulture, "{0} {1}", metadata.LastModified.ToLongDateString(), metadata.LastModified.ToShortTimeString()), metadata.Name});
			
			if (message != null && message.Result == MessageResult.ServiceProviderNotLoggedIn)
			{
				// Removes the login prompt sentence from the text returned by the service manager.
				return status_text.Replace(" Click here to login.", "");
			}

			if (message != null && message.Result == MessageResult.ErrorServiceProviderEmpty)
			{
				return status_text.Replace(" Click here for options.", "");
			}
			
			return status_text;
		}
	}
}
