using System.ComponentModel;

namespace TelveTro.Practice.Presentation.Setup {
	partial class EducationAccountancyCategorySetupScreen {
		private System.ComponentModel.IContainer components = null;
	}
}
