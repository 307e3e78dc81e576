using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace TelveTro.Common.Controls.IUI
{
    /// <summary>
    /// Provides the base handling for any object that is
    /// used to link to a form within a container form.
    /// </summary>
    public class CustomLinkObjectBase : ScreenControlBase, IScreenLink
    {
        public event LinkEventHandler LinkClicked;
        public event LinkEventHandler LinkReferenceChanged;

        /// <summary>
        /// Gets or sets the name of the screen class reference that will
        /// be displayed when this link is clicked.
        /// </summary>
        [Category("Behavior"),
        Description("The class name of the screen that this link points to."),
        DefaultValue("")]
        public System.Type LinkReference
        {
            get { return linkReference; }
            set
            {
                linkReference = value;
                // Listeners are told of every assignment, even when the same type is set again.
                if (LinkReferenceChanged != null)
                    LinkReferenceChanged(this, new LinkEventArgs(value));
            }
        }
        private System.Type linkReference;

        /// <summary>
        /// Gets or sets Info object that can be set as a navigation parameter.
        /// </summary>
        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object LinkInfo
        {
            get { return linkInfo; }
            set { linkInfo = value; }
        }
        private object linkInfo;


        /// <summary>
        /// Initializes a new instance of the CustomLinkObjectBase class.
        /// </summary>
        public CustomLinkObjectBase()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            // This is necessary because inheritance from Component.
            this.Name = "CustomLinkObjectBase";

            // This avoids trouble w/ Component.LinkClicked vs. LinkClicked (this).
            this.Click += CustomLinkObjectBase_Click;
        }

        /// <summary>
        /// Checks all registered screen control links to see if the specified ScreenControlContainerForm
        /// is one of the registered controller handling the link when it is clicked.
        /// </summary>
        /// <param name="controller"></param>
        /// <returns>True if the specified ScreenControlContainerForm is registered to the link, otherwise False</returns>
        public bool IsRegisteredTo(ScreenContainerPanel controller)
        {
            if (controller == null) throw new System.ArgumentNullException("controller");

            if (LinkClicked == null) return false;
            // Matches on the delegate target, so any handler method on that controller counts as
            // registered.
            foreach (var invocation in LinkClicked.GetInvocationList()) if (invocation.Target == controller) return true;
            return false;
        }

        private void CustomLinkObjectBase_Click(object sender, System.EventArgs e)
        {
            HandleClick();
        }

        protected void HandleClick()
        {
            if (LinkClicked != null)
                LinkClicked(this, new LinkEventArgs(LinkReference, LinkInfo));
        }
    }

    public class HistoryItem
    {
        internal HistoryItem(System.Type screenType, string screenTitle, object linkInfo)
        {
            ScreenType = screenType;
            ScreenTitle = screenTitle;
            LinkInfo = linkInfo;
        }

        public System.Type ScreenType { get; private set; }

        public string ScreenTitle { get; private set; }

        public object LinkInfo { get; private set; }
    }

    /// <summary>
    /// Despite the read-only base class, this collection exposes mutating methods; the indexer only
    /// casts stored items back to HistoryItem.
    /// </summary>
    public class HistoryItemCollection : System.Collections.ReadOnlyCollectionBase
    {
        public HistoryItem this[int index]
        {
            get { return ((HistoryItem)(InnerList[index])); }
        }

        public void Clear()
        {
            InnerList.Clear();
        }

        public int Add(HistoryItem value)
        {
            return (InnerList.Add(value));
        }

        public void Insert(int index, HistoryItem value)
        {
            InnerList.Insert(index, value);
        }

        public void Remove(HistoryItem value)
        {
            InnerList.Remove(value);
        }

        public void RemoveAt(int index)
        {
            InnerList.RemoveAt(index);
        }

        public void CopyTo(System.Array array, int index)
        {
            InnerList.CopyTo(array, index);
        }
    }
}
