using System;
using System.Runtime.InteropServices;
using CData = TransView.CData;

namespace TransView
{
	/// <summary>
	/// 画像変形制御クラス
	/// </summary>
	internal class CTransform : IDisposable
	{
		private CData cData;

		///コンストラクタ
		public CTransform()
		{
			cData = CData.getInstance();
		}

		// アンマネージドリソースの解放 
		private void DisposeUnManaged()
		{

		}

		/// <summary>
		/// リソースをクリーンアップする
		/// </summary>
		protected virtual void Dispose(
			[MarshalAs(UnmanagedType.U1)]
		bool disposing)
		{
		}

		///初期化処理
		public int Init()
		{
			// Always returns 0.
			cData.ResizeCnvTbl();
			return 0;
		}

		///既定値に設定
		unsafe public void SetDef()
		{
			((Rect*)cData.rc_dest)->left = 0;
			((Rect*)cData.rc_dest)->top = 0;
			((Rect*)cData.rc_dest)->right = cData.canvas_width - 1;
			((Rect*)cData.rc_dest)->bottom = cData.canvas_height - 1;
		}

		///切り取り矩形を指定する
		unsafe public int SetDstRect(int xs, int ys, int xsize, int ysize)
		{
			((Rect*)cData.rc_dest)->left = xs;
			((Rect*)cData.rc_dest)->top	= ys;
			((Rect*)cData.rc_dest)->right = xsize + xs - 1;
			((Rect*)cData.rc_dest)->bottom = ysize + ys - 1;
			// Right and bottom are inclusive: xs 10 with xsize 100 gives right 109. The method
			// always returns 0.
			return 0;
		}

		///-------- リソースの破棄
		public void Dispose()
		{
			this.Dispose(true);	// https://msdn.microsoft.com/ja-jp/library/b1yfkh5e.aspx
			GC.SuppressFinalize(this);
		}

	}
}
