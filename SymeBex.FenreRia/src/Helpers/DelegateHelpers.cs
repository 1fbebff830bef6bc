/*
 * Raises an EventHandler with empty arguments, and does nothing when no handler is attached.
 */
using System;

namespace SymeBex.FenreRia.Helpers
{
    public static class DelegateHelpers
    {
        public static void SafeInvoke(this EventHandler eventHandler, object sender)
        {
            eventHandler?.Invoke(sender, EventArgs.Empty);
        }
    }
}
