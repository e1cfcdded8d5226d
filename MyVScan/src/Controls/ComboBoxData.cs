/*
 * The items of a MultiSelectComboBox and the ones selected, each keyed by its shown text.
 */
using System.Collections.Generic;

namespace MyVScan.Controls
{
    public class ComboBoxData
    {
        public Dictionary<string, object> Items { get; private set; }
        public Dictionary<string, object> SelectedItems { get; private set; }

        public ComboBoxData()
        {
            Items = new Dictionary<string, object>();
            SelectedItems = new Dictionary<string, object>();
        }
    }
}
