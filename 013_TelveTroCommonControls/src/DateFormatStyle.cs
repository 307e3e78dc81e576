// DateFormatStyle stands at the end of UpdatableGridControllerCachedWithDataPager.cs, which the build holds out
// (see the csproj); DateTextBox needs it, so the enum is built from this file.
namespace TelveTro.Common.Controls
{
   public enum DateFormatStyle
   {
      Mmddyy,
      Mmddyyyy
   }
}
