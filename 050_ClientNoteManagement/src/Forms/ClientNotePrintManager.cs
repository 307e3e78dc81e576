/*
 * Prints one client note as paginated rich text with a header and footer on every page. Print
 * loads the note's RTF into a hidden RichTextBoxEx, picks the document name, and starts the
 * PrintDocument, which then raises BeginPrint, PrintPage once per page and EndPrint on the
 * handlers wired in the constructor. BeginPrint counts the pages in advance so that each page can
 * show its number out of the total. PrintPage draws the client line, the optional FYE line, the
 * current date, the icon and title, and the page counter, then lays out the next slice of text.
 * The handlers share FirstCharOnPage, Page and MaxPage, which BeginPrint resets for each print
 * run.
 */
using ClientNoteManagement.DataManagement;
using ClientNoteManagement.Native;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace ClientNoteManagement.Forms
{
  public class ClientNotePrintManager
  {
    /// <summary>
    /// Index of the first character not yet printed; PrintPage advances it after each page and
    /// BeginPrint resets it to 0.
    /// </summary>
    private int _firstCharOnPage = 0;
    /// <summary>
    /// Current page number, set to 1 at the start of each run.
    /// </summary>
    private int _page = 0;
    /// <summary>
    /// Total page count from BeginPrint, never less than 1 once a run has started.
    /// </summary>
    private int _maxPage = 0;
    private PrintDocument _printDocument = null;
    private RichTextBoxEx _richTextBox = null;
    private ClientNote _clientNote = null;
    private string _clientId = null;   
    private string _clientName = null;
    /// <summary>
    /// MinValue means no fiscal year end is set, and PrintPage then leaves out the FYE line.
    /// </summary>
    private DateTime _clientFye = DateTime.MinValue;

    public ClientNotePrintManager()
    {
      // The document is assigned before the handlers are attached below. A PrintDocument assigned
      // later through the property gets none of these handlers.
      PrintDocument = new PrintDocument();
      RichTextBox = new RichTextBoxEx();
      RichTextBox.Font = new Font("Microsoft Sans Serif", 8);
      _printDocument.BeginPrint += new PrintEventHandler(printDoc_BeginPrint);
      _printDocument.PrintPage += new PrintPageEventHandler(printDoc_PrintPage);
      _printDocument.EndPrint += new PrintEventHandler(printDoc_EndPrint);
    }

    /// <summary>
    /// Chains to the parameterless constructor so the document and text box exist before the client
    /// data is stored.
    /// </summary>
    public ClientNotePrintManager(ClientNote clientNote, string clientId, string clientName, DateTime clientFye)
      : this()
    {
      ClientNote = clientNote;
      ClientId = clientId;
      ClientName = clientName;
      ClientFye = clientFye;
    }

    public int FirstCharOnPage
    {
      get { return _firstCharOnPage; }
      set { _firstCharOnPage = value; }
    }

    public int Page
    {
      get { return _page; }
      set { _page = value; }
    }

    public int MaxPage
    {
      get { return _maxPage; }
      set { _maxPage = value; }
    }

    public PrintDocument PrintDocument
    {
      get { return _printDocument; }
      set { _printDocument = value; }
    }

    public RichTextBoxEx RichTextBox
    {
      get { return _richTextBox; }
      set { _richTextBox = value; }
    }

    public ClientNote ClientNote
    {
      get { return _clientNote; }
      set { _clientNote = value; }
    }

    public string ClientId
    {
      get { return _clientId; }
      set { _clientId = value; }
    }

    public string ClientName
    {
      get { return _clientName; }
      set { _clientName = value; }
    }

    public DateTime ClientFye
    {
      get { return _clientFye; }
      set { _clientFye = value; }
    }

    /// <summary>
    /// ClientNote must be set first, because its RichText and app names are read here; the
    /// parameterless constructor leaves it null.
    /// </summary>
    public void Print()
    {
      string appName = null;
      RichTextBox.Rtf = ClientNote.RichText;
      // An overwritten app name from AppNameManager wins over the note's RealAppName as the
      // document name, which PrintPage later draws as the page title.
      if (AppNameManager.AppNameOverwritten(ClientNote.AppName, out appName) == true)
        PrintDocument.DocumentName = appName;
      else
        PrintDocument.DocumentName = ClientNote.RealAppName;
      // PrintDocument raises BeginPrint, then PrintPage until HasMorePages is false, then
      // EndPrint.
      PrintDocument.Print();
    }

    private void printDoc_BeginPrint(object sender, PrintEventArgs e)
    {
      // Reset so that a second call to Print starts again from the first character and page 1.
      FirstCharOnPage = 0;
      Page = 1;
      MaxPage = 0;

      // Find total number of pages
      Rectangle pageLoc = PrintDocument.DefaultPageSettings.Bounds;
      Margins margins = PrintDocument.DefaultPageSettings.Margins;
      // The printable area is the page bounds shrunk by the default margins, and the page count is
      // measured against it.
      Rectangle inset = new Rectangle(
        margins.Left, margins.Top,
        pageLoc.Width - margins.Left - margins.Right,
        pageLoc.Height - margins.Top - margins.Bottom);
      // The count is made on the text box's own Graphics, not on the printer's.
      PrintPageEventArgs pea = new PrintPageEventArgs(
        RichTextBox.CreateGraphics(), inset, pageLoc, PrintDocument.DefaultPageSettings);
      int nextCharAfterPrintedText = 0;
      // Each pass places one page of text and returns the index after it. For example, 3000
      // characters returning 1200, 2400 and then 3000 run the loop three times, so MaxPage is 3.
      while (nextCharAfterPrintedText < _richTextBox.TextLength)
      {
        nextCharAfterPrintedText = RichTextBox.FormatRange(false, pea, nextCharAfterPrintedText, RichTextBox.TextLength);
        MaxPage++;
      }
      // Empty text skips the loop, but one page is still printed for the header, so the footer
      // reads page 1 of 1.
      if (MaxPage == 0)
        MaxPage = 1;
    }

    static float LO(float amt1, float amt2) { return amt1 < amt2 ? amt1 : amt2; }
    /// <summary>
    /// GO returns the larger of its two arguments.
    /// </summary>
    static float GO(float amt1, float amt2) { return amt1 > amt2 ? amt1 : amt2; }

    private void printDoc_PrintPage(object sender, PrintPageEventArgs e)
    {
      const float OFFSETINCHES = .4f;
      Font titleFont = new System.Drawing.Font(RichTextBox.Font.FontFamily, 14, FontStyle.Bold);
      // Header items sit 0.4 inch in from the page edges, converted to pixels by the text box.
      Size offsetPixels = _richTextBox.InchesToPixels(new SizeF(OFFSETINCHES, OFFSETINCHES));
      string clientInformationString = ClientId + " " + ClientName;
      SizeF clientInformationStringSize = e.Graphics.MeasureString(clientInformationString, RichTextBox.Font);
      e.Graphics.DrawString(
        clientInformationString, RichTextBox.Font, Brushes.Black,
        new PointF(e.PageBounds.Left + offsetPixels.Width, e.PageBounds.Top + offsetPixels.Height));

      // The FYE line is drawn one text line below the client line, at the same left offset.
      if (ClientFye != DateTime.MinValue)
      {
        string fyeString = "FYE: " + ClientFye.ToString("d");
        SizeF fyeStringSize = e.Graphics.MeasureString(fyeString, RichTextBox.Font);
        e.Graphics.DrawString(
          fyeString, RichTextBox.Font, Brushes.Black,
          new PointF(e.PageBounds.Left + offsetPixels.Width, e.PageBounds.Top + offsetPixels.Height + clientInformationStringSize.Height));
      }

      DateTime dateTimeNow = DateTime.Now;
      // The date is taken again for each page and right-aligned 0.4 inch in from the right edge.
      string dateString = dateTimeNow.ToString("g");
      SizeF dateStringSize = e.Graphics.MeasureString(dateString, RichTextBox.Font);
      e.Graphics.DrawString(
        dateString, RichTextBox.Font, Brushes.Black,
        new PointF(e.PageBounds.Right - dateStringSize.Width - offsetPixels.Width, e.PageBounds.Top + offsetPixels.Height));

      string title = PrintDocument.DocumentName;
      SizeF titleStringSize = e.Graphics.MeasureString(title, titleFont);
      // ToBitmap gives a separate Bitmap, so the icon handle can be released before drawing.
      Icon titleIcon = Win32.GetIcon(ClientNote.AppPath, Win32.IconSize.Medium);
      Bitmap titleBitmap = titleIcon.ToBitmap();
      Win32.destroyIcon(titleIcon);
      // Each output color channel becomes the same sum .3R + .59G + .11B with alpha unchanged, so
      // the icon is drawn in gray.
      var toColorMatrix = new ColorMatrix(
          new float[][]
          {
            new float[] {.3f, .3f, .3f, 0, 0},
            new float[] {.59f, .59f, .59f, 0, 0},
            new float[] {.11f, .11f, .11f, 0, 0},
            new float[] {0, 0, 0, 1, 0},
            new float[] {0, 0, 0, 0, 1}
          });
      var imageAttribute = new ImageAttributes();
      imageAttribute.SetColorMatrix(toColorMatrix);
      // The icon and title are centered as one block within the top margin: its width is the icon
      // plus the text, and its height is the taller of the two. For example, an icon 32 high with
      // text 22 high gives an offset of 10 and a height of 32. The icon top is then
      // (MarginBounds.Y - 32) / 2 and the text top is 5 pixels lower, which centers the text
      // against the icon.
      titleStringSize.Width += titleBitmap.Width;
      float titleStringImageOffset = titleBitmap.Height - titleStringSize.Height;
      titleStringSize.Height = GO(titleBitmap.Height, titleStringSize.Height);
      e.Graphics.DrawImage(titleBitmap,
        new Rectangle(
          (e.PageBounds.Width - (int)titleStringSize.Width) / 2,
          (e.MarginBounds.Y - (int)titleStringSize.Height) / 2,
          titleBitmap.Width, 
          titleBitmap.Height),
        0, 0, titleBitmap.Width, titleBitmap.Height, GraphicsUnit.Pixel, imageAttribute);
      e.Graphics.DrawString(
        title, titleFont, Brushes.Black,
        new PointF(
          (e.PageBounds.Width - titleStringSize.Width) / 2 + titleBitmap.Width, 
          (e.MarginBounds.Y - titleStringSize.Height + titleStringImageOffset) / 2)); 

      // The footer fills a resource format string with the current page and MaxPage. It is
      // right-aligned and centered vertically between the margin bottom and the page bottom.
      string pageNofNString = 
        string.Format(
          ClientNoteManagement.Properties.Resources.clientnoteprintmanager_pageNofN, 
          Page.ToString(), 
          MaxPage.ToString());
      SizeF pageNofNStringSize = e.Graphics.MeasureString(pageNofNString, RichTextBox.Font);
      e.Graphics.DrawString(
        pageNofNString, RichTextBox.Font, Brushes.Black,
        new PointF(e.PageBounds.Right - pageNofNStringSize.Width - offsetPixels.Width, 
                   e.MarginBounds.Bottom + (e.PageBounds.Bottom - e.MarginBounds.Bottom - pageNofNStringSize.Height) / 2));

      // Lays out text from FirstCharOnPage on this page's Graphics and stores the returned index
      // as the start of the next page; more pages follow only while that index is below
      // TextLength.
      FirstCharOnPage = _richTextBox.FormatRange(false, e, FirstCharOnPage, _richTextBox.TextLength);
      if (FirstCharOnPage < _richTextBox.TextLength)
        e.HasMorePages = true;
      else
        e.HasMorePages = false;
      // Advanced after drawing so that the next PrintPage shows the following page number.
      Page++;
    }

    private void printDoc_EndPrint(object sender, PrintEventArgs e)
    {
      // Runs once after the last page, closing out the FormatRange calls made during the run.
      _richTextBox.FormatRangeDone();
    }
  }
}
