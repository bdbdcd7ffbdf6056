/*
 * When the window opens, it checks whether the database connection works and reports the outcome
 * in a message box: "TRUE" on success, or a fixed Thai message otherwise. If the check throws, the
 * full exception text is written to the log and its message is shown.
 */
using CalveVel.Peldevio;
using SharedClass;
using System;
using System.Windows;
using System.Windows.Controls;

namespace CalveVel
{
    /// <summary>
    /// Interaction logic for connect.xaml
    /// </summary>
    public partial class connect : Window
    {
        private CalveVel.Peldevio.ConnectData connectData = new CalveVel.Peldevio.ConnectData();

        public connect()
        {
            InitializeComponent();
            try
            {
                if (connectData.CheckDBPeldevioConn())
                {
                    MessageBox.Show("TRUE");
                }
                else
                {
                    MessageBox.Show("ไม่สามารถติดต่อ SERVER ได้");
                }
            }
            catch (Exception ex)
            {
                connectData.WriteLog(ex.ToString());
                MessageBox.Show(ex.Message);
            }
        }
    }
}
