/*
 * Identifies a record in the Digita system by a string Id, a local integer id and an entity type,
 * and carries its XML metadata and a list of related records. Equality and hashing use only those
 * three identifying values, so two instances with different metadata can still be equal. The
 * Metadata getter returns a reshaped copy of the stored XML with two timestamps aligned, while
 * RawMetadata returns the stored text unchanged. IsIntegrated depends on that getter. The static
 * helpers read the type, name or service provider out of metadata through a facade resolved from
 * the service container.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;

using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Integration.Digita {

  public class DigitaEntity {

    private string _Metadata;

    public string Id { get; set; }
    public Collection<DigitaEntity> RelatedEntities { get; private set; }

    public int LocalId { get; set; }


    public EntityType EntityType { get; set; }

    public string RawMetadata {
      get { return _Metadata; }
    }
    /// <summary>
    /// Null or whitespace metadata yields null. Otherwise the first LastModified and
    /// LastModifiedAsSubject descendants of the first SubjectItem element are made equal. For a
    /// known client, LastModified takes the subject timestamp; otherwise the copy goes the other
    /// way. Elements are matched by local name only, and First throws InvalidOperationException if
    /// any of them is missing.
    /// </summary>
    public string Metadata {
      get {
        if (string.IsNullOrWhiteSpace(_Metadata)) {
          return null;
        }

        if (KnownAsClient) {
          var doc = XDocument.Parse(_Metadata);

          var lastModifiedAsSubject = doc.Descendants().First(e => e.Name.LocalName == "SubjectItem").Descendants().First(e => e.Name.LocalName == "LastModifiedAsSubject");
          var lastModified = doc.Descendants().First(e => e.Name.LocalName == "SubjectItem").Descendants().First(e => e.Name.LocalName == "LastModified");
          lastModified.Value = lastModifiedAsSubject.Value;
          var xml = doc.ToString();
          return xml;
        }
        else {
          var doc = XDocument.Parse(_Metadata);

          var lastModifiedAsSubject = doc.Descendants().First(e => e.Name.LocalName == "SubjectItem").Descendants().First(e => e.Name.LocalName == "LastModifiedAsSubject");
          var lastModified = doc.Descendants().First(e => e.Name.LocalName == "SubjectItem").Descendants().First(e => e.Name.LocalName == "LastModified");
          lastModifiedAsSubject.Value = lastModified.Value;
          var xml = doc.ToString();
          return xml;
        }
      }

      set {
        _Metadata = value;
      }
    }
    public bool KnownAsClient { get; set; }

    /// <summary>
    /// Reads through the Metadata getter, so stored XML that lacks the expected elements throws
    /// here instead of returning true.
    /// </summary>
    public bool IsIntegrated {
      get {
        return (Metadata != null);
      }
    }

    public DigitaEntity() : this(null /*id*/, 0 /*local id*/, EntityType.None, null) {}

    public DigitaEntity(string id, int localId, EntityType type, string metadata) {
      Id = id;
      LocalId = localId;
      EntityType = type;
      Metadata = metadata;
      RelatedEntities = new Collection<DigitaEntity>();
    }

    public DigitaEntity(int localId) : this(null /*id*/, localId, EntityType.None, null) {}

    public DigitaEntity(string id, EntityType type) : this(id, 0 /*local id*/, type, null) {}

    public DigitaEntity(System.Guid id, int localId, EntityType type) : this(id.ToString(), localId, type, null) {}

    public DigitaEntity(string id, int localId, EntityType type) : this(id, localId, type, null) {}

    public DigitaEntity(System.Guid id, int localId, EntityType type, string metadata) : this(id.ToString(), localId, type, metadata) {}

    /// <summary>
    /// Builds a new instance on every read, so callers never share one empty entity.
    /// </summary>
    public static DigitaEntity Empty {
      get {
        return new DigitaEntity(null /*id*/, 0 /*local id*/, EntityType.None, null);
      }
    }

    /// <summary>
    /// Two nulls are equal, and one null is not. Otherwise Id is compared as a string by value, so
    /// an entity built from a Guid equals one built from that Guid's ToString text.
    /// </summary>
    public static bool operator ==(DigitaEntity entity1, DigitaEntity entity2) {
      if (ReferenceEquals(entity1, null) && ReferenceEquals(entity2, null)) {
        return true;
      }
      else if (ReferenceEquals(entity1, null) || ReferenceEquals(entity2, null)) {
        return false;
      }

      return (entity1.Id == entity2.Id && entity1.LocalId == entity2.LocalId && entity1.EntityType == entity2.EntityType);
    }

    public static bool operator !=(DigitaEntity entity1, DigitaEntity entity2) {
      if (ReferenceEquals(entity1, null) && ReferenceEquals(entity2, null)) {
        return false;
      }
      else if (ReferenceEquals(entity1, null) || ReferenceEquals(entity2, null)) {
        return true;
      }

      return (entity1.Id != entity2.Id || entity1.LocalId != entity2.LocalId || entity1.EntityType != entity2.EntityType);
    }

    /// <summary>
    /// Sums the hashes of the three parts, so entities that are equal under == also hash alike.
    /// </summary>
    public override int GetHashCode() {
      return (Id != null ? Id.GetHashCode() : 0) + LocalId.GetHashCode() + EntityType.GetHashCode();
    }

    public override bool Equals(object obj) {
      // Equality is decided by Id, LocalId and EntityType, as in the == operator. A null obj or
      // an object of another type is not equal.
      var other = obj as DigitaEntity;
      return (!ReferenceEquals(other, null) && this == other);
    }

    /// <summary>
    /// Each call resolves a facade, loads the XML into it with CreateFromXml, and then reads one
    /// property, so the load must come before the read.
    /// </summary>
    public static EntityType GetEntityTypeFromMetadata(string metadata) {
      IDigitaMetadataFacade facade = ServiceManager.DigitaServices.GetInstance<IDigitaMetadataFacade>();
      facade.CreateFromXml(metadata);

      return facade.EntityType;
    }

    public static string GetEntityNameFromMetadata(string metadata) {
      IDigitaMetadataFacade facade = ServiceManager.DigitaServices.GetInstance<IDigitaMetadataFacade>();
      facade.CreateFromXml(metadata);

      return facade.Name;
    }

    public static string GetServiceProviderFromMetadata(string metadata) {
      IDigitaMetadataFacade facade = ServiceManager.DigitaServices.GetInstance<IDigitaMetadataFacade>();
      facade.CreateFromXml(metadata);

      return facade.ServiceProvider;
    }

    /// <summary>
    /// Replaces the related list rather than appending to it, and returns this so the call can be
    /// chained onto a constructor.
    /// </summary>
    public DigitaEntity SetRelatedEntities(System.Collections.Generic.IEnumerable<DigitaEntity> relatedEntities) {
      this.RelatedEntities.Clear();

      foreach (var entity in relatedEntities) {
        this.RelatedEntities.Add(entity);
      }

      return this;
    }

  }

}
