using TelveTro.Common.Controls;

namespace TelveTro.Practice.Controls
{
    /// <summary>
    /// The text editor of the identifier (ID) fields on the setup screens.
    /// </summary>
    public class EnhancedUltraTextEditor : SafeUltraTextEditor
    {
    }
}
