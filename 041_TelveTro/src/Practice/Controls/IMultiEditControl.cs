namespace TelveTro.Practice.Controls {
    using System.Collections;
    
    /// <summary>
    /// Control that can write its edited values into a shared hashtable during a multi-edit save.
    /// </summary>
    public interface IMultiEditControl {
        /// <summary>
        /// Saves the values.
        /// </summary>
        /// <param name="ht">The hashtable.</param>
        /// <returns></returns>
        bool SaveValues(Hashtable ht);
    }
}
