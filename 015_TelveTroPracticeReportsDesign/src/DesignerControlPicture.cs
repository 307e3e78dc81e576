/*
 * Exposes a report Picture's appearance settings to the designer's property grid and handles
 * choosing its image file. Most properties forward straight to the Picture object, while the image
 * is also tracked as a file path on the paired ReportControl. When the user edits Image, the
 * nested editor collects the ReportControl of every selected picture. ChooseImage then offers a
 * shared starting path, opens a file dialog through ChooseImageFile, and writes the chosen path to
 * all of them. Clearing the image also clears the stored path, so the Picture and ReportControl
 * stay in step.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using TelveTro.Practice.Reports.CustomLayout;
using TelveTro.Common;
using DataDynamics.ActiveReports;

namespace TelveTro.Practice.Reports.Design
{
    internal class DesignerControlPicture : DesignerControl
    {
        private readonly Picture _arPicture;
        /// <summary>
        /// Kept because the image path lives on the ReportControl, not on the Picture; the nested
        /// editor also reads this private field of each selected instance.
        /// </summary>
        private readonly ReportControl _csPicture;

        internal DesignerControlPicture(Picture arPicture, ReportControl csPicture, LayoutDesigner layoutDesigner)
            : base(arPicture, csPicture, layoutDesigner)
        {
            _arPicture = arPicture;
            _csPicture = csPicture;
        }

        /// <summary>
        /// The null default lets the grid treat an empty picture as unchanged;
        /// ParenthesizePropertyName shows the name in parentheses, which sorts it near the top of
        /// the alphabetical list.
        /// </summary>
        [DefaultValue(null)]
        [Editor(typeof(DesignerImageEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [DesignCategory("Category_Appearance")]
        [DesignDescription("Description_Appearance_Image_Picture")]
        [DesignDisplayName("DisplayName_Image")]
        [ParenthesizePropertyName(true)]
        public Image Image
        {
            get { return _arPicture.Image; }
            set
            {
                _arPicture.Image = value;
                // Tests the Picture's image after assignment, not the incoming value; once no
                // image remains, the stored path is emptied so the ReportControl does not keep
                // pointing at a file the picture no longer shows.
                if (_arPicture.Image == null)
                {
                    _csPicture.ImagePath = string.Empty;
                }
            }
        }

        [DefaultValue(PictureAlignment.Center)]
        [DesignCategory("Category_Appearance")]
        [DesignDescription("Description_Appearance_Alignment_Picture")]
        [DesignDisplayName("DisplayName_Alignment")]
        public PictureAlignment Alignment
        {
            get { return _arPicture.PictureAlignment; }
            set { _arPicture.PictureAlignment = value; }
        }

        /// <summary>
        /// Alpha 0 in this ARGB string makes the default background fully transparent.
        /// </summary>
        [DefaultValue(typeof(Color), "0, 255, 255, 255")]
        [DesignCategory("Category_Appearance")]
        [DesignDescription("Description_Appearance_BackColor_Picture")]
        [DesignDisplayName("DisplayName_BackColor")]
        public Color BackColor
        {
            get { return _arPicture.BackColor; }
            set { _arPicture.BackColor = value; }
        }

        [DefaultValue(typeof(Color), "0, 255, 255, 255")]
        [DesignCategory("Category_Appearance")]
        [DesignDescription("Description_Appearance_LineColor_Picture")]
        [DesignDisplayName("DisplayName_LineColor")]
        public Color LineColor
        {
            get { return _arPicture.LineColor; }
            set { _arPicture.LineColor = value; }
        }

        [DefaultValue(LineStyle.Transparent)]
        [DesignCategory("Category_Appearance")]
        [DesignDescription("Description_Appearance_LineStyle_Picture")]
        [DesignDisplayName("DisplayName_LineStyle")]
        public LineStyle LineStyle
        {
            get { return _arPicture.LineStyle; }
            set { _arPicture.LineStyle = value; }
        }

        [DefaultValue(0f)]
        [TypeConverter(typeof(DesignerFloatTypeConverter))]
        [DesignCategory("Category_Appearance")]
        [DesignDescription("Description_Appearance_LineWeight_Picture")]
        [DesignDisplayName("DisplayName_LineWeight")]
        public float LineWeight
        {
            get { return CustomReportLayout.FloatRound4(_arPicture.LineWeight); }
            // Writes use DesignerLayout.FloatRound4LineWeight, unlike the Line control's explicit
            // 0 to 99 limits, while reads round through CustomReportLayout.FloatRound4.
            set { _arPicture.LineWeight = DesignerLayout.FloatRound4LineWeight(value); }
        }

        [DefaultValue(SizeModes.Clip)]
        [DesignCategory("Category_Appearance")]
        [DesignDescription("Description_Appearance_SizeMode_Picture")]
        [DesignDisplayName("DisplayName_SizeMode")]
        public SizeModes SizeMode
        {
            get { return _arPicture.SizeMode; }
            set { _arPicture.SizeMode = value; }
        }

        #region Designer Image Editor
        /// <summary>
        /// Replaces the grid's standard image editor so that picking an image also records its file
        /// path on every selected picture control.
        /// </summary>
        private class DesignerImageEditor : System.Drawing.Design.ImageEditor
        {
            public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
            {
                var selections = DesignerLayout.GetSelections(context);
                // With no designer selection, the standard ImageEditor behaviour applies and no
                // ReportControl path is touched.
                if (selections == null)
                {
                    return base.EditValue(context, provider, value);
                }
                var imageList = new List<ReportControl>();
                foreach (object selection in selections)
                {
                    // Every selected object must be a DesignerControlPicture; any other type in
                    // the selection makes this cast throw.
                    imageList.Add(((DesignerControlPicture)selection)._csPicture);
                }
                Image chosenImage;
                // If the dialog is cancelled, the original value goes back to the grid, so the
                // property is left unchanged.
                return ChooseImage(imageList, out chosenImage) ? chosenImage : value;
            }
        }
        #endregion

        /// <summary>
        /// Returns true and the loaded image only when the user picks a file; in that case every
        /// control in the list gets the same ImagePath.
        /// </summary>
        internal static bool ChooseImage(List<ReportControl> imageList, out Image chosenImage)
        {
            string imagePath = null;
            foreach (ReportControl control in imageList)
            {
                string tempPath = CustomReportImage.GetValidImagePath(control);
                // The dialog opens at a file only when all controls agree: paths "a.png" and
                // "a.png" keep "a.png", but "a.png" then "b.png" reset to null and stop the scan.
                // An empty list also leaves null.
                if (imagePath != null && imagePath != tempPath)
                {
                    imagePath = null;
                    break;
                }
                imagePath = tempPath;
            }
            imagePath = ChooseImageFile(imagePath);
            // ChooseImageFile returns an empty string on cancel and never null, so the length
            // check alone separates a choice from a cancel.
            if (imagePath.Length > 0)
            {
                foreach (ReportControl control in imageList)
                {
                    control.ImagePath = imagePath;
                }
                // The image is loaded only after all paths are set, so a file that fails to load
                // here has already been written to every control.
                chosenImage = Image.FromFile(imagePath);
                return true;
            }
            chosenImage = null;
            return false;
        }

        /// <summary>
        /// Returns the chosen full path, or an empty string when the dialog is not confirmed with
        /// OK; imagePath only seeds the dialog's initial file name.
        /// </summary>
        internal static string ChooseImageFile(string imagePath)
        {
            // Builds three description|pattern pairs for the filter, each description followed by
            // its pattern in parentheses, giving all images, bitmaps and metafiles as the three
            // choices.
            string filter = StringFormatter.Format("{0} ({1})|{1}|{2} ({3})|{3}|{4} ({5})|{5}", 
                                                   DesignStrings.ChooseImageDialog_AllImageFiles,
                                                   "*.bmp;*.gif;*.jpg;*.jpeg;*.png;*.ico;*.emf;*.wmf",
                                                   DesignStrings.ChooseImageDialog_BitmapFiles,
                                                   "*.bmp;*.gif;*.jpg;*.jpeg;*.png;*.ico",
                                                   DesignStrings.ChooseImageDialog_Metafiles,
                                                   "*.emf;*.wmf");
            // The using block disposes the dialog after ShowDialog returns, whichever result it
            // gives.
            using (var openFileDialog = new OpenFileDialog
                                        {
                                            FileName = imagePath,
                                            Filter = filter,
                                            Title = DesignStrings.ChooseImageDialog_ChooseImageFile
                                        })
            {
                return (openFileDialog.ShowDialog() == DialogResult.OK) ? openFileDialog.FileName : string.Empty;
            }
        }
    }
}
