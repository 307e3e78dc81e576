/*
 * Wraps a single DataRow that links an interaction to a contact and exposes the interaction key,
 * the contact key and the association kind through ModelBase's typed accessors. It can be built
 * from a row, from the first row of an Interaction_Contact table in a DataSet, or with no source
 * row at all.
 */
using System;
using System.Data;

using TelveTro.Common.Models;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Presentation.Setup.ManageClients
{
	public class InteractionContactModel : ModelBase
	{
        public InteractionAssociation InteractionAssociationKEY
		{
            // Passes InteractionAssociation.None to GetValue_Enum as the default for this column.
            get { return GetValue_Enum<InteractionAssociation>("interaction_association_KEY", InteractionAssociation.None); }
            set { SetValue_Enum<InteractionAssociation>("interaction_association_KEY", value); }
		}

		public InteractionContactModel(DataRow dr)
		{
			if (dr == null)
				throw new System.ArgumentException("Parameter: drv cannot be null!");
			else
				DataSourceRow = dr;
		}

		public InteractionContactModel(DataSet ds)
		{
			if (ds == null)
				throw new System.ArgumentException("Parameter: ds cannot be null!");
			else
			{
				// Only the first row is used and any later rows are ignored; a missing or empty
				// table leaves no source row.
				if (ds.Tables.Contains("Interaction_Contact") && ds.Tables["Interaction_Contact"].Rows.Count > 0)
					DataSourceRow = ds.Tables["Interaction_Contact"].Rows[0];
			}
		}

		public InteractionContactModel()
		{
		}

		public System.Int32 InteractionKEY
		{
			get { return GetValue_Int("interaction_KEY"); }
			set { SetValue_Int("interaction_KEY", value); }
		}

		public System.Int32 ContactKEY
		{
			get { return GetValue_Int("contact_KEY"); }
			set { SetValue_Int("contact_KEY", value); }
		}
	}
}
