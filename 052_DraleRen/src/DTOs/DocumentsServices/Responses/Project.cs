/*
 * Describes a data-room storage project: its product type, the association it belongs to, its
 * processing year and period, and staff and client view paths built from its ids. Equality checks
 * base.Equals plus every project member, including the derived paths. The hash mixes the base hash
 * and the stored fields but not the derived members. The == and != operators go through Equals, so
 * separate objects with matching members compare equal.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using DraleRen.DTOs.DocumentsServices.Enumerations;

namespace DraleRen.DTOs.DocumentsServices.Responses
{
    public class Project : Container, IEquatable<Project>
    {
        /// <summary>
        /// Each path template takes the association id as {0} and the project id as {1}; the
        /// template variants take only the project id.
        /// </summary>
        private const string StaffCenterViewPathTemplate =
            "/staff/#/documents/clients/{0}/storage/{1}/folders";

        private const string StaffCenterTemplatesViewPathTemplate = "/staff/#/documents/templates/{0}/folders";

        private const string ClientCenterViewPathTemplate = "/client/#/documents/clients/{0}/storage/{1}/folders";

        private const string ClientCenterTemplatesViewPathTemplate = "/client/#/documents/templates/{0}/folders";

        /// <summary>
        /// A project whose Id equals this string counts as the templates project and gets the
        /// templates paths.
        /// </summary>
        private const string TemplatesId = "Templates";

        public Project()
        {
            // Every Project is marked as a Projects container as soon as it is created.
            ContainerType = DataRoomContainerTypes.Projects;
        }

        [Required]
        [JsonConverter(typeof(StringEnumConverter))]
        public ProjectProductTypes ProductType { get; set; }

        [Required]
        public string PrimaryAssociationId { get; set; }

        [Required]
        public string PrimaryAssociationType { get; set; }

        public string PrimaryAssociationName { get; set; }

        public int ProcessingYear { get; set; }

        public DateTime? ProcessingPeriod { get; set; }

        private bool IsTemplate
        {
            get { return Id == TemplatesId; }
        }

        public string StaffCenterViewPath
        {
            get
            {
                if (IsTemplate)
                {
                    return string.Format(StaffCenterTemplatesViewPathTemplate, Id);
                }

                // For example, PrimaryAssociationId "c9" and Id "p1" give
                // "/staff/#/documents/clients/c9/storage/p1/folders", while a templates project
                // gives "/staff/#/documents/templates/Templates/folders".
                return string.Format(StaffCenterViewPathTemplate, PrimaryAssociationId, Id);
            }
        }

        public string ClientCenterViewPath
        {
            get
            {
                if (IsTemplate)
                {
                    return string.Format(ClientCenterTemplatesViewPathTemplate, Id);
                }

                return string.Format(ClientCenterViewPathTemplate, PrimaryAssociationId, Id);
            }
        }

        public override string ToString()
        {
            // The JSON includes both view paths, because Json.NET writes public read-only
            // properties, but it leaves out the private IsTemplate.
            return JsonConvert.SerializeObject(this);
        }

        public static bool operator ==(Project lhs, Project rhs)
        {
            // For Null checks, this must cast the arguments to an object
            
            if (((object) lhs) == null)
            {
                return ((object) rhs) == null;
            }

            // A non-null lhs defers to Equals, which returns false for a null rhs.
            return lhs.Equals(rhs);
        }

        public static bool operator !=(Project lhs, Project rhs)
        {
            return !(lhs == rhs);
        }

        public bool Equals(Project obj)
        {
            if (((object) obj) == null)
            {
                return false;
            }

            // Every member must match; ProcessingPeriod compares as a nullable, so two nulls are
            // equal and null never equals a date.
            return base.Equals(obj) &&
                   ProductType == obj.ProductType &&
                   PrimaryAssociationId == obj.PrimaryAssociationId &&
                   PrimaryAssociationType == obj.PrimaryAssociationType &&
                   PrimaryAssociationName == obj.PrimaryAssociationName &&
                   ProcessingYear == obj.ProcessingYear &&
                   ProcessingPeriod == obj.ProcessingPeriod &&
                   IsTemplate == obj.IsTemplate &&
                   StaffCenterViewPath == obj.StaffCenterViewPath &&
                   ClientCenterViewPath == obj.ClientCenterViewPath;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Requiring the exact type keeps a Project from equalling an instance of a subclass,
            // and the other way round.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((Project) obj);
        }
        
        public override int GetHashCode()
        {
            // unchecked lets the multiplications wrap on overflow instead of throwing in a checked
            // build.
            unchecked
            {
                var hashCode = base.GetHashCode();
                // Each step multiplies by 397 and XORs in the next field; null strings add 0, and
                // a null ProcessingPeriod hashes to 0.
                hashCode = (hashCode*397) ^ (int) ProductType;
                hashCode = (hashCode*397) ^ (PrimaryAssociationId != null ? PrimaryAssociationId.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (PrimaryAssociationType != null ? PrimaryAssociationType.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (PrimaryAssociationName != null ? PrimaryAssociationName.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ ProcessingYear;
                hashCode = (hashCode*397) ^ ProcessingPeriod.GetHashCode();
                return hashCode;
            }
        }
    }
}
