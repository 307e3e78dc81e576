/*
 * Loads and saves a picture as raw bytes in a DataSet column, finding the column and the row
 * through the control's Image data binding. The binding must point at a BindingSource whose
 * DataSource is a DataSet. The field name comes from the binding member, and the row comes from
 * the BindingSource's current item. ImageData holds the bytes last loaded or assigned. SaveImage
 * writes those bytes back, or a one-byte placeholder that LoadImage reads as no image.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace TelveTro.Common.Controls
{
    public class AutoPictureBox : PictureBox
    {
        /// <summary>
        /// Kept alongside Image because SaveImage writes these bytes, not the displayed image, back
        /// to the row.
        /// </summary>
        private byte[] _imageData;

        public AutoPictureBox()
            : base()
        {
        }

        public byte[] ImageData
        {
            get
            {
                return _imageData;
            }
            set
            {
                _imageData = value;
            }
        }

        public void LoadImage()
        {
            DataRow drow = CurrentRow();
            if (drow != null)
            {
                string fieldName = FieldName();
                if (fieldName != null)
                {
                    try
                    {
                        // Cleared first, so a row without picture data shows nothing instead of
                        // the previous row's image.
                        Image = null;
                        if ((drow[fieldName] != null) && !(drow[fieldName] is DBNull))
                        {
                            ImageData = (byte[])drow[fieldName];
                            // A length of one or less is the placeholder SaveImage writes for no
                            // picture, so it is not decoded.
                            if (ImageData.Length > 1)
                            {
                                // The stream stays open because an image that GDI+ reads from a
                                // stream needs that stream for the image's lifetime.
                                var strm = new MemoryStream(ImageData);
                                Image = (Bitmap)Image.FromStream(strm);

                            }
                            else
                            {
                                ImageData = null;
                            }
                        }
                    }
                    catch
                    {
                        // Any failure, such as a column that is not a byte array or undecodable
                        // data, leaves the box empty with no stored bytes.
                        Image = null;
                        ImageData = null;
                    }
                }
            }
        }

        public void SaveImage()
        {
            DataRow drow = CurrentRow();
            if (drow != null)
            {
                string fieldName = FieldName();
                if (fieldName != null)
                {
                    if ((Image != null) && !Image.Size.IsEmpty && ImageData != null)
                    {
                        drow[fieldName] = ImageData;
                    }
                    else
                    {
                        // A single zero byte stands for no picture; LoadImage maps any array of
                        // length one or less back to an empty box.
                        var emptyByteArray = new byte[1];
                        emptyByteArray[0] = 0;
                        drow[fieldName] = emptyByteArray;
                    }
                }
            }
        }

        private string FieldName()
        {
            foreach(Binding b in DataBindings)
            {
                if(b.PropertyName == "Image")
                {
                    BindingMemberInfo bm = b.BindingMemberInfo;
                    // BindingField is the column part of the binding member, so a member such as
                    // "Photos.Picture" yields "Picture".
                    return bm.BindingField;
                }
            }
            return null;
        }

        /// <summary>
        /// Yields the row at the binding's current position; null
        /// when the first binding is not the Image one or any link is missing.
        /// </summary>
        private DataRow CurrentRow()
        {
            foreach (Binding b in DataBindings)
            {
                if (b.PropertyName != "Image")
                {
                    break;
                }

                var bindingSource = b.DataSource as BindingSource;
                if ((bindingSource == null) || (bindingSource.Count <= 0))
                {
                    break;
                }

                var ds = bindingSource.DataSource as DataSet;
                if (ds == null)
                {
                    break;
                }

                // This lookup only confirms that DataMember names a table in the DataSet; the
                // returned row comes from Current.
                DataTable dt = ds.Tables[bindingSource.DataMember];
                if (dt == null)
                {
                    break;
                }

                var rowView = bindingSource.Current as DataRowView;
                if (rowView == null)
                {
                    break;
                }

                return rowView.Row;
            }
            return null;
        }

    }
}
