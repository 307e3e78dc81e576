/*
 * Wraps a single DataRow holding a phone number for an interaction: its phone type, number,
 * extension and interaction key, all read and written through ModelBase's typed accessors. It can
 * be built from a row, from the first row of an Interaction_Phone_Number table in a DataSet, or
 * with no source row at all.
 */
using System;
using System.Data;

using TelveTro.Common.Models;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Presentation.Setup.ManageClients
{
	public class InteractionPhoneNumberModel : ModelBase
	{
        public ContactPhoneType ContactPhoneTypeKEY
		{
            // Passes ContactPhoneType.Business to GetValue_Enum as the default type.
            get { return GetValue_Enum<ContactPhoneType>("contact_phone_type_KEY", ContactPhoneType.Business); }
            set { SetValue_Enum<ContactPhoneType>("contact_phone_type_KEY", value); }
		}

		public string PhoneNumber
		{
			// Gives an empty string as the default, as Extension does, where the other models'
			// string reads pass no default.
			get { return GetValue_String("phone_number", string.Empty); }
			set { SetValue_String("phone_number", value); }
		}

		public string Extension
		{
			get { return GetValue_String("extension", string.Empty); }
			set { SetValue_String("extension", value); }
		}

		public InteractionPhoneNumberModel(DataRow dr)
		{
			if (dr == null)
				throw new System.ArgumentException("Parameter: drv cannot be null!");
			else
				DataSourceRow = dr;
		}

		public InteractionPhoneNumberModel(DataSet ds)
		{
			if (ds == null)
				throw new System.ArgumentException("Parameter: ds cannot be null!");
			else
			{
				if (ds.Tables.Contains("Interaction_Phone_Number") && ds.Tables["Interaction_Phone_Number"].Rows.Count > 0)
					DataSourceRow = ds.Tables["Interaction_Phone_Number"].Rows[0];
			}
		}

		public InteractionPhoneNumberModel()
		{
		}

		public System.Int32 InteractionKEY
		{
			get { return GetValue_Int("interaction_KEY"); }
			set { SetValue_Int("interaction_KEY", value); }
		}
	}
}
