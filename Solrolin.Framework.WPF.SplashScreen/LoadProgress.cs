/*
 * Maps sectioned loading onto an integer progress from 0 to 100. The range is split into Sections
 * equal parts. StartProgressSection moves to the next part and divides it into the given number of
 * steps. Step adds steps within the current part, clamps the result to the range and publishes it.
 * Once progress reaches 100 every further call is ignored, and ProgressChanged is raised on the
 * thread that made the change.
 */
using System;

namespace Solrolin.Framework.WPF.SplashScreen
{
    /// <summary>
    /// Manages the progress of a running load process.
    /// </summary>
    public class LoadProgress : Framework.ILoadProgress
    {
        readonly object _sync = new object();

        /// <summary>
        /// _factor is the progress per step in the current section, _offset the progress at that
        /// section's start, and _steps the steps counted in it so far.
        /// </summary>
        private double _factor;
        private double _offset =-1;
        private int _progress;
        private int _steps;

        /// <summary>
        /// Gets the progress.
        /// </summary>
        /// <value>The progress.</value>
        public int Progress
        {
            get
            {
                return _progress;
            }
            private set
            {
                _progress = value;

                // Raised on every assignment, even when the value is unchanged; when Step makes
                // the change, this happens while _sync is still held.
                if (ProgressChanged != null)
                    ProgressChanged(new ProgressChangedEventArgs(_progress));
            }
        }

        /// <summary>
        /// Gets or sets the sections.
        /// </summary>
        /// <value>The sections.</value>
        public int Sections { get; set; }

        /// <summary>
        /// Gets the min value of the progress.
        /// </summary>
        /// <value>The min value of the progress.</value>
        public int MinProgress { get { return 0; } }

        /// <summary>
        /// Gets the max value of the progress.
        /// </summary>
        /// <value>The max value of the progress.</value>
        public int MaxProgress { get { return 100; } }

        /// <summary>
        /// raised if the progress changed.
        /// </summary>
        public event Framework.ProgressChangedHandler ProgressChanged;

        /// <summary>
        /// Starts the section.
        /// </summary>
        /// <param name="steps">The steps.</param>
        public void StartProgressSection(int steps)
        {
            lock (_sync)
            {
                // Once full, starting a section leaves offset and factor untouched.
                if (Progress >= MaxProgress)
                {
                    return;
                }

                // A step count of zero or less becomes one, so a single Step(1) covers the whole
                // section.
                if (steps <= 0)
                {
                    steps = 1;
                }

                _steps = 0;
                // Sections must be set before the first section starts; with Sections 4 each
                // section spans 100 / 4 = 25.
                var factor = (double)(MaxProgress - MinProgress) / Sections;

                // The offset starts at -1 to mark that no section has begun. The first call
                // therefore starts at 0, and each later call advances by one section width whether
                // or not the previous section used all its steps.
                if (_offset < 0)
                {
                    _offset = 0;
                }
                else
                {
                    _offset += factor;
                }

                // Example: 25 over 5 steps gives 5 per step; a following 2-step section has offset
                // 25 and 12.5 per step.
                _factor = factor / steps;
            }
        }

        /// <summary>
        /// Steps into a section.
        /// </summary>
        /// <param name="step">The step.</param>
        public void Step(int step)
        {
            lock (_sync)
            {
                if (Progress >= MaxProgress)
                {
                    return;
                }

                _steps += step;

                // _steps counts cumulatively within the section. After three Step(1) calls in the
                // 5-step first section this gives 3 * 5 + 0 = 15, and one Step(1) in the second
                // section gives 37.5, truncated to 37. A negative step lowers progress, clamped at
                // 0.
                var number = _steps * _factor + _offset;

                if (number > MaxProgress)
                {
                    Progress = MaxProgress;
                }
                else if (number < MinProgress)
                {
                    Progress = MinProgress;
                }
                else
                {
                    Progress = (int)number;
                }
            }
        }

        /// <summary>
        /// Sets progress to 100%.
        /// </summary>
        public void SetFull()
        {
            // Runs without _sync and raises ProgressChanged once, unless progress is already at
            // the maximum.
            if (Progress >= MaxProgress)
            {
                return;
            }

            Progress = MaxProgress;
        }
    }
}
