/*
 * Shows the shared CData mesh as an editable grid of integer coordinates and writes the edits back
 * when OK is pressed. On load, the grid gets two columns per mesh column (X then Y) and divnum_Y +
 * 2 rows: a read-only X/Y label row plus one row per mesh line. Cell validation rejects text that
 * int.TryParse cannot read, so the OK handler can convert every cell it visits. OK copies each
 * cell into mesh[column][line] and sets prm_changed when a value differs; Cancel closes without
 * touching the mesh.
 */
namespace TransView
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

	public partial class DlgPosSet : Form
	{
		private Button button_ok;

		private Button button_cancel;

		private DataGridView dataGridView;

		private Container components;

		/// <summary>
		/// If InitializeComponent throws, the partly built form is disposed before the exception is
		/// rethrown.
		/// </summary>
		public DlgPosSet()
		{
			try
			{
				this.InitializeComponent();
			}
			catch
			{
				base.Dispose(true);
				throw;
			}
		}

		private void ReleaseComponents()
		{
			if (this.components != null)
			{
				this.components.Dispose();
			}
		}

		private void button_cancel_Click(object sender, EventArgs e)
		{
			base.Close();
		}

		/// <summary>
		/// Walks the same cells Load filled. With divnum_X = 2 and divnum_Y = 1, that is grid
		/// columns 0..5 and grid rows 1..2, mapped to mesh[0..2][0..1]. The array taken from CData
		/// is updated in place and then stored back.
		/// </summary>
		private void button_ok_Click(object sender, EventArgs e)
		{
			int line;
			int col;
			CData.CPoint pt;
			int divY;
			int valX;
			int valY;
			int divX = CData.getInstance().divnum_X;
			divY = CData.getInstance().divnum_Y;
			CData.CPoint[][] mesh = CData.getInstance().mesh;
			if ((divY + 2) > 1)
			{
				line = 0;
				do
				{
					col = 0;
					if ((divX * 2 + 2) > 0)
					{
						do
						{
							// Row 0 holds the X/Y labels, so mesh line `line` sits in grid row line + 1;
							// each mesh column takes a column pair, X then Y.
							string strX = this.dataGridView[col, line + 1].Value.ToString();
							string strY = this.dataGridView[col + 1, line + 1].Value.ToString();
							valX = Convert.ToInt32(strX);
							valY = Convert.ToInt32(strY);
							// col >> 1 maps a column pair to its mesh column, so grid columns 4
							// and 5 both give mesh column 2.
							pt = mesh[col >> 1][line];
							// prm_changed is only ever set here, never cleared, so one differing
							// value marks the whole edit as changed.
							if (pt.x != valX || pt.y != valY)
							{
								CData.getInstance().prm_changed = true;
							}
							mesh[col >> 1][line].x = valX;
							mesh[col >> 1][line].y = valY;
							col += 2;
						}
						while (col < (divX * 2 + 2));
					}
					line++;
				}
				while ((line + 1) < (divY + 2));
			}
			CData.getInstance().mesh = mesh;
			base.Close();
		}

		private void dataGridView_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
		{
			string str;
			DataGridView dataGridView = (DataGridView)sender;
			// Only a dirty current cell outside the new-row position is checked, so untouched
			// cells and the read-only label row are never tested.
			if (e.RowIndex != dataGridView.NewRowIndex && dataGridView.IsCurrentCellDirty)
			{
				str = e.FormattedValue.ToString();
				if (!CheckGridViewPramData(str))
				{
					// Cancelling the validation keeps focus in the cell until its text parses as
					// an integer.
					e.Cancel = true;
					MessageBox.Show(this, "'" + str + "'は整数ではありません。", "TransView", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
			}
		}

		private bool CheckGridViewPramData(string str)
		{
			// button_ok_Click の Convert.ToInt32 が受け付ける整数かどうか
			int num;
			return int.TryParse(str, out num);
		}

		/// <summary>
		/// With disposing true, the designer components are released first, and base.Dispose still
		/// runs in the finally block if that release throws.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (!disposing)
			{
				base.Dispose(disposing);
				return;
			}
			else
			{
				try
				{
					this.ReleaseComponents();
				}
				finally
				{
					base.Dispose(true);
				}
			}
		}

		/// <summary>
		/// Rebuilds the grid from scratch each time: rows and columns are cleared, then each mesh
		/// column gets a pair of columns, headed by its index for X and left blank for Y.
		/// </summary>
		private void DlgPosSet_Load(object sender, EventArgs e)
		{
			int i;
			int divX;
			int col;
			int dataCol;
			int ix;
			int divY;
			int dataRow;
			int row;
			int meshX;
			CData.CPoint[][] mesh;
			CData cData = CData.getInstance();
			divX = cData.divnum_X;
			divY = cData.divnum_Y;
			this.dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
			this.dataGridView.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.None;
			this.dataGridView.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
			this.dataGridView.Rows.Clear();
			this.dataGridView.Columns.Clear();
			ix = 0;
			if ((divX + 1) > 0)
			{
				do
				{
					this.dataGridView.Columns.Add(ix.ToString(), ix.ToString());
					this.dataGridView.Columns.Add(ix.ToString(), "  ");
					ix++;
				}
				while (ix < (divX + 1));
			}
			// Adds divnum_Y + 2 rows: row 0 for the X/Y labels and rows 1..divnum_Y + 1 for mesh
			// lines, whose headers read 0..divnum_Y.
			if ((divY + 2) > 0)
			{
				row = divY + 2;
				do
				{
					this.dataGridView.Rows.Add();
					row--;
				}
				while (row > 0);
			}
			row = 1;
			if ((divY + 2) > 1)
			{
				do
				{
					i = row - 1;
					this.dataGridView.Rows[row].HeaderCell.Value = i.ToString();
					row++;
				}
				while (row < (divY + 2));
			}
			this.dataGridView.RowHeadersWidth = 48;
			col = 0;
			if ((divX * 2 + 2) > 0)
			{
				do
				{
					this.dataGridView[col, 0].Style.BackColor = SystemColors.Control;
					this.dataGridView[col, 0].Value = "X";
					this.dataGridView[col, 0].ReadOnly = true;
					this.dataGridView[col + 1, 0].Style.BackColor = SystemColors.Control;
					this.dataGridView[col + 1, 0].Value = "Y";
					this.dataGridView[col + 1, 0].ReadOnly = true;
					col += 2;
				}
				while (col < (divX * 2 + 2));
			}
			this.dataGridView.MultiSelect = false;
			this.dataGridView.AllowUserToResizeColumns = false;
			this.dataGridView.AllowUserToResizeRows = false;
			mesh = CData.getInstance().mesh;
			dataRow = 1;
			if ((divY + 2) > 1)
			{
				do
				{
					dataCol = 0;
					if ((divX * 2 + 2) > 0)
					{
						do
						{
							meshX = dataCol >> 1;
							// Grid row dataRow holds mesh line dataRow - 1 because of the label
							// row.
							this.dataGridView[dataCol, dataRow].Value = mesh[meshX][dataRow - 1].x;
							this.dataGridView[dataCol + 1, dataRow].Value = mesh[meshX][dataRow - 1].y;
							dataCol += 2;
						}
						while (dataCol < (divX * 2 + 2));
					}
					dataRow++;
				}
				while (dataRow < (divY + 2));
			}
			// Columns are sized to their content after the values are filled, then sorting is
			// turned off so that row order keeps matching mesh line order, which the OK handler
			// reads by index.
			this.dataGridView.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);
			i = 0;
			if ((divX * 2 + 2) > 0)
			{
				do
				{
					this.dataGridView.Columns[i].SortMode = DataGridViewColumnSortMode.NotSortable;
					i++;
				}
				while (i < (divX * 2 + 2));
			}
		}

		/// <summary>
		/// Both buttons carry a DialogResult and hook their Click handlers; the grid disallows
		/// adding or deleting rows, so its row count stays the one Load builds.
		/// </summary>
		private void InitializeComponent()
		{
			this.button_ok = new Button();
			this.button_cancel = new Button();
			this.dataGridView = new DataGridView();
			((ISupportInitialize)this.dataGridView).BeginInit();
			base.SuspendLayout();
			this.button_ok.Anchor = AnchorStyles.Bottom;
			this.button_ok.DialogResult = DialogResult.OK;
			this.button_ok.Location = new Point(97, 280);
			this.button_ok.Name = "button_ok";
			this.button_ok.Size = new Size(75, 23);
			this.button_ok.TabIndex = 0;
			this.button_ok.Text = "OK";
			this.button_ok.UseVisualStyleBackColor = true;
			this.button_ok.Click += new EventHandler(this.button_ok_Click);
			this.button_cancel.Anchor = AnchorStyles.Bottom;
			this.button_cancel.DialogResult = DialogResult.Cancel;
			this.button_cancel.Location = new Point(202, 280);
			this.button_cancel.Name = "button_cancel";
			this.button_cancel.Size = new Size(75, 23);
			this.button_cancel.TabIndex = 1;
			this.button_cancel.Text = "キャンセル";
			this.button_cancel.UseVisualStyleBackColor = true;
			this.button_cancel.Click += new EventHandler(this.button_cancel_Click);
			this.dataGridView.AllowUserToAddRows = false;
			this.dataGridView.AllowUserToDeleteRows = false;
			this.dataGridView.Anchor = (AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right);
			this.dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridView.Location = new Point(12, 12);
			this.dataGridView.Name = "dataGridView";
			this.dataGridView.RowTemplate.Height = 21;
			this.dataGridView.Size = new Size(358, 242);
			this.dataGridView.TabIndex = 2;
			this.dataGridView.CellValidating += new DataGridViewCellValidatingEventHandler(this.dataGridView_CellValidating);
			base.AutoScaleDimensions = new SizeF(6f, 12f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.ClientSize = new Size(399, 315);
			base.Controls.Add(this.dataGridView);
			base.Controls.Add(this.button_cancel);
			base.Controls.Add(this.button_ok);
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.MinimumSize = new Size(230, 230);
			base.Name = "DlgPosSet";
			base.ShowIcon = false;
			this.Text = "グリッド座標編集";
			base.Load += new EventHandler(this.DlgPosSet_Load);
			((ISupportInitialize)this.dataGridView).EndInit();
			base.ResumeLayout(false);
		}
	}
}
