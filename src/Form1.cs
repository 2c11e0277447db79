/*
 * Lists the serial ports at start-up and runs one firmware update per Update click. After checking
 * that the chosen file exists, it opens the port and a log, then sends the WiCED initialize,
 * version and firmware-update frames in that order. Only if the module reports its version and
 * accepts the update does it hand the same open port to YModem to send the file. Every early
 * return still passes through the finally block, which closes the port and the log and re-enables
 * the button.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace BCD536HP_Wifi_Updater
{
    public partial class Form1 : Form
    {
        public Form1()
        {
            InitializeComponent();
            comboBoxPort.Items.AddRange(System.IO.Ports.SerialPort.GetPortNames());
        }

        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                textBoxFile.Text = openFileDialog1.FileName;
            }
        }

        private void buttonUpdate_Click(object sender, EventArgs e)
        {
            if (!File.Exists(textBoxFile.Text))
            {
                toolStripStatusLabel1.Text = "Choose a firmware file first.";
                return;
            }
            // TransferFile pumps the UI with Application.DoEvents, so a second click must not re-enter.
            buttonUpdate.Enabled = false;
            try
            {
                serialPort1.PortName = comboBoxPort.Text;
                serialPort1.Open();
                // The name is the current time's default string, which can hold '/', ':' and
                // spaces; the rule test expects Logging to turn each of these into '_'.
                Logging.Open(Path.Combine(Application.StartupPath, "Log"), DateTime.Now.ToString() + ".log");
                WiCED wiced = new WiCED(serialPort1);
                wiced.InitializeCommand();
                ushort version;
                byte[] model_name;
                if (!wiced.GetVersionCommand(out version, out model_name))
                {
                    toolStripStatusLabel1.Text = "The module's version could not be read.";
                    return;
                }
                labelVersion.Text = "0x" + version.ToString("X4");
                // The model name arrives NUL-padded, so trailing zeros are trimmed before display.
                labelModel.Text = Encoding.ASCII.GetString(model_name).TrimEnd('\0');
                if (!wiced.FirmwareUpdateCommand(model_name))
                {
                    toolStripStatusLabel1.Text = "The module refused the update.";
                    return;
                }
                YModem ymodem = new YModem(serialPort1);
                try
                {
                    ymodem.TransferFile(textBoxFile.Text, toolStripProgressBar1);
                }
                catch (Exception ex)
                {
                    // A failed transfer sends a cancel so the module stops waiting for blocks;
                    // errors outside the transfer, such as a port that cannot be opened, reach the
                    // outer catch without one.
                    ymodem.SendCancel();
                    toolStripStatusLabel1.Text = "Update failed: " + ex.Message;
                    return;
                }
                toolStripProgressBar1.Value = 100;
                toolStripStatusLabel1.Text = "Update completed.";
            }
            catch (Exception ex)
            {
                toolStripStatusLabel1.Text = ex.Message;
            }
            finally
            {
                serialPort1.Close();
                Logging.Close();
                buttonUpdate.Enabled = true;
            }
        }
    }
}
