/*
 * Tests the ring window JProgressPie and the bar window JDefaultBar. Each window is opened with
 * FStart, fed with FUpdateVal(total, value, text, sleep) and closed with FClose. Each test reads
 * control texts through Invoke on the window's own thread, then waits for that thread to end. Two
 * of eight shows "25%", a zero total keeps the last percent, and an update before FStart changes
 * nothing.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace JProgressBar.Tests
{
    /// <summary>
    /// The windows run on threads of their own. Each test waits for the window's thread to end
    /// after the close, so that under Mono no two window threads overlap.
    /// </summary>
    public class ProgressWindowTests
    {
        /// <summary>
        /// Raises the protected OnMouseClick directly, a left click at (10, 10), so the
        /// demonstration form reacts as if the user had clicked it.
        /// </summary>
        class ClickedTestForm : ItsTestForm
        {
            public void UserClick()
            {
                OnMouseClick(new MouseEventArgs(MouseButtons.Left, 1, 10, 10, 0));
            }
        }

        /// <summary>
        /// _thr is private and static, so reflection reads it from the type and not from an
        /// instance. It holds the thread of the latest window of that type that was started.
        /// </summary>
        static void WaitClosed(Type window)
        {
            // ShowDialog runs on the thread that FStart keeps in _thr; it ends when the window closes.
            Thread windowThread = (Thread)window.GetField("_thr", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            // The 30-second limit makes a window that never closes fail the test instead of
            // hanging it.
            Assert.True(windowThread.Join(TimeSpan.FromSeconds(30)), "the window did not close");
        }

        static T OnWindowThread<T>(Form form, Func<T> read)
        {
            // The controls belong to the window's thread, so the read delegate runs there and its
            // result comes back through Invoke.
            return (T)form.Invoke(read);
        }

        [Fact]
        public void ClickOnDemonstrationRunsRingToTheEndAndClosesIt()
        {
            JProgressPie shown = null;
            Control label = null;
            // The watcher polls from another thread while the click runs the ring. It catches the
            // ring while it is visible and keeps a reference to its label.
            Thread watcher = new Thread(() =>
            {
                Stopwatch watch = Stopwatch.StartNew();
                // Stops once a visible ring is found, or after 30 seconds.
                while (shown == null && watch.Elapsed < TimeSpan.FromSeconds(30))
                {
                    // Mono adds and removes open forms under this lock.
                    lock (Application.OpenForms)
                    {
                        shown = Application.OpenForms.OfType<JProgressPie>().FirstOrDefault(f => f.Visible);
                    }
                    // The click disposes the ring once it has closed, and with it its controls.
                    label = shown == null ? null : shown.Controls["_Ctrl_label"];
                    Thread.Sleep(10);
                }
            });
            watcher.Start();

            new ClickedTestForm().UserClick();

            watcher.Join();
            Assert.NotNull(shown);
            WaitClosed(typeof(JProgressPie));
            Assert.False(shown.Visible);
            // The kept label reference still shows the last text set, which is 100% once the ring
            // has run to its end.
            Assert.Equal("100%", label.Text);
        }

        [Fact]
        public void RingShowsPercentOfStepAndCloses()
        {
            JProgressPie pie = new JProgressPie();
            pie.FStart();

            // A value of 2 out of a total of 8 gives 2 / 8 = 25%.
            pie.FUpdateVal(8, 2, "step", 0);
            Assert.Equal("25%", OnWindowThread(pie, () => pie.Controls["_Ctrl_label"].Text));

            pie.FClose();
            WaitClosed(typeof(JProgressPie));

            // Closed as soon as it is started, the window still opens and closes.
            JProgressPie closedAtOnce = new JProgressPie();
            // Checks closing right after starting, before any update has come in.
            closedAtOnce.FStart();
            closedAtOnce.FClose();
            WaitClosed(typeof(JProgressPie));
        }

        [Fact]
        public void BarShowsTextPercentAndValueAndCloses()
        {
            JDefaultBar bar = new JDefaultBar();
            bar.FStart();

            bar.FUpdateVal(8, 2, "copying", 0);
            ProgressBar pBar = (ProgressBar)bar.Controls["_Ctrl_pBar"];
            Assert.Equal("copying", OnWindowThread(bar, () => bar.Controls["_Ctrl_lbStr"].Text));
            Assert.Equal("25%", OnWindowThread(bar, () => bar.Controls["_Ctrl_lbPer"].Text));
            Assert.Equal(8, OnWindowThread(bar, () => pBar.Maximum));
            Assert.Equal(2, OnWindowThread(bar, () => pBar.Value));

            bar.FClose();
            WaitClosed(typeof(JDefaultBar));
        }

        [Fact]
        public void ZeroTotalLeavesThePreviousPercent()
        {
            JProgressPie pie = new JProgressPie();
            pie.FStart();
            pie.FUpdateVal(8, 2, "step", 0);
            // With a total of 0 the percent is not recomputed, so the label keeps "25%" from the
            // call before.
            pie.FUpdateVal(0, 1, "step", 0);
            Assert.Equal("25%", OnWindowThread(pie, () => pie.Controls["_Ctrl_label"].Text));
            pie.FClose();
            WaitClosed(typeof(JProgressPie));

            JDefaultBar bar = new JDefaultBar();
            bar.FStart();
            bar.FUpdateVal(8, 2, "step", 0);
            bar.FUpdateVal(0, 1, "empty", 0);
            Assert.Equal("25%", OnWindowThread(bar, () => bar.Controls["_Ctrl_lbPer"].Text));
            // The status text is set before the division throws.
            Assert.Equal("empty", OnWindowThread(bar, () => bar.Controls["_Ctrl_lbStr"].Text));
            bar.FClose();
            WaitClosed(typeof(JDefaultBar));
        }

        [Fact]
        public void UpdateBeforeStartDoesNothing()
        {
            JProgressPie pie = new JProgressPie();
            JDefaultBar bar = new JDefaultBar();
            Stopwatch watch = Stopwatch.StartNew();

            // A 5000 ms sleep that actually ran would break the time check below.
            pie.FUpdateVal(8, 2, "step", 5000);
            bar.FUpdateVal(8, 2, "step", 5000);

            Assert.True(watch.Elapsed < TimeSpan.FromSeconds(5), "the sleep was not skipped");
            // These are the controls' starting texts, which stay unchanged when no window has been
            // started.
            Assert.Equal("label1", pie.Controls["_Ctrl_label"].Text);
            Assert.Equal("00%", bar.Controls["_Ctrl_lbPer"].Text);
            Assert.False(pie.Visible || bar.Visible);
        }
    }
}
