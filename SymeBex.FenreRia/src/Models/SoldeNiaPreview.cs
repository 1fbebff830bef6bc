/*
 * Extends the platform preview object to remember its current source and a started flag, raising
 * IsStartedChanged only when the flag actually changes. The hiding ObjectStart and ObjectClose
 * keep that state in step with the base calls, and StartAsync and StopAsync run them on the thread
 * pool.
 */
using System;
using System.Threading.Tasks;

namespace SymeBex.FenreRia.Models
{
    public class SoldeNiaPreview : MPLATFORMLib.MPreviewClass
    {
        private bool? isStarted;
        private object source;

        /// <summary>
        /// Uses channel 0 when none is given.
        /// </summary>
        public SoldeNiaPreview() : this(0)
        {
        }

        public SoldeNiaPreview(int channel)
        {
            Channel = channel;
        }

        public event EventHandler<bool?> IsStartedChanged;

        public int Channel { get; }

        public bool? IsStarted
        {
            get
            {
                return isStarted;
            }
            set
            {
                if (isStarted == value)
                    return;

                isStarted = value;
                IsStartedChanged?.Invoke(this, isStarted);
            }
        }

        public object GetSource()
        {
            return source;
        }

        /// <summary>
        /// Declared with new, so calls made through a reference of the base type go straight to the
        /// base method and leave source and IsStarted unchanged.
        /// </summary>
        public new void ObjectClose()
        {
            // State is cleared before the base close, so it reads as stopped even if that close
            // throws.
            source = null;
            IsStarted = false;
            base.ObjectClose();
        }

        public new void ObjectStart(object pSource)
        {
            // State is updated only after the base start returns, so a start that throws leaves
            // the previous source and flag in place.
            base.ObjectStart(pSource);
            source = pSource;
            IsStarted = true;
        }

        public Task StartAsync(object o)
        {
            return Task.Run(() =>
            {
                ObjectStart(o);
            });
        }

        public Task StopAsync()
        {
            return Task.Run(() =>
            {
                ObjectClose();
            });
        }
    }
}
