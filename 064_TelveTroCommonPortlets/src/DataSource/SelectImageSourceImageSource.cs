using System.Linq;
using System.IO;

namespace TelveTro.Common.Portlets.DataSource
{
    /// <summary>
    /// Provides the SelectImageSource dialog's background image
    /// </summary>
    public class SelectImageSourceImageSource
    {
        //singleton instance
        private static SelectImageSourceImageSource _instance = new SelectImageSourceImageSource();

        //the images directory within the portlets directory
        private string _imagesDirectory;
        
        //name of the background image
        private readonly string _selectImageSourceBackgroundImageName = "SelectImageSourceBackgroundImage.jpg";

        //the name and path of the background image
        private string _selectImageSourceBackgroundImage;
        
        //name of the image source image
        private readonly string _selectImageSourceImageName = "SelectImageSourceImage.png";
        
        //the name and path of the image source image
        private string _selectImageSourceImage;

        //private constructor for this singleton class
        private SelectImageSourceImageSource()
        {
            //create the portlets directory, if it's not there
            _imagesDirectory = Path.Combine(AppConfigFile.LocalUserAppDataPath, PortletStrings.PortletsSubdirectory);
            // Creating the directory here means the image getters below only need to check for the
            // file.
            if (!Directory.Exists(_imagesDirectory))
                Directory.CreateDirectory(_imagesDirectory);
        }

        //returns the singleton instance
        public static SelectImageSourceImageSource Instance
        {
            get { return _instance; }
        }


        //returns the name and path of the background image (to use for the dialog)
        //copies the background image from the embedded resource to the local directory if it doesn't exist
        public string SelectImageSourceBackgroundImage
        {
            get
            {
                if (_selectImageSourceBackgroundImage == null)
                {
                    _selectImageSourceBackgroundImage = Path.Combine(_imagesDirectory, _selectImageSourceBackgroundImageName);
                    // Only a missing file is written; an image already on disk is never replaced
                    // from the resource.
                    if (!File.Exists(_selectImageSourceBackgroundImage))
                        Properties.Resources.HtmlBackground.Save(_selectImageSourceBackgroundImage);
                }
                return _selectImageSourceBackgroundImage;
            }
        }

        //returns the name and path of the image source image
        //copies the image from the embedded resource to the local directory if it doesn't exist
        public string ImageSource
        {
            // The path is cached after the first read, so the resource is saved at most once per
            // process.
            get
            {
                if (_selectImageSourceImage == null)
                {
                    _selectImageSourceImage = Path.Combine(_imagesDirectory, _selectImageSourceImageName);
                    // Save with no format argument writes the bitmap's own raw format, whatever
                    // the file extension says.
                    if (!File.Exists(_selectImageSourceImage))
                        Properties.Resources.InsertImageSource16x16.Save(_selectImageSourceImage);
                }
                return _selectImageSourceImage;
            }
        }
    }
}
