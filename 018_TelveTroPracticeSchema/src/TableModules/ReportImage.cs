/*
 * Keeps report pictures in the ReportImage table once per distinct content. The public
 * GetMatchingReportImageKey serializes a picture to bytes and hashes them with SHA-1 into a
 * 40-character lowercase hex string. It asks the data service for rows with the same byte count
 * and hash, and the private overload compares the full byte arrays; only when none is equal does
 * it allocate a key and insert a new row. GetReportImage goes the other way, loading a row by key
 * and rebuilding an Image from its stored bytes. Column descriptors are built on first use and
 * cached in static fields, so every instance shares them.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using TelveTro.Common;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema.TableModules
{
    public class ReportImage :
        TableModuleBase
    {
        #region Column Descriptors

        /// <summary>
        /// Created on the first read of the property and reused afterwards; the other descriptor
        /// properties follow the same pattern.
        /// </summary>
        private static KeyColumnDescriptor _ReportImageKeyColumnDescriptor;
        public static KeyColumnDescriptor ReportImageKeyColumnDescriptor
        {
            get
            {
                if (_ReportImageKeyColumnDescriptor == null)
                {
                    _ReportImageKeyColumnDescriptor = new KeyColumnDescriptor(
                        ReportImageEntity.ReportImageKey,
                        true,
                        true,
                        true,
                        Entities.ReportImage.Name);
                }
                return _ReportImageKeyColumnDescriptor;
            }
        }

        private static ByteArrayColumnDescriptor _ReportImageColumnDescriptor;
        public static ByteArrayColumnDescriptor ReportImageColumnDescriptor
        {
            get
            {
                if (_ReportImageColumnDescriptor == null)
                {
                    _ReportImageColumnDescriptor = new ByteArrayColumnDescriptor(
                        ReportImageEntity.ReportImage,
                        true,
                        true);
                }
                return _ReportImageColumnDescriptor;
            }
        }

        /// <summary>
        /// Byte count is bounded from 0 to Int32.MaxValue, which covers any array length. It is
        /// stored so lookups can filter on it before touching image bytes.
        /// </summary>
        private static IntegerColumnDescriptor _ByteCountColumnDescriptor;
        public static IntegerColumnDescriptor ByteCountColumnDescriptor
        {
            get
            {
                if (_ByteCountColumnDescriptor == null)
                {
                    _ByteCountColumnDescriptor = new IntegerColumnDescriptor(
                        ReportImageEntity.ByteCount,
                        true,
                        false,
                        0,
                        Int32.MaxValue);
                }
                return _ByteCountColumnDescriptor;
            }
        }

        /// <summary>
        /// Width 40 matches the hash text: SHA-1 yields 20 bytes and GetByteArrayHashCode writes
        /// two hex digits per byte.
        /// </summary>
        private static StringColumnDescriptor _HashCodeColumnDescriptor;
        public static StringColumnDescriptor HashCodeColumnDescriptor
        {
            get
            {
                if (_HashCodeColumnDescriptor == null)
                {
                    _HashCodeColumnDescriptor = new StringColumnDescriptor(
                        ReportImageEntity.HashCode,
                        true,
                        false,
                        40,
                        false,
                        StringColumnDescriptor.Style.AlphaNumeric,
                        CharacterCasing.Normal);
                }
                return _HashCodeColumnDescriptor;
            }
        }

        private static StringColumnDescriptor _FilePathColumnDescriptor;
        public static StringColumnDescriptor FilePathColumnDescriptor
        {
            get
            {
                if (_FilePathColumnDescriptor == null)
                {
                    _FilePathColumnDescriptor = new StringColumnDescriptor(
                        ReportImageEntity.FilePath,
                        false,
                        false,
                        0,
                        true,
                        StringColumnDescriptor.Style.General,
                        CharacterCasing.Normal);
                }
                return _FilePathColumnDescriptor;
            }
        }

        /// <summary>
        /// Holds the four data column descriptors; the key descriptor is exposed on its own and is
        /// not part of this list.
        /// </summary>
        private static ColumnDescriptorCollection _columnDescriptors;
        public override ColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                if (_columnDescriptors == null)
                {
                    _columnDescriptors = new ColumnDescriptorCollection(
                        new IColumnDescriptor[]
                        {
                            ReportImageColumnDescriptor,
                            ByteCountColumnDescriptor,
                            HashCodeColumnDescriptor,
                            FilePathColumnDescriptor
                        });
                }
                return _columnDescriptors;
            }
        }

        #endregion

        #region Construction & Destruction

        public ReportImage(DataSet data, IDataService dataService) :
            base(data, Entities.ReportImage.Name, dataService)
        {
        }

        #endregion

        #region Public Static Methods

        /// <summary>
        /// Returns the key of a stored row whose bytes equal the picture, inserting one when none
        /// exists, so the same picture saved twice yields one key. Returns 0 when the insert fails
        /// and LoggedDataSetError reports it, so callers must treat 0 as no image. file_path is
        /// written only on a new row; an existing match keeps the path it was first saved with.
        /// </summary>
        public static int GetMatchingReportImageKey(IDataService dataService,
            Image picture_image, string file_path)
        {
            using (SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider())
            {
                byte[] image_byte_array = GetByteArrayFromImage(picture_image);
                string image_hash_code = GetByteArrayHashCode(sha1, image_byte_array);
                int report_image_Key = GetMatchingReportImageKey(dataService, image_byte_array,
                    image_hash_code);
                // 0 from the lookup means no stored row had equal bytes.
                if (report_image_Key == 0)
                {
                    report_image_Key = dataService.AllocateUniqueIdentifier(
                        ReportImageEntity.Instance);
                    // GetEmpty supplies a dataset with the table schema, so the new row can be
                    // built and sent through Update.
                    DataSet ds = ReportImageEntity.Instance.GetEmpty();
                    DataTable table = ds.Tables[Entities.ReportImage.Name];
                    DataRow row = table.NewRow();
                    row[ReportImageEntity.ReportImageKey] = report_image_Key;
                    row[ReportImageEntity.ReportImage] = image_byte_array;
                    row[ReportImageEntity.ByteCount] = image_byte_array.Length;
                    row[ReportImageEntity.HashCode] = image_hash_code;
                    row[ReportImageEntity.FilePath] = file_path;
                    table.Rows.Add(row);
                    // If saving fails, the allocated key is dropped and 0 is returned instead.
                    if (TableModuleData.LoggedDataSetError(dataService.Update(ds),
                        "ReportImage.GetMatchingReportImageKey() failed to save a new image."))
                    {
                        return 0;
                    }
                }
                return report_image_Key;
            }
        }

        /// <summary>
        /// Returns null for a key of zero or below without querying, and null when no row has the
        /// key.
        /// </summary>
        public static Image GetReportImage(IDataService dataService, int report_image_KEY)
        {
            Image picture_image = null;
            if (report_image_KEY > 0)
            {
                DataRowCollection rows =
                    dataService.GetByKey(Entities.ReportImage.Name, ReportImageEntity.ReportImageKey,
                        report_image_KEY).Tables[Entities.ReportImage.Name].Rows;
                if (rows.Count > 0)
                {
                    // The MemoryStream stays open because Image.FromStream needs its stream for
                    // the lifetime of the image.
                    picture_image = Image.FromStream(new MemoryStream(
                        (byte[]) rows[0][ReportImageEntity.ReportImage]));
                }
            }
            return picture_image;
        }

        #endregion

        #region Private Static Methods

        /// <summary>
        /// Compares element by element through LINQ SequenceEqual, so arrays of different length
        /// are unequal and a null argument throws.
        /// </summary>
        public static bool ByteArraysAreEqual(byte[] array1, byte[] array2)
        {
            return array1.SequenceEqual(array2);
        }

        private static byte[] GetByteArrayFromImage(Image image)
        {
            MemoryStream stream = new MemoryStream();
            // Metafiles and icons are written out as PNG. Every other picture is encoded in the
            // format it was loaded with, so RawFormat decides the stored encoding.
            if ((image is Metafile) || image.RawFormat.Guid.Equals(ImageFormat.Icon.Guid))
            {
                image.Save(stream, ImageFormat.Png);
            }
            else
            {
                image.Save(stream, image.RawFormat);
            }
            byte[] result = stream.ToArray();
            stream.Close();
            return result;
        }

        /// <summary>
        /// Turns the digest into lowercase hex, two digits per byte, using invariant culture; for
        /// example, bytes 0x0A 0xFF become "0aff". The caller passes the hasher, so one instance
        /// serves a whole call.
        /// </summary>
        public static string GetByteArrayHashCode(SHA1CryptoServiceProvider hasher, byte[] array)
        {
            byte[] hash_bytes = hasher.ComputeHash(array);
            StringBuilder hash = new StringBuilder(40);
            for (int i = 0; i < hash_bytes.Length; ++i)
            {
                hash.Append(hash_bytes[i].ToString("x2", CultureInfo.InvariantCulture));
            }
            return hash.ToString();
        }

        /// <summary>
        /// Narrows candidates in the store by byte count and hash, then compares the full bytes, so
        /// two different images sharing a hash never share a key. Returns the first equal row's
        /// key, or 0 when no row matched or none was equal.
        /// </summary>
        private static int GetMatchingReportImageKey(IDataService dataService, byte[] image_byte_array, string image_hash_code)
        {
            DataRowCollection rows = dataService.Get(Entities.ReportImage.Name,
                    null, NameValuePair.Build(
                    ReportImageEntity.ByteCount, image_byte_array.Length,
                    ReportImageEntity.HashCode, image_hash_code)).Tables[Entities.ReportImage.Name].Rows;
            if (rows.Count > 0)
            {
                foreach (DataRow row in rows)
                {
                    if (ByteArraysAreEqual(image_byte_array, (byte[]) row[ReportImageEntity.ReportImage]))
                    {
                        return (int) row[ReportImageEntity.ReportImageKey];
                    }
                }
            }
            return 0;
        }

        #endregion
    }
}
