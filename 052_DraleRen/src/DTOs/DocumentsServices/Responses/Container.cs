using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using DraleRen.DTOs.DocumentsServices.Enumerations;

namespace DraleRen.DTOs.DocumentsServices.Responses
{
    /// <summary>
    /// An item that holds other items; setting ContainerType also sets the matching ItemType
    /// ("folder" or "project").
    /// </summary>
    public class Container : Item, IEquatable<Container>
    {
        private DataRoomContainerTypes _containerType;

        [JsonConverter(typeof(StringEnumConverter))]
        public DataRoomContainerTypes ContainerType
        {
            get { return _containerType; }
            set
            {
                _containerType = value;
                // Projects gives the project item type, and every other container type gives
                // folder.
                ItemType = DataRoomItemTypeUtility.GetDataRoomContainerTypeString(
                    value == DataRoomContainerTypes.Projects ? DataRoomItemTypes.Project : DataRoomItemTypes.Folder);
            }
        }

        public bool Equals(Container obj)
        {
            if (obj == null)
            {
                return false;
            }

            return Id == obj.Id && Name == obj.Name && ItemType == obj.ItemType && ContainerType == obj.ContainerType;
        }

        public override bool Equals(object obj)
        {
            // Types must match exactly, so a subclass instance never equals a plain Container and
            // Equals stays symmetric.
            return obj != null && obj.GetType() == GetType() && Equals((Container) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // unchecked lets the multiplications by 397 wrap instead of throwing in builds
                // with overflow checking. The hashed fields are the ones Equals compares.
                var hashCode = Id != null ? Id.GetHashCode() : 0;
                hashCode = (hashCode*397) ^ (Name != null ? Name.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (ItemType != null ? ItemType.GetHashCode() : 0);
                return (hashCode*397) ^ (int) ContainerType;
            }
        }
    }
}
