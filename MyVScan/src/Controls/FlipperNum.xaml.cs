/*
 * Two-digit flip display driven by two string dependency properties: PreNum holds the value being
 * left and NextNum the value being shown. Their change callbacks copy each string into two text
 * blocks. Flip sets both properties and then starts the FlipperStoryboard resource, which animates
 * between them.
 */
#region Using directives

using System.Windows;
using System.Windows.Controls;

#endregion

namespace MyVScan.Controls
{
    /// <summary>
    /// Interaction logic for FlipperNum.xaml
    /// </summary>
    public partial class FlipperNum : UserControl
    {
        /// <summary>
        /// A default value does not invoke the change callback, so the text blocks keep their XAML
        /// text until a value is actually set.
        /// </summary>
        public static readonly DependencyProperty PreNumProperty = DependencyProperty.Register("PreNum", typeof(string), typeof(FlipperNum),
            new UIPropertyMetadata("00", OnPreNumPropertyChanged));

        public static readonly DependencyProperty NextNumProperty = DependencyProperty.Register("NextNum", typeof(string), typeof(FlipperNum),
            new UIPropertyMetadata("01", OnNextNumPropertyChanged));

        public FlipperNum()
        {
            InitializeComponent();
        }

        public string PreNum
        {
            get { return (string)GetValue(PreNumProperty); }
            set { SetValue(PreNumProperty, value); }
        }

        /// <summary>
        /// The outgoing value goes to the bottom block and to the flipping top block.
        /// </summary>
        private static void OnPreNumPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FlipperNum ctrl = d as FlipperNum;
            if (ctrl != null)
            {
                ctrl.textBlockBottom.Text = (string)e.NewValue;
                ctrl.textBlockFlipTop.Text = (string)e.NewValue;
            }
        }

        public string NextNum
        {
            get { return (string)GetValue(NextNumProperty); }
            set { SetValue(NextNumProperty, value); }
        }

        /// <summary>
        /// The incoming value goes to the top block and to the flipping bottom block.
        /// </summary>
        private static void OnNextNumPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FlipperNum ctrl = d as FlipperNum;
            if (ctrl != null)
            {
                ctrl.textBlockTop.Text = (string)e.NewValue;
                ctrl.textBlockFlipBottom.Text = (string)e.NewValue;
            }
        }

        /// <summary>
        /// Both properties are set before Begin, so the animation starts with every block filled.
        /// Setting a value equal to the current one raises no callback and leaves that text as it
        /// was.
        /// </summary>
        public void Flip(string preNum, string nextNum)
        {
            PreNum = preNum;
            NextNum = nextNum;
            (FindResource("FlipperStoryboard") as System.Windows.Media.Animation.Storyboard).Begin();
        }

        public void StopFlip()
        {
            (FindResource("FlipperStoryboard") as System.Windows.Media.Animation.Storyboard).Stop();
        }
    }
}
