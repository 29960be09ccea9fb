/*
 * Holds the one shared state object for the application: source image data, unmanaged conversion
 * buffers, the input and output meshes, mouse-edit state and user settings. getInstance creates it
 * lazily. The private constructor allocates the meshes and native buffers, then reads the previous
 * settings from the current user's registry key, keeping the field defaults for any value that is
 * missing. Dispose writes those settings back, frees the native memory with Module1.delete and
 * clears the static instance, so the next getInstance builds a new object that reloads the saved
 * values. ResizeCnvTbl must be called again whenever canvas_width or canvas_height changes,
 * because both buffers are sized from them.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace TransView
{
	/// 矩形（right, bottom を含む）
	internal struct Rect
	{
		public int left;
		public int top;
		public int right;
		public int bottom;
	}

	/// 座標
	internal struct tagPOINT
	{
		public int x;
		public int y;
	}

	/// <summary>
	/// 各フォーム、クラスで共有するデータ
	/// </summary>
	internal class CData : IDisposable
	{
		/// 格子点
		public class CPoint
		{
			public int x;
			public int y;
		}

		private const string REG_KEY = @"Software\KIT\Transview";
		/// <summary>
		/// Set by getInstance and cleared by Dispose, but only when the object being disposed is
		/// this one.
		/// </summary>
		private static CData instance = null;

		//--- 画像 ---
		public int src_width = 640;			// 入力画像サイズ
		public int src_height = 480;
		public int canvas_width = 640;		// 出力画像サイズ
		public int canvas_height = 480;
		public int bit_count;				// 入力画像 8:パレット 24:フルカラー
		public ColorPalette src_pal;		// 入力画像のパレット
		public byte[] src_image_data;		// 入力画像 1画素 bit_count/8 バイト
		public unsafe byte* convert_image_data;	// 変形結果 1画素 3バイト（8bitの時は先頭から1バイト）
		/// <summary>
		/// Two ints per canvas pixel, so the default 640 x 480 canvas gives 614400 entries.
		/// </summary>
		public int[] cnv_tbl;				// 変換テーブル 出力1画素に入力画像の x, y
		public unsafe Rect* rc_dest;		// 割付矩形
		public int iterpolation;			// 1:補間表示
		public bool img_ok;					// 画像読込済み
		public bool tbl_ready;				// 変形実行済み

		//--- メッシュ ---
		public int divnum_X = 8;			// 分割数 1..32
		public int divnum_Y = 6;
		public CPoint[][] mesh;				// 入力側の格子点 [x][y]
		public CPoint[][] mesh_dst;			// 出力側の格子点 [x][y]
		public CPoint[] set_rect_point;		// 領域設定の四隅
		public bool set_rect;				// 領域設定中
		public bool reversal_h;				// 左右反転
		public bool reversal_v;				// 上下反転
		public bool btn_undo;				// [元に戻す]有効
		public bool prm_changed;			// パラメータ変更あり

		//--- マウス操作 ---
		public int x_idx;					// 選択中の格子点
		public int y_idx;
		public int on_move;					// 1:ドラッグ中
		public unsafe tagPOINT* edit_pt;	// 選択時の格子点座標
		/// <summary>
		/// Starts at 4, which is none of the four listed directions.
		/// </summary>
		public int whole_move_dir = 4;		// 全体移動の方向 0:左 1:右 2:上 3:下

		//--- ユーザー設定 ---
		public int point_size = 5;
		public int whole_move_interval = 3;	// 全体移動速度 1..5
		public int dsp_off = 48;
		public Color line_color = Color.Lime;
		public int transparency = 255;
		public string img_path = "";
		public string prm_path = "";

		//--- ライセンス ---
		public bool ev_ver;					// 試用版
		public bool lisence_ok;				// 正規ユーザー

		/// <summary>
		/// Every caller shares one object until Dispose clears the field; the next call then builds
		/// a new one.
		/// </summary>
		public static CData getInstance()
		{
			if (instance == null)
			{
				instance = new CData();
			}
			return instance;
		}

		/// <summary>
		/// ResizeCnvTbl runs after the other allocations; its first call passes a null
		/// convert_image_data to Module1.delete, which skips null.
		/// </summary>
		unsafe private CData()
		{
			mesh = NewMesh();
			mesh_dst = NewMesh();
			set_rect_point = new CPoint[4];
			for (int i = 0; i < 4; i++)
			{
				set_rect_point[i] = new CPoint();
			}
			// AllocHGlobal does not zero memory, so both structs are cleared explicitly just
			// after.
			rc_dest = (Rect*)Marshal.AllocHGlobal(sizeof(Rect));
			edit_pt = (tagPOINT*)Marshal.AllocHGlobal(sizeof(tagPOINT));
			*rc_dest = new Rect();
			*edit_pt = new tagPOINT();
			ResizeCnvTbl();

			// 前回のユーザー設定
			RegistryKey regkey = Registry.CurrentUser.OpenSubKey(REG_KEY);
			// OpenSubKey returns null when the key does not exist yet, as on a first run, and
			// every field then keeps its default.
			if (regkey != null)
			{
				img_path = (string)regkey.GetValue("img_path", img_path);
				prm_path = (string)regkey.GetValue("prm_path", prm_path);
				// Dispose stores these values as ints, which SetValue writes as DWORD, so reading
				// them back unboxes as int.
				point_size = (int)regkey.GetValue("point_size", point_size);
				whole_move_interval = (int)regkey.GetValue("whole_move_interval", whole_move_interval);
				dsp_off = (int)regkey.GetValue("dsp_off", dsp_off);
				// The colour is stored as one ARGB int and rebuilt with FromArgb.
				line_color = Color.FromArgb((int)regkey.GetValue("line_color", line_color.ToArgb()));
				transparency = (int)regkey.GetValue("transparency", transparency);
				regkey.Close();
			}
		}

		private static CPoint[][] NewMesh()
		{
			// 33 points per axis is the 32 maximum divisions plus one.
			CPoint[][] pt = new CPoint[33][];
			for (int x = 0; x < 33; x++)
			{
				pt[x] = new CPoint[33];
				for (int y = 0; y < 33; y++)
				{
					pt[x][y] = new CPoint();
				}
			}
			return pt;
		}

		/// 格子点をすべて 0,0 にする
		public void ClearMesh()
		{
			// Only the input mesh is cleared; mesh_dst keeps its points.
			foreach (CPoint[] pts in mesh)
			{
				foreach (CPoint pt in pts)
				{
					pt.x = 0;
					pt.y = 0;
				}
			}
		}

		/// 出力サイズの変換テーブル、変形結果を確保する
		unsafe public void ResizeCnvTbl()
		{
			// The old buffer is freed first; at 640 x 480 the new one is 921600 bytes, three per
			// pixel.
			Module1.delete(convert_image_data);
			convert_image_data = (byte*)Marshal.AllocHGlobal(canvas_width * canvas_height * 3);
			cnv_tbl = new int[canvas_width * canvas_height * 2];
		}

		/// 全体移動ボタン押しっぱなしの繰り返し間隔(ms)、速度 1..5 の 5 で最短
		public int GetWholeMoveInterval()
		{
			// Speed 5 gives 40 ms, the default 3 gives 120 ms and 1 gives 200 ms.
			return (6 - whole_move_interval) * 40;
		}

		/// ファイルのフォルダ（レジストリから読んだフォルダはそのまま）
		private static string FolderOf(string path)
		{
			// A folder path read back from the registry is returned unchanged, while a file path
			// such as C:\img\a.bmp becomes C:\img.
			return Directory.Exists(path) ? path : Path.GetDirectoryName(path);
		}

		/// ユーザー設定を保存し、メモリを解放する
		unsafe public void Dispose()
		{
			// CreateSubKey opens the key or creates it on the first save.
			RegistryKey regkey = Registry.CurrentUser.CreateSubKey(REG_KEY);
			try
			{
				// 画像・設定ファイルは、次回そのフォルダから開く
				if (!String.IsNullOrEmpty(img_path))
				{
					regkey.SetValue("img_path", FolderOf(img_path));
				}
				if (!String.IsNullOrEmpty(prm_path))
				{
					regkey.SetValue("prm_path", FolderOf(prm_path));
				}
				regkey.SetValue("point_size", point_size);
				regkey.SetValue("whole_move_interval", whole_move_interval);
				regkey.SetValue("dsp_off", dsp_off);
				regkey.SetValue("line_color", line_color.ToArgb());
				regkey.SetValue("transparency", transparency);
			}
			finally
			{
				regkey.Close();
			}

			// The pointers are set to null after freeing, so a second Dispose passes null to
			// delete and frees nothing twice.
			Module1.delete(rc_dest);
			Module1.delete(edit_pt);
			Module1.delete(convert_image_data);
			rc_dest = null;
			edit_pt = null;
			convert_image_data = null;
			if (instance == this)
			{
				instance = null;
			}
		}
	}
}
