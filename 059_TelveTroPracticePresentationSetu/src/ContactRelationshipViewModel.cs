/*
 * Exposes one contact row and its relationship to the current contact as read-only properties for
 * display. ContactType and Of are read from the row's contact_type_KEY and description columns
 * through GetValue on each access. Relationship is the enum's translated description from
 * EnumCache.
 */
using TelveTro.PracticeSchema.Enumerations;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Setup
{
    using System.Data;
    using TelveTro.Practice.Controls;

    public class ContactRelationshipViewModel : SimpleModelBase
    {
        private readonly DataRow _contactRow;
        private readonly ContactRelationship _contactRelationship;

        public ContactRelationshipViewModel(DataRow contactRow, ContactRelationship contactRelationship)
        {
            _contactRow = contactRow;
            _contactRelationship = contactRelationship;
        }

        /// <summary>
        /// UsedImplicitly tells JetBrains code analysis that these getters are used even without
        /// direct references.
        /// </summary>
        [UsedImplicitly]
        public ContactType ContactType
        {
            get { return GetValue<ContactType>(_contactRow, "contact_type_KEY"); }
        }

        [UsedImplicitly]
        public string Of
        {
            get { return GetValue<string>(_contactRow, "description"); }
        }

        [UsedImplicitly]
        public string Relationship
        {
            get { return EnumCache.GetTranslatedEnumDescription(_contactRelationship); }
        }

        [UsedImplicitly]
        public ContactRelationship ContactRelationship
        {
            get { return _contactRelationship; }
        }
    }
}
