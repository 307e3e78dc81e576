/*
 * Builds a service locator, lets Registration fill it, and checks what the registered contracts
 * resolve to. It also covers the fluent setup of a communication object and the mapping of entity
 * kinds to the domain type and back. Registered gives each test a fresh locator.
 */
using System;
using TelveTro.Common.DataService;
using TelveTro.Practice.Integration.Digita;
using Xunit;

namespace Program.Tests.P022
{
    public class RegistrationTests
    {
        private static IServiceLocator Registered()
        {
            var locator = new ServiceLocator();
            new Registration().SetServiceLocator(locator);
            return locator;
        }

        [Fact]
        public void ContractsOf058ResolveToTheProvider()
        {
            var locator = Registered();

            Assert.IsType<IntegrationCommunicationForEdit>(locator.GetInstance<IDigitaCommunicationForEdit>());
            Assert.IsType<IntegrationCommunicationForCreate>(locator.GetInstance<IDigitaCommunicationForNew>());
            Assert.IsType<MetadataFacade>(locator.GetInstance<IDigitaMetadataFacade>());
            // The client is expected to be one shared instance, while each request for an edit
            // communication gives a new object.
            Assert.Same(locator.GetInstance<IDigitaClient>(), locator.GetInstance<IDigitaClient>());
            Assert.NotSame(locator.GetInstance<IDigitaCommunicationForEdit>(), locator.GetInstance<IDigitaCommunicationForEdit>());
        }

        [Fact]
        public void CommunicationIsConfiguredFluently()
        {
            var entity = new DigitaEntity("0b6f2c1e-0000-0000-0000-000000000001", 5, EntityType.Client);
            IDigitaCommunicationForNew started = null;
            var communication = Registered().GetInstance<IDigitaCommunicationForNew>();
            // ForEntity returns the object so WhenStarted can be chained. Registering the callback
            // does not invoke it, so started stays null.
            communication.ForEntity(entity).WhenStarted(c => started = c);

            Assert.Same(entity, communication.Entity);
            Assert.Null(started);
        }

        [Fact]
        public void EntityKindsMapBothWays()
        {
            foreach (var kind in new[] { EntityType.Client, EntityType.Contact, EntityType.Order, EntityType.Goal })
            {
                // Each kind must survive the round trip to the domain entity type and back
                // unchanged. An unknown domain type maps to the local Error kind.
                Assert.Equal(kind, kind.ToXAPLEntityType().ToLocalEntityType());
            }

            Assert.Equal(EntityType.Error, global::Digita.Integration.Common.Xps.DomainModel.DomainEntityType.Unknown.ToLocalEntityType());
        }
    }
}
