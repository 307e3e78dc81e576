// Stand-in for the outside grid-toolkit library (Infragistics.Win; not served by any registry): written from this program's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Shared;

namespace Infragistics.Win
{
    public delegate void PropertyChangedEventHandler(object sender, PropertyChangedEventArgs e);
    /// <summary>Raised by the library's controls when one of their (sub-object) properties changes.</summary>
    public class PropertyChangedEventArgs : EventArgs
    {
        public PropertyChangedEventArgs(PropChangeInfo changeInfo) { ChangeInfo = changeInfo; }
        public PropChangeInfo ChangeInfo { get; }
    }

    /// <summary>Base of the library's own-drawn controls: an element tree, filters, appearances and property-change events.</summary>
    [ToolboxItem(false)]
    public class UltraControlBase : UserControl, IUltraControl, IUltraControlElement, ISupportInitialize
    {
        private ControlUIElementBase _main;
        public UltraControlBase() { SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true); }
        [Browsable(false)] public IUIElementDrawFilter DrawFilter { get; set; }
        [Browsable(false)] public IUIElementCreationFilter CreationFilter { get; set; }
        public ControlUIElementBase MainUIElement => _main ?? (_main = CreateMainUIElement());
        protected virtual ControlUIElementBase CreateMainUIElement() => new SimpleControlUIElement(this);
        public virtual ControlUIElementBase ControlUIElement => MainUIElement;
        public bool UseAppStyling { get; set; } = true;
        protected EventHandlerList EventsOptimized => Events;
        private Appearance _appearance;
        public AppearanceBase Appearance { get => _appearance ?? (_appearance = new Appearance()); set => _appearance = value as Appearance; }
        public EmbeddableElementDisplayStyle DisplayStyle { get; set; }
        public DefaultableBoolean UseOsThemes { get; set; }
        public string StyleSetName { get; set; }
        public string StyleLibraryName { get; set; }
        public UIElementBorderStyle BorderStyleUI { get; set; }
        public bool SupportThemes { get; set; } = true;
        public event PropertyChangedEventHandler PropertyChanged;
        public event UIElementEventHandler MouseEnterElement;
        public event UIElementEventHandler MouseLeaveElement;
        protected virtual void OnMouseEnterElement(UIElementEventArgs e) => MouseEnterElement?.Invoke(this, e);
        protected virtual void OnMouseLeaveElement(UIElementEventArgs e) => MouseLeaveElement?.Invoke(this, e);
        private int _updating;
        public virtual void BeginUpdate() { _updating++; }
        public virtual void EndUpdate() { if (_updating > 0) _updating--; Invalidate(); }
        public bool IsUpdating => _updating > 0;
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e) => PropertyChanged?.Invoke(this, e);
        protected void NotifyPropChange(object propId) => OnPropertyChanged(new PropertyChangedEventArgs(new PropChangeInfo(this, propId, null)));
        protected void OnSubObjectPropChanged(PropChangeInfo propChange) => OnPropertyChanged(new PropertyChangedEventArgs(propChange));
        /// <summary>
        /// Empty in this stub, and nothing here sets IsInitializing, so it stays false; in the
        /// library a control reports that it is initializing between BeginInit and EndInit.
        /// </summary>
        public virtual void BeginInit() { }
        public virtual void EndInit() { }
        public bool IsInitializing { get; protected set; }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // This stub draws the element tree only when a draw or creation filter is set, and
            // otherwise paints as a plain UserControl; the library's controls always paint through
            // their main element.
            if (DrawFilter != null || CreationFilter != null) { var m = MainUIElement; m.Rect = ClientRectangle; m.DrawElement(e.Graphics, e.ClipRectangle); }
        }
        protected override void OnResize(EventArgs e) { base.OnResize(e); _main?.DirtyChildElements(false); }
        public Point PointToControl(Point screen) => PointToClient(screen);
    }

    /// <summary>Paints a plain Windows Forms control through the element tree so draw and creation filters run.</summary>
    internal static class FilterPainter
    {
        public static void Paint(Control c, ref ControlUIElementBase main, IUIElementDrawFilter draw, IUIElementCreationFilter create, PaintEventArgs e)
        {
            if (draw == null && create == null) return;
            if (main == null) main = new SimpleControlUIElement(c);
            main.Rect = c.ClientRectangle;
            main.DrawElement(e.Graphics, e.ClipRectangle);
        }
    }

    [Flags]
    public enum SpecialKeys { None = 0, Alt = 1, Ctrl = 2, Shift = 4, AltCtrl = 3, AltShift = 5, CtrlShift = 6, All = 7 }

    /// <summary>One key-to-action rule of a control.</summary>
    public abstract class KeyActionMappingBase
    {
        protected KeyActionMappingBase(Keys keyCode, Enum actionCode, long stateDisallowed, long stateRequired, SpecialKeys specialKeysDisallowed, SpecialKeys specialKeysRequired)
        { KeyCode = keyCode; ActionCodeValue = actionCode; StateDisallowedValue = stateDisallowed; StateRequiredValue = stateRequired; SpecialKeysDisallowed = specialKeysDisallowed; SpecialKeysRequired = specialKeysRequired; }
        public Keys KeyCode { get; set; }
        public SpecialKeys SpecialKeysRequired { get; set; }
        public SpecialKeys SpecialKeysDisallowed { get; set; }
        protected Enum ActionCodeValue { get; set; }
        protected long StateRequiredValue { get; set; }
        protected long StateDisallowedValue { get; set; }
        /// <summary>Whether this rule applies to the pressed key, the modifier keys and the control state.</summary>
        public bool Matches(Keys key, SpecialKeys special, long state)
            => key == KeyCode && (special & SpecialKeysRequired) == SpecialKeysRequired && (special & SpecialKeysDisallowed) == 0
               && (state & StateRequiredValue) == StateRequiredValue && (state & StateDisallowedValue) == 0;
    }

    /// <summary>The key-to-action rules of a control.</summary>
    public abstract class KeyActionMappingsBase : IEnumerable
    {
        protected readonly List<KeyActionMappingBase> Mappings = new List<KeyActionMappingBase>();
        public int Count => Mappings.Count;
        public void Remove(int index) => Mappings.RemoveAt(index);
        public void Remove(KeyActionMappingBase mapping) => Mappings.Remove(mapping);
        public void Clear() => Mappings.Clear();
        public int Add(KeyActionMappingBase mapping) { Mappings.Add(mapping); return Mappings.Count - 1; }
        public bool Contains(KeyActionMappingBase mapping) => Mappings.Contains(mapping);
        protected KeyActionMappingBase GetItem(int index) => Mappings[index];
        public IEnumerator GetEnumerator() => Mappings.GetEnumerator();
        public static SpecialKeys CurrentSpecialKeys
            => (Control.ModifierKeys.HasFlag(Keys.Alt) ? SpecialKeys.Alt : 0) | (Control.ModifierKeys.HasFlag(Keys.Control) ? SpecialKeys.Ctrl : 0) | (Control.ModifierKeys.HasFlag(Keys.Shift) ? SpecialKeys.Shift : 0);
    }

    /// <summary>Windows visual-style facts and the theme-changed notice.</summary>
    public static class XPThemes
    {
        /// <summary>
        /// This stub raises ThemeChanged only when OnThemeChanged is called; it does not listen for
        /// system theme changes as the library does.
        /// </summary>
        public static event EventHandler ThemeChanged;
        public static bool IsThemeActive => System.Windows.Forms.VisualStyles.VisualStyleRenderer.IsSupported;
        public static bool IsAppThemeActive => Application.RenderWithVisualStyles;
        public static bool IsAppThemed => Application.RenderWithVisualStyles;
        public static bool AppControlsThemeThemed => Application.RenderWithVisualStyles;
        public static string CurrentThemeName => IsThemeActive ? System.Windows.Forms.VisualStyles.VisualStyleInformation.DisplayName : string.Empty;
        public static readonly ThemeClass TreeView = new ThemeClass("TREEVIEW");
        public static readonly ThemeClass ToolBar = new ThemeClass("TOOLBAR");
        public static readonly ThemeClass Button = new ThemeClass("BUTTON");
        internal static void OnThemeChanged() => ThemeChanged?.Invoke(null, EventArgs.Empty);
        public class ThemeClass
        {
            internal ThemeClass(string name) { Name = name; }
            public string Name { get; }
            public bool IsActive => IsThemeActive;
            /// <summary>
            /// This stub returns a fixed system colour, not a colour read from the active visual
            /// style.
            /// </summary>
            public Color BorderColor => SystemColors.ControlDark;
            /// <summary>Draws a toolbar-style button face.</summary>
            public bool DrawToolbarButton(bool dropDown, bool splitPart, UIElementButtonState state, ref UIElementDrawParams drawParams, Rectangle rect, Rectangle clip)
            {
                // This stub ignores dropDown, splitPart and clip. When the button is hot or
                // pressed, it draws only a raised or sunken 3D border instead of the themed
                // toolbar part. It returns true whenever a Graphics is given.
                if (drawParams.Graphics == null) return false;
                var hot = (state & (UIElementButtonState.HotTracked | UIElementButtonState.MouseOver)) != 0;
                var down = (state & (UIElementButtonState.MouseDown | UIElementButtonState.MouseDownAndOver | UIElementButtonState.StateButtonDown)) != 0;
                if (hot || down) ControlPaint.DrawBorder3D(drawParams.Graphics, rect, down ? Border3DStyle.SunkenOuter : Border3DStyle.RaisedInner);
                return true;
            }
            /// <summary>Draws a push-button face.</summary>
            public bool DrawPushButton(ref UIElementDrawParams drawParams, Rectangle rect, Rectangle clip, UIElementButtonState state, bool focused)
            {
                // This stub draws a classic push button with ControlPaint and ignores focused and
                // clip, rather than drawing the themed button part.
                if (drawParams.Graphics == null) return false;
                var down = (state & (UIElementButtonState.MouseDown | UIElementButtonState.MouseDownAndOver)) != 0;
                ControlPaint.DrawButton(drawParams.Graphics, rect, down ? ButtonState.Pushed : ButtonState.Normal);
                return true;
            }
        }
    }

    /// <summary>The Office-look colours the program borrows.</summary>
    public static class Office2003Colors
    {
        /// <summary>
        /// These colours are fixed in this stub; the library's Office 2003 colours follow the
        /// current Windows colour scheme.
        /// </summary>
        public static Color MainMenuBarGradientLight => Color.FromArgb(158, 190, 245);
        public static Color OutlookNavPaneBorder => Color.FromArgb(0, 45, 150);
        public static Color OutlookNavPaneCurrentGroupHeaderForecolor => Color.White;
        public static Color OutlookNavPaneCurrentGroupHeaderGradientDark => Color.FromArgb(0, 45, 150);
        public static Color OutlookNavPaneCurrentGroupHeaderGradientLight => Color.FromArgb(89, 135, 214);
        public static Color OutlookNavPaneLabelItemGradientLight => Color.FromArgb(227, 239, 255);
        public static Color OutlookNavPaneSelectedGroupHeaderGradientDark => Color.FromArgb(251, 230, 148);
        public static Color OutlookNavPaneSelectedGroupHeaderGradientLight => Color.FromArgb(255, 255, 220);
    }

    public class Office2007ColorTable
    {
        public static Office2007ColorTable Colors { get; } = new Office2007ColorTable();
        /// <summary>
        /// This stub holds one fixed set of colours; the library's Office 2007 colour table changes
        /// with the chosen colour scheme.
        /// </summary>
        public Color OutlookNavPaneSelectedGroupHeaderGradientDark => Color.FromArgb(255, 213, 77);
        public Color OutlookNavPaneSelectedGroupHeaderGradientLight => Color.FromArgb(255, 249, 216);
        public Color OutlookNavPaneSelectedGroupHeaderForecolor => Color.Black;
        public Color OutlookNavPaneCurrentGroupHeaderForecolor => Color.FromArgb(21, 66, 139);
        public Color TaskPaneNavigationArea => Color.FromArgb(191, 219, 255);
        public Color TaskPaneNavigationToolSeparatorLight => Color.White;
        public Color TaskPaneNavigationToolSeparatorDark => Color.FromArgb(154, 198, 255);
    }
}
