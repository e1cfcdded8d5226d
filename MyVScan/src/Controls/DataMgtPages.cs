/*
 * Page indexes of the data management canvas, in the order of the data management menu's buttons.
 */
namespace MyVScan.Controls
{
    public enum DataMgtPages
    {
        DataSettings,
        ImportData,
        SetFilter,
        ViewReports,
        SetDefaultLocations
    }
}
