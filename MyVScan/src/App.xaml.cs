/*
 * The application object. App.xaml starts MainWindow, the first window created, which every page
 * reaches through Application.Current.MainWindow, and holds the shared styles: CanvasText for the
 * section menu buttons, DefaultChk for the check boxes of the printed configuration, and the
 * template of ProgressBarBase with its GifImage part.
 */
using System.Windows;

namespace MyVScan
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
    }
}
