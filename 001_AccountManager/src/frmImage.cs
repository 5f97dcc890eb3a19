/*
 * Shows one image at a time from a caller-supplied image array, starting at ImageIndex. Previous
 * and next step through the array, skipping null slots. Each step shows a new Bitmap copy of the
 * array entry and disposes the copy it replaces. Closing disposes every array entry and the shown
 * copy. These paths dispose pbImage.Image without a null check, so it must already hold an image.
 */
using System;
using Microsoft.VisualBasic;
using FarPoint.Win;

namespace AccountManager
{
	public partial class frmImage
	{
		private System.Drawing.Image[] _ImageArray;
		private int _ImageIndex;

		public frmImage()
		{
			Load += new EventHandler(Form_Load);
			KeyDown += new System.Windows.Forms.KeyEventHandler(Form_KeyDown);
			Closing += new System.ComponentModel.CancelEventHandler(Form_Closing);
			ImageArray = null;
			ImageIndex = 0;
			InitializeComponent();
		}

		//表示イメージ配列
		public System.Drawing.Image[] ImageArray
		{
			get
			{
				return _ImageArray;
			}
			set
			{
				_ImageArray = value;
			}
		}

		//表示中イメージ番号
		public int ImageIndex
		{
			get
			{
				return _ImageIndex;
			}
			set
			{
				_ImageIndex = value;
			}
		}

		private void Form_Load(System.Object sender, System.EventArgs e)
		{
		}

		private void Form_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case System.Windows.Forms.Keys.F12:
					//終了ボタンにフォーカス
					btnClose.Focus();
					// Lets the focus change be processed before the click runs the close.
					System.Windows.Forms.Application.DoEvents();
					//終了処理
					btnClose.PerformClick();
					break;
			}
		}

		//フォーム終了時処理
		private void Form_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			//表示イメージ選択項目削除
			if (!Information.IsNothing(ImageArray))
			{
				// Null slots are allowed throughout the array and are skipped here as in
				// navigation.
				foreach (System.Drawing.Image ImgData in ImageArray)
				{
					if (!Information.IsNothing(ImgData))
					{
						ImgData.Dispose();
					}
				}
			}
			//イメージ項目削除
			pbImage.Image.Dispose();
		}

		//前へボタンクリック時
		private void btnPrev_Click(System.Object sender, System.EventArgs e)
		{
			int intTempIndex = ImageIndex;

			// Stops at 0 without wrapping; e.g. from index 3 with slot 2 null and slot 1 filled,
			// slot 2 is passed over and slot 1 is shown.
			while (intTempIndex != 0)
			{
				intTempIndex = intTempIndex - 1;
				if (!Information.IsNothing(ImageArray[intTempIndex]))
				{
					//前の表示イメージを画像表示
					pbImage.Image.Dispose();
					// Shows a copy, so disposing the shown image never disposes the array entry.
					pbImage.Image = new System.Drawing.Bitmap(ImageArray[intTempIndex]);
					ImageIndex = intTempIndex;
					return;
				}
			}
		}

		//次へボタンクリック時
		private void btnNext_Click(System.Object sender, System.EventArgs e)
		{
			int intTempIndex = ImageIndex;

			// The array must have at least Def.PICTURE_DETAIL_COUNT entries, or stepping past its
			// end throws.
			while (intTempIndex != Def.PICTURE_DETAIL_COUNT - 1)
			{
				intTempIndex = intTempIndex + 1;
				if (!Information.IsNothing(ImageArray[intTempIndex]))
				{
					//次の表示イメージを画像表示
					pbImage.Image.Dispose();
					pbImage.Image = new System.Drawing.Bitmap(ImageArray[intTempIndex]);
					ImageIndex = intTempIndex;
					return;
				}
			}
		}

		//終了ボタンクリック時
		private void btnClose_Click(System.Object sender, System.EventArgs e)
		{
			Close();
		}

		//バージョン情報押下時
		private void tsMenuItemVersion_Click(object sender, System.EventArgs e)
		{
			frmVersion objf = new frmVersion();
			objf.SetForm(new FarPoint.Win.Spread.RalraNo[0]);
			objf.ShowDialog();
		}

		//終了押下時
		private void tsMenuItemClose_Click(object sender, System.EventArgs e)
		{
			//終了
			btnClose.PerformClick();
		}
	}
}
