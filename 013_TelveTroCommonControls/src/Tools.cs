using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using JetBrains.Annotations;
using Microsoft.Practices.CompositeUI.Utility;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Models;

namespace TelveTro.Common.Controls
{
    /// <summary>
    /// Common Tools
    /// </summary>
    public static class Tools
    {
        /// <summary>
        /// do nothing event handler
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="args">Args</param>
        public static void DoNothingEventHandler(object sender, EventArgs args)
        {
            // This does nothing
        }

        /// <summary>
        /// do nothing event handler
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="listChangedEventArgs">Args</param>
        public static void ModelListOnListChanged(object sender, System.ComponentModel.ListChangedEventArgs listChangedEventArgs)
        {
            // This does nothing
        }

        /// <summary>
        /// do nothing event handler
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="dataEventNullableArgs">Args</param>
        public static void ModelListOnItemDeleted(object sender, DataEventNullableArgs<Models.Model> dataEventNullableArgs)
        {
            // This does nothing
        }

        /// <summary>
        /// do nothing event handler
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="addingNewEventArgs">Args</param>
        public static void ModelListOnAddingNew(object sender, System.ComponentModel.AddingNewEventArgs addingNewEventArgs)
        {
            // This does nothing
        }

        /// <summary>
        /// do nothing event handler
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="args">Args</param>
        public static void DoNothingEventHandler2(object sender, EventArgs args)
        {
            // This does nothing
        }

        /// <summary>
        /// do nothing event handler
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="args">Args</param>
        public static void DoNothingEventHandler3(object sender, EventArgs args)
        {
            // This does nothing
        }

        /// <summary>
        /// do nothing event handler
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="args">Args</param>
        public static void DoNothingEventHandler4(object sender, EventArgs args)
        {
            // This does nothing
        }

        public static void DoNothingEventHandler5(object sender, EventArgs args)
        {
            // This does nothing
        }

        public static void DoNothingEventHandler6(object sender, EventArgs args)
        {
            // This does nothing
        }

        public static void DoNothingEventHandler7(object sender, EventArgs args)
        {
            // This does nothing
        }

        public static void DoNothingEventHandler8(object sender, EventArgs args)
        {
            // This does nothing
        }

        public static void DoNothingEventHandler9(object sender, EventArgs args)
        {
            
        }

        public static void DoNothingGenericEventHandler<T>(object sender, T args) where T : EventArgs
        {
            // This does nothing
        }

        public static void ListenForFocusLost(SearchUltraTextEditor editor)
        {
            editor.LostFocus += SearchUltraTextEditor_LostFocus;
            if (editor.SearchEditorWithText != null  && editor.SearchEditorWithText.TextBox != null)
            {
                editor.SearchEditorWithText.TextBox.LostFocus += SearchUltraTextEditor_TextBox_LostFocus;
            }
        }

        static void SearchUltraTextEditor_TextBox_LostFocus(object sender, EventArgs e)
        {
            // This does nothing
        }

        static void SearchUltraTextEditor_LostFocus(object sender, EventArgs e)
        {
            // This does nothing
        }

        // Private method accessed through reflecton called in ListenForEvents

        [UsedImplicitly]
        static void OutputMessage(string message)
        {
#if DEBUG
      System.Diagnostics.Debug.WriteLine(message);
#endif
        }

        public static void ListenForEvents(object target, params Tuple<string, string>[] eventTuples)
        {
            Type targetType = target.GetType();

            foreach (var tuple in eventTuples)
            {
                if (targetType.GetEvent(tuple.Item1, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance) != null)
                {
                    var eventDecriptor = targetType.GetEvent(tuple.Item1);
                    var body = tuple.Item2;
                    var OutputMessageMethodInfo = typeof(Tools).GetMethod("OutputMessage", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);

                    var sender = System.Linq.Expressions.Expression.Parameter(typeof(object), "sender");
                    var args = System.Linq.Expressions.Expression.Parameter(typeof(EventArgs), "args");
                    var body1 = System.Linq.Expressions.Expression.Call(OutputMessageMethodInfo, System.Linq.Expressions.Expression.Constant(body));

                    Delegate del = System.Linq.Expressions.Expression.Lambda(eventDecriptor.EventHandlerType, body1, sender, args).Compile();
                    eventDecriptor.AddEventHandler(target, del);
                }
            }
        }
        
        /// <summary>
        /// Listens for the focus and validation events of a control.
        /// </summary>
        /// <param name="targetName">Name of the target.</param>
        /// <param name="target">The target.</param>
        public static void ListenForValidatingEvents(string targetName, Control target)
        {
            ListenForEvents(targetName, target, "Enter", "GotFocus", "LostFocus", "Leave", "Validating", "Validated");
        }

        /// <summary>
        /// Listens for events.
        /// </summary>
        /// <param name="targetName">Name of the target.</param>
        /// <param name="target">The target.</param>
        /// <param name="events">The events.</param>
        public static void ListenForEvents(string targetName, object target, params string[] events)
        {
            var tuples = new List<Tuple<string, string>>();
            foreach (var eventName in events)
            {
                var body = StringFormatter.Format("{0} - {1}", eventName, targetName);
                tuples.Add(new Tuple<string, string>(eventName, body));
            }
            ListenForEvents(target, tuples.ToArray());
        }

        public static void ListenForEvents(Control target, params string[] events)
        {
            ListenForEvents(target.Name, target, events);
        }

        public static void DoNothingPreviewKeyDownEventHandler(object sender, PreviewKeyDownEventArgs args)
        {
            // This does nothing
        }

        public static void DoNothingKeyPressEventHandler(object sender, KeyPressEventArgs args)
        {
            // This does nothing
        }

        /// <summary>
        /// do nothing
        /// </summary>
        public static void DoNothingKeyEventHandler(object sender, KeyEventArgs args)
        {
            // This does nothing
        }

        /// <summary>
        /// do nothing
        /// </summary>
        public static void DoNothingBeforeColPosChanged(object sender, BeforeColPosChangedEventArgs e)
        {
            // This does nothing
        }

        /// <summary>
        /// do nothing
        /// </summary>
        public static void DoNothingInitializeRowEventHandler(object sender, InitializeRowEventArgs args)
        {
            // This does nothing
        }

        /// <summary>
        /// do nothing
        /// </summary>
        public static void DoNothingCellEventHandler(object sender, CellEventArgs args)
        {
            // This does nothing
        }

        /// <summary>
        /// do nothing
        /// </summary>
        public static void DoNothingTabControlCancelEventHandler(object sender, TabControlCancelEventArgs args)
        {
            // This does nothing
        }

        /// <summary>
        /// do nothing
        /// </summary>
        public static void DoNothingMouseEventHandler(object sender, MouseEventArgs args)
        {
            // This does nothing
        }

        /// <summary>
        /// Recursively clears the errors from search ultra text editors.
        /// </summary>
        /// <param name="c">The continer control being searched.</param>
        public static void ClearErrorsFromSearchUltraTextEditors(Control c)
        {
            var searchCtrl = c as SearchUltraTextEditor;
            if (searchCtrl != null)
            {
                searchCtrl.ClearErrors();
            }
            
            foreach (Control ctrl in c.Controls)
            {
                ClearErrorsFromSearchUltraTextEditors(ctrl);
            }
        }

        /// <summary>
        /// Recursively clears the errors from FormattedTextBox containers.
        /// </summary>
        /// <param name="c">The continer control being searched.</param>
        public static void ClearErrorsFromFormattedTextBoxes(Control c)
        {
            var formattedCtrl = c as TelveTro.Common.Controls.FormattedTextBox;
            
            if ((formattedCtrl != null) && !string.IsNullOrEmpty(formattedCtrl.Text)
                && (formattedCtrl.Format != TelveTro.Common.FormatType.None) )
            {
                formattedCtrl.ErrorProvider.SetError(formattedCtrl,"");
            }

            foreach (Control ctrl in c.Controls)
            {
                ClearErrorsFromFormattedTextBoxes(ctrl);
            }
        }

        /// <summary>
        /// Tracts all the way upwards in the control hierarchy to find the control that would be validated if a validation was to be invoked.
        /// </summary>
        /// <param name="controlWeWantToValidate">The control we want to validate.</param>
        /// <returns></returns>
        public static Control FindFocusOnThisThread(Control controlWeWantToValidate)
        {
            foreach (Form form in Application.OpenForms)
            {
                // We are not finding the control who is expecting to be validated. So look for the next form.
                if (form.InvokeRequired != controlWeWantToValidate.InvokeRequired) continue;

                var focusedControl = FindFocus(form);
                if (focusedControl != null)
                {
                    return focusedControl;
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the focus in any form.
        /// </summary>
        /// <returns></returns>
        public static Control FindFocus()
        {
            foreach (Form form in Application.OpenForms)
            {
                var focusedControl = FindFocus(form);
                if (focusedControl != null)
                {
                    return focusedControl;
                }
            }
            return null;
        }

        /// <summary>
        /// Finds control with focus in the control hierarchy.
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        public static Control FindFocus(Control c)
        {
            // try going down from the form to check children
            var focusedControl = FindFocusThroughChildren(c);

            // if we didn't find it down from the form, go up from the form to check parents
            if (focusedControl == null)
            {
                focusedControl = FindFocusThroughParent(c);
            }
            return focusedControl;
        }

        /// <summary>
        /// Recursively goes up the hierachy looking for focus.
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        private static Control FindFocusThroughParent(Control c)
        {
            if (c == null)
            {
                return null;
            }
            if (c.Focused)
            {
                return c;
            }
            return FindFocusThroughParent(c.Parent);
        }

        /// <summary>
        /// Recursively goes down the hierachy looking for focus.
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        private static Control FindFocusThroughChildren(Control c)
        {
            if (c.Focused)
            {
                return c;
            }

            foreach(Control ctrl in c.Controls)
            {
                var focusedChild = FindFocusThroughChildren(ctrl);
                if (focusedChild != null)
                {
                    return focusedChild;
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the user privilege provider.
        /// </summary>
        /// <param name="control">The presenter control.</param>
        /// <returns></returns>
        public static IUserPrivilegeProvider FindUserPrivilegeProvider(Control control)
        {
            if(control == null)
            {
                return null;
            }
            var provider = control as IUserPrivilegeProvider;
            return provider ?? FindUserPrivilegeProvider(control.Parent);
        }


        /// <summary>
        /// get disposable cursor-preserver to use in using-statement constructs
        ///   returns a dipsosable object that will set control's cursor to the provided value
        ///   upon initialization and will restore cursor to its original value upon disposal
        /// </summary>
        /// <param name="control">control for which we need to change cursor</param>
        /// <param name="newCursor">new cursor</param>
        /// <returns>disposable object</returns>
        public static IDisposable GetCursorPreserver(System.Windows.Forms.Control control, System.Windows.Forms.Cursor newCursor)
        {
            // create dynamically bindable property proxy
            var proxy = new DynamicallyBindableProxy<Cursor>( () => control.Cursor, c => control.Cursor = c );
            return proxy.BoundTo(newCursor);
        }


        /// <summary>
        /// Makes the event args.
        /// </summary>
        /// <remarks>If a generic method is required for usage in an event handler then use the one provided in the Model.Tools partial class.</remarks>
        /// <typeparam name="T"></typeparam>
        /// <param name="v">The object that will be put in the event args.</param>
        /// <returns></returns>
        public static DataEventArgs<T> MakeEventArgs<T>(T v) where T:class
        {
            return TelveTro.Common.Model.Tools.MakeEventArgs(v);
        }

        /// <summary>
        /// Makes the event args.
        /// </summary>
        /// <remarks>If a generic method is required for usage in an event handler then use the one provided in the Model.Tools partial class.</remarks>
        /// <typeparam name="T"></typeparam>
        /// <param name="v">The object that will be put in the event args.</param>
        /// <returns></returns>
        public static DataEventNullableArgs<T> MakeNullableEventArgs<T>(T v) where T : class
        {
            return TelveTro.Common.Model.Tools.MakeNullableEventArgs(v);
        }

        /// <summary>
        /// Sets the auto scroll.
        /// </summary>
        /// <param name="control">The control.</param>
        /// <param name="preferredSize">Size of the preferred.</param>
        public static void SetAutoScroll(ScrollableControl control, System.Drawing.Size preferredSize)
        {
            control.AutoScrollMinSize = new System.Drawing.Size(0, 0);
            bool hScrollable = preferredSize.Width > control.Width;
            bool vScrollable = preferredSize.Height > control.Height;
            
            control.AutoScroll = false;
            control.HorizontalScroll.Visible = hScrollable;
            control.VerticalScroll.Visible = vScrollable;
            control.AutoScroll = true;

            control.AutoScrollMinSize = preferredSize;
        }

        /// <summary>
        /// Contains the specified child.
        /// </summary>
        /// <param name="parent">The parent control.</param>
        /// <param name="child">The child of either the parent or a descendant control of the parent.</param>
        /// <returns></returns>
        public static bool Contains(this Control parent, Control child)
        {
            if(child == null)
            {
                return false; //need to jump-out if nothing to search
            }
            if(parent.Controls.Contains(child))
            {
                return true;
            }
            return Contains(parent, child.Parent);

        }
    }
}
