namespace Solrolin.Framework
{
   /// <summary>
   /// Represents a progress monitor.
   /// </summary>
   public interface ILoadProgress
   {
      /// <summary>
      ///   Gets or sets the number of sections given to the progress monitor
      /// </summary>
      /// <value>The number of sections.</value>
      int Sections { get; set; }

      /// <summary>
      /// Gets the progress in percent
      /// </summary>
      int Progress { get; }

      /// <summary>
      /// Gets the min progress values.
      /// </summary>
      /// <value>The min progress.</value>
      int MinProgress { get; }

      /// <summary>
      /// Gets the max progress values.
      /// </summary>
      /// <value>The max progress.</value>
      int MaxProgress { get; }

      /// <summary>
      /// Occurs when [progress changed].
      /// </summary>
      event ProgressChangedHandler ProgressChanged;

      /// <summary>
      /// Starts the progress section.
      /// </summary>
      /// <param name="steps">The steps in the section.</param>
      void StartProgressSection(int steps);

      /// <summary>
      /// Steps the progress by the number of steps.
      /// </summary>
      /// <param name="step">The step count.</param>
      void Step(int step = 1);

      /// <summary>
      /// Sets the progress to max.
      /// </summary>
      void SetFull();
   }
}
