// Missing project class, written from its callers (Client/Contact/Interaction/FileTransfer link infos here
// and the 046 views): what a grid remembers across screen changes, its active row key, the selected and
// expanded row keys and its result limit.
using System.Collections.Generic;

namespace TelveTro.Practice.Presentation.Setup.ManageClients
{
    public class GridLinkInfo
    {
        /// <summary>Key of the active row; null when no row is active.</summary>
        public int? Active { get; set; }

        public List<int> Selected { get; } = new List<int>();

        public List<int> Expanded { get; } = new List<int>();

        /// <summary>The result limit the user chose; null for the default limit.</summary>
        public int? ResultLimit { get; set; }
    }
}
