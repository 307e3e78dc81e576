/*
 * Supplies 16x16 icons and translated descriptions for portal user types, including expired
 * variants that are encoded by adding a fixed offset to the enum's integer value. Each instance
 * loads its five images once when it is constructed. GetPortalImage maps a plain or shifted type
 * to one of those images, and TypeToImageDictionary exposes the same mapping keyed by integer. The
 * static helpers convert between plain and expired codes, so descriptions resolve against the
 * plain enum member.
 */
using System.Collections.Generic;
using System.Drawing;
using TelveTro.Common;

using TelveTro.Practice.Controls;
using TelveTro.Practice.Images;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Presentation.Setup
{
    public sealed class PortalUserImages
    {
        /// <summary>
        /// An expired variant reuses the plain type's integer plus this offset, so an input whose
        /// integer value is 2 maps to 12.
        /// </summary>
        private const int ExpiredPortalUserTypeOffset = 10;

        /// <summary>
        /// These are const so they can serve as case labels in GetPortalImage's switch.
        /// </summary>
        public const PortalUserType ClientExpiredTypeKey = (PortalUserType)((int)PortalUserType.NetClient + ExpiredPortalUserTypeOffset);
        public const PortalUserType TemporaryClientExpiredTypeKey = (PortalUserType)((int)PortalUserType.TemporaryNetClient + ExpiredPortalUserTypeOffset);
        public const PortalUserType StaffExpiredTypeKey = (PortalUserType)((int)PortalUserType.NetStaff + ExpiredPortalUserTypeOffset);

        private readonly Image _clientPortalImage = ResourceLoader.LoadImage("NetClient_16x16");
        private readonly Image _temporaryClientPortalImage = ResourceLoader.LoadImage("NetClientTemporary_16x16");
        private readonly Image _staffPortalImage = ResourceLoader.LoadImage("NetStaff_16x16");
        private readonly Image _clientExpiredPortalImage = ResourceLoader.LoadImage("NetClient_Expired_16x16");
        private readonly Image _staffExpiredPortalImage = ResourceLoader.LoadImage("NetStaff_Expired_16x16");

        public Image GetPortalImage(PortalUserType portalUserType)
        {
            switch (portalUserType)
            {
                case PortalUserType.NetClient:
                    return _clientPortalImage;
                case PortalUserType.TemporaryNetClient:
                    return _temporaryClientPortalImage;
                case PortalUserType.NetStaff:
                    return _staffPortalImage;
                case ClientExpiredTypeKey:
                    return _clientExpiredPortalImage;
                // Temporary clients have no expired image of their own and share the client
                // expired image.
                case TemporaryClientExpiredTypeKey:
                    return _clientExpiredPortalImage;
                case StaffExpiredTypeKey:
                    return _staffExpiredPortalImage;
                // Any value not listed here, including other enum members, yields null rather than
                // throwing.
                default:
                    return null;
            }
        }

        public static string GetPortalDescription(PortalUserType portalUserType)
        {
            // Strips the offset so the translated description comes from the plain member. A value
            // exactly equal to the offset is left unchanged.
            if ((int)portalUserType > ExpiredPortalUserTypeOffset)
            {
                portalUserType = (PortalUserType)((int)portalUserType - ExpiredPortalUserTypeOffset);
            }

            return EnumCache.GetTranslatedEnumDescription(portalUserType);
        }

        public static PortalUserType TranslateToExpiredType(PortalUserType portalUserType)
        {
            // Only values below the offset are shifted, so an already expired code passes through
            // unchanged instead of being shifted twice.
            if ((int)portalUserType < ExpiredPortalUserTypeOffset)
            {
                portalUserType = (PortalUserType)((int)portalUserType + ExpiredPortalUserTypeOffset);
            }
            return portalUserType;
        }

        public Dictionary<int, Image> TypeToImageDictionary
        {
            get
            {
                // A new dictionary is built on every read, but the Image objects inside it are
                // this instance's shared fields.
                return new Dictionary<int, Image>
                    {
                        { (int)PortalUserType.NetStaff, GetPortalImage(PortalUserType.NetStaff) },
                        { (int)PortalUserType.NetClient, GetPortalImage(PortalUserType.NetClient) },
                        { (int)PortalUserType.TemporaryNetClient, GetPortalImage(PortalUserType.TemporaryNetClient) },
                        { (int)ClientExpiredTypeKey, GetPortalImage(ClientExpiredTypeKey) },
                        { (int)TemporaryClientExpiredTypeKey, GetPortalImage(TemporaryClientExpiredTypeKey) },
                        { (int)StaffExpiredTypeKey, GetPortalImage(StaffExpiredTypeKey) }
                    };
            }
        }
    }
}
