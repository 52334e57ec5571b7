/*
 * Starts the Windows Forms program through the Visual Basic application framework. Main runs a
 * MyApplication, and its OnCreateMainForm takes frmMain from the MyForms holder as the main form.
 * Both holders are built on first read and kept in static fields, so every later caller gets the
 * same instance.
 */
using System;
using System.Diagnostics;
using Microsoft.VisualBasic.ApplicationServices;
namespace ToolChange.My
{
    internal static class MyProject
    {
        private static MyApplication m_AppObjectProvider;
        private static MyForms m_MyFormsObjectProvider;

        internal static MyApplication Application
        {
            [DebuggerHidden()]
            get
            {
                if (m_AppObjectProvider == null)
                    m_AppObjectProvider = new MyApplication();
                return m_AppObjectProvider;
            }
        }

        internal static MyForms Forms
        {
            [DebuggerHidden()]
            get
            {
                if (m_MyFormsObjectProvider == null)
                    m_MyFormsObjectProvider = new MyForms();
                return m_MyFormsObjectProvider;
            }
        }

        internal sealed class MyForms
        {
            private frmMain m_frmMain;

            public frmMain frmMain
            {
                [DebuggerHidden()]
                get
                {
                    // A closed main form is disposed and cannot be shown again, so a new frmMain
                    // is built in its place rather than returning the dead one.
                    if (m_frmMain == null || m_frmMain.IsDisposed)
                        m_frmMain = new frmMain();
                    return m_frmMain;
                }
            }
        }
    }

    internal class MyApplication : WindowsFormsApplicationBase
    {
        [DebuggerStepThrough()]
        public MyApplication() : base(AuthenticationMode.Windows)
        {
            IsSingleInstance = false;
            EnableVisualStyles = true;
            SaveMySettingsOnExit = true;
            // The process ends when frmMain closes, whether or not other forms are still open.
            ShutdownStyle = ShutdownMode.AfterMainFormCloses;
        }

        [DebuggerStepThrough()]
        protected override void OnCreateMainForm()
        {
            // This is the same instance MyProject.Forms.frmMain returns, so code that reaches the
            // window through that property acts on the visible form.
            MainForm = MyProject.Forms.frmMain;
        }

        [STAThread()]
        [DebuggerHidden()]
        internal static void Main(string[] Args)
        {
            // Run passes Args to the framework, which calls OnCreateMainForm and then runs the
            // message loop until shutdown.
            MyProject.Application.Run(Args);
        }
    }
}
