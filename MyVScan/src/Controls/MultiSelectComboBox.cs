/*
 * Drop-down list with a check box per item. ItemsSource holds the items and SelectedItems the
 * checked ones, both keyed by the shown text; Text joins the checked keys with commas. Unticking
 * the last checked item is refused and raises OnSelectTextChanged.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace MyVScan.Controls
{
    public class MultiSelectComboBox : UserControl
    {
        public delegate void SelectTextChangedHandler();
        public event SelectTextChangedHandler OnSelectTextChanged;

        private readonly ComboBox _combo = new ComboBox { IsEditable = true, IsReadOnly = true, HorizontalContentAlignment = HorizontalAlignment.Stretch };
        private Dictionary<string, object> _itemsSource = new Dictionary<string, object>();
        private Dictionary<string, object> _selectedItems = new Dictionary<string, object>();

        public MultiSelectComboBox()
        {
            // The check boxes take the clicks; a selection made with the keyboard is undone so the
            // box keeps showing Text.
            _combo.SelectionChanged += (s, e) => { if (_combo.SelectedIndex != -1) { _combo.SelectedIndex = -1; _combo.Text = Text; } };
            Content = _combo;
        }

        public Dictionary<string, object> ItemsSource
        {
            get { return _itemsSource; }
            set { _itemsSource = value; SetComboBoxUI(); }
        }

        public Dictionary<string, object> SelectedItems
        {
            get { return _selectedItems; }
            set { _selectedItems = value; SetComboBoxUI(); }
        }

        public string Text
        {
            get { return string.Join(",", _selectedItems.Keys); }
        }

        /// <summary>
        /// Rebuilds the check boxes from ItemsSource, ticking those in SelectedItems.
        /// </summary>
        public void SetComboBoxUI()
        {
            _combo.Items.Clear();
            foreach (KeyValuePair<string, object> item in _itemsSource)
            {
                var chk = new CheckBox { Content = item.Key, Tag = item, IsChecked = _selectedItems.ContainsKey(item.Key) };
                chk.Click += CheckBox_Click;
                _combo.Items.Add(chk);
            }
            _combo.Text = Text;
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            var chk = (CheckBox)sender;
            var item = (KeyValuePair<string, object>)chk.Tag;
            if (chk.IsChecked == true)
            {
                _selectedItems[item.Key] = item.Value;
            }
            else if (_selectedItems.Count == 1 && _selectedItems.ContainsKey(item.Key))
            {
                chk.IsChecked = true;
                if (OnSelectTextChanged != null)
                    OnSelectTextChanged();
            }
            else
            {
                _selectedItems.Remove(item.Key);
            }
            _combo.Text = Text;
        }
    }
}
