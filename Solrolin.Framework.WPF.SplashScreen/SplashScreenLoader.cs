/*
 * Starts the splash screen on its own STA thread and hands the caller an ILoadProgress. Show
 * creates a semaphore named for this process, starts the thread and blocks until the splash
 * window's Loaded handler releases the semaphore. On that thread, Run reads the "progress"
 * configuration section, builds the window with the configured content type and topmost flag, and
 * shows it modally. When progress reaches its maximum, OnProgressChanged asks the window to close.
 */
using System;
using System.Configuration;
using System.Security.Permissions;
using System.Threading;

namespace Solrolin.Framework.WPF.SplashScreen
{
    /// <summary>
    /// Represents a wrapper to load the configured splashscreen
    /// </summary>
    public class SplashScreenLoader : MarshalByRefObject
    {
        /// <summary>
        /// Passes the progress object from the splash thread to Show; AsyncShow assigns it before
        /// the window exists, so it is set by the time the semaphore is released.
        /// </summary>
        private static Framework.ILoadProgress s_loadProgress;

        private bool _shuttingDown = false;

        private WPFSplashScreen _splashScreen;

        /// <summary>
        /// Initializes a new instance of the <see cref="SplashScreenLoader"/> class.
        /// </summary>
        public SplashScreenLoader()
        {
            LoadProgress = new LoadProgress();
        }

        /// <summary>
        /// Gets the LoadProgress for this Loader.
        /// </summary>
        protected Framework.ILoadProgress LoadProgress { get; private set; }

        /// <summary>
        /// Shows the configured splashscreen.
        /// </summary>
        /// <returns>An ILoadProgress ready to use.</returns>
        public static Framework.ILoadProgress Show()
        {
            // Initial count 0 and maximum 1, so WaitOne blocks until the window's Loaded handler
            // releases it once.
            var semaphore = new Semaphore(0, 1, Constants.ProcessSemaphoreName);

            var t = new Thread(AsyncShow);
            // WPF windows need an STA thread; this thread runs the splash window's dispatcher for
            // as long as the dialog stays open.
            t.SetApartmentState(ApartmentState.STA);
            t.Priority = ThreadPriority.Normal;
            t.Start();

            semaphore.WaitOne();
            semaphore.Dispose();

            return s_loadProgress;
        }

        private static void AsyncShow()
        {
            var loader = new SplashScreenLoader();
            s_loadProgress = loader.LoadProgress;
            loader.Run();
        }

        /// <summary>
        /// Runs this instance.
        /// </summary>
        protected void Run()
        {
            ProgressConfigSection progressConfigSection = (ProgressConfigSection)ConfigurationManager.GetSection("progress");
            // The content attribute must be a type name that Type.GetType can resolve; passing
            // true makes an unknown name throw here on the splash thread.
            var element = progressConfigSection.SplashScreenElement;

            // Using a string instead of type for config purposes, for better typesafe we could change it to type later.
            var contentType = Type.GetType(element.Content, true);

            bool topmost;
            if (!bool.TryParse(element.Topmost, out topmost))
                topmost = true;


            _splashScreen = new WPFSplashScreen
                {
                    ContentType = contentType,
                    LoadProgress = LoadProgress, // injecting it before show.
                    Topmost = topmost
                };

            // Must be subscribed before ShowSplashScreen, because that call stays in ShowDialog
            // until the window closes.
            LoadProgress.ProgressChanged += OnProgressChanged;

            _splashScreen.ShowSplashScreen();
        }

        private void OnProgressChanged(ProgressChangedEventArgs e)
        {
            // Runs on whichever thread changed the progress; nothing happens below the maximum,
            // and _shuttingDown ensures the close is started only once.
            if (LoadProgress.Progress < LoadProgress.MaxProgress || _shuttingDown)
                return;

            // one time check to prevent second unload.
            _shuttingDown = true;

            _splashScreen.CloseSplashScreen();
        }

    }
}
