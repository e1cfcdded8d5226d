/*
 * Handles the buttons of the data management panel. A single click handler, attached to the
 * containing StackPanel, receives every bubbled button click. It switches the main window's
 * navigation to section 1 if it is elsewhere, then selects the page that matches the clicked
 * button's name.
 */
namespace MyVScan.Controls
{
	using System.Windows;
	using System.Windows.Controls;

	/// <summary>
	/// Interaction logic for DataManagementContent.xaml
	/// </summary>
	public partial class DataManagementContent : UserControl
	{
		#region Fields

		private MainWindow _main;

		#endregion
		#region Constructor

		public DataManagementContent()
		{
			InitializeComponent();
			// The main window is looked up once, when the control is created, and reused for every
			// click.
			_main = Application.Current.MainWindow as MainWindow;
		}

		#endregion
		#region Button Event Handler
		/// <summary>
		/// user control - data management
		/// </summary>
		private void DataManagementBtn_Click(object sender, RoutedEventArgs e)
		{
			//Only the Button's Click event is intercepted.
			if (e.OriginalSource is Button)
			{
				// Entering from another section first resets PageIndex to
				// CanvasWithControl.DefaultNum. A button name not matched below therefore leaves
				// that default page selected.
				if (_main.navigate.NavigateIndex != (int)MainWindow.NavigateType.Data)
				{
					_main.navigate.NavigateIndex = (int)MainWindow.NavigateType.Data;
					_main.navigate.PageIndex = CanvasWithControl.DefaultNum;
				}
				Button button = e.OriginalSource as Button;

				if (button != null)
					switch (button.Name)
					{
						case "DataSettingsBtn":
							_main.navigate.PageIndex = (int)DataMgtPages.DataSettings;
							return;
						case "SelectDataFileBtn":
							_main.navigate.PageIndex = (int)DataMgtPages.ImportData;
							return;
						case "SetFiltersBtn":
							_main.navigate.PageIndex = (int)DataMgtPages.SetFilter;
							return;
						case "SetDefaultLocationBtn":
							_main.navigate.PageIndex = (int)DataMgtPages.SetDefaultLocations;
							return;
						case "ViewReportsBtn":
							_main.navigate.PageIndex = (int)DataMgtPages.ViewReports;
							return;
					}
			}
		}
		#endregion
	}
	
}
