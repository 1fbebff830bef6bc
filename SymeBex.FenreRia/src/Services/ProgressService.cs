/*
 * Shows a progress indicator while registered conditions remain unmet. Add queues a condition with
 * a text on the UI thread. Run polls once a second on a background task, drops each condition that
 * now returns true and sets ShowProgress on the dispatcher. The loop ends when the main window
 * closes, when the application is gone or when a dispatcher call fails.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SymeBex.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace SymeBex.FenreRia.Services
{
    public class ProgressService : ObservableObject
    {
        private readonly IDispatcher dispatcher;
        private bool showProgress = false;
        /// <summary>
        /// Set by HideCmd and cleared by Add, so hiding lasts until the next trigger arrives.
        /// </summary>
        private bool hide;
        private CancellationTokenSource cts = new CancellationTokenSource();
        private CancellationToken token;
        private RelayCommand hideCmd;

        /// <summary>
        /// Each entry pairs a completion test with a text; this class reads only the test.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<Tuple<Func<bool>, string>> Triggers { get; } = new System.Collections.ObjectModel.ObservableCollection<Tuple<Func<bool>, string>>();

        public ProgressService(IDispatcher dispatcher)
        {
            // Application.Current.MainWindow must exist when this is built; it is reached through
            // the dispatcher because it belongs to the UI thread.
            dispatcher.Invoke(() =>
            {
                Application.Current.MainWindow.Closed += MainWindow_Closed;
            });
            this.dispatcher = dispatcher;
            token = cts.Token;
        }

        public bool ShowProgress
        {
            get => showProgress;
            private set => Set(ref showProgress, value);
        }

        public RelayCommand HideCmd => hideCmd ?? (hideCmd = new RelayCommand(() => hide = true, false));

        public void Add(Tuple<Func<bool>, string> trigger)
        {
            hide = false;
            dispatcher.Invoke(() => Triggers.Add(trigger));
        }

        public void EvaluateTriggers()
        {
            // Iterates a copy because matching triggers are removed from the collection during the
            // loop; the copy is taken on the UI thread, where triggers are added.
            foreach (var item in dispatcher.Invoke(() => Triggers.ToList()))
            {
                // The test runs on the caller's thread, which is a pool thread when Run calls it.
                if (item.Item1())
                    dispatcher.Invoke(() => Triggers.Remove(item));
            }
        }

        public async Task Run()
        {
            await Task.Run(async () =>
            {
                while (!token.IsCancellationRequested)
                {
                    EvaluateTriggers();

                    try
                    {
                        // A missing application stops the loop. Otherwise hide forces false, and
                        // progress shows exactly when a trigger is pending: two pending with hide
                        // false give true.
                        if (Application.Current == null)
                            cts.Cancel();
                        else
                            dispatcher.Invoke(() => ShowProgress = Triggers switch
                            {
                                _ when hide || Triggers == null => false,
                                _ when Triggers?.Any() == true => true,
                                _ => false
                            });
                    }
                    catch
                    {
                        cts.Cancel();
                    }
                    // Once the token is cancelled this delay throws, so awaiting Run usually ends
                    // with an OperationCanceledException rather than a normal return.
                    await Task.Delay(TimeSpan.FromSeconds(1), token);
                }
            }).ConfigureAwait(false);
        }

        private void MainWindow_Closed(object sender, EventArgs e)
        {
            cts.Cancel();
        }
    }
}
