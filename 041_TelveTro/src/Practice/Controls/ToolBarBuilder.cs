/*
 * Collects toolbar tools together with, per tool, the texts to translate (caption, tool tip and
 * edit-box placeholder), a required privilege, an availability callback and a click action.
 * Derived classes create tools with the Create methods, which all pass through
 * SetStandardSharedProps. They then wrap the result in Privilege, Available or ClickAction, each
 * of which registers the tool's key and returns the same tool, so the calls can be nested. At run
 * time PerformClick dispatches by key, Available combines the privilege check with the callback,
 * and PerformTranslation calls every registered text getter again. The DEBUG-only Verify methods
 * check that keys were added in strictly ascending ordinal order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using TelveTro.Common;
using TelveTro.Common.Security;
using TelveTro.PracticeSchema.License;
using Infragistics.Win;
using Infragistics.Win.UltraWinToolbars;
using JetBrains.Annotations;

namespace TelveTro.Practice.Controls
{
    /// <summary>Letting you build a tool bar together with actions and
    /// permissions!
    /// (That is the current intent of this class!)</summary>
    public abstract class ToolBarBuilder<TClickAction>
    {
        /// <summary>
        /// Maps each tool to its caption getter; filled by SetStandardSharedProps and replayed by
        /// PerformTranslation to refresh captions.
        /// </summary>
        private readonly Dictionary<ToolBase, Func<string>> _translatableTools =
            new Dictionary<ToolBase, Func<string>>();

        /// <summary>
        /// Maps each tool to its tool tip getter; filled by SetToolTip, and a second entry for the
        /// same tool makes Add throw.
        /// </summary>
        private readonly Dictionary<ToolBase, Func<string>> _translatableToolTips =
            new Dictionary<ToolBase, Func<string>>();

        /// <summary>
        /// Edit-box tools whose NullText placeholder is the caption; kept apart because NullText
        /// belongs to the TextEntryTool itself rather than to its SharedProps.
        /// </summary>
        private readonly Dictionary<TextEntryTool, Func<string>> _translatableTextEntryTools =
            new Dictionary<TextEntryTool, Func<string>>();

        /// <summary>
        /// Maps a tool key to its required privilege stored as int; PopupMenuTool keys are never
        /// added, and a second registration for the same key makes Add throw ArgumentException.
        /// </summary>
        private readonly Dictionary<string, int> _privileges =
            new Dictionary<string, int>();

        /// <summary>
        /// Maps a tool key to a callback that decides availability from the user's privileges and
        /// the license data; consulted last by Available.
        /// </summary>
        private readonly Dictionary<string, Func<PrivilegesBase, PracticeLicenseData, bool>> _toolAvailable =
            new Dictionary<string, Func<PrivilegesBase, PracticeLicenseData, bool>>();

        /// <summary>
        /// Maps a tool key to the action that PerformClick runs with the caller's argument; at most
        /// one action per key.
        /// </summary>
        private readonly Dictionary<string, Action<TClickAction>> _clickActions =
            new Dictionary<string, Action<TClickAction>>();

        public bool PerformClick(string toolKey, TClickAction mainApp)
        {
            Action<TClickAction> action;
            // Returns false for keys with no registered action, so the caller can tell that
            // nothing handled the click.
            if (_clickActions.TryGetValue(toolKey, out action))
            {
                action(mainApp);
                return true;
            }

            return false;
        }

        protected ToolBase ClickAction(Action<TClickAction> action, ToolBase tool)
        {
            // Keyed by tool.Key, so the tool's key must already be set; registering a second
            // action for the same key throws ArgumentException.
            _clickActions.Add(tool.Key, action);
            return tool;
        }

        protected ToolBase CreateButtonTool(string key, Func<string> getCaption, string category,
            Image image = null, Func<string> getToolTip = null)
        {
            ToolBase result = new ButtonTool(key);
            // The image goes on the small appearance only; passing null leaves the button without
            // an image.
            result.SharedProps.AppearancesSmall.Appearance.Image = image;
            return SetStandardSharedProps(result, getCaption, category, getToolTip);
        }

        protected ToolBase CreateComboBoxTool(string key, Func<string> getCaption, string category,
            ValueList valueList, Func<string> getToolTip = null)
        {
            ToolBase result = new ReportDesignerComboBoxTool(key)
            {
                ValueList = valueList
            };
            return SetStandardSharedProps(result, getCaption, category, getToolTip);
        }

        protected ToolBase CreateControlContainerTool(string key, Func<string> getCaption, string category,
            Func<string> getToolTip = null)
        {
            return SetStandardSharedProps(new ControlContainerTool(key), getCaption, category, getToolTip);
        }

        protected ToolBase CreateLabelTool(string key, Func<string> getCaption, string category,
            Func<string> getToolTip = null)
        {
            return SetStandardSharedProps(new LabelTool(key), getCaption, category, getToolTip);
        }
        protected ToolBase CreateFontListTool(string key, Func<string> getCaption, string category,
            Func<string> getToolTip = null)
        {
            return SetStandardSharedProps(new ReportDesignerFontListTool(key),
                getCaption, category, getToolTip);
        }

        protected ToolBase CreateEditBoxTool(string key, Func<string> getCaption, string category,
            Func<string> getToolTip = null)
        {
            TextEntryTool result = (TextEntryTool)SetStandardSharedProps(new TextEntryTool(key),
                getCaption, category, getToolTip);
            // The placeholder shown in the empty box is the caption; getCaption is invoked
            // directly here, so unlike in the other Create methods it must not be null.
            result.InstanceProps.MinimumSizeOnRibbon = RibbonToolSize.Large;
            result.NullText = getCaption();
            // Registered so PerformTranslation also refreshes NullText; the caption itself is
            // already registered by SetStandardSharedProps.
            _translatableTextEntryTools.Add(result, getCaption);
            return result;
        }

        protected ToolBase CreatePopupControlContainerTool(string key, Func<string> getCaption, string category,
            Func<string> getToolTip = null)
        {
            return SetStandardSharedProps(new PopupControlContainerTool(key), getCaption, category, getToolTip);
        }
        protected ToolBase CreatePopupColorPickerTool(string key, Func<string> getCaption, string category,
            Func<string> getToolTip = null)
        {
            return SetStandardSharedProps(new PopupColorPickerTool(key), getCaption, category, getToolTip);
        }
        protected ToolBase CreatePopupMenuTool(string key, Func<string> getCaption, string category,
            Func<string> getToolTip = null)
        {
            return SetStandardSharedProps(new PopupMenuTool(key), getCaption, category, getToolTip);
        }

        protected ToolBase CreateStateButtonTool(string key, Func<string> getCaption, string category, string optionSetKey, Func<string> getToolTip = null)
        {
            return SetStandardSharedProps(new StateButtonTool(key, optionSetKey), getCaption, category, getToolTip);
        }

        protected ToolBase CreateStateButtonTool(string key, Func<string> getCaption, string category, Func<string> getToolTip = null)
        {
            return SetStandardSharedProps(new StateButtonTool(key), getCaption, category, getToolTip);
        }
        /// <summary>
        /// Each getter is called again, so captions, placeholders and tool tips take whatever the
        /// getters now return, for example after the UI culture changes.
        /// </summary>
        public void PerformTranslation()
        {
            foreach (KeyValuePair<ToolBase, Func<string>> tool in _translatableTools)
            {
                tool.Key.SharedProps.Caption = tool.Value();
            }

            foreach (KeyValuePair<TextEntryTool, Func<string>> tool in _translatableTextEntryTools)
            {
                tool.Key.NullText = tool.Value();
            }

            foreach (KeyValuePair<ToolBase, Func<string>> tool in _translatableToolTips)
            {
                tool.Key.SharedProps.ToolTipText = tool.Value();
            }
        }

        /// <summary>
        /// Returns null when no privilege was registered for the key; Available reads null as
        /// meaning that no privilege check applies.
        /// </summary>
        public int? Privilege(string toolKey)
        {
            int privilege;
            if (_privileges.TryGetValue(toolKey, out privilege))
            {
                return privilege;
            }
            return null;
        }

        protected ToolBase Privilege(Privilege requiredPrivilege, ToolBase tool)
        {
            // Menu tools are excluded here.
            if (!(tool is PopupMenuTool))
            {
                // PopupMenuTools are left out of the table, so Privilege(string) returns null for
                // their keys.
                _privileges.Add(tool.Key, (int)requiredPrivilege);
            }

            return tool;
        }

        public bool? Available([NotNull] string toolKey,
            [CanBeNull] PrivilegesBase privileges,
            [NotNull] PracticeLicenseData licenseData)
        {
            // toolKey and licenseData are required; privileges may be null, which fails any
            // registered privilege check.
            if (toolKey == null)
            {
                throw new ArgumentNullException("toolKey");
            }
            if (licenseData == null)
            {
                throw new ArgumentNullException("licenseData");
            }

            // If a privilege is registered and not held, the result is false and the callback is
            // skipped; otherwise a registered callback decides; with no callback the result is
            // true when a privilege was met and null when none was registered. For example, a held
            // privilege plus a callback that returns false gives false.
            bool? result;
            int? privilege = Privilege(toolKey);
            if (privilege != null)
            {
                if (privileges != null && privileges.HasRole((int)privilege))
                {
                    result = true;
                }
                else
                {
                    // This early return lets a missing privilege win over any availability
                    // callback.
                    return false;
                }
            }
            else
            {
                result = null;
            }

            Func<PrivilegesBase, PracticeLicenseData, bool> availableCallback;
            if (_toolAvailable.TryGetValue(toolKey, out availableCallback))
            {
                // The callback's answer replaces the privilege result, including the true from a
                // met privilege.
                return availableCallback(privileges, licenseData);
            }
            return result;
        }

        protected ToolBase Available([NotNull] Func<PrivilegesBase, PracticeLicenseData, bool> availableWhen,
            ToolBase tool)
        {
            // Menu tools are excluded here.
            if (!(tool is PopupMenuTool))
            {
                // Menu tools get no callback, so Available falls back to the privilege result for
                // them.
                _toolAvailable.Add(tool.Key, availableWhen);
            }

            return tool;
        }

        protected ToolBase SetToolTip(ToolBase tool,
            Func<string> getToolTip)
        {
            if (getToolTip != null)
            {
                // Add throws if the tool already has a tool tip getter; SetStandardSharedProps
                // already calls this method, so calling it again for the same tool fails.
                _translatableToolTips.Add(tool, getToolTip);
                tool.SharedProps.ToolTipText = getToolTip();
            }

            return tool;
        }

        protected ToolBase SetStandardSharedProps(ToolBase tool, Func<string> getCaption, string category,
            Func<string> getToolTip)
        {
            SharedProps sharedProps = tool.SharedProps;
            if (getCaption != null)
            {
                sharedProps.Caption = getCaption();
                // A null getCaption leaves the caption unset and keeps the tool out of
                // translation.
                _translatableTools.Add(tool, getCaption);
            }

            sharedProps.Category = category;
            SetToolTip(tool, getToolTip);
            // Every tool built through this method starts hidden.
            tool.SharedProps.Visible = false;

            return tool;
        }

        /// <summary>
        /// Conditional("DEBUG") removes calls to this method from builds without the DEBUG symbol,
        /// so the check costs nothing there.
        /// </summary>
        [Conditional("DEBUG")]
        protected static void VerifyToolBarOrder(IEnumerable<UltraToolbar> toolBars)
        {
            // Starting from the empty string flags only an empty first key; each later key must be
            // ordinally greater than the one before it, so duplicates are reported too. For
            // example, keys "Edit", "File", "Alpha" yield "Found Alpha after File.".
            string previous = string.Empty;
            StringBuilder violations = new StringBuilder();
            foreach (UltraToolbar toolBar in toolBars)
            {
                string current = toolBar.Key;
                if (string.CompareOrdinal(current, previous) <= 0)
                {
                    violations.AppendLine(StringFormatter.Format("Found {0} after {1}.", current, previous));
                }
                previous = current;
            }

            if (violations.Length > 0)
            {
                // Violations are collected first, so one exception lists every key that is out of
                // order.
                throw new InvalidOperationException("Please add tool bars in alphabetical order." + "\r\n" + violations);
            }
        }

        [Conditional("DEBUG")]
        protected static void VerifyToolOrder(ToolsCollectionBase tools)
        {
            // Applies the same strictly ascending ordinal check as VerifyToolBarOrder to the keys
            // of a tools collection.
            string previous = string.Empty;
            StringBuilder violations = new StringBuilder();
            foreach (ToolBase curr in tools)
            {
                string current = curr.Key;
                if (string.CompareOrdinal(current, previous) <= 0)
                {
                    violations.AppendLine(StringFormatter.Format("Found {0} after {1}.", current, previous));
                }
                previous = current;
            }

            if (violations.Length > 0)
            {
                throw new InvalidOperationException("Please add tools in alphabetical order." + "\r\n" +
                                                    violations);
            }
        }
    }
}
