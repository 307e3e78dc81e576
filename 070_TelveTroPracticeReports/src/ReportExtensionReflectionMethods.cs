/*
 * Extension methods that reach into non-public members of ActiveReports designer, viewer, chart
 * and document objects and of Windows Forms property grids, using reflection through the private
 * helpers at the end of the class. Most public operations walk a chain of fields or properties by
 * name, sometimes starting from a base type a fixed number of levels above the runtime type, and
 * throw InvalidOperationException when a step yields null or the wrong type. Methods ending in
 * Test run the same path with extra checks on member names and runtime type names, so a changed
 * library layout throws instead of quietly reading the wrong member. The chart helpers also fix
 * y-axis scaling from a rendered clone and turn rendered chart metafiles into PNG bitmaps.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using JetBrains.Annotations;

namespace TelveTro.Practice.Reports
{
    public static class ReportExtensionReflectionMethods
    {
        [NotNull]
        private static IRootDesigner ReportDesigner(this System.Windows.Forms.UserControl userControl)
        {
            // Private members of a base class are not found through a derived type, so the
            // property lookup starts one type up, or two types up for a control named
            // CustomFormatDesigner.
            int baseLevel = userControl.Name == "CustomFormatDesigner" ? 2 : 1;
            if (!(GetPropertyNonPublic(userControl, "ReportDesigner", baseLevel) is IRootDesigner reportDesigner))
            {
                throw new InvalidOperationException();
            }

            return reportDesigner;
        }

        public static System.Windows.Forms.Control DesignerSurface(this System.Windows.Forms.UserControl userControl)
        {
            IRootDesigner reportDesigner = ReportDesigner(userControl);
            if (!(GetPropertyNonPublic(reportDesigner, "DesignerSurface") is System.Windows.Forms.Control designerSurface))
            {
                throw new InvalidOperationException();
            }

            return designerSurface;
        }

        public static void DisableReportDesignerCommandProcessorTimer(this System.Windows.Forms.UserControl userControl)
        {
            IRootDesigner reportDesigner = ReportDesigner(userControl);
            object commandProcessor = GetPropertyNonPublic(reportDesigner, "CommandProcessor");
            // Follows the designer's CommandProcessor through fields #a, #c and #b to a Windows
            // Forms timer; each hop throws if its value is null.
            object commandContainer = GetFieldNonPublicValidated(commandProcessor, "#a");
            object commandPool = GetFieldNonPublicValidated(commandContainer, "#c");
            if (!(GetFieldNonPublicValidated(commandPool, "#b") is System.Windows.Forms.Timer commandTimer))
            {
                throw new InvalidOperationException();
            }

            commandTimer.Enabled = false;
        }

        public static void RemoveDocumentPrintEvents(this DataDynamics.ActiveReports.ActiveReport report)
        {
            // The handler methods are looked up on the type reached by climbing from the runtime
            // type: two levels for a CustomReport, one for a BrandedReport, none otherwise.
            int baseLevel = report is Custom.CustomReport ? 2 : report is Custom.BrandedReport ? 1 : 0;
            DataDynamics.ActiveReports.Document.Document document = report.Document;
            // Delegate removal matches on target and method, so a delegate newly built for the
            // same report and handler detaches the one subscribed earlier.
            RemoveEvent(document, nameof(DataDynamics.ActiveReports.Document.Document.PrintProgress), report, "#Ud", baseLevel);
            RemoveEvent(document, nameof(DataDynamics.ActiveReports.Document.Document.PrintAborted), report, "#Vd", baseLevel);
        }

        public static void SetSizeRatio(this System.Windows.Forms.PropertyGrid propertyGrid, int sizeRatio)
        {
            // Mono's property grid has neither this field nor the doc comment below; its description pane keeps its own size.
            if (FindFieldNonPublic(propertyGrid, "dcSizeRatio") != null)
            {
                SetFieldNonPublic(propertyGrid, "dcSizeRatio", sizeRatio);
            }
        }

        public static void SetUserSized(this System.Windows.Forms.PropertyGrid propertyGrid, bool userSized)
        {
            // Without a doccomment field the call does nothing, which also guards the read of that
            // field below.
            if (FindFieldNonPublic(propertyGrid, "doccomment") != null)
            {
                SetFieldNonPublic(GetFieldNonPublic(propertyGrid, "doccomment"), "userSized", userSized);
            }
        }

        public static void AppendGridItemPropertyDescriptors(this System.Windows.Forms.PropertyGrid propertyGrid, [NotNull] System.Collections.Generic.Dictionary<Type, System.Collections.Generic.HashSet<PropertyDescriptor>> gridItemPropertyDescriptors)
        {
            // First throws if no child control has the text PropertyGridView.
            System.Windows.Forms.Control propertyGridView = propertyGrid.Controls.Cast<System.Windows.Forms.Control>().First(control => control.Text == "PropertyGridView");
            if (!(GetFieldNonPublicValidated(propertyGridView, "allGridEntries") is System.Windows.Forms.GridItemCollection allGridEntries))
            {
                throw new InvalidOperationException();
            }

            // Entries other than properties are skipped. Each property's descriptor is grouped
            // under its ComponentType, and the set for a type is created the first time that type
            // appears.
            foreach (System.Windows.Forms.GridItem gridItem in allGridEntries)
            {
                if (gridItem.GridItemType == System.Windows.Forms.GridItemType.Property)
                {
                    if (!(GetFieldNonPublicValidated(gridItem, "propertyInfo") is PropertyDescriptor propertyInfo))
                    {
                        throw new InvalidOperationException(DoNotTranslate.Error_PropertyInfoIsNull);
                    }

                    if (!(GetPropertyPublic(propertyInfo, "ComponentType") is Type propertyType))
                    {
                        throw new InvalidOperationException(DoNotTranslate.Error_PropertyTypeIsNull);
                    }

                    if (!gridItemPropertyDescriptors.TryGetValue(propertyType, out System.Collections.Generic.HashSet<PropertyDescriptor> propertyDescriptorHashSet))
                    {
                        propertyDescriptorHashSet = new System.Collections.Generic.HashSet<PropertyDescriptor>();
                        gridItemPropertyDescriptors.Add(propertyType, propertyDescriptorHashSet);
                    }

                    // A descriptor already in the set is not added again, so repeated calls for
                    // the same grid leave existing entries unchanged.
                    _ = propertyDescriptorHashSet.Add(propertyInfo);
                }
            }
        }

        public static void ResetCategoryAndDescription(this PropertyDescriptor propertyInfo)
        {
            // Both fields are cleared on the type two levels above the descriptor's runtime type;
            // the descriptor then computes these values again the next time they are read.
            SetFieldNonPublic(propertyInfo, "category", null, 2);
            SetFieldNonPublic(propertyInfo, "description", null, 2);
        }

        public static void ResetLocalized(this CategoryAttribute designCategoryAttribute)
        {
            // With localized reset to false, the attribute looks up its category text again the
            // next time Category is read.
            SetFieldNonPublic(designCategoryAttribute, "localized", false, 1);
        }

        public static bool InEditMode(this DataDynamics.ActiveReports.RichTextBox richTextBox)
        {
            // Edit mode is taken to be active whenever field #f holds a value.
            return GetRichTextDesignTime(richTextBox) != null;
        }

        private static object GetRichTextDesignTime(this DataDynamics.ActiveReports.RichTextBox richTextBox, bool test = false)
        {
            if (test)
            {
                // In test mode the field's declared type and name are checked through
                // MemberInfo.ToString, so a different member layout throws before the field is
                // read.
                MemberInfo memberInfo = FindFieldNonPublic(richTextBox, "#f");
                if (memberInfo == null || memberInfo.ToString() != "DataDynamics.ActiveReports.Design.IRichEditDesignTarget #f")
                {
                    throw new InvalidOperationException();
                }
            }

            return GetFieldNonPublic(richTextBox, "#f");
        }

        public static void SetRichTextDesignTimeIsActiveTest(this DataDynamics.ActiveReports.RichTextBox richTextBox, Type testDesignerType)
        {
            SetRichTextDesignTimeIsActive(richTextBox, true, testDesignerType);
        }

        public static void SetRichTextDesignTimeIsActive(this DataDynamics.ActiveReports.RichTextBox richTextBox, bool isActive)
        {
            SetRichTextDesignTimeIsActive(richTextBox, isActive, null);
        }

        private static void SetRichTextDesignTimeIsActive(this DataDynamics.ActiveReports.RichTextBox richTextBox, bool isActive, Type testDesignerType)
        {
            // A non-null testDesignerType switches to test mode: the text box must not already be
            // in edit mode, and a RichTextDesignTime created from that type's assembly stands in
            // so the #g field can be checked to be a Boolean before it is set.
            bool test = testDesignerType != null;
            object richTextDesignTime = GetRichTextDesignTime(richTextBox, test);
            if (test)
            {
                if (richTextDesignTime != null)
                {
                    throw new InvalidOperationException(DoNotTranslate.Error_RichTextBoxAlreadyInEditMode);
                }

                richTextDesignTime = testDesignerType.Assembly.CreateInstance("DataDynamics.ActiveReports.Design.RichTextDesignTime");
                if (richTextDesignTime == null)
                {
                    throw new InvalidOperationException();
                }

                VerifyTypeBoolean(richTextDesignTime, "#g");
            }

            SetFieldNonPublic(richTextDesignTime, "#g", isActive);
        }

        [NotNull]
        public static System.ComponentModel.TypeConverter CreatePaddingExConverter()
        {
            // The converter is a nested type of PaddingEx found by name in that type's assembly;
            // the true argument lets Activator use a non-public constructor.
            return (System.ComponentModel.TypeConverter)Activator.CreateInstance(typeof(DataDynamics.ActiveReports.PaddingEx).Assembly.GetType("DataDynamics.ActiveReports.PaddingEx+DDPaddingConverter"), true);
        }

        public static IModuleReportClassFactory CreatePCSReportClassFactory()
        {
            // The assembly is loaded by name and the factory is created by type name, with a
            // non-public constructor allowed.
            return (IModuleReportClassFactory)Activator.CreateInstance(Assembly.Load("TelveTro.Practice.Reports.DrillDown").GetType("TelveTro.Practice.Reports.DrillDown.PCSReportClassFactory"), true);
        }

        [NotNull]
        internal static object InvokeMember([NotNull] this Type type, object target, [NotNull] string name, BindingFlags bindingFlags, object[] parameters = null)
        {
            // The invariant culture is passed so that argument conversion does not vary with the
            // current thread culture; the null binder selects the default binder.
            return type.InvokeMember(name, bindingFlags, null, target, parameters, CultureInfo.InvariantCulture);
        }

        public static void AdjustReportViewerForDocumentInProgressTest(this DataDynamics.ActiveReports.Viewer.Viewer viewer)
        {
            viewer.AdjustReportViewerForDocumentInProgress(true);
        }

        internal static void AdjustReportViewerForDocumentInProgress(this DataDynamics.ActiveReports.Viewer.Viewer viewer)
        {
            viewer.AdjustReportViewerForDocumentInProgress(false);
        }

        private static void AdjustReportViewerForDocumentInProgress(this DataDynamics.ActiveReports.Viewer.Viewer viewer, bool test)
        {
            // Does nothing when the viewer has no ReportViewer; otherwise it sets the inner
            // viewer's #m flag to true, checking first in test mode that the flag is a Boolean.
            object reportViewer = GetCurrentReportViewer(viewer, test);
            if (reportViewer != null)
            {
                if (test)
                {
                    VerifyTypeBoolean(reportViewer, "#m");
                }

                SetFieldNonPublic(reportViewer, "#m", true);
            }
        }

        public static void DisposeReportViewerFindDialogTest(this DataDynamics.ActiveReports.Viewer.Viewer viewer)
        {
            viewer.DisposeReportViewerFindDialog(true);
        }

        internal static void DisposeReportViewerFindDialog(this DataDynamics.ActiveReports.Viewer.Viewer viewer)
        {
            viewer.DisposeReportViewerFindDialog(false);
        }

        private static void DisposeReportViewerFindDialog(this DataDynamics.ActiveReports.Viewer.Viewer viewer, bool test)
        {
            object reportViewer = GetCurrentReportViewer(viewer, test);
            if (reportViewer != null)
            {
                if (test)
                {
                    // In test mode, reading the FindDialog property confirms that the member
                    // exists before fields #q and #r are read.
                    _ = GetPropertyNonPublic(reportViewer, "FindDialog");
                }

                object findDialog = GetFieldNonPublic(reportViewer, "#q");
                object findDialogParent = GetFieldNonPublic(reportViewer, "#r");
                if (test && (findDialog.GetType().FullName != "DataDynamics.ActiveReports.Viewer.FindDialog" || findDialogParent.GetType().FullName != "DataDynamics.ActiveReports.Viewer.Viewer"))
                {
                    throw new InvalidOperationException();
                }

                // The dialog is disposed only when its recorded parent is this viewer, the viewer
                // is not disposed, and the dialog is a Form that is not yet disposed; a dialog
                // belonging to another viewer is left alone.
                if (findDialogParent == viewer && !viewer.IsDisposed && findDialog is System.Windows.Forms.Form findDialogForm && !findDialogForm.IsDisposed)
                {
                    findDialogForm.Dispose();
                }
            }
        }

        private static object GetCurrentReportViewer(this DataDynamics.ActiveReports.Viewer.Viewer viewer, bool test)
        {
            if (viewer.ReportViewer != null)
            {
                // Two hops through fields both named #b: first on the public ReportViewer, then on
                // that value. Test mode compares the runtime type names of both results.
                object reportViewerCurrent = GetFieldNonPublic(viewer.ReportViewer, "#b");
                object reportViewer = GetFieldNonPublic(reportViewerCurrent, "#b");
                if (test && (reportViewerCurrent.GetType().FullName != "#op.#7s" || reportViewer.GetType().FullName != "#op.#6s"))
                {
                    throw new InvalidOperationException();
                }

                return reportViewer;
            }

            return null;
        }

        internal static void KillTheTableOfContentsTreeWorkerThread(this DataDynamics.ActiveReports.Viewer.Viewer viewer)
        {
        }

        public static void WizardChartSeriesPageTest(this DataDynamics.ActiveReports.Chart.Wizard.WizardForm wizardForm)
        {
            InvokeMethodNonPublic(wizardForm, "#Rjb", 2);
        }

        public static void RemoveClickEvent(this System.Windows.Forms.Button dataSourceButton, System.Windows.Forms.UserControl wizardDataSourceEdit)
        {
            // The button must be the child of wizardDataSourceEdit that is registered under its
            // own name, so the handler being removed belongs to that control.
            if (dataSourceButton != wizardDataSourceEdit.Controls[dataSourceButton.Name])
            {
                throw new InvalidOperationException();
            }

            RemoveEvent(dataSourceButton, nameof(dataSourceButton.Click), wizardDataSourceEdit, "#uob");
        }

        public static void SetWizardStepButtonTitleText(this System.Windows.Forms.Control wizardStepButton, [CanBeNull] string titleText)
        {
            // Text is set on the object returned by the button's public Title property; a null
            // titleText is passed through unchanged.
            SetPropertyPublic(GetPropertyPublic(wizardStepButton, "Title"), nameof(System.Windows.Forms.Control.Text), titleText);
        }

        public static void SetGraphMouseDownEventHandler(this DataDynamics.ActiveReports.Chart.BackdropItem backdropItem, bool hideChartDesignerForm)
        {
            SetGraphMouseDownEventHandler(backdropItem, 0, hideChartDesignerForm);
        }

        public static void SetGraphMouseDownEventHandler(this DataDynamics.ActiveReports.Chart.MouseEnabledItem mouseEnabledItem, bool hideChartDesignerForm)
        {
            // Field #c is set on the type three levels up for an Axis, two for another
            // MouseEnabledComponent and one otherwise. The Axis test comes first, so it takes
            // precedence; a BackdropItem uses its runtime type itself.
            int levels = mouseEnabledItem is DataDynamics.ActiveReports.Chart.Axis ? 3 : (mouseEnabledItem is DataDynamics.ActiveReports.Chart.MouseEnabledComponent ? 2 : 1);
            SetGraphMouseDownEventHandler(mouseEnabledItem, levels, hideChartDesignerForm);
        }

        private static void SetGraphMouseDownEventHandler([NotNull] object targetObject, int baseLevel, bool hideChartDesignerForm)
        {
            // When hideChartDesignerForm is true the field gets a handler that does nothing; when
            // it is false the field is cleared to null.
            DataDynamics.ActiveReports.Chart.GraphMouseEventHandler value = hideChartDesignerForm ? new DataDynamics.ActiveReports.Chart.GraphMouseEventHandler((sender, e) =>
                                                          {
                                                          })
                                                                  : null;
            SetFieldNonPublic(targetObject, "#c", value, baseLevel);
        }

        private static DataDynamics.ActiveReports.Chart.SharpGraph SharpGraph([NotNull] object targetObject, [NotNull] string fieldName)
        {
            if (!(GetFieldNonPublicValidated(targetObject, fieldName) is DataDynamics.ActiveReports.Chart.SharpGraph sharpGraph))
            {
                throw new InvalidOperationException();
            }

            return sharpGraph;
        }

        public static DataDynamics.ActiveReports.Chart.SharpGraph SharpGraph(this DataDynamics.ActiveReports.Chart.Wizard.WizardForm wizardForm)
        {
            return SharpGraph(wizardForm, "#n");
        }

        public static DataDynamics.ActiveReports.Chart.SharpGraph SharpGraph(this DataDynamics.ActiveReports.ChartControl chartControl)
        {
            return SharpGraph(chartControl, "#h");
        }

        [CanBeNull]
        internal static DataDynamics.ActiveReports.Chart.AxisBase GetYAxisWithLabelsVisible(this DataDynamics.ActiveReports.ChartControl chartControl)
        {
            // Only AxisY of the first chart area is considered, and it is returned only when both
            // the axis and its labels are visible.
            DataDynamics.ActiveReports.Chart.AxisBase yAxis = chartControl.ChartAreas[0].Axes["AxisY"];
            return yAxis != null && yAxis.Visible && yAxis.LabelsVisible ? yAxis : null;
        }

        public static void RemoveYAxisScaleFromSmartLabelsTest(this DataDynamics.ActiveReports.ChartControl chartControl)
        {
            // Builds test data, runs the scaling, then checks the resulting axis bounds and step.
            double yDataValueRange = RemoveYAxisScaleFromSmartLabelsTestInitialize(chartControl);
            chartControl.RemoveYAxisScaleFromSmartLabels(yDataValueRange);
            RemoveYAxisScaleFromSmartLabelsTestVerify(chartControl);
        }

        internal static void RemoveYAxisScaleFromSmartLabels(this DataDynamics.ActiveReports.ChartControl chartControl, double yValueRange)
        {
            DataDynamics.ActiveReports.Chart.AxisBase yAxis = chartControl.GetYAxisWithLabelsVisible();
            // An axis with SmartLabels off is first put back to automatic scaling, so a later
            // return leaves it in that state.
            if (yAxis != null && !yAxis.SmartLabels)
            {
                ConfigureYAxis(yAxis, null);
            }

            // With no visible y-axis, or a data range of 980 or less, the defaults set just above
            // are kept.
            if (yAxis == null || yValueRange <= 980d)
            {
                return;
            }

            object yAxisActual = null;
            // A clone is rendered in a simple report and the callback captures the clone's field
            // #z. Its ActualMin, ActualMax and MajorTick step are then copied onto the real axis.
            // If the callback never runs, yAxisActual stays null and ConfigureYAxis applies the
            // defaults.
            DataDynamics.ActiveReports.ChartControl chartClone = TelveTro.Practice.Reports.CustomLayout.CustomChartControl.Clone(chartControl);
            _ = ReportUtility.GenerateSimpleReport("ChartClone", chartClone, (sender, e) =>
            {
                DataDynamics.ActiveReports.Chart.AxisBase yAxisClone = chartClone.GetYAxisWithLabelsVisible();
                if (yAxisClone == null)
                {
                    throw new InvalidOperationException();
                }

                yAxisActual = GetFieldNonPublicValidated(yAxisClone, "#z");
            });

            ConfigureYAxis(yAxis, yAxisActual);
            // A bare {0} label format is replaced with the default numeric mask for "0".
            if (yAxis.LabelFormat == "{0}")
            {
                yAxis.LabelFormat = TelveTro.PracticeSchema.Reports.Variables.Data.OutputFormatManager.GetDefaultNumericFormatMask("0");
            }
        }

        private static void ConfigureYAxis(DataDynamics.ActiveReports.Chart.AxisBase yAxis, [CanBeNull] object yAxisActual)
        {
            // A null yAxisActual restores automatic scaling: NaN bounds, step 1 and smart labels
            // on. Otherwise the rendered bounds and step are fixed and smart labels are turned
            // off. In both cases the scale is 1 and labels are not staggered.
            bool setDefaults = yAxisActual == null;
            yAxis.Min = setDefaults ? double.NaN : GetPropertyPublicDouble(yAxisActual, "ActualMin");
            yAxis.Max = setDefaults ? double.NaN : GetPropertyPublicDouble(yAxisActual, "ActualMax");
            yAxis.MajorTick.Step = setDefaults ? 1d : GetPropertyPublicDouble(GetPropertyPublic(yAxisActual, "MajorTick"), nameof(DataDynamics.ActiveReports.Chart.Tick.Step));
            yAxis.Scale = 1d;
            yAxis.SmartLabels = setDefaults;
            yAxis.StaggerLabels = false;
        }

        private static double RemoveYAxisScaleFromSmartLabelsTestInitialize(DataDynamics.ActiveReports.ChartControl chartControl)
        {
            chartControl.Height = 4f;
            chartControl.Width = 6.5f;

            // Only the first series is kept; index 2 is removed before index 1 so the second
            // removal still finds its item.
            chartControl.Series.RemoveAt(2);
            chartControl.Series.RemoveAt(1);
            DataDynamics.ActiveReports.Chart.Series series = chartControl.Series[0];
            DataDynamics.ActiveReports.Chart.AxisBase yAxis = chartControl.ChartAreas[0].Axes["AxisY"];
            yAxis.LabelsVisible = true;

            // Both bounds start at 0, so the range includes zero. Here y = month·2000 − 3500 gives
            // −1500 for month 1 and 20500 for month 12, a range of 22000, well above 980.
            double yDataValueMinimum = 0;
            double yDataValueMaximum = 0;
            System.Data.DataTable dataTable = TelveTro.Common.InvariantCulture.NewDataTable("TEST");
            const string xColumnName = "x";
            const string yColumnName = "y";
            dataTable.Columns.Add(xColumnName, typeof(string));
            dataTable.Columns.Add(yColumnName, typeof(int));
            for (int month = 1; month <= 12; ++month)
            {
                double y = month * 2000 - 3500;
                yDataValueMinimum = Math.Min(yDataValueMinimum, y);
                yDataValueMaximum = Math.Max(yDataValueMaximum, y);
                dataTable.Rows.Add(TelveTro.Common.InvariantCulture.ToString(month), y);
            }

            series.ValueMemberX = xColumnName;
            series.ValueMembersY = yColumnName;
            chartControl.DataSource = dataTable;

            return yDataValueMaximum - yDataValueMinimum;
        }

        private static void RemoveYAxisScaleFromSmartLabelsTestVerify(DataDynamics.ActiveReports.ChartControl chartControl)
        {
            DataDynamics.ActiveReports.Chart.AxisBase yAxis = chartControl.GetYAxisWithLabelsVisible();
            // These are the bounds and step that the test data is expected to produce after
            // scaling: −5000 to 25000 in steps of 5000.
            if (yAxis == null || !yAxis.Min.Equals(-5000d) || !yAxis.Max.Equals(25000d) || !yAxis.MajorTick.Step.Equals(5000d))
            {
                throw new InvalidOperationException();
            }
        }

        public static void ConvertChartImagesFromMetafileToPngTest(this DataDynamics.ActiveReports.ChartControl chartControl)
        {
            // The test converts the generated document directly, with no check against a cached
            // report.
            ReportUtility.GenerateSimpleReport("ChartTest", chartControl, null).Document.ConvertChartImagesFromMetafileToPng();
        }

        internal static void ConvertChartImagesFromMetafileToPng(this DataDynamics.ActiveReports.Document.Document document, TelveTro.Practice.Reports.ReportOutput.CachedGeneratedReport cachedReport)
        {
            // Documents that the cache marks as having no charts are skipped.
            if (cachedReport.HasNoCharts)
            {
                return;
            }

            document.ConvertChartImagesFromMetafileToPng();
        }

        private static void ConvertChartImagesFromMetafileToPng(this DataDynamics.ActiveReports.Document.Document document)
        {
            Type syncResType = Assembly.GetAssembly(typeof(DataDynamics.ActiveReports.Document.Document)).GetType("#Dok.#Mok");
            // Value 1 of enum #Dok.#Mok is passed with each new image added to the resource
            // manager.
            object useSourceObject = Enum.ToObject(syncResType, 1);
            bool benthamChart = false;
            // A flag pairs each ChartControl ControlInfo with the first EnhMeta that follows it. A
            // ControlInfoEnd reached before any EnhMeta clears the flag, and at most one metafile
            // per chart marker is converted.
            foreach (DataDynamics.ActiveReports.Document.Page page in document.Pages)
            {
                foreach (DataDynamics.ActiveReports.Document.CanvasItem canvasItem in page.CanvasItems)
                {
                    if (canvasItem is DataDynamics.ActiveReports.Document.ControlInfo controlInfo && controlInfo.ControlType == DataDynamics.ActiveReports.Document.ControlType.ChartControl)
                    {
                        benthamChart = true;
                    }
                    else if (benthamChart)
                    {
                        if (canvasItem is DataDynamics.ActiveReports.Document.ControlInfoEnd)
                        {
                            benthamChart = false;
                        }
                        else if (canvasItem is DataDynamics.ActiveReports.Document.EnhMeta enhMeta)
                        {
                            benthamChart = false;
                            object resource = GetPropertyNonPublic(enhMeta, "Resource");
                            object resourceMgr = GetPropertyNonPublic(enhMeta, "ResourceMgr");
                            if (InvokeMethodPublic(resourceMgr, "#Nd", new[] { resource }) is DataDynamics.ActiveReports.Document.SyncImage image)
                            {
                                if (image.Image is Metafile metaFile)
                                {
                                    // The metafile is saved as PNG in memory, loaded back and
                                    // copied into a Bitmap, so the result no longer depends on the
                                    // stream that is disposed when this block ends.
                                    using (MemoryStream memoryStream = new MemoryStream())
                                    {
                                        metaFile.Save(memoryStream, ImageFormat.Png);
                                        memoryStream.Position = 0;
                                        System.Drawing.Image bitmap;
                                        using (System.Drawing.Image streamImage = System.Drawing.Image.FromStream(memoryStream))
                                        {
                                            bitmap = new System.Drawing.Bitmap(streamImage);
                                        }
                                        // The new resource is added and the EnhMeta's field #a,
                                        // one base type up, is pointed at it before the old
                                        // resource is removed, so the item never refers to a
                                        // removed resource.
                                        object resourceNew = InvokeMethodPublic(resourceMgr, "Add", new object[] { bitmap, useSourceObject });
                                        SetFieldNonPublic(enhMeta, "#a", resourceNew, 1);
                                        _ = InvokeMethodPublic(resourceMgr, "Remove", new[] { resource });
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        private static MemberInfo FindFieldNonPublic(object targetObject, string fieldName)
        {
            // Returns the first field with this name found on the runtime type, or null when there
            // is none.
            MemberInfo[] findMembers = targetObject.GetType().FindMembers(MemberTypes.Field, BindingFlags.Instance | BindingFlags.NonPublic, Type.FilterName, fieldName);
            if (findMembers.Length == 0)
            {
                return null;
            }

            return findMembers[0];
        }

        private static Type GetType(object targetObject, int baseLevel)
        {
            // Climbs baseLevel steps through BaseType and throws if it runs out of types before
            // the last step; for example, baseLevel 2 on a CustomReport yields that type's
            // grandparent.
            Type targetType = targetObject.GetType();
            for (int level = 0; level < baseLevel; ++level)
            {
                if (targetType == null)
                {
                    throw new InvalidOperationException();
                }

                targetType = targetType.BaseType;
            }

            return targetType;
        }

        [NotNull]
        private static object GetPropertyNonPublic(object targetObject, string propertyName, int baseLevel = 0)
        {
            // Starts the lookup at the base-level type, because private properties declared on a
            // base class are not found through a derived type.
            return InvokeMember(GetType(targetObject, baseLevel), targetObject, propertyName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetProperty);
        }

        [NotNull]
        private static object GetFieldNonPublicValidated([NotNull] object targetObject, [NotNull] string fieldName)
        {
            object fieldValue = GetFieldNonPublic(targetObject, fieldName);
            if (fieldValue == null)
            {
                throw new InvalidOperationException();
            }

            return fieldValue;
        }

        private static object GetFieldNonPublic(object targetObject, string fieldName)
        {
            return InvokeMember(targetObject.GetType(), targetObject, fieldName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField);
        }

        private static void SetFieldNonPublic(object targetObject, string fieldName, object fieldValue, int baseLevel = 0)
        {
            _ = InvokeMember(GetType(targetObject, baseLevel), targetObject, fieldName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.SetField, new[] { fieldValue });
        }

        private static double GetPropertyPublicDouble([NotNull] object targetObject, [NotNull] string fieldName)
        {
            object propertyValue = GetPropertyPublic(targetObject, fieldName);
            // The boxed value must already be a double; an int or a null value throws instead of
            // being converted.
            if (!(propertyValue is double))
            {
                throw new InvalidOperationException();
            }

            return (double)propertyValue;
        }

        private static object GetPropertyPublic(object targetObject, string fieldName)
        {
            return InvokeMember(targetObject.GetType(), targetObject, fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty);
        }

        private static void SetPropertyPublic(object targetObject, string fieldName, object fieldValue)
        {
            _ = InvokeMember(targetObject.GetType(), targetObject, fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.SetProperty, new[] { fieldValue });
        }

        private static void RemoveEvent(object eventObject, string eventName, object targetObject, string methodName, int baseLevel = 0)
        {
            // The handler is looked up as a non-public instance method on the base-level type of
            // targetObject, and the event on the runtime type of eventObject.
            MethodInfo methodInfo = GetType(targetObject, baseLevel).GetMethod(methodName, BindingFlags.Instance | BindingFlags.NonPublic);
            EventInfo eventInfo = eventObject.GetType().GetEvent(eventName);
            Delegate handlerDelegate = Delegate.CreateDelegate(eventInfo.EventHandlerType, targetObject, methodInfo);
            _ = eventInfo.GetRemoveMethod().Invoke(eventObject, new[] { handlerDelegate });
        }

        private static void InvokeMethodNonPublic(object targetObject, string methodName, object parameter)
        {
            _ = InvokeMember(targetObject.GetType(), targetObject, methodName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod, new[] { parameter });
        }

        [CanBeNull]
        private static object InvokeMethodPublic(object targetObject, string methodName, object[] args)
        {
            return InvokeMember(targetObject.GetType(), targetObject, methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod, args);
        }

        private static void VerifyTypeBoolean(object targetObject, string fieldName)
        {
            // The check uses the field's current value, so it compares the runtime type name of
            // the boxed value.
            if (GetFieldNonPublic(targetObject, fieldName).GetType().FullName != "System.Boolean")
            {
                throw new InvalidOperationException();
            }
        }
    }
}
