// Stand-in for Windows: WinRT activation, which .NET 10 lacks. Its one factory is the share
// sheet's, and as COM would, it answers the caller's own interop interface, found by its IID.
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Windows.ApplicationModel.DataTransfer;

namespace System.Runtime.InteropServices.WindowsRuntime
{
    public static class WindowsRuntimeMarshal
    {
        static readonly Guid DataTransferManagerInteropIid = new Guid("3A3DCD6C-3EAB-43DC-BCDE-45671CE800C8");

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static object GetActivationFactory(Type type)
        {
            Type interop = Assembly.GetCallingAssembly().GetTypes()
                .First(t => t.IsInterface && t.GUID == DataTransferManagerInteropIid);
            return DispatchProxy.Create(interop, typeof(DataTransferManagerInterop));
        }
    }

    // GetForWindow gives the one DataTransferManager of a window handle; ShowShareUIForWindow shows
    // the sheet for it.
    class DataTransferManagerInterop : DispatchProxy
    {
        static readonly ConcurrentDictionary<IntPtr, DataTransferManager> managers = new ConcurrentDictionary<IntPtr, DataTransferManager>();

        protected override object Invoke(MethodInfo method, object[] args)
        {
            DataTransferManager manager = managers.GetOrAdd((IntPtr)args[0], _ => new DataTransferManager());
            if (method.Name == "GetForWindow")
                return manager;
            manager.ShowShareUI();
            return null;
        }
    }
}
