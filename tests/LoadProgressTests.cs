/*
 * Checks LoadProgress, which splits the range 0 to 100 into equal parts, one for each of Sections
 * sections. StartProgressSection divides the current part into the given number of steps, and each
 * Step moves by that share. Progress is clamped at both ends. No event fires when a step or
 * SetFull leaves the value unchanged.
 */
using System.Collections.Generic;
using Solrolin.Framework.WPF.SplashScreen;
using Xunit;

namespace Solrolin.Tests
{
    public class LoadProgressTests
    {
        [Fact]
        public void SectionsDivideTheRangeAndStepsAdvanceWithinThem()
        {
            Solrolin.Framework.ILoadProgress progress = new LoadProgress { Sections = 4 };
            var reported = new List<int>();
            progress.ProgressChanged += e => reported.Add(e.Progress);

            // 100 / 4 = 25 per section: five steps of 5, then two steps of 12.5.
            progress.StartProgressSection(5);
            progress.Step();
            progress.Step();
            progress.Step();
            // The new section starts at its boundary, 25, not at 15 where the last step ended.
            progress.StartProgressSection(2);
            progress.Step();
            // 25 + 12.5 = 37.5 is reported as 37, so the fraction is dropped.
            Assert.Equal(new[] { 5, 10, 15, 37 }, reported);

            // A negative step clamps at the minimum, a step past the range at the maximum.
            progress.Step(-10);
            Assert.Equal(0, progress.Progress);
            progress.Step(20);
            Assert.Equal(100, progress.Progress);

            // Once full, progress stays.
            progress.StartProgressSection(1);
            progress.Step();
            progress.SetFull();
            Assert.Equal(new[] { 5, 10, 15, 37, 0, 100 }, reported);
        }

        [Fact]
        public void SetFullJumpsToTheMaximumOnce()
        {
            var progress = new LoadProgress { Sections = 2 };
            var reported = new List<int>();
            progress.ProgressChanged += e => reported.Add(e.Progress);

            progress.StartProgressSection(0);
            progress.Step(1);
            // A section of zero steps is crossed by one step: 100 / 2 = 50.
            Assert.Equal(50, progress.Progress);
            progress.SetFull();
            progress.SetFull();
            // The second SetFull changes nothing and reports nothing.
            Assert.Equal(new[] { 50, 100 }, reported);
            Assert.Equal(100, progress.MaxProgress);
        }
    }
}
