using System.Runtime.CompilerServices;

// The main window (025) shows this part's images (Properties.Resources) on its menus.
[assembly: InternalsVisibleTo("TelveTro.Practice.Presentation.Main")]
