/*
 * Tests the AutoTimer singleton against the engine's frame clock. Each test queues timers, lets
 * one second of game time pass with Engine.Wait, then compares the record in calls with the frames
 * that the timers' lengths should give.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
    public class AutoTimerTests : Play
    {
        readonly List<string> calls = new List<string>();

        /// <summary>
        /// Stamps each callback with Time.frameCount, so one array comparison checks both the order
        /// of the calls and the frame each one came on.
        /// </summary>
        void Note(string what)
        {
            calls.Add(what + "@" + Time.frameCount);
        }

        [Fact]
        public void DelayIntervalAndUpdateFireOnTheFramesTheirTimesGive()
        {
            Run("scene Title");
            AutoTimer timer = AutoTimer.Instance;
            // A frame is 1/30 s: a 0.1 s delay has run out after 3 frames and fires on the 4th.
            Assert.Equal(1, timer.AddDelay(0.1f, () => Note("delay")));
            int count = 0;
            // The callback returns true on its second run, and after that it is not called again.
            // It fires on frames 4 and 7 and never again within the second.
            timer.AddInterval(0.1f, () => { Note("interval"); return ++count == 2; });
            List<float> progress = new List<float>();
            // The update callback gets its progress three times, starting at 0. Its end callback
            // runs on frame 4, after the delay and the first interval call on that same frame.
            timer.AddUpdate(0.1f, t => progress.Add(t), () => Note("end"));
            Engine.Wait(1f);
            Assert.Equal(new[] { "delay@4", "interval@4", "end@4", "interval@7" }, calls.ToArray());
            Assert.Equal(3, progress.Count);
            Assert.Equal(0f, progress[0]);
        }

        [Fact]
        public void ADeletedTimerNeverFires()
        {
            AutoTimer timer = AutoTimer.Instance;
            int id = timer.AddDelay(0.1f, () => Note("deleted"));
            timer.AddDelay(0.1f, () => Note("kept"));
            // The first timer is deleted before any frame has run, so only the second one fires
            // when its 0.1 s is up.
            timer.DeleteMethod(id);
            Engine.Wait(1f);
            Assert.Equal(new[] { "kept@4" }, calls.ToArray());
        }
    }
}
