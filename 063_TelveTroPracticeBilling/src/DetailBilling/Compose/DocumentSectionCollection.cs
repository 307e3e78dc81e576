/*
 * Plain list of sections with nothing added to List<DocumentSection>.
 */
using System.Collections.Generic;

namespace TelveTro.Practice.Billing.DetailBilling.Compose
{
    public class DocumentSectionCollection : List<DocumentSection>
    {
        
    }
}
