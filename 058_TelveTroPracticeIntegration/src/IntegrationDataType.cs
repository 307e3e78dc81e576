/*
 * Holds the five Integration content type names as string constants and returns them as a list.
 * File sorting matches these names against elements directly under an XML document's root.
 */
using System;
using System.Collections.Generic;

namespace TelveTro.Practice.Integration
{
	public static class IntegrationDataType
	{
		public const string ClientStatusEvent = "ClientStatusEvent";
		public const string StatusEvent = "StatusEvent";
		public const string SimpleClient = "SimpleClient";
		public const string ClientNoteInteraction = "ClientNoteInteraction";
		public const string SimpleInvoice = "SimpleInvoice";

		/// <summary>
		/// Returns the names of the versions of the types that Practice knows about.
		/// </summary>
		public static List<string> GetWellKnownTypeNames()
		{
			var types = new[]
			{
				ClientStatusEvent,
				StatusEvent,
				SimpleClient,
				ClientNoteInteraction,
				SimpleInvoice
			};
			// Each call builds a fresh list, so callers may change the result without affecting
			// later calls.
			var names = new List<string>();
			Array.ForEach(types, s => names.Add(s));
			return names;
		}
	}
}
