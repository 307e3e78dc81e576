/*
 * Seven phone kinds, 1 to 7; Work, Cellular, Residence and Cellular2 alias Business, Car, Home and
 * Mobile.
 */
namespace TelveTro.PracticeSchema.Enumerations
{
    public enum ContactPhoneType
    {
        Business = 1,
        Work = Business,
        Fax = 2,
        Car = 3,
        Cellular = Car,
        Home = 4,
        Residence = Home,
        Mobile = 5,
        Cellular2 = Mobile,
        Pager = 6,
        Other = 7,
    }
}
