/*
 * Shows the Windows share sheet for this process's main window and fills it with files. Share
 * stores the paths, title and description in static fields. ShowShareUI then gets the window's
 * DataTransferManager through COM interop, attaches the handler and asks the system to show the
 * UI. OnShareDataRequested later reads those static fields and resolves each path to a
 * StorageFile. Because the fields are shared, a later Share call replaces the values the handler
 * will read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Windows.ApplicationModel.DataTransfer;
using Windows.Foundation.Collections;
using Windows.Storage;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.UI.Popups;
using Windows.Foundation;

namespace WindowsShareData
{
    class ShareHelper
    {
        static List<string> files = new List<string>();
        static string title = "";
        static string description = "";

        internal static void Share(dynamic input, string shareTitle, string shareDescription)
        {
            title = shareTitle;
            description = shareDescription;
            // Since input is dynamic, this assignment fails at runtime unless it is a
            // List<string>; the field refers to the caller's list itself.
            files = input;
            ShowShareUI();
        }

        private static void ShowShareUI()
        {
            var hwnd = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;
            DataTransferManager dataTransferManager = DataTransferManagerHelper.GetForWindow(hwnd);
            
            // Removing first keeps at most one subscription of this handler on this manager, so
            // repeated shares don't run it several times per request.
            dataTransferManager.DataRequested -= OnShareDataRequested;
            dataTransferManager.DataRequested += OnShareDataRequested;
            DataTransferManagerHelper.ShowShareUIForWindow(hwnd);
        }

        private static async void OnShareDataRequested(DataTransferManager sender, DataRequestedEventArgs args)
        {
            // The deferral keeps the request open while the file lookups are awaited; Complete in
            // finally releases it on every exit, including the early return.
            DataRequestDeferral requestDeferral = args.Request.GetDeferral();
            try
            {
                DataPackage dataPackage = args.Request.Data;
                dataPackage.Properties.Title = title;
                dataPackage.Properties.Description = description;
                List<IStorageItem> storageItems = new List<IStorageItem>();
                foreach (var filePath in files)
                {
                    try
                    {
                        StorageFile thisFile = await StorageFile.GetFileFromPathAsync(filePath);
                        storageItems.Add(thisFile);
                    }
                    catch(PathTooLongException ex)
                    {
                        Console.WriteLine("Get Long path exception when sharing file. {0}", ex);
                        // only work for long path, do get short path
                        List<string> pathParts = filePath.Split('\\').ToList();
                        // On a too-long path, the path is split at its last backslash: the folder
                        // part is opened and the file is looked up by name inside it. For example,
                        // C:\a\b\x.mp4 gives folder C:\a\b and name x.mp4.
                        string shortFileName = pathParts[pathParts.Count - 1];
                        pathParts.RemoveAt(pathParts.Count - 1);
                        string folderPath = string.Join("\\", pathParts);
                        StorageFolder theFolder = await StorageFolder.GetFolderFromPathAsync(folderPath);
                        StorageFile thisFile = await theFolder.GetFileAsync(shortFileName);
                        storageItems.Add(thisFile);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("Get exception when shraing file. {0}", ex);
                        // Any other failure for a single file ends the whole request before
                        // SetStorageItems, so nothing is shared, not even files already resolved.
                        return;
                    }
                }
                dataPackage.SetStorageItems(storageItems);
            }
            catch (Exception ex)
            {
                // A failure in the long-path lookup also ends the request without storage items.
                Console.WriteLine("Get exception when shraing file. {0}", ex);
            }
            finally
            {
                requestDeferral.Complete();
            }
        }
    }

    // Interop class for retrieving DataTransferManager from the current window handle
    internal static class DataTransferManagerHelper
    {
        #region Win32 Interop

        /// <summary>
        /// Passed by reference as riid when asking the interop interface for the window's manager.
        /// </summary>
        private static readonly Guid DTM_IID = new Guid(0xa5caee9b, 0x8708, 0x49d1, 0x8d, 0x36, 0x67, 0xd2, 0x5a, 0x8d, 0xa0, 0x0c);

        [ComImport, Guid("3A3DCD6C-3EAB-43DC-BCDE-45671CE800C8")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IDataTransferManagerInterop
        {
            DataTransferManager GetForWindow([In] IntPtr appWindow, [In] ref Guid riid);
            void ShowShareUIForWindow(IntPtr appWindow);
        }

        private static IDataTransferManagerInterop DataTransferManagerInterop
        {
            get
            {
                return (IDataTransferManagerInterop)WindowsRuntimeMarshal.GetActivationFactory(typeof(DataTransferManager));
            }
        }

        #endregion

        /// <summary>
        /// Returns a DataTransferManager for the specified app window. This needs to be called on the
        /// UI thread, e.g. before calling DataTransferManagerInterop.ShowShareUIForWindow(...);
        /// </summary>
        /// <param name="hwnd">Window handle for which we want the transfer manager.</param>
        public static DataTransferManager GetForWindow(IntPtr hwnd)
        {
            // The readonly field is copied to a local because the interop method takes the GUID by
            // ref.
            Guid riid = DTM_IID;
            return DataTransferManagerInterop.GetForWindow(hwnd, ref riid);
        }

        /// <summary>
        /// Show the Sharing UI for the specified window. Must be called on the UI thread.
        /// </summary>
        public static void ShowShareUIForWindow(IntPtr hwnd)
        {
            DataTransferManagerInterop.ShowShareUIForWindow(hwnd);
        }
    }
}
