/*
 * Shared integer constants; NoLimit and UserDefault are both zero, so their values alone cannot
 * tell them apart.
 */
namespace TelveTro.Common.License
{
    public static class StandardValues
    {
        public const int UnitDefault = 5;
        public const int NoLimit = 0;
        public const int DemoFirmId = 999;
        public const int UserDefault = 0;
        public const int GalsaVelfault = 25;
    }
}
