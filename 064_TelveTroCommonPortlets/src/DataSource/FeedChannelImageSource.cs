/*
 * Exposes fixed feed-display images, kept as embedded resources, as file paths inside the same
 * per-user portlets directory that the favicon cache uses. One instance is built when the type
 * initializes, and its constructor makes sure the directory exists. Every property follows one
 * pattern. On first read it joins the directory with a fixed file name and writes the resource to
 * disk only if no file is there yet. It then caches the path, and every later read returns the
 * cached string without touching the disk.
 */
using TelveTro.Common.Portlets;
using TelveTro.Common.Portlets.Properties;
using System.IO;

namespace TelveTro.Common.Portlets.DataSource
{
    public class FeedChannelImageSource
    {
        /// <summary>
        /// Created during type initialization, so the directory exists before any property can be
        /// read.
        /// </summary>
        private static FeedChannelImageSource _instance = new FeedChannelImageSource();

        /// <summary>
        /// Set once by the constructor and joined with each fixed name below.
        /// </summary>
        private string _imagesDirectory;
        /// <summary>
        /// Cached full paths, each null until its property is first read and never reset
        /// afterwards.
        /// </summary>
        private string _feedBackgroundImage;
        private string _feedImage;
        private string _collapsedContentsImage;
        private string _expandedContentsImage;

        private string _enclosureCommentsImage;
        private string _enclosureAudioImage;
        private string _enclosureVideoImage;
        private string _enclosurePictureImage;
        private string _enclosureImage;

        /// <summary>
        /// Fixed file names inside the directory. Renaming one makes the next first read write a
        /// new file under the new name; the file under the old name stays on disk.
        /// </summary>
        private readonly string _feedBackgroundImageName = "FeedBackgroundImage.jpg";
        private readonly string _feedImageName = "FeedImage.png";
        private readonly string _collapsedContentsImageName = "FeedContentsCollapsed.jpg";
        private readonly string _expandedContentsImageName = "FeedContentsExpanded.jpg";

        /// <summary>
        /// The enclosure names follow the same rule, each paired with its own resource and property
        /// below.
        /// </summary>
        private readonly string _enclosureCommentsImageName = "FeedEnclosureComments.png";
        private readonly string _enclosureAudioImageName = "FeedEnclosureAudio.png";
        private readonly string _enclosureVideoImageName = "FeedEnclosureVideo.png";
        private readonly string _enclosurePictureImageName = "FeedEnclosurePicture.png";
        private readonly string _enclosureImageName = "FeedEnclosure.png";

        /// <summary>
        /// Private, so the static field holds the only instance. Creating the directory here lets
        /// every property save into it without checking again.
        /// </summary>
        private FeedChannelImageSource()
        {
            _imagesDirectory = System.IO.Path.Combine(AppConfigFile.LocalUserAppDataPath, PortletStrings.PortletsSubdirectory);
            if (System.IO.Directory.Exists(_imagesDirectory) == false)
            {
                System.IO.Directory.CreateDirectory(_imagesDirectory);
            }
        }

        public static FeedChannelImageSource Instance
        {
            get
            {
                return _instance;
            }
        }

        public string FeedBackgroundImage
        {
            get
            {
                // The null check limits the disk work to one time per process. A file left from an
                // earlier run is reused as is, so a changed resource image is not written over it.
                if (_feedBackgroundImage == null)
                {
                    _feedBackgroundImage = System.IO.Path.Combine(_imagesDirectory, _feedBackgroundImageName);
                    // Existence is checked only on this first read; later reads return the cached
                    // path even if the file has since been removed.
                    if (File.Exists(_feedBackgroundImage) == false)
                    {
                        Resources.HtmlBackground.Save(_feedBackgroundImage);
                    }
                }
                return _feedBackgroundImage;
            }
        }

        public string FeedImage
        {
            get
            {
                // Same pattern as above, writing the 16x16 feed resource to FeedImage.png on first
                // read.
                if (_feedImage == null)
                {
                    _feedImage = System.IO.Path.Combine(_imagesDirectory, _feedImageName);
                    if (System.IO.File.Exists(_feedImage) == false)
                    {
                        Resources.FeedImage16x16.Save(_feedImage);
                    }
                }
                return _feedImage;
            }
        }

        public string CollapsedContentsImage
        {
            get
            {
                // The collapsed and expanded images are two separate files, each written
                // independently the first time its own property is read.
                if (_collapsedContentsImage == null)
                {
                    _collapsedContentsImage = System.IO.Path.Combine(_imagesDirectory, _collapsedContentsImageName);
                    if (System.IO.File.Exists(_collapsedContentsImage) == false)
                    {
                        Resources.FeedContentsCollapsed.Save(_collapsedContentsImage);
                    }
                }
                return _collapsedContentsImage;
            }
        }

        public string ExpandedContentsImage
        {
            get
            {
                // Reading only one of the pair leaves the other file unwritten until its property
                // is also read.
                if (_expandedContentsImage == null)
                {
                    _expandedContentsImage = System.IO.Path.Combine(_imagesDirectory, _expandedContentsImageName);
                    if (System.IO.File.Exists(_expandedContentsImage) == false)
                    {
                        Resources.FeedContentsExpanded.Save(_expandedContentsImage);
                    }
                }
                return _expandedContentsImage;
            }
        }

        public string EnclosureCommentsImage
        {
            get
            {
                // The enclosure properties each write a different 16x16 resource under their own
                // fixed name, following the same first-read rule.
                if (_enclosureCommentsImage == null)
                {
                    _enclosureCommentsImage = System.IO.Path.Combine(_imagesDirectory, _enclosureCommentsImageName);
                    if (System.IO.File.Exists(_enclosureCommentsImage) == false)
                    {
                        Resources.FeedEnclosureComments16x16.Save(_enclosureCommentsImage);
                    }
                }
                return _enclosureCommentsImage;
            }
        }

        public string EnclosurePictureImage
        {
            get
            {
                // The picture image is written to FeedEnclosurePicture.png only when that file is
                // missing.
                if (_enclosurePictureImage == null)
                {
                    _enclosurePictureImage = System.IO.Path.Combine(_imagesDirectory, _enclosurePictureImageName);
                    if (System.IO.File.Exists(_enclosurePictureImage) == false)
                    {
                        Resources.FeedEnclosurePicture16x16.Save(_enclosurePictureImage);
                    }
                }
                return _enclosurePictureImage;
            }
        }

        public string EnclosureAudioImage
        {
            get
            {
                // The audio image is written to FeedEnclosureAudio.png only when that file is
                // missing.
                if (_enclosureAudioImage == null)
                {
                    _enclosureAudioImage = System.IO.Path.Combine(_imagesDirectory, _enclosureAudioImageName);
                    if (System.IO.File.Exists(_enclosureAudioImage) == false)
                    {
                        Resources.FeedEnclosureAudio16x16.Save(_enclosureAudioImage);
                    }
                }
                return _enclosureAudioImage;
            }
        }

        public string EnclosureVideoImage
        {
            get
            {
                // The video image is written to FeedEnclosureVideo.png only when that file is
                // missing.
                if (_enclosureVideoImage == null)
                {
                    _enclosureVideoImage = System.IO.Path.Combine(_imagesDirectory, _enclosureVideoImageName);
                    if (System.IO.File.Exists(_enclosureVideoImage) == false)
                    {
                        Resources.FeedEnclosureVideo16x16.Save(_enclosureVideoImage);
                    }
                }
                return _enclosureVideoImage;
            }
        }

        public string EnclosureImage
        {
            get
            {
                // The generic enclosure image is kept apart from the typed ones, and its path is
                // cached under its own field.
                if (_enclosureImage == null)
                {
                    _enclosureImage = System.IO.Path.Combine(_imagesDirectory, _enclosureImageName);
                    if (System.IO.File.Exists(_enclosureImage) == false)
                    {
                        Resources.FeedEnclosure16x16.Save(_enclosureImage);
                    }
                }
                return _enclosureImage;
            }
        }
    }
}
