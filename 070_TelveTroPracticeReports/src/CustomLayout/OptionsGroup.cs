/*
 * Holds a group base string and an integer group level, both serialized as XML attributes.
 */
using System.Xml.Serialization;

namespace TelveTro.Practice.Reports.CustomLayout
{
    #region OptionsGroup

    public class OptionsGroup
    {
        #region OptionsGroup Members

        private string _groupBase;
        /// <summary>
        /// GroupLevel has no DefaultValue attribute, so the level is written even when it is 0.
        /// </summary>
        private int _groupLevel = 0;

        #endregion OptionsGroup Members

        #region OptionsGroup Attributes

        [XmlAttribute]
        public string GroupBase
        {
            get { return _groupBase; }
            set { _groupBase = value; }
        }

        [XmlAttribute]
        public int GroupLevel
        {
            get { return _groupLevel; }
            set { _groupLevel = value; }
        }

        #endregion OptionsGroup Attributes
    }

    #endregion OptionsGroup
}
