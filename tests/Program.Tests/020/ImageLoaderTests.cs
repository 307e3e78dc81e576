/*
 * Loads a practice image by name through Loader in enabled and disabled form, then through the
 * common ResourceLoader after PrepareCommonToLoadPracticeImages. The test expects 16 by 16 images,
 * a new Image object on each load, and null for an unknown or empty name.
 */
using System.Drawing;
using TelveTro.Common;
using TelveTro.Practice.Images;
using Xunit;

namespace Program.Tests.P020
{
    public class ImageLoaderTests
    {
        [Fact]
        public void PracticeImagesAreLoadedByNameAlsoThroughTheCommonLoader()
        {
            Image enabled = Loader.LoadImage("SetupStaff", ResourceLoader.ImageTypes.Default);
            Image disabled = Loader.LoadImage("SetupStaff", ResourceLoader.ImageTypes.Default, true);
            Loader.PrepareCommonToLoadPracticeImages();

            Assert.Equal(new Size(16, 16), enabled.Size);
            Assert.Equal(enabled.Size, disabled.Size);
            Assert.NotSame(enabled, Loader.LoadImage("SetupStaff", ResourceLoader.ImageTypes.Default));
            Assert.NotNull(ResourceLoader.LoadImage("ActionsAddTask"));
            Assert.Null(Loader.LoadImage("NoSuchImage", ResourceLoader.ImageTypes.Small));
            Assert.Null(Loader.LoadImage("", ResourceLoader.ImageTypes.Default));
            Assert.NotNull(Loader.ApplicationIcon);
        }
    }
}
