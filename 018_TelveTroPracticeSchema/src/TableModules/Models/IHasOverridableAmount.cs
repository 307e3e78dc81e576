namespace TelveTro.PracticeSchema.TableModules.Models {
    /// <summary>
    /// You can't derive from Collection or Disbursement, as they are generated classes. So instead this interface gives you
    /// virtual base class to use for consistency.
    /// </summary>
    public interface IHasOverridableAmount {
        /// <summary>
        /// Tells whether the amount was overridden by hand instead of being taken as calculated.
        /// </summary>
        bool AmountIsOverridden { get; set; }
    }
}
