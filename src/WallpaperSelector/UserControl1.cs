/*
 * Collects image file paths in a ticked list and previews the selected one. Paths come from a
 * multi-select file dialog, or from a folder dialog whose folder is walked recursively for image
 * extensions. Each path is added to the checked list already ticked. Selecting an entry, or
 * resizing the preview panel, reloads that file from disk and redraws it through FixedSize,
 * letterboxed on black at the preview's current size. Clear empties the list and the preview
 * together.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Resources;

namespace WallpaperSelector
{
	public class UserControl1 : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Button cmdFileSelect;
		private System.Windows.Forms.OpenFileDialog ofdFileSelector;
		/// <summary>
		/// Public, so code outside the control can reach the list and its check states.
		/// </summary>
		public System.Windows.Forms.CheckedListBox clbFiles;
		private System.Windows.Forms.Button cmdClearList;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.PictureBox imgPreview;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Button cmdAddDir;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public UserControl1()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.cmdFileSelect = new System.Windows.Forms.Button();
            this.ofdFileSelector = new System.Windows.Forms.OpenFileDialog();
            this.clbFiles = new System.Windows.Forms.CheckedListBox();
            this.cmdClearList = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.cmdAddDir = new System.Windows.Forms.Button();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.imgPreview = new System.Windows.Forms.PictureBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // cmdFileSelect
            // 
            this.cmdFileSelect.Location = new System.Drawing.Point(8, 8);
            this.cmdFileSelect.Name = "cmdFileSelect";
            this.cmdFileSelect.Size = new System.Drawing.Size(64, 23);
            this.cmdFileSelect.TabIndex = 0;
            this.cmdFileSelect.Text = "Add Files";
            this.cmdFileSelect.Click += new System.EventHandler(this.cmdFileSelect_Click);
            // 
            // ofdFileSelector
            // 
            this.ofdFileSelector.AddExtension = false;
            this.ofdFileSelector.Filter = "JPG|*.jpg|GIF|*.gif|BMP|*.bmp|All Files|*.*";
            this.ofdFileSelector.InitialDirectory = "c:\\";
            this.ofdFileSelector.Multiselect = true;
            // 
            // clbFiles
            // 
            this.clbFiles.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
						| System.Windows.Forms.AnchorStyles.Left) 
						| System.Windows.Forms.AnchorStyles.Right)));
            this.clbFiles.Location = new System.Drawing.Point(8, 40);
            this.clbFiles.Name = "clbFiles";
            this.clbFiles.Size = new System.Drawing.Size(192, 184);
            this.clbFiles.TabIndex = 2;
            this.clbFiles.SelectedIndexChanged += new System.EventHandler(this.clbFiles_SelectedIndexChanged);
            // 
            // cmdClearList
            // 
            this.cmdClearList.Location = new System.Drawing.Point(160, 8);
            this.cmdClearList.Name = "cmdClearList";
            this.cmdClearList.Size = new System.Drawing.Size(40, 23);
            this.cmdClearList.TabIndex = 4;
            this.cmdClearList.Text = "Clear";
            this.cmdClearList.Click += new System.EventHandler(this.cmdClearList_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.cmdAddDir);
            this.panel1.Controls.Add(this.clbFiles);
            this.panel1.Controls.Add(this.cmdFileSelect);
            this.panel1.Controls.Add(this.cmdClearList);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(208, 232);
            this.panel1.TabIndex = 5;
            // 
            // cmdAddDir
            // 
            this.cmdAddDir.Location = new System.Drawing.Point(80, 8);
            this.cmdAddDir.Name = "cmdAddDir";
            this.cmdAddDir.Size = new System.Drawing.Size(64, 23);
            this.cmdAddDir.TabIndex = 5;
            this.cmdAddDir.Text = "Add Dir";
            this.cmdAddDir.Click += new System.EventHandler(this.cmdAddDir_Click);
            // 
            // splitter1
            // 
            this.splitter1.Location = new System.Drawing.Point(208, 0);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(3, 232);
            this.splitter1.TabIndex = 6;
            this.splitter1.TabStop = false;
            this.splitter1.Resize += new System.EventHandler(this.splitter1_Resize);
            // 
            // imgPreview
            // 
            this.imgPreview.Dock = System.Windows.Forms.DockStyle.Fill;
            this.imgPreview.Location = new System.Drawing.Point(0, 0);
            this.imgPreview.Name = "imgPreview";
            this.imgPreview.Size = new System.Drawing.Size(197, 232);
            this.imgPreview.TabIndex = 7;
            this.imgPreview.TabStop = false;
            this.imgPreview.Resize += new System.EventHandler(this.imgPreview_Resize_1);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.imgPreview);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(211, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(197, 232);
            this.panel2.TabIndex = 8;
            this.panel2.Resize += new System.EventHandler(this.panel2_Resize);
            // 
            // UserControl1
            // 
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.panel1);
            this.Name = "UserControl1";
            this.Size = new System.Drawing.Size(408, 232);
            this.Resize += new System.EventHandler(this.UserControl1_Resize);
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

		private void splitter1_SplitterMoved(object sender, System.Windows.Forms.SplitterEventArgs e)
		{
		
		}

		/// <summary>
		/// Every file chosen in the dialog is appended ticked. Duplicates are not filtered, so
		/// picking a file twice lists it twice.
		/// </summary>
		private void cmdFileSelect_Click(object sender, System.EventArgs e)
		{
			if (ofdFileSelector.ShowDialog() == DialogResult.OK)
			{
				for (int i=0;i < ofdFileSelector.FileNames.Length;i++)
				{
					clbFiles.Items.Add(ofdFileSelector.FileNames[i],CheckState.Checked);
				}
			}
		}

		private void clbFiles_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// SelectedIndex is -1 when nothing is selected, as right after Clear, and then the
			// preview is left as it is.
			if (clbFiles.SelectedIndex > -1)
				updatePreview(clbFiles.Items[clbFiles.SelectedIndex].ToString(),imgPreview);
		}

		private void updatePreview(string strFilename, PictureBox imgPre)
		{
			// An empty name is skipped. The picture is rescaled to the current preview size each
			// time it is called. The file and the preview it replaces are freed once it is drawn.
			if (strFilename != "")
			{
				Image imgOld = imgPre.Image;
				Bitmap imgPhoto;
				try
				{
					imgPhoto = new Bitmap(strFilename);
				}
				catch (System.Exception)
				{
					// A file that is gone or holds no picture leaves the preview empty.
					imgPre.Image = null;
					if (imgOld != null) imgOld.Dispose();
					return;
				}
				// A zero-sized box, such as a panel squeezed shut by the splitter, skips the
				// redraw, but the loaded photo is still disposed below.
				if ((imgPhoto != null) && (imgPreview != null) && ((imgPreview.Width > 0) && (imgPreview.Height > 0)))
				{
					imgPre.Image = FixedSize(imgPhoto, imgPreview.Width, imgPreview.Height);
					if (imgOld != null) imgOld.Dispose();
				}
				imgPhoto.Dispose();
			}
		}

		/// <summary>
		/// Composes two images onto one canvas of the given size. The first is fitted into the
		/// bounds of the first screen at the origin. The second is fitted into the bounds of the
		/// second screen, shifted right by the first screen's width. Screen.AllScreens must hold at
		/// least two screens. The canvas takes the higher of the two images' DPI on each axis, and
		/// uncovered areas stay black.
		/// </summary>
		private static Image FixedSize(Image imgPhoto1, Image imgPhoto2, int Width, int Height)
		{
			ImageResize ImgRes1 = new ImageResize();
			ImgRes1.sourceWidth = imgPhoto1.Width;
			ImgRes1.sourceHeight = imgPhoto1.Height;
			ImageResize ImgRes2 = new ImageResize();
			ImgRes2.sourceWidth = imgPhoto2.Width;
			ImgRes2.sourceHeight = imgPhoto2.Height;
			ImgRes1.calculate4Screen(Screen.AllScreens[0].Bounds.Width,Screen.AllScreens[0].Bounds.Height);
			ImgRes2.calculate4Screen(Screen.AllScreens[1].Bounds.Width,Screen.AllScreens[1].Bounds.Height);

			Bitmap bmPhoto = new Bitmap(Width,Height, PixelFormat.Format24bppRgb);
			

			float iHh;
            float iVh;
            iHh = imgPhoto1.HorizontalResolution>imgPhoto2.HorizontalResolution ? imgPhoto1.HorizontalResolution : imgPhoto2.HorizontalResolution;
            iVh = imgPhoto1.VerticalResolution>imgPhoto2.VerticalResolution ? imgPhoto1.VerticalResolution : imgPhoto2.VerticalResolution;
            bmPhoto.SetResolution(iHh,iVh);


			Graphics grPhoto = Graphics.FromImage(bmPhoto);
			grPhoto.Clear(Color.Black);
			grPhoto.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
			
			grPhoto.DrawImage(imgPhoto1,new Rectangle(ImgRes1.destX,ImgRes1.destY,ImgRes1.destWidth,ImgRes1.destHeight),new Rectangle(ImgRes1.sourceX,ImgRes1.sourceY,ImgRes1.sourceWidth,ImgRes1.sourceHeight),GraphicsUnit.Pixel);
			// Adding the first screen's width puts the second image beside the first: a 1920-wide
			// first screen and a destX of 420 draw it at x = 2340.
			grPhoto.DrawImage(imgPhoto2,new Rectangle(Screen.AllScreens[0].Bounds.Width+ImgRes2.destX,ImgRes2.destY,ImgRes2.destWidth,ImgRes2.destHeight),new Rectangle(ImgRes2.sourceX,ImgRes2.sourceY,ImgRes2.sourceWidth,ImgRes2.sourceHeight),GraphicsUnit.Pixel);
			grPhoto.Dispose();
			return bmPhoto;
		}

		private void cmdAddDir_Click(object sender, System.EventArgs e)
		{
			if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
			{
				ArrayList objFiles;
				// A fresh list is handed to the recursive walk, which fills it, and every match is
				// then added ticked.
				objFiles = getFileList(folderBrowserDialog1.SelectedPath,new ArrayList());
				for (int i=0;i < objFiles.Count;i++)
				{
					clbFiles.Items.Add(objFiles[i],CheckState.Checked);
				}
			}
		}

		/// <summary>
		/// Walks strBasedir depth first, adding the directory's own image files before descending
		/// into each subdirectory. The same list is threaded through every call, so all matches end
		/// up in one list. File listing and directory listing are guarded separately, so a
		/// directory whose files can't be read can still be descended into, and the reverse. Each
		/// failure only writes a line to the console.
		/// </summary>
		private System.Collections.ArrayList getFileList(string strBasedir, System.Collections.ArrayList objFiles)
		{
			try
			{
				string[] strFiles = System.IO.Directory.GetFiles(strBasedir);

				foreach(string strFile in strFiles)
				{
					if (imageFileType(strFile)) objFiles.Add(strFile);
				}
			}
			catch (System.Exception)
			{
				System.Console.WriteLine("File list catch triggered.");
			}

			try
			{
				string[] strDirs = System.IO.Directory.GetDirectories(strBasedir);

				foreach(string strDir in strDirs)
				{
					objFiles = getFileList(strDir,objFiles);
				}
			}
			catch (System.Exception)
			{
				System.Console.WriteLine("Dir list catch triggered.");
			}
			return objFiles;
		}

		private bool imageFileType(string strFile)
		{
			System.IO.FileInfo objFile;
			objFile = new System.IO.FileInfo(strFile);
			// Matching uses the extension alone, lowercased so .JPG counts. .jpeg is accepted
			// here, though the dialog's filter offers only *.jpg.
			switch (objFile.Extension.ToLower())
			{
				case ".bmp":
					return true;
				case ".jpg":
					return true;
				case ".gif":
					return true;
				case ".jpeg":
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// panel2 fills the space right of the splitter, so splitter drags and control resizes land
		/// here and the selected picture is rendered again at the new size.
		/// </summary>
		private void panel2_Resize(object sender, System.EventArgs e)
		{
			resizeImage();
		}

		private void splitter1_Resize(object sender, System.EventArgs e)
		{
		}

		private void UserControl1_Resize(object sender, System.EventArgs e)
		{
		}

		private void imgPreview_Resize_1(object sender, System.EventArgs e)
		{
		}

		private void cmdClearList_Click(object sender, System.EventArgs e)
		{
			// Emptying the list resets SelectedIndex to -1, so later resizes stop redrawing.
			// Invalidate repaints the now empty box.
			clbFiles.Items.Clear();
			imgPreview.Image = null;
			imgPreview.Invalidate();
		}

		private void imgPreview_Click(object sender, System.EventArgs e)
		{
		
		}

		private void resizeImage() 
		{ 
			if (clbFiles.SelectedIndex > -1)
				updatePreview(clbFiles.Items[clbFiles.SelectedIndex].ToString(),imgPreview);
		}

		private void imgPreview_Resize(object sender, System.EventArgs e)
		{
			if (clbFiles.SelectedIndex > -1)
				updatePreview(clbFiles.Items[clbFiles.SelectedIndex].ToString(),imgPreview);
		}

		/// <summary>
		/// Scales the photo by the smaller of the width and height ratios so it fits whole, and
		/// centres it on a black canvas of exactly Width by Height. For a 400x400 photo in a
		/// 200x100 box the ratios are 0.5 and 0.25. The smaller, 0.25, is used, so the picture is
		/// drawn 100x100 with destX = (200 - 100) / 2 = 50. A null photo, or a zero width or
		/// height, returns null.
		/// </summary>
		private static Image FixedSize(Image imgPhoto, int Width, int Height)
		{
			if (imgPhoto == null) return null;
			if (Width == 0) return null;
			if (Height == 0) return null;

			int sourceWidth = imgPhoto.Width;
			int sourceHeight = imgPhoto.Height;
			int sourceX = 0;
			int sourceY = 0;
			int destX = 0;
			int destY = 0;

			float nPercent = 0;
			float nPercentW = 0;
			float nPercentH = 0;

			nPercentW = ((float) Width/(float)sourceWidth);
			nPercentH = ((float) Height/(float)sourceHeight);
			if (nPercentH < nPercentW)
			{
				nPercent = nPercentH;
				// Convert.ToInt16 rounds to the nearest whole number, with halves going to the
				// even one.
				destX = System.Convert.ToInt16((Width - (sourceWidth * nPercent))/2);
			}
			else
			{
				nPercent = nPercentW;
				destY = System.Convert.ToInt16((Height - (sourceHeight * nPercent))/2);
			}

			int destWidth = (int)(sourceWidth * nPercent);
			int destHeight = (int)(sourceHeight * nPercent);

			Bitmap bmPhoto = new Bitmap(Width,Height, PixelFormat.Format32bppRgb);
			// Keeps the source DPI, where the source reports one, so the scaled copy reports the
			// same physical resolution.
			if ((imgPhoto.HorizontalResolution > 0) && (imgPhoto.VerticalResolution > 0))
				bmPhoto.SetResolution(imgPhoto.HorizontalResolution, imgPhoto.VerticalResolution);

			Graphics grPhoto = Graphics.FromImage(bmPhoto);
			grPhoto.Clear(Color.Black);
			grPhoto.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
			
			grPhoto.DrawImage(imgPhoto,new Rectangle(destX,destY,destWidth,destHeight),new Rectangle(sourceX,sourceY,sourceWidth,sourceHeight),GraphicsUnit.Pixel);
			
			grPhoto.Dispose();
			return bmPhoto;
		}

	}
}
