/*
 * Checks the first-start state of a trial copy and that settings survive closing the form. Closing
 * disposes the shared CData, so the next getInstance is a new object that reads back the saved
 * point size, colour and image folder.
 */
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace TransView.Tests
{
	public class StartTests : FormTest
	{
		[Fact]
		public void StartsAsTrialCopyAndKeepsSettingsAfterClose()
		{
			Bitmap src = Helpers.Get<Bitmap>(form, "bmpSrc");
			Assert.Equal(new Size(640, 480), src.Size);
			Assert.Equal(Color.Black.ToArgb(), src.GetPixel(320, 240).ToArgb());
			// The default 8 x 6 grid over 640 x 480 has a step of 80 and its last point at (639,
			// 479).
			Assert.Equal(80, cData.mesh[1][1].x);
			Assert.Equal(80, cData.mesh[1][1].y);
			Assert.Equal(639, cData.mesh[8][6].x);
			Assert.Equal(479, cData.mesh[8][6].y);
			Assert.False(Helpers.Get<Button>(form, "button_undo").Enabled);
			Assert.Equal("512", Helpers.Get<TextBox>(form, "textBox_layout_size_x").Text);
			Assert.False(Helpers.Get<TextBox>(form, "textBox_layout_size_x").Enabled);

			int size = cData.point_size;
			Color color = cData.line_color;
			string folder = cData.img_path;
			cData.point_size = 9;
			cData.line_color = Color.Red;
			Helpers.Get<OpenFileDialog>(form, "openFileDialog_img").FileName = Path.Combine(Path.GetTempPath(), "a.bmp");
			form.Close();

			// A different object from getInstance shows the close disposed the old shared data.
			Assert.True(form.IsDisposed);
			CData next = CData.getInstance();
			Assert.NotSame(cData, next);
			Assert.Equal(9, next.point_size);
			Assert.Equal(Color.Red.ToArgb(), next.line_color.ToArgb());
			// 次の起動でも、その次の起動でも最後のフォルダ
			string temp = Path.GetDirectoryName(Path.Combine(Path.GetTempPath(), "a.bmp"));
			// The folder of the dialog's file name is stored, not the file itself.
			Assert.Equal(temp, next.img_path);
			next.Dispose();
			next = CData.getInstance();
			// After a second save and load the value is already a folder, which FolderOf keeps
			// unchanged.
			Assert.Equal(temp, next.img_path);
			// ユーザーの設定に戻す
			next.point_size = size;
			next.line_color = color;
			next.img_path = folder;
			next.Dispose();
		}
	}
}
