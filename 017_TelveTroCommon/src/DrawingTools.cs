using System;
using System.Drawing;

namespace TelveTro.Common {
    /// <summary>
    /// This class provides methods to assist other classes which use the Microsoft"®" WinForms <see cref="System.Drawing"/> classes, especially those involved in
    /// rendering <see cref="MenuItem"/>s.  
    /// </summary>
    /// <include file='Examples/P_ZENLELIX_Tools_DrawingTools.xml' path='API/Member[@name="P_ZENLELIX_Tools_DrawingTools"]/*'/>
    public static class DrawingTools {
        /// <summary>
        /// A factory method which creates a new <see cref="Font"/> object using failsafes.  The factory method will use the specified <paramref name="fontName"/> to determine
        /// the font of the returned <see cref="Font"/>, unless unavailable.  If that is the case, it will substitute the font with Arial (always available on the Microsoft 
        /// Windows platforms).  It will also attempt to use the requested style, falling back to other appropriate font styles it measures to be available.
        /// </summary>
        /// <param name="fontName">A <see cref="string"/> containing the name of the font family.</param>
        /// <param name="sizeInPoints">A <see cref="float"/> value that specifies the em-size, in points, of the font.</param>
        /// <param name="fontStyle">A <see cref="FontStyle"/> to give the font.</param>
        /// <returns>
        /// The <see cref="Font"/> object that was created.  Note that the font may be different than the one file if the <paramref name="fontName"/>
        /// was unavailable (it will always return a font from Arial family).  Also note that the <paramref name="fontStyle"/> may be different if the
        /// specified style was not available for this font family.
        /// </returns>
        /// <remarks>
        /// The fallback process for <b>fonts</b> is <i>specified <b>type face</b> → Arial</i>.  The 
        /// fallback process for <b>styles</b> is <i>specified <b>style</b> → adding Italic → adding Bold → adding Italic + Bold</i>; if none is
        /// available, the specified style is kept.  Since all available
        /// fonts on .NET's gdi+ library are legal to use, any font will be allowed.  Quality will suffer, however, if one was to specify a font
        /// like Wingdings and then attempt to change the font style on that font.
        /// </remarks>
        public static Font GetNewFont(string fontName, float sizeInPoints, FontStyle fontStyle) {
            FontFamily family;
            try {
                // FontFamily throws ArgumentException for a name that is not installed. Other
                // exceptions propagate.
                family = new FontFamily(fontName);
            }
            catch (ArgumentException) {
                // Arial is assumed to exist. If it is missing, this throws out of the method.
                family = new FontFamily("Arial");
            }
            // Flags are only ever added, so a requested Underline or Strikeout is kept. The first
            // combination that is available wins. Example: Regular on a family that has only Bold
            // Italic fails Italic and fails Bold, then takes Bold|Italic.
            if (!family.IsStyleAvailable(fontStyle)) {
                if (family.IsStyleAvailable(fontStyle | FontStyle.Italic)) {
                    fontStyle |= FontStyle.Italic;
                }
                else if (family.IsStyleAvailable(fontStyle | FontStyle.Bold)) {
                    fontStyle |= FontStyle.Bold;
                }
                else if (family.IsStyleAvailable(fontStyle | FontStyle.Bold | FontStyle.Italic)) {
                    fontStyle |= (FontStyle.Bold | FontStyle.Italic);
                }
            }

            // If no combination matched, the requested style is passed through unchanged.
            return new Font(family, sizeInPoints, fontStyle);
        }

        /// <summary>
        /// Determines whether a particular <see cref="Font"/> has a certain style available (for the <i>purposes</i> to toggling a font style -- not just checking 
        /// if the font is already formatted with that style or some combination of that style).  For example: 
        /// 
        /// 	<code>
        /// 		IsValidFontStyleToggle(TreeMenu.Font, FontStyle.Italic, !TreeMenu.Font.Italic); //returns true is italic style is available for TreeMenu.Font
        /// 	</code>
        /// 
        /// 	Will <b>not</b> always return true simply on fortunate font styling decisions.  For example: 
        /// 
        /// 	<code>
        /// 		IsValidFontStyleToggle(TreeMenu.Font, FontStyle.???, TreeMenu.Font.Bold == false) //will not necessarily return true if bold toggles a font style to a style still available even after it is toggled
        /// 	</code>
        /// </summary>
        /// <param name="font">The font to check the style's applicability against.</param>
        /// <param name="fontStyle">the font style to check for</param>
        /// <param name="toggle">whether we are checking if we can <c>true</c> apply or <c>false</c> remove this style to font</param>
        /// <returns><c>true</c> if the <paramref name="font"/> will support toggling the style of <paramref name="fontStyle"/> on/off depending on the value of <paramref name="toggle"/></returns>
        public static bool IsValidFontStyleToggle(Font font, FontStyle fontStyle, bool toggle) {
            FontFamily family;
            try {
                // The family is rebuilt from the font's name, with the same Arial fallback as
                // GetNewFont.
                family = new FontFamily(font.Name);
            }
            catch (ArgumentException) {
                family = new FontFamily("Arial");
            } 

            //The hackery works like this.  We toggle a FontStyle on and off of the existing __valid__ font.Style and check if the font family supports the result.
            // &~ is a bitwise AND NOT...because of the [Flags] attribute, we can make use of bitwise operators to set flags on and off (a classic logical trick we all learned in CS 101)...in this case 
            //...the ability to turn font styles on and off.  Finally, if we are toggling the style on, we OR it on.
            return family.IsStyleAvailable(toggle ? (font.Style | fontStyle) : (font.Style & (~fontStyle)));
        }
    }
}
