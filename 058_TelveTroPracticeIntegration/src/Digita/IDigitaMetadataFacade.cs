/*
 * Describes entity metadata built from XML by CreateFromXml and written back by Serialize.
 */
using System;

namespace TelveTro.Practice.Integration.Digita
{
    public interface IDigitaMetadataFacade
	{
        IDigitaMetadataFacade CreateFromXml(string xml);

        string ServiceProvider { get; }
		EntityType EntityType { get; }
		string Name { get; }
		DateTime LastModified { get; }
		string Serialize();
	}
}
