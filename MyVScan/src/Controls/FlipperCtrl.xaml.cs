/*
 * Keeps an hours:minutes:seconds count in three integer fields and shows it on three FlipperNum
 * digits named Hours, Minutes and Seconds. A one-second DispatcherTimer advances the count with
 * carries. Buttons in the dock step any single field up or down. Both paths build the old and new
 * two-digit strings, ask the digit to flip between them, and then update the field, so the field
 * always matches the last value flipped to. The count only advances by itself between calls to
 * StartTimer and StopTimer.
 */
#region Using directives

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;

#endregion

namespace MyVScan.Controls
{
    /// <summary>
    /// Interaction logic for FlipperCtrl.xaml
    /// </summary>
    public partial class FlipperCtrl : UserControl
    {
        /// <summary>
        /// Runs on the UI dispatcher, so ticks can touch the digit controls directly. It is
        /// configured in the constructor but not started there.
        /// </summary>
        private DispatcherTimer _timer = new DispatcherTimer();
        /// <summary>
        /// Seconds, minutes and hours of the displayed count, held in 0–59, 0–59 and 0–23 by the
        /// wraps below. They are internal, so other code in the assembly can set a starting time.
        /// </summary>
        internal int tellerS;
        internal int tellerM;
        internal int tellerH;

        public FlipperCtrl()
        {
            InitializeComponent();

            _timer.Interval = new TimeSpan(0, 0, 1);
            _timer.Tick += new EventHandler(_timer_Tick);
        }

        /// <summary>
        /// Adds one second with cascading carries: a field at its maximum flips to 00 and carries
        /// into the next field. For example 05:59:59 becomes 06:00:00, and 23:59:59 wraps to
        /// 00:00:00.
        /// </summary>
        void _timer_Tick(object sender, EventArgs e)
        {
            if (tellerS == 59)
            {
                // A hidden digit skips the animation, but its counter still advances, so the time
                // keeps running.
                if (Seconds.Visibility == System.Windows.Visibility.Visible)
                    Seconds.Flip(tellerS.ToString("00"), 0.ToString("00"));

                tellerS = 0;

                if (tellerM == 59)
                {
                    if (Minutes.Visibility == System.Windows.Visibility.Visible)
                        Minutes.Flip(tellerM.ToString("00"), 0.ToString("00"));

                    tellerM = 0;

                    if (tellerH == 23)
                    {
                        if (Hours.Visibility == System.Windows.Visibility.Visible)
                            Hours.Flip(tellerH.ToString("00"), 0.ToString("00"));

                        tellerH = 0;
                    }
                    else
                    {
                        if (Hours.Visibility == System.Windows.Visibility.Visible)
                            Hours.Flip(tellerH.ToString("00"), (tellerH + 1).ToString("00"));

                        tellerH++;
                    }
                }
                else
                {
                    if (Minutes.Visibility == System.Windows.Visibility.Visible)
                        Minutes.Flip(tellerM.ToString("00"), (tellerM + 1).ToString("00"));

                    tellerM++;
                }                
            }
            else
            {
                if (Seconds.Visibility == System.Windows.Visibility.Visible)
                    Seconds.Flip(tellerS.ToString("00"), (tellerS + 1).ToString("00"));

                tellerS++;
            }
        }

        /// <summary>
        /// Handles Click events that bubble up from the buttons inside the dock. OriginalSource
        /// identifies the button that fired, and its Name selects the field to change.
        /// </summary>
        private void FlipperClockDock_Click(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource is Button)
            {
                Button btn = e.OriginalSource as Button;
                if (btn != null)
                {
                    switch (btn.Name)
                    {
                        // Up buttons step their field down by one and Down buttons step it up,
                        // each wrapping at the range ends. For example, minutes at 00 with Up
                        // gives 59, and 59 with Down gives 00.
                        case "HoursUp":                    
                            // Unlike the timer tick, these flips run whether or not the digit is
                            // visible.
                            if (tellerH == 0)
                            {
                                Hours.Flip(tellerH.ToString("00"), 23.ToString("00"));
                                tellerH = 23;
                            }
                            else
                            {
                                Hours.Flip(tellerH.ToString("00"), (tellerH - 1).ToString("00"));
                                tellerH--;
                            }
                            break;
                        case "HoursDown":
                            if (tellerH == 23)
                            {
                                Hours.Flip(tellerH.ToString("00"), 0.ToString("00"));
                                tellerH = 0;
                            }
                            else
                            {
                                Hours.Flip(tellerH.ToString("00"), (tellerH + 1).ToString("00"));
                                tellerH++;
                            }
                            break;
                        case "MinutesUp":
                            if (tellerM == 0)
                            {
                                Minutes.Flip(tellerM.ToString("00"), 59.ToString("00"));
                                tellerM = 59;
                            }
                            else
                            {
                                Minutes.Flip(tellerM.ToString("00"), (tellerM - 1).ToString("00"));
                                tellerM--;
                            }
                            break;
                        case "MinutesDown":
                            if (tellerM == 59)
                            {
                                Minutes.Flip(tellerM.ToString("00"), 0.ToString("00"));
                                tellerM = 0;
                            }
                            else
                            {
                                Minutes.Flip(tellerM.ToString("00"), (tellerM + 1).ToString("00"));
                                tellerM++;
                            }
                            break;
                        case "SecondsUp":
                            if (tellerS == 0)
                            {
                                Seconds.Flip(tellerS.ToString("00"), 59.ToString("00"));
                                tellerS = 59;
                            }
                            else
                            {
                                Seconds.Flip(tellerS.ToString("00"), (tellerS - 1).ToString("00"));
                                tellerS--;
                            }
                            break;
                        case "SecondsDown":
                            if (tellerS == 59)
                            {
                                Seconds.Flip(tellerS.ToString("00"), 0.ToString("00"));
                                tellerS = 0;
                            }
                            else
                            {
                                Seconds.Flip(tellerS.ToString("00"), (tellerS + 1).ToString("00"));
                                tellerS++;
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Stopping leaves the counters untouched, so StartTimer resumes from the same time.
        /// </summary>
        public void StopTimer()
        {
            _timer.Stop();
        }
        public void StartTimer()
        {
            _timer.Start();
        }
    }
}
