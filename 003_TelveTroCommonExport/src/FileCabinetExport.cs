/*
 * Renders each page of a set of export documents into an enhanced metafile and hands it to a
 * page-adding component, with one page group per document. BeginExport must run first: it creates
 * the two page adders and the server object with a shared data path. Export uses the drawer-bound
 * adder when a drawer id is given and the no-drawer adder otherwise, and EndExport finishes both
 * adders. Subclasses supply each page's rectangle and drawing. CalculatePrinterMargins reads
 * device capabilities from the document's printer and passes them to the subclass's
 * CreatePrinterMargins, whose Left and Top then shift the drawing bounds.
 */
using TelveTro.Common.Log;
using TelveTro.Common.Reflection;
using TelveTro.Common.Windows;
using Galsatix;
using JetBrains.Annotations;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using System.Globalization;

namespace TelveTro.Common.Export
{
    public abstract class FileCabinetExport
    {
        /// <summary>
        /// Adder used when Export receives a drawer id; the page-group lookup and the read-only
        /// data path call also go only to this adder.
        /// </summary>
        protected PageAdderClass _fCab;
        /// <summary>
        /// Adder used when Export gets a null or empty drawer id; it is prepared with initNoClient
        /// instead of init.
        /// </summary>
        protected PageAdderClass _noDrawerFCab;
        /// <summary>
        /// Created in BeginExport and queried only by GetCurrentDataLocationPath; Export creates
        /// its own server object on each call.
        /// </summary>
        protected ServerApplicationClass _fCabServer;

        /// <summary>
        /// Takes the device context as a 32-bit int, so callers narrow the handle with ToInt32
        /// before passing it.
        /// </summary>
        [DllImport("gdi32.dll")]
        private static extern short GetDeviceCaps([In][MarshalAs(UnmanagedType.U4)] int hDc, [In][MarshalAs(UnmanagedType.U2)] short funct); // Get screen information

        /// <summary>
        /// Frees the handle obtained from Metafile.GetHenhmetafile after the page has been
        /// submitted with its description.
        /// </summary>
        [DllImport("gdi32.dll")]
        private static extern bool DeleteEnhMetaFile(IntPtr hemf);

        /// <summary>
        /// Called with the measurement graphics of the chosen printer; the result is the metafile
        /// frame and, once shifted by the margins, the bounds handed to DrawPageGraphics.
        /// </summary>
        protected abstract RectangleF GetPageRectangle(object page, Graphics graphics);

        protected abstract void DrawPageGraphics(object page, Graphics gMeta, RectangleF pageRectangle);

        #region New stuff as part of generic export screen

        /// <summary>
        /// These are relative offsets in document paper size units, typically inches.
        /// </summary>
        protected virtual MetafileFrameUnit MetafileUnitOfMeasure
        {
            get { return MetafileFrameUnit.Inch; }
        }

        /// <summary>
        /// Whether to measure graphics using the <see cref="FileCabinetDocument._printerSettings"/> or the default printer.
        /// This allows cases where OpenText 16 Image Printer is the only printer to function correctly.
        /// </summary>
        public bool UseDocumentPrinterSettingsForGraphicsMeasurements { get; set; }

        /// <summary>
        /// The lookup, data path and EndExport members dereference these fields with no null check,
        /// so this must run first; Export instead returns without doing anything if it has not run.
        /// </summary>
        public void BeginExport(string dataPath)
        {
            _fCab = new PageAdderClass();
            _fCab.setDatapath(dataPath);

            _noDrawerFCab = new PageAdderClass();
            _noDrawerFCab.setDatapath(dataPath);

            _fCabServer = new ServerApplicationClass();
            _fCabServer.setTemporaryDataDirectory(dataPath);
        }

        /// <returns>ID of selected client, if one is present</returns>
        [CanBeNull]
        public string GetIdForPageGroup([NotNull] string clientId, [NotNull] string pageGroupName)
        {
            // Always asks the drawer adder, whichever adder the last Export call used.
            return _fCab.idForPageGroup(clientId, pageGroupName);
        }

        [CanBeNull]
        public string GetCurrentDataLocationPath()
        {
            return _fCabServer.getDataDirectory();
        }

        public void SetDataPathReadonly()
        {
            // Applies to the drawer adder only; the no-drawer adder is left unchanged.
            _fCab.setDatapathReadonly(1);
        }

        public void EndExport()
        {
            EndExport(true);
        }

        /// <summary>
        /// Finishes the no-drawer adder before the drawer adder; passing false selects the doneNoUI
        /// variants for both.
        /// </summary>
        public void EndExport(bool useUI)
        {
            if (useUI)
            {
                _noDrawerFCab.done();
                _fCab.done();
            }
            else
            {
                _noDrawerFCab.doneNoUI();
                _fCab.doneNoUI();
            }
        }

        /// <summary>
        /// Exports with no drawer id, so pages go to the no-drawer adder, with DateTime.MinValue
        /// passed as fyeEnd and no tin or email.
        /// </summary>
        public void Export(FileCabinetDocument[] documents)
        {
            Export(documents, null, null, null, DateTime.MinValue);
        }

        /// <summary>
        /// Goes through reflection, so an adder that lacks setTin only produces a log entry and the
        /// export continues.
        /// </summary>
        protected static void SetTin([NotNull] PageAdderClass pageAdder, [NotNull] string tin)
        {
            InvokeMethod(pageAdder, "setTin", tin);
        }

        protected static void SetEmail([NotNull] PageAdderClass pageAdder, [NotNull] string emailAddress)
        {
            InvokeMethod(pageAdder, "setEmail", emailAddress);
        }

        /// <summary>
        /// Late-bound call of a public instance method that takes one string. The listed reflection
        /// and COM exceptions are caught and logged at info level, so the export goes on. Any other
        /// exception type still propagates to the caller.
        /// </summary>
        private static void InvokeMethod([NotNull] PageAdderClass pageAdder, [NotNull] string methodName, [NotNull] string methodParameter)
        {
            Exception exception = null;

            try
            {
                Type type = pageAdder.GetType();
                if (type != null)
                {
                    type.InvokeMember(methodName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod, null, pageAdder, new object[] { methodParameter }, CultureInfo.InvariantCulture);
                }
            }
            catch (MissingMethodException missingMethodCredentials)
            {
                exception = missingMethodCredentials;
            }
            catch (InvalidOperationException invalidOperationCredentials)
            {
                exception = invalidOperationCredentials;
            }
            catch (AmbiguousMatchException ambiguousCredentialsFound)
            {
                exception = ambiguousCredentialsFound;
            }
            catch (TargetException targetCredentials)
            {
                exception = targetCredentials;
            }
            catch (TargetInvocationException targetCredentialsInvocation)
            {
                exception = targetCredentialsInvocation;
            }
            catch (TargetParameterCountException targetCredentialsParameter)
            {
                exception = targetCredentialsParameter;
            }
            catch (COMException comException)
            {
                exception = comException;
            }

            if (exception != null)
            {
                Logger.Info(StringFormatter.Format("FileCabinetExport could not invoke PageAdder.{0}(string): {1}", methodName, exception.ToString()));
            }
        }

        public void Export(FileCabinetDocument[] documents, string drawerId, string drawerName, string applicationName, DateTime fyeEnd, [CanBeNull] string tin, [CanBeNull] string emailAddress)
        {
            Export(documents, drawerId, drawerName, applicationName, fyeEnd, tin, emailAddress, false);
        }

        public virtual void Export(FileCabinetDocument[] documents, string drawerId, string drawerName, string applicationName, DateTime fyeEnd, [CanBeNull] string tin, [CanBeNull] string emailAddress, bool submitPageGroupToPortal)
        {
            // If BeginExport has not run, the adders are null and the call exports nothing.
            if (_fCab == null || _noDrawerFCab == null)
                return;

            PageAdderClass pageAdder;
            // A null or empty drawer id sends all pages to the adder that needs no client.
            if (string.IsNullOrEmpty(drawerId))
            {
                _noDrawerFCab.initNoClient();
                pageAdder = _noDrawerFCab;
            }
            else
            {
                ServerApplicationClass serverApplication = new ServerApplicationClass();
                // If the drawer already has client data, its name is cleared before init. An
                // unknown drawer is first registered with the given name.
                if (Convert.ToBoolean(serverApplication.hasClientData(drawerId)))
                {
                    drawerName = "";
                }
                else
                {
                    serverApplication.addClient(drawerId, drawerName);
                }

                _fCab.init(drawerId, drawerName, applicationName, fyeEnd);
                pageAdder = _fCab;
            }

            // Email and tin are set once per call, before any page group starts; null skips them,
            // but empty strings are still sent.
            if (emailAddress != null)
            {
                SetEmail(pageAdder, emailAddress);
            }

            if (tin != null)
            {
                SetTin(pageAdder, tin);
            }

            foreach (FileCabinetDocument document in documents)
            {
                // 1-based counter, used as the key into the document's page descriptions.
                int page = 1;
                pageAdder.startPageGroup(document._name);

                // When requested, submitPageGroupToPortal is called twice per group: once right
                // after the group starts and again just before it ends.
                if (submitPageGroupToPortal)
                {
                    pageAdder.submitPageGroupToPortal();
                }

                // Margins always come from the document's own printer settings, whichever printer
                // is chosen for measuring below.
                RectangleF printerMargins = CalculatePrinterMargins(document);
                // The document's settings are used when the flag is set; otherwise a new
                // PrintDocument's settings are used, which describe the default printer.
                var printerSettings = UseDocumentPrinterSettingsForGraphicsMeasurements ?
                        document._printerSettings :
                        new PrintDocument().PrinterSettings;
                foreach (object pageObject in document._pages)
                {
                    string tempFile;
                    Metafile metafile;
                    // A new measurement graphics is created for each page and supplies the
                    // reference device context and DPI for that page's metafile.
                    using (var printDocumentSample = printerSettings.CreateMeasurementGraphics())
                    {
                        RectangleF boundsMeasures = GetPageRectangle(pageObject, printDocumentSample);

                        IntPtr ipHdc = IntPtr.Zero;
                        try
                        {
                            ipHdc = printDocumentSample.GetHdc();
                            // The metafile is written into a new empty temp file marked Temporary,
                            // framed by the page rectangle in MetafileUnitOfMeasure units, which
                            // are inches unless overridden.
                            tempFile = Path.GetTempFileName();
                            FileAttributes fileAttributes = File.GetAttributes(tempFile);
                            fileAttributes |= FileAttributes.Temporary;
                            File.SetAttributes(tempFile, fileAttributes);
                            metafile = new Metafile(tempFile, ipHdc, boundsMeasures, MetafileUnitOfMeasure,
                                                    EmfType.EmfOnly);
                        }
                        finally
                        {
                            // GDI+ blocks use of a Graphics while its device context is held, so
                            // the context is released before the measurement graphics is used
                            // again or disposed.
                            printDocumentSample.ReleaseHdc(ipHdc);
                        }

                        // Drawing through this Graphics records commands into the temp-file
                        // metafile. With a 600 dpi measuring device, PageScale becomes 100/600,
                        // about 0.167, and the bounds are shifted by the negated left and top
                        // margins before drawing.
                        using (Graphics gMeta = Graphics.FromImage(metafile))
                        {
                            //convert document units from inches to hundreds of an inch
                            gMeta.PageScale = 100f/printDocumentSample.DpiX;

                            // it is recommended to draw using the PageUnit used to create the metafile (Inch)
                            boundsMeasures.Offset(-printerMargins.Left, -printerMargins.Top);
                            try
                            {
                                // Only ArgumentOutOfRangeException from the subclass is caught; it
                                // is shown in a message box and logged, and the partly drawn page
                                // is still submitted. Any other exception leaves Export with the
                                // page group still open.
                                DrawPageGraphics(pageObject, gMeta, boundsMeasures);
                            }
                            catch (ArgumentOutOfRangeException x)
                            {
                                MessageBox.Show(StringFormatter.Format(CommonStrings.FileCabinetExport_FileCabinetReportingError(Formatter.CurrentUICulture),
                                              x.Message, x.StackTrace, Environment.NewLine, BrandManager.GetString("FileCabinet_CS", Formatter.CurrentUICulture) ?? "FileCabinet CS"),
                                                BrandManager.GetProductName(Formatter.CurrentUICulture));
                                Logger.Error(x);
                            }
                        }
                    }
                    // Pages with descriptions are passed as a metafile handle with their note;
                    // otherwise the finished temp file is submitted; either way the metafile is
                    // then closed so the file can be deleted.
                    if (tempFile.Length > 0)
                    {
                        // HasPageDescriptions is checked per document, not per page. A page
                        // without its own entry is still submitted by handle, with an empty
                        // description.
                        if (document.HasPageDescriptions)
                        {
                            // The handle is ours once taken, and it holds the temp file open until freed.
                            IntPtr henhmetafile = metafile.GetHenhmetafile();
                            // The handle is narrowed to Int32 to match the page adder's parameter.
                            pageAdder.submitPage(henhmetafile.ToInt32(), document.PageDescription(page));
                            DeleteEnhMetaFile(henhmetafile);
                            metafile?.Dispose();
                            File.Delete(tempFile);
                        }
                        else
                        {
                            // The adder receives the temp file path, and the file is deleted right
                            // after submitting.
                            pageAdder.submitFile(tempFile);
                            metafile?.Dispose();
                            File.Delete(tempFile);
                        }
                    }
                    metafile?.Dispose();
                    // The description key advances once per page object, whichever submission path
                    // was taken.
                    page++;
                }
                
                if (submitPageGroupToPortal)
                {
                    pageAdder.submitPageGroupToPortal();
                }
                
                // Each document forms one page group, opened with the document's name and closed
                // here after all its pages.
                pageAdder.endPageGroup();
            }
        }

        public void Export(FileCabinetDocument[] documents, string drawerId, string drawerName, string applicationName, DateTime fyeEnd)
        {
            Export(documents, drawerId, drawerName, applicationName, fyeEnd, null, null);
        }

        /// <summary>
        /// Caculate the offset and page size measurements based on the printer settings and the paper size.
        /// We MUST use the graphics hDC to get the true settings for print contents.  User cannot update settings.
        /// </summary>
        /// <returns>a RectangleF representing the desired document bounds reported by Printer</returns>
        protected RectangleF CalculatePrinterMargins(FileCabinetDocument document)
        {
            // These are GetDeviceCaps indices: results for the first pair are divided by DPI
            // below, and results for the second pair are divided by 25.4, the millimetres per
            // inch.
            const int hWin32WithHDc = 112;
            const int vWin32WithHDc = 113;
            const int horizPhysicalOffset = 4;
            const int vertPhysicalOffset = 6;

            using (Graphics primaryGraphic = document._printerSettings.CreateMeasurementGraphics())
            {
                // The device context is released before DpiX, DpiY and VisibleClipBounds are read
                // from the same graphics.
                IntPtr hDc = primaryGraphic.GetHdc();
                // Extract the handle to the display context.
                int hDcValue = hDc.ToInt32();

                float hWin32 = Convert.ToSingle(GetDeviceCaps(hDcValue, hWin32WithHDc));
                float vWin32 = Convert.ToSingle(GetDeviceCaps(hDcValue, vWin32WithHDc));
                float hPhysical = Convert.ToSingle(GetDeviceCaps(hDcValue, horizPhysicalOffset)) / 25.4F; // in inches
                float vPhysical = Convert.ToSingle(GetDeviceCaps(hDcValue, vertPhysicalOffset)) / 25.4F;   // in inches

                primaryGraphic.ReleaseHdc(hDc);

                var dpiX = primaryGraphic.DpiX;
                var dpiY = primaryGraphic.DpiY;
                // Converts device pixels to inches, e.g. 75 pixels at 300 dpi gives 0.25.
                hWin32 = hWin32 / dpiX;
                vWin32 = vWin32 / dpiY;

                // Subtract the bottom margin if in portrait, or the right if landscape to account for offset (only used with auto-scale to fit paper default)
                bool isPortrait = primaryGraphic.VisibleClipBounds.Width > primaryGraphic.VisibleClipBounds.Height;
                // The two physical values swap roles with isPortrait: when it is true, the
                // horizontal one is subtracted from the top and the vertical one from the left.
                float calcOffsetTop = (document._paperSize.Height) - vWin32 - (isPortrait ? hPhysical : vPhysical);
                float calcOffsetLeft = (document._paperSize.Width) - hWin32 - (isPortrait ? vPhysical : hPhysical);

                // Negative results are clamped to zero, e.g. a calcOffsetLeft of -3 becomes 0, so
                // no margin value passed on is negative.
                if (hWin32 < 0)
                    hWin32 = 0;

                if (calcOffsetLeft < 0)
                    calcOffsetLeft = 0;

                if (vWin32 < 0)
                    vWin32 = 0;

                if (calcOffsetTop < 0)
                    calcOffsetTop = 0;

                // The arguments are left = hWin32, top = vWin32, right = calcOffsetLeft and bottom
                // = calcOffsetTop; Export reads only Left and Top of the returned rectangle.
                return CreatePrinterMargins(hWin32, vWin32, calcOffsetLeft, calcOffsetTop);
            }
        }

        /// <summary>
        /// This method should return a rectangle that represents the margins for the document pages
        /// </summary>
        /// <returns></returns>
        [NotNull]
        protected abstract RectangleF CreatePrinterMargins(float left, float top, float right, float bottom);

        /// <summary>
        /// This method should return a generic export document that can then be exported. The printer and paper settings will be contained within the generic document
        /// Multiple document's can be created and exported.
        /// </summary>
        /// <param name="document">A document that needs to be exported to file cabinet</param>
        [NotNull]
        public abstract FileCabinetDocument CreateExportDocument(object document);
        #endregion
    }
}
