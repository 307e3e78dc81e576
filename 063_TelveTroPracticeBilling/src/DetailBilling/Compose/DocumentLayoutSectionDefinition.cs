/*
 * Pairs a layout section with the group name and section type it applies to. CreateNodeSibling
 * finds a definition by matching both and copies its section's Visible flag onto cloned sections.
 * All three values are plain settable properties, and the parameterless constructor leaves them
 * unset.
 */
namespace TelveTro.Practice.Billing.DetailBilling.Compose
{
    public class DocumentLayoutSectionDefinition
    {
        private string _groupName;
        private DocumentSectionType _sectionType;
        private DocumentSection _section;

        public DocumentLayoutSectionDefinition() { }

        public DocumentLayoutSectionDefinition(
            DocumentSection section, string groupName, DocumentSectionType sectionType)
        {
            _section = section;
            _groupName = groupName;
            _sectionType = sectionType;
        }

        public string GroupName
        {
            get { return _groupName; }
            set { _groupName = value; }
        }
        public DocumentSectionType SectionType
        {
            get { return _sectionType; }
            set { _sectionType = value; }
        }
        public DocumentSection Section
        {
            get { return _section; }
            set { _section = value; }
        }
    }
}
