/*
 * Holds a contact's name both as a full string and as prefix, given, additional, family and suffix
 * parts, under a named data contract that orders them 10 through 60.
 */
using System.Runtime.Serialization;

namespace DraleRen.DTOs.DocumentsServices.Requests
{
    [DataContract(
         Name = "ContactName",
         Namespace = "http://solbenor.com/api/core/v1")]
    public class ContactNameV1Dto
    {
        /// <summary>
        /// Nothing in this class derives FullName from the parts or checks that they agree.
        /// </summary>
        [DataMember(
             Name = "fullName",
             Order = 10)]
        public string FullName { get; set; }

        [DataMember(
             Name = "prefix",
             Order = 20)]
        public string Prefix { get; set; }

        [DataMember(
             Name = "givenName",
             Order = 30)]
        public string GivenName { get; set; }

        [DataMember(
             Name = "additionalName",
             Order = 40)]
        public string AdditionalName { get; set; }

        [DataMember(
             Name = "familyName",
             Order = 50)]
        public string FamilyName { get; set; }

        [DataMember(
             Name = "suffix",
             Order = 60)]
        public string Suffix { get; set; }
    }
}
