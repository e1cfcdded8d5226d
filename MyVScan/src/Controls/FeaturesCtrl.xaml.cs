/*
 * Shows a running clock and holds the device feature options. When the control loads, it writes
 * the current UTC time into the text box and starts a one-second timer. Each tick parses the box,
 * adds one second and writes the result back, so the clock runs on from whatever text is shown.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Timers;
using System.Windows.Threading;

namespace MyVScan.Controls
{
    /// <summary>
    /// Interaction logic for FeaturesCtrl.xaml
    /// </summary>
    public partial class FeaturesCtrl : UserControl
    {
        MainWindow _main;
        /// <summary>
        /// A System.Timers timer raises Elapsed on a thread-pool thread, not the UI thread.
        /// </summary>
        System.Timers.Timer showTimer;
        public FeaturesCtrl()
        {
            InitializeComponent();
            // Items in the order of the indexes they are bound to: Imperial and Metric are
            // MeasurementUnits false and true; 5, 15 and 60 minutes are PowerDownIndex and
            // StanbyTimeIndex 0, 1 and 2.
            UnitCombo.Items.Add(MyVScan.Properties.Resources.ImperialText);
            UnitCombo.Items.Add(MyVScan.Properties.Resources.MetricText);
            foreach (string minutes in new string[] { MyVScan.Properties.Resources.Minutes5, MyVScan.Properties.Resources.Minutes15, MyVScan.Properties.Resources.Minutes60 })
            {
                powerDownCombo.Items.Add(minutes);
                standbyCombo.Items.Add(minutes);
            }
            this.Loaded += new RoutedEventHandler(FeaturesCtrl_Loaded);
        }

        /// <summary>
        /// Setup waits for Loaded so that the main window is in place when it is read. Loaded can
        /// fire again, so the timer and the combo item are set up only the first time.
        /// </summary>
        void FeaturesCtrl_Loaded(object sender, RoutedEventArgs e)
        {
            if (showTimer != null)
                return;
            _main = Application.Current.MainWindow as MainWindow;
            showTimer = new System.Timers.Timer();
            showTimer.Interval = 1000.0;
            showTimer.Elapsed += new ElapsedEventHandler(ShowTimer_Elapsed);
            DateTimeTextbox.Text = DateTime.UtcNow.ToString();
            showTimer.AutoReset = true;
            showTimer.Enabled = true;
            showTimer.Start();
            StartLocatorCombo.Items.Add(MyVScan.Properties.Resources.LastMode);
            DateTime dateUtc = Convert.ToDateTime(DateTimeTextbox.Text);
            DateTime date1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            TimeSpan ts = dateUtc.Subtract(date1970);
            double dateMS = ts.TotalSeconds;
        }
        /// <summary>
        /// Item 0 is LastMode (-1) and item i the frequency i - 1, as ResetStartMode lists them;
        /// the -1 of a cleared list is not stored.
        /// </summary>
        private void StartLocatorCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (StartLocatorCombo.SelectedIndex >= 0)
                _main.configView.startLocatorModeIndex = (short)(StartLocatorCombo.SelectedIndex - 1);
        }
        void ShowTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Send priority runs the tick on the UI thread ahead of other queued work.
            this.Dispatcher.Invoke(DispatcherPriority.Send, new Action(delegate
            {
                // The text is parsed and formatted with the current culture; an edit it cannot
                // parse is left as typed and the clock waits until it parses again.
                DateTime dt;
                if (!DateTime.TryParse(DateTimeTextbox.Text, out dt))
                    return;
                DateTime newDT = dt.AddSeconds(1.0);
                DateTimeTextbox.Text = newDT.ToString();
                // Asks WPF to re-check command CanExecute states on each tick.
                CommandManager.InvalidateRequerySuggested();
            }));
        }
    }
}
