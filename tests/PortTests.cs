/*
 * Tests frmMain against a serial device. Each test opens the other end of the pair at
 * /tmp/toolchanger, drains what has already arrived, drives the form's port and command controls,
 * and checks the exact characters the device receives. StartOnPort saves settings that make the
 * form open /dev/ttyUSB9 while it loads. Device polls for at most about half a second per call.
 */
using System.IO.Ports;
using System.Reflection;
using System.Threading;
using Xunit;
namespace ToolChange.Tests
{
    // Needs the tool changer stand-in: stubs/toolchanger.sh pair, and LD_PRELOAD=stubs/modemlines.so.
    public class PortTests : FormTest
    {
        private const string Port = "/dev/ttyUSB9";
        private readonly SerialPort device = OpenDevice();

        // Opened before FormTest starts, so that a missing stand-in leaves nothing running.
        private static SerialPort OpenDevice()
        {
            var device = new SerialPort("/tmp/toolchanger", 9600);
            device.Open();
            return device;
        }

        public PortTests()
        {
            // Discards anything left over from earlier activity, so the next Device call sees only
            // new traffic.
            Device();
        }

        public override void Dispose()
        {
            // The form, and with it the program's port, closes first while the device end is still
            // open.
            base.Dispose();
            device.Close();
        }

        // What has reached the tool changer since the last call.
        private string Device()
        {
            string got = "";
            // Polls up to 10 times, 50 ms apart. While nothing has arrived it keeps waiting, and
            // once text has come it stops at the first poll with nothing waiting. A frame fully
            // read on the third poll ends the loop there; silence returns "" after ten polls.
            for (int i = 0; i < 10 && (got.Length == 0 || device.BytesToRead > 0); i++)
            {
                Thread.Sleep(50);
                if (device.BytesToRead > 0)
                    got += device.ReadExisting();
            }
            return got;
        }

        private frmMain StartOnPort()
        {
            // Six clips and the test port, so the form opens /dev/ttyUSB9 during Load.
            WriteSettings("<Main><MaxClips>6</MaxClips></Main><Serial><Port>" + Port + "</Port></Serial>");
            return Start();
        }

        [Fact]
        public void StartOpensSavedPortAndSendsClips()
        {
            var form = StartOnPort();
            Assert.True(form.SerialPort1.IsOpen);
            Assert.False(form.cmdinitiatePort.Enabled);
            // Startup sends this frame without any click. With MaxClips 6, its middle character
            // has code 6.
            Assert.Equal("CA\u0006Ae", Device());
        }

        [Fact]
        public void InitiatePortOpensAndSavesIt()
        {
            var form = Start();
            // Drops boxes raised during Start, so only the box from the failed open is counted.
            Boxes.Clear();
            // No device answers on this name, so opening fails with one box and the button stays
            // enabled for another try.
            form.cboPorts.Text = "/dev/ttyUSB8";
            form.cmdinitiatePort.PerformClick();
            Assert.Single(Boxes);
            Assert.False(form.SerialPort1.IsOpen);
            Assert.True(form.cmdinitiatePort.Enabled);
            form.cboPorts.Text = Port;
            form.cmdinitiatePort.PerformClick();
            Assert.True(form.SerialPort1.IsOpen);
            Assert.Equal(9600, form.SerialPort1.BaudRate);
            // A successful open is saved under Serial/Port, which is where StartOnPort's settings
            // put it for the next start.
            Assert.Equal(Port, ReadSetting("Serial/Port"));
            Assert.False(form.cmdinitiatePort.Enabled);
        }

        [Fact]
        public void SendCommandSendsEachCommand()
        {
            var form = StartOnPort();
            // Drains the frame sent at startup.
            Device();
            form.cboToolNo.SelectedIndex = 2;
            // Expected frames for command indexes 0 to 5 with tool index 2 (tool 3). Only the tool
            // change carries the tool, as the character with code 3.
            var sent = new[] { "CT\u0003Ae", "CLe", "CHe", "CSe", "CDe", "CCe" };
            for (int i = 0; i < sent.Length; i++)
            {
                form.cboCommand.SelectedIndex = i;
                form.txtrec.Text = "";
                form.cmdSendCommand.PerformClick();
                Assert.Equal(sent[i], Device());
                // txtrec is cleared before each send, so this text is only this command's echo,
                // which names tool 3 for every command.
                Assert.Equal("Sent command: 3", form.txtrec.Text);
            }
            Boxes.Clear();
            form.cboCommand.SelectedIndex = 0;
            // A non-numeric tool shows one box, raises no ThreadException and sends nothing to the
            // device.
            form.cboToolNo.Text = "abc";
            form.cmdSendCommand.PerformClick();
            Assert.Empty(Errors);
            Assert.Single(Boxes);
            Assert.Equal("", Device());
        }

        [Fact]
        public void ClosePortClosesIt()
        {
            var form = StartOnPort();
            form.cmdClosePort.PerformClick();
            Assert.False(form.SerialPort1.IsOpen);
            Assert.True(form.cmdinitiatePort.Enabled);
        }

        [Fact]
        public void CommandLineSendsOnOpenPort()
        {
            StartOnPort();
            Device();
            // "0,4" sends the tool change for tool 4, and "2" alone sends the Home frame with no
            // tool.
            modCommandLine.handleCommandline("0,4");
            Assert.Equal("CT\u0004Ae", Device());
            modCommandLine.handleCommandline("2");
            Assert.Equal("CHe", Device());
        }

        [Fact]
        public void ReceivedTextIsAppended()
        {
            var form = StartOnPort();
            form.txtrec.Text = "Sent command: 1";
            // The sleep lets the bytes reach the form's port before the handler reads them.
            device.Write("OK 1");
            Thread.Sleep(100);
            // Mono's SerialPort does not raise DataReceived itself.
            typeof(SerialPort).GetMethod("OnDataReceived", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(SerialDataReceivedEventArgs) }, null)
                .Invoke(form.SerialPort1, new[] { typeof(SerialDataReceivedEventArgs).GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(SerialData) }, null).Invoke(new object[] { SerialData.Chars }) });
            // Received text is appended to what txtrec already held, with no separator.
            Assert.Equal("Sent command: 1OK 1", form.txtrec.Text);
        }
    }
}
