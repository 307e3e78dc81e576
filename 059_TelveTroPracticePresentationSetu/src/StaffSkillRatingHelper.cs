namespace TelveTro.Practice.Presentation.Setup
{
    /// <summary>
    /// Holds the staff skill and area keys of a skill rating.
    /// </summary>
    public class StaffSkillRatingHelper
    {
        #region Constructors

        /// <summary>
        /// Both keys are stored exactly as given, with no validation.
        /// </summary>
        public StaffSkillRatingHelper(int skillKey, int areaKey)
        {
            StaffSkillKey = skillKey;
            StaffAreaKey = areaKey;
        }

        #endregion

        #region Properties

        public int StaffSkillKey { get; set; }

        public int StaffAreaKey { get; set; }

        #endregion
    }
}
