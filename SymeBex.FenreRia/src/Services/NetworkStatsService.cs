/*
 * Pings Server every half second on a background task until Stop, and publishes three figures.
 * Latency is the last round trip, and Jitter is the spread of successful round trips in the last
 * 15 seconds. PacketLoss is the percentage of attempts that got a non-success reply. Status
 * follows each reply and raises IPStatusChanged when it changes. Changing Server restarts the
 * counts through Reset, while the loop keeps running and sends its next ping to the new name.
 */
using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;

namespace SymeBex.FenreRia.Services
{
    public class NetworkStatsService : ObservableObject
    {
        private readonly Ping ping;
        private readonly TimeSpan jitterSpan = TimeSpan.FromSeconds(15);
        /// <summary>
        /// Holds successful round trips with the time each was taken; the loop prunes it to
        /// jitterSpan.
        /// </summary>
        private List<(long latency, DateTime time)> latencyMeasurements = new List<(long latency, DateTime time)>();
        private long failedPings;
        private long jitter;
        private long latency;
        private double packetLoss;
        private long pingCount;
        private string server = "signaling-eu.example";
        private IPStatus status = IPStatus.Unknown;
        private CancellationToken token;
        private CancellationTokenSource tokenSource;

        public NetworkStatsService()
        {
            ping = new Ping();
        }

        public long Jitter
        {
            get => jitter;
            private set => Set(ref jitter, value);
        }

        public long Latency
        {
            get => latency;
            private set => Set(ref latency, value);
        }

        public double PacketLoss
        {
            get => packetLoss;
            private set => Set(ref packetLoss, value);
        }

        public string Server
        {
            get => server;
            set
            {
                // Set returns true only when the name differs, so assigning the same server keeps
                // the counts.
                if (Set(ref server, value))
                    Reset();
            }
        }

        public IPStatus Status
        {
            get => status;
            private set
            {
                if (Set(ref status, value))
                    IPStatusChanged?.Invoke(this, value);
            }
        }

        public event EventHandler<IPStatus> IPStatusChanged;

        public void Reset()
        {
            latencyMeasurements = new List<(long latency, DateTime time)>();
            pingCount = 0;
            failedPings = 0;
        }

        /// <summary>
        /// The returned task completes only after the loop exits following Stop, so awaiting it
        /// waits for the whole session.
        /// </summary>
        public async Task StartAsync()
        {
            tokenSource = new CancellationTokenSource();
            token = tokenSource.Token;
            await Task.Run(async () =>
            {
                PingReply reply = null;
                while (!token.IsCancellationRequested)
                {
                    // Counted before the try, so the division below never sees zero; an attempt
                    // that throws still counts, but it waits a second and updates nothing else.
                    pingCount++;
                    try
                    {
                        reply = await ping.SendPingAsync(Server);
                    }
                    catch
                    {
                        await Task.Delay(1000);
                        continue;
                    }
                    Status = reply.Status;

                    // A failed ping has no round trip, so it leaves latency and jitter as they were.
                    if (reply.Status != IPStatus.Success)
                    {
                        ++failedPings;
                    }
                    else
                    {
                        var replyTime = reply.RoundtripTime;
                        // Held here, so a Reset on another thread swaps in a new list instead of
                        // emptying this one between the add and the jitter.
                        var measurements = latencyMeasurements;
                        measurements.Add((replyTime, DateTime.Now));
                        measurements.RemoveAll(m => m.time < DateTime.Now - jitterSpan);

                        // Tuples compare by latency first, so Max and Min give the highest and
                        // lowest round trip: 40, 55 and 48 ms in the window give a jitter of 15.
                        // The entry just added keeps the list non-empty.
                        Jitter = measurements.Max().Item1 - measurements.Min().Item1;
                        Latency = replyTime;
                    }
                    // Failed replies over all attempts, as a percent to one decimal: 3 failures in
                    // 20 attempts give 15.0, and 1 in 3 gives 33.3.
                    PacketLoss = Math.Round((double)failedPings / pingCount * 100, 1);
                    await Task.Delay(TimeSpan.FromMilliseconds(500));
                }
                Status = IPStatus.Unknown;
            });
        }

        public void Stop()
        {
            try
            {
                // Does nothing before the first StartAsync; any exception from Cancel is
                // swallowed.
                tokenSource?.Cancel();
            }
            catch { }
        }
    }
}
