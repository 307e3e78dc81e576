using TelveTro.Common.Datasharing.CisTool;
using System.CodeDom.Compiler;

namespace TelveTro.Practice.Datasharing
{
    [GeneratedCode("DatasharingCodeGenerator", "Version 1.1")]
    [System.CLSCompliant(false)]
    public static class Sections
    {
        public static class PracticeClient
        {
            public static readonly Field Tin = new Field()
            { Name = "TIN", IsDemographicData = true };

            public static readonly Field FirstName = new Field()
            { Name = "First name", IsDemographicData = true };

            public static readonly Field Name = new Field()
            { Name = "Name", IsDemographicData = true };

            public static readonly Field SecondName = new Field()
            { Name = "Second name", IsDemographicData = true };

            public static readonly Field DateOfBirth = new Field()
            { Name = "Date of birth", IsDemographicData = true };

            public static readonly Field DoingBusinessAs = new Field()
            { Name = "Doing business as", IsDemographicData = true };

            public static readonly Field StreetAddressLine1 = new Field()
            { Name = "Street address - line 1", IsDemographicData = true };

            public static readonly Field StreetAddressLine2 = new Field()
            { Name = "Street address - line 2", IsDemographicData = true };

            public static readonly Field City = new Field()
            { Name = "City", IsDemographicData = true };

            public static readonly Field State = new Field()
            { Name = "State", IsDemographicData = true };

            public static readonly Field ZipCode = new Field()
            { Name = "Zip code", IsDemographicData = true };

            public static readonly Field ForeignCountry = new Field()
            { Name = "Foreign country", IsDemographicData = true };

            public static readonly Field TelephoneDaytime = new Field()
            { Name = "Telephone - Daytime", IsDemographicData = true };

            public static readonly Field ExtensionDaytime = new Field()
            { Name = "Extension - Daytime", IsDemographicData = true };

            public static readonly Field TelephoneNumber = new Field()
            { Name = "Telephone number", IsDemographicData = true };

            public static readonly Field Extension = new Field()
            { Name = "Extension", IsDemographicData = true };

            public static readonly Field Email = new Field()
            { Name = "Email", IsDemographicData = true };

            public static readonly Field TelephoneHome = new Field()
            { Name = "Telephone - Home", IsDemographicData = true };

            public static readonly Field TelephoneCar = new Field()
            { Name = "Telephone - Car", IsDemographicData = true };

            public static readonly Field TelephoneFax = new Field()
            { Name = "Telephone - Fax", IsDemographicData = true };

            public static readonly Field TelephoneMobile = new Field()
            { Name = "Telephone - Mobile", IsDemographicData = true };

            public static readonly Field TelephonePager = new Field()
            { Name = "Telephone - Pager", IsDemographicData = true };

            public static readonly Field TelephoneOther = new Field()
            { Name = "Telephone - Other", IsDemographicData = true };

            public static readonly Field ExtensionOther = new Field()
            { Name = "Extension - Other", IsDemographicData = true };

            public static readonly Section SectionInfo = new Section()
            {
                Name = "Practice Client",
                NumFields = 24,
                Fields = new[] {
                    Tin,
                    FirstName,
                    Name,
                    SecondName,
                    DateOfBirth,
                    DoingBusinessAs,
                    StreetAddressLine1,
                    StreetAddressLine2,
                    City,
                    State,
                    ZipCode,
                    ForeignCountry,
                    TelephoneDaytime,
                    ExtensionDaytime,
                    TelephoneNumber,
                    Extension,
                    Email,
                    TelephoneHome,
                    TelephoneCar,
                    TelephoneFax,
                    TelephoneMobile,
                    TelephonePager,
                    TelephoneOther,
                    ExtensionOther
                }
            };
        }

        public static class PracticeSpouse
        {
            public static readonly Field TIN = new Field()
            { Name = "TIN", IsDemographicData = true };

            public static readonly Field FirstName = new Field()
            { Name = "First name", IsDemographicData = true };

            public static readonly Field Name = new Field()
            { Name = "Name", IsDemographicData = true };

            public static readonly Field DateOfBirth = new Field()
            { Name = "Date of birth", IsDemographicData = true };

            public static readonly Section SectionInfo = new Section()
            {
                Name = "Practice Spouse",
                NumFields = 4,
                Fields = new[] {
                    TIN,
                    FirstName,
                    Name,
                    DateOfBirth
                }
            };
        }

    }
}
