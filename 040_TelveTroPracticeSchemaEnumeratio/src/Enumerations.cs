/*
 * Defines integer-backed enumerations that give names to fixed numeric codes; they carry no
 * behavior, so every rule they imply is kept by whatever code reads or writes them. Many enums
 * declare aliases that reuse another member's number, so two names compare equal, collapse into
 * one value after a round trip through an integer, and cannot both appear as case labels in one
 * switch. Most enums start above zero, so a default-initialized field holds 0, which matches no
 * named member there. ScheduleItemLateness is the one bit-flag set; the rest are single-choice
 * codes.
 */
namespace TelveTro.PracticeSchema.Enumerations
{
    /// <summary>
    /// Gives each of its 457 members an explicit value, running consecutively from 1 to 457 in
    /// declaration order with no gaps and no aliases, so every integer in that range maps to
    /// exactly one name. Because every value is written out, moving a line changes no number, but a
    /// new member needs an untaken number (458 is the next free one); reusing a number would make
    /// the new name an alias without any compiler error. Any int outside 1..457, including the
    /// default 0, still casts, but Enum.IsDefined returns false for it.
    /// </summary>
    public enum ProjectTemplateDefinitionLongDescription
    {
        PTD_8109 = 1,
        PTD_90221 = 2,
        PTD_1040A = 3,
        PTD_1040ES = 4,
        PTD_1040EZ = 5,
        PTD_1040FED = 6,
        PTD_1041FED = 7,
        PTD_1065FED = 8,
        PTD_1120A = 9,
        PTD_1120C = 10,
        PTD_1120L = 11,
        PTD_1120PC = 12,
        PTD_1120REIT = 13,
        PTD_1120RIC = 14,
        PTD_1120S = 15,
        PTD_2688FED = 16,
        PTD_4868FED = 17,
        PTD_7004FED = 18,
        PTD_8736FED = 19,
        PTD_8800FED = 20,
        PTD_990FED = 21,
        PTD_AK04611 = 22,
        PTD_AK04668 = 23,
        PTD_AK04711 = 24,
        PTD_AKFED1065 = 25,
        PTD_AL20C = 26,
        PTD_AL20CD = 27,
        PTD_AL20E = 28,
        PTD_AL20S = 29,
        PTD_AL40 = 30,
        PTD_AL40ES = 31,
        PTD_AL41 = 32,
        PTD_AL4868 = 33,
        PTD_AL4868A = 34,
        PTD_AL65 = 35,
        PTD_AR1000 = 36,
        PTD_AR1000ES = 37,
        PTD_AR1002 = 38,
        PTD_AR1050 = 39,
        PTD_AR1055C = 40,
        PTD_AR1055F = 41,
        PTD_AR1055I = 42,
        PTD_AR1055P = 43,
        PTD_AR1100CT = 44,
        PTD_AR1100EST = 45,
        PTD_AR1100S = 46,
        PTD_AZ120 = 47,
        PTD_AZ120ES = 48,
        PTD_AZ120EXTC = 49,
        PTD_AZ120EXTP = 50,
        PTD_AZ120S = 51,
        PTD_AZ140 = 52,
        PTD_AZ140ES = 53,
        PTD_AZ141 = 54,
        PTD_AZ165 = 55,
        PTD_AZ204 = 56,
        PTD_CA100 = 57,
        PTD_CA100ES = 58,
        PTD_CA100S = 59,
        PTD_CA3519 = 60,
        PTD_CA540 = 61,
        PTD_CA540ES = 62,
        PTD_CA565 = 63,
        PTD_CAFTB3539 = 64,
        PTD_CO104 = 65,
        PTD_CO104ES = 66,
        PTD_CO105 = 67,
        PTD_CO106 = 68,
        PTD_CO112 = 69,
        PTD_CO112ES = 70,
        PTD_CODR158C = 71,
        PTD_CODR158I = 72,
        PTD_CT1040 = 73,
        PTD_CT1040ES = 74,
        PTD_CT1040EXT = 75,
        PTD_CT1041 = 76,
        PTD_CT1065 = 77,
        PTD_CT1065EXT = 78,
        PTD_CT1120 = 79,
        PTD_CT1120ESA = 80,
        PTD_CT1120EX = 81,
        PTD_CT1120S = 82,
        PTD_DC1041 = 83,
        PTD_DCD20 = 84,
        PTD_DCD20ES = 85,
        PTD_DCD40 = 86,
        PTD_DCD40ES = 87,
        PTD_DCD65 = 88,
        PTD_DCFR127 = 89,
        PTD_DCFR128C = 90,
        PTD_DCFR128P = 91,
        PTD_DE1000S = 92,
        PTD_DE1027 = 93,
        PTD_DE1100 = 94,
        PTD_DE1100P = 95,
        PTD_DE1100T = 96,
        PTD_DE1100T5 = 97,
        PTD_DE20001 = 98,
        PTD_DE200ES = 99,
        PTD_DE300 = 100,
        PTD_DE400 = 101,
        PTD_DEFEDEXT = 102,
        PTD_FL1041 = 103,
        PTD_FL1120 = 104,
        PTD_FL1120ES = 105,
        PTD_FL7004 = 106,
        PTD_FLF1065 = 107,
        PTD_FLF7004 = 108,
        PTD_GA500 = 109,
        PTD_GA500ES = 110,
        PTD_GA501 = 111,
        PTD_GA560 = 112,
        PTD_GA600 = 113,
        PTD_GA600S = 114,
        PTD_GA602ES = 115,
        PTD_GA700 = 116,
        PTD_GAIT303 = 117,
        PTD_GAIT560C = 118,
        PTD_HI1041 = 119,
        PTD_HIN100 = 120,
        PTD_HIN100A = 121,
        PTD_HIN101A = 122,
        PTD_HIN20 = 123,
        PTD_HIN30 = 124,
        PTD_HIN301 = 125,
        PTD_HIN3 = 126,
        PTD_HIN3S = 127,
        PTD_HIN = 128,
        PTD_IA1040 = 129,
        PTD_IA1040ES = 130,
        PTD_IA1041 = 131,
        PTD_IA1065 = 132,
        PTD_IA1120 = 133,
        PTD_IA1120ES = 134,
        PTD_IA1120S = 135,
        PTD_ID40 = 136,
        PTD_ID41 = 137,
        PTD_ID41EC = 138,
        PTD_ID41EF = 139,
        PTD_ID41EP = 140,
        PTD_ID41ES = 141,
        PTD_ID41S = 142,
        PTD_ID51 = 143,
        PTD_ID65 = 144,
        PTD_ID66 = 145,
        PTD_IL1040 = 146,
        PTD_IL1040ES = 147,
        PTD_IL1041 = 148,
        PTD_IL1065 = 149,
        PTD_IL1120 = 150,
        PTD_IL1120ES = 151,
        PTD_IL505BC = 152,
        PTD_IL505BP = 153,
        PTD_IL505I = 154,
        PTD_INDB020WNR = 155,
        PTD_INEXT = 156,
        PTD_INIT20 = 157,
        PTD_INIT20S = 158,
        PTD_INIT40 = 159,
        PTD_INIT40ES = 160,
        PTD_INIT41 = 161,
        PTD_INIT61 = 162,
        PTD_INIT62 = 163,
        PTD_INIT63 = 164,
        PTD_INIT64 = 165,
        PTD_INIT65 = 166,
        PTD_INIT9 = 167,
        PTD_INWH18 = 168,
        PTD_KS120 = 169,
        PTD_KS120ES = 170,
        PTD_KS40 = 171,
        PTD_KS40ES = 172,
        PTD_KS65 = 173,
        PTD_KSE1 = 174,
        PTD_KSE2C = 175,
        PTD_KSE2P = 176,
        PTD_KSK120 = 177,
        PTD_KSK120ES = 178,
        PTD_KSK40 = 179,
        PTD_KSK40ES = 180,
        PTD_KSK41 = 181,
        PTD_KSK65 = 182,
        PTD_KY40A102 = 183,
        PTD_KY720 = 184,
        PTD_KY720ES = 185,
        PTD_KY740 = 186,
        PTD_KY740ES = 187,
        PTD_KY741 = 188,
        PTD_KY765 = 189,
        PTD_KYOL3E = 190,
        PTD_LA620ES = 191,
        PTD_LAICFT620 = 192,
        PTD_LAIT540 = 193,
        PTD_LAIT540ES = 194,
        PTD_LAIT565 = 195,
        PTD_LAR6465I = 196,
        PTD_LAR6465P = 197,
        PTD_LAR6612 = 198,
        PTD_LAR6930A = 199,
        PTD_MA1 = 200,
        PTD_MA1ES = 201,
        PTD_MA2 = 202,
        PTD_MA3 = 203,
        PTD_MA3557004 = 204,
        PTD_MA355B = 205,
        PTD_MA355ES = 206,
        PTD_MA355S = 207,
        PTD_MAM4868I = 208,
        PTD_MAM4868P = 209,
        PTD_MAM706 = 210,
        PTD_MD500 = 211,
        PTD_MD500D = 212,
        PTD_MD500E = 213,
        PTD_MD502 = 214,
        PTD_MD502D = 215,
        PTD_MD502E = 216,
        PTD_MD504 = 217,
        PTD_MD510 = 218,
        PTD_MD510D = 219,
        PTD_MD510E = 220,
        PTD_ME1040 = 221,
        PTD_ME1040ES = 222,
        PTD_ME1065 = 223,
        PTD_ME1120 = 224,
        PTD_ME1120ES = 225,
        PTD_ME1120EXT = 226,
        PTD_ME1120S = 227,
        PTD_MI1040 = 228,
        PTD_MI1040ES = 229,
        PTD_MI8002 = 230,
        PTD_MIC4267C = 231,
        PTD_MIC4267I = 232,
        PTD_MIC4267P = 233,
        PTD_MIC8000C = 234,
        PTD_MIC8000P = 235,
        PTD_MIC8002 = 236,
        PTD_MIGR1041 = 237,
        PTD_MIGR1120 = 238,
        PTD_MN2 = 239,
        PTD_MNM1 = 240,
        PTD_MNM13 = 241,
        PTD_MNM14 = 242,
        PTD_MNM18 = 243,
        PTD_MNM2 = 244,
        PTD_MNM3 = 245,
        PTD_MNM3S4 = 246,
        PTD_MNM4 = 247,
        PTD_MNM4E = 248,
        PTD_MNM71 = 249,
        PTD_MNME = 250,
        PTD_MO1040 = 251,
        PTD_MO1040ES = 252,
        PTD_MO1041 = 253,
        PTD_MO1065 = 254,
        PTD_MO1120 = 255,
        PTD_MO1120ES = 256,
        PTD_MO1120S = 257,
        PTD_MO60C = 258,
        PTD_MO60I = 259,
        PTD_MO60P = 260,
        PTD_MS80105 = 261,
        PTD_MS80180 = 262,
        PTD_MS80300 = 263,
        PTD_MS81110 = 264,
        PTD_MS83105 = 265,
        PTD_MS83300 = 266,
        PTD_MS83385 = 267,
        PTD_MS86105 = 268,
        PTD_MT2 = 269,
        PTD_MTCLT4 = 270,
        PTD_MTCLT4ES = 271,
        PTD_MTCLT4S = 272,
        PTD_MTCT275 = 273,
        PTD_MTESV = 274,
        PTD_MTEXT = 275,
        PTD_MTFID3 = 276,
        PTD_MTPR1 = 277,
        PTD_NC40 = 278,
        PTD_NCCD405 = 279,
        PTD_NCCD407 = 280,
        PTD_NCCD419 = 281,
        PTD_NCCD429 = 282,
        PTD_NCD400 = 283,
        PTD_NCD403 = 284,
        PTD_NCD410I = 285,
        PTD_NCD410P = 286,
        PTD_ND1041 = 287,
        PTD_ND37 = 288,
        PTD_ND38 = 289,
        PTD_ND40 = 290,
        PTD_ND400ES = 291,
        PTD_ND40ES = 292,
        PTD_ND58 = 293,
        PTD_NDF101C = 294,
        PTD_NDF101I = 295,
        PTD_NDF101P = 296,
        PTD_NE1040N = 297,
        PTD_NE1040NES = 298,
        PTD_NE1041N = 299,
        PTD_NE1065N = 300,
        PTD_NE1120N = 301,
        PTD_NE1120NE = 302,
        PTD_NE1120SN = 303,
        PTD_NE12N = 304,
        PTD_NE14N = 305,
        PTD_NE2688NI = 306,
        PTD_NE2688NP = 307,
        PTD_NE7004N = 308,
        PTD_NH1041 = 309,
        PTD_NH1065 = 310,
        PTD_NH1065ES = 311,
        PTD_NH1120 = 312,
        PTD_NH1120ES = 313,
        PTD_NHBTEXT = 314,
        PTD_NHDP10 = 315,
        PTD_NHDP10ES = 316,
        PTD_NHDP59A = 317,
        PTD_NHRP53 = 318,
        PTD_NJ1040 = 319,
        PTD_NJ1040ES = 320,
        PTD_NJ1041 = 321,
        PTD_NJ1065 = 322,
        PTD_NJ630 = 323,
        PTD_NJCBT100 = 324,
        PTD_NJCBT150 = 325,
        PTD_NJCBT200T = 326,
        PTD_NMCIT1 = 327,
        PTD_NMCIT2 = 328,
        PTD_NMCIT8 = 329,
        PTD_NMFID1 = 330,
        PTD_NMPIT1 = 331,
        PTD_NMRP27C = 332,
        PTD_NMRP27I = 333,
        PTD_NYCT3 = 334,
        PTD_NYCT3M4M = 335,
        PTD_NYCT3S = 336,
        PTD_NYCT400M = 337,
        PTD_NYCT5 = 338,
        PTD_NYIT200 = 339,
        PTD_NYIT204 = 340,
        PTD_NYIT205 = 341,
        PTD_NYIT2105 = 342,
        PTD_NYIT370 = 343,
        PTD_NYIT370P = 344,
        PTD_NYIT372P = 345,
        PTD_OH1040 = 346,
        PTD_OH1040ES = 347,
        PTD_OHEXTEN = 348,
        PTD_OHFT11 = 349,
        PTD_OHFT1120 = 350,
        PTD_OHIT1041E = 351,
        PTD_OHIT40P = 352,
        PTD_OHIT4708 = 353,
        PTD_OK504C = 354,
        PTD_OK504I = 355,
        PTD_OK504P = 356,
        PTD_OK511 = 357,
        PTD_OK512 = 358,
        PTD_OK513 = 359,
        PTD_OK513NR = 360,
        PTD_OK514 = 361,
        PTD_OKOW8ES = 362,
        PTD_OKOW8S = 363,
        PTD_OR20 = 364,
        PTD_OR20ES = 365,
        PTD_OR20I = 366,
        PTD_OR20S = 367,
        PTD_OR40 = 368,
        PTD_OR40ES = 369,
        PTD_OR41 = 370,
        PTD_OR65 = 371,
        PTD_OREX95 = 372,
        PTD_PA20S = 373,
        PTD_PA40ESR = 374,
        PTD_PA40R = 375,
        PTD_PA40SR = 376,
        PTD_PA41 = 377,
        PTD_PA65 = 378,
        PTD_PARCT101 = 379,
        PTD_PAREV276I = 380,
        PTD_PAREV276P = 381,
        PTD_PAREV853R = 382,
        PTD_PAREV857 = 383,
        PTD_RI1040 = 384,
        PTD_RI1040ES = 385,
        PTD_RI1041 = 386,
        PTD_RI1065 = 387,
        PTD_RI1120 = 388,
        PTD_RI1120ES = 389,
        PTD_RI4868 = 390,
        PTD_RI7004 = 391,
        PTD_RI8736 = 392,
        PTD_RI8800 = 393,
        PTD_SC1040 = 394,
        PTD_SC1040ES = 395,
        PTD_SC1041 = 396,
        PTD_SC1065 = 397,
        PTD_SC1120 = 398,
        PTD_SC1120CD = 399,
        PTD_SC1120T = 400,
        PTD_SC4868I = 401,
        PTD_SC4868P = 402,
        PTD_TN0104 = 403,
        PTD_TNFAE150 = 404,
        PTD_TNFAE153 = 405,
        PTD_TNRV0368 = 406,
        PTD_TNRV0446 = 407,
        PTD_UTTC20 = 408,
        PTD_UTTC20S = 409,
        PTD_UTTC40 = 410,
        PTD_UTTC41 = 411,
        PTD_UTTC546 = 412,
        PTD_UTTC559 = 413,
        PTD_UTTC559C = 414,
        PTD_UTTC65 = 415,
        PTD_VA500 = 416,
        PTD_VA500E = 417,
        PTD_VA500ES = 418,
        PTD_VA500S = 419,
        PTD_VA760 = 420,
        PTD_VA760E = 421,
        PTD_VA760ES = 422,
        PTD_VA770 = 423,
        PTD_VT103 = 424,
        PTD_VT103ES = 425,
        PTD_VT104 = 426,
        PTD_VT104ES = 427,
        PTD_VT104XT = 428,
        PTD_VT106 = 429,
        PTD_VT4868 = 430,
        PTD_VTFEDEXT1 = 431,
        PTD_VTFEDEXT2 = 432,
        PTD_VTFI161 = 433,
        PTD_WI02 = 434,
        PTD_WI1 = 435,
        PTD_WI1ES = 436,
        PTD_WI2 = 437,
        PTD_WI3 = 438,
        PTD_WI3S = 439,
        PTD_WI3SES = 440,
        PTD_WI4 = 441,
        PTD_WI4ES = 442,
        PTD_WI4ESEXT = 443,
        PTD_WV1041 = 444,
        PTD_WVCNT112 = 445,
        PTD_WVCNT112E = 446,
        PTD_WVCNT112T = 447,
        PTD_WVIT140 = 448,
        PTD_WVIT140ES = 449,
        PTD_WVIT140L = 450,
        PTD_WVIT165 = 451,
        /// <summary>
        /// The last six members keep the same numbering, taking 452 through 457 after PTD_WVIT165
        /// at 451.
        /// </summary>
        PTD_T1 = 452,
        PTD_T1SE = 453,
        PTD_T2 = 454,
        PTD_T3 = 455,
        PTD_1120CJUNFYE = 456,
        PTD_1120CDECFYE = 457,
    }

    /// <summary>
    /// Has only three members, 1 to 3, so 0 and anything above 3 cast without error but are
    /// undefined; a caller converting an ordinal has to range-check it first.
    /// </summary>
    public enum QuarterlyPlace
    {
        First = 1,
        Second = 2,
        Third = 3,
    }

    /// <summary>
    /// Three distinct values only: Hourly is StaffRate (2) and Planned is FixedRate (3) under
    /// another name. A stored 2 converts back to text as either StaffRate or Hourly, and
    /// Enum.ToString does not promise which one for duplicate values.
    /// </summary>
    public enum RateType
    {
        NoRate = 1,
        StaffRate = 2,
        FixedRate = 3,
        Hourly = StaffRate,
        Planned = FixedRate,
    }

    /// <summary>
    /// Values sit at 998..1000 instead of starting at 1, so a zero from default initialization
    /// matches none of the three; NoEndDate has to be assigned explicitly to mean it.
    /// </summary>
    public enum RecurrenceExpirationMethod 
    {
        NoEndDate = 998,
        EndAfterCount = 999,
        EndByDate = 1000,
    }

    /// <summary>
    /// Four distinct values, 997..1000, carry eleven names. A test against one name matches every
    /// name that shares its number: value == None is also true for Manually and GenerateJustOnce
    /// (all 1000), and value == Until is true for GenerateAll and GenerateDate (all 997).
    /// </summary>
    public enum RecurrenceGenerationMethod
    {
        GenerateAll = 997,
        Completion = 998,
        Specified = 999,
        Manually = 1000,
        GenerateDate = GenerateAll,
        GenerateJustOnce = Manually,
        RelativeBack = Specified,
        /// <summary>
        /// None here is 1000, not zero, so default(RecurrenceGenerationMethod), which is 0, is not
        /// equal to None.
        /// </summary>
        None = Manually,
        Pending = Completion,
        Until = GenerateAll,
        AssociateWithProject = Specified,
    }

    /// <summary>
    /// Three distinct values: Relative, BuilderPlus and CountWithPattern all equal
    /// UseProjectTemplate (1000) and cannot be told apart once stored. None is 998, not the default
    /// 0.
    /// </summary>
    public enum RecurrenceMethod
    {
        None = 998,
        UseSpecificRule = 999,
        UseProjectTemplate = 1000,
        Relative = UseProjectTemplate,
        BuilderPlus = UseProjectTemplate,
        CountWithPattern = UseProjectTemplate,
    }

    /// <summary>
    /// Ten distinct values, 1..10; Recurring and Manual both equal None (1). A check for None
    /// therefore also accepts them, and a switch may list only one of the three as a case label.
    /// </summary>
    public enum RecurrenceType
    {
        None = 1,
        Daily = 2,
        Weekly = 3,
        SemiMonthly = 4,
        Monthly = 5,
        Quarterly = 6,
        Yearly = 7,
        Periodic = 8,
        Custom = 9,
        AccruableYearly = 10,
        Recurring = None,
        Manual = None,
    }

    /// <summary>
    /// The distinct values are 1 through 6 plus NULL at 20, and every other name is an alias.
    /// FlatFee, FixedFee, Hourly, TimeEntry, StaffUnits, OffBilling and NonStandard all equal
    /// Progress (1), so parsing any of them yields 1, and converting 1 back to text returns just
    /// one of those eight names.
    /// </summary>
    public enum RecurringBillMethod
    {
        Progress = 1,
        WipAtStandard = 2,
        FixedTimeAndExpenses = 3,
        FixedTimePlusExpensesAtStandard = 4,
        FixedExpensesPlusTimeAtStandard = 5,
        Adjustment = 6,
        OffBilling = Progress,
        AlwaysHoldBilling = Adjustment,
        ActivityBasedUnits = WipAtStandard,
        SpecifiedStaffUnits = Adjustment,
        StaffUnits = Progress,
        AvgBilledAmt = Adjustment,
        ExpenseThenTime = FixedTimePlusExpensesAtStandard,
        FixedAmount = FixedTimeAndExpenses,
        FixedFee = Progress,
        FlatFee = Progress,
        Hourly = Progress,
        Maintain = WipAtStandard,
        MinimumGuaranteeFee = Adjustment,
        /// <summary>
        /// NULL is an ordinary member with value 20, unrelated to a null reference; a nullable
        /// RecurringBillMethod? holding null is a different state from this member.
        /// </summary>
        NULL = 20,
        NonStandard = Progress,
        /// <summary>
        /// None equals Adjustment (6), as do AlwaysHoldBilling, SpecifiedStaffUnits, AvgBilledAmt
        /// and MinimumGuaranteeFee, so None is not zero and not a separate state.
        /// </summary>
        None = Adjustment,
        TimeEntry = Progress,
        TimeThenExpense = FixedExpensesPlusTimeAtStandard,
    }
    
    /// <summary>
    /// Values are 996, 997, 999, 1000 and 1001; 998 is skipped, so a cast from 998 produces a value
    /// that Enum.IsDefined rejects.
    /// </summary>
    public enum ReferralType 
    {
        Client = 996,
        Contact = 997,
        ReferralSource = 999,
        Staff = 1000,
        Unspecified = 1001,
    }

    /// <summary>
    /// Values run 1..6 and 9..13, and 7 and 8 are unassigned. The three Contact names are aliases
    /// of AddressLabels (10), FileFolderLabels (11) and Letters (12).
    /// </summary>
    public enum ReportCategory
    {
        Lists = 1,
        Production = 2,
        Collection = 3,
        Billing = 4,
        Reconciliation = 5,
        ProjectManagement = 6,
        ClientManagement = 9,
        AddressLabels = 10,
        FileFolderLabels = 11,
        Letters = 12,
        StaffManagement = 13,
        ContactLabel = AddressLabels,
        ContactLabelCrm = FileFolderLabels,
        ContactLetter = Letters,
    }

    /// <summary>
    /// Twelve distinct values hold all names: 1, 2, 3, 4, 5, 7, 10, 18, 27, 28, 31 and 33. Every
    /// alias points at one of the first six. Grouping by value is therefore coarser than grouping
    /// by name: Invoice, Compose, Categories, PreInvoice, InvoiceDetail, UnpostedInvoice and
    /// Billing_Invoice are all 2 and indistinguishable at run time. 6 is not a member.
    /// </summary>
    public enum ReportType 
    {
        StandardReport = 1,
        Invoice = 2,
        Statement = 3,
        CustomReport = 4,
        StandardLabel = 5,
        CustomLabel = 7,
        ReportDefinition = StandardReport,
        WebSite = CustomReport,
        TaxPrep = 10,
        ActivityLibrary = CustomReport,
        Billing_Invoice = Invoice,
        BirthdayLabels = StandardLabel,
        ClientStatement = Statement,
        Compose = Invoice,
        Custom = CustomReport,
        CustomMailing = CustomLabel,
        Detail = 18,
        FixedLayoutReport = Statement,
        GroupingLabel = StandardLabel,
        InvoiceDetail = Invoice,
        LabelsAndLetters = StandardLabel,
        Mailing = CustomLabel,
        Report = StandardReport,
        Reports = StandardReport,
        Standard = StandardReport,
        SubReport = 27,
        Summary = 28,
        TimeExpenseDetails = Statement,
        UnpostedInvoice = Invoice,
        Unspecified = 31,
        TimeAndExpense = StandardReport,
        Undefined = 33,
        Message = CustomReport,
        LaserForm8X11 = CustomLabel,
        Label = StandardLabel,
        X_Mailing = StandardLabel,
        Categories = Invoice,
        PreInvoice = Invoice,
    }

    /// <summary>
    /// UpIfExceeds is AlwaysRoundUp (3) under another name, so a comparison of values cannot treat
    /// the two differently.
    /// </summary>
    public enum RoundingMethod
    {
        NoRounding = 1,
        StandardRounding = 2,
        AlwaysRoundUp = 3,
        UpIfExceeds = AlwaysRoundUp,
    }

    /// <summary>
    /// Declared as flags, so values combine with bitwise OR and each named bit is its own power of
    /// two. Example: PastTargetStart | PastCurrentDue is 0b00101 = 5, and ToString renders it as
    /// "PastTargetStart, PastCurrentDue". None (0) is the empty set. HasFlag(None) returns true for
    /// every value, so an emptiness test must use == None.
    /// </summary>
    [System.Flags]
    public enum ScheduleItemLateness
    {
        None = 0,
        /// <summary>
        /// With all three bits set the value is 7; bits from 0b01000 upward have no name and show
        /// as a number in ToString.
        /// </summary>
        PastTargetStart = 0b00001,
        PastTargetComplete = 0b00010,
        PastCurrentDue = 0b00100,
    }

    /// <summary>
    /// Members 1 through 7 hold most names as aliases, while explicit numbers such as 9, 12, 46 and
    /// 68 add further distinct values. Because Appointment, Interview, OvertimeRequest,
    /// ScheduleAdjustment and MasterAppointment all equal Meeting (6), a stored 6 cannot reveal
    /// which of those names was meant.
    /// </summary>
    public enum ScheduleItemType
    {
        /// <summary>
        /// None is 0, which is also default(ScheduleItemType). The Obsolete attribute only raises
        /// compiler warnings where None is named in source; a zero read at run time still converts
        /// to this member.
        /// </summary>
        [System.Obsolete]
        None = 0, 
        Project = 1, 
        Task = 2, 
        ToDo = 3, 
        ScheduledBenefit = 4, 
        ScheduledPhoneCall = 5, 
        Meeting = 6, 
        EducationCourse = 7,
        Activity = ToDo,
        Client = 9,
        Engagement = 10,
        Event = EducationCourse,
        General = 12,
        Holiday = 13,
        Message = 14,
        Milestone = 15,
        RandomSequence = 16,
        Reminder = ScheduledBenefit,
        SequenceHead = 18,
        Staff = 19,
        ProgramPlanScheduleItem = ToDo,
        ProgramScheduleItem = Project,
        WorkScheduleItem = Task,
        Benefit = ScheduledBenefit,
        CPEConference = EducationCourse,
        DependentParent = Task,
        PhoneCall = ScheduledPhoneCall,
        ProjectTask = Task,
        CalendarInvite = Project,
        ProjectToDo = Task,
        CpeCourse = EducationCourse,
        CPECourse = EducationCourse,
        PracticeAppointment = Project,
        PracticeTask = Task,
        ScheduledCall = ScheduledPhoneCall,
        SchedulePhoneCall = ScheduledPhoneCall,
        TaskEntry = Task,
        RoutineTime = Project,
        Assignment = ToDo,
        LeaveRequest = ScheduledBenefit,
        UnplannedLeave = ScheduledPhoneCall,
        OvertimeRequest = Meeting,
        OvertimeLoggedManually = EducationCourse,
        ScheduleAdjustment = Meeting,
        InformalScheduleAdjustment = EducationCourse,
        BudgetedLoadedCost = ScheduledBenefit,
        EngagementTemplate = 46,
        Visit = 47,
        Conference = EducationCourse,
        Appointment = Meeting,
        TrackingTimer = 50,
        WorkingPeriod = 51,
        Vacation = ScheduledBenefit,
        UnscheduledActivity = 53,
        ProjectTaskActivity = Project,
        CapitalProject = 55,
        Compliance = 56,
        RequiredServices = 57,
        TaskList = 58,
        Assessment = EducationCourse,
        Interview = Meeting,
        MasterEvent = EducationCourse,
        SingleEvent = ScheduledBenefit,
        MasterAppointment = Meeting,
        SingleAppointment = ScheduledPhoneCall,
        MasterTask = Task,
        SingleTask = ToDo,
        MasterMilestone = Project,
        DeadLine = 68,
    }

    /// <summary>
    /// Three distinct values. NoLongerOffered, Completed, Cancelled, Canceled and Deleted all equal
    /// Denied (3), and InProgress and Scheduled equal Requested (1), so a check against Denied also
    /// accepts every one of those five.
    /// </summary>
    public enum ScheduledBenefitStatus
    {
        Requested = 1,
        Approved = 2,
        Denied = 3,
        NoLongerOffered = Denied,
        Completed = Denied,
        Cancelled = Denied,
        Canceled = Denied,
        InProgress = Requested,
        Deleted = Denied,
        Scheduled = Requested,
    }

    /// <summary>
    /// Cancelled equals Completed (3), so the two are one stored value.
    /// </summary>
    public enum ScheduledPhoneCallStatus
    {
        Scheduled = 1,
        Attempted = 2,
        Completed = 3,
        Cancelled = Completed,
    }

    /// <summary>
    /// One value, 24, under three names; every other integer, including 0, is undefined for this
    /// type.
    /// </summary>
    public enum SecurityGroup
    {
        Administrator = 24,
        Processing = Administrator,
        AllReportWriters = Administrator,
    }

    /// <summary>
    /// Three values, 1..3, with no aliases; 0 is not a member.
    /// </summary>
    public enum ServiceChargeType
    {
        InvoiceDate = 1,
        DueDate = 2,
        DueDatePlusGraceDays = 3,
    }

    /// <summary>
    /// Explicit numbers from 1 to 49 mix with aliases of 1 through 8, so numbers such as 9, 10 and
    /// 46 are not members at all. FlatFee, AdvanceBilling, AdvancedBilling, MarkUpBase and
    /// TimeAndExpenses all equal ProgressBilling (2). Detail, Billing and UnitAdjustment all equal
    /// BillingAdjustment (3).
    /// </summary>
    public enum SheetEntryType
    {
        Standard = 1,
        ProgressBilling = 2,
        BillingAdjustment = 3,
        TimerEntry = 4,
        RemoteStandard = 5,
        ExportedRemoteStandard = 6,
        RecoveredWIP = 7,
        BillableRecoveredWIP = 8,
        Flat = ProgressBilling,
        IncomeOnly = BillingAdjustment,
        Activity = 11,
        ActivityTime = 12,
        AdvanceBilling = ProgressBilling,
        AdvancedBilling = ProgressBilling,
        Billing = BillingAdjustment,
        Credit = 16,
        Expense = RemoteStandard,
        ReimbursableExpense = ExportedRemoteStandard,
        Tax = 19,
        TimeEntry = Standard,
        UnitAdjustment = BillingAdjustment,
        CustomCharge = 22,
        CustomOptionalCharge = 23,
        Disbursement = 24,
        FlatFee = ProgressBilling,
        RecordedEvent = TimerEntry,
        Manual = TimerEntry,
        BillingWriteOff = 28,
        AutomaticTransaction = 29,
        UnbilledTransfer = 30,
        AdjustmentNonBillingEntry = BillingAdjustment,
        BillsByExternalSystemEntry = RemoteStandard,
        Detail = BillingAdjustment,
        Invoice = BillableRecoveredWIP,
        MarkUpBase = ProgressBilling,
        PaidTimeAssistantEntry = 36,
        SheetEntryAdjustment = BillingAdjustment,
        TimeAndExpenses = ProgressBilling,
        UnpaidTimeEntry = 39,
        HoursAdjustment = 40,
        AmountAdjustment = 41,
        Approved = 42,
        CreativeTime = 43,
        CardEntry = 44,
        BudgetTime = 45,
        Bonus = 47,
        UnchargedTime = 48,
        RnROffset = 49,
    }

    /// <summary>
    /// Eleven members, Message1 through Message11, each equal to its own numeric suffix; the enum
    /// holds no message text.
    /// </summary>
    public enum SqlErrorMessage
    {
        Message1 = 1,
        Message2 = 2,
        Message3 = 3,
        Message4 = 4,
        Message5 = 5,
        Message6 = 6,
        Message7 = 7,
        Message8 = 8,
        Message9 = 9,
        Message10 = 10,
        Message11 = 11,
    }

    /// <summary>
    /// Only two values exist: every name equals ProjectAssignedStaff (1) or WorkQueue (2). Strict,
    /// Manual and Undesignated are 1, while Loose, Automatic, Unassigned and BySkillset are 2, so a
    /// stored value keeps only that two-way choice.
    /// </summary>
    public enum StaffAssignmentMethod
    {
        ProjectAssignedStaff = 1,
        WorkQueue = 2,
        AssignedToGroup = WorkQueue,
        AssignedToIndividual = ProjectAssignedStaff,
        Manual = ProjectAssignedStaff,
        SpecifiedStaff = ProjectAssignedStaff,
        Loose = WorkQueue,
        Strict = ProjectAssignedStaff,
        Automatic = WorkQueue,
        Unassigned = WorkQueue,
        Undesignated = ProjectAssignedStaff,
        AssignAllStaff = WorkQueue,
        BySkillset = WorkQueue,
    }

    /// <summary>
    /// Seven values, 994..1000, with no aliases; 0 and anything outside that span are undefined.
    /// </summary>
    public enum StaffGroupingType
    {
        ClientsPartner = 994,
        ClientsManager = 995,
        ClientsAssociate = 996,
        EngagementsBiller = 997,
        EngagementsReviewer = 998,
        EngagementsManager = 999,
        SpecifiedStaff = 1000,
    }

    /// <summary>
    /// Nine distinct values, 1..9, with no aliases.
    /// </summary>
    public enum StaffLocatorStatus
    {
        InTheOffice = 1,
        OutOfTheOffice = 2,
        AtLunch = 3,
        WentHome = 4,
        AtClients = 5,
        InMeeting = 6,
        AtOtherOffice = 7,
        OnVacation = 8,
        SickDay = 9,
    }

    /// <summary>
    /// Three values, 1..3, with no aliases; Webstaff is its own value, separate from Active and
    /// Inactive.
    /// </summary>
    public enum StaffStatus 
    {
        Active = 1,
        Inactive = 2,
        Webstaff = 3,
    }

    /// <summary>
    /// Five distinct values, 1..5. Completed, Success and Requested equal Pending (1), Processed
    /// equals Declined (4), and NotAttempted and Failed equal Error (5). A comparison with Success
    /// is therefore the same test as a comparison with Pending.
    /// </summary>
    public enum SubmittalStatus
    {
        Pending = 1,
        Submitting = 2,
        Accepted = 3,
        Declined = 4,
        Error = 5,
        Approved = Accepted,
        ApprovedByUser = Accepted,
        Completed = Pending,
        DeclinedByUser = Declined,
        Failed = Error,
        NotAttempted = Error,
        Processed = Declined,
        Requested = Pending,
        Started = Submitting,
        Submitted = Accepted,
        Success = Pending,
    }

    /// <summary>
    /// Two distinct values: DueDate, Fixed, Repetition and SameAsProjectOriginalDueDate are all
    /// BeforeDueDate (999), and DaysAfterProjectTargetStart is AfterReceivedDate (1000).
    /// </summary>
    public enum TargetDateMethod
    {
        BeforeDueDate = 999,
        AfterReceivedDate = 1000,
        DueDate = BeforeDueDate,
        Fixed = BeforeDueDate,
        Repetition = BeforeDueDate,
        DaysAfterProjectTargetStart = AfterReceivedDate,
        SameAsProjectOriginalDueDate = BeforeDueDate,
    }

    /// <summary>
    /// Values are 1, 2 and 6. District, FederalTax and State equal Sales, Fee and County equal
    /// Services, and 3 through 5 are unassigned.
    /// </summary>
    public enum TaxingAuthorityType
    {
        Sales = 1,
        Services = 2,
        District = Sales,
        FederalTax = Sales,
        Fee = Services,
        NotApplicable = 6,
        State = Sales,
        County = Services,
    }

    /// <summary>
    /// Units equals Minutes (2), so only two distinct styles exist.
    /// </summary>
    public enum TimeStyle
    {
        Hours = 1,
        Minutes = 2,
        Units = Minutes,
    }

    /// <summary>
    /// The distinct values are 997, 998, 999, 1000, 1001, 1003, 1007, 1011, 1024 and 1025; most
    /// other names alias Completed (999) or Cancelled (998). None, NotApplicable and System are all
    /// 998, so value == None is true for an entry stored as Cancelled.
    /// </summary>
    public enum TrackingDescription {
        Started = 997,
        Cancelled = 998,
        Completed = 999,
        NotStarted = 1000,
        AdministrativeTime = 1001,
        FullyClosed = Completed,
        IncompletelyClosed = 1003,
        MarkedAsCompleteDueToClientMerge = Completed,
        MultiProject = Completed,
        NoCharge = Cancelled,
        NonProductiveTime = 1007,
        None = Cancelled,
        NotRequired = Cancelled,
        System = Cancelled,
        ToBeScheduled = 1011,
        WrittenOff = Completed,
        NotApplicable = Cancelled,
        ProjectAdministration = Cancelled,
        TimeExpenseEntry = Completed,
        Invoiced = Completed,
        TimeEntry = Cancelled,
        MustFinishByEod = Completed,
        MeetingDoNotDisturb = Cancelled,
        MiscellaneousActivitiesCode = Completed,
        NonWorkActivityCode = Cancelled,
        SalesForce = Completed,
        ServiceMaster = Cancelled,
        QualifierTaskPlaceholder = 1024,
        DeliverableTaskPlaceholder = 1025,
        EngagementProjectKey = Completed,
        ClientEngagementProjectKey = Cancelled,
    }

    /// <summary>
    /// Ledger_Entry_Date is another name for Today (2).
    /// </summary>
    public enum UserPreferenceDefaultEntryDate
    {
        SheetDate = 1,
        Today = 2,
        Ledger_Entry_Date = Today,
    }

    /// <summary>
    /// Four values, 1..4, with no aliases.
    /// </summary>
    public enum UserPreferenceDefaultInvoiceDate
    {
        LastDateUsed = 1,
        Today = 2,
        PeriodEndDate = 3,
        Custom = 4,
    }

    /// <summary>
    /// LastUsed equals MostRecent (1).
    /// </summary>
    public enum UserPreferenceDefaultSheetDate
    {
        MostRecent = 1,
        Today = 2,
        LastUsed = MostRecent,
    }

    /// <summary>
    /// Seven distinct values, 1..7, plus Yesterday at 12. CurrentMonthBegin is stored as
    /// PriorMonthEndDate (6) and PeriodBeginDate as PriorPeriodEndDate (4), so a stored 6 cannot
    /// tell the two names apart. CurrentMonthEnd and Today likewise reuse MonthEndDate and
    /// TodaysDate.
    /// </summary>
    public enum UserPreferenceDefaultWipDate
    {
        InvoiceDate = 1,
        TodaysDate = 2,
        PeriodEndDate = 3,
        PriorPeriodEndDate = 4,
        MonthEndDate = 5,
        PriorMonthEndDate = 6,
        CustomDate = 7,
        CurrentMonthBegin = PriorMonthEndDate,
        CurrentMonthEnd = MonthEndDate,
        PeriodBeginDate = PriorPeriodEndDate,
        Today = TodaysDate,
        Yesterday = 12,
    }

    /// <summary>
    /// AccessSucceeded equals Open (1); Closed, Expired and Killed stay distinct.
    /// </summary>
    public enum UserSessionStatus 
    {
        Open = 1,
        Closed = 2,
        Expired = 3,
        Killed = 4,
        AccessSucceeded = Open,
    }

    /// <summary>
    /// Twelve ordinals, each equal to its position, so casting any int from 1 to 12 gives a named
    /// member, while 0 and 13 or more are undefined.
    /// </summary>
    public enum YearlyPlace
    {
        First = 1,
        Second = 2,
        Third = 3,
        Fourth = 4,
        Fifth = 5,
        Sixth = 6,
        Seventh = 7,
        Eighth = 8,
        Ninth = 9,
        Tenth = 10,
        Eleventh = 11,
        Twelfth = 12,
    }
}
