/*
 * Declares the managed bindings for a COM type library in the Galsatix namespace: four COM classes
 * marked ComImport (OLEClientClass, OLEItemClass, OLEItemViewerClass, OleFolderControlClass), each
 * paired with the interfaces it implements. Every class member is an extern InternalCall stub, so
 * the runtime forwards each call to the COM object rather than running managed code. Strings cross
 * the boundary as BSTRs, object results as VARIANTs or raw IUnknown references, and handles as
 * 32-bit ints. No state is held on the managed side; it all lives in the COM objects. The CS1591
 * warning (missing XML doc comment on a public member) is switched off here and back on at the
 * end.
 */
#pragma warning disable 1591

namespace Galsatix
{
    /// <summary>
    /// TypeLibType 2 is TypeLibTypeFlags.FCanCreate. Because the class is ComImport and carries a
    /// Guid, `new OLEClientClass()` activates the COM object registered under that class Guid
    /// instead of building a managed object. ClassInterfaceType.None means no automatic class
    /// interface is generated, so callers reach members through IOLEClient or OLEClient, or through
    /// the class members below, which forward to the same COM object.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibType(((short)(2)))]
    [System.Runtime.InteropServices.Guid("AACB96E4-0B74-11D7-B82D-00065BB2E993")]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComImport()]
    public class OLEClientClass : OLEClient, IOLEClient
    {
        /// <summary>
        /// The DispId on each class member has to match the member with the same name in
        /// IOLEClient. Late-bound callers reach the COM method by this number, so changing it on
        /// one side alone sends calls to a different method.
        /// </summary>
        [System.Runtime.InteropServices.DispId(33)]
        public virtual extern string id
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Read-only, returned as a plain 32-bit int. Nothing here restricts which values it can
        /// take, so callers should not assume it is only 0 or 1.
        /// </summary>
        [System.Runtime.InteropServices.DispId(34)]
        public virtual extern int isOpen
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// This is the getter of a parameterized property, which C# cannot declare; SpecialName
        /// plus the get_ prefix is how it appears, and C# callers call it as an ordinary method.
        /// clientID has no MarshalAs, and COM interop marshals a string as a BSTR by default, so it
        /// travels the same way as the explicitly tagged parameters further down.
        /// </summary>
        [System.Runtime.InteropServices.DispId(35)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName()]
        public virtual extern int get_anyClientExists(string clientID);


        /// <summary>
        /// MarshalAs Struct marks the return as a VARIANT. The runtime converts it into whatever
        /// managed value it holds; an array inside a VARIANT, for example, arrives as a managed
        /// array. Callers have to inspect or cast the result before using it.
        /// </summary>
        [System.Runtime.InteropServices.DispId(2)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern object all();

        /// <summary>
        /// MarshalAs IUnknown hands back the raw COM object reference without converting it. The
        /// caller must cast it to whatever COM interface it needs, and the cast succeeds only if
        /// the object answers QueryInterface for that interface.
        /// </summary>
        [System.Runtime.InteropServices.DispId(3)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern object all_enum();

        /// <summary>
        /// Another parameterized-property getter, with the ID passed explicitly as a BSTR. The int
        /// result is passed through exactly as the COM object returns it.
        /// </summary>
        [System.Runtime.InteropServices.DispId(5)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName()]
        public virtual extern int get_anyClientEmpty([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string clientID);

        /// <summary>
        /// Same calling shape as get_anyClientEmpty: a BSTR ID goes in and an unconverted int comes
        /// back.
        /// </summary>
        [System.Runtime.InteropServices.DispId(6)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName()]
        public virtual extern int get_anyClientIsOLEViewable([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string clientID);

        /// <summary>
        /// The In attribute marks clientID as input only, so the runtime does not copy the string
        /// back after the call. The int result is returned unchanged, and the managed side never
        /// checks it.
        /// </summary>
        [System.Runtime.InteropServices.DispId(7)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int open([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] [System.Runtime.InteropServices.In()] string clientID);

        /// <summary>
        /// Takes a file name rather than an ID but is otherwise marshalled like open. Nothing in
        /// the managed code checks the path before it is sent.
        /// </summary>
        [System.Runtime.InteropServices.DispId(8)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int openFromFile([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] [System.Runtime.InteropServices.In()] string clientFilename);

        /// <summary>
        /// Optional with DefaultParameterValue(""): a caller that leaves out parentID, for example
        /// a late-bound or VB-style caller, sends an empty BSTR in its place. C# callers written
        /// against this class still have to supply the argument themselves, because the attribute
        /// does not make it optional in C#.
        /// </summary>
        [System.Runtime.InteropServices.DispId(14)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int itemHasChildren([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Optional()] [System.Runtime.InteropServices.DefaultParameterValue("")] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string parentID);

        /// <summary>
        /// Returns a VARIANT, the same as all(), and takes the same optional parentID as
        /// itemHasChildren. The result must be inspected before it is cast.
        /// </summary>
        [System.Runtime.InteropServices.DispId(15)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern object childrenIDs([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Optional()] [System.Runtime.InteropServices.DefaultParameterValue("")] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string parentID);

        /// <summary>
        /// Returns a raw IUnknown reference, the same as all_enum(). It uses the same optional
        /// parentID rule as childrenIDs, so the two methods can be called with identical arguments.
        /// </summary>
        [System.Runtime.InteropServices.DispId(16)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern object childrenIDs_enum([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Optional()] [System.Runtime.InteropServices.DefaultParameterValue("")] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string parentID);

        /// <summary>
        /// The item comes back as a raw IUnknown reference. To use it as an item the caller must
        /// cast it, for example to IOLEItem, and that cast depends on the COM object supporting
        /// that interface.
        /// </summary>
        [System.Runtime.InteropServices.DispId(17)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern object item([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] [System.Runtime.InteropServices.In()] string itemID);

        /// <summary>
        /// Both the argument and the result are marshalled as BSTRs. A null BSTR from the COM side
        /// arrives in managed code as null.
        /// </summary>
        [System.Runtime.InteropServices.DispId(18)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern string itemName([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] [System.Runtime.InteropServices.In()] string itemID);

        /// <summary>
        /// Marshalled exactly like itemName: a BSTR ID goes in and a BSTR string comes back.
        /// </summary>
        [System.Runtime.InteropServices.DispId(19)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern string itemType([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] [System.Runtime.InteropServices.In()] string itemID);

        /// <summary>
        /// A BSTR ID goes in and a raw int comes back. The int is not converted to bool, so any
        /// value other than zero is passed through unchanged.
        /// </summary>
        [System.Runtime.InteropServices.DispId(20)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int itemIsOLEViewable([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] [System.Runtime.InteropServices.In()] string itemID);

        /// <summary>
        /// Marshalled exactly like itemIsOLEViewable, taking the ID of the item whose children are
        /// being asked about.
        /// </summary>
        [System.Runtime.InteropServices.DispId(21)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int anyChildrenOLEViewable([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] [System.Runtime.InteropServices.In()] string itemID);

        /// <summary>
        /// hdc carries the ComAliasName stdole.OLE_HANDLE, so the device-context handle is passed
        /// as a 32-bit int rather than an IntPtr. The caller supplies a device context it owns,
        /// together with width and height as plain ints.
        /// </summary>
        [System.Runtime.InteropServices.DispId(22)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int drawItemIcon([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] [System.Runtime.InteropServices.In()] string itemID, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.ComAliasName("stdole.OLE_HANDLE")] int hdc, [System.Runtime.InteropServices.In()] int width, [System.Runtime.InteropServices.In()] int height);

        /// <summary>
        /// A BSTR ID goes in and the int result is returned as-is. The managed side keeps no list
        /// of items, so there is nothing local that needs updating after this call.
        /// </summary>
        [System.Runtime.InteropServices.DispId(23)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int removeItem([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] [System.Runtime.InteropServices.In()] string itemID);

        /// <summary>
        /// A parameterized-property getter; the BSTR client ID goes in and the int is returned
        /// as-is.
        /// </summary>
        [System.Runtime.InteropServices.DispId(24)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName()]
        public virtual extern int get_anyClientHasPassword([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] [System.Runtime.InteropServices.In()] string clientID);

        /// <summary>
        /// A BSTR item ID goes in and the int comes back unchanged.
        /// </summary>
        [System.Runtime.InteropServices.DispId(25)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int itemHasDocumentProperties([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] [System.Runtime.InteropServices.In()] string itemID);

        /// <summary>
        /// A parameterized-property getter that returns a BSTR. SpecialName and the get_ prefix let
        /// it keep its type-library property form.
        /// </summary>
        [System.Runtime.InteropServices.DispId(27)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName()]
        public virtual extern string get_anyClientName([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] [System.Runtime.InteropServices.In()] string clientID);

        /// <summary>
        /// Same marshalling as open: a BSTR client ID is passed in only and the int result is
        /// returned unchanged.
        /// </summary>
        [System.Runtime.InteropServices.DispId(28)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int openExclusive([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] [System.Runtime.InteropServices.In()] string clientID);

        /// <summary>
        /// A parameterized-property getter with the same shape as get_anyClientHasPassword,
        /// returning the COM int unchanged.
        /// </summary>
        [System.Runtime.InteropServices.DispId(29)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName()]
        public virtual extern int get_anyClientStatus([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] [System.Runtime.InteropServices.In()] string clientID);

        /// <summary>
        /// The attribute name goes in as a BSTR and the result comes back as a VARIANT, so callers
        /// must check what kind of value it holds.
        /// </summary>
        [System.Runtime.InteropServices.DispId(31)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern object savedIDs([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] [System.Runtime.InteropServices.In()] string attributeName);

        /// <summary>
        /// The two-argument form of savedIDs: clientID comes first, then attributeName, both as
        /// BSTRs. Swapping the order would hand each value to the wrong COM parameter.
        /// </summary>
        [System.Runtime.InteropServices.DispId(32)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern object savedIDs_with_clientID([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] [System.Runtime.InteropServices.In()] string clientID, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] [System.Runtime.InteropServices.In()] string attributeName);
    }

    /// <summary>
    /// Created with FCanCreate like OLEClientClass, but under its own class Guid. Its DispIds must
    /// stay in step with IOLEItem.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibType(((short)(2)))]
    [System.Runtime.InteropServices.Guid("EEF272E7-7493-11D7-B82D-00065BB2E993")]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComImport()]
    public class OLEItemClass : OLEItem, IOLEItem
    {

        /// <summary>
        /// The new name goes in as a BSTR and an int comes back. This parameter has no In
        /// attribute, but a string argument is still not copied back to the caller.
        /// </summary>
        [System.Runtime.InteropServices.DispId(4)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int setName([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string newName);

        /// <summary>
        /// The OLE_HANDLE alias marks the int result as a handle value. It arrives as a 32-bit int,
        /// and the caller must convert it before using it as a native handle.
        /// </summary>
        [System.Runtime.InteropServices.DispId(7)]
        [return: System.Runtime.InteropServices.ComAliasName("stdole.OLE_HANDLE")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int releaseEMF();

        /// <summary>
        /// The getter of the parameterized property named by DefaultMember("keyValue") on IOLEItem.
        /// The key name goes in as a BSTR and the value comes back as a BSTR.
        /// </summary>
        [System.Runtime.InteropServices.DispId(10)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName()]
        public virtual extern string get_keyValue([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string keyName);

        /// <summary>
        /// Takes the same key argument as get_keyValue but returns a VARIANT, so a non-string value
        /// comes back converted to its managed form instead of as text.
        /// </summary>
        [System.Runtime.InteropServices.DispId(11)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName()]
        public virtual extern object get_keyValueVARIANT([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string keyName);

        /// <summary>
        /// Takes no arguments and returns a BSTR string.
        /// </summary>
        [System.Runtime.InteropServices.DispId(12)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern string pdfFilename();

        /// <summary>
        /// Returns an OLE_HANDLE as a 32-bit int, the same as releaseEMF.
        /// </summary>
        [System.Runtime.InteropServices.DispId(16)]
        [return: System.Runtime.InteropServices.ComAliasName("stdole.OLE_HANDLE")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int releaseFirstEMF();

        /// <summary>
        /// Marshalled the same way as releaseFirstEMF. Nothing on the managed side enforces any
        /// order in which the two are called.
        /// </summary>
        [System.Runtime.InteropServices.DispId(17)]
        [return: System.Runtime.InteropServices.ComAliasName("stdole.OLE_HANDLE")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int releaseNextEMF();
    }

    /// <summary>
    /// Created with FCanCreate under its own class Guid. Its members forward to IOLEItemViewer,
    /// whose DispIds they must match.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibType(((short)(2)))]
    [System.Runtime.InteropServices.Guid("43722453-0134-11D7-B82D-00065BB2E993")]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComImport()]
    public class OLEItemViewerClass : OLEItemViewer, IOLEItemViewer
    {
        /// <summary>
        /// A read-only BSTR property. Its getter is the extern InternalCall stub below.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1)]
        public virtual extern string objectVersion
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// A read-only string property, marshalled like objectVersion.
        /// </summary>
        [System.Runtime.InteropServices.DispId(5)]
        public virtual extern string documentName
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// A read-only int property. Nothing in the managed code ties it to curPageNum or checks
        /// one against the other.
        /// </summary>
        [System.Runtime.InteropServices.DispId(6)]
        public virtual extern int numPages
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// A read/write int property, so both accessors are extern stubs. The setter sends the
        /// value straight to the COM object without any range check on the managed side.
        /// </summary>
        [System.Runtime.InteropServices.DispId(8)]
        public virtual extern int curPageNum
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }

        /// <summary>
        /// A read/write string property. Values in both directions travel as BSTRs by the default
        /// string marshalling.
        /// </summary>
        [System.Runtime.InteropServices.DispId(9)]
        public virtual extern string curPageItem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }

        /// <summary>
        /// A read/write int property whose setter sends the value unchecked. The fitTo methods
        /// below are separate calls and do not go through this setter on the managed side.
        /// </summary>
        [System.Runtime.InteropServices.DispId(16)]
        public virtual extern int zoom
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }

        /// <summary>
        /// Shares DispId 4 with set_uiProperty because the two are the get and put halves of a
        /// single parameterized property. The value comes back as an object, converted from its
        /// VARIANT.
        /// </summary>
        [System.Runtime.InteropServices.DispId(4)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName()]
        public virtual extern object get_uiProperty(string propertyName);

        /// <summary>
        /// The put half of the uiProperty pair. value is an object, so it is marshalled as a
        /// VARIANT holding whatever managed value the caller passes.
        /// </summary>
        [System.Runtime.InteropServices.DispId(4)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName()]
        public virtual extern void set_uiProperty(string propertyName, object value);


        /// <summary>
        /// A BSTR item ID goes in and the int is returned as-is, for a caller to check before it
        /// calls showItem.
        /// </summary>
        [System.Runtime.InteropServices.DispId(2)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int canShowItem([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] [System.Runtime.InteropServices.In()] string itemID);

        /// <summary>
        /// Marshalled like canShowItem. Nothing on the managed side requires canShowItem to be
        /// called first.
        /// </summary>
        [System.Runtime.InteropServices.DispId(3)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int showItem([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] [System.Runtime.InteropServices.In()] string itemID);

        /// <summary>
        /// A parameterized-property getter indexed by a page number passed as a plain int, with the
        /// result coming back as a BSTR. No range check against numPages is made on the managed
        /// side.
        /// </summary>
        [System.Runtime.InteropServices.DispId(7)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName()]
        public virtual extern string get_pageName(int pageNum);

        /// <summary>
        /// Takes no arguments and returns nothing, so any change it makes can only be seen
        /// afterwards through curPageNum or curPageItem.
        /// </summary>
        [System.Runtime.InteropServices.DispId(10)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void prevPage();

        /// <summary>
        /// Has the same void shape as prevPage.
        /// </summary>
        [System.Runtime.InteropServices.DispId(11)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void nextPage();

        /// <summary>
        /// A parameterized-property getter that takes an input-only page number and returns a BSTR
        /// item ID.
        /// </summary>
        [System.Runtime.InteropServices.DispId(12)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName()]
        public virtual extern string get_itemForPagenum([System.Runtime.InteropServices.In()] int pageNum);

        /// <summary>
        /// A void call with no arguments; afterwards the resulting scale can be read through zoom.
        /// </summary>
        [System.Runtime.InteropServices.DispId(13)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void fitToBest();

        /// <summary>
        /// A void call shaped like fitToBest.
        /// </summary>
        [System.Runtime.InteropServices.DispId(14)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void fitToWidth();

        /// <summary>
        /// A void call shaped like fitToBest.
        /// </summary>
        [System.Runtime.InteropServices.DispId(15)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void fitToHeight();

        /// <summary>
        /// The key code is passed as a 32-bit int and the int result comes back unconverted.
        /// </summary>
        [System.Runtime.InteropServices.DispId(17)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int handleKeypress([System.Runtime.InteropServices.In()] int vkKeycode);

        /// <summary>
        /// The text goes in as a BSTR and nothing comes back.
        /// </summary>
        [System.Runtime.InteropServices.DispId(18)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void overrideText([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] [System.Runtime.InteropServices.In()] string newVal);

        /// <summary>
        /// varItemAnyIDs is marshalled as a VARIANT. Passing a single string sends a BSTR inside
        /// it, while passing a managed string array sends a SAFEARRAY of BSTRs.
        /// </summary>
        [System.Runtime.InteropServices.DispId(19)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int showPageItems([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] [System.Runtime.InteropServices.In()] object varItemAnyIDs);
    }

    /// <summary>
    /// The folder control's events interface, as its event sinks name it; the control raises no event the program handles.
    /// </summary>
    [System.Runtime.InteropServices.Guid("8D0C5B6E-3E41-4C7A-9B1F-2A6F1E0D9C31")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    public interface IOleFolderControlEvents
    {
    }

    /// <summary>
    /// The companion interface declared for the event source, with no members. It exists so that
    /// OleFolderControlClass can list it among its interfaces; it adds no event hooks.
    /// </summary>
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    public interface IOleFolderControlEvents_Event
    {
    }

    /// <summary>
    /// ComSourceInterfaces takes a list of interface names separated by null characters, ended by a
    /// double null, and here it names one source interface. TypeLibType 34 is FControl plus
    /// FCanCreate, marking this class as a creatable control.
    /// </summary>
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.ComSourceInterfaces("Galsatix.IOleFolderControlEvents\0\0")]
    [System.Runtime.InteropServices.Guid("F2F1E61F-FD2B-41B4-974C-BD74FF46341E")]
    [System.Runtime.InteropServices.TypeLibType(((short)(34)))]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class OleFolderControlClass : OleFolderControl, IOleFolderControl, IOleFolderControlEvents_Event
    {
        /// <summary>
        /// sbyte makes this an 8-bit signed value in both directions. Callers must pass sbyte
        /// values, because bool or int will not convert implicitly.
        /// </summary>
        [System.Runtime.InteropServices.DispId(2)]
        public virtual extern sbyte allowSingleSelectionOnly
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }


        /// <summary>
        /// All four methods of this class are marked PreserveSig, so their signatures are kept
        /// exactly as written. The sbyte result is returned unconverted.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern sbyte init();

        /// <summary>
        /// Takes a single sbyte flag and returns nothing.
        /// </summary>
        [System.Runtime.InteropServices.DispId(3)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void showFolders(sbyte show);

        /// <summary>
        /// The result comes back as a VARIANT, so callers must check its actual type, such as an
        /// array or a single value, before casting it.
        /// </summary>
        [System.Runtime.InteropServices.DispId(4)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern object selectedFolders();

        /// <summary>
        /// v is sent as a VARIANT. Passing the value returned by selectedFolders back in
        /// round-trips it in the same VARIANT form.
        /// </summary>
        [System.Runtime.InteropServices.DispId(5)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void selectFolders([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object v);
    }
}

namespace Galsatix
{
    /// <summary>
    /// TypeLibType 4160 is FDispatchable plus FDual. DefaultMember("open") makes open the member
    /// that late-bound default access, such as an indexer-style call, resolves to. With no
    /// InterfaceType attribute the interface is dual by default, so member order here fixes the
    /// vtable slots and must not be rearranged.
    /// </summary>
    [System.Reflection.DefaultMemberAttribute("open")]
    [System.Runtime.InteropServices.TypeLibType(((short)(4160)))]
    [System.Runtime.InteropServices.Guid("AACB96DB-0B74-11D7-B82D-00065BB2E993")]
    public interface IOLEClient
    {
        [System.Runtime.InteropServices.DispId(33)]
        string id { get; }

        [System.Runtime.InteropServices.DispId(34)]
        int isOpen { get; }

        /// <summary>
        /// Declared with SpecialName like its counterpart in OLEClientClass, so it keeps the get_
        /// method form. Its DispId must stay equal to the class's DispId 35.
        /// </summary>
        [System.Runtime.InteropServices.DispId(35)]
        [System.Runtime.CompilerServices.SpecialName()]
        int get_anyClientExists(string clientID);


        /// <summary>
        /// The interface side of all(). It keeps the same VARIANT return marshalling so that both
        /// declarations agree.
        /// </summary>
        [System.Runtime.InteropServices.DispId(2)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object all();

        [System.Runtime.InteropServices.DispId(3)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)]
        object all_enum();

        [System.Runtime.InteropServices.DispId(5)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName()]
        int get_anyClientEmpty(string clientID);

        [System.Runtime.InteropServices.DispId(6)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName()]
        int get_anyClientIsOLEViewable(string clientID);

        [System.Runtime.InteropServices.DispId(7)]
        int open(string clientID);

        [System.Runtime.InteropServices.DispId(8)]
        int openFromFile(string clientFilename);

        /// <summary>
        /// The interface uses DefaultParameterValueAttribute("") to match the class's optional
        /// parentID. The two defaults must stay the same, or the result will depend on which type a
        /// late-bound caller goes through.
        /// </summary>
        [System.Runtime.InteropServices.DispId(14)]
        int itemHasChildren([System.Runtime.InteropServices.Optional()] [System.Runtime.InteropServices.DefaultParameterValueAttribute("")] string parentID);

        [System.Runtime.InteropServices.DispId(15)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object childrenIDs([System.Runtime.InteropServices.Optional()] [System.Runtime.InteropServices.DefaultParameterValueAttribute("")] string parentID);

        [System.Runtime.InteropServices.DispId(16)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)]
        object childrenIDs_enum([System.Runtime.InteropServices.Optional()] [System.Runtime.InteropServices.DefaultParameterValueAttribute("")] string parentID);

        [System.Runtime.InteropServices.DispId(17)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)]
        object item(string itemID);

        [System.Runtime.InteropServices.DispId(18)]
        string itemName(string itemID);

        [System.Runtime.InteropServices.DispId(19)]
        string itemType(string itemID);

        [System.Runtime.InteropServices.DispId(20)]
        int itemIsOLEViewable(string itemID);

        [System.Runtime.InteropServices.DispId(21)]
        int anyChildrenOLEViewable(string itemID);

        /// <summary>
        /// The interface repeats the OLE_HANDLE alias on hdc so that a call through IOLEClient
        /// passes the same 32-bit int as a call through the class.
        /// </summary>
        [System.Runtime.InteropServices.DispId(22)]
        int drawItemIcon(string itemID, [System.Runtime.InteropServices.ComAliasName("stdole.OLE_HANDLE")] int hdc, int width, int height);

        [System.Runtime.InteropServices.DispId(23)]
        int removeItem(string itemID);

        [System.Runtime.InteropServices.DispId(24)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName()]
        int get_anyClientHasPassword(string clientID);

        [System.Runtime.InteropServices.DispId(25)]
        int itemHasDocumentProperties(string itemID);

        [System.Runtime.InteropServices.DispId(27)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName()]
        string get_anyClientName(string clientID);

        [System.Runtime.InteropServices.DispId(28)]
        int openExclusive(string clientID);

        [System.Runtime.InteropServices.DispId(29)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName()]
        int get_anyClientStatus(string clientID);

        /// <summary>
        /// This and the next member return VARIANTs, matching DispIds 31 and 32 on the class.
        /// </summary>
        [System.Runtime.InteropServices.DispId(31)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object savedIDs(string attributeName);

        [System.Runtime.InteropServices.DispId(32)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object savedIDs_with_clientID(string clientID, string attributeName);
    }

    /// <summary>
    /// An empty interface that inherits all of IOLEClient. TypeLibType 4176 adds FHidden to
    /// FDispatchable and FDual. It repeats DefaultMember("open") so that default-member access
    /// works through this type too.
    /// </summary>
    [System.Runtime.InteropServices.Guid("AACB96DC-0B74-11D7-B82D-00065BB2E993")]
    [System.Runtime.InteropServices.TypeLibType(((short)(4176)))]
    [System.Reflection.DefaultMemberAttribute("open")]
    public interface OLEClient : IOLEClient
    {
    }

    /// <summary>
    /// Marked dual and dispatchable like IOLEClient. Its DefaultMember names keyValue, a
    /// parameterized property that is reached in C# through get_keyValue.
    /// </summary>
    [System.Reflection.DefaultMemberAttribute("keyValue")]
    [System.Runtime.InteropServices.TypeLibType(((short)(4160)))]
    [System.Runtime.InteropServices.Guid("EEF272E6-7493-11D7-B82D-00065BB2E993")]
    public interface IOLEItem
    {

        /// <summary>
        /// The declaration order from setName down to releaseNextEMF fixes the vtable slots of this
        /// dual interface, so new members must be added at the end rather than inserted.
        /// </summary>
        [System.Runtime.InteropServices.DispId(4)]
        int setName(string newName);

        [System.Runtime.InteropServices.DispId(7)]
        [return: System.Runtime.InteropServices.ComAliasNameAttribute("stdole.OLE_HANDLE")]
        int releaseEMF();

        [System.Runtime.InteropServices.DispId(10)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName()]
        string get_keyValue(string keyName);

        /// <summary>
        /// Declared SpecialName with a VARIANT return, matching the class's DispId 11.
        /// </summary>
        [System.Runtime.InteropServices.DispId(11)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName()]
        object get_keyValueVARIANT(string keyName);

        [System.Runtime.InteropServices.DispId(12)]
        string pdfFilename();

        [System.Runtime.InteropServices.DispId(16)]
        [return: System.Runtime.InteropServices.ComAliasNameAttribute("stdole.OLE_HANDLE")]
        int releaseFirstEMF();

        [System.Runtime.InteropServices.DispId(17)]
        [return: System.Runtime.InteropServices.ComAliasNameAttribute("stdole.OLE_HANDLE")]
        int releaseNextEMF();
    }

    /// <summary>
    /// An empty hidden interface that inherits IOLEItem, repeating its DefaultMember of keyValue.
    /// </summary>
    [System.Runtime.InteropServices.Guid("EEF272E8-7493-11D7-B82D-00065BB2E993")]
    [System.Runtime.InteropServices.TypeLibType(((short)(4176)))]
    [System.Reflection.DefaultMemberAttribute("keyValue")]
    public interface OLEItem : IOLEItem
    {
    }

    /// <summary>
    /// Marked dual and dispatchable with no DefaultMember, so late-bound default access has nothing
    /// to resolve to on this interface.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibType(((short)(4160)))]
    [System.Runtime.InteropServices.Guid("43722452-0134-11D7-B82D-00065BB2E993")]
    public interface IOLEItemViewer
    {
        [System.Runtime.InteropServices.DispId(1)]
        string objectVersion { get; }

        [System.Runtime.InteropServices.DispId(5)]
        string documentName { get; }

        [System.Runtime.InteropServices.DispId(6)]
        int numPages { get; }

        [System.Runtime.InteropServices.DispId(8)]
        int curPageNum { get; set; }

        [System.Runtime.InteropServices.DispId(9)]
        string curPageItem { get; set; }

        [System.Runtime.InteropServices.DispId(16)]
        int zoom { get; set; }

        /// <summary>
        /// The get and put halves of uiProperty share DispId 4 here as they do on the class.
        /// Removing either one breaks that property's form in the type library.
        /// </summary>
        [System.Runtime.InteropServices.DispId(4)]
        [System.Runtime.CompilerServices.SpecialName()]
        object get_uiProperty(string propertyName);

        [System.Runtime.InteropServices.DispId(4)]
        [System.Runtime.CompilerServices.SpecialName()]
        void set_uiProperty(string propertyName, object value);


        [System.Runtime.InteropServices.DispId(2)]
        int canShowItem(string itemID);

        [System.Runtime.InteropServices.DispId(3)]
        int showItem(string itemID);

        /// <summary>
        /// Keeps the get_ form of the class's parameterized property, indexed by an int page
        /// number.
        /// </summary>
        [System.Runtime.InteropServices.DispId(7)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName()]
        string get_pageName(int pageNum);

        [System.Runtime.InteropServices.DispId(10)]
        void prevPage();

        [System.Runtime.InteropServices.DispId(11)]
        void nextPage();

        /// <summary>
        /// The interface side of get_itemForPagenum. It takes an int page number and returns a
        /// string.
        /// </summary>
        [System.Runtime.InteropServices.DispId(12)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName()]
        string get_itemForPagenum(int pageNum);

        [System.Runtime.InteropServices.DispId(13)]
        void fitToBest();

        [System.Runtime.InteropServices.DispId(14)]
        void fitToWidth();

        [System.Runtime.InteropServices.DispId(15)]
        void fitToHeight();

        [System.Runtime.InteropServices.DispId(17)]
        int handleKeypress(int vkKeycode);

        [System.Runtime.InteropServices.DispId(18)]
        void overrideText(string newVal);

        /// <summary>
        /// The parameter is an object, so it goes as a VARIANT by default, the same as the explicit
        /// Struct marshalling on the class member.
        /// </summary>
        [System.Runtime.InteropServices.DispId(19)]
        int showPageItems(object varItemAnyIDs);
    }

    /// <summary>
    /// An empty hidden interface that inherits IOLEItemViewer, using the same 4176 flags as
    /// OLEClient and OLEItem.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibType(((short)(4176)))]
    [System.Runtime.InteropServices.Guid("43722454-0134-11D7-B82D-00065BB2E993")]
    public interface OLEItemViewer : IOLEItemViewer
    {
    }

    /// <summary>
    /// Marked dual and dispatchable, and implemented by OleFolderControlClass. Its member order
    /// sets the vtable slots.
    /// </summary>
    [System.Runtime.InteropServices.Guid("F2F1E61D-FD2B-41B4-974C-BD74FF46341E")]
    [System.Runtime.InteropServices.TypeLibType(((short)(4160)))]
    public interface IOleFolderControl
    {
        /// <summary>
        /// The interface form of the sbyte property. It must keep the same type and DispId 2 as the
        /// class.
        /// </summary>
        [System.Runtime.InteropServices.DispId(2)]
        sbyte allowSingleSelectionOnly { get; set; }


        /// <summary>
        /// Unlike the class members, the interface members carry no PreserveSig flag, so calls made
        /// through this interface use the runtime's default signature handling.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1)]
        sbyte init();

        [System.Runtime.InteropServices.DispId(3)]
        void showFolders(sbyte show);

        [System.Runtime.InteropServices.DispId(4)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object selectedFolders();

        /// <summary>
        /// The VARIANT parameter matches the class's selectFolders. Both must keep MarshalAs Struct
        /// so that arrays are passed in the same form.
        /// </summary>
        [System.Runtime.InteropServices.DispId(5)]
        void selectFolders([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object v);
    }

    /// <summary>
    /// An empty hidden interface that inherits IOleFolderControl, using flags 4176 like the other
    /// empty interfaces.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibType(((short)(4176)))]
    [System.Runtime.InteropServices.Guid("F2F1E61E-FD2B-41B4-974C-BD74FF46341E")]
    public interface OleFolderControl : IOleFolderControl
    {
    }
}
#pragma warning restore 1591
