// Stand-in for the outside library EWSoftware.PDI (not served by any registry): written from this program's calls.
// Several files import EWSoftware.PDI.Objects (the vCard/vCalendar objects) but use none of its types;
// this keeps the namespace there.
namespace EWSoftware.PDI.Objects
{
    internal static class NamespaceMarker
    {
    }
}
