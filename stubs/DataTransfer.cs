// Stand-in for the Windows share sheet: it raises DataRequested and, once every deferral taken
// during it has completed, prints the package's title, description and storage items.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.Storage;

namespace Windows.ApplicationModel.DataTransfer
{
    public sealed class DataTransferManager
    {
        public event TypedEventHandler<DataTransferManager, DataRequestedEventArgs> DataRequested;

        /// <summary>
        /// The package is printed to the console once the handlers and every deferral they took
        /// have finished, whereas Windows shows its share sheet instead.
        /// </summary>
        internal void ShowShareUI()
        {
            DataRequest request = new DataRequest();
            DataRequested?.Invoke(this, new DataRequestedEventArgs(request));
            request.Release();
        }
    }

    public sealed class DataRequestedEventArgs
    {
        internal DataRequestedEventArgs(DataRequest request)
        {
            Request = request;
        }

        public DataRequest Request { get; }
    }

    public sealed class DataRequest
    {
        // The sheet holds the request while it raises DataRequested; each deferral holds it too.
        int holds = 1;

        public DataPackage Data { get; } = new DataPackage();

        public DataRequestDeferral GetDeferral()
        {
            Interlocked.Increment(ref holds);
            return new DataRequestDeferral(this);
        }

        internal void Release()
        {
            if (Interlocked.Decrement(ref holds) == 0)
                Data.Print();
        }
    }

    public sealed class DataRequestDeferral
    {
        DataRequest request;

        internal DataRequestDeferral(DataRequest request)
        {
            this.request = request;
        }

        public void Complete()
        {
            Interlocked.Exchange(ref request, null)?.Release();
        }
    }

    public sealed class DataPackage
    {
        List<IStorageItem> storageItems = new List<IStorageItem>();

        public DataPackagePropertySet Properties { get; } = new DataPackagePropertySet();

        public void SetStorageItems(IEnumerable<IStorageItem> value)
        {
            storageItems = value.ToList();
        }

        internal void Print()
        {
            Console.WriteLine("Share sheet");
            Console.WriteLine("  Title: {0}", Properties.Title);
            Console.WriteLine("  Description: {0}", Properties.Description);
            foreach (IStorageItem item in storageItems)
                Console.WriteLine("  Item: {0}", item.Path);
            if (storageItems.Count == 0)
                Console.WriteLine("  Nothing to share");
        }
    }

    /// <summary>
    /// Unlike the Windows property set, which is a key-value map with many more entries, this one
    /// holds only Title and Description.
    /// </summary>
    public sealed class DataPackagePropertySet : IPropertySet
    {
        public string Title { get; set; }

        public string Description { get; set; }
    }
}
