// Stand-ins for Microsoft.Office.Interop.Word and Microsoft.Office.Core: EAT imports both namespaces
// and calls nothing in them, so each holds one placeholder type that makes the namespace exist.
namespace Microsoft.Office.Interop.Word
{
    internal class Placeholder { }
}

namespace Microsoft.Office.Core
{
    internal class Placeholder { }
}
