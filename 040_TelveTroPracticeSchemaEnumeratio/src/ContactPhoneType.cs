namespace TelveTro.PracticeSchema.Enumerations
{
    /// <summary>
    /// Kinds of contact phone. The stored values run from 1 to 7.
    /// </summary>
    public enum ContactPhoneType
    {
        Business = 1,
        Fax = 2,
        Car = 3,
        Home = 4,
        Mobile = 5,
        Pager = 6,
        Other = 7,
        Cellular = Car,
        Cellular2 = Mobile,
        Residence = Home,
        Work = Business,
    }
}
