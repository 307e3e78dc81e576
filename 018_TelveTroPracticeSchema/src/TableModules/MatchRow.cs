/*
 * Pairs a DataRow with a flag named Match. Both can be set through the two-argument constructor or
 * later through plain get/set properties. The parameterless constructor leaves Row null and Match
 * false.
 */
using System.Data;

namespace TelveTro.PracticeSchema.TableModules
{
    public class MatchRow 
    {
        #region constructor

        public MatchRow(DataRow row, bool match)
        {
            Row = row;
            Match = match;
        }

        public MatchRow()
        {
        }
        private DataRow _row;
        private bool _match;
        #endregion

        public DataRow Row
        {
            get
            {
                return _row;
            }
            set
            {
                _row = value;
            }
        }

        public bool Match
        {
            get
            {
                return _match;
            }
            set
            {
                _match = value;
            }
        }
    }
}
