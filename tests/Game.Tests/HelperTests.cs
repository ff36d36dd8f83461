/*
 * Unit checks for shared helpers. They cover TimeHelper text formats and tick and millisecond
 * arithmetic, re-finding a Singleton after its instance is destroyed, and the inclusive ends of
 * TimeRange. They also cover GetOrAddComponent, how SetLayerForParticle copies sorting onto child
 * particles, and the elapsed time read from ItemFxTimeAnchor.
 */
using System;
using Common.Utilities;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class HelperTests
    {
        [Fact]
        public void TimeHelperFormatsAndMeasures()
        {
            Assert.Equal("1h : 2m : 3s", TimeHelper.GetTimeStringFormated(new TimeSpan(1, 2, 3)));
            // Dates format as day/month/year, so 5 March 2026 gives "5/3/2026".
            Assert.Equal("5/3/2026", TimeHelper.GetTimeStringFormatNoSpace(new DateTime(2026, 3, 5)));
            Assert.Equal(3 * TimeSpan.TicksPerMinute, TimeHelper.MinutesToTicks(3));
            // A moment 5000 ms ahead reads between 4000 and 5000 ms, allowing for the time the
            // call takes.
            Assert.InRange(TimeHelper.GetDiffTimeFromNowInMilisecond(TimeHelper.GetCurrentTimeInMilisecond() + 5000), 4000, 5000);
            Assert.InRange(TimeHelper.GetDiffFromNowInTicks(DateTime.Now.Ticks - TimeHelper.OneHour), TimeHelper.OneHour, TimeHelper.OneHour + TimeHelper.OneMinute);
            // A year back always counts as a new month; the present moment does not.
            Assert.True(TimeHelper.isNewMonth(DateTime.Now.AddYears(-1).Ticks));
            Assert.False(TimeHelper.isNewMonth(DateTime.Now.Ticks));
        }

        /// <summary>
        /// A Singleton subclass local to these tests, so its instance cannot clash with game
        /// singletons.
        /// </summary>
        public class ScenePanel : Singleton<ScenePanel>
        {
        }

        [Fact]
        public void ASingletonPlacedInTheNextSceneIsFoundAfterTheLastOneWasDestroyed()
        {
            var first = new GameObject("Panel").AddComponent<ScenePanel>();
            Assert.Same(first, Singleton<ScenePanel>.Instance);
            UnityEngine.Object.DestroyImmediate(first.gameObject);

            // Instance must move to the new object rather than keep returning the destroyed one.
            var next = new GameObject("Panel").AddComponent<ScenePanel>();
            Assert.Same(next, Singleton<ScenePanel>.Instance);
            UnityEngine.Object.DestroyImmediate(next.gameObject);
        }

        [Fact]
        public void TimeRangeIncludesBothEnds()
        {
            var range = new TimeRange { StarTime = 10, EndTime = 20 };

            Assert.True(range.IsBetweenRange(10));
            Assert.True(range.IsBetweenRange(20));
            Assert.False(range.IsBetweenRange(21));
        }

        [Fact]
        public void ComponentHelpersAddSortAndTime()
        {
            var root = new GameObject("Fx");
            var canvas = root.transform.GetOrAddComponent<Canvas>();
            // A second call must return the Canvas added by the first, not add another.
            Assert.Same(canvas, root.transform.GetOrAddComponent<Canvas>());

            var setter = new GameObject("Particles").AddComponent<SetLayerForParticle>();
            var child = new GameObject("Spark").AddComponent<ParticleSystemRenderer>();
            child.transform.SetParent(setter.transform);
            // SetLayerForParticle supplies a "panel" Canvas child. StarRefresh copies that
            // canvas's layer to child particle renderers and sets their order one lower, so panel
            // order 5 gives 4.
            var panel = setter.transform.Find("panel").GetComponent<Canvas>();
            panel.sortingOrder = 5;
            panel.sortingLayerName = "Popup";
            setter.StarRefresh();
            Assert.Equal(4, child.sortingOrder);
            Assert.Equal("Popup", child.sortingLayerName);

            var anchor = new GameObject("Anchor").AddComponent<ItemFxTimeAnchor>();
            // Half a second of waiting should read as about 0.5 s of animation time.
            Engine.Wait(0.5f);
            Assert.InRange(anchor.GetAnimationTime(), 0.45f, 0.55f);
        }
    }
}
