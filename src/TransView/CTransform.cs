/*
 * Renders the warped image. For each canvas pixel inside rc_dest, CnvImg finds the grid cell, maps
 * the pixel through that cell's four cData.mesh points with Bilinear to a source position, records
 * the position in cnv_tbl, and fills convert_image_data. Init sizes the table, SetDef or
 * SetDstRect choose the rectangle, and CnvImg requires img_ok. Bilinear is also used by CMesh to
 * fit the grid into a quadrilateral.
 */
using System;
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
		protected virtual void Dispose(bool disposing)
		{
		}

		///初期化処理
		public int Init()
		{
			// Returns 0 in every case; the result of ResizeCnvTbl is not checked.
			cData.ResizeCnvTbl();
			return 0;
		}

		///既定値に設定
		unsafe public void SetDef()
		{
			// The default covers the whole canvas with inclusive right and bottom edges.
			cData.rc_dest->left = 0;
			cData.rc_dest->top = 0;
			cData.rc_dest->right = cData.canvas_width - 1;
			cData.rc_dest->bottom = cData.canvas_height - 1;
		}

		///切り取り矩形を指定する
		unsafe public int SetDstRect(int xs, int ys, int xsize, int ysize)
		{
			cData.rc_dest->left = xs;
			cData.rc_dest->top	= ys;
			// Right and bottom are inclusive: xs 10 with xsize 100 gives right 109.
			cData.rc_dest->right = xsize + xs - 1;
			cData.rc_dest->bottom = ysize + ys - 1;
			return 0;
		}

		///入力画像を変形して変換テーブルと変形結果を作る
		unsafe public int CnvImg()
		{
			if (!cData.img_ok)
			{
				// With no image loaded, nothing is written and -1 is returned.
				return -1;
			}

			Rect rc = *cData.rc_dest;
			int divX = cData.divnum_X;
			int divY = cData.divnum_Y;
			int cw = cData.canvas_width;
			int sw = cData.src_width;
			int sh = cData.src_height;
			// Bytes per pixel, so 24-bit gives 3. cnv_tbl holds two ints per canvas pixel, and the
			// output buffer holds canvas_width × canvas_height × bytes bytes.
			int bytes = cData.bit_count / 8;
			byte[] src = cData.src_image_data;
			byte* dst = cData.convert_image_data;
			int[] tbl = cData.cnv_tbl;
			CData.CPoint[][] mesh = cData.mesh;
			// 割付矩形の幅、高さ（右端、下端を含む）の 1 画素手前まで
			double rw = Math.Max(rc.right - rc.left, 1);
			// Max with 1 keeps a one-pixel-wide or one-pixel-tall rectangle from dividing by zero
			// below.
			double rh = Math.Max(rc.bottom - rc.top, 1);

			// 出力側の格子点は割付矩形の等分割
			for (int y = 0; y <= divY; y++)
			{
				for (int x = 0; x <= divX; x++)
				{
					// The long cast keeps the product from overflowing int before the division.
					// The pixel mapping below uses rw and rh, not these points.
					cData.mesh_dst[x][y].x = rc.left + (int)((rc.right - rc.left) * (long)x / divX);
					cData.mesh_dst[x][y].y = rc.top + (int)((rc.bottom - rc.top) * (long)y / divY);
				}
			}

			for (int py = 0; py < cData.canvas_height; py++)
			{
				for (int px = 0; px < cw; px++)
				{
					int i = py * cw + px;
					byte* d = dst + i * bytes;
					for (int b = 0; b < bytes; b++)
					{
						// Every pixel is cleared first, so pixels outside rc_dest or mapping
						// outside the source stay zero.
						d[b] = 0;
					}
					if (px < rc.left || px > rc.right || py < rc.top || py > rc.bottom)
					{
						// -1, -1 marks a canvas pixel outside the destination rectangle.
						tbl[i * 2] = -1;
						tbl[i * 2 + 1] = -1;
						continue;
					}

					// 格子のどのセルのどこ(u, v)か
					double gx = (px - rc.left) * divX / rw;
					double gy = (py - rc.top) * divY / rh;
					// Clamping to the last cell lets the right and bottom edge pixels use u or v
					// of 1. With left 0, right 100 and divX 4, px 100 gives gx 4, ix 3 and u 1,
					// which lands on the last grid column.
					int ix = Math.Min((int)gx, divX - 1);
					int iy = Math.Min((int)gy, divY - 1);
					double u = gx - ix;
					double v = gy - iy;

					// セルの四隅の格子点からバイリニアで入力画像上の位置を求める
					CData.CPoint p00 = mesh[ix][iy];
					CData.CPoint p10 = mesh[ix + 1][iy];
					CData.CPoint p01 = mesh[ix][iy + 1];
					CData.CPoint p11 = mesh[ix + 1][iy + 1];
					double sx = Bilinear(u, v, p00.x, p10.x, p01.x, p11.x);
					double sy = Bilinear(u, v, p00.y, p10.y, p01.y, p11.y);
					// Floor of s + 0.5 rounds halves upward, also for negative values. The rounded
					// position is stored even when it falls outside the source.
					int nx = (int)Math.Floor(sx + 0.5);
					int ny = (int)Math.Floor(sy + 0.5);
					tbl[i * 2] = nx;
					tbl[i * 2 + 1] = ny;
					if (nx < 0 || nx >= sw || ny < 0 || ny >= sh)
					{
						continue;
					}

					// Four-pixel blending runs only for 3-byte pixels with iterpolation 1; every
					// other case copies the nearest pixel.
					if (cData.iterpolation == 1 && bytes == 3)
					{
						// 周囲 4 画素の補間
						int x0 = Math.Max((int)Math.Floor(sx), 0);
						int y0 = Math.Max((int)Math.Floor(sy), 0);
						// Neighbours and fractions are clamped so samples at the image edge stay
						// in range. For example, sx -0.3 rounds to nx 0 but floors to -1, so x0 is
						// pulled back to 0 and fx becomes 0.
						int x1 = Math.Min(x0 + 1, sw - 1);
						int y1 = Math.Min(y0 + 1, sh - 1);
						double fx = Math.Min(Math.Max(sx - x0, 0), 1);
						double fy = Math.Min(Math.Max(sy - y0, 0), 1);
						for (int b = 0; b < 3; b++)
						{
							double c = Bilinear(fx, fy, src[(y0 * sw + x0) * 3 + b], src[(y0 * sw + x1) * 3 + b],
								src[(y1 * sw + x0) * 3 + b], src[(y1 * sw + x1) * 3 + b]);
							// A blend of byte values stays within 0..255; adding 0.5 rounds it to
							// the nearest byte.
							d[b] = (byte)(c + 0.5);
						}
					}
					else
					{
						for (int b = 0; b < bytes; b++)
						{
							d[b] = src[(ny * sw + nx) * bytes + b];
						}
					}
				}
			}
			return 0;
		}

		///四隅の値 (左上, 右上, 左下, 右下) の (u, v) でのバイリニア補間
		public static double Bilinear(double u, double v, double p00, double p10, double p01, double p11)
		{
			// u = v = 0 returns p00, and u = 1, v = 0 returns p10; u 0.5, v 0 gives the midpoint
			// of p00 and p10.
			return (1 - u) * (1 - v) * p00 + u * (1 - v) * p10 + (1 - u) * v * p01 + u * v * p11;
		}

		///-------- リソースの破棄
		public void Dispose()
		{
			this.Dispose(true);	// https://msdn.microsoft.com/ja-jp/library/b1yfkh5e.aspx
			GC.SuppressFinalize(this);
		}

	}
}
