using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WallpaperSelector.Tests
{
	/// <summary>
	/// Each test puts a real UserControl1 on a shown Form, as a host program does, and drives it
	/// through its own buttons, list and preview. Modal dialogs are answered from a Forms Timer.
	/// </summary>
	public class UserControl1Tests : System.IDisposable
	{
		private System.Windows.Forms.Form frmHost;
		private UserControl1 ucSelector;
		private string strDir;

		public UserControl1Tests()
		{
			strDir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "WallpaperSelectorTests" + System.Guid.NewGuid().ToString("N"));
			ucSelector = new UserControl1();
			ucSelector.Dock = System.Windows.Forms.DockStyle.Fill;
			frmHost = new System.Windows.Forms.Form();
			frmHost.ClientSize = new System.Drawing.Size(408, 232);
			frmHost.Controls.Add(ucSelector);
			frmHost.Show();
			System.Windows.Forms.Application.DoEvents();
		}

		public void Dispose()
		{
			frmHost.Close();
			frmHost.Dispose();
			if (System.IO.Directory.Exists(strDir))
				System.IO.Directory.Delete(strDir, true);
		}

		private T Find<T>(string strName) where T : System.Windows.Forms.Control
		{
			return (T)ucSelector.Controls.Find(strName, true)[0];
		}

		/// <summary>
		/// Reads a private field, for the dialogs that nothing public reaches.
		/// </summary>
		private T Field<T>(string strName)
		{
			return (T)typeof(UserControl1).GetField(strName, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(ucSelector);
		}

		/// <summary>
		/// Writes a red 200x100 picture in the given format and returns its path.
		/// </summary>
		private string Picture(string strName, System.Drawing.Imaging.ImageFormat objFormat)
		{
			string strPath = System.IO.Path.Combine(strDir, strName);
			System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(strPath));
			using (System.Drawing.Bitmap objBitmap = new System.Drawing.Bitmap(200, 100))
			{
				using (System.Drawing.Graphics objGraphics = System.Drawing.Graphics.FromImage(objBitmap))
					objGraphics.Clear(System.Drawing.Color.Red);
				objBitmap.Save(strPath, objFormat);
			}
			return strPath;
		}

		/// <summary>
		/// Clicks a button of the control; the dialog that it opens is answered as a user would:
		/// strFileName typed into the dialog's file-name box (if given), then strButton pressed.
		/// The answer waits a second, as a user does while the dialog lists the folder: Mono's file
		/// dialog deadlocks if it is closed while it still draws the thumbnails of listed pictures.
		/// </summary>
		private void Click(string strControl, string strFileName, string strButton)
		{
			System.Windows.Forms.Timer objTimer = new System.Windows.Forms.Timer();
			int intTicks = 0;
			objTimer.Interval = 100;
			objTimer.Tick += delegate
			{
				System.Windows.Forms.Form frmDialog = null;
				foreach (System.Windows.Forms.Form frmOpen in System.Windows.Forms.Application.OpenForms)
					if (frmOpen != frmHost) frmDialog = frmOpen;
				if ((frmDialog == null) || (++intTicks < 10)) return;
				objTimer.Stop();
				foreach (System.Windows.Forms.Control objControl in frmDialog.Controls)
				{
					System.Windows.Forms.ComboBox cboName = objControl as System.Windows.Forms.ComboBox;
					if ((strFileName != null) && (cboName != null) && (cboName.DropDownStyle == System.Windows.Forms.ComboBoxStyle.DropDown))
						cboName.Text = strFileName;
				}
				foreach (System.Windows.Forms.Control objControl in frmDialog.Controls)
					if ((objControl is System.Windows.Forms.Button) && (objControl.Text == strButton))
					{
						((System.Windows.Forms.Button)objControl).PerformClick();
						break;
					}
			};
			objTimer.Start();
			Find<System.Windows.Forms.Button>(strControl).PerformClick();
			objTimer.Dispose();
		}

		/// <summary>
		/// Lists one picture and selects it, as a click on it does, then lets the preview paint.
		/// </summary>
		private System.Windows.Forms.PictureBox Select(string strPath)
		{
			ucSelector.clbFiles.SelectedIndex = ucSelector.clbFiles.Items.Add(strPath, System.Windows.Forms.CheckState.Checked);
			System.Windows.Forms.PictureBox imgPreview = Find<System.Windows.Forms.PictureBox>("imgPreview");
			imgPreview.Refresh();
			System.Windows.Forms.Application.DoEvents();
			return imgPreview;
		}

		private static System.Drawing.Color ScreenPixel(System.Windows.Forms.Control objControl, int x, int y)
		{
			using (System.Drawing.Bitmap objShot = new System.Drawing.Bitmap(1, 1))
			{
				using (System.Drawing.Graphics objGraphics = System.Drawing.Graphics.FromImage(objShot))
					objGraphics.CopyFromScreen(objControl.PointToScreen(new System.Drawing.Point(x, y)), System.Drawing.Point.Empty, new System.Drawing.Size(1, 1));
				return objShot.GetPixel(0, 0);
			}
		}

		[Fact]
		public void AddFilesAddsChosenFilesCheckedAgainOnRepeatAndNothingOnCancel()
		{
			string strA = Picture("a.jpg", System.Drawing.Imaging.ImageFormat.Jpeg);
			string strB = Picture("b.jpg", System.Drawing.Imaging.ImageFormat.Jpeg);
			Field<System.Windows.Forms.OpenFileDialog>("ofdFileSelector").InitialDirectory = strDir;

			Click("cmdFileSelect", "\"" + strA + "\" \"" + strB + "\"", "Open");
			Assert.Equal(new object[] { strA, strB }, new System.Collections.ArrayList(ucSelector.clbFiles.CheckedItems).ToArray());

			// The host reads the selection from the public list.
			ucSelector.clbFiles.SetItemChecked(1, false);
			Assert.Equal(new object[] { strA }, new System.Collections.ArrayList(ucSelector.clbFiles.CheckedItems).ToArray());

			Click("cmdFileSelect", strA, "Open");
			Click("cmdFileSelect", strB, "Cancel");

			Assert.Equal(new object[] { strA, strB, strA }, new System.Collections.ArrayList(ucSelector.clbFiles.Items).ToArray());
			Assert.Equal(System.Windows.Forms.CheckState.Checked, ucSelector.clbFiles.GetItemCheckState(2));
		}

		[Fact]
		public void AddDirAddsEveryPictureInTheTreeChecked()
		{
			string[] strPictures = new string[]
			{
				Picture("A.JPG", System.Drawing.Imaging.ImageFormat.Jpeg),
				Picture(System.IO.Path.Combine("sub", "b.gif"), System.Drawing.Imaging.ImageFormat.Gif),
				Picture(System.IO.Path.Combine("sub", "c.bmp"), System.Drawing.Imaging.ImageFormat.Bmp),
				Picture(System.IO.Path.Combine("sub", "d.jpeg"), System.Drawing.Imaging.ImageFormat.Jpeg)
			};
			System.IO.File.WriteAllText(System.IO.Path.Combine(strDir, "notes.txt"), "not a picture");
			System.IO.Directory.CreateDirectory(System.IO.Path.Combine(strDir, "empty"));
			Field<System.Windows.Forms.FolderBrowserDialog>("folderBrowserDialog1").SelectedPath = strDir;

			Click("cmdAddDir", null, "OK");

			string[] strListed = new string[ucSelector.clbFiles.CheckedItems.Count];
			ucSelector.clbFiles.CheckedItems.CopyTo(strListed, 0);
			System.Array.Sort(strListed);
			System.Array.Sort(strPictures);
			Assert.Equal(strPictures, strListed);
			Assert.Equal(strPictures.Length, ucSelector.clbFiles.Items.Count);
		}

		[Fact]
		public void PreviewShowsABmpLetterboxedInBlackOnScreen()
		{
			System.Windows.Forms.PictureBox imgPreview = Select(Picture("wide.bmp", System.Drawing.Imaging.ImageFormat.Bmp));

			Assert.Equal(imgPreview.Size, imgPreview.Image.Size);
			Assert.True(ScreenPixel(imgPreview, imgPreview.Width / 2, imgPreview.Height / 2).R > 200);
			Assert.Equal(System.Drawing.Color.Black.ToArgb(), ScreenPixel(imgPreview, imgPreview.Width / 2, 2).ToArgb());
			Assert.Equal(System.Drawing.Color.Black.ToArgb(), ScreenPixel(imgPreview, imgPreview.Width / 2, imgPreview.Height - 3).ToArgb());

			// A file that holds no picture leaves the preview empty.
			string strText = System.IO.Path.Combine(strDir, "notes.txt");
			System.IO.File.WriteAllText(strText, "not a picture");
			Assert.Null(Select(strText).Image);
		}

		[Fact]
		public void PreviewFollowsThePaneSize()
		{
			System.Windows.Forms.PictureBox imgPreview = Select(Picture("wide.png", System.Drawing.Imaging.ImageFormat.Png));
			System.Drawing.Image imgBefore = imgPreview.Image;

			frmHost.ClientSize = new System.Drawing.Size(600, 400);
			System.Windows.Forms.Application.DoEvents();

			Assert.Equal(new System.Drawing.Size(389, 400), imgPreview.Size);
			Assert.Equal(imgPreview.Size, imgPreview.Image.Size);
			// The preview that was replaced is freed: a disposed image has no size.
			Assert.Throws<System.ArgumentException>(() => imgBefore.Width);
		}

		[Fact]
		public void ZeroWidthPreviewIsNotDrawnInto()
		{
			System.Windows.Forms.PictureBox imgPreview = Select(Picture("wide.png", System.Drawing.Imaging.ImageFormat.Png));
			System.Drawing.Image imgBefore = imgPreview.Image;

			frmHost.ClientSize = new System.Drawing.Size(211, 232);
			System.Windows.Forms.Application.DoEvents();

			Assert.Equal(0, imgPreview.Width);
			Assert.Same(imgBefore, imgPreview.Image);
		}

		[Fact]
		public void ClearEmptiesListAndPreview()
		{
			System.Windows.Forms.PictureBox imgPreview = Select(Picture("wide.png", System.Drawing.Imaging.ImageFormat.Png));

			Find<System.Windows.Forms.Button>("cmdClearList").PerformClick();

			Assert.Empty(ucSelector.clbFiles.Items);
			Assert.Null(imgPreview.Image);
		}
	}
}
