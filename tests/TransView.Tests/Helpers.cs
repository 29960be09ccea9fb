/*
 * Reflection helpers that reach private methods and fields, temporary file and bitmap builders,
 * and FormTest, a base class that opens MainForm as a trial copy before each test.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// CData は 1 つを共有するので、テストは 1 つずつ
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TransView.Tests
{
	/// フォームの非公開メンバー、テスト用の画像
	static class Helpers
	{
		/// <summary>
		/// Instance members of any visibility, so handlers and private fields can be reached by
		/// name.
		/// </summary>
		private const BindingFlags ANY = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		public static object Call(object o, string name, params object[] args)
		{
			try
			{
				return o.GetType().GetMethod(name, ANY).Invoke(o, args);
			}
			catch (TargetInvocationException e)
			{
				// Unwrapping lets Assert.Throws see the exception the method itself threw.
				throw e.InnerException;
			}
		}

		public static T Get<T>(object o, string name)
		{
			return (T)o.GetType().GetField(name, ANY).GetValue(o);
		}

		/// 前のテストの CData を片付けて新しくする
		public static CData FreshData()
		{
			// Dispose saves the settings and clears the instance, so getInstance then builds
			// defaults plus the saved user settings.
			CData.getInstance().Dispose();
			return CData.getInstance();
		}

		/// 分割数と格子点
		public static List<int> Grid(CData cData)
		{
			// Order is divnum_X, divnum_Y, then rows with y outer and x inner, two values per
			// point; point [x][y] starts at 2 + (y * (divnum_X + 1) + x) * 2, which is 60 for
			// [2][3] on 8 x 6.
			List<int> grid = new List<int> { cData.divnum_X, cData.divnum_Y };
			for (int y = 0; y <= cData.divnum_Y; y++)
			{
				for (int x = 0; x <= cData.divnum_X; x++)
				{
					grid.Add(cData.mesh[x][y].x);
					grid.Add(cData.mesh[x][y].y);
				}
			}
			return grid;
		}

		public static string TempFile(string ext)
		{
			// A GUID in the name keeps files from different tests apart.
			return Path.Combine(Path.GetTempPath(), "TransView.Tests." + Guid.NewGuid() + ext);
		}

		public static string SaveBmp(Bitmap bmp)
		{
			string path = TempFile(".bmp");
			bmp.Save(path, ImageFormat.Bmp);
			bmp.Dispose();
			return path;
		}

		/// パレット画像: rows の各バイトをそのまま 1 行に書く
		public static unsafe string SaveIndexedBmp(PixelFormat format, int width, byte[][] rows, Color[] colors)
		{
			Bitmap bmp = new Bitmap(width, rows.Length, format);
			ColorPalette pal = bmp.Palette;
			colors.CopyTo(pal.Entries, 0);
			bmp.Palette = pal;
			BitmapData data = bmp.LockBits(new Rectangle(0, 0, width, rows.Length), ImageLockMode.WriteOnly, format);
			for (int y = 0; y < rows.Length; y++)
			{
				for (int i = 0; i < rows[y].Length; i++)
				{
					((byte*)data.Scan0)[data.Stride * y + i] = rows[y][i];
				}
			}
			bmp.UnlockBits(data);
			return SaveBmp(bmp);
		}
	}

	/// 試用版として開いた MainForm で行うテスト
	public class FormTest : IDisposable
	{
		protected MainForm form;
		internal CData cData;

		public FormTest()
		{
			cData = Helpers.FreshData();
			// キー登録ダイアログでキャンセルした後と同じ試用版
			cData.ev_ver = true;
			form = new MainForm();
			form.Show();
			// Xvfb にはウィンドウマネージャがないので、起動時の Activated をここで送る
			Helpers.Call(form, "MainForm_Activated", form, EventArgs.Empty);
			Application.DoEvents();
		}

		public void Dispose()
		{
			// A test may already have closed the form itself.
			if (!form.IsDisposed)
			{
				// Cleared before Close, so the close path sees no unsaved parameter change.
				cData.prm_changed = false;
				form.Close();
			}
		}
	}
}
