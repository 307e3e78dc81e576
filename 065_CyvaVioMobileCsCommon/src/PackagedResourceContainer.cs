/*
 * Defines the data-contract package that carries a batch of resource uploads and deletions, with
 * each upload holding its bytes, content type, relative URL and hash.
 */
using System.Collections.Generic;
using System.IO;

using System.Runtime.Serialization;

namespace CyvaVio.MobileCs.Common
{
    [DataContract(Namespace = "")]
    public class PackagedResourceContainer
    {
        [DataMember(IsRequired = false)]
        public List<string> ObsoleteResources = new List<string>();

        [DataMember(IsRequired = false)]
        public List<ResourceItem> Items = new List<ResourceItem>();
    }

    [DataContract(Namespace = "")]
    public class ResourceItem
    {
        [DataMember]
        public byte[] ResourceBytes;

        [DataMember]
        public string ContentType;

        [DataMember]
        public string RelativeUrl;

        [DataMember]
        public byte[] ComputedHash;

        public void SetBytes(Stream stream)
        {
            // Rewinding first lets a stream that was just written be read from its start; the
            // whole length is then copied in a single Read call.
            stream.Position = 0;
            var result = new byte[stream.Length];
            stream.Read(result, 0, (int)stream.Length);
            ResourceBytes = result;
        }
    }
}
