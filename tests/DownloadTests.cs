/*
 * Checks wallpaper downloads through the client view models against the image service that the
 * Phone fixture proxies to, comparing results with data/index.tsv. Each line of that file holds,
 * separated by tabs, a day offset, a market name, an image file, a credit and then tips. Further
 * tests cover SelectFromAsyncEventPattern, which runs operations one at a time off completion
 * events, and OperationTrackingService's progress counts. Progress tests first wait 600 ms so the
 * shared tracker starts a fresh run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using Client;
using Client.Services;
using Core.Reactive;
using GalaSoft.MvvmLight.Messaging;
using SixLabors.ImageSharp;
using Xunit;

namespace Tests
{
    [Collection("Phone")]
    public class DownloadTests
    {
        /// <summary>
        /// An upper bound on each load, so a load that hangs fails with a TimeoutException from
        /// WaitAsync.
        /// </summary>
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(30);
        private readonly Phone _phone;

        public DownloadTests(Phone phone)
        {
            _phone = phone;
        }

        /// <summary>
        /// The stand-in's data for one day, a line per market in the order the client asks them.
        /// </summary>
        public static string[][] Day(int dayOffset)
        {
            // Matches on the day-offset prefix followed by a tab, so offset 1 never matches lines
            // for offset 10.
            return File.ReadLines(Path.Combine(AppContext.BaseDirectory, "data", "index.tsv"))
                .Where(line => line.StartsWith(dayOffset + "\t"))
                .Select(line => line.Split('\t'))
                .ToArray();
        }

        /// <summary>
        /// Markets grouped by identical image, groups in the order of their first download.
        /// </summary>
        private static string[][] ExpectedGroups(int dayOffset)
        {
            // Groups rows by the image file (column 2) and keeps the market names (column 1).
            // GroupBy keeps first-occurrence order, so rows (en-US, a.jpg), (de-DE, b.jpg),
            // (en-GB, a.jpg) give [[en-US, en-GB], [de-DE]].
            return Day(dayOffset).GroupBy(x => x[2]).Select(g => g.Select(x => x[1]).ToArray()).ToArray();
        }

        /// <summary>
        /// Builds the same shape from the view model so the two compare directly.
        /// </summary>
        private static string[][] Groups(Client.ViewModels.DailyWallpaperListViewModel list)
        {
            return list.Groups.Select(g => g.Items.Select(w => w.Market.Name).ToArray()).ToArray();
        }

        [Fact]
        public async Task Today_groups_identical_images_with_decoded_credits_and_shows_progress()
        {
            // A new progress run starts only once the tracker has been idle for half a second.
            await Task.Delay(600);
            var main = new ViewModelLocator().Main;

            // LoadAsync starts on the UI thread. The outer await gets the task it returned, and
            // the inner await waits for that load within the timeout.
            await (await Phone.OnUi(() => main.Today.LoadAsync())).WaitAsync(Timeout);

            Assert.Equal(ExpectedGroups(0), Groups(main.Today));
            // Keys the day's rows by market name; ToDictionary throws if one day lists a market
            // twice.
            var day = Day(0).ToDictionary(x => x[1]);
            foreach (var wallpaper in main.Today.Groups.SelectMany(g => g.Items))
            {
                var data = day[wallpaper.Market.Name];
                Assert.Equal(data[3], wallpaper.Credit);
                // Tips are every column from index 4 on, in file order.
                Assert.Equal(data.Skip(4), wallpaper.Tips);
                // Identify reads the size from the image header without decoding the pixels.
                var image = Image.Identify(Path.Combine(AppContext.BaseDirectory, "data", data[2]));
                Assert.Equal(image.Width, wallpaper.Image.PixelWidth);
                Assert.Equal(image.Height, wallpaper.Image.PixelHeight);
            }

            Assert.Equal("10 of 10", main.Progress);
            Assert.False(main.IsLoading);
        }

        [Fact]
        public async Task Older_loads_each_of_the_three_days()
        {
            var main = new ViewModelLocator().Main;
            // Subscribes before loading so no item's first switch to not-downloading can be
            // missed. FirstAsync completes on the first false value.
            var finished = main.Older.Items.Select(x => x.IsDownloadingChanged.FirstAsync(loading => !loading).ToTask()).ToArray();

            // OnUi needs a result, so the load's own return value is dropped and 0 is returned
            // instead.
            await Phone.OnUi(() => { main.Older.LoadAsync(); return 0; });
            await Task.WhenAll(finished).WaitAsync(Timeout);

            Assert.Equal(new[] { 2, 3, 4 }, main.Older.Items.Select(x => x.DayOffset));
            foreach (var list in main.Older.Items)
            {
                Assert.Equal(ExpectedGroups(list.DayOffset), Groups(list));
                // Every wallpaper of a list is dated today minus that list's day offset.
                Assert.All(list.Groups.SelectMany(g => g.Items), w => Assert.Equal(DateTime.Today.AddDays(-list.DayOffset), w.Date));
            }
        }

        [Fact]
        public async Task Unreachable_service_gives_one_dialog_per_load_and_the_progress_completes()
        {
            var dialogs = new List<DialogMessage>();
            // Collects dialogs sent through the default messenger. The finally block unregisters
            // so later tests are not affected.
            Messenger.Default.Register<DialogMessage>(this, dialogs.Add);
            try
            {
                // Until disposed, requests go to port 9, where nothing listens; disposing restores
                // the service proxy.
                using (_phone.Unreachable())
                {
                    await Task.Delay(600);
                    var main = new ViewModelLocator().Main;

                    await (await Phone.OnUi(() => main.Yesterday.LoadAsync())).WaitAsync(Timeout);

                    // Single requires exactly one dialog for the whole failed load.
                    Assert.Equal("Download error", Assert.Single(dialogs).Caption);
                    Assert.Empty(main.Yesterday.Groups);
                    // Even when every download fails, the progress reaches its total and loading
                    // ends.
                    Assert.Equal("10 of 10", main.Progress);
                    Assert.False(main.IsLoading);
                }
            }
            finally
            {
                Messenger.Default.Unregister<DialogMessage>(this);
            }
        }

        /// <summary>
        /// Carries the outcome of one operation for the getResult, getException and getIsCancelled
        /// callbacks.
        /// </summary>
        private class CompletedArgs : EventArgs
        {
            public int Value;
            public Exception Error;
            public bool Cancelled;
        }

        /// <summary>
        /// Raised by the test itself to finish the operation that is currently running.
        /// </summary>
        private event EventHandler<CompletedArgs> Completed;

        [Fact]
        public void SelectFromAsyncEventPattern_runs_one_at_a_time_in_order_then_completes()
        {
            var started = new List<int>();
            var results = new List<IOperationResult<int>>();
            var completed = false;

            // Subscribing starts item 1 at once. Each raise of Completed ends the current item and
            // then starts the next one.
            new[] { 1, 2, 3 }
                .SelectFromAsyncEventPattern<int, int, EventHandler<CompletedArgs>, CompletedArgs>(
                    run: started.Add,
                    conversion: handler => handler,
                    subscribe: handler => Completed += handler,
                    unsubscribe: handler => Completed -= handler,
                    getResult: x => x.Value,
                    getException: x => x.Error,
                    getIsCancelled: x => x.Cancelled)
                .Subscribe(results.Add, () => completed = true);

            Assert.Equal(new[] { 1 }, started);
            // Completing item 1 with a value starts item 2.
            Completed(this, new CompletedArgs { Value = 10 });
            Assert.Equal(new[] { 1, 2 }, started);
            var error = new InvalidOperationException();
            Completed(this, new CompletedArgs { Error = error });
            // Item 2 failing does not end the sequence; the error becomes a result and item 3
            // still runs.
            Assert.False(completed);
            // The last item ends cancelled. That completes the sequence even though Error is also
            // set.
            Completed(this, new CompletedArgs { Cancelled = true, Error = error });

            Assert.True(completed);
            // A null event shows every handler that was added has been removed.
            Assert.Null(Completed);
            Assert.Equal(new[] { 1, 2, 3 }, started);

            // OperationResult's three states: a value, an error, cancelled.
            Assert.Equal(10, results[0].Value);
            Assert.Same(error, results[1].Error);
            // Reading Value from a failed result throws an InvalidOperationException whose
            // InnerException is the original error.
            Assert.Same(error, Assert.Throws<InvalidOperationException>(() => results[1].Value).InnerException);
            Assert.True(results[2].IsCancelled);
            // A cancelled result reports no error, even though the args carried one.
            Assert.Null(results[2].Error);
            Assert.Throws<InvalidOperationException>(() => results[2].Value);

            var emptyCompleted = false;
            // An empty source completes at once and never subscribes to the event.
            new int[0].SelectFromAsyncEventPattern<int, int, EventHandler<CompletedArgs>, CompletedArgs>(
                    started.Add, h => h, h => Completed += h, h => Completed -= h, x => x.Value, x => x.Error, x => x.Cancelled)
                .Subscribe(_ => { }, () => emptyCompleted = true);
            Assert.True(emptyCompleted);
            Assert.Null(Completed);
        }

        [Fact]
        public async Task OperationTrackingService_counts_runs_and_restarts_after_idle()
        {
            // The tracker is a shared singleton, so the wait lets any run left by earlier tests go
            // idle.
            var tracker = OperationTrackingService.Instance;
            var seen = new List<string>();
            await Task.Delay(600);

            // Disposing the returned subscription stops the callbacks before the assert.
            using (tracker.OnStatusChanged(x => seen.Add(x.Completed + "/" + x.Total)))
            {
                tracker.AddOperation(2);
                tracker.AddOperation(3);
                tracker.CompleteOperation(5);
                // A batch soon after the last completion joins the same run.
                tracker.AddOperation(1);
                tracker.CompleteOperation(1);
                await Task.Delay(600);
                tracker.AddOperation(4);
                tracker.CompleteOperation(4);
            }

            // Totals accumulate within a run (2, then 5, then 6). After the 600 ms idle period, a
            // new run restarts from 0/4.
            Assert.Equal(new[] { "0/2", "0/5", "5/5", "5/6", "6/6", "0/4", "4/4" }, seen);
        }
    }
}
