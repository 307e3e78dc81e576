using System;
using System.Drawing;

namespace TelveTro.Common
{
    /// <summary>
    /// Used to notify an interested party that an image should be loaded.
    /// </summary>
    public class LoadImageEventArgs : EventArgs
    {
        /// <summary>
        /// The name of the image we want to load. This is not a file name, but some name usable to identify the image. It is case insensitive.
        /// </summary>
        private string _imageName;

        /// <summary>
        /// Specifies whether the player is interested in hi-res or not.
        /// </summary>
        private ResourceLoader.ImageTypes _imageTypes;

        /// <summary>
        /// The image that was loaded by the event handler.
        /// </summary>
        private Image _image;

        /// <summary>
        /// The image name is a case-insensitive identifier, not a file name; the image itself
        /// starts null until a handler sets it.
        /// </summary>
        public LoadImageEventArgs(string imageName, ResourceLoader.ImageTypes imageTypes)
        {
            _imageName = imageName;
            _imageTypes = imageTypes;
        }

        public string ImageName
        {
            get { return _imageName; }
        }

        public ResourceLoader.ImageTypes ImageTypes
        {
            get { return _imageTypes; }
        }

        /// <summary>
        /// Here the loader assigns the image it loaded
        /// </summary>
        public Image Image
        {
            // A null value after raising the event means no handler loaded the image.
            get { return _image; }
            set { _image = value; }
        }
    }
}
