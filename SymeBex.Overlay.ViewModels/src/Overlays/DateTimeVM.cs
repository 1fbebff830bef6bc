/*
 * Shows the current date and/or time as overlay text. A timer with a 1 ms interval reads the clock
 * on each tick using the saved format strings. Update writes the text only when a shown part has
 * changed since the last write. Update also starts the timer when either part is shown and stops
 * it when neither is. The ShowDate and ShowTime setters clear the cached readings, so the text is
 * rebuilt for the new choice.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Timers;
using SymeBex.Communicators.Interfaces;
using SymeBex.Interfaces;
using SymeBex.Overlay.Attributes;
using SymeBex.Overlay.Enums;
using SymeBex.Settings;
using SymeBex.Settings.Interfaces;

namespace SymeBex.Overlay.ViewModels.Overlays
{
    public class DateTimeVM : TextVM
    {
        private Timer timer;
        /// <summary>
        /// date and time hold the latest formatted readings; lastDate and lastTime hold the values
        /// the text was last built from.
        /// </summary>
        private string date = "", time = "", lastDate = "", lastTime = "";
        private string dateFormat = "yyyy/MM/dd";
        private bool showDate = true;
        private bool showTime = true;
        private string timeFormat = "HH:mm:ss";

        public DateTimeVM(string id, ISettingsService settings, IDispatcher dispatcher, IEnumerable<ICommunicator> communicators = null) : base(id, settings, dispatcher)
        {
            textOverlay = string.Empty;

            timer = new Timer()
            {
                Interval = 1d
            };
            timer.Elapsed += Timer_Tick;
            Update();
        }

        [Savable]
        public string DateFormat
        {
            get => dateFormat;
            set => Set(ref dateFormat, value);
        }

        [Savable]
        public bool ShowDate
        {
            get => showDate;
            set
            {
                Set(ref showDate, value);
                // Clearing the readings makes them differ from the last ones, so the text is
                // rebuilt for the new choice.
                date = "";
                time = "";
                Update();
            }
        }

        [Savable]
        public bool ShowTime
        {
            get => showTime;
            set
            {
                Set(ref showTime, value);
                date = "";
                time = "";
                Update();
            }
        }

        [OverlayPropertyType(OverlayPropertyTypes.Text)]
        public string TextOverlay
        {
            get => textOverlay;
            set => Set(ref textOverlay, value);
        }

        [Savable]
        public string TimeFormat
        {
            get => timeFormat;
            set => Set(ref timeFormat, value);
        }

        public override void Close()
        {
            timer.Stop();
            timer.Elapsed -= Timer_Tick;
            timer.Dispose();
            base.Close();
        }

        public override object GetPropertyObject()
        {
            return new { TimeFormat, DateFormat, ShowTime, ShowDate };
        }

        public override void Reset()
        {
            // Both setters call Update, so this also restarts the timer if it was stopped.
            ShowDate = true;
            ShowTime = true;
            base.Reset();
        }

        /// <summary>
        /// Ticks come on pool threads and can overlap each other and the ShowDate and ShowTime
        /// setters, so they take turns with Update.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void Timer_Tick(object sender, EventArgs e)
        {
            // A bad format string throws FormatException. It is swallowed, so the previous reading
            // stays.
            try { date = DateTime.Now.ToString(dateFormat); }
            catch { }

            try { time = DateTime.Now.ToString(timeFormat); }
            catch { }

            Update();
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        private void Update()
        {
            if (!timer.Enabled)
            {
                if (ShowDate || ShowTime)
                {
                    timer.Start();
                }
            }

            if (timer.Enabled && !ShowTime && !ShowDate)
            {
                timer.Stop();
            }

            // Each branch returns early when the parts being shown are unchanged, so most 1 ms
            // ticks raise no change. With neither part shown, no branch matches and the text
            // becomes a single space.
            if (ShowDate && ShowTime)
            {
                if (lastDate == date && lastTime == time)
                {
                    return;
                }

                lastDate = date;
                lastTime = time;
            }
            else if (ShowDate && !ShowTime)
            {
                if (lastDate == date)
                {
                    return;
                }

                lastDate = date;
            }
            else if (!ShowDate && ShowTime)
            {
                if (lastTime == time)
                {
                    return;
                }

                lastTime = time;
            }

            // For example, with only the time shown the text is " 14:05:09", keeping the leading
            // space.
            TextOverlay = (ShowDate ? lastDate : "") + " " + (ShowTime ? lastTime : "");
        }
    }
}
