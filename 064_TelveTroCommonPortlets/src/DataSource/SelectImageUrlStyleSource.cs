using System.Linq;
using System.Text;
using System.Globalization;

namespace TelveTro.Common.Portlets.DataSource
{
    /// <summary>
    /// Sets up a SelectImageSource control's style
    /// </summary>
    public class SelectImageUrlStyleSource
    {
        //singleton instance
        private static SelectImageUrlStyleSource _instance = new SelectImageUrlStyleSource();

        //private constructor for this singleton class
        private SelectImageUrlStyleSource()
        {
        }

        //returns the singleton instance
        public static SelectImageUrlStyleSource Instance
        {
            // This class builds no files, so unlike the image source its constructor does nothing.
            get { return _instance; }
        }

        //returns the background style for the background div
        //this style has no width defined in the base style, instead
        //it uses a width that grows as the control is expanded
        //and drops to 0 when the control is 17 px wide or less
        private string _backgroundDivStyle;
        /// <summary>
        /// Only the fixed part of the style is cached; width and image are added on every call.
        /// </summary>
        public string BackgroundDivStyle(int widthOfDisplay)
        {
            //build the style
            if (_backgroundDivStyle == null)
            {
                //create the base style for all settings
                StringBuilder stb = new StringBuilder();
                stb.Append("position : absolute;");
                stb.Append("top : 0px;");
                stb.Append("left : 0px;");
                // The fixed part holds no width, so different callers' widths never leak into the
                // cache.
                stb.Append("background-position: 2px 5px;");
                _backgroundDivStyle = stb.ToString();
            }
            // A fresh builder is seeded from the cached text so appending never changes the cached
            // base.
            StringBuilder divStyle = new StringBuilder(_backgroundDivStyle);
            //reduce the width by 17 when > than 16, which guarantees no vertical scroll bar
            divStyle.AppendFormat(CultureInfo.InvariantCulture, "width : {0}px;", (widthOfDisplay > 17) ? widthOfDisplay - 17 : 0);
            //add in the styles for the background image            
            divStyle.AppendFormat("background: white url(\"{0}\") no-repeat;", SelectImageSourceImageSource.Instance.SelectImageSourceBackgroundImage);
            // For example a display width of 200 gives "width : 183px;" followed by the background
            // image.
            return divStyle.ToString();
        }


        //returns the style for the main div (all items are contained on the main div)
        private string _mainDivStyle;
        public string MainDivStyle
        {
            get
            {
                if (_mainDivStyle == null)
                {
                    StringBuilder stb = new StringBuilder();
                    stb.Append("width: 100%;");
                    stb.Append("font-size: 10pt;");
                    stb.Append("padding-left: 10px;");
                    _mainDivStyle = stb.ToString();
                }
                return _mainDivStyle;
            }
        }

        //returns the style for the outer title div
        //the outer title div contains the source image and the source label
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

        //the style for the source image
        private string _titleImageStyle;
        public string TitleImageStyle
        {
            get
            {
                if (_titleImageStyle == null)
                {
                    StringBuilder stb = new StringBuilder();
                    stb.Append("float: left;");
                    stb.Append("width: 16px;");
                    stb.Append("height: 16px;");
                    stb.Append("vertical-align: text-bottom;");
                    _titleImageStyle = stb.ToString();
                }
                return _titleImageStyle;
            }
        }

        //the style for the source label
        private string _titleDivStyle;
        public string TitleDivStyle
        {
            get
            {
                if (_titleDivStyle == null)
                {
                    StringBuilder stb = new StringBuilder();
                    stb.Append("font-weight: bolder;");
                    // The 20px padding clears the floated 16px source image beside this label.
                    stb.Append("padding-left: 20px;");
                    stb.Append("color: black;");
                    _titleDivStyle = stb.ToString();
                }
                return _titleDivStyle;
            }
        }
    }
}
