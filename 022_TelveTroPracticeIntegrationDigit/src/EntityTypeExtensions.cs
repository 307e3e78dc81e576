/*
 * Translates in both directions between the local EntityType enum and Digita's two enums, the
 * framework EntityType and the domain-model DomainEntityType. A value with no case falls through
 * to EntityType.Error or to the Digita Unknown member. The DomainEntityType direction loses detail
 * because it has no cases for Firm or GeneralOffering.
 */
namespace TelveTro.Practice.Integration.Digita
{
	public static class EntityTypeExtensions
	{
		/// <summary>
		/// Maps a domain-model entity type to the local enum; this switch never yields Firm or
		/// GeneralOffering.
		/// </summary>
		public static EntityType ToLocalEntityType(this global::Digita.Integration.Common.Xps.DomainModel.DomainEntityType entityType)
		{
			switch (entityType)
			{
				case global::Digita.Integration.Common.Xps.DomainModel.DomainEntityType.Client:
					return EntityType.Client;
				case global::Digita.Integration.Common.Xps.DomainModel.DomainEntityType.ClientRelationship:
					return EntityType.Relationship;
				case global::Digita.Integration.Common.Xps.DomainModel.DomainEntityType.Contact:
					return EntityType.Contact;
				case global::Digita.Integration.Common.Xps.DomainModel.DomainEntityType.Order:
					return EntityType.Order;
				case global::Digita.Integration.Common.Xps.DomainModel.DomainEntityType.OrderGoal:
					return EntityType.Goal;
				case global::Digita.Integration.Common.Xps.DomainModel.DomainEntityType.ServiceOffering:
					return EntityType.ServiceOffering;
				default:
					return EntityType.Error;
			}
		}

		/// <summary>
		/// Maps a framework entity type to the local enum; its eight cases mirror
		/// ToIntegrationEntityType, so each of those eight local values survives a round trip
		/// through the framework enum.
		/// </summary>
		public static EntityType ToLocalEntityType(this global::Digita.Integration.Framework.EntityType entityType)
		{
			switch (entityType)
			{
				case global::Digita.Integration.Framework.EntityType.Order:
					return EntityType.Order;
				case global::Digita.Integration.Framework.EntityType.Client:
					return EntityType.Client;
				case global::Digita.Integration.Framework.EntityType.Firm:
					return EntityType.Firm;
				case global::Digita.Integration.Framework.EntityType.Contact:
					return EntityType.Contact;
				case global::Digita.Integration.Framework.EntityType.OrderGoal:
					return EntityType.Goal;
				case global::Digita.Integration.Framework.EntityType.ServiceOffering:
					return EntityType.ServiceOffering;
				case global::Digita.Integration.Framework.EntityType.GeneralOffering:
					return EntityType.GeneralOffering;
				case global::Digita.Integration.Framework.EntityType.Relationship:
					return EntityType.Relationship;
				default:
					return EntityType.Error;
			}
		}

		/// <summary>
		/// Inverse of the framework overload above; Error and any other unlisted local value become
		/// Unknown.
		/// </summary>
		public static global::Digita.Integration.Framework.EntityType ToIntegrationEntityType(this EntityType entityType)
		{
			switch (entityType)
			{
				case EntityType.Order:
					return global::Digita.Integration.Framework.EntityType.Order;
				case EntityType.Client:
					return global::Digita.Integration.Framework.EntityType.Client;
				case EntityType.Firm:
					return global::Digita.Integration.Framework.EntityType.Firm;
				case EntityType.Contact:
					return global::Digita.Integration.Framework.EntityType.Contact;
				case EntityType.Goal:
					return global::Digita.Integration.Framework.EntityType.OrderGoal;
				case EntityType.ServiceOffering:
					return global::Digita.Integration.Framework.EntityType.ServiceOffering;
				case EntityType.GeneralOffering:
					return global::Digita.Integration.Framework.EntityType.GeneralOffering;
				case EntityType.Relationship:
					return global::Digita.Integration.Framework.EntityType.Relationship;
				default:
					return global::Digita.Integration.Framework.EntityType.Unknown;
			}
		}

		/// <summary>
		/// Folds Firm into Client and GeneralOffering into ServiceOffering. For example, Firm
		/// becomes Client here and stays Client when passed back through the first overload.
		/// </summary>
		public static global::Digita.Integration.Common.Xps.DomainModel.DomainEntityType ToXAPLEntityType(this EntityType entityType)
		{
			switch (entityType)
			{
				case EntityType.Order:
					return global::Digita.Integration.Common.Xps.DomainModel.DomainEntityType.Order;
				case EntityType.Firm:
				case EntityType.Client:
					return global::Digita.Integration.Common.Xps.DomainModel.DomainEntityType.Client;
				case EntityType.Contact:
					return global::Digita.Integration.Common.Xps.DomainModel.DomainEntityType.Contact;
				case EntityType.Goal:
					return global::Digita.Integration.Common.Xps.DomainModel.DomainEntityType.OrderGoal;
				case EntityType.GeneralOffering:
				case EntityType.ServiceOffering:
					return global::Digita.Integration.Common.Xps.DomainModel.DomainEntityType.ServiceOffering;
				case EntityType.Relationship:
					return global::Digita.Integration.Common.Xps.DomainModel.DomainEntityType.ClientRelationship;
				default:
					// Error becomes Unknown here, and the first overload turns Unknown back into
					// Error through its default case.
					return global::Digita.Integration.Common.Xps.DomainModel.DomainEntityType.Unknown;
			}
		}
	}
}
