/*
 * Code-behind for a test user control whose handlers exercise common WPF controls: a button
 * caption change, a progress bar, a password echo, a list view filled with sample items, tab
 * cycling and a combo box selection readout.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace sytazo.gui.wpf
{
    /// <summary>
    /// Interaction logic for WPFTestScreen.xaml
    /// </summary>
    public partial class WPFTestScreen : UserControl
    {
        /// <summary>
        /// Sample row type that populateListView adds to lvUsers.
        /// </summary>
        class MyItem
        {
            public string UserName { get; set; }
            public int Age { get; set; }
        }

        public WPFTestScreen()
        {
            InitializeComponent();
        }

        private void myButton1_Click(object sender, RoutedEventArgs e)
        {
            myButton1.Content = "Test2";
        }

        #region ProgressBar
        private void AddOne(object sender, System.Windows.RoutedEventArgs e)
        {
            // Each click adds five to the bar's value, and the ProgressBar coerces the value so it
            // never goes past its Maximum.
            Progress.Value += 5;
        }

        private void UpdateTextBlock(object sender, System.Windows.RoutedEventArgs e)
        {
            // Copies the password box's contents into a visible text block.
            visiblePwd.Text = inputPasswordBox.Password;
        }
        #endregion

        #region ListView
        private void populateListView(object sender, System.Windows.RoutedEventArgs e)
        {
            // Each call adds both items again, so repeated clicks duplicate the rows.
            lvUsers.Items.Add(new MyItem() { UserName = "David", Age = 20 });
            lvUsers.Items.Add(new MyItem() { UserName = "John", Age = 32 });
        }
        #endregion

        #region TabControl
        private void OpenNext(object sender, System.Windows.RoutedEventArgs e)
        {
            int nextIndex = (MyTabControl.SelectedIndex) + 1;
            // Wraps back to the first tab: with three tabs, index 2 becomes 3, which is reset to
            // 0.
            if (nextIndex >= MyTabControl.Items.Count)
                nextIndex = 0;
            MyTabControl.SelectedIndex = nextIndex;
        }
        #endregion

        #region Combo
        private void UpdateSelectedCombo(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // The text is taken from the item at the selected index, through that item's ToString.
            selectedCombo.Text = Combobox1.Items[Combobox1.SelectedIndex].ToString();
        }
        #endregion
    }
}
