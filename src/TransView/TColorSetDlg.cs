/*
 * Dialog for choosing the mesh line colour and its opacity. On load it copies line_color and
 * transparency from CData into a working colour and a 0–255 spin box that shows 255 minus the
 * stored value. The preview draws a rectangle whose alpha is 255 minus the spin value, which
 * equals the stored value. Only OK writes both back to CData; Cancel closes without saving.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using CData = TransView.CData;

namespace TransView
{
	/// <summary>
	/// 変形メッシュの線色設定用モーダレスダイアログ
	/// </summary>
	public class TColorSetDlg : Form
	{
		/// <summary>
		/// Working colour; it reaches CData only through the OK button.
		/// </summary>
		private Color lineColor;
		private NumericUpDown numericUpDown_transparency;
		private GroupBox groupBox_transparency;
		private Button button_return;
		/// <summary>
		/// Preview rectangle inside the picture box, set in the Load handler.
		/// </summary>
		private Rectangle DrawRect;
		private PictureBox pictureBox_line_color;
		private Button button_ref_color;
		private Button button_ok;
		private Button button_cancel;
		private ColorDialog colorDialog;

        private System.ComponentModel.Container components = null;

        public TColorSetDlg()
        {
            // If InitializeComponent throws, the partly built form is disposed before the
            // exception leaves the constructor.
            bool initialized = false;
            try
            {
                this.InitializeComponent();
                initialized = true;
            }
            finally
            {
                if (!initialized)
                {
                    base.Dispose(true);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    if (this.components != null)
                    {
                        this.components.Dispose();
                    }
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }

        private void InitializeComponent()
        {
            this.pictureBox_line_color = new PictureBox();
            this.button_ref_color = new Button();
            this.button_ok = new Button();
            this.button_cancel = new Button();
            this.colorDialog = new ColorDialog();
            this.numericUpDown_transparency = new NumericUpDown();
            this.groupBox_transparency = new GroupBox();
            this.button_return = new Button();
            ((ISupportInitialize)this.pictureBox_line_color).BeginInit();
            ((ISupportInitialize)this.numericUpDown_transparency).BeginInit();
            this.groupBox_transparency.SuspendLayout();
            base.SuspendLayout();
            this.pictureBox_line_color.BackColor = SystemColors.ControlDark;
            this.pictureBox_line_color.Location = new Point(12, 12);
            this.pictureBox_line_color.Name = "pictureBox_line_color";
            this.pictureBox_line_color.Size = new Size(137, 95);
            this.pictureBox_line_color.TabIndex = 0;
            this.pictureBox_line_color.TabStop = false;
            this.pictureBox_line_color.Paint += new PaintEventHandler(this.pictureBox_line_color_Paint);
            this.button_ref_color.Location = new Point(170, 13);
            this.button_ref_color.Name = "button_ref_color";
            this.button_ref_color.Size = new Size(51, 23);
            this.button_ref_color.TabIndex = 1;
            this.button_ref_color.Text = "参照...";
            this.button_ref_color.UseVisualStyleBackColor = true;
            this.button_ref_color.Click += new EventHandler(this.button_ref_color_Click);
            this.button_ok.Location = new Point(21, 138);
            this.button_ok.Name = "button_ok";
            this.button_ok.Size = new Size(75, 23);
            this.button_ok.TabIndex = 2;
            this.button_ok.Text = "OK";
            this.button_ok.UseVisualStyleBackColor = true;
            this.button_ok.Click += new EventHandler(this.button_ok_Click);
            this.button_cancel.Location = new Point(119, 138);
            this.button_cancel.Name = "button_cancel";
            this.button_cancel.Size = new Size(75, 23);
            this.button_cancel.TabIndex = 3;
            this.button_cancel.Text = "キャンセル";
            this.button_cancel.UseVisualStyleBackColor = true;
            this.button_cancel.Click += new EventHandler(this.button_cancel_Click);
            this.numericUpDown_transparency.Location = new Point(14, 18);
            this.numericUpDown_transparency.Maximum = new decimal(new int[]
            {
                255,
                0,
                0,
                0
            });
            this.numericUpDown_transparency.Name = "numericUpDown_transparency";
            this.numericUpDown_transparency.Size = new Size(58, 19);
            this.numericUpDown_transparency.TabIndex = 4;
            this.numericUpDown_transparency.ValueChanged += new EventHandler(this.numericUpDown_transparency_ValueChanged);
            this.groupBox_transparency.Controls.Add(this.button_return);
            this.groupBox_transparency.Controls.Add(this.numericUpDown_transparency);
            this.groupBox_transparency.Location = new Point(159, 45);
            this.groupBox_transparency.Name = "groupBox_transparency";
            this.groupBox_transparency.Size = new Size(85, 77);
            this.groupBox_transparency.TabIndex = 5;
            this.groupBox_transparency.TabStop = false;
            this.groupBox_transparency.Text = "透明度";
            this.button_return.Location = new Point(13, 45);
            this.button_return.Name = "button_return";
            this.button_return.Size = new Size(58, 23);
            this.button_return.TabIndex = 5;
            this.button_return.Text = "不透明";
            this.button_return.UseVisualStyleBackColor = true;
            this.button_return.Click += new EventHandler(this.button_return_Click);
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(266, 174);
            base.Controls.Add(this.groupBox_transparency);
            base.Controls.Add(this.button_cancel);
            base.Controls.Add(this.button_ok);
            base.Controls.Add(this.button_ref_color);
            base.Controls.Add(this.pictureBox_line_color);
            base.FormBorderStyle = FormBorderStyle.FixedSingle;
            base.MaximizeBox = false;
            base.MaximumSize = new Size(282, 213);
            base.MinimizeBox = false;
            base.MinimumSize = new Size(282, 213);
            base.Name = "TColorSetDlg";
            base.ShowIcon = false;
            this.Text = "線色の設定";
            base.Load += new EventHandler(this.TColorSetDlg_Load);
            ((ISupportInitialize)this.pictureBox_line_color).EndInit();
            ((ISupportInitialize)this.numericUpDown_transparency).EndInit();
            this.groupBox_transparency.ResumeLayout(false);
            base.ResumeLayout(false);
        }

		//============= ここから下はﾕｰｻﾞｰ =============
		private void TColorSetDlg_Load(object sender, EventArgs e) 
		{
			// 線色の設定で、描画クリアが失敗する対応
			pictureBox_line_color.Image = null;
			lineColor = CData.getInstance().line_color;
			// The stored value must be 0..255 so that 255 minus it fits the spin range;
			// NumericUpDown rejects values outside that range. For example, 255 shows 0 and 200
			// shows 55.
			numericUpDown_transparency.Value = Convert.ToDecimal(255 - CData.getInstance().transparency);
			SetButtonStatus();
			this.DrawRect = new Rectangle(20, 20, 100, 50);
		}

		///参照ボタンを押したとき
		private void button_ref_color_Click(object sender, EventArgs e)
		{
			if(colorDialog.ShowDialog() == DialogResult.OK)
			{
				lineColor = colorDialog.Color;
				pictureBox_line_color.Invalidate();
			}
		}

		///キャンセルボタンを押したとき
		private void button_cancel_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		///線色のpictureBoxを更新したとき
		private void pictureBox_line_color_Paint(object sender, PaintEventArgs e)
		{
			const int ALPHA_MAX = 255;
			Pen pen;
			byte alpha;
			// A spin value of 0 gives alpha 255, a fully opaque line; 255 gives alpha 0, an
			// invisible one.
			alpha = (byte)(ALPHA_MAX - numericUpDown_transparency.Value);
			pen = new Pen(Color.FromArgb(alpha, lineColor.R, lineColor.G, lineColor.B));
			e.Graphics.DrawRectangle(pen, this.DrawRect);
			// A new pen is created on each paint, so it is disposed here.
			pen.Dispose();
		}

		///透明度の値が変更された時
		private void numericUpDown_transparency_ValueChanged(object sender, EventArgs e)
		{
			SetButtonStatus();
			pictureBox_line_color.Invalidate();
		}

		///不透明ボタンを押したとき
		private void button_return_Click(object sender, EventArgs e)
		{
			const int RETURN_VAL = 0;
			// 0 means opaque; the spin box's ValueChanged handler then refreshes the button state
			// as well.
			numericUpDown_transparency.Value = Convert.ToDecimal(RETURN_VAL);
			pictureBox_line_color.Invalidate();
		}

		///それぞれのボタンの状態を設定
		private void SetButtonStatus() 
		{
			const int RETURN_VAL = 0;
			// The opaque button is enabled only while some transparency is set.
			if (numericUpDown_transparency.Value > Convert.ToDecimal(RETURN_VAL))
			{
				button_return.Enabled = true;
			}
			else
			{
				button_return.Enabled = false;
			}
		}

		///「ＯＫ」ボタン押下時
		private void button_ok_Click(object sender, EventArgs e)
		{
            CData.getInstance().line_color = lineColor;
            // Converts back to the stored form, so the saved value equals the alpha the preview
            // used.
            CData.getInstance().transparency = 255 - Decimal.ToInt32(numericUpDown_transparency.Value);
            this.Close();
		}
	}
}
