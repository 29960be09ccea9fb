/*
 * Checks how loadImagefile unpacks pictures into src_image_data. An 8-bit picture keeps its
 * palette indices and palette, 24-bit keeps three bytes per pixel, and 1- and 4-bit pictures are
 * expanded to one index byte per pixel with bit_count 8.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Xunit;

namespace TransView.Tests
{
	public class ImageTests : FormTest
	{
		[Fact]
		public void LoadsIndexedAndFullColourPictures()
		{
			Color[] colors = { Color.Black, Color.FromArgb(10, 20, 30), Color.FromArgb(200, 100, 50) };
			string path = Helpers.SaveIndexedBmp(PixelFormat.Format8bppIndexed, 3,
				new byte[][] { new byte[] { 0, 1, 2 }, new byte[] { 2, 2, 1 } }, colors);
			Helpers.Call(form, "loadImagefile", path);

			Assert.Equal(3, cData.src_width);
			Assert.Equal(2, cData.src_height);
			Assert.Equal(8, cData.bit_count);
			// The two 3-pixel rows are laid end to end without the BMP stride padding.
			Assert.Equal(new byte[] { 0, 1, 2, 2, 2, 1 }, cData.src_image_data);
			Assert.Equal(colors[2].ToArgb(), cData.src_pal.Entries[2].ToArgb());
			Assert.True(cData.img_ok);
			Assert.True(Helpers.Get<GroupBox>(form, "groupBox_Transformation").Enabled);
			Assert.Equal(path, Helpers.Get<ToolStripStatusLabel>(form, "toolStripStatusLabel_input_img_path").Text);

			Bitmap bmp = new Bitmap(2, 1, PixelFormat.Format24bppRgb);
			bmp.SetPixel(0, 0, Color.FromArgb(1, 2, 3));
			bmp.SetPixel(1, 0, Color.FromArgb(4, 5, 6));
			Helpers.Call(form, "loadImagefile", Helpers.SaveBmp(bmp));

			Assert.Equal(2, cData.src_width);
			Assert.Equal(1, cData.src_height);
			Assert.Equal(24, cData.bit_count);
			// Pixel (1, 2, 3) is stored as 3, 2, 1, so bytes are in blue, green, red order.
			Assert.Equal(new byte[] { 3, 2, 1, 6, 5, 4 }, cData.src_image_data);
			Assert.Equal("2 x 1", Helpers.Get<ToolStripStatusLabel>(form, "toolStripStatusLabel_input_img_size").Text);
			// The last mesh point's x is 1, the new width minus one, so the mesh is refitted to
			// the loaded size.
			Assert.Equal(1, cData.mesh[cData.divnum_X][cData.divnum_Y].x);
		}

		[Fact]
		public void UnpacksOneAndFourBitPixelsLeftFirst()
		{
			Color[] colors = new Color[16];
			Helpers.Call(form, "loadImagefile", Helpers.SaveIndexedBmp(PixelFormat.Format1bppIndexed, 10,
				new byte[][] { new byte[] { 0xA0, 0x40 } }, new Color[] { Color.Black, Color.White }));
			// 0xA0 and 0x40 give bits 1,0,1,0,0,0,0,0 and 0,1, and only the first ten are kept.
			Assert.Equal(new byte[] { 1, 0, 1, 0, 0, 0, 0, 0, 0, 1 }, cData.src_image_data);

			Helpers.Call(form, "loadImagefile", Helpers.SaveIndexedBmp(PixelFormat.Format4bppIndexed, 3,
				new byte[][] { new byte[] { 0x3A, 0xF0 } }, colors));
			// 0x3A gives 3 and 10 and 0xF0 gives 15; its low nibble lies beyond the 3-pixel width.
			Assert.Equal(new byte[] { 3, 10, 15 }, cData.src_image_data);
			Assert.Equal(8, cData.bit_count);
		}
	}
}
