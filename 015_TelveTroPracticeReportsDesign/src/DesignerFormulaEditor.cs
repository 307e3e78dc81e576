/*
 * Provides a modal formula editor for the OutputValue and PrintWhen properties of the current
 * designer selection. EditValue builds an EditorUtility, which uses the property name and the
 * first selection's type to fix one edit mode. It then walks the selections to collect the text
 * boxes or print-when sections the form needs, and shows the form. If the form reports OK,
 * UpdateDesigner writes the result into every selection and marks the designer dirty. EditValue
 * returns null in all cases, so the edit is applied only through UpdateDesigner.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using TelveTro.Common;

namespace TelveTro.Practice.Reports.Design
{
	internal class DesignerFormulaEditor : UITypeEditor
	{
		//-----------------------------
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			// Modal makes the property grid show an ellipsis button that opens a dialog, rather
			// than a drop-down.
			return UITypeEditorEditStyle.Modal;
		}
		//-----------------------------
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			object[] selections = DesignerLayout.GetSelections(context);
			if (selections != null)
			{
				// Throws NotSupportedException if the first selection is neither a control nor a
				// section, or if the property is not one this editor handles.
				EditorUtility editorUtility = new EditorUtility(selections, DesignerControlTypeConverter.GetPropertyDescriptorName(context));

				// Show and OK/Cancel.
				DesignerFormulaEditorForm.ReportControlInfo controlInfo = new DesignerFormulaEditorForm.ReportControlInfo();

				foreach (object selection in selections)
				{
					// Returns null unless OutputValue is being edited; in that mode it throws if
					// the selection is not a text box.
					DesignerControlTextBox textControl = editorUtility.GetOutputValueTextBox(selection);
					if (textControl != null)
					{
						controlInfo.TextBoxList.Add(textControl.GetARTextBox(this));
					}
					else
					{
						DesignerControl anyControl = editorUtility.GetPrintWhenControl(selection);
						if (anyControl != null)
						{
							DataDynamics.ActiveReports.Section currentSection = anyControl.Section;

							// The section is recorded only on the first control pass. It is kept
							// only when all selections sit in that same section and the section is
							// not a report header or footer, a page header or a group header.
							if (controlInfo.PrintWhenDefaultSection == null &&
								selections.Cast<DesignerControl>().All(control =>
								{
									DataDynamics.ActiveReports.Section section = control.Section;
									// Not applicable to report header/footer fields.
									return section == currentSection && !section.IsReportHeaderOrFooter() &&
									       section.Type != DataDynamics.ActiveReports.SectionType.PageHeader &&
									       section.Type != DataDynamics.ActiveReports.SectionType.GroupHeader;
								}))
							{
								controlInfo.PrintWhenControlSection = currentSection;
							}
							controlInfo.PrintWhenDefaultSection = currentSection; // Place this latter the above if-block. If first, mousing over fields off of control selections can bias to the first field selected, not the one the cursor is moused over.
						}
						else
						{
							// A PrintWhen edit on sections: the default section is the selected
							// section itself.
							controlInfo.PrintWhenDefaultSection = editorUtility.GetPrintWhenSection(selection).Section;
						}
					}
				}

				// A value that is not a string reaches the editor data as null.
				FormulaEditorData editorData = new FormulaEditorData(value as string);

				if (DesignerFormulaEditorForm.Show(editorUtility._formulaEditType, editorData, editorUtility._designer, controlInfo))
				{
					editorUtility.UpdateDesigner(selections, editorData);
				}
			}
			return null;
		}
		//*************************************************************
		private class EditorUtility
		{
			/// <summary>
			/// The property name is kept only for the error message raised when a selection does
			/// not fit the mode.
			/// </summary>
			readonly string _propertyName;

			readonly bool _editTextBoxOutputValue;
			readonly bool _editControlPrintWhen;
			readonly bool _editSectionPrintWhen;

			internal readonly FormulaEditType _formulaEditType;
			internal readonly CustomFormatDesigner _designer;

			internal EditorUtility(object[] selections, string propertyName)
			{
				// Only the first selection decides the designer and the mode. A mixed selection is
				// caught later, one item at a time, by ValidateSelection.
				DesignerControl designerControl = selections[0] as DesignerControl;
				DesignerSection designerSection = selections[0] as DesignerSection;
				_designer = designerControl != null ? designerControl._designer : (designerSection != null ? designerSection._designer : null);
				if (_designer == null) { throw new NotSupportedException(); }

				_propertyName = propertyName;

				_editTextBoxOutputValue = propertyName == "OutputValue";
				// PrintWhen is routed to control or section editing by the type of the first
				// selection; at most one of these three flags can be true.
				_editControlPrintWhen = propertyName == "PrintWhen" && designerControl != null;
				_editSectionPrintWhen = propertyName == "PrintWhen" && designerSection != null;

				if (!_editTextBoxOutputValue && !_editControlPrintWhen && !_editSectionPrintWhen)
				{
					throw new NotSupportedException(StringFormatter.Format(DoNotTranslate.ErrorFormat_PropertyIsNotSupported, new string[] { propertyName }));
				}

				// Both PrintWhen modes share one form type; only OutputValue uses the text-box
				// form.
				_formulaEditType = _editTextBoxOutputValue ? FormulaEditType.EditTextBox :
					FormulaEditType.EditPrintWhen;
			}
			//-----------------------------
			internal DesignerControlTextBox GetOutputValueTextBox(object selection)
			{
				DesignerControlTextBox textControl = _editTextBoxOutputValue ? selection as DesignerControlTextBox : null;
				ValidateSelection(_editTextBoxOutputValue, textControl);
				return textControl;
			}
			//-----------------------------
			internal DesignerControl GetPrintWhenControl(object selection)
			{
				DesignerControl designerControl = _editControlPrintWhen ? selection as DesignerControl : null;
				ValidateSelection(_editControlPrintWhen, designerControl);
				return designerControl;
			}
			//-----------------------------
			internal DesignerSection GetPrintWhenSection(object selection)
			{
				DesignerSection designerSection = _editSectionPrintWhen ? selection as DesignerSection : null;
				ValidateSelection(_editSectionPrintWhen, designerSection);
				return designerSection;
			}
			//-----------------------------
			internal void UpdateDesigner(object[] selections, FormulaEditorData formulaEditorData)
			{
				// The casts below match the mode, because EditValue has already validated each
				// selection through the getters.
				foreach (object selection in selections)
				{
					if (_editTextBoxOutputValue)
					{
						((DesignerControlTextBox)selection).SetNewValues(formulaEditorData);
					}
					else if (_editControlPrintWhen)
					{
						((DesignerControl)selection).SetPrintWhen(formulaEditorData.NewFormula);
					}
					else
					{
						((DesignerSection)selection).SetPrintWhen(formulaEditorData.NewFormula);
					}
				}

				_designer.SetDirty();
				// A refresh is done only after text-box edits; print-when edits just mark the
				// layout dirty.
				if (_editTextBoxOutputValue) { _designer.Refresh(); }
			}
			//-----------------------------
			private void ValidateSelection(bool edit, object instance)
			{
				// Throws only when this mode is active but the selection is the wrong type;
				// inactive modes pass null through without error.
				if (edit && instance == null) { throw new NotSupportedException(StringFormatter.Format(DoNotTranslate.ErrorFormat_PropertyIsNotSupportedForThisSelection, new string[] { _propertyName })); }
			}
		}
	}
}
