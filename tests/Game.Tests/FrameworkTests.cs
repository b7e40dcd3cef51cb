/*
 * Checks on a small BaseManager subclass that Init(false) runs OnInit only once and that
 * Init(true) runs OnDelete and then OnInit on the same singleton instance.
 */
using Game.Extension;
using Xunit;

namespace Game.Tests
{
    public class FrameworkTests
    {
        /// <summary>
        /// Counts calls to OnInit and OnDelete so the test can see which Init calls reach them; the
        /// private constructor leaves _Get as the only way to get it.
        /// </summary>
        private sealed class CountingManager : BaseManager<CountingManager>
        {
            public int inits;
            public int deletes;

            private CountingManager()
            {
            }

            protected override bool OnInit()
            {
                ++inits;
                return true;
            }

            protected override void OnDelete()
            {
                ++deletes;
            }
        }

        // CoreContext.InitManager runs on every pass through the patch window: DataManager with
        // Init(false) keeps its tables, the per-account managers with Init(true) start again.
        [Fact]
        public void InitKeepsAManagerThatIsSetUpAndReinitReleasesItFirst()
        {
            // The counts assume this is the first use of the process-wide singleton, so both start
            // at zero.
            CountingManager manager = CountingManager._Get;

            Assert.True(manager.Init(false));
            Assert.True(manager.Init(false));
            Assert.Equal(1, manager.inits);
            Assert.Equal(0, manager.deletes);

            Assert.True(manager.Init(true));
            Assert.Equal(2, manager.inits);
            Assert.Equal(1, manager.deletes);
            Assert.Same(manager, CountingManager._Get);
        }
    }
}
