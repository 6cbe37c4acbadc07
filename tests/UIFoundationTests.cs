/*
 * Tests the popup dialogs and toast notifications of a Controller driven by the current thread's
 * WPF dispatcher. The first test checks that ShowDialogAsync completes with the closing command's
 * result, gives the same result to a second caller, and completes with null when the popup is
 * disposed. The second test checks that ShowMessage keeps only the three newest toasts. It then
 * pumps the dispatcher to check that those toasts expire after two seconds.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;
using UIFoundation;
using UIFoundation.Navigation;
using UIFoundation.Popups;
using Xunit;

namespace Tests
{
    public class UIFoundationTests
    {
        private class StartPage : PageViewModel { }

        // Under Mono the start page cannot load (IsDataLoaded needs PresentationCore), so no page
        // is current and popups are created without a relation to one.
        private static Controller NewController()
        {
            return new Controller(new StartPage(), new UIDispatcher(Dispatcher.CurrentDispatcher), false);
        }

        [Fact]
        public async Task ShowDialogAsyncCompletesWithTheClosePopupResultForEveryCallerOrWithNullOnDispose()
        {
            var controller = NewController();
            var yesNo = new YesNoPopupViewModel("title", "message", "check", true);
            using (var popup = controller.CreatePopup(yesNo, true))
            {
                var dialog = popup.ShowDialogAsync();
                Assert.Same(yesNo, controller.PopupsCollection.Single());
                Assert.False(dialog.IsCompleted);

                yesNo.CheckBoxState = true;
                // The command closes the popup synchronously, so the task can be checked without
                // waiting.
                yesNo.YesCommand.Execute(null);

                Assert.True(dialog.IsCompleted);
                var result = Assert.IsType<AlternativePopupEventArgs>(await dialog);
                Assert.True(result.Decision);
                Assert.True(result.CheckBoxState);
                Assert.Empty(controller.PopupsCollection);
            }

            var twice = new YesNoPopupViewModel("title", "message", "check", false);
            using (var popup = controller.CreatePopup(twice, true))
            {
                var first = popup.ShowDialogAsync();
                // A second call while the dialog is open is expected to complete with the same
                // result object as the first.
                var second = popup.ShowDialogAsync("again");
                twice.NoCommand.Execute(null);

                Assert.True(first.IsCompleted);
                Assert.False(Assert.IsType<AlternativePopupEventArgs>(await first).Decision);
                Assert.Same(await first, await second);
            }

            var pending = controller.CreatePopup(new YesNoPopupViewModel("title", "message", "check", false), true);
            var dismissed = pending.ShowDialogAsync();
            // Disposing an open dialog completes its task with null and removes the popup.
            pending.Dispose();
            Assert.True(dismissed.IsCompleted);
            Assert.Null(await dismissed);
            Assert.Empty(controller.PopupsCollection);
        }

        [Fact]
        public void ShowMessageKeepsTheThreeNewestToastsForTwoSeconds()
        {
            var controller = NewController();
            foreach (var message in new[] { "1", "2", "3", "4" })
                controller.ShowMessage(message);

            Assert.Equal(new[] { "2", "3", "4" }, controller.NotificationsCollection.Select(t => t.Message));

            // Running a nested dispatcher frame lets the toast timers fire. The stop timer ends
            // the frame after 2.5 s, half a second past their two-second lifetime.
            var frame = new DispatcherFrame();
            var stop = new DispatcherTimer { Interval = TimeSpan.FromSeconds(2.5) };
            stop.Tick += (s, e) => { stop.Stop(); frame.Continue = false; };
            stop.Start();
            Dispatcher.PushFrame(frame);

            Assert.Empty(controller.NotificationsCollection);
        }
    }
}
