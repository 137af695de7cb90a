/*
 * Adapts an ILoadProgress for WPF binding. Every member passes straight through to the wrapped
 * object. Each progress change coming from that object is re-announced twice: as a PropertyChanged
 * for Progress on the given dispatcher's thread, and as this wrapper's own ProgressChanged on the
 * calling thread.
 */
using System;
using System.ComponentModel;
using System.Windows.Threading;

namespace Solrolin.Framework.WPF.SplashScreen
{
    internal class LoadProgressWrapper : Framework.ILoadProgress, INotifyPropertyChanged
    {
        private readonly Dispatcher _dispatcher;
        private readonly Framework.ILoadProgress _loadProgress;

        /// <summary>
        /// Dispatcher.Invoke is synchronous, so the thread that called Step or SetFull waits until
        /// the dispatcher thread has run the PropertyChanged handlers. Only Progress is announced;
        /// the other properties are never reported as changed.
        /// </summary>
        public LoadProgressWrapper(Framework.ILoadProgress loadProgress, Dispatcher dispatcher)
        {
            _dispatcher = dispatcher;
            _loadProgress = loadProgress;

            // forwarding events
            _loadProgress.ProgressChanged += e => 
            {
                // if some UI control is bound to the Progress, an update of Progress needs to be done in the UI thread
                if (PropertyChanged != null)
                    _dispatcher.Invoke(new Action(() => PropertyChanged(this, new PropertyChangedEventArgs("Progress"))));

                // call event handler on the thread on which this call came in
                if (ProgressChanged != null)
                    ProgressChanged(e);
            };
        }

        public int Sections
        {
            get { return _loadProgress.Sections; }
            set { _loadProgress.Sections = value; }
        }

        public void StartProgressSection(int steps)
        {
            _loadProgress.StartProgressSection(steps);
        }

        public void Step(int step)
        {
            _loadProgress.Step(step);
        }

        public void SetFull()
        {
            _loadProgress.SetFull();
        }

        public int Progress
        {
            get { return _loadProgress.Progress; }
        }

        public int MinProgress
        {
            get { return _loadProgress.MinProgress; }
        }

        public int MaxProgress
        {
            get { return _loadProgress.MaxProgress; }
        }

        public event Framework.ProgressChangedHandler ProgressChanged;

        // implementation of INotifyPropertyChanged used for binding in the UI
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
