/*
 * Lays out, shifts, flips and fits the shared deformation grid cData.mesh of
 * (divnum_X+1)×(divnum_Y+1) points, and keeps an unmanaged undo stack of tag_ATPOINT records. Each
 * editing action writes its parameters into the single scratch record StPt and pushes it with
 * Module1.StackPush. Undo takes the newest entry, lowers stackPointer, and reverses the step
 * according to its style. Resetting or rebuilding the grid empties the history by setting
 * stackPointer to -1 and lowering cData.btn_undo, which the move and push paths raise.
 */
using System;
using System.Runtime.InteropServices;

using CData = TransView.CData;
using CPoint = TransView.CData.CPoint;

namespace TransView
{
    internal class CMesh : IDisposable
    {
        /// <summary>
        /// Taken from CData.getInstance() in the constructor; every mesh, grid-count and flag
        /// access below goes through it.
        /// </summary>
        private CData cData;

		//--- 頂点データ ---
        unsafe private tag_ATPOINT* StPt;   // 格子点位置決め情報
        /// <summary>
        /// StPt above is one scratch record reused by every push, so fields a given style does not
        /// set keep values from the previous push. In PtStack, stackPointer indexes the newest
        /// entry in stackTop and -1 means empty.
        /// </summary>
        unsafe private clsStack* PtStack;   // 格子点の位置決め UNDO用

		///コンストラクタ
		unsafe public CMesh() {
			cData = CData.getInstance();
			// Marshal.AllocHGlobal does not zero memory, so the stack header fields are set
			// explicitly before anything reads them.
			StPt = (tag_ATPOINT*)Marshal.AllocHGlobal(sizeof(tag_ATPOINT));
			PtStack = (clsStack*)Marshal.AllocHGlobal(sizeof(clsStack));
			PtStack->stackTop = null;
			PtStack->stackPointer = -1;
			PtStack->stackSize = 0;
			// Runs last because SetDef resets PtStack->stackPointer and needs the header
			// allocated.
			SetDef();
		}

		// アンマネージドリソースの解放 
		private unsafe void DisposeUnManaged() {
			// The entry buffer pointer is read from the header, so the buffer is released before
			// the header itself; StPt is released in either case.
			if (PtStack != null) {
				unsafe {
					void* vp = PtStack->stackTop;
					if (vp != null) {
						Module1.delete(vp);
					}
					Module1.delete(PtStack);
				}
			}
			Module1.delete(StPt);
		}
	
		// マネージド、アンマネージドの両方を解放します
		protected virtual void Dispose(bool disposing) {
			// Only the disposing path releases the unmanaged blocks; with disposing false nothing
			// is freed.
			if (disposing) {
				DisposeUnManaged();
			}
		}

		public void Dispose() {
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}


		//=========== パブリックメソッド群 ==============

		public void ImgOpen() {

		}

		public void ClearUndo() {
			// Only rewinds the index; the entry buffer stays allocated.
			unsafe { PtStack->stackPointer = -1;}
		}

		/// <summary>
		/// Spaces the grid evenly over the source image with truncated coordinates, clamped to the
		/// last pixel. For example, src_width 640 and divnum_X 4 give xScl 160, so the columns sit
		/// at 0, 160, 320, 480 and 640, and the last one is clamped to 639.
		/// </summary>
		public void SetDef() {
			CPoint[][] pt;
			int x, y;
			double w, h;
			double xScl, yScl;

			pt = cData.mesh;
			w = cData.src_width;
			h = cData.src_height;
			xScl = w / cData.divnum_X;
			yScl = h / cData.divnum_Y;

			cData.ClearMesh();                  // 変形メッシュリストを空にする（初期状態にもどす）

            for (y = 0; y <= cData.divnum_Y; y++) {
                for (x = 0; x <= cData.divnum_X; x++) {
                    pt[x][y].x = (int)(x * xScl);
                    pt[x][y].y = (int)(y * yScl);
                    if (pt[x][y].x > cData.src_width - 1) {
                        pt[x][y].x = cData.src_width - 1;
                    }
                    if (pt[x][y].y > cData.src_height - 1) {
                        pt[x][y].y = cData.src_height - 1;
                    }
                }
            }

            // Earlier undo entries refer to the old grid, so the history is emptied.
            unsafe{ PtStack->stackPointer = -1;}

            if (cData.btn_undo == true) {
                cData.btn_undo = false;
            }
        }

        public void ResetDefaults() {
            SetDef();
        }

        /// <summary>
        /// Shifts every grid point by (xinc, yinc) and records the offset as one IDUD_BTN_XYPOS
        /// entry. Undo reverses it by subtracting the same offsets from every point.
        /// </summary>
        public unsafe void XYposIncDec(int xinc, int yinc) {
            int x, y;
            CPoint[][] pt;

            pt = cData.mesh;

            for (y = 0; y <= cData.divnum_Y; y++) {
                for (x = 0; x <= cData.divnum_X; x++) {
                    pt[x][y].x += xinc;
                    pt[x][y].y += yinc;
                }
            }

            unsafe
            {
                //============== ATPOINT構造体のメンバ変数値設定 ============
                StPt->xs = xinc;
                StPt->ys = yinc;
                StPt->style = tag_ENABLE_ID.IDUD_BTN_XYPOS;


            }
            Module1.StackPush(PtStack, StPt);		// stackにデータを保存する

            cData.btn_undo = true;
            // Among the edit methods here, only this one raises prm_changed.
            cData.prm_changed = true;
        }
        //---- 格子点の移動を UNDO スタックに保存する（x, y は移動前の座標） ---
        public unsafe void AddUndoStack(int x_idx, int y_idx, int x, int y) {
            // x and y are the point's coordinates before the move; Undo writes them back to
            // mesh[x_idx][y_idx].
            StPt->xs = x;
            StPt->ys = y;
            StPt->x_idx = x_idx;
            StPt->y_idx = y_idx;
            StPt->style = tag_ENABLE_ID.IDUD_PT_POS;
            Module1.StackPush(PtStack, StPt);
            cData.btn_undo = true;
        }

        //---- 反転を UNDO スタックに保存する（IDUD_BTN_REV_H:左右 IDUD_BTN_REV_V:上下） ---
        public unsafe void AddUndoStack(tag_ENABLE_ID style) {
            // Records a flip but does not perform it. Undo reapplies the same flip, so the xs, ys
            // and indexes left over from an earlier push are ignored for these styles.
            StPt->style = style;
            Module1.StackPush(PtStack, StPt);
            cData.btn_undo = true;
        }

        //---- 最後の操作を元に戻す ---
        public unsafe void Undo() {
            int x, y;
            CPoint[][] pt;

            // An empty stack leaves the mesh and btn_undo unchanged.
            if (PtStack->stackPointer < 0) {
                return;
            }
            // stackTop is read as an array of tag_ATPOINT with the newest entry at stackPointer;
            // the entry is copied out before the index drops.
            tag_ATPOINT at = ((tag_ATPOINT*)PtStack->stackTop)[PtStack->stackPointer];
            PtStack->stackPointer--;

            pt = cData.mesh;
            switch (at.style) {
                case tag_ENABLE_ID.IDUD_PT_POS:
                    pt[at.x_idx][at.y_idx].x = at.xs;
                    pt[at.x_idx][at.y_idx].y = at.ys;
                    break;
                case tag_ENABLE_ID.IDUD_BTN_XYPOS:
                    for (y = 0; y <= cData.divnum_Y; y++) {
                        for (x = 0; x <= cData.divnum_X; x++) {
                            pt[x][y].x -= at.xs;
                            pt[x][y].y -= at.ys;
                        }
                    }
                    break;
                case tag_ENABLE_ID.IDUD_BTN_REV_H:
                    // A flip is its own inverse, so undo flips again and toggles the stored
                    // reversal state back.
                    ReversalLeftAndRight();
                    cData.reversal_h = !cData.reversal_h;
                    break;
                case tag_ENABLE_ID.IDUD_BTN_REV_V:
                    ReversalUpAndDown();
                    cData.reversal_v = !cData.reversal_v;
                    break;
            }
            // The flag stays raised while entries remain. For example, popping the only entry
            // leaves stackPointer at -1 and the flag drops.
            cData.btn_undo = (PtStack->stackPointer >= 0);
        }

        //---- 領域設定の四隅の内側にメッシュを作成する ---
        public void CreateMesh() {
            // Fits the grid inside the quadrilateral set_rect_point, whose corners run top-left,
            // top-right, bottom-left, bottom-right, as in InitSetRect and Bilinear. Each point
            // maps (x/divnum_X, y/divnum_Y) through Bilinear and is rounded. With divnum_X 4,
            // column x=2 gets u 0.5, halfway along the top and bottom edges.
            int x, y;
            double u, v;
            CPoint[][] pt = cData.mesh;
            CPoint[] rect = cData.set_rect_point;

            for (y = 0; y <= cData.divnum_Y; y++) {
                for (x = 0; x <= cData.divnum_X; x++) {
                    u = (double)x / cData.divnum_X;
                    v = (double)y / cData.divnum_Y;
                    pt[x][y].x = (int)Math.Round(CTransform.Bilinear(u, v, rect[0].x, rect[1].x, rect[2].x, rect[3].x));
                    pt[x][y].y = (int)Math.Round(CTransform.Bilinear(u, v, rect[0].y, rect[1].y, rect[2].y, rect[3].y));
                }
            }

            // The rebuilt grid invalidates the history, so undo is cleared and disabled.
            ClearUndo();
            cData.btn_undo = false;
        }

        //---- 移動,回転ボタンをマウスが離れた  ---

        public void posset() {       // btn_up (mouse_ev)
            // Only lowers the undo flag; the stack entries and stackPointer are left as they are.
            if (cData.btn_undo == true) {
                cData.btn_undo = false;
            }
        }

        //---- 選択矩形の初期位に戻す ---
        public void InitSetRect() {
            // Moves the selection corners to the image's four corner pixels, in the corner order
            // CreateMesh expects.
            CPoint[] rect = cData.set_rect_point;

            rect[0].x = 0;
            rect[0].y = 0;

            rect[1].x = cData.src_width - 1;
            rect[1].y = 0;

            rect[2].x = 0;
            rect[2].y = cData.src_height - 1;

            rect[3].x = cData.src_width - 1;
            rect[3].y = cData.src_height - 1;
        }


        //---- メッシュデータを左右反転する ---
        public void ReversalLeftAndRight() {
            // Mirrors the grid columns: column x receives old column divnum_X − x, so with
            // divnum_X 4, columns 0..4 take old columns 4..0. A scratch copy is needed because
            // writing in place would overwrite columns not yet read.
            int x, y;
            int xx, yy;
            int dx, dy;

            CPoint[][] mst;
            CPoint[][] mdt;

            dx = cData.divnum_X;
            dy = cData.divnum_Y;

            mdt = cData.mesh;
            // The copy is fixed at 33×33 and reads every entry, so cData.mesh must have at least
            // 33 entries in each dimension, and divnum_X and divnum_Y must not exceed 32.
            mst = new CPoint[33][];
            for (int i = 0; i < 33; ++i) {
                mst[i] = new CPoint[33];
            }

            for (int i = 0; i < 33; ++i) {
                for (int j = 0; j < 33; ++j) {
                    mst[i][j] = new CPoint();
                }
            }

            for (x = 0; x <= 32; x++) {
                for (y = 0; y <= 32; y++) {
                    mst[x][y].x = mdt[x][y].x;
                    mst[x][y].y = mdt[x][y].y;
                }
            }

            for (y = 0; y <= dy; y++) {
                xx = 0;
                yy = dx;
                for (x = 0; x <= dx; x++) {
                    mdt[xx][y].x = mst[yy][y].x;
                    mdt[xx][y].y = mst[yy][y].y;
                    xx++;
                    yy--;
                }
            }
        }

        //---- メッシュデータを上下反転する ---
        public void ReversalUpAndDown() {
            // Mirrors the grid rows. Here dy holds the column count divnum_X and dx the row count
            // divnum_Y, so the outer loop walks rows and the inner loop walks columns.
            int x, y;
            int xx, yy;
            int dy, dx;

            CPoint[][] mst;
            CPoint[][] mdt;

            dy = cData.divnum_X;
            dx = cData.divnum_Y;

            mdt = cData.mesh;
            mst = new CPoint[33][];
            for (int i = 0; i < 33; ++i) {
                mst[i] = new CPoint[33];
            }

            for (int i = 0; i < 33; ++i) {
                for (int j = 0; j < 33; ++j) {
                    mst[i][j] = new CPoint();
                }
            }

            for (x = 0; x <= 32; x++) {
                for (y = 0; y <= 32; y++) {
                    mst[x][y].x = mdt[x][y].x;
                    mst[x][y].y = mdt[x][y].y;
                }
            }

            // xx counts rows down from the top while yy counts up from the bottom; with divnum_Y
            // 4, rows 0..4 take old rows 4..0.
            xx = 0;
            yy = dx;
            for (x = 0; x <= dx; x++) {
                for (y = 0; y <= dy; y++) {
                    mdt[y][xx].x = mst[y][yy].x;
                    mdt[y][xx].y = mst[y][yy].y;
                }
                xx++;
                yy--;
            }
        }
    }
}
