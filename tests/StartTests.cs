/*
 * Tests what frmMain loads from and writes to the settings file, the settings reader and writer on
 * their own, and how the Send button and command line behave with no open port. Tests that write
 * no settings run with no file at all, so the values they see are the program's defaults.
 */
using System.IO;
using System.Linq;
using Xunit;
namespace ToolChange.Tests
{
    public class StartTests : FormTest
    {
        [Fact]
        public void StartLoadsCommandsToolsPlaceAndPort()
        {
            // The section name Placments must be spelled the same way the form reads it.
            WriteSettings("<Main><MaxClips>5</MaxClips></Main><Placments><frmMain_Top>120</frmMain_Top><frmMain_Left>140</frmMain_Left></Placments><Serial><Port>/dev/ttyUSB8</Port></Serial>");
            var form = Start();
            Assert.Equal(new[] { "Tool Change", "Lower", "Home", "Set Home", "Set Home 2", "Cycle all" }, form.cboCommand.Items.Cast<string>());
            // MaxClips 5 fills the tool list with the ints 1 to 5 and selects the first.
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, form.cboToolNo.Items.Cast<int>());
            Assert.Equal("1", form.cboToolNo.Text);
            Assert.Equal(120, form.Top);
            Assert.Equal(140, form.Left);
            Assert.Equal("/dev/ttyUSB8", form.cboPorts.Text);
            // No device answers on /dev/ttyUSB8, so the saved port is shown but stays closed and
            // the button stays enabled.
            Assert.False(form.SerialPort1.IsOpen);
            Assert.True(form.cmdinitiatePort.Enabled);
        }

        [Fact]
        public void ClosingWritesPlaceAndClips()
        {
            var form = Start();
            // With no settings file the form uses 8 clips, and closing writes that 8 back.
            Assert.Equal(8, form.cboToolNo.Items.Count);
            form.Top = 30;
            form.Left = 40;
            // Closing saves the position and clip count. Dispose then skips Close because this
            // form is already closed.
            form.Close();
            Assert.Equal("30", ReadSetting("Placments/frmMain_Top"));
            Assert.Equal("40", ReadSetting("Placments/frmMain_Left"));
            Assert.Equal("8", ReadSetting("Main/MaxClips"));
        }

        [Fact]
        public void SettingsFileRules()
        {
            // A missing key returns its default and also stores it, except an empty default, which
            // is returned but leaves no node.
            Assert.Equal("7", modSettings.XMLReadSetting("Main", "MaxClips", "7"));
            Assert.Equal("7", ReadSetting("Main/MaxClips"));
            Assert.Equal("", modSettings.XMLReadSetting("Serial", "Port", ""));
            Assert.Null(ReadSetting("Serial/Port"));
            modSettings.XMLWriteSettings("Placments", "frmMain_Top", "5");
            modSettings.XMLWriteSettings("Placments", "frmMain_Left", "6");
            modSettings.XMLWriteSettings("Main", "MaxClips", "9");
            Assert.Equal("5", modSettings.XMLReadSetting("Placments", "frmMain_Top", "0"));
            Assert.Equal("6", modSettings.XMLReadSetting("Placments", "frmMain_Left", "0"));
            Assert.Equal("9", modSettings.XMLReadSetting("Main", "MaxClips", "8"));
            // Writing an empty value and then a real one leaves the real one stored.
            modSettings.XMLWriteSettings("Serial", "Port", "");
            modSettings.XMLWriteSettings("Serial", "Port", "/dev/ttyUSB9");
            Assert.Equal("/dev/ttyUSB9", ReadSetting("Serial/Port"));
        }

        [Fact]
        public void SendCommandWithPortClosedSaysSo()
        {
            var form = Start();
            Boxes.Clear();
            form.cboCommand.SelectedIndex = 0;
            form.cmdSendCommand.PerformClick();
            Assert.Equal(new[] { "Serial Port Not opened" }, Boxes);
        }

        [Fact]
        public void CommandLineSelectsCommandAndTool()
        {
            var form = Start();
            Boxes.Clear();
            // The command line shows its argument in a box, selects command 1 (Lower) and tool 3,
            // then tries to send and gets the closed-port box.
            modCommandLine.handleCommandline("1,3");
            Assert.Equal("Lower", form.cboCommand.Text);
            Assert.Equal("3", form.cboToolNo.Text);
            Assert.Equal(new[] { "1,3", "Serial Port Not opened" }, Boxes);
            Boxes.Clear();
            // Tool 9 is not in the default list of 8, so the tool stays 3 and no send box follows.
            modCommandLine.handleCommandline("0,9");
            Assert.Equal("3", form.cboToolNo.Text);
            Assert.Equal(new[] { "0,9" }, Boxes);
        }
    }
}
