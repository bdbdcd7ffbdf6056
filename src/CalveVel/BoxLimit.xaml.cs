/*
 * Shows and edits a queue limit that the server stores for this machine, keyed by the first
 * dot-separated part of the machine name. The field i holds the last loaded limit. The up and down
 * buttons step it by one, and Enter in the text box sends the typed number. Each change is
 * followed by LoadLimitQueue, so the box and i show what the server now holds.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CalveVel.Peldevio;
using SharedClass;
using SharedClass.MivoLio;
using System.Text.RegularExpressions;

namespace CalveVel
{
    /// <summary>
    /// Interaction logic for BoxLimit.xaml
    /// </summary>
    public partial class BoxLimit : UserControl
    {
        private SharedConnectData conn = new SharedConnectData();
        private int i;

        SharedClientService clientServices = new SharedClientService();
        /// <summary>
        /// Only element 0 is used, so a name like "PC01.ward" gives the key "PC01"; a name without
        /// dots is used whole.
        /// </summary>
        string[] ComputerName = System.Environment.MachineName.Split('.');
        public BoxLimit()
        {
            InitializeComponent();
            LoadLimitQueue();
        }

        private void UpBtn_Click(object sender, RoutedEventArgs e)
        {
            i += 1;
            clientServices.UpdateLimitQueue(ComputerName[0].ToString(), i);
            LoadLimitQueue();
        }

        private void DownBtn_Click(object sender, RoutedEventArgs e)
        {
            i -= 1;
            clientServices.UpdateLimitQueue(ComputerName[0].ToString(), i);
            LoadLimitQueue();
        }

        protected void LoadLimitQueue()
        {
            // Replaces clientServices with the record fetched for this machine; later
            // UpdateLimitQueue calls go through that returned instance.
            clientServices = clientServices.GetSharedClientServiceByComputerName(ComputerName[0].ToString());
            LimtQ.Text = clientServices.LimitQueue;
            // If LimitQueue is not a whole number, TryParse sets i to 0, so the next Up click
            // sends 1.
            int.TryParse(clientServices.LimitQueue, out i);
            
        }

        private void LimtQ_KeyDown(object sender, KeyEventArgs e)
        {
            int limit;
            if (e.Key == Key.Return && int.TryParse(LimtQ.Text, out limit))
            {
                clientServices.UpdateLimitQueue(ComputerName[0].ToString(), limit);
                LoadLimitQueue();
            }
        }

        private void LimtQ_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Marks the input as handled, which blocks it, whenever it holds any character outside
            // 0-9, so a minus sign cannot be typed.
            Regex regex = new Regex("[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }
    }
}
