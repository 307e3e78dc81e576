using System.Linq;
using System.Text;
using System.IO;
using System.Globalization;

namespace TelveTro.Common.Portlets.DataSource
{
    /// <summary>
    /// Class for setting up a FeedChannel's style
    /// </summary>
    public class FeedChannelStyleSource
    {
        //singleton instance
        private static FeedChannelStyleSource _instance = new FeedChannelStyleSource();
        
        //this directory contains style sheets and images
        private string _styleDirectory;
        
        //main style for FeedChannel
        //the main div is used to set the style of the entire FeedChannel
        private string _feedStyleSheet;
        
        //creates the style directory for the singleton instance
        private FeedChannelStyleSource()
        {
            // Every singleton in this folder resolves the same portlets subdirectory under the
            // local user app data path, so the style sheet and images sit side by side.
            _styleDirectory = Path.Combine(AppConfigFile.LocalUserAppDataPath, PortletStrings.PortletsSubdirectory);
            // The check avoids a needless create call, and CreateDirectory would also succeed if
            // the folder already exists, so a race between two sources creating it is harmless.
            if (!Directory.Exists(_styleDirectory))
                Directory.CreateDirectory(_styleDirectory);
        }
        //returns the singleton instance
        public static FeedChannelStyleSource Instance
        {
            // The instance is built in the static initializer, so the directory is created the
            // first time any member of this class is touched.
            get { return _instance; }
        }

        //returns the name and path of the style sheet (on the drive) to use for the feedchannel
        //copies the stylesheet from the embedded resource to the local directory if it doesn't exist
        public string FeedChannelStyleSheet
        {
            get
            {
                // The path is cached after the first call, so the file-exists check and the write
                // happen at most once per process.
                if (_feedStyleSheet == null)
                {
                    _feedStyleSheet = Path.Combine(_styleDirectory, "FeedStyleSheet.css");
                    // An existing file is never overwritten, so an edited or stale
                    // FeedStyleSheet.css on disk wins over a newer embedded resource until it is
                    // deleted.
                    if (!File.Exists(_feedStyleSheet))
                        using (StreamWriter writer = File.CreateText(_feedStyleSheet))
                            writer.Write(global::TelveTro.Common.Portlets.Properties.Resources.FeedChannelStyleSheet);
                }
                // The value is a file system path, not a URL, and callers place it into the page
                // themselves.
                return _feedStyleSheet;
            }
        }

        //returns the background style for the main div
        //this style uses a width value that grows as the control is made larger
        //and drops to 0 when the control is 17 px wide or less
        public string BackgroundDivStyle(int widthOfDisplay)
        {
            // Unlike the other styles this one is rebuilt on every call because the width changes
            // with the display.
            StringBuilder stb = new StringBuilder();
            //invisible main div so that no scroll bars
            stb.Append("position : absolute;");
            // The negative top offset shifts the background up by 5px, which the 5px vertical
            // background-position below brings back to the visible edge.
            stb.Append("top : -5px;");
            stb.Append("left : 0px;");
            //reduce the width by 17 when > than 16, which guarantees no vertical scroll bar
            stb.AppendFormat(CultureInfo.InvariantCulture, "width : {0}px;", (widthOfDisplay > 17) ? widthOfDisplay - 17 : 0);
            //add in the styles for the background image
            stb.AppendFormat("background: white url(\"{0}\") no-repeat;", FeedChannelImageSource.Instance.FeedBackgroundImage);
            // The 2px horizontal offset keeps the background image just inside the left edge of
            // the div.
            stb.Append("background-position: 2px 5px;");
            return stb.ToString();
        }

        //returns the style for the main div
        //the main div is used to set the style of the entire FeedChannel
        private string _mainDivStyle;
        /// <summary>
        /// Each style below is built once on first read and then returned from its cached field;
        /// the strings are fixed, so the cache never needs resetting.
        /// </summary>
        public string MainDivStyle
        {
            get
            {
                if (_mainDivStyle == null)
                {
                    StringBuilder stb = new StringBuilder();
                    // The font size set here is the base every other feed text size is relative
                    // to.
                    stb.Append("width: 100%;");
                    stb.Append("font-size: 10pt;");
                    _mainDivStyle = stb.ToString();
                }
                return _mainDivStyle;
            }
        }

        //returns the style for the content feed
        //each content feed has a title that contains an image, a label and a link
        //the outer div surrounds the image and the link
        private string _outerTitleDivStyle;
        public string OuterTitleDivStyle
        {
            get
            {
                if (_outerTitleDivStyle == null)
                {
                    StringBuilder stb = new StringBuilder();
                    stb.Append("margin-top: 20px;");
                    stb.Append("font-weight: bolder;");
                    _outerTitleDivStyle = stb.ToString();
                }
                return _outerTitleDivStyle;
            }
        }

        //returns the title image style
        private string _titleImageStyle;
        public string TitleImageStyle
        {
            get
            {
                if (_titleImageStyle == null)
                {
                    StringBuilder stb = new StringBuilder();
                    stb.Append("margin-left: 10px;");
                    stb.Append("float: left;");
                    // The 16x16 size matches the title image, and the 30px padding of
                    // TitleDivStyle leaves room for it plus its 10px left margin.
                    stb.Append("width: 16px;");
                    stb.Append("height: 16px;");
                    stb.Append("vertical-align: text-bottom;");
                    _titleImageStyle = stb.ToString();
                }
                return _titleImageStyle;
            }
        }

        //returns the style for the title div (with image)
        //the title div contains the title and the link
        private string _titleDivStyle;
        public string TitleDivStyle
        {
            get
            {
                if (_titleDivStyle == null)
                {
                    StringBuilder stb = new StringBuilder();
                    stb.Append("font-weight: bolder;");
                    // This 30px padding clears the floated 16px title image and its 10px margin;
                    // TitleDivWithoutImageStyle uses 12px instead when there is no image.
                    stb.Append("padding-left: 30px;");
                    stb.Append("color: black;");
                    _titleDivStyle = stb.ToString();    
                }
                return _titleDivStyle;
            }
        }

        //returns the style for the title div (without image)
        //the title div contains the title and the link
        private string _titleDivWithoutImageStyle;
        public string TitleDivWithoutImageStyle
        {
            get
            {
                if (_titleDivWithoutImageStyle == null)
                {
                    StringBuilder stb = new StringBuilder();
                    stb.Append("font-weight: bolder;");
                    stb.Append("padding-left: 12px;");
                    stb.Append("color: black;");
                    _titleDivWithoutImageStyle = stb.ToString();
                }
                return _titleDivWithoutImageStyle;
            }
        }

        //returns the link style
        private string _titleLinkStyle;
        public string TitleLinkStyle
        {
            get
            {
                if (_titleLinkStyle == null)
                {
                    StringBuilder stb = new StringBuilder();
                    stb.Append("font-weight: bolder;");
                    stb.Append("padding-left: 5px;");
                    stb.Append("color: black;");
                    _titleLinkStyle = stb.ToString();
                }
                return _titleLinkStyle;
            }
        }

        //returns the title link style (without image)
        private string _titleLinkWithoutImageStyle;
        public string TitleLinkWithoutImageStyle
        {
            get
            {
                if (_titleLinkWithoutImageStyle == null)
                {
                    StringBuilder stb = new StringBuilder();
                    stb.Append("font-weight: bolder;");
                    stb.Append("padding-left: 12px;");
                    stb.Append("color: black;");
                    _titleLinkWithoutImageStyle = stb.ToString();
                }
                return _titleLinkWithoutImageStyle;
            }
        }

        //returns the style for the date title after the main title and above the item feeds
        //each date title has an image, a date title and underneath is an hr
        //the DateTitleOuterDiv div contains the date stamp
        private string _outerDateTitleDivStyle;
        public string OuterDateTitleDivStyle
        {
            get
            {
                if (_outerDateTitleDivStyle == null)
                {
                    StringBuilder stb = new StringBuilder();
                    stb.Append("margin-top: 10px;");
                    stb.Append("font-weight: bolder;");
                    _outerDateTitleDivStyle = stb.ToString();
                }
                return _outerDateTitleDivStyle;
            }
        }

        //returns the style for the date title image
        private string _dateTitleImageStyle;
        public string DateTitleImageStyle
        {
            get
            {
                if (_dateTitleImageStyle == null)
                {
                    StringBuilder stb = new StringBuilder();
                    stb.Append("margin-left: 10px;");
                    stb.Append("float: left;");
                    // The date image is 12x12, smaller than the 16x16 title image, while
                    // DateTitleDivStyle keeps the same 30px indent so both titles line up.
                    stb.Append("width: 12px;");
                    stb.Append("height: 12px;");
                    stb.Append("vertical-align: text-bottom;");
                    _dateTitleImageStyle = stb.ToString();
                }
                return _dateTitleImageStyle;
            }
        }

        //returns the style for the date title div
        private string _dateTitleDivStyle;
        public string DateTitleDivStyle
        {
            get
            {
                if (_dateTitleDivStyle == null)
                {
                    StringBuilder stb = new StringBuilder();
                    stb.Append("padding-left: 30px;");
                    _dateTitleDivStyle = stb.ToString();    
                }
                return _dateTitleDivStyle;
            }
        }

        //returns the style for the title hr
        private string _dateTitleHRDivStyle;
        public string DateTitleHRDivStyle
        {
            get
            {
                if (_dateTitleHRDivStyle == null)
                {
                    StringBuilder stb = new StringBuilder();
                    stb.Append("margin-top: 1px;");
                    stb.Append("margin-left: 10px;");
                    _dateTitleHRDivStyle = stb.ToString();
                }
                return _dateTitleHRDivStyle;
            }
        }

        //returns the style for the item content
        //each item content has a title containing an image and a link
        //the outer div surrounds an image and a link
        private string _outerItemContentDivStyle;
        public string OuterItemContentDivStyle
        {
            get
            {
                if (_outerItemContentDivStyle == null)
                {
                    StringBuilder stb = new StringBuilder();
                    stb.Append("padding-left: 10px;");
                    // Clearing left stops each item from wrapping beside a floated image from the
                    // item above.
                    stb.Append("clear: left;");
                    _outerItemContentDivStyle = stb.ToString();
                }
                return _outerItemContentDivStyle;
            }
        }

        //returns the style for the item content image
        private string _itemContentImageStyle;
        public string ItemContentImageStyle
        {
            get
            {
                if (_itemContentImageStyle == null)
                {
                    StringBuilder stb = new StringBuilder();
                    stb.Append("margin-top: -2px;");
                    stb.Append("cursor: pointer;");
                    stb.Append("vertical-align: text-bottom;");
                    _itemContentImageStyle = stb.ToString();
                }
                return _itemContentImageStyle;
            }
        }

        //returns the style for the item content hr
        private string _itemContentHRDivStyle;
        public string ItemContentHRDivStyle
        {
            get
            {
                if (_itemContentHRDivStyle == null)
                {
                    StringBuilder stb = new StringBuilder();
                    // The negative margin cancels the 18px left margin of ContentDivStyle so the
                    // rule spans the full item width.
                    stb.Append("margin-left: -18px;");
                    stb.Append("clear: left;");
                    _itemContentHRDivStyle = stb.ToString();
                }
                return _itemContentHRDivStyle;
            }
        }

        //returns the style for the content div
        private string _contentDivStyle;
        public string ContentDivStyle
        {
            get
            {
                if (_contentDivStyle == null)
                {
                    StringBuilder stb = new StringBuilder();
                    stb.Append("margin-left: 18px;");
                    stb.Append("visibility: visible;");
                    _contentDivStyle = stb.ToString();
                }
                return _contentDivStyle;
            }
        }

        //returns the style for the item publication date
        private string _itemPublicationDateStyle;
        public string ItemPublicationDateStyle
        {
            get
            {
                if (_itemPublicationDateStyle == null)
                {
                    StringBuilder stb = new StringBuilder();
                    stb.Append("color: gray;");
                    stb.Append("font-variant: small-caps;");
                    stb.Append("font-size: 8pt;");
                    _itemPublicationDateStyle = stb.ToString();
                }
                return _itemPublicationDateStyle;
            }
        }

        //returns the style for the item enclosure
        //the outer enclosure div contains an image and a link
        private string _outerEnclosureDivStyle;
        public string OuterEnclosureDivStyle
        {
            get 
            {
                if (_outerEnclosureDivStyle == null)
                {
                    StringBuilder stb = new StringBuilder();
                    stb.Append("margin-top: 5px;");
                    stb.Append("margin-bottom: 5px;");
                    _outerEnclosureDivStyle = stb.ToString();
                }
                return _outerEnclosureDivStyle;
            }
        }

        //returns the style for the enclosure image
        private string _enclosureImageStyle;
        public string EnclosureImageStyle
        {
            get
            {
                if (_enclosureImageStyle == null)
                {
                    StringBuilder stb = new StringBuilder();
                    // This float is why the enclosure div needs only a small 3px padding to sit
                    // beside the image.
                    stb.Append("float: left;");
                    stb.Append("width: 16px;");
                    stb.Append("height: 16px;");
                    stb.Append("vertical-align: text-bottom;");
                    _enclosureImageStyle = stb.ToString();
                }
                return _enclosureImageStyle;
            }
        }

        //returns the style for the enclosure
        private string _enclosureDivStyle;
        public string EnclosureDivStyle
        {
            get
            {
                if (_enclosureDivStyle == null)
                {
                    StringBuilder stb = new StringBuilder();
                    stb.Append("padding-left: 3px;");
                    _enclosureDivStyle = stb.ToString();
                }
                return _enclosureDivStyle;
            }
        }


        //returns the style for the title of a read item
        private string _itemTitleReadStyle;
        public string ItemTitleReadStyle
        {
            get
            {
                if (_itemTitleReadStyle == null)
                {
                    StringBuilder stb = new StringBuilder();
                    stb.Append("font-weight: lighter;");
                    // Read and unread titles differ in weight and color so the state is visible at
                    // a glance.
                    stb.Append("color: #ca671f;");
                    _itemTitleReadStyle = stb.ToString();
                }
                return _itemTitleReadStyle;
            }
        }

        //returns the style for the title of an unread item
        private string _itemTitleUnreadStyle;
        public string ItemTitleUnreadStyle
        {
            get
            {
                if (_itemTitleUnreadStyle == null)
                {
                    StringBuilder stb = new StringBuilder();
                    stb.Append("margin-top: 2px;");
                    stb.Append("font-weight: bolder;");
                    stb.Append("color: #057b85;");
                    _itemTitleUnreadStyle = stb.ToString();
                }
                return _itemTitleUnreadStyle;
            }
        }
    }
}
