// Stand-in for the third-party SDK Digita.Integration (not served by any registry): written from this program's calls.
// Link metadata: which remote entity a local record stands for, kept by the program as XML
// (a Metadata element with a SubjectItem element whose children are the item's fields).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Digita.Integration.Common.Xps.DomainModel;

namespace Digita.Integration.Common.Metadata
{
    public enum EntityRelationship { None, ParentOnDomain, Equals }

    public enum Relevance { None, Significant }

    public interface IEntityIdentifier
    {
        string EntityId { get; set; }
        DomainEntityType EntityType { get; set; }
    }

    public class EntityIdentifier : IEntityIdentifier
    {
        public string EntityId { get; set; }
        public DomainEntityType EntityType { get; set; }
    }

    public interface IMetadataItem : IEntityIdentifier
    {
        string LocalId { get; set; }
        string Usage { get; set; }
        string Value { get; set; }
        bool IsShared { get; set; }
        DateTime LastKnown { get; set; }
        DateTime LastModified { get; set; }
        DateTime LastModifiedAsSubject { get; set; }
        EntityRelationship RelationshipType { get; set; }
        Relevance Relevance { get; set; }
        IEntityIdentifier RemoteContext { get; set; }
        IMetadataItem Copy();
    }

    public class MetadataItem : IMetadataItem
    {
        public MetadataItem() { }

        public MetadataItem(string localId, DomainEntityType entityType, string entityId, EntityRelationship relationshipType,
            DomainEntityType contextType, string contextId, bool isShared, DateTime lastKnown, DateTime lastModified, string usage)
        {
            LocalId = localId; EntityType = entityType; EntityId = entityId; RelationshipType = relationshipType;
            RemoteContext = new EntityIdentifier { EntityType = contextType, EntityId = contextId };
            IsShared = isShared; LastKnown = lastKnown; LastModified = lastModified; Usage = usage;
        }

        public string EntityId { get; set; }
        public DomainEntityType EntityType { get; set; }
        public string LocalId { get; set; }
        public string Usage { get; set; }
        public string Value { get; set; }
        public bool IsShared { get; set; }
        public DateTime LastKnown { get; set; }
        public DateTime LastModified { get; set; }
        public DateTime LastModifiedAsSubject { get; set; }
        public EntityRelationship RelationshipType { get; set; }
        public Relevance Relevance { get; set; }
        public IEntityIdentifier RemoteContext { get; set; }

        public IMetadataItem Copy()
        {
            var copy = (MetadataItem)MemberwiseClone();
            if (RemoteContext != null) copy.RemoteContext = new EntityIdentifier { EntityId = RemoteContext.EntityId, EntityType = RemoteContext.EntityType };
            return copy;
        }

        internal XElement ToXml(string name) => new XElement(name,
            new XElement("LocalId", LocalId), new XElement("EntityType", EntityType), new XElement("EntityId", EntityId),
            new XElement("Usage", Usage), new XElement("Value", Value), new XElement("IsShared", IsShared),
            new XElement("LastKnown", LastKnown), new XElement("LastModified", LastModified),
            new XElement("LastModifiedAsSubject", LastModifiedAsSubject), new XElement("RelationshipType", RelationshipType),
            new XElement("Relevance", Relevance),
            RemoteContext == null ? null : new XElement("RemoteContext", new XElement("EntityId", RemoteContext.EntityId), new XElement("EntityType", RemoteContext.EntityType)));

        internal static MetadataItem FromXml(XElement e)
        {
            Func<string, string> text = n => (string)e.Element(n);
            Func<string, DateTime> date = n => text(n) == null ? DateTime.MinValue : XmlConvert.ToDateTime(text(n), XmlDateTimeSerializationMode.RoundtripKind);
            var context = e.Element("RemoteContext");
            return new MetadataItem
            {
                LocalId = text("LocalId"), EntityType = ParseEnum<DomainEntityType>(text("EntityType")), EntityId = text("EntityId"),
                Usage = text("Usage"), Value = text("Value"), IsShared = text("IsShared") == "true",
                LastKnown = date("LastKnown"), LastModified = date("LastModified"), LastModifiedAsSubject = date("LastModifiedAsSubject"),
                RelationshipType = ParseEnum<EntityRelationship>(text("RelationshipType")), Relevance = ParseEnum<Relevance>(text("Relevance")),
                RemoteContext = context == null ? null : new EntityIdentifier { EntityId = (string)context.Element("EntityId"), EntityType = ParseEnum<DomainEntityType>((string)context.Element("EntityType")) }
            };
        }

        internal static T ParseEnum<T>(string value) where T : struct
        {
            T result;
            return Enum.TryParse(value, out result) ? result : default(T);
        }
    }

    public class MetadataRelationship
    {
        public MetadataRelationship(DomainEntityType entityType, string entityId, EntityRelationship relationship, DomainEntityType contextType, string contextId)
        {
            EntityType = entityType; EntityId = entityId; Relationship = relationship; ContextType = contextType; ContextId = contextId;
        }

        public DomainEntityType EntityType { get; }
        public string EntityId { get; }
        public EntityRelationship Relationship { get; }
        public DomainEntityType ContextType { get; }
        public string ContextId { get; }
    }

    public interface IMetadata
    {
        string ServiceProvider { get; set; }
        bool IsSubject { get; set; }
        IMetadataItem SubjectItem { get; }
        List<MetadataRelationship> SignificantRelationships { get; }
        List<IMetadataItem> Items { get; }
        void CreateFromXml(string xml);
        string Serialize();
    }

    public class Metadata : IMetadata
    {
        public string ServiceProvider { get; set; }
        public bool IsSubject { get; set; }
        public IMetadataItem SubjectItem { get; private set; } = new MetadataItem();
        public List<MetadataRelationship> SignificantRelationships { get; } = new List<MetadataRelationship>();
        public List<IMetadataItem> Items { get; } = new List<IMetadataItem>();

        public void CreateFromXml(string xml)
        {
            XElement root = XElement.Parse(xml);
            ServiceProvider = (string)root.Element("ServiceProvider");
            IsSubject = (string)root.Element("IsSubject") == "true";
            var subject = root.Element("SubjectItem");
            SubjectItem = subject == null ? new MetadataItem() : MetadataItem.FromXml(subject);
            SignificantRelationships.Clear();
            foreach (var r in root.Elements("SignificantRelationships").Elements("Relationship"))
                SignificantRelationships.Add(new MetadataRelationship(MetadataItem.ParseEnum<DomainEntityType>((string)r.Element("EntityType")), (string)r.Element("EntityId"),
                    MetadataItem.ParseEnum<EntityRelationship>((string)r.Element("Relationship")), MetadataItem.ParseEnum<DomainEntityType>((string)r.Element("ContextType")), (string)r.Element("ContextId")));
            Items.Clear();
            Items.AddRange(root.Elements("Items").Elements("Item").Select(MetadataItem.FromXml));
        }

        public string Serialize()
        {
            var subject = SubjectItem as MetadataItem ?? (MetadataItem)SubjectItem.Copy();
            return new XElement("Metadata",
                new XElement("ServiceProvider", ServiceProvider), new XElement("IsSubject", IsSubject), subject.ToXml("SubjectItem"),
                new XElement("SignificantRelationships", SignificantRelationships.Select(r => new XElement("Relationship",
                    new XElement("EntityType", r.EntityType), new XElement("EntityId", r.EntityId), new XElement("Relationship", r.Relationship),
                    new XElement("ContextType", r.ContextType), new XElement("ContextId", r.ContextId)))),
                new XElement("Items", Items.Select(i => (i as MetadataItem ?? (MetadataItem)i.Copy()).ToXml("Item")))).ToString();
        }
    }

    public interface IFindMetadataEventArgs
    {
        string EntityId { get; }
        DomainEntityType EntityType { get; }
        string Metadata { get; set; }
    }

    public delegate void FindMetadata(object sender, IFindMetadataEventArgs e);

    public interface IMetadataBundle
    {
        IMetadata SubjectEntity { get; }
        IEnumerable<IMetadata> RelatedEntities { get; }
        void SetSubjectEntity(string metadataXml);
        void SetRelatedEntities(FindMetadata findMetadata, object sender);
    }

    /// <summary>An entity's metadata with that of the entities it links to.</summary>
    public class MetadataBundle : IMetadataBundle
    {
        private readonly List<IMetadata> _related = new List<IMetadata>();

        public IMetadata SubjectEntity { get; private set; } = new Metadata();
        public IEnumerable<IMetadata> RelatedEntities => _related;

        public void SetSubjectEntity(string metadataXml)
        {
            var metadata = new Metadata();
            metadata.CreateFromXml(metadataXml);
            SubjectEntity = metadata;
        }

        /// <summary>Asks findMetadata for the metadata of each entity the subject's items name, and keeps what it gives.</summary>
        public void SetRelatedEntities(FindMetadata findMetadata, object sender)
        {
            _related.Clear();
            foreach (var item in SubjectEntity.Items.ToList())
            {
                var args = new FindMetadataEventArgs(item.EntityId, item.EntityType);
                findMetadata(sender, args);
                if (string.IsNullOrWhiteSpace(args.Metadata)) continue;
                var metadata = new Metadata();
                metadata.CreateFromXml(args.Metadata);
                _related.Add(metadata);
            }
        }

        private sealed class FindMetadataEventArgs : EventArgs, IFindMetadataEventArgs
        {
            public FindMetadataEventArgs(string entityId, DomainEntityType entityType) { EntityId = entityId; EntityType = entityType; }
            public string EntityId { get; }
            public DomainEntityType EntityType { get; }
            public string Metadata { get; set; }
        }
    }
}
