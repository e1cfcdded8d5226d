/*
 * Fills two named row groups of a FlowDocument that must already exist: "vScanSer" gets a single
 * unstyled row, and "FrequencyDetails" gets seven styled cells per frequency entry. The three flag
 * columns are live CheckBox controls hosted in InlineUIContainers. Rows are only appended, never
 * cleared, so calling Render twice on the same document duplicates every row. A missing row group
 * makes FindName plus `as` yield null, and adding rows to it throws.
 */
using libxl;
using MyVScan.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace MyVScan.Controls
{
    class RenderFrequency
    {
        /// <summary>
        /// data must be a ConfigDataVM, or the casts below throw InvalidCastException. A null serNo
        /// concatenates as empty, leaving only the prefix text.
        /// </summary>
        public void Render(FlowDocument doc, object data, string serNo)
        {
            var gpVscanSer = doc.FindName("vScanSer") as TableRowGroup;
            TableRow trow = new TableRow();
            TableCell cellVscanSerValue = new TableCell(new Paragraph(new Run("vScan Ser#: " + serNo)));
            trow.Cells.Add(cellVscanSerValue);

            gpVscanSer.Rows.Add(trow);

            TableRowGroup gp = doc.FindName("FrequencyDetails") as TableRowGroup;
            // If the document lacks "BorderedCell", this is null and every cell is left unstyled
            // rather than failing.
            var cellStyle = doc.Resources["BorderedCell"] as Style;
            // FindResource throws if "DefaultChk" is missing from application resources, so that
            // key is a hard requirement.
            var chkStyle = App.Current.FindResource("DefaultChk") as Style;
            foreach (FrequencyItem item in ((ConfigDataVM)data).CfgData.frequencyConfig)
            {
                var tRow = new TableRow();
                var cell = new TableCell(new Paragraph(new Run(item.ModeText)));
                cell.Style = cellStyle;
                tRow.Cells.Add(cell);

                cell = new TableCell(new Paragraph(new Run(item.Label)));
                cell.Style = cellStyle;
                tRow.Cells.Add(cell);

                cell = new TableCell(new Paragraph(new Run(item.FrequencyValueText)));
                cell.Style = cellStyle;
                tRow.Cells.Add(cell);


                // A TableCell only holds blocks and a Paragraph only holds inlines, so each
                // CheckBox must be wrapped in an InlineUIContainer inside a Paragraph.
                InlineUIContainer admitCheckBox = new InlineUIContainer();
                var chkAdmit = new CheckBox();
                chkAdmit.Style = chkStyle;
                chkAdmit.IsChecked = item.OnLocator;
                admitCheckBox.Child = chkAdmit;
                cell = new TableCell(new Paragraph() { Inlines = { admitCheckBox } });
                cell.Style = cellStyle;
                tRow.Cells.Add(cell);

                InlineUIContainer sonde = new InlineUIContainer();
                var chkSonde = new CheckBox();
                chkSonde.Style = chkStyle;
                chkSonde.IsChecked = item.Sonde;
                sonde.Child = chkSonde;
                cell = new TableCell(new Paragraph() { Inlines = { sonde } });
                cell.Style = cellStyle;
                tRow.Cells.Add(cell);

                InlineUIContainer depth = new InlineUIContainer();
                var chkdepth = new CheckBox();
                chkdepth.Style = chkStyle;
                chkdepth.IsChecked = item.ShowDepthCurrent;
                depth.Child = chkdepth;
                cell = new TableCell(new Paragraph() { Inlines = { depth } });
                cell.Style = cellStyle;
                tRow.Cells.Add(cell);

                cell = new TableCell(new Paragraph(new Run(item.BandwidthText)));
                cell.Style = cellStyle;
                tRow.Cells.Add(cell);
                gp.Rows.Add(tRow);

            }

            // Padding starts at the entry count, so 7 entries add 13 blank rows (i = 7 through
            // 19). With 20 or more entries the loop never runs, and the table is simply longer.
            for (int i = ((ConfigDataVM)data).CfgData.frequencyConfig.Count; i < 20; i++)
            {
                // Each blank row carries seven bordered cells, matching the data rows' columns so
                // the grid lines stay continuous.
                var tRow = new TableRow();
                var cell = new TableCell(new Paragraph(new Run()));
                cell.Style = cellStyle;
                tRow.Cells.Add(cell);

                cell = new TableCell(new Paragraph(new Run()));
                cell.Style = cellStyle;
                tRow.Cells.Add(cell);

                cell = new TableCell(new Paragraph(new Run()));
                cell.Style = cellStyle;
                tRow.Cells.Add(cell);

                cell = new TableCell(new Paragraph(new Run()));
                cell.Style = cellStyle;
                tRow.Cells.Add(cell);

                cell = new TableCell(new Paragraph(new Run()));
                cell.Style = cellStyle;
                tRow.Cells.Add(cell);

                cell = new TableCell(new Paragraph(new Run()));
                cell.Style = cellStyle;
                tRow.Cells.Add(cell);

                cell = new TableCell(new Paragraph(new Run()));
                cell.Style = cellStyle;
                tRow.Cells.Add(cell);

                gp.Rows.Add(tRow);
            }
        }

    }
}
