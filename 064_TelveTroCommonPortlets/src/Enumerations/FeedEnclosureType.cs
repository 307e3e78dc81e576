/*
 * Feed enclosure kinds, numbered one to five; zero is None.
 */
namespace TelveTro.Common.Portlets.Enumerations
{
    public enum FeedEnclosureType
    {
        None = 0,
        Enclosure = 1,
        Comments = 2,
        Audio = 3,
        Video = 4,
        Image = 5,
    }
}
