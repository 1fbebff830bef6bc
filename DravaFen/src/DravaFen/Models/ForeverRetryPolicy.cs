using System;
using Microsoft.AspNetCore.SignalR.Client;


namespace DravaFen.Models
{
    public partial class ForeverRetryPolicy : IRetryPolicy
    {
        /// <summary>
        /// Waits longer after each of the first failed attempts, then keeps retrying at the longest
        /// delay; it never returns null, so the connection never stops reconnecting.
        /// </summary>
        private static readonly TimeSpan[] delays = { TimeSpan.Zero, TimeSpan.FromSeconds(2), TimeSpan.FromSeconds(10), TimeSpan.FromSeconds(30) };

        public TimeSpan? NextRetryDelay(RetryContext retryContext)
        {
            return delays[Math.Min(retryContext.PreviousRetryCount, delays.Length - 1)];
        }
    }
}
