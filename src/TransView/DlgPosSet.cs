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

		public DlgPosSet()
		{
			try
			{
				this.InitializeComponent();
			}
			catch
			{
				// Releases what was built before a failed initialisation, then rethrows.
				base.Dispose(true);
				throw;
			}
		}

		private void ReleaseComponents()
		{
			Container container = this.components;
			if (container != null)
			{
				container.Dispose();
			}
		}

		private void button_cancel_Click(object sender, EventArgs e)
		{
			base.Close();
		}

		private void button_ok_Click(object sender, EventArgs e)
		{
			int num;
			int num1;
			CData.CPoint cPoint;
			int num2;
			int num3;
			int num5;
			int num4 = CData.getInstance().divnum_X;
			num2 = CData.getInstance().divnum_Y;
			CData.CPoint[][] cPointArrayArray = CData.getInstance().mesh;
			if ((num2 + 2) > 1)
			{
				num = 0;
				do
				{
					num1 = 0;
					if ((num4 * 2 + 2) > 0)
					{
						do
						{
							// Row 0 holds the X/Y labels, so grid row num+1 holds mesh line num;
							// each mesh column takes a column pair, X then Y.
							string str = this.dataGridView[num1, num + 1].Value.ToString();
							string str1 = this.dataGridView[num1 + 1, num + 1].Value.ToString();
							// Convert.ToInt32 throws if a cell's text is not a whole number.
							num3 = Convert.ToInt32(str);
							num5 = Convert.ToInt32(str1);
							// The column index halved gives the mesh column: with divnum_X = 3
							// there are 8 columns, and column 6 reads mesh[3].
							cPoint = cPointArrayArray[num1 >> 1][num];
							if (cPoint.x != num3 || cPoint.y != num5)
							{
								// The flag is raised only when a value really differs, so an
								// unchanged OK leaves it as it was.
								CData.getInstance().prm_changed = true;
							}
							cPointArrayArray[num1 >> 1][num].x = num3;
							cPointArrayArray[num1 >> 1][num].y = num5;
							num1 += 2;
						}
						while (num1 < (num4 * 2 + 2));
					}
					num++;
				}
				while ((num + 1) < (num2 + 2));
			}
			CData.getInstance().mesh = cPointArrayArray;
			base.Close();
		}

		private void dataGridView_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
		{
			string str;
			string str1;
			DataGridView dataGridView = (DataGridView)sender;
			// Only edited, existing rows are checked.
			if (e.RowIndex != dataGridView.NewRowIndex && dataGridView.IsCurrentCellDirty)
			{
				str = e.FormattedValue.ToString();
				if (!CheckGridViewPramData(str))
				{
					// Cancelling keeps the edit open until the entry parses.
					e.Cancel = true;
					str1 = "'";
					MessageBox.Show(this, string.Concat(string.Concat(str1, str), str1, "は整数ではありません。"), "TransView", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
			}
		}

		private bool CheckGridViewPramData(string str)
		{
			// button_ok_Click の Convert.ToInt32 が受け付ける整数かどうか
			int num;
			return int.TryParse(str, out num);
		}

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
					// The base form is disposed even if releasing components throws.
					base.Dispose(true);
				}
			}
		}

		private void DlgPosSet_Load(object sender, EventArgs e)
		{
			int num;
			int num1;
			int num2;
			int num3;
			int num4;
			int num5;
			int num6;
			int num7;
			uint num8;
			CData.CPoint[][] cPointArrayArray;
			CData cData = CData.getInstance();
			num1 = cData.divnum_X;
			num5 = cData.divnum_Y;
			this.dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
			this.dataGridView.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.None;
			this.dataGridView.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
			this.dataGridView.Rows.Clear();
			this.dataGridView.Columns.Clear();
			num4 = 0;
			if ((num1 + 1) > 0)
			{
				do
				{
					// Each grid line gets an X and a Y column, and only the X column carries the
					// index as its header.
					this.dataGridView.Columns.Add(num4.ToString(), num4.ToString());
					this.dataGridView.Columns.Add(num4.ToString(), "  ");
					num4++;
				}
				while (num4 < (num1 + 1));
			}
			if ((num5 + 2) > 0)
			{
				// There is one label row plus divnum_Y + 1 data rows.
				num7 = num5 + 2;
				do
				{
					this.dataGridView.Rows.Add();
					num7--;
				}
				while ((uint)num7 > 0);
			}
			num7 = 1;
			if ((num5 + 2) > 1)
			{
				do
				{
					num = num7 - 1;
					// Data row n is labelled n - 1, its mesh line index.
					this.dataGridView.Rows[num7].HeaderCell.Value = num.ToString();
					num7++;
				}
				while (num7 < (num5 + 2));
			}
			this.dataGridView.RowHeadersWidth = 48;
			num2 = 0;
			if ((num1 * 2 + 2) > 0)
			{
				do
				{
					Color controlColor = SystemColors.Control;
					this.dataGridView[num2, 0].Style.BackColor = controlColor;
					this.dataGridView[num2, 0].Value = "X";
					this.dataGridView[num2, 0].ReadOnly = true;
					controlColor = SystemColors.Control;
					this.dataGridView[num2 + 1, 0].Style.BackColor = controlColor;
					this.dataGridView[num2 + 1, 0].Value = "Y";
					this.dataGridView[num2 + 1, 0].ReadOnly = true;
					num2 += 2;
				}
				while (num2 < (num1 * 2 + 2));
			}
			this.dataGridView.MultiSelect = false;
			this.dataGridView.AllowUserToResizeColumns = false;
			this.dataGridView.AllowUserToResizeRows = false;
			cPointArrayArray = CData.getInstance().mesh;
			num6 = 1;
			if ((num5 + 2) > 1)
			{
				do
				{
					num3 = 0;
					if ((num1 * 2 + 2) > 0)
					{
						do
						{
							num8 = (uint)(num3 >> 1);
							this.dataGridView[num3, num6].Value = cPointArrayArray[num8][num6 - 1].x;
							this.dataGridView[num3 + 1, num6].Value = cPointArrayArray[num8][num6 - 1].y;
							num3 += 2;
						}
						while (num3 < (num1 * 2 + 2));
					}
					num6++;
				}
				while (num6 < (num5 + 2));
			}
			this.dataGridView.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);
			num = 0;
			if ((num1 * 2 + 2) > 0)
			{
				do
				{
					// Sorting would reorder rows and break the row-to-mesh index mapping that the
					// OK handler relies on.
					this.dataGridView.Columns[num].SortMode = DataGridViewColumnSortMode.NotSortable;
					num++;
				}
				while (num < (num1 * 2 + 2));
			}
		}

		private void InitializeComponent()
		{
			this.button_ok = new Button();
			this.button_cancel = new Button();
			DataGridView dataGridView = new DataGridView();
			this.dataGridView = dataGridView;
			((ISupportInitialize)dataGridView).BeginInit();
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
