/*
 * Binds the referral source entity's table in the supplied DataSet to the behaviour inherited from
 * DescriptionTableModule, adding no members of its own.
 */
using System.Data;

using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Resources;

namespace TelveTro.PracticeSchema.TableModules
{
    public class ReferralSource : DescriptionTableModule
    {
        public ReferralSource( DataSet data, IDataService dataService )
            : base( data, Entities.ReferralSource.Name, dataService )
        {
        }
    }
}
