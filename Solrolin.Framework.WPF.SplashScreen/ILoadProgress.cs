/*
 * Defines the progress contract shared by the loader, the splash window and the application.
 * Progress runs from MinProgress to MaxProgress across a number of Sections. Each section is
 * opened with StartProgressSection and advanced with Step, and SetFull jumps straight to the
 * maximum. Listeners receive every new value through ProgressChanged.
 */
using System;

namespace Solrolin.Framework.WPF.SplashScreen
{
    /// <summary>
    /// Interface for a LoadProgress.
    /// </summary>
    public interface ILoadProgress
    {
        /// <summary>
        /// Gets the progress.
        /// </summary>
        /// <value>The progress.</value>
        int Progress { get; }

        /// <summary>
        /// Gets or sets the sections.
        /// </summary>
        /// <value>The sections.</value>
        int Sections { get; set; }

        /// <summary>
        /// Gets the min value of the progress.
        /// </summary>
        /// <value>The min value of the progress.</value>
        int MinProgress { get; }

        /// <summary>
        /// Gets the max value of the progress.
        /// </summary>
        /// <value>The max value of the progress.</value>
        int MaxProgress { get; }
        
        /// <summary>
        /// raised if the progress changed.
        /// </summary>
        event ProgressChangedHandler ProgressChanged;

        /// <summary>
        /// Starts the section.
        /// </summary>
        /// <param name="steps">The steps.</param>
        void StartProgressSection(int steps);

        /// <summary>
        /// Steps into a section.
        /// </summary>
        /// <param name="step">The step.</param>
        void Step(int step);

        /// <summary>
        /// Sets progress to 100%.
        /// </summary>
        void SetFull();
    }

    /// <summary>
    /// Handler for ProgressChanged; it receives the event args built from the new progress value
    /// and returns nothing.
    /// </summary>
    public delegate void ProgressChangedHandler(ProgressChangedEventArgs e);
}
