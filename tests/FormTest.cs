/*
 * Base class for the form tests. The constructor saves and removes the settings file, polls for
 * message boxes every 20 ms, and records exceptions that reach Application.ThreadException. Start
 * shows frmMain through the same holder the program uses. Dispose closes the form and restores the
 * saved file. Tests run one at a time because they share the settings file, the static form holder
 * and that application-wide event.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ToolChange.My;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ToolChange.Tests
{
    // Shows frmMain as the program does, closes each message box it opens (keeping its text),
    // keeps the exceptions that reach Application.ThreadException, and puts Settings.xml back.
    public abstract class FormTest : IDisposable
    {
        /// <summary>
        /// Text of each box the timer closed, in the order the boxes were found.
        /// </summary>
        protected readonly List<string> Boxes = new List<string>();
        protected readonly List<Exception> Errors = new List<Exception>();
        private readonly string saved;
        /// <summary>
        /// A Windows Forms timer ticks on the UI thread's message loop, so it still fires while a
        /// modal box runs its own loop and can close that box.
        /// </summary>
        private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 20 };
        protected frmMain Form;

        protected FormTest()
        {
            // A null here means no file existed, so Dispose then leaves none behind.
            saved = File.Exists(modSettings.xmlFile) ? File.ReadAllText(modSettings.xmlFile) : null;
            // Each test starts with no settings file, so the program's defaults apply unless the
            // test calls WriteSettings.
            File.Delete(modSettings.xmlFile);
            timer.Tick += (s, e) =>
            {
                // ToList takes a copy first, because closing a box changes Application.OpenForms
                // during the loop.
                foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                {
                    Boxes.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                    box.Close();
                }
            };
            timer.Start();
            Application.ThreadException += OnThreadException;
        }

        private void OnThreadException(object sender, ThreadExceptionEventArgs e)
        {
            Errors.Add(e.Exception);
        }

        protected static void WriteSettings(string xml)
        {
            // The fragment is wrapped in a ToolChange root, which is where ReadSetting paths
            // start.
            File.WriteAllText(modSettings.xmlFile, "<?xml version=\"1.0\"?><ToolChange>" + xml + "</ToolChange>");
        }

        protected static string ReadSetting(string path)
        {
            var doc = new System.Xml.XmlDocument();
            doc.Load(modSettings.xmlFile);
            // The path is relative to the root, for example Serial/Port. A missing node gives
            // null, not an empty string.
            var node = doc.SelectSingleNode("/ToolChange/" + path);
            return node == null ? null : node.InnerText;
        }

        // Starts the window; its Load hands the runner's argument (the tests' dll) to the command line.
        protected frmMain Start()
        {
            Form = MyProject.Forms.frmMain;
            Form.Show();
            Application.DoEvents();
            // Exactly one InvalidCastException must have reached ThreadException during Load.
            // Clearing it leaves each test checking only its own errors.
            Assert.IsType<InvalidCastException>(Errors.Single());
            Errors.Clear();
            return Form;
        }

        public virtual void Dispose()
        {
            // Closing disposes the form, so the next Start gets a fresh frmMain. Anything the form
            // writes while closing is removed by the delete below.
            if (Form != null && !Form.IsDisposed)
                Form.Close();
            timer.Stop();
            Application.ThreadException -= OnThreadException;
            File.Delete(modSettings.xmlFile);
            if (saved != null)
                File.WriteAllText(modSettings.xmlFile, saved);
        }
    }
}
