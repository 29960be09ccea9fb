/*
 * Exercises CMesh directly on a fresh CData. It checks the undo stack across many whole moves and
 * one point move, checks that undoing a reversal also restores its flag, and checks that
 * CreateMesh spreads the grid between the four corner points. xUnit builds a new class instance
 * for each test, so each test starts from defaults.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace TransView.Tests
{
	/// MainForm が呼ぶ順に CMesh を使う
	public class MeshTests : IDisposable
	{
		private CData cData = Helpers.FreshData();
		/// <summary>
		/// Declared after cData, so its initializer runs once the shared data has been made fresh.
		/// </summary>
		private CMesh cMesh = new CMesh();

		public void Dispose()
		{
			cMesh.Dispose();
		}

		[Fact]
		public void WholeAndPointMovesAreUndoneInTurn()
		{
			List<int> start = Helpers.Grid(cData);
			// 押しっぱなしの全体移動、スタックの最初の確保数を超える
			for (int i = 0; i < 100; i++)
			{
				cMesh.XYposIncDec(1, -1);
			}
			CData.CPoint pt = cData.mesh[2][3];
			cMesh.AddUndoStack(2, 3, pt.x, pt.y);
			pt.x = 7;
			pt.y = 9;

			cMesh.Undo();
			// Index 60 is point [2][3]; undoing the point move puts it where the whole moves left
			// it, 100 right and 100 up.
			Assert.Equal(start[2 + (3 * 9 + 2) * 2] + 100, pt.x);
			Assert.Equal(start[2 + (3 * 9 + 2) * 2 + 1] - 100, pt.y);
			for (int i = 0; i < 100; i++)
			{
				// btn_undo stays true while any entry remains.
				Assert.True(cData.btn_undo);
				cMesh.Undo();
			}
			Assert.Equal(start, Helpers.Grid(cData));
			Assert.False(cData.btn_undo);
		}

		[Fact]
		public void ReversalIsUndoneWithItsFlag()
		{
			cData.mesh[1][2].x = 5;
			List<int> start = Helpers.Grid(cData);

			cData.reversal_h = true;
			cMesh.ReversalLeftAndRight();
			cMesh.AddUndoStack(tag_ENABLE_ID.IDUD_BTN_REV_H);
			cData.reversal_v = true;
			cMesh.ReversalUpAndDown();
			cMesh.AddUndoStack(tag_ENABLE_ID.IDUD_BTN_REV_V);
			// On the 8 x 6 grid, point [1][2] mirrors to [8-1][6-2], which is [7][4].
			Assert.Equal(5, cData.mesh[7][4].x);

			// Undo pops the most recent entry, the vertical reversal.
			cMesh.Undo();
			Assert.False(cData.reversal_v);
			Assert.True(cData.reversal_h);
			cMesh.Undo();
			Assert.False(cData.reversal_h);
			Assert.Equal(start, Helpers.Grid(cData));
		}

		[Fact]
		public void CreateMeshLaysTheGridInsideTheFourCorners()
		{
			// A whole move is made first so there is an undo entry; the final assertion shows that
			// CreateMesh leaves btn_undo false.
			cMesh.XYposIncDec(1, 1);
			int[,] corners = { { 10, 20 }, { 300, 0 }, { 0, 400 }, { 330, 420 } };
			for (int i = 0; i < 4; i++)
			{
				cData.set_rect_point[i].x = corners[i, 0];
				cData.set_rect_point[i].y = corners[i, 1];
			}
			cMesh.CreateMesh();

			CData.CPoint[][] m = cData.mesh;
			Assert.Equal(new[] { 10, 20, 300, 0, 0, 400, 330, 420 }, new[] { m[0][0].x, m[0][0].y, m[8][0].x, m[8][0].y,
				m[0][6].x, m[0][6].y, m[8][6].x, m[8][6].y });
			// 上辺の中点
			Assert.Equal(155, m[4][0].x);
			// The midpoint of the top edge from (10, 20) to (300, 0) is ((10 + 300) / 2, (20 + 0)
			// / 2), which is (155, 10).
			Assert.Equal(10, m[4][0].y);
			Assert.False(cData.btn_undo);
		}
	}

	public class EditTests : FormTest
	{
		[Fact]
		public void DragAndArrowKeysMovePointsAndUndoTakesThemBack()
		{
			PictureBox box = Helpers.Get<PictureBox>(form, "pictureBox_in");
			// Picture-box coordinates sit dsp_off away from mesh coordinates.
			int off = cData.dsp_off;
			// (81, 79) is next to point [1][1] at (80, 80), so MouseDown selects that point.
			Cursor.Position = box.PointToScreen(new Point(off + 81, off + 79));
			Helpers.Call(form, "MouseDown");
			Cursor.Position = box.PointToScreen(new Point(off + 100, off + 90));
			Helpers.Call(form, "MouseMove");
			Helpers.Call(form, "MouseUp");
			Assert.Equal(100, cData.mesh[1][1].x);
			Assert.Equal(90, cData.mesh[1][1].y);
			Assert.Equal("100, 90", Helpers.Get<Label>(form, "label_xy1").Text);

			// Right moves the selected point 1 in x, Tab moves the selection to [2][1], and Up
			// moves that point from 80 to 79 in y.
			Helpers.Call(form, "MainForm_KeyDown", form, new KeyEventArgs(Keys.Right));
			Helpers.Call(form, "MainForm_KeyDown", form, new KeyEventArgs(Keys.Tab));
			Helpers.Call(form, "MainForm_KeyDown", form, new KeyEventArgs(Keys.Up));
			Assert.Equal(101, cData.mesh[1][1].x);
			Assert.Equal(79, cData.mesh[2][1].y);

			Button undo = Helpers.Get<Button>(form, "button_undo");
			// The three entries come from the drag and the two arrow keys.
			for (int i = 0; i < 3; i++)
			{
				Assert.True(undo.Enabled);
				Helpers.Call(form, "button_undo_Click", null, EventArgs.Empty);
			}
			Assert.False(undo.Enabled);
			Assert.Equal(80, cData.mesh[1][1].x);
			Assert.Equal(80, cData.mesh[1][1].y);
			Assert.Equal(80, cData.mesh[2][1].y);
		}

		[Fact]
		public void AreaSettingKeepsTheInputTab()
		{
			TabControl tab = Helpers.Get<TabControl>(form, "tabControl");
			// While area setting is on, selecting tab 1 is refused; the second click ends the
			// mode.
			Helpers.Call(form, "button_grid_area_set_Click", null, EventArgs.Empty);
			tab.SelectedIndex = 1;
			Assert.Equal(0, tab.SelectedIndex);
			Assert.False(tab.TabPages[1].Visible);
			Helpers.Call(form, "button_grid_area_set_Click", null, EventArgs.Empty);
			tab.SelectedIndex = 1;
			Assert.Equal(1, tab.SelectedIndex);
		}
	}
}
