/*
 * Checks that generating metadata a second time, with the first result passed back in, does not
 * duplicate the contact item for a postal address.
 */
using System.Linq;
using Digita.Integration.Common.Metadata;
using Digita.Integration.Common.Xps.DomainModel;
using TelveTro.Practice.Integration.Digita;
using Xunit;

namespace Program.Tests.P022
{
    public class MetadataTests
    {
        [Fact]
        public void RegeneratingMetadataKeepsOneItemPerAddress()
        {
            var model = new DigitaEntityDataModel { Name = "Smith & Co" }
                .ForEntity(new DigitaEntity("0b6f2c1e-0000-0000-0000-000000000001", 5, EntityType.Client));
            model.AddPostalAddress(new DigitaAddressDataModel { ContactId = "address-1", Town = "Leeds" });

            // The second argument is the earlier metadata, null the first time. The regenerated
            // XML is parsed back, and exactly one contact item, carrying the address's contact id,
            // is expected.
            string first = model.GenerateMetadata("provider", null);
            string second = model.GenerateMetadata("provider", first);

            var metadata = new Metadata();
            metadata.CreateFromXml(second);
            Assert.Equal(new[] { "address-1" },
                metadata.Items.Where(i => i.EntityType == DomainEntityType.Contact).Select(i => i.EntityId));
        }
    }
}
