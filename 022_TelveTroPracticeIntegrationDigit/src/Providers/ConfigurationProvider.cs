/*
 * Stores the Digita integration's system configuration as XML in the Firm record's
 * DigitaIntegrationConfig field and caches it in SYSCONFIG. Only the first read queries the
 * database. A write updates the cache before saving, so the cached value changes even if nothing
 * is saved.
 */
using TelveTro.Common;
using TelveTro.Common.Log;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using Digita.Integration.Common.Messages;
using Digita.Integration.Core;
using Digita.Integration.Framework.Base.Messages;
using System;

namespace TelveTro.Practice.Integration.Digita.Providers
{
	internal class ConfigurationProvider
		: ApplicationConfigurationProvider
	{
		private SystemConfigurationMessage SYSCONFIG;

		internal ConfigurationProvider()
			: base()
		{
		}

		protected override ProviderServicesMessage _getProviderServices()
		{
			return new ProviderServicesMessage();
		}

		protected override SystemConfigurationMessage _getSystemConfiguration()
		{
			// If the field is empty or deserializes to null, a new message is built with
			// "no_last_state" as its last known state identifier.
			if (SYSCONFIG == null)
			{
				string filter = ServiceManager.CurrentDataService.QueryScalar(
					Entities.Firm.DropAllBut(Fields.DigitaIntegrationConfig)) as string;

				if (!String.IsNullOrEmpty(filter))
				{
					SYSCONFIG = MessageSerialization.SystemConfiguration.FromXml(filter);
				}
				if (SYSCONFIG == null)
				{
					SYSCONFIG = new SystemConfigurationMessage();
					SYSCONFIG.Synchronization.Behaviour.LastKnownStateIdentifier = "no_last_state";
				}
			}
			return SYSCONFIG;
		}
		
		protected override void _setSystemConfiguration(SystemConfigurationMessage systemConfiguration)
		{
			SYSCONFIG = systemConfiguration;
			string xml = MessageSerialization.SystemConfiguration.ToXml(systemConfiguration);
			IDataService ps = ServiceManager.CurrentDataService;
			var ds = ps.QueryTables(new[]
			{
				new TableQuery(Entities.Firm.Name, Entities.Firm.DropAllBut(Fields.FirmKey, Fields.DigitaIntegrationConfig))
			});
			var firmT = ds.Tables["Firm"];
			// The XML is saved only when the query returns exactly one Firm row. With zero or
			// several rows nothing is written and nothing is logged.
			if (firmT.Rows.Count == 1)
			{
				firmT.Rows[0]["digita_integration_config"] = xml;
				var result = ps.Update(ds);
				if (result.HasErrors)
				{
					// A failed update is only logged, never thrown.
					Logger.Error(StringFormatter.Format("Could not update the [DigitaIntegrationConfig] field. Errors returned were {0}", DataSetTools.GetFirstError(result)));
				}
			}
		}
	}
}
