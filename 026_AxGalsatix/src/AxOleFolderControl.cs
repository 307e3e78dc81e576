/*
 * Hosts an ActiveX control in Windows Forms and connects an event sink to it. AttachInterfaces
 * stores the control's IOleFolderControl interface in ocx. CreateSink then builds an
 * AxOleFolderControlEventMulticaster and registers it through a connection point for
 * IOleFolderControlEvents, which needs ocx to be set already. DetachSink later disconnects that
 * registration, and the other members forward to ocx, throwing InvalidActiveXStateException while
 * it is null.
 */
namespace AxGalsatix {
    using System;
    using System.ComponentModel;
    using System.Runtime.InteropServices;
    using Galsatix;

    [System.Windows.Forms.AxHost.ClsidAttribute("{f2f1e61f-fd2b-41b4-974c-bd74ff46341e}")]
    [System.ComponentModel.DesignTimeVisible(true)]
    public class AxOleFolderControl : System.Windows.Forms.AxHost {
        private Galsatix.IOleFolderControl ocx;
        private AxOleFolderControlEventMulticaster eventMulticaster;
        /// <summary>
        /// Connection point registration made in CreateSink; it stays null if that step threw.
        /// </summary>
        private System.Windows.Forms.AxHost.ConnectionPointCookie cookie;
        public AxOleFolderControl() : 
                base("f2f1e61f-fd2b-41b4-974c-bd74ff46341e") {
        }

        /// <summary>
        /// Write-only and hidden from the property grid; with no getter, the current value cannot
        /// be read back through this wrapper.
        /// </summary>
        [System.Runtime.InteropServices.DispId(2)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual sbyte allowSingleSelectionOnly {
            set {
                if ((this.ocx == null)) {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("allowSingleSelectionOnly", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.allowSingleSelectionOnly = value;
            }
        }

        /// <summary>
        /// Returns the COM result as an sbyte without interpretation; the wrapper does not require
        /// init to run before the other calls.
        /// </summary>
        public virtual sbyte init() {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("init", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            sbyte ret = this.ocx.init();
            return ret;
        }

        public virtual void showFolders(sbyte show) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("showFolders", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.showFolders(show);
        }

        /// <summary>
        /// Selections travel as a plain object, a VARIANT on the COM side, in both directions; the
        /// wrapper never inspects their shape.
        /// </summary>
        public virtual object selectedFolders() {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("selectedFolders", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            object ret = this.ocx.selectedFolders();
            return ret;
        }

        public virtual void selectFolders(object v) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("selectFolders", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.selectFolders(v);
        }

        /// <summary>
        /// If ocx is still null or the connection fails, the exception is caught, leaving cookie
        /// null so no events reach the sink.
        /// </summary>
        protected override void CreateSink() {
            try {
                this.eventMulticaster = new AxOleFolderControlEventMulticaster(this);
                this.cookie = new System.Windows.Forms.AxHost.ConnectionPointCookie(this.ocx, this.eventMulticaster, typeof(Galsatix.IOleFolderControlEvents));
            }
            catch (System.Exception ) {
            }
        }

        /// <summary>
        /// When cookie is null because CreateSink failed, the exception from Disconnect is caught
        /// as well, so detaching does not throw out of here.
        /// </summary>
        protected override void DetachSink() {
            try {
                this.cookie.Disconnect();
            }
            catch (System.Exception ) {
            }
        }

        protected override void AttachInterfaces() {
            try {
                this.ocx = ((Galsatix.IOleFolderControl)(this.GetOcx()));
            }
            catch (System.Exception ) {
            }
        }
    }

    /// <summary>
    /// ClassInterfaceType.None makes COM see this object only through the event interface it
    /// implements, which is the interface the connection point asks for.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class AxOleFolderControlEventMulticaster : Galsatix.IOleFolderControlEvents {

        /// <summary>
        /// Back reference to the wrapper that created this sink, set once in the constructor.
        /// </summary>
        private AxOleFolderControl parent;

        public AxOleFolderControlEventMulticaster(AxOleFolderControl parent) {
            this.parent = parent;
        }
    }
}
