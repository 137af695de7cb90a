/*
 * Hosts the splash window and manages its life cycle. Setting ContentType creates the user control
 * shown in the window. Setting LoadProgress makes a LoadProgressWrapper the DataContext, so that
 * control can bind to progress. ShowSplashScreen shows the window modally on the calling thread
 * and releases the named semaphore once the window has loaded. CloseSplashScreen waits on a helper
 * thread until the application and its main window exist, then closes the window on its own
 * dispatcher. With Topmost it closes after a fade started by the tunnelling Unloading event;
 * otherwise it closes directly.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Solrolin.Framework.WPF.SplashScreen
{
    /// <summary>
    /// Minimal view of a splash window: its progress source and a way to show it; WPFSplashScreen
    /// implements both members explicitly.
    /// </summary>
    public interface ISplashScreen
    {
        Framework.ILoadProgress LoadProgress { get; }

        void Show();
    }

    public partial class WPFSplashScreen : ISplashScreen
    {
        public static readonly DependencyProperty ContentTypeProperty =
            DependencyProperty.Register("ContentType", typeof (Type), typeof (WPFSplashScreen),
                                        new PropertyMetadata(OnContentTypeChanged));

        /// <summary>
        /// Only OnContentTypeChanged writes this, and the window's ContentControl binds to it by
        /// element name.
        /// </summary>
        public static readonly DependencyProperty SplashScreenContentProperty =
            DependencyProperty.Register("SplashScreenContent", typeof(UserControl), typeof(WPFSplashScreen),
                                        new PropertyMetadata());
        
        /// <summary>
        /// Each assignment replaces the window's DataContext with a new wrapper through
        /// OnLoadProgressChanged.
        /// </summary>
        public static readonly DependencyProperty LoadProgressProperty =
            DependencyProperty.Register("LoadProgress", typeof(Framework.ILoadProgress), typeof(WPFSplashScreen),
                                        new PropertyMetadata(OnLoadProgressChanged));

        /// <summary>
        /// With tunnel routing, handlers on the window run before those on the content; the
        /// window's XAML trigger starts the opacity fade on this event.
        /// </summary>
        public static readonly RoutedEvent UnloadingEvent = EventManager.RegisterRoutedEvent("Unloading",
                                                                                             RoutingStrategy.Tunnel,
                                                                                             typeof(RoutedEventHandler),
                                                                                             typeof(WPFSplashScreen));

        public WPFSplashScreen()
        {
            InitializeComponent();
        }

        public UserControl SplashScreenContent
        {
            get { return (UserControl)this.GetValue(SplashScreenContentProperty); }
            private set { this.SetValue(SplashScreenContentProperty, value); }
        }

        public Type ContentType
        {
            get { return (Type)this.GetValue(ContentTypeProperty); }
            set { this.SetValue(ContentTypeProperty, value); }
        }

        public Framework.ILoadProgress LoadProgress
        {
            get { return (Framework.ILoadProgress)this.GetValue(LoadProgressProperty); }
            set { this.SetValue(LoadProgressProperty, value); }
        }

        // Provide is own event for UnloadEvent to be able to inform the content controll
        // when the splashscreen is going to close if it is topmost.
        public event RoutedEventHandler Unloading
        {
            add { this.AddHandler(UnloadingEvent, value); }
            remove { this.RemoveHandler(UnloadingEvent, value); }
        }

        void ISplashScreen.Show()
        {
            this.ShowSplashScreen();
        }

        Framework.ILoadProgress ISplashScreen.LoadProgress
        {
            get { return LoadProgress; }
        }

        public void ShowSplashScreen()
        {
            // Hooked before ShowDialog, because ShowDialog does not return until the window has
            // closed.
            this.Loaded += OnLoaded;

            ShowDialog();


            // will be executed after the splashscreen got closed.
            try
            {
                // Application.Current is null when no WPF application exists; then nothing is
                // activated. Exceptions thrown while queuing the call are ignored.
                if (System.Windows.Application.Current == null)
                    return;

                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(
                    () => System.Windows.Application.Current.MainWindow.Activate()));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// OpenExisting throws if no semaphore of that name exists, so this window must be shown
        /// through SplashScreenLoader.Show; the release lets Show return.
        /// </summary>
        private static void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Release the waiting thread, we're done here.
            // this waiting thread is waiting if ShowSplashScreen is called on a different thread then xaml.cs

            using (Semaphore semaphore = Semaphore.OpenExisting(Constants.ProcessSemaphoreName))
                semaphore.Release();
        }

        public void CloseSplashScreen()
        {
            // The wait runs on its own thread, so it never holds up the thread that reported full
            // progress, which may be the one that still has to create the main window.
            var t = new Thread(AsyncClose);
            t.SetApartmentState(ApartmentState.STA);
            t.Priority = ThreadPriority.Normal;
            t.Start();
        }

        /// <summary>
        /// Polls every 100 ms, first for the application object and then for its main window.
        /// </summary>
        private void AsyncClose()
        {
            // waiting for the application to start
            while (System.Windows.Application.Current == null)
                Thread.Sleep(100);

            // MainWindow is read through the application's dispatcher because it belongs to the
            // application's UI thread.
            while (System.Windows.Application.Current.Dispatcher.Invoke(new Func<bool>(() => System.Windows.Application.Current.MainWindow == null)))
                Thread.Sleep(100);

            // This Dispatcher is the splash window's own, so DoClose runs on the splash thread.
            Dispatcher.BeginInvoke(new Action(DoClose));
        }

        private void DoClose()
        {
            // since the MainWindow of the MainApplication (which is hidden behind the splashscreen for the moment) will steal the focus when 
            // the splashscreen will disapear, we have to put in on top to ensure that the splashscreen stays there until 
            // it closed.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(delegate
            {
                System.Windows.Application.Current.MainWindow.Activate();
            }));


            // With Topmost, the window is closed only when the fade ends, through the animation's
            // Completed handler calling FinalClose.
            if (Topmost)
            {
                // the content has to handle the event animitation stuff.
                this.RaiseEvent(new RoutedEventArgs(UnloadingEvent));
                return;
            }

            FinalClose();
        }

        private static void OnContentTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            WPFSplashScreen splashscreen = (WPFSplashScreen)d;
            Type contentType = (Type)e.NewValue;

            // Activator.CreateInstance needs a public parameterless constructor, and the cast
            // throws if the type is not a UserControl; a null type clears the content.
            splashscreen.SplashScreenContent = contentType != null ? (UserControl) Activator.CreateInstance(contentType) : null;
        }

        // assign DataContext to this window to make the loadProgress available to the content.
        private static void OnLoadProgressChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            WPFSplashScreen splashscreen = (WPFSplashScreen)d;

            var loadProgress = e.NewValue as Framework.ILoadProgress;
            // The wrapper is tied to this window's dispatcher, so progress updates reach the
            // bindings on the splash thread.
            splashscreen.DataContext = new LoadProgressWrapper(loadProgress,
                                                               splashscreen.Dispatcher);
        }

        /// <summary>
        /// Completed handler of the 0.5 second opacity animation declared in the window's XAML.
        /// </summary>
        private void OnAnimationCompleted(object sender, EventArgs e)
        {
            FinalClose();
        }

        private void FinalClose()
        {
            // Close is queued on the window's dispatcher rather than called inline, so it runs
            // after the current handler returns.
            Dispatcher.BeginInvoke(new Action(Close));
        }
    }
}
