/*
 * Runs the transform on small generated pictures and checks the 640 x 480 result. One test checks
 * that the source maps into the layout rectangle with black outside it, one compares nearest-pixel
 * and interpolated output at a point between black and white, and one checks the saved conversion
 * table.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace TransView.Tests
{
	public class TransformTests : FormTest
	{
		/// 40 x 30 の灰色、四隅が赤、緑、青、白
		private void LoadCornerPicture()
		{
			Bitmap bmp = new Bitmap(40, 30, PixelFormat.Format24bppRgb);
			using (Graphics g = Graphics.FromImage(bmp))
			{
				g.Clear(Color.Gray);
			}
			bmp.SetPixel(0, 0, Color.Red);
			bmp.SetPixel(39, 0, Color.Lime);
			bmp.SetPixel(0, 29, Color.Blue);
			bmp.SetPixel(39, 29, Color.White);
			Helpers.Call(form, "loadImagefile", Helpers.SaveBmp(bmp));
		}

		private Bitmap Run()
		{
			Helpers.Call(form, "button_Trans_execution_Click", null, EventArgs.Empty);
			return Helpers.Get<Bitmap>(form, "bmpDst");
		}

		private static void AssertColor(Color expected, Bitmap bmp, int x, int y)
		{
			Assert.Equal(expected.ToArgb(), bmp.GetPixel(x, y).ToArgb());
		}

		[Fact]
		public void WarpsWhatTheGridCoversIntoTheLayoutRectangle()
		{
			LoadCornerPicture();
			Bitmap dst = Run();

			Assert.Equal(new Size(640, 480), dst.Size);
			// The layout rectangle runs from (64, 48) to (575, 431), 512 by 384, and the input
			// corners land on its corners.
			AssertColor(Color.Red, dst, 64, 48);
			AssertColor(Color.Lime, dst, 575, 48);
			AssertColor(Color.Blue, dst, 64, 431);
			AssertColor(Color.White, dst, 575, 431);
			AssertColor(Color.Gray, dst, 320, 240);
			// The pixels just outside the rectangle stay black.
			AssertColor(Color.Black, dst, 63, 48);
			AssertColor(Color.Black, dst, 575, 432);
			AssertColor(Color.Black, dst, 576, 431);
			Assert.True(Helpers.Get<Button>(form, "button_Trans_table_save").Enabled);
			// The output mesh's right edge lies on the rectangle's right edge.
			Assert.Equal(575, cData.mesh_dst[cData.divnum_X][0].x);

			// 左上の格子点を画像の内側へ動かすと、割付矩形の左上は灰色になる
			cData.mesh[0][0].x = 10;
			cData.mesh[0][0].y = 10;
			dst = Run();
			AssertColor(Color.Gray, dst, 64, 48);
			AssertColor(Color.Lime, dst, 575, 48);
		}

		[Fact]
		public void InterpolationBlendsTheNeighbouringPixels()
		{
			// 左半分が黒、右半分が白。出力 x=313 は入力 x=19.49 にあたる
			Bitmap bmp = new Bitmap(40, 30, PixelFormat.Format24bppRgb);
			using (Graphics g = Graphics.FromImage(bmp))
			{
				g.Clear(Color.Black);
				g.FillRectangle(Brushes.White, 20, 0, 20, 30);
			}
			Helpers.Call(form, "loadImagefile", Helpers.SaveBmp(bmp));

			// Without interpolation, input x 19 is black; with it, about 0.49 of white gives 0.49
			// * 255, which is roughly 125.
			Assert.Equal(0, Run().GetPixel(313, 240).R);
			Helpers.Get<CheckBox>(form, "checkBox_bilinear_on").Checked = true;
			Assert.InRange(Run().GetPixel(313, 240).R, 124, 126);
		}

		[Fact]
		public void TableListsTheSourcePixelOfEachCanvasPixel()
		{
			LoadCornerPicture();
			Run();
			string path = Helpers.TempFile(".txt");
			Helpers.Call(form, "saveCnvTable", path);

			string[] lines = File.ReadAllLines(path);
			Assert.Equal(640 * 480 + 1, lines.Length);
			Assert.Equal("640 480", lines[0]);
			// Canvas pixels outside the rectangle have no source and are written as -1 -1.
			Assert.Equal("-1 -1", lines[1]);
			Assert.Equal("0 0", lines[1 + 48 * 640 + 64]);
			Assert.Equal("39 29", lines[1 + 431 * 640 + 575]);
			Assert.Equal("-1 -1", lines[1 + 431 * 640 + 576]);
		}
	}
}
