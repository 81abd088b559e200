using System;

namespace WallpaperSelectorExample
{
	/// <summary>
	/// Does the host's part for UserControl1: shows it on a form and, when the form closes, writes
	/// each checked file to standard output, one path a line.
	/// </summary>
	public class Program
	{
		[STAThread]
		static void Main()
		{
			WallpaperSelector.UserControl1 ucSelector = new WallpaperSelector.UserControl1();
			ucSelector.Dock = System.Windows.Forms.DockStyle.Fill;

			System.Windows.Forms.Form frmMain = new System.Windows.Forms.Form();
			frmMain.Text = "Wallpaper Selector";
			frmMain.ClientSize = ucSelector.Size;
			frmMain.Controls.Add(ucSelector);
			frmMain.FormClosed += delegate
			{
				foreach (object objFile in ucSelector.clbFiles.CheckedItems)
					System.Console.WriteLine(objFile.ToString());
			};

			System.Windows.Forms.Application.Run(frmMain);
		}
	}
}
