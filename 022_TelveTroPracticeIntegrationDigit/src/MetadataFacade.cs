/*
 * Wraps an IMetadata object: CreateFromXml loads only non-blank XML and returns itself, so blank
 * input leaves earlier or default values in place, and the name, last-modified date and entity
 * type are read from its subject item.
 */
using System;
using Digita.Integration.Common.Metadata;

namespace TelveTro.Practice.Integration.Digita
{
	public class MetadataFacade : IDigitaMetadataFacade
	{
		private readonly IMetadata metadata;
		public MetadataFacade() : this(new Metadata())
		{
			
		}

		public MetadataFacade(IMetadata metadata)
		{
			this.metadata = metadata;
		}

		public IDigitaMetadataFacade CreateFromXml(string xml)
		{
			if(!string.IsNullOrWhiteSpace(xml))
			{
				metadata.CreateFromXml(xml);
			}
			return this;
		}

		public string ServiceProvider => metadata.ServiceProvider;

		public string Name => metadata.SubjectItem.Value;
		public DateTime LastModified => metadata.SubjectItem.LastModified;
		
		public EntityType EntityType => metadata.SubjectItem.EntityType.ToLocalEntityType();
		
		public string Serialize()
		{
			return metadata.Serialize();
		}
	}
}
