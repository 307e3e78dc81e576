namespace TelveTro.Practice.Reports.PrintScreen
{
  public partial class PrintLabelScreen
  {
    private void InitializeComponent()
    {
      this.SuspendLayout();
      // 
      // PrintLabelScreen
      // 
      this.Name = "PrintLabelScreen";
      this.ResumeLayout(false);
    }
  }
}
