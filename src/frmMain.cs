/*
 * Main window that lets the user pick a serial port, a command and a tool number, and writes short
 * command strings to that port at 9600 baud. On load it restores the window position and the last
 * port from modSettings, fills the lists, opens the port, announces the tool count to the device
 * and then passes the first command-line argument to modCommandLine. Bytes arriving on the port
 * are appended to txtrec on the UI thread, and disposing the form saves its position and the tool
 * count. SendCommand is public so the command-line path can trigger the same send as the button.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO.Ports;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
namespace ToolChange
{
    [DesignerGenerated()]
    public class frmMain : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Holds the port names found at load; GetPortNames returns a string array, and array
        /// covariance lets the load code pass it to AddRange as object[].
        /// </summary>
        private System.Array myPorts;

        [DebuggerNonUserCode()]
        public frmMain()
        {
            // Load and Disposed are wired here by hand; control events are wired by the property
            // setters below when InitializeComponent assigns each control.
            Load += frmMain_Load;
            Disposed += frmMain_Disposed;
            InitializeComponent();
        }

        // Form overrides dispose to clean up the component list.
        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null)
                    components.Dispose();
            }
            finally
            {
                // The base call sits in finally so the form is released even if disposing the
                // component container throws.
                base.Dispose(disposing);
            }
        }

        // NOTE: The following procedure is required by the Windows Form Designer
        // It can be modified using the Windows Form Designer.  
        // Do not modify it using the code editor.
        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            SerialPort1 = new System.IO.Ports.SerialPort(components);
            cboPorts = new System.Windows.Forms.ComboBox();
            cmdinitiatePort = new System.Windows.Forms.Button();
            txtrec = new System.Windows.Forms.TextBox();
            cboCommand = new System.Windows.Forms.ComboBox();
            cboToolNo = new System.Windows.Forms.ComboBox();
            cmdSendCommand = new System.Windows.Forms.Button();
            Label1 = new System.Windows.Forms.Label();
            Label2 = new System.Windows.Forms.Label();
            cmdClosePort = new System.Windows.Forms.Button();
            SuspendLayout();
            // 
            // SerialPort1
            // 
            SerialPort1.PortName = "COM7";
            // 
            // cboPorts
            // 
            cboPorts.FormattingEnabled = true;
            cboPorts.Location = new System.Drawing.Point(12, 276);
            cboPorts.Name = "cboPorts";
            cboPorts.Size = new System.Drawing.Size(214, 28);
            cboPorts.TabIndex = 2;
            // 
            // cmdinitiatePort
            // 
            cmdinitiatePort.Location = new System.Drawing.Point(12, 314);
            cmdinitiatePort.Name = "cmdinitiatePort";
            cmdinitiatePort.Size = new System.Drawing.Size(212, 39);
            cmdinitiatePort.TabIndex = 3;
            cmdinitiatePort.Text = "Initiate Port";
            cmdinitiatePort.UseVisualStyleBackColor = true;
            // 
            // txtrec
            // 
            txtrec.Location = new System.Drawing.Point(12, 114);
            txtrec.Multiline = true;
            txtrec.Name = "txtrec";
            txtrec.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            txtrec.Size = new System.Drawing.Size(214, 157);
            txtrec.TabIndex = 4;
            // 
            // cboCommand
            // 
            cboCommand.FormattingEnabled = true;
            cboCommand.Location = new System.Drawing.Point(108, 7);
            cboCommand.Name = "cboCommand";
            cboCommand.Size = new System.Drawing.Size(115, 28);
            cboCommand.TabIndex = 5;
            // 
            // cboToolNo
            // 
            cboToolNo.FormattingEnabled = true;
            cboToolNo.Location = new System.Drawing.Point(108, 41);
            cboToolNo.Name = "cboToolNo";
            cboToolNo.Size = new System.Drawing.Size(115, 28);
            cboToolNo.TabIndex = 6;
            // 
            // cmdSendCommand
            // 
            cmdSendCommand.Location = new System.Drawing.Point(12, 75);
            cmdSendCommand.Name = "cmdSendCommand";
            cmdSendCommand.Size = new System.Drawing.Size(211, 33);
            cmdSendCommand.TabIndex = 7;
            cmdSendCommand.Text = "Send Command";
            cmdSendCommand.UseVisualStyleBackColor = true;
            // 
            // Label1
            // 
            Label1.AutoSize = true;
            Label1.Location = new System.Drawing.Point(20, 10);
            Label1.Name = "Label1";
            Label1.Size = new System.Drawing.Size(82, 20);
            Label1.TabIndex = 8;
            Label1.Text = "Command";
            // 
            // Label2
            // 
            Label2.AutoSize = true;
            Label2.Location = new System.Drawing.Point(20, 44);
            Label2.Name = "Label2";
            Label2.Size = new System.Drawing.Size(52, 20);
            Label2.TabIndex = 9;
            Label2.Text = "Tool #";
            // 
            // cmdClosePort
            // 
            cmdClosePort.Location = new System.Drawing.Point(16, 367);
            cmdClosePort.Name = "cmdClosePort";
            cmdClosePort.Size = new System.Drawing.Size(206, 42);
            cmdClosePort.TabIndex = 10;
            cmdClosePort.Text = "Close Port";
            cmdClosePort.UseVisualStyleBackColor = true;
            // 
            // frmMain
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(9.0f, 20.0f);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(237, 421);
            Controls.Add(cmdClosePort);
            Controls.Add(Label2);
            Controls.Add(Label1);
            Controls.Add(cmdSendCommand);
            Controls.Add(cboToolNo);
            Controls.Add(cboCommand);
            Controls.Add(txtrec);
            Controls.Add(cmdinitiatePort);
            Controls.Add(cboPorts);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frmMain";
            Text = "Tool Change";
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Backing field for SerialPort1; the setter below attaches DataReceived, so assignments
        /// should go through the property, not this field.
        /// </summary>
        private System.IO.Ports.SerialPort _SerialPort1;

        internal virtual System.IO.Ports.SerialPort SerialPort1
        {
            [DebuggerNonUserCode()]
            get
            {
                return _SerialPort1;
            }

            // Synchronized locks on the form instance, so two threads cannot swap the port and its
            // handler at the same time.
            [MethodImpl(MethodImplOptions.Synchronized)]
            [DebuggerNonUserCode()]
            set
            {
                // Unhooks the handler from the port being replaced and hooks it to the new one, so
                // only the current port raises SerialPort1_DataReceived; removal works because
                // delegates to the same method on the same instance compare equal.
                var eventHandler = new System.IO.Ports.SerialDataReceivedEventHandler(SerialPort1_DataReceived);
                if (_SerialPort1 != null)
                    _SerialPort1.DataReceived -= eventHandler;
                _SerialPort1 = value;
                if (_SerialPort1 != null)
                    _SerialPort1.DataReceived += eventHandler;
            }
        }

        private System.Windows.Forms.ComboBox _cboPorts;

        internal virtual System.Windows.Forms.ComboBox cboPorts
        {
            [DebuggerNonUserCode()]
            get
            {
                return _cboPorts;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            [DebuggerNonUserCode()]
            set
            {
                _cboPorts = value;
            }
        }

        private System.Windows.Forms.Button _cmdinitiatePort;

        internal virtual System.Windows.Forms.Button cmdinitiatePort
        {
            [DebuggerNonUserCode()]
            get
            {
                return _cmdinitiatePort;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            [DebuggerNonUserCode()]
            set
            {
                // Same swap pattern as SerialPort1: the Click handler follows whichever button is
                // assigned.
                var eventHandler = new EventHandler(cmdinitiatePort_Click);
                if (_cmdinitiatePort != null)
                    _cmdinitiatePort.Click -= eventHandler;
                _cmdinitiatePort = value;
                if (_cmdinitiatePort != null)
                    _cmdinitiatePort.Click += eventHandler;
            }
        }

        private System.Windows.Forms.TextBox _txtrec;

        internal virtual System.Windows.Forms.TextBox txtrec
        {
            [DebuggerNonUserCode()]
            get
            {
                return _txtrec;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            [DebuggerNonUserCode()]
            set
            {
                _txtrec = value;
            }
        }

        private System.Windows.Forms.ComboBox _cboCommand;

        internal virtual System.Windows.Forms.ComboBox cboCommand
        {
            [DebuggerNonUserCode()]
            get
            {
                return _cboCommand;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            [DebuggerNonUserCode()]
            set
            {
                _cboCommand = value;
            }
        }

        private System.Windows.Forms.ComboBox _cboToolNo;

        internal virtual System.Windows.Forms.ComboBox cboToolNo
        {
            [DebuggerNonUserCode()]
            get
            {
                return _cboToolNo;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            [DebuggerNonUserCode()]
            set
            {
                _cboToolNo = value;
            }
        }

        private System.Windows.Forms.Button _cmdSendCommand;

        internal virtual System.Windows.Forms.Button cmdSendCommand
        {
            [DebuggerNonUserCode()]
            get
            {
                return _cmdSendCommand;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            [DebuggerNonUserCode()]
            set
            {
                var eventHandler = new EventHandler(cmdSendCommand_Click);
                if (_cmdSendCommand != null)
                    _cmdSendCommand.Click -= eventHandler;
                _cmdSendCommand = value;
                if (_cmdSendCommand != null)
                    _cmdSendCommand.Click += eventHandler;
            }
        }

        private System.Windows.Forms.Label _Label1;

        internal virtual System.Windows.Forms.Label Label1
        {
            [DebuggerNonUserCode()]
            get
            {
                return _Label1;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            [DebuggerNonUserCode()]
            set
            {
                _Label1 = value;
            }
        }

        private System.Windows.Forms.Label _Label2;

        internal virtual System.Windows.Forms.Label Label2
        {
            [DebuggerNonUserCode()]
            get
            {
                return _Label2;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            [DebuggerNonUserCode()]
            set
            {
                _Label2 = value;
            }
        }

        private System.Windows.Forms.Button _cmdClosePort;

        internal virtual System.Windows.Forms.Button cmdClosePort
        {
            [DebuggerNonUserCode()]
            get
            {
                return _cmdClosePort;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            [DebuggerNonUserCode()]
            set
            {
                var eventHandler = new EventHandler(cmdClosePort_Click);
                if (_cmdClosePort != null)
                    _cmdClosePort.Click -= eventHandler;
                _cmdClosePort = value;
                if (_cmdClosePort != null)
                    _cmdClosePort.Click += eventHandler;
            }
        }

        /// <summary>
        /// Opens SerialPort1 at 9600 baud using the name typed or chosen in cboPorts. The name is
        /// saved only after Open succeeds, and Initiate Port is then disabled, because setting
        /// PortName on an open port throws. Any failure, such as an empty or unknown name or a port
        /// already in use, shows the exception message and leaves the button enabled.
        /// </summary>
        private void initiatePort()
        {
            try
            {
                SerialPort1.PortName = cboPorts.Text;
                SerialPort1.BaudRate = 9600;
                SerialPort1.Open();
                modSettings.XMLWriteSettings("Serial", "Port", cboPorts.Text);
                cmdinitiatePort.Enabled = false;
            }

            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Delegate shape used to re-enter ReceivedText on the UI thread.
        /// </summary>
        public delegate void SetTextCallBack(string text);

        /// <summary>
        /// DataReceived runs on a worker thread, so this method re-queues itself on the form's UI
        /// thread with BeginInvoke and appends there; BeginInvoke does not wait, so the serial
        /// thread is not held up by the UI.
        /// </summary>
        private void ReceivedText(string text)
        {
            if (txtrec.InvokeRequired)
            {
                var d = new SetTextCallBack(ReceivedText);
                BeginInvoke(d, new object[] { text });
            }
            else
                txtrec.AppendText(text);
        }

        /// <summary>
        /// ReadExisting takes only what is buffered at that moment, so one reply may arrive split
        /// across several calls and be appended piece by piece.
        /// </summary>
        private void SerialPort1_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            ReceivedText(SerialPort1.ReadExisting());
        }

        private void cmdinitiatePort_Click(object sender, EventArgs e)
        {
            initiatePort();
        }

        /// <summary>
        /// MaxClips is written as the item count, and load builds the list from that same setting,
        /// so an unchanged list writes back the value it read. The section name "Placments" must
        /// match the one in Settings_Load.
        /// </summary>
        private void frmMain_Disposed(object sender, EventArgs e)
        {
            modSettings.XMLWriteSettings("Placments", Name + "_Top", Conversions.ToString(Top));
            modSettings.XMLWriteSettings("Placments", Name + "_Left", Conversions.ToString(Left));
            modSettings.XMLWriteSettings("Main", "MaxClips", Conversions.ToString(cboToolNo.Items.Count));
        }

        /// <summary>
        /// Order matters: Settings_Load sets cboPorts.Text before initiatePort reads it, and the
        /// tool list must be filled before SelectedIndex is set to 0.
        /// </summary>
        private void frmMain_Load(object sender, EventArgs e)
        {
            Settings_Load();
            myPorts = SerialPort.GetPortNames();
            cboPorts.Items.AddRange((object[])myPorts);
            cboCommand.Items.Add("Tool Change");
            cboCommand.Items.Add("Lower");
            cboCommand.Items.Add("Home");
            cboCommand.Items.Add("Set Home");
            cboCommand.Items.Add("Set Home 2");
            cboCommand.Items.Add("Cycle all");
            int i;
            int endidx;
            // MaxClips defaults to 8 when it is missing; with 8, the loop below adds the integers
            // 1 to 8.
            endidx = Conversions.ToInteger(modSettings.XMLReadSetting("Main", "MaxClips", "8"));
            {
                var forEndV = endidx;
                for (i = 1; i <= forEndV; i++)
                    cboToolNo.Items.Add(i);
            }

            // With MaxClips at 0 or below the list is empty, and this assignment throws.
            cboToolNo.SelectedIndex = 0;
            initiatePort();
            // Sent only when initiatePort opened the port. The count goes out as a single
            // character whose code is the number: with MaxClips 8 the bytes are 'C', 'A',
            // character code 8, 'A', 'e'.
            if (SerialPort1.IsOpen)
                SerialPort1.Write("CA" + Conversions.ToString(Strings.Chr(Conversions.ToInteger(modSettings.XMLReadSetting("Main", "MaxClips", "8")))) + "Ae");
            // args[0] is the program path, so only args[1] is passed on and any further arguments
            // are ignored.
            string[] args;
            args = Environment.GetCommandLineArgs();

            if (args.Length > 1)
                modCommandLine.handleCommandline(args[1]);
        }

        /// <summary>
        /// Conversion.Val reads a leading number and yields 0 for text that is not numeric, so a
        /// damaged setting puts the form at the top-left instead of failing. A stored port that no
        /// longer exists is still placed in cboPorts, and initiatePort then reports the open
        /// failure.
        /// </summary>
        private void Settings_Load()
        {
            Top = (int)Math.Round(Conversion.Val(modSettings.XMLReadSetting("Placments", Name + "_Top", "0")));
            Left = (int)Math.Round(Conversion.Val(modSettings.XMLReadSetting("Placments", Name + "_Left", "0")));
            cboPorts.Text = modSettings.XMLReadSetting("Serial", "Port", "");
        }

        private void cmdSendCommand_Click(object sender, EventArgs e)
        {
            SendCommand();
        }

        /// <summary>
        /// When the port is closed it only shows a message. Otherwise it overwrites txtrec with the
        /// tool number, whatever the command, and then maps the command text to a fixed string.
        /// Only Tool Change carries a value: tool 3 sends 'C', 'T', character code 3, 'A', 'e'.
        /// </summary>
        public void SendCommand()
        {
            if (SerialPort1.IsOpen == false)
                MessageBox.Show("Serial Port Not opened");
            else
            {
                txtrec.Text = "Sent command: " + cboToolNo.Text;
                // Null text is coalesced to an empty string, and text that matches no case sends
                // nothing.
                switch (cboCommand.Text ?? "")
                {
                    case var @case when @case == "Tool Change":
                        {
                            // The try also covers a tool number that is not numeric; that
                            // conversion throws before Write is called, so only the message is
                            // shown.
                            try
                            {
                                SerialPort1.Write("CT" + Conversions.ToString(Strings.Chr(Conversions.ToInteger(cboToolNo.Text))) + "Ae");
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(ex.Message);
                            }
                            break;
                        }

                    case var case1 when case1 == "Lower":
                        {
                            SerialPort1.Write("CLe");
                            break;
                        }

                    case var case2 when case2 == "Home":
                        {
                            SerialPort1.Write("CHe");
                            break;
                        }

                    case var case3 when case3 == "Set Home":
                        {
                            SerialPort1.Write("CSe");
                            break;
                        }

                    case var case4 when case4 == "Set Home 2":
                        {
                            SerialPort1.Write("CDe");
                            break;
                        }

                    case var case5 when case5 == "Cycle all":
                        {
                            SerialPort1.Write("CCe");
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Re-enabling Initiate Port allows the same or another port to be opened again.
        /// </summary>
        private void cmdClosePort_Click(object sender, EventArgs e)
        {
            SerialPort1.Close();
            cmdinitiatePort.Enabled = true;
        }
    }
}
