/*
 * Wraps a fixed 512-byte license record, read from a file or copied from a byte array, and exposes
 * its fixed-width ASCII fields as typed properties. Each property decodes its field from the
 * shared raw buffer on every read, using the offset and length constants declared at the top.
 * Construction runs CheckLicense once and keeps the result in Valid: a copy of the supplied key is
 * permuted by a value stored in the record, then two text sections of the record are XOR-compared
 * with encoded copies stored further on. The properties do not consult Valid, so decoding works
 * whatever it says.
 */
using System.Globalization;

namespace TelveTro.Common.License
{
    using System;
    using System.IO;
    using System.Text;

    public class ZenlelixLicense
    {
        /// <summary>
        /// Field widths in bytes, each paired with an offset below; for example, city starts at 100
        /// and takes 20 bytes, ending where state begins at 120.
        /// </summary>
        private const int _licFirmNameLen = 40;
        private const int _licPersonNameLen = 30;

        private const int _licStrLen = 30;
        private const int _licCityLen = 20;
        private const int _licStateLen = 2;
        private const int _licZipLen = 5;
        private const int _licExtLen = 5;
        private const int _licPhoneLen = 12;
        private const int _licNetCodeLen = 3;
        private const int _licPermLen = 2;
        private const int _licCodeLen = 145;
        private const int _licZip2Len = 4;
        private const int _licExpDateLen = 6;

        private const int _licIsPayGoLen = 1;
        private const int _licTBTimeKeepersLen = 2;
        private const int _licCBSNetLen = 1;
        private const int _licExtraKeyLen = 6;
        private const int _licExtraCBSStuffLen = 1;
        private const int _licOMSTBExpandedLen = 1;
        private const int _licPrevProdLen = 20;
        private const int _licAddlKeyLen = 42;
        private const int _licCode2Len = 101;
        private const int _licNewSigLen = 4;
        private const int _licStrSfxLen = 10;
        private const int _licCBStufLen = 2;
        private const int _licCBS_MICRLen = 1;
        private const int _licNonFunctionalLicLen = 1;
        private const int _licUnitsLen = 6;
        private const int _licCltSrvrPrcSolLen = 1;
        private const int _licNetworkTierLen = 2;
        private const int _licPaidVersionLen = 6;
        private const int _licPaidVersionExLen = 2;
        private const int _licPortalLen = 1;
        private const int _licGracePeriodLen = 2;

        /// <summary>
        /// Byte offsets into the record. Some share bytes: both paid-version offsets are 316, the
        /// paid-version suffix at 333 lies inside the previous-product field, and the
        /// terminal-server flag and portal at 353 and 355 lie inside the additional-key field.
        /// </summary>
        private const int _licFirmNameIndex = 0;
        private const int _licPersonNameIndex = 40;
        private const int _licStrIndex = 70;
        private const int _licCityIndex = 100;
        private const int _licStateIndex = 120;
        private const int _licZipIndex = 122;
        private const int _licExtIndex = 127;
        private const int _licPhoneIndex = 132;
        private const int _licNetCodeIndex = 144;
        private const int _licPermIndex = 147;
        private const int _licCodeIndex = 149;
        private const int _licZip2Index = 294;
        private const int _licExpDateIndex = 298;
        private const int _licIsPayGoIndex = 304;
        private const int _licTBTimeKeepersIndex = 305;
        private const int _licCBSNetIndex = 307;
        private const int _licExtraKeyIndex = 308;
        private const int _licExtraCBSStuffIndex = 314;
        private const int _licOMSTBExpandedIndex = 315;
        private const int _licPdVersionIndex = 316;
        private const int _licCBS_MICRIndex = 322;
        private const int _licNonFunctionalLicIndex = 323;
        private const int _licUnitsIndex = 324;
        private const int _licCltSrvrPrcSolIndex = 330;
        private const int _licNetworkTierIndex = 331;
        private const int _licPrevProdIndex = 333;
        private const int _licAddlKeyIndex = 353;

        private const int _licTerminalServerIndex = 353;

        private const int _licCode2Index = 395;
        private const int _licNewSignatureIndex = 496;
        private const int _licStreetSfxIndex = 500;
        private const int _licCBStuffIndex = 510;

        private const int _licPaidVersionIndex = 316;
        private const int _licPaidVersionExIndex = 333;
        private const int _licPortalIndex = 355;
        private const int _licGracePeriodIndex = 357;

        /// <summary>
        /// A key length of 7 gives 7! = 5040 orderings, matching _permuteMod, so every permutation
        /// index from 0 to 5039 names one ordering of the key.
        /// </summary>
        private const int _ZENLELIXEncryptKeyLen = 7;
        /// <summary>
        /// Expiration text equal to this means no expiry; ExpirationDate then returns
        /// NoExpirationDate.
        /// </summary>
        private const int _ZENLELIXLicNoExpDt = 999999;

        /// <summary>
        /// Either text anywhere in the firm name, in any case, marks the license as a demo.
        /// </summary>
        private const string _demoStr0 = "DEMONSTRATION";
        private const string _demoStr1 = "TRIAL SYSTEM";

        // Message threshold
        private const int _licMsgThresh = 10;

        // # of bytes in a license file
        private const int _licFileLength = 512;

        // # of key permutations
        private const int _permuteMod = 5040;

        // Min # of unique characters in name, we can't live w/o that
        private const int _minUniques = 4;

        public const int UnlimitedUnits = (int)CommonLicenseConstants.LicenseType.Unlimited;// 0;
        public const int UnlimitedSeats = (int)CommonLicenseConstants.LicenseType.Unlimited;// 0;

        /// <summary>
        /// Sentinel for undated licenses; IsExpiring compares against it, and Expired and
        /// DaysToExpiration treat it as a far-off date.
        /// </summary>
        public static readonly DateTime NoExpirationDate = new DateTime(9999, 9, 9);

        private bool _validLicense;
        /// <summary>
        /// Fixed at 512 bytes, so a shorter file or array leaves the remaining bytes zero.
        /// RawLicenseData hands out this same buffer, so writes through it change what every
        /// property reads.
        /// </summary>
        private readonly byte[] _rawLicenseData = new byte[_licFileLength];

        public byte[] RawLicenseData
        {
            get
            {
                return _rawLicenseData;
            }
        }

        public bool Valid
        {
            get
            {
                return _validLicense;
            }
        }

        /// <summary>
        /// Has this product been installed unlicensed, so it's using the trial data files?
        /// </summary>
        public bool Demo
        {
            get
            {
                string fullName = FirmName;
                return fullName.IndexOf(_demoStr0, StringComparison.OrdinalIgnoreCase) != -1 ||
                        fullName.IndexOf(_demoStr1, StringComparison.OrdinalIgnoreCase) != -1;
            }
        }

        public bool TerminalServer
        {
            get
            {
                // Only an uppercase X in byte 353 counts as a terminal-server license.
                string terminalServerString = ConvertBytesToString(_rawLicenseData, _licTerminalServerIndex, 1);
                return terminalServerString == "X";
            }
        }

        public int FirmId
        {
            get
            {
                // The six-byte field at 308 is trimmed and parsed; blank or non-numeric text makes
                // Convert.ToInt32 throw.
                string str = ConvertBytesToString(_rawLicenseData, _licExtraKeyIndex, _licExtraKeyLen).Trim();
                return Convert.ToInt32(str, CultureInfo.InvariantCulture);
            }
        }

        public string FirmName
        {
            get
            {
                return ConvertBytesToString(_rawLicenseData, _licFirmNameIndex, _licFirmNameLen).Trim();
            }
        }

        public string LicenseeName
        {
            get
            {
                return ConvertBytesToString(_rawLicenseData, _licPersonNameIndex, _licPersonNameLen).Trim();
            }
        }

        public string FirmAddress
        {
            get
            {
                // Street and suffix are joined before trimming, so padding at the end of the
                // 30-byte street stays between them.
                return StringFormatter.Format("{0}{1}", new[] { ConvertBytesToString(_rawLicenseData, _licStrIndex, _licStrLen), ConvertBytesToString(_rawLicenseData, _licStreetSfxIndex, _licStrSfxLen) }).Trim();
            }
        }

        public virtual string FirmCityAddressLine
        {
            get
            {
                // Separators appear only between non-empty parts: city C, state S, zip Z and
                // extension E give "C, S Z-E", and the extension shows only with a zip.
                StringBuilder builder = new StringBuilder(this.City);
                if (this.State.Length > 0)
                {
                    if (builder.Length > 0)
                    {
                        builder.Append(", ");
                    }
                    builder.Append(this.State);
                }
                if (this.ZipCode.Length > 0)
                {
                    if (builder.Length > 0)
                    {
                        builder.Append(" ");
                    }
                    builder.Append(this.ZipCode);
                    if (this.ZipCodeExtension.Length > 0)
                    {
                        builder.Append("-");
                        builder.Append(this.ZipCodeExtension);
                    }
                }
                return builder.ToString();
            }
        }

        public string City
        {
            get
            {
                return ConvertBytesToString(_rawLicenseData, _licCityIndex, _licCityLen).Trim();
            }
        }

        public string State
        {
            get
            {
                return ConvertBytesToString(_rawLicenseData, _licStateIndex, _licStateLen).Trim();
            }
        }

        public string ZipCode
        {
            get
            {
                // Reads 10 bytes, the zip plus the 5-byte area at 127. ASCII decoding turns bytes
                // above 0x7F, such as the 0xFF filler CheckLicense tests for, into '?', which the
                // trim removes along with spaces.
                return ConvertBytesToString(_rawLicenseData, _licZipIndex, _licZipLen + _licExtLen).Trim(new[] { ' ', '?' });
            }
        }

        // PhoneNumber
        public string PhoneNumber
        {
            get
            {
                return ConvertBytesToString(_rawLicenseData, _licPhoneIndex, _licPhoneLen).Trim();
            }
        }

        // ZipCodeExtension
        public string ZipCodeExtension
        {
            get
            {
                return ConvertBytesToString(_rawLicenseData, _licZip2Index, _licZip2Len).Trim();
            }
        }

        public DateTime ExpirationDate
        {
            get
            {
                // The field is month, day and two-digit year as text, with 999999 meaning no
                // expiry. Years above 90 map to 19xx and the rest to 20xx, so 95 gives 1995 and 90
                // gives 2090; an out-of-range month or day makes the DateTime constructor throw.
                if (ConvertBytesToString(_rawLicenseData, _licExpDateIndex, _licExpDateLen) == _ZENLELIXLicNoExpDt.ToString(CultureInfo.InvariantCulture))
                {
                    return NoExpirationDate;
                }
                else
                {
                    int nMonth = Convert.ToInt16(ConvertBytesToString(_rawLicenseData, _licExpDateIndex, 2), CultureInfo.InvariantCulture);
                    int nDay = Convert.ToInt16(ConvertBytesToString(_rawLicenseData, _licExpDateIndex + 2, 2), CultureInfo.InvariantCulture);
                    short nYear = Convert.ToInt16(ConvertBytesToString(_rawLicenseData, _licExpDateIndex + 4, 2), CultureInfo.InvariantCulture);
                    if (nYear > 90)
                    {
                        nYear += 1900;
                    }
                    else
                    {
                        nYear += 2000;
                    }
                    return new DateTime(nYear, nMonth, nDay);
                }
            }
        }

        public bool IsExpiring
        {
            get
            {
                return this.ExpirationDate != NoExpirationDate;
            }
        }

        public bool Expired
        {
            get
            {
                // Only dates are compared, so the license still counts on its expiration day and
                // is expired from the next day.
                if (DateTime.Today > this.ExpirationDate)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public int DaysToExpiration
        {
            get
            {
                // Negative once expired; an undated license counts the days to the sentinel.
                return (this.ExpirationDate - DateTime.Today).Days;
            }
        }

        public int Units
        {
            get
            {
                // Spaces become zeros before parsing, so an all-blank field reads 0 but "  12  "
                // reads 1200.
                string str = ConvertBytesToString(_rawLicenseData, _licUnitsIndex, _licUnitsLen).Replace(" ", "0");
                return Convert.ToInt32(str, CultureInfo.InvariantCulture);
            }
        }

        public int Seats
        {
            get
            {
                // Two base-62 characters at 331; for example, "1A" gives 72 seats.
                string str = ConvertBytesToString(_rawLicenseData, _licNetworkTierIndex, _licNetworkTierLen);
                return Base62.ConvertToInt(str);
            }
        }

        public Version PaidVersion
        {
            get
            {
                // Six digits at 316 plus a two-digit suffix at 333 form eight digits split 4/2/2.
                // A suffix that isn't two digits becomes "01", so "010203" with suffix "x9" gives
                // 01020301, which is version 102.3.1.
                string strEx = ConvertBytesToString(_rawLicenseData, _licPaidVersionExIndex, _licPaidVersionExLen);
                string str = ConvertBytesToString(_rawLicenseData, _licPaidVersionIndex, _licPaidVersionLen);
                if (strEx.Length == _licPaidVersionExLen)
                {
                    //Values are not always initialized.
                    if (!(Char.IsDigit(strEx, 0) && Char.IsDigit(strEx[1])))
                    {
                        strEx = "01";
                    }
                }
                str += strEx;
                int major = Convert.ToInt32(str.Substring(0, 4), CultureInfo.InvariantCulture);
                int minor = Convert.ToInt32(str.Substring(4, 2), CultureInfo.InvariantCulture);
                int build = Convert.ToInt32(str.Substring(6, 2), CultureInfo.InvariantCulture);
                return new Version(major, minor, build);
            }
        }

        public Version PaidVersionLegacy
        {
            get
            {
                // The same six digits split 2/2/2, so "010203" gives 1.2.3; IsExpired uses this
                // form when PaidVersion's major is below 100.
                string str = ConvertBytesToString(_rawLicenseData, _licPaidVersionIndex, _licPaidVersionLen);
                int major = Convert.ToInt32(str.Substring(0, 2), CultureInfo.InvariantCulture);
                int minor = Convert.ToInt32(str.Substring(2, 2), CultureInfo.InvariantCulture);
                int build = Convert.ToInt32(str.Substring(4, 2), CultureInfo.InvariantCulture);
                return new Version(major, minor, build);
            }
        }

        public string GracePeriod
        {
            get
            {
                // Returned as the raw two characters, unparsed.
                return ConvertBytesToString(_rawLicenseData, _licGracePeriodIndex, _licGracePeriodLen);
            }
        }

        public bool Portal
        {
            get
            {
                // Only the character 1 at 355 marks a portal license.
                string str = ConvertBytesToString(_rawLicenseData, _licPortalIndex, _licPortalLen);
                if (str.Equals(@"1", StringComparison.Ordinal))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        [System.CLSCompliant(false)]
        public ZenlelixLicense(string licenseFileName, sbyte[] encryptionCode)
        {
            // Opened read-only with shared reading; one Read call fills the buffer with up to 512
            // bytes, and the key check runs on whatever was read.
            using (FileStream licenseFileStream = new FileStream(licenseFileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                licenseFileStream.Read(_rawLicenseData, 0, _licFileLength);
                licenseFileStream.Close();
            }
            _validLicense = this.CheckLicense(encryptionCode);
        }

        [System.CLSCompliant(false)]
        public ZenlelixLicense(byte[] rawLicenseData, sbyte[] encryptionCode)
        {
            // Copied into the fixed buffer, so later changes to the caller's array don't reach
            // this license; an array longer than 512 bytes makes CopyTo throw.
            rawLicenseData.CopyTo(_rawLicenseData, 0);
            _validLicense = this.CheckLicense(encryptionCode);
        }

        private static string ConvertBytesToString(byte[] RawData, int StartIndex, int Length)
        {
            ASCIIEncoding Ascii = new ASCIIEncoding();
            return Ascii.GetString(RawData, StartIndex, Length);
        }

        /// <summary>
        /// UniqueOK runs first and short-circuits. The section 0..144 must match the encoded block
        /// at 149. The section 294..394 is matched against 395 only when the five bytes 127..131
        /// are all 0xFF; otherwise that part is skipped.
        /// </summary>
        private bool CheckLicense(sbyte[] EncryptionKey)
        {
            sbyte[] PermedKey = new sbyte[_ZENLELIXEncryptKeyLen];
            int usIdx;
            bool allExtendedZipBytesSet;

            // The 16-bit value at 147, read in machine byte order and taken modulo 5040, chooses
            // which ordering of a copy of the key is used; the caller's key array is left
            // unchanged.
            ushort usMod = BitConverter.ToUInt16(this._rawLicenseData, _licPermIndex);

            EncryptionKey.CopyTo(PermedKey, 0);

            usIdx = usMod % _permuteMod;
            PermKey(ref PermedKey, usIdx);

            allExtendedZipBytesSet = true;

            for (int i = _licExtIndex; i < _licPhoneIndex; i += 1)
            {
                if (this._rawLicenseData[i] != 0xFF)
                {
                    allExtendedZipBytesSet = false;
                    break;
                }
            }

            byte[] Section1 = new byte[_licCodeLen];
            byte[] Field1 = new byte[_licCodeLen];
            byte[] Section2 = new byte[_licCode2Len];
            byte[] Field2 = new byte[_licCode2Len];

            Array.Copy(this._rawLicenseData, _licFirmNameIndex, Section1, 0, _licCodeLen);
            Array.Copy(this._rawLicenseData, _licCodeIndex, Field1, 0, _licCodeLen);
            Array.Copy(this._rawLicenseData, _licZip2Index, Section2, 0, _licCode2Len);
            Array.Copy(this._rawLicenseData, _licCode2Index, Field2, 0, _licCode2Len);

            return this.UniqueOK() &&
                    Decode(Section1, _licCodeLen, Field1, PermedKey) &&
                    (!allExtendedZipBytesSet || Decode(Section2, _licCode2Len, Field2, PermedKey));
        }

        /// <summary>
        /// Scans bytes 0..146, everything before the permutation value, and succeeds at the fourth
        /// distinct non-space byte. For example, "AAAB CD" passes at D, while text with only three
        /// distinct letters fails unless later bytes add a fourth.
        /// </summary>
        private bool UniqueOK()
        {
            byte[] UniqList = new byte[_licPermIndex];

            int NumUniqs = 0;
            int nIdx = 0;

            for (int i = 0; i < _licPermIndex; i += 1)
            {
                if (Unique(this._rawLicenseData[nIdx], UniqList, NumUniqs))
                {
                    UniqList[NumUniqs++] = this._rawLicenseData[nIdx];
                    if (NumUniqs >= _minUniques)
                    {
                        return true;
                    }
                }
                nIdx += 1;
            }
            return false;
        }

        /// <summary>
        /// Spaces never count; otherwise the byte is unique if none of the first NumUniqs entries
        /// equals it.
        /// </summary>
        private static bool Unique(byte ch, byte[] UniqList, int NumUniqs)
        {
            int i = 0;

            if (ch == ' ')
            {
                return false;
            }

            while (NumUniqs-- > 0)
            {
                if (ch == UniqList[i++])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Spaces in the field are skipped without using a key or code byte. Every other byte,
        /// XORed with the next key byte, must equal the next code byte, and the key index cycles
        /// from 0 to 6; for example, field "A B" expects code 'A'^k0 then 'B'^k1. The casts and %
        /// 256 keep only the low eight bits on both sides, so the test is byte equality.
        /// </summary>
        private static bool Decode(byte[] Field, int nFldLen, byte[] Code, sbyte[] Key)
        {
            int i;
            int nIdx;
            sbyte cpLic;
            sbyte cpIn;
            int nKeyIdx;

            i = 0;
            nKeyIdx = 0;

            for (nIdx = 0; nIdx < nFldLen; nIdx += 1)
            {
                if (Field[nIdx] != ' ')
                {
                    cpLic = unchecked((sbyte)((Field[nIdx] ^ Key[nKeyIdx]) % 256));
                    cpIn = unchecked((sbyte)Code[i++]);
                    if (cpIn != cpLic)
                    {
                        return false;
                    }
                    nKeyIdx = (nKeyIdx + 1) % _ZENLELIXEncryptKeyLen;
                }
            }
            return true;
        }

        /// <summary>
        /// Reads usIdx in factorial base: at each position, usIdx / (remaining-1)! picks which
        /// later key byte moves to the front, shifting the bytes it passes right by one. For
        /// example, 721 = 1*720 + 1*1 swaps bytes 0 and 1, then bytes 5 and 6. Indices below 5040
        /// keep every pick inside the key.
        /// </summary>
        private static void PermKey(ref sbyte[] Key, int usIdx)
        {
            int i = _ZENLELIXEncryptKeyLen;
            int ulOffset = 0;
            while (i > 1)
            {
                int ulTest = Factorial(i - 1);
                int ulPerm = usIdx / ulTest;
                if (ulPerm != 0)
                {
                    sbyte cTmp = Key[ulPerm + ulOffset];
                    sbyte[] ctTmp = new sbyte[ulPerm];
                    Array.Copy(Key, ulOffset, ctTmp, 0, ulPerm);
                    Array.Copy(ctTmp, 0, Key, ulOffset + 1, ulPerm);
                    Key[ulOffset] = cTmp;
                }
                ulOffset += 1;
                i -= 1;
                usIdx -= ulTest * ulPerm;
            }
        }

        /// <summary>
        /// Returns 1 for N up to 1; PermKey calls it with 6 down to 1, so the result is at most
        /// 720.
        /// </summary>
        private static int Factorial(int N)
        {
            int r = 1;
            while (N > 1)
            {
                r *= N--;
            }
            return r;
        }
    }
}
