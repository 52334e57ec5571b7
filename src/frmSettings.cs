/*
 * Fixed-size dialog titled Settings that has no controls or handlers; the constructor only builds
 * the window, and Dispose releases the component container before the base form.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
namespace ToolChange
{
    [DesignerGenerated()]
    public class frmSettings : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;

        [DebuggerNonUserCode()]
        public frmSettings()
        {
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
                // The base call runs in finally so the window is released even if disposing
                // components fails.
                base.Dispose(disposing);
            }
        }

        // NOTE: The following procedure is required by the Windows Form Designer
        // It can be modified using the Windows Form Designer.  
        // Do not modify it using the code editor.
        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            SuspendLayout();
            // 
            // frmSettings
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(16.0f, 31.0f);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(554, 212);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            ImeMode = System.Windows.Forms.ImeMode.NoControl;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frmSettings";
            Text = "Settings";
            ResumeLayout(false);
        }
    }
}
