/*
 * Wraps an ActiveX viewer control as a Windows Forms control and forwards every property and
 * method to the COM interface held in ocx. AxHost creates the underlying COM object from the class
 * id given to the base constructor, then calls AttachInterfaces, which casts that object to
 * IOLEItemViewer and stores it. Until that has happened, or if the cast failed, each member finds
 * ocx null and throws InvalidActiveXStateException. The exception names the member and says
 * whether it was a property get, a property set or a method call. The wrapper keeps no values of
 * its own, so every read goes to the live COM object.
 */
namespace AxGalsatix {
    using System;
    using System.ComponentModel;
    using System.Runtime.InteropServices;
    using Galsatix;
    
    
    /// <summary>
    /// Both attributes describe the control to the Windows Forms designer; the class id here is the
    /// same one handed to the base constructor, so the two must be changed together.
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(true)]
    [System.Windows.Forms.AxHost.ClsidAttribute("{43722453-0134-11d7-b82d-00065bb2e993}")]
    public class AxOLEItemViewer : System.Windows.Forms.AxHost {
    
        /// <summary>
        /// Typed COM interface of the hosted control; it is null until AttachInterfaces succeeds,
        /// and every member below checks it before forwarding.
        /// </summary>
        private Galsatix.IOLEItemViewer ocx;

        /// <summary>
        /// The base AxHost keeps this class id, written without braces, and uses it to create the
        /// COM object later; nothing is created inside this constructor.
        /// </summary>
        public AxOLEItemViewer() : 
                base("43722453-0134-11d7-b82d-00065bb2e993") {
        }

        /// <summary>
        /// DispId tags the property with its dispatch member id on the COM side. Hidden keeps the
        /// designer from writing the value into generated form code, because reading it needs a
        /// live ocx and would otherwise throw.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string objectVersion {
            // Read-only: there is no setter, so the value comes only from the hosted control.
            get {
                if ((this.ocx == null)) {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("objectVersion", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.objectVersion;
            }
        }

        [System.Runtime.InteropServices.DispId(5)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string documentName {
            get {
                if ((this.ocx == null)) {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("documentName", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.documentName;
            }
        }

        [System.Runtime.InteropServices.DispId(6)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int numPages {
            get {
                if ((this.ocx == null)) {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("numPages", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.numPages;
            }
        }

        [System.Runtime.InteropServices.DispId(8)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int curPageNum {
            get {
                if ((this.ocx == null)) {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("curPageNum", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.curPageNum;
            }
            set {
                if ((this.ocx == null)) {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("curPageNum", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.curPageNum = value;
            }
        }

        [System.Runtime.InteropServices.DispId(9)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string curPageItem {
            get {
                if ((this.ocx == null)) {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("curPageItem", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.curPageItem;
            }
            set {
                if ((this.ocx == null)) {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("curPageItem", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.curPageItem = value;
            }
        }

        [System.Runtime.InteropServices.DispId(16)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int zoom {
            get {
                if ((this.ocx == null)) {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("zoom", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.zoom;
            }
            set {
                if ((this.ocx == null)) {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("zoom", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.zoom = value;
            }
        }

        /// <summary>
        /// Returns the COM method's int result unchanged; the wrapper gives it no meaning of its
        /// own.
        /// </summary>
        public virtual int canShowItem(string itemID) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("canShowItem", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int ret = this.ocx.canShowItem(itemID);
            return ret;
        }

        public virtual int showItem(string itemID) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("showItem", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int ret = this.ocx.showItem(itemID);
            return ret;
        }

        /// <summary>
        /// The name is a string and the value a boxed object, marshalled to COM as a VARIANT, so a
        /// wrong type or unknown name can only be reported by the hosted control.
        /// </summary>
        public virtual object get_uiProperty(string propertyName) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("get_uiProperty", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            object ret = this.ocx.get_uiProperty(propertyName);
            return ret;
        }

        /// <summary>
        /// The parameter named ret is the value to store, not a result; it is forwarded as is.
        /// </summary>
        public virtual void set_uiProperty(string propertyName, object ret) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("set_uiProperty", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.set_uiProperty(propertyName, ret);
        }

        /// <summary>
        /// The page number is forwarded without a bounds check against numPages; get_itemForPagenum
        /// below works the same way.
        /// </summary>
        public virtual string get_pageName(int pageNum) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("get_pageName", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string ret = this.ocx.get_pageName(pageNum);
            return ret;
        }

        /// <summary>
        /// Neither navigation call returns anything, so the resulting position has to be read back
        /// through curPageNum if the caller needs it.
        /// </summary>
        public virtual void prevPage() {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("prevPage", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.prevPage();
        }

        public virtual void nextPage() {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("nextPage", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.nextPage();
        }

        public virtual string get_itemForPagenum(int pageNum) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("get_itemForPagenum", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string ret = this.ocx.get_itemForPagenum(pageNum);
            return ret;
        }

        /// <summary>
        /// The fit methods take no arguments and return nothing; since the wrapper stores no zoom
        /// state, zoom must be read again afterwards to see the new value.
        /// </summary>
        public virtual void fitToBest() {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("fitToBest", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.fitToBest();
        }

        public virtual void fitToWidth() {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("fitToWidth", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.fitToWidth();
        }

        public virtual void fitToHeight() {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("fitToHeight", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.fitToHeight();
        }

        /// <summary>
        /// The virtual key code goes to the COM object as a plain int, and its int reply is passed
        /// back unchanged.
        /// </summary>
        public virtual int handleKeypress(int vkKeycode) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("handleKeypress", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int ret = this.ocx.handleKeypress(vkKeycode);
            return ret;
        }

        public virtual void overrideText(string newVal) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("overrideText", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.overrideText(newVal);
        }

        /// <summary>
        /// Takes object so that any value the COM side accepts as a VARIANT can be passed; the
        /// wrapper does not inspect it.
        /// </summary>
        public virtual int showPageItems(object varItemAnyIDs) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("showPageItems", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int ret = this.ocx.showPageItems(varItemAnyIDs);
            return ret;
        }

        /// <summary>
        /// AxHost calls this once the COM object exists. A failed cast is caught, which leaves ocx
        /// null, so the problem surfaces later as InvalidActiveXStateException from whichever
        /// member is used first.
        /// </summary>
        protected override void AttachInterfaces() {
            try {
                this.ocx = ((Galsatix.IOLEItemViewer)(this.GetOcx()));
            }
            catch (System.Exception ) {
            }
        }
    }
}
