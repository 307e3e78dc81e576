/*
 * Builds an in-memory list of State entries from an XML resource embedded in the assembly. It can
 * drop Canadian provinces, US territories or regions, and it looks up names and postal codes
 * against each other. The parsed XmlDocument is cached in a static field, so later instances reuse
 * it instead of reading the resource again. Each constructor fills the list once; the query
 * methods then filter or scan that list linearly.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;

namespace TelveTro.Common.States
{
    public class StateList
    {
        readonly ArrayList stateList;
        /// <summary>
        /// Shared by every StateList instance and filled by the first successful LoadXmlDocument
        /// call.
        /// </summary>
        static XmlDocument loadedXmlDoc;
        
        public StateList(bool includeCanadianProvinces, bool includeUSTerritories, bool includeRegions) {
            stateList = new ArrayList();
            AddItemsToList(includeCanadianProvinces, includeUSTerritories, includeRegions);
        }
        
        /// <summary>
        /// Sets the filter flag to false, so every entry in the XML is kept.
        /// </summary>
        public StateList() {
            stateList = new ArrayList();
            AddItemsToList();
        }
        
        public State[] GetStateList() {
            return (State[])stateList.ToArray(typeof(State));
        }
        
        /// <summary>
        /// Filters only what the constructor kept, so types excluded at construction cannot come
        /// back here. US states are never filtered out.
        /// </summary>
        public State[] GetStateList(bool includeCanadianProvinces, bool includeUSTerritories, bool includeRegions) {
            if (includeCanadianProvinces && includeUSTerritories && includeRegions) {
                return (State[])stateList.ToArray(typeof(State));
            }
            ArrayList list = new ArrayList();
            foreach(State state in this.stateList) {
                if (state.Type == StateType.CanadianProvince && !includeCanadianProvinces) continue;
                if (state.Type == StateType.USTerritory && !includeUSTerritories) continue;
                if (state.Type == StateType.Region && !includeRegions) continue;
                list.Add(state);
            }
            return (State[])list.ToArray(typeof(State));
        }

        /// <summary>
        /// Uses case-sensitive string equality. The first match wins, and an empty string means no
        /// match.
        /// </summary>
        public string GetStateNameFromPostalCode(string postalCode) {
            foreach(State state in stateList) {
                if (state.PostalCode == postalCode) return state.Name;
            }
            return "";
        }

        /// <summary>
        /// Compares names with the culture from Formatter.CurrentCulture, ignoring case, so "ohio"
        /// matches "Ohio". Returns an empty string when nothing matches.
        /// </summary>
        public string GetPostalCodeFromStateName(string name) {
            CompareInfo ci = Formatter.CurrentCulture.CompareInfo;
            foreach(State state in stateList) {
                if (ci.Compare(state.Name, name, CompareOptions.IgnoreCase) == 0) return state.PostalCode;
            }
            return "";
        }

        /// <summary>
        /// When filter is false, the three include flags are ignored.
        /// </summary>
        private void AddItemsToList(bool filter, bool includeCanadianProvinces, bool includeUSTerritories, bool includeRegions) {
            XmlDocument xmlDoc = LoadXmlDocument();
            // An empty document leaves the list empty.
            if (xmlDoc == null || xmlDoc.DocumentElement == null) return;
			
            foreach(XmlNode node in xmlDoc.DocumentElement) {
                string postalCode = node.Attributes["postalCode"].Value;
                string stateName = node.Attributes["name"].Value;
                string type = node.Attributes["type"].Value;
                // A type string matching none of the cases falls back to USState.
                StateType stateType = StateType.USState;
                switch(type) {
                    case "USState":
                        stateType = StateType.USState;
                        break;
                    case "CanadianProvince":
                        stateType = StateType.CanadianProvince;
                        break;
                    case "USTerritory":
                        stateType = StateType.USTerritory;
                        break;
                    case "Region":
                        stateType = StateType.Region;
                        break;
                }

                // For example, with flags (true, false, true), territories are skipped, while
                // provinces, regions and US states are kept.
                if (filter && ((stateType == StateType.CanadianProvince && !includeCanadianProvinces) || 
                    (stateType == StateType.USTerritory && !includeUSTerritories) ||
                    (stateType == StateType.Region && !includeRegions))) continue;
				
                State state = new State(postalCode, stateName, stateType);
                stateList.Add(state);
            }			
        }

        private void AddItemsToList() {
            AddItemsToList(false, false, false, false);
        }

        private void AddItemsToList(bool includeCanadianProvinces, bool includeUSTerritories, bool includeRegions) {
            AddItemsToList(true, includeCanadianProvinces, includeUSTerritories, includeRegions);
        }

        private XmlDocument LoadXmlDocument() {
            if (loadedXmlDoc != null) return loadedXmlDoc;
            // The resource name is this class's namespace followed by ".StateList.xml".
            string resourceName = StringFormatter.Format("{0}.StateList.xml", new string[] { GetType().Namespace });
            Stream xmlStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);

            // A missing resource throws instead of returning null, so nothing is cached.
            if (xmlStream == null) throw new NullReferenceException("Could not read embedded StateList.xml file!");

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(xmlStream);
            // The document is cached only after Load succeeds; a parse failure leaves the cache
            // empty.
            loadedXmlDoc = xmlDoc;

            return xmlDoc;
        }
    }

}
