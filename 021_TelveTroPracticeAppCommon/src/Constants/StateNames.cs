/*
 * Holds two string constants, each equal to its own name.
 */
namespace TelveTro.Practice.AppCommon.Constants
{
    public static class StateNames
    {
        public const string CurrentKey = "CurrentKey";
        public const string DataSet = "DataSet";
    }
}
