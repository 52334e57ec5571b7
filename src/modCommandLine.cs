/*
 * Turns an argument such as "0,3" into a zero-based command index and a one-based tool number,
 * selects both on the main form and sends the command.
 */
using System;
using ToolChange.My.Resources;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
namespace ToolChange
{
	internal static class modCommandLine
	{
		public static void handleCommandline(string cmdline)
		{
			string[] a;
			a = cmdline.Split(',');
            System.Windows.Forms.MessageBox.Show(cmdline);
            
            ToolChange.My.MyProject.Forms.frmMain.cboCommand.SelectedIndex = Conversions.ToInteger(a[0]);
            
			if (a.Length > 1)
			{
				// The tool must lie between 1 and the item count: with 8 tools, "0,3" selects
				// index 2, while "0,9" sends nothing.
				if (Conversions.ToDouble(a[1]) < ToolChange.My.MyProject.Forms.frmMain.cboToolNo.Items.Count + 1 && Conversions.ToDouble(a[1]) > 0)
				{
	                ToolChange.My.MyProject.Forms.frmMain.cboToolNo.SelectedIndex = (int)Math.Round(Conversions.ToDouble(a[1]) - 1);
	                ToolChange.My.MyProject.Forms.frmMain.SendCommand();
				}
			}
			else
			{
				
                ToolChange.My.MyProject.Forms.frmMain.SendCommand();
			}
			
		}
	}
}
