// Stand-in for the missing IDatabaseUpdater that DatabaseUpdater implements; the tree calls nothing through it.
namespace TelveTro.PracticeSchema.Online
{
    public interface IDatabaseUpdater
    {
    }
}
