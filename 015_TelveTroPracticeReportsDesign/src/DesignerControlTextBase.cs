/*
 * Exposes the shared text formatting of a report label or text box as designer properties that a
 * property grid can edit. Each constructor wraps its control in a private adapter implementing
 * ITextBase, and every public property reads or writes through that adapter, so one property
 * surface serves both control kinds. Setting MultiLine or WordWrap runs a check that keeps word
 * wrap off on single-line controls. A nested converter gives Padding its editing behavior and
 * resolves unconvertible values from the current multi-control selection.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using TelveTro.Common;
using TelveTro.Practice.Reports.CustomLayout;
using DataDynamics.ActiveReports;
using JetBrains.Annotations;
using Label = DataDynamics.ActiveReports.Label;
using TextBox = DataDynamics.ActiveReports.TextBox;

namespace TelveTro.Practice.Reports.Design
    {
    internal abstract class DesignerControlTextBase : DesignerControl
        {
        /// <summary>
        /// Set once by whichever constructor runs; it is the only path from the properties below to
        /// the wrapped control.
        /// </summary>
        private readonly ITextBase _textBase;

        protected DesignerControlTextBase([NotNull] Label arLabel, [NotNull] ReportControl csLabel, LayoutDesigner layoutDesigner)
            : base(arLabel, csLabel, layoutDesigner)
            {
            // The same control goes to the base class and to the adapter, so edits made through
            // these properties land on the control the base class holds.
            _textBase = new LabelTextBase(arLabel);
            }

        protected DesignerControlTextBase([NotNull] TextBox arTextBox, [NotNull] ReportControl csTextBox, LayoutDesigner layoutDesigner)
            : base(arTextBox, csTextBox, layoutDesigner)
            {
            _textBase = new TextBoxTextBase(arTextBox);
            }

        /// <summary>
        /// DefaultValue lets a property grid tell default from changed values and offer a reset;
        /// each string is parsed into the property type by that type's converter.
        /// </summary>
        [DefaultValue(typeof(Color), "0, 255, 255, 255")]
        [DesignCategory("Category_Appearance")]
        [DesignDescription("Description_Appearance_BackColor_TextBase", "")]
        [DesignDisplayName("DisplayName_BackColor")]
        public Color BackColor
            {
            get { return _textBase.BackColor; }
            set { _textBase.BackColor = value; }
            }

        [DefaultValue(0.0f)]
        [TypeConverter(typeof(DesignerFloatTypeConverter))]
        [DesignCategory("Category_Appearance")]
        [DesignDescription("Description_Appearance_CharacterSpacing_TextBase", "")]
        [DesignDisplayName("DisplayName_CharacterSpacing")]
        public float CharacterSpacing
            {
            get { return _textBase.CharacterSpacing; }
            set { _textBase.CharacterSpacing = value; }
            }

        [DesignCategory("Category_Appearance")]
        [DesignDescription("Description_Appearance_Font_TextBase", "")]
        [DesignDisplayName("DisplayName_Font")]
        public Font Font
            {
            get { return _textBase.Font; }
            set { _textBase.Font = value; }
            }

        [DefaultValue(typeof(Color), "255, 0, 0, 0")]
        [DesignCategory("Category_Appearance")]
        [DesignDescription("Description_Appearance_ForeColor_TextBase", "")]
        [DesignDisplayName("DisplayName_ForeColor")]
        public Color ForeColor
            {
            get { return _textBase.ForeColor; }
            set { _textBase.ForeColor = value; }
            }

        [DefaultValue(0.0f)]
        [TypeConverter(typeof(DesignerFloatTypeConverter))]
        [DesignCategory("Category_Appearance")]
        [DesignDescription("Description_Appearance_LineSpacing_TextBase", "")]
        [DesignDisplayName("DisplayName_LineSpacing")]
        public float LineSpacing
            {
            get { return _textBase.LineSpacing; }
            set { _textBase.LineSpacing = value; }
            }

        [DefaultValue(typeof(PaddingEx), "0, 0, 0, 0")]
        [TypeConverter(typeof(DesignerPaddingExConverter))]
        [DesignCategory("Category_Appearance")]
        [DesignDescription("Description_Appearance_Padding_TextBase", "")]
        [DesignDisplayName("DisplayName_Padding")]
        public PaddingEx Padding
            {
            get { return _textBase.Padding; }
            set { _textBase.Padding = value; }
            }

        [DefaultValue(VerticalTextAlignment.Top)]
        [DesignCategory("Category_Appearance")]
        [DesignDescription("Description_Appearance_VerticalAlignment_TextBase", "")]
        [DesignDisplayName("DisplayName_VerticalAlignment")]
        public VerticalTextAlignment VerticalAlignment
            {
            get { return _textBase.VerticalAlignment; }
            set { _textBase.VerticalAlignment = value; }
            }

        [DefaultValue(true)]
        [DesignCategory("Category_Behavior")]
        [DesignDescription("Description_Behavior_MultiLine_TextBase", "")]
        [DesignDisplayName("DisplayName_MultiLine")]
        public bool MultiLine
            {
            get { return _textBase.MultiLine; }
            set
                {
                // Turning MultiLine off while WordWrap is on also forces WordWrap off through the
                // check below.
                _textBase.MultiLine = value;
                ValidateWordWrap();
                }
            }

        [DefaultValue(true)]
        [DesignCategory("Category_Behavior")]
        [DesignDescription("Description_Behavior_WordWrap_TextBase", "")]
        [DesignDisplayName("DisplayName_WordWrap")]
        public bool WordWrap
            {
            get { return _textBase.WordWrap; }
            set
                {
                // Setting WordWrap to true on a single-line control is undone at once by the
                // check, so the value read back stays false.
                _textBase.WordWrap = value;
                ValidateWordWrap();
                }
            }

        /// <summary>
        /// Enforces that word wrap is on only when the control is multi-line. When it must clear
        /// WordWrap it asks the owning designer to refresh the property grid, which would otherwise
        /// still show the rejected value. Example: MultiLine true and WordWrap true, then MultiLine
        /// set false, gives WordWrap false and one grid refresh. Nothing happens when the pair is
        /// already consistent.
        /// </summary>
        private void ValidateWordWrap()
            {
            if (_textBase.WordWrap && !_textBase.MultiLine)
                {
                _textBase.WordWrap = false;
                _designer.RefreshPropertyGrid();
                }
            }

        /// <summary>
        /// Wraps a Padding converter obtained from ReportExtensionReflectionMethods and forwards
        /// every member to it. The exception is ConvertFrom, which adds a fallback for values the
        /// inner converter rejects.
        /// </summary>
        private class DesignerPaddingExConverter : TypeConverter
            {
            /// <summary>
            /// Each converter instance creates its own inner converter when constructed.
            /// </summary>
            private readonly TypeConverter _paddingExConverter = ReportExtensionReflectionMethods.CreatePaddingExConverter();

            private object OverrideConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
                {
                try
                    {
                    // Normal path: the inner converter's result is returned unchanged.
                    return _paddingExConverter.ConvertFrom(context, culture, value);
                    }
                catch (ArgumentException e)
                    {
                    // Only the inner converter's cannot-convert failure is handled, recognised by
                    // the start of its message; any other ArgumentException is rethrown with its
                    // original stack.
                    if (!StringOrdinal.StartsWith(e.Message, "Cannot convert object '{0}' to DDPadding structure"))
                        throw;

                    PaddingEx? paddingExValue = null;
                    // The fallback derives the value from the controls selected in the designer.
                    // If all share one padding, that padding is returned; if any two differ, the
                    // result is PaddingEx.Empty; with no selections it is null. For example, two
                    // controls at 2,2,2,2 give 2,2,2,2, while 2,2,2,2 and 0,0,0,0 give Empty.
                    object[] selections = DesignerLayout.GetSelections(context);
                    if (selections != null)
                        {
                        foreach (object designerControl in selections)
                            {
                            // Every selected object must be a DesignerControlTextBase, or the cast
                            // throws. The private _textBase is reachable here because the
                            // converter is nested in that class.
                            PaddingEx thisPaddingEx = ((DesignerControlTextBase) designerControl)._textBase.Padding;
                            if (paddingExValue == null)
                                paddingExValue = thisPaddingEx;
                            else
                                {
                                // Returns at the first mismatch, so later selections are not
                                // inspected.
                                if (paddingExValue.Value != thisPaddingEx)
                                    return PaddingEx.Empty;
                                }
                            }
                        }

                    // The nullable is boxed on return, so the caller receives either a PaddingEx
                    // or null.
                    return paddingExValue;
                    }
                }

            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
                {
                return _paddingExConverter.CanConvertFrom(context, sourceType);
                }

            public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
                {
                return _paddingExConverter.CanConvertTo(context, destinationType);
                }

            public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
                {
                return OverrideConvertFrom(context, culture, value);
                }

            public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
                {
                return _paddingExConverter.ConvertTo(context, culture, value, destinationType);
                }

            public override object CreateInstance(ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
                {
                return _paddingExConverter.CreateInstance(context, propertyValues);
                }

            public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
                {
                return _paddingExConverter.GetCreateInstanceSupported(context);
                }

            public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
                {
                return _paddingExConverter.GetProperties(context, value, attributes);
                }

            public override bool GetPropertiesSupported(ITypeDescriptorContext context)
                {
                return _paddingExConverter.GetPropertiesSupported(context);
                }
            }

        /// <summary>
        /// Adapter that forwards each ITextBase member straight to the wrapped report label, with
        /// no conversion or validation.
        /// </summary>
        private class LabelTextBase : ITextBase
            {
            private readonly Label _arLabel;

            internal LabelTextBase(Label arLabel)
                {
                _arLabel = arLabel;
                }

            public Color BackColor
                {
                get { return _arLabel.BackColor; }
                set { _arLabel.BackColor = value; }
                }

            public float CharacterSpacing
                {
                get { return _arLabel.CharacterSpacing; }
                set { _arLabel.CharacterSpacing = value; }
                }

            public Font Font
                {
                get { return _arLabel.Font; }
                set { _arLabel.Font = value; }
                }

            public Color ForeColor
                {
                get { return _arLabel.ForeColor; }
                set { _arLabel.ForeColor = value; }
                }

            public float LineSpacing
                {
                get { return _arLabel.LineSpacing; }
                set { _arLabel.LineSpacing = value; }
                }

            public PaddingEx Padding
                {
                get { return _arLabel.Padding; }
                set { _arLabel.Padding = value; }
                }

            public VerticalTextAlignment VerticalAlignment
                {
                get { return _arLabel.VerticalAlignment; }
                set { _arLabel.VerticalAlignment = value; }
                }

            public bool MultiLine
                {
                get { return _arLabel.MultiLine; }
                set { _arLabel.MultiLine = value; }
                }

            public bool WordWrap
                {
                get { return _arLabel.WordWrap; }
                set { _arLabel.WordWrap = value; }
                }
            }

        /// <summary>
        /// Same forwarding adapter for a report text box. Keeping both behind ITextBase spares the
        /// outer properties a type check on every access.
        /// </summary>
        private class TextBoxTextBase : ITextBase
            {
            private readonly TextBox _arTextBox;

            internal TextBoxTextBase(TextBox arTextBox)
                {
                _arTextBox = arTextBox;
                }

            public Color BackColor
                {
                get { return _arTextBox.BackColor; }
                set { _arTextBox.BackColor = value; }
                }

            public float CharacterSpacing
                {
                get { return _arTextBox.CharacterSpacing; }
                set { _arTextBox.CharacterSpacing = value; }
                }

            public Font Font
                {
                get { return _arTextBox.Font; }
                set { _arTextBox.Font = value; }
                }

            public Color ForeColor
                {
                get { return _arTextBox.ForeColor; }
                set { _arTextBox.ForeColor = value; }
                }

            public float LineSpacing
                {
                get { return _arTextBox.LineSpacing; }
                set { _arTextBox.LineSpacing = value; }
                }

            public PaddingEx Padding
                {
                get { return _arTextBox.Padding; }
                set { _arTextBox.Padding = value; }
                }

            public VerticalTextAlignment VerticalAlignment
                {
                get { return _arTextBox.VerticalAlignment; }
                set { _arTextBox.VerticalAlignment = value; }
                }

            public bool MultiLine
                {
                get { return _arTextBox.MultiLine; }
                set { _arTextBox.MultiLine = value; }
                }

            public bool WordWrap
                {
                get { return _arTextBox.WordWrap; }
                set { _arTextBox.WordWrap = value; }
                }
            }

        /// <summary>
        /// The text formatting members common to both wrapped control kinds. Adding a designer
        /// property here also means adding it to both adapters and the outer class.
        /// </summary>
        private interface ITextBase
            {
            Color BackColor { get; set; }
            float CharacterSpacing { get; set; }
            Font Font { get; set; }
            Color ForeColor { get; set; }
            float LineSpacing { get; set; }
            PaddingEx Padding { get; set; }
            VerticalTextAlignment VerticalAlignment { get; set; }
            bool MultiLine { get; set; }
            bool WordWrap { get; set; }
            }
        }
    }
