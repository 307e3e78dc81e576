// Stand-in for the outside grid-toolkit library (Infragistics.Win; not served by any registry): written from this program's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using Infragistics.Shared;

namespace Infragistics.Win
{
    /// <summary>Font settings of an appearance; unset values are null/Default.</summary>
    [Serializable, TypeConverter(typeof(ExpandableObjectConverter))]
    public class FontData
    {
        public DefaultableBoolean Bold { get; set; }
        public DefaultableBoolean Italic { get; set; }
        public DefaultableBoolean Underline { get; set; }
        public DefaultableBoolean Strikeout { get; set; }
        public string Name { get; set; }
        public float SizeInPoints { get; set; }
        public string BoldAsString { get => Bold.ToString(); set => Bold = (DefaultableBoolean)Enum.Parse(typeof(DefaultableBoolean), value, true); }
        public string ItalicAsString { get => Italic.ToString(); set => Italic = (DefaultableBoolean)Enum.Parse(typeof(DefaultableBoolean), value, true); }
        public string UnderlineAsString { get => Underline.ToString(); set => Underline = (DefaultableBoolean)Enum.Parse(typeof(DefaultableBoolean), value, true); }
        public string StrikeoutAsString { get => Strikeout.ToString(); set => Strikeout = (DefaultableBoolean)Enum.Parse(typeof(DefaultableBoolean), value, true); }
        public void ResetBold() => Bold = DefaultableBoolean.Default;
        public void ResetItalic() => Italic = DefaultableBoolean.Default;
        public void Reset() { Bold = Italic = Underline = Strikeout = DefaultableBoolean.Default; Name = null; SizeInPoints = 0; }
        public bool ShouldSerialize() => Bold != 0 || Italic != 0 || Underline != 0 || Strikeout != 0 || Name != null || SizeInPoints != 0;
        internal void CopyTo(FontData t) { t.Bold = Bold; t.Italic = Italic; t.Underline = Underline; t.Strikeout = Strikeout; t.Name = Name; t.SizeInPoints = SizeInPoints; }
        public Font CreateFont(Font baseFont)
        {
            baseFont = baseFont ?? Control.DefaultFont;
            var st = baseFont.Style;
            if (Bold != 0) st = Bold == DefaultableBoolean.True ? st | FontStyle.Bold : st & ~FontStyle.Bold;
            if (Italic != 0) st = Italic == DefaultableBoolean.True ? st | FontStyle.Italic : st & ~FontStyle.Italic;
            if (Underline != 0) st = Underline == DefaultableBoolean.True ? st | FontStyle.Underline : st & ~FontStyle.Underline;
            if (Strikeout != 0) st = Strikeout == DefaultableBoolean.True ? st | FontStyle.Strikeout : st & ~FontStyle.Strikeout;
            return new Font(Name ?? baseFont.Name, SizeInPoints > 0 ? SizeInPoints : baseFont.SizeInPoints, st);
        }
        private static class Control { public static Font DefaultFont => System.Windows.Forms.Control.DefaultFont; }
    }

    /// <summary>The resolved look of an element, filled by InitAppearance.</summary>
    public struct AppearanceData
    {
        public Color BackColor, BackColor2, BackColorDisabled, BackColorDisabled2, BorderColor, BorderColor3DBase, ForeColor, ForeColorDisabled;
        public GradientStyle BackGradientStyle;
        public GradientAlignment BackGradientAlignment;
        public Alpha BackColorAlpha, BorderAlpha, ImageAlpha;
        public object Image;
        public Image ImageBackground;
        public HAlign ImageHAlign, TextHAlign;
        public VAlign ImageVAlign, TextVAlign;
        public TextTrimming TextTrimming;
        public FontData FontDataValue;
        public System.Windows.Forms.Cursor Cursor;
        public FontData FontData => FontDataValue ?? (FontDataValue = new FontData());
        public Font CreateFont(Font baseFont) => FontData.CreateFont(baseFont);
        public static void MergeAppearance(ref AppearanceData data, AppearanceBase appearance, ref AppearancePropFlags flags) => appearance?.MergeData(ref data, ref flags);
    }

    /// <summary>Common part of appearances: colours, gradients, image, text alignment and font.</summary>
    [Serializable, TypeConverter(typeof(ExpandableObjectConverter))]
    public abstract class AppearanceBase : KeyedSubObjectBase, ICloneable
    {
        /// <summary>
        /// Every property of this stub is a plain auto-property, so setting one raises no
        /// SubObjectPropChanged notice; the library's appearances report each property change so
        /// that the controls using them can repaint.
        /// </summary>
        public Color BackColor { get; set; }
        public Color BackColor2 { get; set; }
        public Color BackColorDisabled { get; set; }
        public Color BackColorDisabled2 { get; set; }
        public Color BorderColor { get; set; }
        public Color BorderColor3DBase { get; set; }
        public Color ForeColor { get; set; }
        public Color ForeColorDisabled { get; set; }
        public GradientStyle BackGradientStyle { get; set; }
        public GradientAlignment BackGradientAlignment { get; set; }
        public Alpha BackColorAlpha { get; set; }
        public Alpha BorderAlpha { get; set; }
        public Alpha ImageAlpha { get; set; }
        public int AlphaLevel { get; set; }
        public Alpha ForegroundAlpha { get; set; }
        public Alpha ThemedElementAlpha { get; set; }
        public void ResetBackGradientStyle() => BackGradientStyle = GradientStyle.Default;
        public void ResetImage() => Image = null;
        public object Image { get; set; }
        public Image ImageBackground { get; set; }
        public HAlign ImageHAlign { get; set; }
        public VAlign ImageVAlign { get; set; }
        public HAlign TextHAlign { get; set; }
        public VAlign TextVAlign { get; set; }
        public string TextHAlignAsString { get => TextHAlign.ToString(); set => TextHAlign = (HAlign)Enum.Parse(typeof(HAlign), value, true); }
        public string TextVAlignAsString { get => TextVAlign.ToString(); set => TextVAlign = (VAlign)Enum.Parse(typeof(VAlign), value, true); }
        public TextTrimming TextTrimming { get; set; }
        public System.Windows.Forms.Cursor Cursor { get; set; }
        private FontData _font;
        public FontData FontData => _font ?? (_font = new FontData());
        public virtual bool HasFontData => _font != null && _font.ShouldSerialize();
        public bool HasPropertyBeenSet(AppearancePropFlags flag)
        {
            switch (flag)
            {
                // Only BackColor, ForeColor, BorderColor and Image are tested one by one in this
                // stub; any other flag gets the answer of whether font data was set, whereas the
                // library tests the property that the flag names.
                case AppearancePropFlags.BackColor: return !BackColor.IsEmpty;
                case AppearancePropFlags.ForeColor: return !ForeColor.IsEmpty;
                case AppearancePropFlags.BorderColor: return !BorderColor.IsEmpty;
                case AppearancePropFlags.Image: return Image != null;
                default: return HasFontData;
            }
        }
        public Font CreateFont(Font baseFont) => FontData.CreateFont(baseFont);
        public virtual void ResetBackColor() => BackColor = Color.Empty;
        public virtual void ResetForeColor() => ForeColor = Color.Empty;
        public virtual void ResetFontData() => _font = null;
        public override void Reset()
        {
            BackColor = BackColor2 = BackColorDisabled = BackColorDisabled2 = BorderColor = BorderColor3DBase = ForeColor = ForeColorDisabled = Color.Empty;
            BackGradientStyle = 0; BackGradientAlignment = 0; BackColorAlpha = BorderAlpha = ImageAlpha = 0; Image = null; ImageBackground = null;
            ImageHAlign = TextHAlign = 0; ImageVAlign = TextVAlign = 0; TextTrimming = 0; _font = null; Cursor = null;
        }
        /// <summary>Fills the unset parts of data from this appearance.</summary>
        public void MergeData(ref AppearanceData data, ref AppearancePropFlags flags)
        {
            // The flags argument is ignored in this stub, and each field below is filled whenever
            // it is empty; the library merges only the properties whose flags are requested and
            // clears the flags it resolves. This stub also never merges the disabled and 3D-base
            // colours, gradient alignment, alphas, background image, image alignment, trimming or
            // cursor.
            if (data.BackColor.IsEmpty) data.BackColor = BackColor;
            if (data.BackColor2.IsEmpty) data.BackColor2 = BackColor2;
            if (data.BorderColor.IsEmpty) data.BorderColor = BorderColor;
            if (data.ForeColor.IsEmpty) data.ForeColor = ForeColor;
            if (data.ForeColorDisabled.IsEmpty) data.ForeColorDisabled = ForeColorDisabled;
            if (data.BackGradientStyle == 0) data.BackGradientStyle = BackGradientStyle;
            if (data.Image == null) data.Image = Image;
            if (data.TextHAlign == 0) data.TextHAlign = TextHAlign;
            if (data.TextVAlign == 0) data.TextVAlign = TextVAlign;
            if (_font != null && data.FontDataValue == null) { data.FontDataValue = new FontData(); _font.CopyTo(data.FontDataValue); }
        }
        public void CopyTo(AppearanceBase t)
        {
            t.BackColor = BackColor; t.BackColor2 = BackColor2; t.BackColorDisabled = BackColorDisabled; t.BackColorDisabled2 = BackColorDisabled2;
            t.BorderColor = BorderColor; t.BorderColor3DBase = BorderColor3DBase; t.ForeColor = ForeColor; t.ForeColorDisabled = ForeColorDisabled;
            t.BackGradientStyle = BackGradientStyle; t.BackGradientAlignment = BackGradientAlignment; t.BackColorAlpha = BackColorAlpha;
            t.BorderAlpha = BorderAlpha; t.ImageAlpha = ImageAlpha; t.AlphaLevel = AlphaLevel; t.Image = Image; t.ImageBackground = ImageBackground;
            t.ImageHAlign = ImageHAlign; t.ImageVAlign = ImageVAlign; t.TextHAlign = TextHAlign; t.TextVAlign = TextVAlign; t.TextTrimming = TextTrimming; t.Cursor = Cursor;
            if (_font != null) _font.CopyTo(t.FontData);
        }
        public abstract object Clone();
    }

    [Serializable]
    public class Appearance : AppearanceBase
    {
        public Appearance() { }
        public Appearance(string key) { Key = key; }
        public override object Clone() { var a = new Appearance(Key); CopyTo(a); return a; }
    }

    /// <summary>Named appearances of a control or layout.</summary>
    public class AppearancesCollection : KeyedSubObjectsCollectionBase, IEnumerable<AppearanceBase>
    {
        public AppearanceBase this[int index] => (AppearanceBase)GetItem(index);
        public AppearanceBase this[string key] => (AppearanceBase)GetItem(key);
        public AppearanceBase Add(string key) { var a = new Appearance(key); InternalAdd(a); return a; }
        public int Add(AppearanceBase appearance) { InternalAdd(appearance); return Count - 1; }
        public void Remove(AppearanceBase appearance) => InternalRemove(appearance);
        public void Clear() => InternalClear();
        IEnumerator<AppearanceBase> IEnumerable<AppearanceBase>.GetEnumerator() => GetEnumerator();
        public new IEnumerator<AppearanceBase> GetEnumerator() { foreach (AppearanceBase a in List.ToArray()) yield return a; }
    }
    public class Appearances : AppearancesCollection { }
}
