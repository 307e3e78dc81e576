/*
 * Keeps a list of section definitions, each tying a stored section to a group name and a section
 * type, and hands out clones of those sections. Callers register sections with AddSection, then
 * call CreateHeader, CreateDetail or CreateFooter for each group. Lookups match on group name and
 * type, and a missing pair yields a new empty section of that type.
 */
using System;
using System.Collections.Generic;

namespace TelveTro.Practice.Billing.DetailBilling.Compose
{
    public class DocumentLayout : IDocumentLayout
    {
        #region Public methods

        // return list of section definitions
        public List<DocumentLayoutSectionDefinition> SectionDefinitions
        {
            // Returns the live list, so changes made by callers alter later lookups directly.
            get { return _sectionDefinitions; }
        }

        // sets a <group, type> -> <section> mapping
        public void AddSection(DocumentSection section, DocumentGroup group, DocumentSectionType type)
        {
            // There is no duplicate check: a second add for the same group name and type is kept
            // but never found, because lookups return the first match.
            _sectionDefinitions.Add(new DocumentLayoutSectionDefinition(section, group.Name, type));
        }

        public void RemoveSection(DocumentGroup group, DocumentSectionType type)
        {
            DocumentLayoutSectionDefinition sectionDefinition = GetSectionDefinition(group, type);

            if (sectionDefinition != null)
            {
                // Removes only the first match, so an earlier duplicate, if any, becomes the one
                // found.
                _sectionDefinitions.Remove(sectionDefinition);
            }
        }

        // remove all definitions
        public void Clear()
        {
            _sectionDefinitions.Clear();
        }

        // clones the stored definatiion for a given group and type
        public DocumentSection CreateHeader(DocumentGroup group)
        {
            return GetSection(group, DocumentSectionType.Header).Clone();
        }

        // clones the stored definatiion for a given group and type
        public DocumentSection CreateDetail(DocumentGroup group)
        {
            return GetSection(group, DocumentSectionType.Detail).Clone();
        }

        // clones the stored definatiion for a given group and type
        public DocumentSection CreateFooter(DocumentGroup group)
        {
            return GetSection(group, DocumentSectionType.Footer).Clone();
        }

        #endregion

        #region Private Methods

        private DocumentSection GetSection(DocumentGroup group, DocumentSectionType type)
        {
            DocumentLayoutSectionDefinition sectionDefinition = GetSectionDefinition(group, type);
            if (sectionDefinition != null)
            {
                return sectionDefinition.Section;
            }

            // This fallback gives the Create methods something to clone; for example, a group with
            // no footer registered gets a new section of type Footer.
            return new DocumentSection(type);
        }

        private DocumentLayoutSectionDefinition GetSectionDefinition(DocumentGroup group, DocumentSectionType type)
        {
            Predicate<DocumentLayoutSectionDefinition> finder = delegate(DocumentLayoutSectionDefinition sd)
            {
                // Matches by name rather than by instance, so distinct groups sharing a name share
                // definitions.
                return sd.GroupName == group.Name && sd.SectionType == type;
            };

            return _sectionDefinitions.Find(finder);
        }

        #endregion

        #region Data Members

        private readonly List<DocumentLayoutSectionDefinition> _sectionDefinitions = new List<DocumentLayoutSectionDefinition>();

        #endregion
    }
}
