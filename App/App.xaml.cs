/*
 * Starts the media sharing app in a fixed order. The library is created in a per-user data folder
 * and initialized before anything serves it. Next come the HTTP server and its icon and file
 * handlers, then SSDP and the DLNA media server that uses both, then the multiscreen service
 * pointed at the HTTP server's URL, and last the page controller and main window. When the window
 * closes, the page is deinitialized first, then the services are disposed and the application
 * shuts down.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows;
using DLNA;
using DLNA.HttpHandler;
using HTTP;
using LoggingInfoLib;
using MediaLibrary;
using MediaLibrary.Multisharing.MultiScreen.HttpHandler;
using MediaLibrary.ViewModels;
using Networking;
using SmartView2.Native.MultiScreen;
using SSDP;
using UIFoundation;
using UIFoundation.Navigation;

namespace MediaSharing
{
    /// <summary>
    /// Creates the library, the HTTP server with its handlers, the SSDP announcer, the DLNA media
    /// server, the multiscreen service and the media page, and takes them down when the window closes.
    /// </summary>
    public partial class App : Application
    {
        private MediaLibraryCore library;
        private HttpServer httpServer;
        private SsdpServer ssdpServer;
        private MediaServer mediaServer;
        private Controller controller;

        private async void OnStartup(object sender, StartupEventArgs e)
        {
            string dataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SmartView2");
            Directory.CreateDirectory(dataFolder);
            library = new MediaLibraryCore(dataFolder);
            await library.InitializeAsync();

            string address = ConfigurationManager.AppSettings["ServerAddress"];
            if (string.IsNullOrEmpty(address))
                address = (Dns.GetHostAddresses(Dns.GetHostName()).FirstOrDefault(i => i.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(i)) ?? IPAddress.Loopback).ToString();
            // Port 0 lets the listener pick a free port; ServerUrl reports the one it chose.
            httpServer = new HttpServer(address, 0);
            httpServer.AddHandler(new IconHandler(library));
            httpServer.AddHandler(new ContentFileHandler(library));
            ssdpServer = new SsdpServer(new NetworkTransportFactory(), address);
            mediaServer = new MediaServer(ssdpServer, httpServer, library, address);
            await mediaServer.InitializeAsync();

            var multiscreen = new MultiScreenService(httpServer.ServerUrl, ConfigurationManager.AppSettings["MultiScreenTvUrl"]);
            LogGenaration.StartThread();

            controller = new Controller(new MultimediaViewModel(library, multiscreen), new UIDispatcher(Dispatcher), false);
            MainWindow = new MainWindow { DataContext = controller };
            MainWindow.Closing += OnMainWindowClosing;
            MainWindow.Show();
        }

        private async void OnMainWindowClosing(object sender, CancelEventArgs e)
        {
            var page = controller;
            // A Closing raised after the page was taken returns without cancelling, so the window
            // can close.
            if (page == null)
                return;
            // Cancel must be set before the first await; an async void handler returns at that
            // await, and the window would already be closing.
            e.Cancel = true;
            controller = null;
            await page.Deinitialize();
            mediaServer.Dispose();
            ssdpServer.Dispose();
            httpServer.Dispose();
            library.Dispose();
            Shutdown();
        }
    }
}
