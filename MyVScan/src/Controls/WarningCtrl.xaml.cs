/*
 * Code-behind that only builds the warning grid from its markup.
 */
using System.Windows.Controls;

namespace MyVScan.Controls
{
    public partial class WarningCtrl : UserControl
    {
        public WarningCtrl()
        {
            InitializeComponent();
        }
    }
}
