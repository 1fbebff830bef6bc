// Stand-in for the MaterialDesignThemes.Wpf library (not served by the registry): the message queue a Snackbar
// shows, one message at a time, each for the queue's message duration.
using System;
using System.Collections.Generic;

namespace MaterialDesignThemes.Wpf
{
    public class SnackbarMessageQueue
    {
        private readonly Queue<object> messages = new Queue<object>();
        private object showing;

        public SnackbarMessageQueue(TimeSpan messageDuration)
        {
            MessageDuration = messageDuration;
        }

        /// <summary>
        /// When true, a message equal to the one showing or one still waiting is not queued again.
        /// </summary>
        public bool DiscardDuplicates { get; set; }

        internal TimeSpan MessageDuration { get; }

        /// <summary>
        /// Raised when a message is queued, so a paired Snackbar can show it.
        /// </summary>
        internal event EventHandler MessageQueued;

        /// <summary>
        /// Drops the messages still waiting; the one showing runs its time.
        /// </summary>
        public void Clear()
        {
            lock (messages)
                messages.Clear();
        }

        public void Enqueue(object content)
        {
            lock (messages)
            {
                if (DiscardDuplicates && (Equals(showing, content) || messages.Contains(content)))
                    return;
                messages.Enqueue(content);
            }
            MessageQueued?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Takes the next message to show, or null when none waits.
        /// </summary>
        internal object Next()
        {
            lock (messages)
                return showing = messages.Count > 0 ? messages.Dequeue() : null;
        }
    }
}
