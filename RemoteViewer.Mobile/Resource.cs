/*
 * Exposes the generated Android resource constants under this project's namespace through
 * inheritance.
 */
using _Microsoft.Android.Resource.Designer;

namespace RemoteViewer.Mobile
{
    public class Resource : ResourceConstant
    {
    }
}
