/*
 * Contracts for a composed billing document and its layout. A document exposes groups, sections,
 * fields, summary value names, data and page geometry, and its layout keeps section definitions
 * built for each group. Layout work can be suspended and resumed or wrapped in BeginUpdate and
 * EndUpdate. Invalidating a page rectangle is reported through DocumentInvalidated.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;

namespace TelveTro.Practice.Billing.DetailBilling.Compose
{
   /// <summary>
   /// Because it extends ISupportInitialize, every implementer also provides the BeginInit and
   /// EndInit pair for batched setup.
   /// </summary>
   public interface IDocument : ISupportInitialize
   {
      IDocumentLayout Layout { get; }
      DocumentGroupCollection Groups { get; }
      DocumentGroupTree GroupTree { get; }
      DocumentSectionCollection Sections { get; }
      DocumentFieldCollection Fields { get; }
      ReadOnlyCollection<string> SummaryValueNames { get; }
      DocumentData Data { get; }
      PageMargins PageMargins { get; }
      SizeF PageSize { get; }
      void PerformLayout();
      void SuspendLayout();
      void ResumeLayout( bool performLayout );
      void BeginUpdate();
      void EndUpdate();
      void Invalidate( RectangleF rectangle );

      event EventHandler<DocumentInvalidatedEventArgs> DocumentInvalidated;
   }

   public interface IDocumentLayout
   {
      List<DocumentLayoutSectionDefinition> SectionDefinitions { get; }

      void AddSection( DocumentSection section, DocumentGroup group, DocumentSectionType type );
      void RemoveSection( DocumentGroup group, DocumentSectionType type );
      void Clear();

      DocumentSection CreateHeader( DocumentGroup group );
      DocumentSection CreateDetail( DocumentGroup group );
      DocumentSection CreateFooter( DocumentGroup group );
   }
}
