/*
 * Uses the assigned platform from AssignedPlatformTestBase and reads the host's progress log. It
 * checks the Prepare and Load bars during PreparePlatform, and that the activities detach when the
 * description is cleared.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace PlatformAdapterObjects.Tests
{
    // The host's progress bar during prepare and the application's load.
    public class ProgressTests : AssignedPlatformTestBase
    {
        /// <summary>The steps the bar of an activity showed on the platform's (MPU) component, in order.</summary>
        private int[] Steps(string activity) =>
            host.Progress.Log.Where(l => l.StartsWith("step ") && l.Contains(" " + activity + " (activity 339"))
                .Select(l => int.Parse(l.Split(')')[1].Trim().Split('/')[0])).ToArray();

        [Fact]
        public void Prepare_FillsThePrepareBarOfPlatformAndProcessor()
        {
            Devices("App");

            platform.PreparePlatform();

            var prepare = host.Progress.Activities.Where(a => a.Name == "Prepare").ToList();
            // There are two Prepare activities, one for the platform and one for the processor,
            // and both have 100 steps.
            Assert.Equal(new[] { 339, 100 }, prepare.Select(a => a.GlobalActivity));
            Assert.All(prepare, a => Assert.Equal((100, "Prepare..."), (a.Steps, a.Description)));
        }

        [Fact]
        public void TheLoadBar_FollowsTheBoardsReports_AndEndsFull()
        {
            // An existing file is given as the application so that the load runs; it is deleted
            // after prepare.
            string application = Path.GetTempFileName();
            platform.ApplicationFile = application;
            Devices("App");

            platform.PreparePlatform();
            File.Delete(application);

            // The bar takes the reported steps 25 and 75 and then ends at 100.
            Assert.Equal(new[] { 25, 75, 100 }, Steps("Load"));
        }

        [Fact]
        public void ClearingTheVariableDescription_DetachesTheActivities()
        {
            Devices("App");

            host.PutVariableDescription(platform, null);

            // After clearing, six activities remain registered, and all of them are detached
            // rather than removed.
            Assert.Equal(6, host.Progress.Activities.Count);
            Assert.All(host.Progress.Activities, a => Assert.False(a.Attached));
        }
    }
}
