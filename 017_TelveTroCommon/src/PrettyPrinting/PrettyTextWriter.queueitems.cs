// Stand-in for PrettyTextWriter's missing nested queue interfaces: written from this class's own use.
namespace TelveTro.Common.PrettyPrinting
{
    public sealed partial class PrettyTextWriter
    {
        /// <summary>Marks anything the writer queues (text, section and block starts, ends, indents).</summary>
        private interface IQueueItem
        {
        }

        /// <summary>Marks a queue item that closes a section (a newline).</summary>
        private interface ISectionEnd : IQueueItem
        {
        }
    }
}
