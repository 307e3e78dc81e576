// Missing from the tree: written from this program's calls.
namespace TelveTro.Common.Glossary
{
    /// <summary>A control or view that sets its texts again from the glossary terms and the current language.</summary>
    public interface ITranslator
    {
        void PerformTranslation();
    }
}
