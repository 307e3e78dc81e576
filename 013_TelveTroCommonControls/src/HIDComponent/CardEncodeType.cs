/*
 * Enumerates seven card encoding kinds, from ISOABA through Undetermined and None.
 */
namespace TelveTro.Common.Controls.HIDComponent {
   public enum CardEncodeType {
      ISOABA,
      AAMVA,
      CADL,
      Blank,
      Other,
      Undetermined,
      None
   }
}
