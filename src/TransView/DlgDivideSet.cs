/*
 * Dialog that edits the shared grid division counts, divnum_X and divnum_Y. On Load the current
 * values are copied into the two spin boxes. OK writes them back and sets prm_changed only when at
 * least one differs, and Cancel closes without writing. The spin range of 1 to 32 keeps every mesh
 * index inside the 33-point arrays.
 */
using System;
using System.Windows.Forms;

namespace TransView
{
    /// <summary>
    /// グリッドの分割数の設定
    /// </summary>
    public class DlgDivideSet : Form
    {
        CData cData;

        private System.Windows.Forms.Button button_ok;

        private System.Windows.Forms.Button button_cancel;

        private System.Windows.Forms.GroupBox groupBox_divide;

        private System.Windows.Forms.NumericUpDown numericUpDown_divnum_x;

        private System.Windows.Forms.NumericUpDown numericUpDown_divnum_y;

        private System.Windows.Forms.Label label_divnum_x;

        private System.Windows.Forms.Label label_divnum_y;

        public DlgDivideSet()
        {
            InitializeComponent();
            // The dialog reads and writes the same shared CData as the main form.
            cData = CData.getInstance();
        }

        private void InitializeComponent()
        {
            this.button_ok = new System.Windows.Forms.Button();
            this.button_cancel = new System.Windows.Forms.Button();
            this.groupBox_divide = new System.Windows.Forms.GroupBox();
            this.numericUpDown_divnum_x = new System.Windows.Forms.NumericUpDown();
            this.numericUpDown_divnum_y = new System.Windows.Forms.NumericUpDown();
            this.label_divnum_x = new System.Windows.Forms.Label();
            this.label_divnum_y = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_divnum_x)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_divnum_y)).BeginInit();
            this.groupBox_divide.SuspendLayout();
            this.SuspendLayout();
            this.button_ok.Location = new System.Drawing.Point(43, 99);
            this.button_ok.Name = "button_ok";
            this.button_ok.Size = new System.Drawing.Size(75, 23);
            this.button_ok.TabIndex = 0;
            this.button_ok.Text = "OK";
            this.button_ok.UseVisualStyleBackColor = true;
            this.button_ok.Click += new System.EventHandler(this.button_ok_Click);
            this.button_cancel.Location = new System.Drawing.Point(144, 99);
            this.button_cancel.Name = "button_cancel";
            this.button_cancel.Size = new System.Drawing.Size(75, 23);
            this.button_cancel.TabIndex = 1;
            this.button_cancel.Text = "キャンセル";
            this.button_cancel.UseVisualStyleBackColor = true;
            this.button_cancel.Click += new System.EventHandler(this.button_cancel_Click);
            this.groupBox_divide.Controls.Add(this.numericUpDown_divnum_x);
            this.groupBox_divide.Controls.Add(this.numericUpDown_divnum_y);
            this.groupBox_divide.Controls.Add(this.label_divnum_x);
            this.groupBox_divide.Controls.Add(this.label_divnum_y);
            this.groupBox_divide.Location = new System.Drawing.Point(12, 12);
            this.groupBox_divide.Name = "groupBox_divide";
            this.groupBox_divide.Size = new System.Drawing.Size(207, 75);
            this.groupBox_divide.TabIndex = 2;
            this.groupBox_divide.TabStop = false;
            this.groupBox_divide.Text = "分割数";
            this.label_divnum_x.AutoSize = true;
            this.label_divnum_x.Location = new System.Drawing.Point(8, 21);
            this.label_divnum_x.Name = "label_divnum_x";
            this.label_divnum_x.Size = new System.Drawing.Size(65, 12);
            this.label_divnum_x.Text = "横（X方向）";
            this.label_divnum_y.AutoSize = true;
            this.label_divnum_y.Location = new System.Drawing.Point(8, 47);
            this.label_divnum_y.Name = "label_divnum_y";
            this.label_divnum_y.Size = new System.Drawing.Size(65, 12);
            this.label_divnum_y.Text = "縦（Y方向）";
            // メッシュは 33 x 33 点まで
            this.numericUpDown_divnum_x.Location = new System.Drawing.Point(103, 19);
            this.numericUpDown_divnum_x.Maximum = 32;
            this.numericUpDown_divnum_x.Minimum = 1;
            this.numericUpDown_divnum_x.Name = "numericUpDown_divnum_x";
            this.numericUpDown_divnum_x.Size = new System.Drawing.Size(56, 19);
            this.numericUpDown_divnum_x.TabIndex = 0;
            this.numericUpDown_divnum_x.Value = 8;
            this.numericUpDown_divnum_y.Location = new System.Drawing.Point(103, 45);
            this.numericUpDown_divnum_y.Maximum = 32;
            this.numericUpDown_divnum_y.Minimum = 1;
            this.numericUpDown_divnum_y.Name = "numericUpDown_divnum_y";
            this.numericUpDown_divnum_y.Size = new System.Drawing.Size(56, 19);
            this.numericUpDown_divnum_y.TabIndex = 1;
            this.numericUpDown_divnum_y.Value = 6;
            base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 12f);
            base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            base.ClientSize = new System.Drawing.Size(233, 137);
            base.Controls.Add(this.groupBox_divide);
            base.Controls.Add(this.button_cancel);
            base.Controls.Add(this.button_ok);
            base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "DlgDivideSet";
            base.ShowIcon = false;
            this.Text = "分割設定";
            base.Load += new System.EventHandler(DlgDivideSet_Load);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_divnum_x)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_divnum_y)).EndInit();
            this.groupBox_divide.ResumeLayout(false);
            this.groupBox_divide.PerformLayout();
            this.ResumeLayout(false);
        }

        private void DlgDivideSet_Load(object sender, EventArgs e)
        {
            numericUpDown_divnum_x.Value = cData.divnum_X;
            numericUpDown_divnum_y.Value = cData.divnum_Y;
        }

        private void button_ok_Click(object sender, EventArgs e)
        {
            int divnum_x = (int)numericUpDown_divnum_x.Value;
            int divnum_y = (int)numericUpDown_divnum_y.Value;
            // Pressing OK with unchanged values leaves prm_changed as it was.
            if ((divnum_x != cData.divnum_X) || (divnum_y != cData.divnum_Y))
            {
                cData.divnum_X = divnum_x;
                cData.divnum_Y = divnum_y;
                cData.prm_changed = true;
            }
            Close();
        }

        private void button_cancel_Click(object sender, EventArgs e)
        {
            // 書き込まずに閉じる
            Close();
        }
    }
}
