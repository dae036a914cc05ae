// Stand-in for Windows: the Windows.Foundation types that src/ names, and no more.

namespace Windows.Foundation
{
    public delegate void TypedEventHandler<TSender, TResult>(TSender sender, TResult args);
}

namespace Windows.Foundation.Collections
{
    public interface IPropertySet
    {
    }
}

namespace Windows.UI.Popups
{
    public sealed class MessageDialog
    {
    }
}
