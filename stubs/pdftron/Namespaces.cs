// Stand-in for pdftron PDFNet's FDF and CoreLogic namespaces (not served): the code imports them
// (using lines) but calls none of their types, so each holds only an internal anchor that makes
// the namespace exist for those using lines.
namespace pdftron.FDF
{
    internal static class NamespaceAnchor
    {
    }
}

namespace pdftron.CoreLogic
{
    internal static class NamespaceAnchor
    {
    }
}
