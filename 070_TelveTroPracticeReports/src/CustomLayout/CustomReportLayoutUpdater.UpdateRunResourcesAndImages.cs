/*
 * Brings a stored custom report layout up to the current version by running migration steps in a
 * fixed order. When no migration is needed, it keeps the layout's text, chart resources and paper
 * size in step with the current language instead. It also moves picture images between the stored
 * layout and a live ActiveReport: loading turns image keys into images, and saving turns images
 * back into keys and disposes them. All members share _customLayout, _languageInfo, _dataService
 * and FormulaEngine, and the iterator helpers walk every section and control of _customLayout.
 * UpdatedLayout refreshes the layout whenever it returns true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Reports;
using TelveTro.PracticeSchema.Reports.Variables;
using TelveTro.PracticeSchema.TableModules;
using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.Document;
using JetBrains.Annotations;
using TextBox = DataDynamics.ActiveReports.TextBox;

namespace TelveTro.Practice.Reports.CustomLayout
{
	internal partial class CustomReportLayoutUpdater
	{
		/// <summary>
		/// Returns false only on the fast path when nothing changed. It throws
		/// LayoutConversionException when a step fails, and InvalidLayoutVersionException when the
		/// chain ends short of CorrectVersion.
		/// </summary>
		internal bool UpdatedLayout()
		{
			string layoutDescription = _updaterInfo.LayoutDescriptionResolved;
			// The same resolved description is passed to both exceptions thrown further down.
			_customLayout.LayoutDescriptionForDiagnostics = layoutDescription;

			// Most invoice, statement, report and mailing layouts are already at the correct version,
			// so if that is the case we skip all the other checks.
			// We always calculate a couple things in case someone switches languages 
			// within Practice.
			bool isInvoiceStatementReportOrMailing = IsInvoiceOrStatement( _customLayout ) || IsReportLayout( _customLayout ) 
			                                         || IsMailingLayout( _customLayout );

			// Layouts of none of these kinds take the fast path even when their version is old,
			// and so do layouts already at CorrectVersion; every other layout runs the migration
			// chain.
			bool skipTheUpdateStuff = !isInvoiceStatementReportOrMailing 
			                          || _customLayout.Version == CorrectVersion;
			if ( skipTheUpdateStuff )
			{
				// Paper size is checked on every fast-path call, and its result alone is enough to
				// trigger a refresh.
				bool changedPaperSizePerBrand = ChangedPaperSizePerBrand();
				bool cultureNameChanged = _customLayout.CultureName != _languageInfo.Name;

				// Resources are reloaded only when the layout's stored culture differs from the
				// current language, or under the test harness. Because LoadedTextResources writes
				// the culture name, the next call with the same language skips this block.
				if( cultureNameChanged || ReportGeneratorTester.IsTesting )
				{
					// The results are combined with |=, so a change from any of the three checks
					// leads to the refresh below.
					changedPaperSizePerBrand |= LoadedTextResources();	// Side-effect: sets culture name
					changedPaperSizePerBrand |= LoadedChartResources();
				}

				if( changedPaperSizePerBrand )
				{
					_customLayout.RefreshReportLayout();

					return true;
				}

				return false;
			}
			
			// Each step runs only when the current version equals its old version, and then
			// advances the version, so order matters. A layout at "23" runs version_24, becomes
			// "24", and is then matched by the next line. A new step must be appended with its old
			// version equal to the previous step's new version.
			try
			{
				UpdateLayout( "1", "2", LayoutUpdate_version_02 );
				UpdateLayout( "2", "3", LayoutUpdate_version_03 );
				UpdateLayout( "3", "4", LayoutUpdate_version_04 );
				UpdateLayout( "4", "5", LayoutUpdate_version_05 );
				UpdateLayout( "5", "6", LayoutUpdate_version_06 );
				UpdateLayout( "6", "7", LayoutUpdate_version_07 );
				UpdateLayout( "7", "8", LayoutUpdate_version_08 );
				UpdateLayout( "8", "9", LayoutUpdate_version_09 );
				UpdateLayout( "9", "10", LayoutUpdate_version_10 );
				UpdateLayout( "10", "11", LayoutUpdate_version_11 );
				UpdateLayout( "11", "12", LayoutUpdate_version_12 );
				UpdateLayout( "12", "13", LayoutUpdate_version_13 );
				UpdateLayout( "13", "14", LayoutUpdate_version_14 );
				UpdateLayout( "14", "15", LayoutUpdate_version_15 );
				UpdateLayout( "15", "16", LayoutUpdate_version_16 );
				UpdateLayout( "16", "17", LayoutUpdate_version_17 );
				UpdateLayout( "17", "18", LayoutUpdate_version_18 );
				UpdateLayout( "18", "19", LayoutUpdate_version_19 );
				UpdateLayout( "19", "20", LayoutUpdate_version_20 );
				UpdateLayout( "20", "21", LayoutUpdate_version_21 );
				UpdateLayout( "21", "22", LayoutUpdate_version_22 );
				UpdateLayout( "22", "23", LayoutUpdate_version_23 );
				UpdateLayout( "23", "24", LayoutUpdate_version_24 );
				UpdateLayout( "24", "2008.0.0.1", LayoutUpdate_2008_0_0_1 );
				UpdateLayout( "2008.0.0.1", "2008.0.0.2", LayoutUpdate_2008_0_0_2 );
				UpdateLayout( "2008.0.0.2", "2008.1.0.1", LayoutUpdate_2008_1_0_1 );
				UpdateLayout( "2008.1.0.1", "2008.1.0.2", LayoutUpdate_2008_1_0_2 );
				UpdateLayout( "2008.1.0.2", "2008.1.0.3", LayoutUpdate_2008_1_0_3 );

				// This runs for every layout that enters the chain, whatever its version, so all
				// later steps see no report control whose Control is null.
				DeleteOrphanControls();

				UpdateLayout( "2008.1.0.3", "2008.1.0.4", LayoutUpdate_2008_1_0_4 );
				UpdateLayout( "2008.1.0.4", "2008.2.0.1", LayoutUpdate_2008_2_0_1 );
				UpdateLayout( "2008.2.0.1", "2008.2.0.2", LayoutUpdate_2008_2_0_2 );
				UpdateLayout( "2008.2.0.2", "2008.2.0.3", LayoutUpdate_2008_2_0_3 );
				UpdateLayout( "2008.2.0.3", "2008.2.0.4", LayoutUpdate_2008_2_0_4 );
				UpdateLayout( "2008.2.0.4", "2008.2.0.5", LayoutUpdate_2008_2_0_5 );
				UpdateLayout( "2008.2.0.5", "2008.2.0.6", LayoutUpdate_2008_2_0_6 );
				UpdateLayout( "2008.2.0.6", "2008.2.0.7", LayoutUpdate_2008_2_0_7 );
				UpdateLayout( "2008.2.0.7", "2008.2.0.8", LayoutUpdate_2008_2_0_8 );
				UpdateLayout( "2008.2.0.8", "2009.0.0.1", LayoutUpdate_2009_0_0_1 );
				UpdateLayout( "2009.0.0.1", "2009.0.0.2", LayoutUpdate_2009_0_0_2 );
				UpdateLayout( "2009.0.0.2", "2009.1.0.1", LayoutUpdate_2009_1_0_1 );
				UpdateLayout( "2009.1.0.1", "2009.1.0.2", LayoutUpdate_2009_1_0_2 );
				UpdateLayout( "2009.1.0.2", "2009.1.0.3", LayoutUpdate_2009_1_0_3 );
				UpdateLayout( "2009.1.0.3", "2009.1.0.4", LayoutUpdate_2009_1_0_4 );
				UpdateLayout( "2009.1.0.4", "2009.1.0.5", LayoutUpdate_2009_1_0_5 );
				UpdateLayout( "2009.1.0.5", "2009.2.0.1", LayoutUpdate_2009_2_0_1 );
				UpdateLayout( "2009.2.0.1", "2009.2.0.2", LayoutUpdate_2009_2_0_2 );
				UpdateLayout( "2009.2.0.2", "2009.2.0.3", LayoutUpdate_2009_2_0_3 );
				UpdateLayout( "2009.2.0.3", "2009.2.0.4", LayoutUpdate_2009_2_0_4 );
				UpdateLayout( "2009.2.0.4", "2009.2.0.5", LayoutUpdate_2009_2_0_5 );
				UpdateLayout( "2009.2.0.5", "2010.1.0.1", LayoutUpdate_2010_1_0_1 );
				UpdateLayout( "2010.1.0.1", "2010.1.0.2", LayoutUpdate_2010_1_0_2 );
				UpdateLayout( "2010.1.0.2", "2010.1.0.3", LayoutUpdate_2010_1_0_3 );
				UpdateLayout( "2010.1.0.3", "2010.1.0.4", LayoutUpdate_2010_1_0_4 );
				UpdateLayout( "2010.1.0.4", "2010.1.0.5", LayoutUpdate_2010_1_0_5 );
				UpdateLayout( "2010.1.0.5", "2010.1.0.6", LayoutUpdate_2010_1_0_6 );
				UpdateLayout( "2010.1.0.6", "2010.2.0.1", LayoutUpdate_2010_2_0_1 );
				UpdateLayout( "2010.2.0.1", "2010.2.0.2", LayoutUpdate_2010_2_0_2 );
				UpdateLayout( "2010.2.0.2", "2010.2.0.3", LayoutUpdate_2010_2_0_3 );
				UpdateLayout( "2010.2.0.3", "2010.2.0.4", LayoutUpdate_2010_2_0_4 );
				UpdateLayout( "2010.2.0.4", "2010.2.0.5", LayoutUpdate_2010_2_0_5 );
				UpdateLayout( "2010.2.0.5", "2010.2.0.6", LayoutUpdate_2010_2_0_6 );
				UpdateLayout( "2010.2.0.6", "2010.2.0.7", LayoutUpdate_2010_2_0_7 );
				UpdateLayout( "2010.2.0.7", "2010.2.0.8", LayoutUpdate_2010_2_0_8 );
				UpdateLayout( "2010.2.0.8", "2010.2.0.9", LayoutUpdate_2010_2_0_9 );
				UpdateLayout( "2010.2.0.9", "2010.2.0.10", LayoutUpdate_2010_2_0_10 );
				UpdateLayout( "2010.2.0.10", "2010.2.0.11", LayoutUpdate_2010_2_0_11 );
				UpdateLayout( "2010.2.0.11", "2010.2.0.12", LayoutUpdate_2010_2_0_12 );
				UpdateLayout( "2010.2.0.12", "2011.1.0.1", LayoutUpdate_2011_1_0_1 );
				UpdateLayout( "2011.1.0.1", "2011.1.0.2", LayoutUpdate_2011_1_0_2 );
				UpdateLayout( "2011.1.0.2", "2011.1.0.3", LayoutUpdate_2011_1_0_3 );
				UpdateLayout( "2011.1.0.3", "2011.1.0.4", LayoutUpdate_2011_1_0_4 );
				UpdateLayout( "2011.1.0.4", "2011.1.0.5", LayoutUpdate_2011_1_0_5 );
				UpdateLayout( "2011.1.0.5", "2011.1.0.6", LayoutUpdate_2011_1_0_6 );
				UpdateLayout( "2011.1.0.6", "2011.1.0.7", LayoutUpdate_2011_1_0_7 );
				UpdateLayout( "2011.1.0.7", "2011.1.0.8", LayoutUpdate_2011_1_0_8 );
				UpdateLayout( "2011.1.0.8", "2011.1.0.9", LayoutUpdate_2011_1_0_9 );

				// Normalize the formulas loaded from the database.
				ReportFormulaUpdater.NormalizeFormulas( _customLayout, FormulaEngine );

				// Formula normalization just above also runs for every layout in the chain, so the
				// steps from here on work on normalized formulas.
				UpdateLayout( "2011.1.0.9", "2011.1.0.10", LayoutUpdate_2011_1_0_10 );
				UpdateLayout( "2011.1.0.10", "2011.1.0.11", LayoutUpdate_2011_1_0_11 );
				UpdateLayout( "2011.1.0.11", "2011.1.0.12", LayoutUpdate_2011_1_0_12 );
				UpdateLayout( "2011.1.0.12", "2011.1.0.13", LayoutUpdate_2011_1_0_13 );
				UpdateLayout( "2011.1.0.13", "2011.1.0.14", LayoutUpdate_2011_1_0_14 );
				UpdateLayout( "2011.1.0.14", "2011.1.0.15", LayoutUpdate_2011_1_0_15 );
				UpdateLayout( "2011.1.0.15", "2011.1.0.16", LayoutUpdate_2011_1_0_16 );
				UpdateLayout( "2011.1.0.16", "2011.1.0.17", LayoutUpdate_2011_1_0_17 );
				UpdateLayout( "2011.1.0.17", "2011.2.4.1", LayoutUpdate_2011_2_4_1 );
				UpdateLayout( "2011.2.4.1", "2012.1.0.1", LayoutUpdate_2012_1_0_1 );
				UpdateLayout( "2012.1.0.1", "2012.1.0.2", LayoutUpdate_2012_1_0_2 );
				UpdateLayout( "2012.1.0.2", "2012.1.0.3", LayoutUpdate_2012_1_0_3 );
				UpdateLayout( "2012.1.0.3", "2012.1.0.4", LayoutUpdate_2012_1_0_4 );
				UpdateLayout( "2012.1.0.4", "2012.1.0.5", LayoutUpdate_2012_1_0_5 );
				UpdateLayout( "2012.1.0.5", "2012.1.0.6", LayoutUpdate_2012_1_0_6 );
				UpdateLayout( "2012.1.0.6", "2012.1.9.1", LayoutUpdate_2012_1_9_1 );
				UpdateLayout( "2012.1.9.1", "2012.1.9.2", LayoutUpdate_2012_1_9_2 );
				UpdateLayout( "2012.1.9.2", "2012.1.10.1", LayoutUpdate_2012_1_10_1 );
				UpdateLayout( "2012.1.10.1", "2012.1.10.2", LayoutUpdate_2012_1_10_2 );
				UpdateLayout( "2012.1.10.2", "2012.1.10.3", LayoutUpdate_2012_1_10_3 );
				UpdateLayout( "2012.1.10.3", "2012.2.0.1", LayoutUpdate_2012_2_0_1 );
				UpdateLayout( "2012.2.0.1", "2012.2.0.2", LayoutUpdate_2012_2_0_2 );
				UpdateLayout( "2012.2.0.2", "2012.2.0.3", LayoutUpdate_2012_2_0_3 );
				UpdateLayout( "2012.2.0.3", "2012.2.0.4", LayoutUpdate_2012_2_0_4 );

				// Text resources are loaded here for every migrating layout, which also sets the
				// culture name. The return value is ignored because the chain always ends with a
				// refresh.
				LoadedTextResources();

				// The steps from 2012.2.0.5 on see text boxes already set to the current
				// language's resource text.
				UpdateLayout( "2012.2.0.4", "2012.2.0.5", LayoutUpdate_2012_2_0_5 );
				UpdateLayout( "2012.2.0.5", "2012.2.0.6", LayoutUpdate_2012_2_0_6 );
				UpdateLayout( "2012.2.0.6", "2012.2.0.7", LayoutUpdate_2012_2_0_7 );
				UpdateLayout( "2012.2.0.7", "2013.1.0.8", LayoutUpdate_2013_1_0_8 );
				UpdateLayout( "2013.1.0.8", "2013.1.0.9", LayoutUpdate_2013_1_0_9 );
				UpdateLayout( "2013.1.0.9", "2013.1.0.10", LayoutUpdate_2013_1_0_10 );
				UpdateLayout( "2013.1.0.10", "2013.1.0.11", LayoutUpdate_2013_1_0_11 );
				UpdateLayout( "2013.1.0.11", "2013.1.0.12", LayoutUpdate_2013_1_0_12 );
				UpdateLayout( "2013.1.0.12", "2013.1.0.13", LayoutUpdate_2013_1_0_13 );
				UpdateLayout( "2013.1.0.13", "2013.1.0.14", LayoutUpdate_2013_1_0_14 );
				UpdateLayout( "2013.1.0.14", "2013.1.0.15", LayoutUpdate_2013_1_0_15 );
				// Chart resources are loaded unconditionally at this point in the chain, and their
				// result is ignored for the same reason as the text resources.
				LoadedChartResources();
				UpdateLayout( "2013.1.0.15", "2013.1.0.16", LayoutUpdate_2013_1_0_16 );
				UpdateLayout( "2013.1.0.16", "2013.1.0.17", LayoutUpdate_2013_1_0_17 );
				UpdateLayout( "2013.1.0.17", "2013.1.0.18", LayoutUpdate_2013_1_0_18 );
				UpdateLayout( "2013.1.0.18", "2014.1.0.19", LayoutUpdate_2014_1_0_19 );
				UpdateLayout( "2014.1.0.19", "2014.1.0.20", LayoutUpdate_2014_1_0_20 );
				UpdateLayout( "2014.1.0.20", "2014.1.0.21", LayoutUpdate_2014_1_0_21 );
				UpdateLayout( "2014.1.0.21", "2014.1.0.22", LayoutUpdate_2014_1_0_22 );
				UpdateLayout( "2014.1.0.22", "2014.1.0.23", LayoutUpdate_2014_1_0_23 );
				UpdateLayout( "2014.1.0.23", "2014.1.0.24", LayoutUpdate_2014_1_0_24 );
				UpdateLayout( "2014.1.0.24", "2014.1.0.25", LayoutUpdate_2014_1_0_25 );
				UpdateLayout( "2014.1.0.25", "2014.1.0.26", LayoutUpdate_2014_1_0_26 );
				UpdateLayout( "2014.1.0.26", "2014.1.0.27", LayoutUpdate_2014_1_0_27 );
				UpdateLayout( "2014.1.0.27", "2014.1.0.27.1", LayoutUpdate_2014_1_0_27_1 );
				UpdateLayout( "2014.1.0.27.1", "2014.1.0.27.2", LayoutUpdate_2014_1_0_27_2 );
				UpdateLayout( "2014.1.0.27.2", "2014.1.0.28", LayoutUpdate_2014_1_0_28 );
				UpdateLayout( "2014.1.0.28", "2014.1.0.29", LayoutUpdate_2014_1_0_29 );
				UpdateLayout( "2014.1.0.29", "2014.1.0.30", LayoutUpdate_2014_1_0_30 );
				UpdateLayout( "2014.1.0.30", "2014.1.0.31", LayoutUpdate_2014_1_0_31 );
				UpdateLayout( "2014.1.0.31", "2014.1.0.32", LayoutUpdate_2014_1_0_32 );

				// Paper size is adjusted before the later steps run. Its result is not needed
				// because the refresh at the end is unconditional.
				ChangedPaperSizePerBrand();

				UpdateLayout( "2014.1.0.32", "2014.1.0.33", LayoutUpdate_2014_1_0_33 );
				UpdateLayout( "2014.1.0.33", "2014.1.0.34", LayoutUpdate_2014_1_0_34 );
				UpdateLayout( "2014.1.0.34", "2014.2.0.8", LayoutUpdate_2014_2_0_8 );
				UpdateLayout( "2014.2.0.8", "2014.2.0.9", LayoutUpdate_2014_2_0_9 );
				UpdateLayout( "2014.2.0.9", "2014.2.0.10", LayoutUpdate_2014_2_0_10 );
				UpdateLayout( "2014.2.0.10", "2014.2.0.11", LayoutUpdate_2014_2_0_11 );
				UpdateLayout( "2014.2.0.11", "2014.2.0.12", LayoutUpdate_2014_2_0_12 );
				UpdateLayout( "2014.2.0.12", "2014.2.0.13", LayoutUpdate_2014_2_0_13 );
				UpdateLayout( "2014.2.0.13", "2015.2.0.1", LayoutUpdate_2015_2_0_1 );
				UpdateLayout( "2015.2.0.1", "2015.2.0.2", LayoutUpdate_2015_2_0_2 );
				// The final step targets CorrectVersion itself, so a successful chain always
				// finishes at the version the fast path checks for.
				UpdateLayout( "2015.2.0.2", CorrectVersion, LayoutUpdate_2016_2_0_1 );
			}
			catch( Exception ex )
			{
				// Steps that completed have already advanced Version; the failing step has not,
				// because UpdateLayout sets the version only after the update returns.
				throw new LayoutConversionException( layoutDescription, ex );
			}
            
			// A version string that matches no step's old version, such as an unknown or newer
			// one, passes through every line unchanged and is rejected here.
			if ( _customLayout.Version != CorrectVersion )
			{
				throw new InvalidLayoutVersionException( layoutDescription, _customLayout );
			}

			// Getting here means at least the final step ran, so the method reports a change.
			_customLayout.RefreshReportLayout();

			return true;
		}

		/// <summary>
		/// Checks the layout's formulas with the updater's FormulaEngine first, and then checks the
		/// externalized strings against the supplied resource-to-text map.
		/// </summary>
		internal void TestFormulas( [NotNull] Dictionary<string, string> resourceToText )
		{
			ReportFormulaUpdater.TestFormulas( _customLayout, FormulaEngine );

			StringExternalizerUtility.TestFormulas( this, resourceToText );
		}

		/// <summary>
		/// Only the main invoice layout is affected, and only when project management is not
		/// licensed. The refresh happens only if the helper reports a change.
		/// </summary>
		internal void HandleLicensing()
		{
			bool updated = false;

			if ( ! _dataService.License.IsProjectManagementEnabled && _customLayout.IsMainInvoiceLayout() )
			{
				updated = HandledInvoiceProjectManagementLicensing( _customLayout );
			}

			if ( updated )
			{
				_customLayout.RefreshReportLayout();
			}
		}

		[CanBeNull]
		internal string GetLayoutStringResource( [NotNull] string resourceName )
		{
			// The resource is looked up for the updater's current language, and the result may be
			// null.
			var layoutStringResource = PracticeFormula.GetLayoutStringResource( resourceName, _languageInfo );

			return layoutStringResource;
		}

		/// <summary>
		/// Lets a caller build text for the current language by receiving _languageInfo as the
		/// culture, without holding it itself.
		/// </summary>
		internal string GetVariableStringResource( [NotNull] Func<CultureInfo, string> getVariableString )
		{
			return getVariableString( _languageInfo );
		}

		internal void AddBlankSpacerTextBox( [NotNull] ReportSection reportSection, string requiredOption, [NotNull] Font spacerFont )
		{
			// The spacer's name is built from the section name, so each section gets a distinct
			// one. One of the numeric arguments is the section height minus 0.0625, which gives
			// 0.9375 for a section of height 1.0.
			AddTextControl( 
				reportSection, reportSection.Name + "_BlankSpacer", requiredOption,
				spacerFont.Name, spacerFont.Size, 0f, 0.9375f,
				reportSection.Section.Height - 0.0625f, 0.0625f, 
				string.Empty, null );	// Blank spacer should not be translated.
		}

		internal void LoadImages( [NotNull] ActiveReport report )
		{
			// Images are loaded into the report's Picture controls from the keys stored in each
			// image control's path.
			HandleImages( true, report );
		}

		internal void SaveImages( [NotNull] ActiveReport report )
		{
			// The report's Picture images are stored back as keys in each control's image path.
			HandleImages( false, report );
		}

		internal void LoadPictureImage( Picture picture, [NotNull] ReportControl reportControl )
		{
			// The key is parsed from the control's image path. When no image comes back for it,
			// the picture keeps whatever image it already had.
			int reportImageKey = CustomReportImage.GetReportImageKeyFromImagePath( reportControl );

			Image image = ReportImage.GetReportImage( _dataService, reportImageKey );

			if ( image != null )
			{
				picture.Image = image;
			}
		}

		internal void SavePictureImage( Picture picture, [NotNull] ReportControl reportControl )
		{
			UpdateReportControlImagePathAndClearPictureImage( picture, reportControl );
		}

		/// <summary>
		/// An empty picture clears the path. Otherwise, a path that already holds a report image
		/// key is passed as an empty linked file name, and any other path is treated as the linked
		/// file name for matching.
		/// </summary>
		private void UpdateReportControlImagePathAndClearPictureImage( Picture picture, [NotNull] ReportControl reportControl )
		{
			if ( picture.Image == null )
			{
				reportControl.ImagePath = string.Empty;
			}
			else
			{
				string linkedFileName = CustomReportImage.IsReportImageKeyInImagePath( reportControl ) ? string.Empty : reportControl.ImagePath;
				int reportImage = ReportImage.GetMatchingReportImageKey( _dataService, picture.Image, linkedFileName );

				// A key of 0 means no match was found. In that case the picture keeps its image
				// and nothing is disposed.
				if ( reportImage == 0 )
				{
					// If no image was found then leave the image path unchanged.

					return;
				}

				// Only the formatted key is kept on the control; the image itself is released
				// below.
				reportControl.ImagePath = CustomReportImage.FormatReportImageKeyForImagePath( reportImage );

				// Disposing before clearing releases the image's resources. The picture shows
				// nothing until LoadPictureImage runs again.
				picture.Image.Dispose();

				picture.Image = null;
			}
		}

		/// <summary>
		/// The report must contain a section and a control with the same names as the layout's
		/// sections and image controls. Each image control is cast with as, so a control that is
		/// not a Picture is passed along as null.
		/// </summary>
		private void HandleImages( bool isLoading, [NotNull] ActiveReport report )
		{
			foreach ( ReportSection reportSection in _customLayout.Sections )
			{
				Section section = report.Sections[ reportSection.Name ];

				foreach ( ReportControl reportControl in reportSection.Controls )
				{
					if ( reportControl.ControlType == ReportControlType.Image )
					{
						Picture picture = section.Controls[ reportControl.Name ] as Picture;

						if ( isLoading )
						{
							LoadPictureImage( picture, reportControl );
						}
						else
						{
							SavePictureImage( picture, reportControl );
						}
					}
				}
			}
		}

		/// <summary>
		/// Versions are compared as exact strings, not as numbers, so "2010.2.0.10" matches only
		/// that exact text. If layoutUpdate throws, Version stays at the old value.
		/// </summary>
		private void UpdateLayout( string oldVersion, string newVersion, MethodInvoker layoutUpdate )
		{
			if ( _customLayout.Version == oldVersion )
			{
				layoutUpdate.Invoke();

				_customLayout.Version = newVersion;
			}
		}

		private void UpdateFormulas( ReadOnlyCollection<IUpdateFormula> updateFormulaList )
		{
			// Applies the given formula rewrites across the whole layout, using the updater's
			// FormulaEngine.
			ReportFormulaUpdater.UpdateFormulas( _customLayout, FormulaEngine, updateFormulaList, null, false );
		}

		private void DeleteOrphanControls()
		{
			// Remove any control that has no report control attached.
			foreach ( ReportSection reportSection in _customLayout.Sections )
			{
				// Removals are collected first and applied after the loop, so the Controls
				// collection is not changed while its foreach is running.
				ArrayList deletedControls = new ArrayList();

				foreach ( ReportControl reportControl in reportSection.Controls )
				{
					if ( reportControl.Control == null )
					{
						deletedControls.Add( reportControl );
					}
				}

				foreach ( object control in deletedControls )
				{
					// Every item in the list was added as a ReportControl above, so the cast
					// always yields that same control.
					reportSection.Controls.Remove( control as ReportControl );
				}
			}
		}

		// Handles setting the TextResource.
		// Side-effect: Sets CultureName.
		private bool LoadedTextResources()
		{
			bool updated = false;
			// The culture name is written before any control is examined, even if no text changes.
			_customLayout.CultureName = _languageInfo.Name;
			foreach ( ReportSection reportSection in _customLayout.Sections )
			{
				foreach ( ReportControl reportControl in reportSection.Controls )
				{
					if ( reportControl.HasTextResource )
					{
						string layoutStringResource;
						// A control's text resource is looked up for the current language; the
						// lookup reports through its return value whether the name could be
						// resolved.
						if ( !StringExternalizerUtility.GotLayoutStringResource( reportControl.TextResource, 
							  _languageInfo, out layoutStringResource ) )
						{
							// An unresolved resource name is removed from the control. Its text
							// box keeps its current text, and this alone does not mark the layout
							// as updated.
							reportControl.TextResource = null;
						}
						else
						{
							// A control that carries a text resource is cast straight to TextBox.
							// Its Tag holds the formula text, which is compared with the
							// translation to decide whether a rewrite is needed.
							TextBox textBox = (TextBox) reportControl.Control;
							string textBoxTag = (string) textBox.Tag;
							if ( textBoxTag != layoutStringResource )
							{
								SetFormulaAndSyncText( textBox, textBoxTag, layoutStringResource );
								updated = true;
							}
						}
					}
				}
			}

			return updated;
		}

		private bool LoadedChartResources()
		{
			bool loadedChartResources = false;

			// The |= on the captured local always evaluates the right-hand call, so every chart is
			// visited even after one has reported a change.
			ForeachChartControl( chartControl => loadedChartResources |= LoadedChartResources( chartControl, _languageInfo ) );

			return loadedChartResources;
		}

		private bool ChangedPaperSizePerBrand()
		{
			// A new utility is created on each call. Validation under test runs after any paper
			// size change has been applied.
			PaperSizeUtility paperSizeUtility = new PaperSizeUtility( this );

			bool changedPaperSizePerBrand = paperSizeUtility.ChangedPaperSizePerBrand();

			paperSizeUtility.ValidateIfTesting();

			return changedPaperSizePerBrand;
		}

		private void AbbreviateTextBoxTextProperty( TextBox textBox )
		{
			// Re-applies the formula text stored in the Tag through FormulaEngine, which rebuilds
			// the text box's displayed text.
			textBox.SetFormula( (string) textBox.Tag, FormulaEngine );
		}

		/// <summary>
		/// Visits only controls typed as TextBox whose Control really is a TextBox; the pattern
		/// match skips null controls.
		/// </summary>
		private void ForeachTextBox( ForeachTextBoxDelegate foreachTextBox )
		{
			foreach ( ReportSection reportSection in _customLayout.Sections )
			{
				foreach ( ReportControl reportControl in reportSection.Controls )
				{
					if ( reportControl.ControlType == ReportControlType.TextBox )
					{
						if ( reportControl.Control is TextBox textBox )
						{
							foreachTextBox.Invoke( textBox );
						}
					}
				}
			}
		}

		/// <summary>
		/// Unlike ForeachTextBox, the Control is cast directly to ChartControl rather than
		/// pattern-matched.
		/// </summary>
		private void ForeachChartControl( ForeachChartControlDelegate foreachChartControl )
		{
			foreach ( ReportSection reportSection in _customLayout.Sections )
			{
				foreach ( ReportControl reportControl in reportSection.Controls )
				{
					if ( reportControl.ControlType == ReportControlType.Chart )
					{
						foreachChartControl( (ChartControl) reportControl.Control);
					}
				}
			}
		}

		/// <summary>
		/// Every control in every section is visited, and the same parameter, null by default, is
		/// passed to each call.
		/// </summary>
		private void ForeachControl( ForeachControlDelegate foreachControl, object parameter = null )
		{
			foreach ( ReportSection reportSection in _customLayout.Sections )
			{
				foreach ( ReportControl reportControl in reportSection.Controls )
				{
					foreachControl( reportControl, parameter );
				}
			}
		}

		private void SetSectionCanShrink( [NotNull] string sectionName, bool canShrink )
		{
			// A section name the layout does not contain is ignored.
			ReportSection reportSection = _customLayout.Sections[ sectionName ];

			if ( reportSection != null )
			{
				reportSection.Section.CanShrink = canShrink;
			}
		}

		private void SetTextBoxCanShrink( [NotNull] string sectionName, [NotNull] string controlName, bool canShrink )
		{
			// A section or text box the layout does not contain is ignored.
			TextBox textBox = _customLayout.GetTextBox( sectionName, controlName );

			if( textBox != null )
			{
				textBox.CanShrink = canShrink;
			}
		}

		private void SetTextBoxPrintWhen( [NotNull] string sectionName, [NotNull] string controlName, string formulaText,
			[NotNull] string oldPrintWhen, [NotNull] string newPrintWhen )
		{
			// The NotNull annotations are not enforced at run time, so null is rejected here
			// explicitly.
			if( oldPrintWhen == null )
			{
				throw new ArgumentNullException( nameof( oldPrintWhen ) );
			}

			if( newPrintWhen == null )
			{
				throw new ArgumentNullException( nameof( newPrintWhen ) );
			}

			ReportControl reportControl = _customLayout.GetReportControl( sectionName, controlName );

			// PrintWhen is replaced only when the control is a text box, its Tag equals
			// formulaText exactly, and its current PrintWhen equals oldPrintWhen. A condition
			// edited by a user is therefore left alone, and calling this twice changes nothing the
			// second time.
			if ( reportControl != null && reportControl.ControlType == ReportControlType.TextBox && 
				(string) reportControl.Control.Tag == formulaText && reportControl.PrintWhen == oldPrintWhen )
			{
				reportControl.PrintWhen = newPrintWhen;
			}
		}
	}
}
