/*
 * A fixed-size settings dialog that copies three integer values from the shared CData instance
 * into numeric spinners when it loads. It writes them back only when OK is clicked, and Cancel
 * closes without writing. The display group is hidden at load, yet its offset value is still
 * loaded and saved.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;

namespace TransView
{
    public class DlgSetting : Form
    {
        CData cData;

        private System.Windows.Forms.Button button_ok;

        private System.Windows.Forms.Button button_cancel;

        private System.Windows.Forms.NumericUpDown numericUpDown_point_size;

        private System.Windows.Forms.GroupBox groupBox_grid_point;

        private System.Windows.Forms.NumericUpDown numericUpDown_whole_move_speed;

        private System.Windows.Forms.Label label_whole_move_speed;

        private System.Windows.Forms.Label label_grid_point_size;

        private System.Windows.Forms.GroupBox groupBox_display;

        private System.Windows.Forms.NumericUpDown numericUpDown_disp_off;

        private System.Windows.Forms.Label label_disp_off;

        private System.ComponentModel.Container components;

        /// <summary>
        /// If building the controls or fetching the CData instance throws, the form is disposed
        /// before the exception is rethrown, so the partly built form is released.
        /// </summary>
        public DlgSetting()
        {
            try
            {
                InitializeComponent();
                cData = CData.getInstance();
            }
            catch
            {
                base.Dispose(true);
                throw;
            }
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on an explicit dispose, and base disposal runs
            // even if that step throws.
            if (disposing)
            {
                try
                {
                    DisposeComponents();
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

        private void DisposeComponents()
        {
            if (components != null)
            {
                components.Dispose();
            }
        }

        private void InitializeComponent()
        {
            this.button_ok = new System.Windows.Forms.Button();
            this.button_cancel = new System.Windows.Forms.Button();
            this.numericUpDown_point_size = new System.Windows.Forms.NumericUpDown();
            this.groupBox_grid_point = new System.Windows.Forms.GroupBox();
            this.numericUpDown_whole_move_speed = new System.Windows.Forms.NumericUpDown();
            this.label_whole_move_speed = new System.Windows.Forms.Label();
            this.label_grid_point_size = new System.Windows.Forms.Label();
            this.groupBox_display = new System.Windows.Forms.GroupBox();
            this.numericUpDown_disp_off = new System.Windows.Forms.NumericUpDown();
            this.label_disp_off = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_point_size)).BeginInit();
            this.groupBox_grid_point.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_whole_move_speed)).BeginInit();
            this.groupBox_display.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_disp_off)).BeginInit();
            this.SuspendLayout();
            this.button_ok.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.button_ok.Location = new System.Drawing.Point(43, 199);
            this.button_ok.Name = "button_ok";
            this.button_ok.Size = new System.Drawing.Size(75, 23);
            this.button_ok.TabIndex = 0;
            this.button_ok.Text = "OK";
            this.button_ok.UseVisualStyleBackColor = true;
            this.button_ok.Click += new System.EventHandler(this.button_ok_Click);
            this.button_cancel.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.button_cancel.Location = new System.Drawing.Point(144, 199);
            this.button_cancel.Name = "button_cancel";
            this.button_cancel.Size = new System.Drawing.Size(75, 23);
            this.button_cancel.TabIndex = 1;
            this.button_cancel.Text = "キャンセル";
            this.button_cancel.UseVisualStyleBackColor = true;
            this.button_cancel.Click += new System.EventHandler(this.button_cancel_Click);
            this.numericUpDown_point_size.Increment = new decimal(new int[4]
            {
                2,
                0,
                0,
                0
            });
            this.numericUpDown_point_size.Location = new System.Drawing.Point(103, 16);
            this.numericUpDown_point_size.Maximum = new decimal(new int[4]
            {
                11,
                0,
                0,
                0
            });
            this.numericUpDown_point_size.Minimum = new decimal(new int[4]
            {
                3,
                0,
                0,
                0
            });
            this.numericUpDown_point_size.Name = "numericUpDown_point_size";
            this.numericUpDown_point_size.Size = new System.Drawing.Size(56, 19);
            this.numericUpDown_point_size.TabIndex = 2;
            this.numericUpDown_point_size.Value = new decimal(new int[4]
            {
                5,
                0,
                0,
                0
            });
            this.groupBox_grid_point.Controls.Add(this.numericUpDown_whole_move_speed);
            this.groupBox_grid_point.Controls.Add(this.label_whole_move_speed);
            this.groupBox_grid_point.Controls.Add(this.label_grid_point_size);
            this.groupBox_grid_point.Controls.Add(this.numericUpDown_point_size);
            this.groupBox_grid_point.Location = new System.Drawing.Point(12, 12);
            this.groupBox_grid_point.Name = "groupBox_grid_point";
            this.groupBox_grid_point.Size = new System.Drawing.Size(199, 103);
            this.groupBox_grid_point.TabIndex = 4;
            this.groupBox_grid_point.TabStop = false;
            this.groupBox_grid_point.Text = "グリッド";
            this.numericUpDown_whole_move_speed.Location = new System.Drawing.Point(103, 42);
            this.numericUpDown_whole_move_speed.Maximum = new decimal(new int[4]
            {
                5,
                0,
                0,
                0
            });
            this.numericUpDown_whole_move_speed.Minimum = new decimal(new int[4]
            {
                1,
                0,
                0,
                0
            });
            this.numericUpDown_whole_move_speed.Name = "numericUpDown_whole_move_speed";
            this.numericUpDown_whole_move_speed.Size = new System.Drawing.Size(56, 19);
            this.numericUpDown_whole_move_speed.TabIndex = 5;
            this.numericUpDown_whole_move_speed.Value = new decimal(new int[4]
            {
                3,
                0,
                0,
                0
            });
            this.label_whole_move_speed.AutoSize = true;
            this.label_whole_move_speed.Location = new System.Drawing.Point(8, 44);
            this.label_whole_move_speed.Name = "label_whole_move_speed";
            this.label_whole_move_speed.Size = new System.Drawing.Size(77, 12);
            this.label_whole_move_speed.TabIndex = 6;
            this.label_whole_move_speed.Text = "全体移動速度";
            this.label_grid_point_size.AutoSize = true;
            this.label_grid_point_size.Location = new System.Drawing.Point(8, 21);
            this.label_grid_point_size.Name = "label_grid_point_size";
            this.label_grid_point_size.Size = new System.Drawing.Size(70, 12);
            this.label_grid_point_size.TabIndex = 5;
            this.label_grid_point_size.Text = "ポイントサイズ";
            this.groupBox_display.Controls.Add(this.numericUpDown_disp_off);
            this.groupBox_display.Controls.Add(this.label_disp_off);
            this.groupBox_display.Location = new System.Drawing.Point(13, 121);
            this.groupBox_display.Name = "groupBox_display";
            this.groupBox_display.Size = new System.Drawing.Size(200, 63);
            this.groupBox_display.TabIndex = 5;
            this.groupBox_display.TabStop = false;
            this.groupBox_display.Text = "表示";
            this.numericUpDown_disp_off.Location = new System.Drawing.Point(102, 21);
            this.numericUpDown_disp_off.Maximum = new decimal(new int[4]
            {
                500,
                0,
                0,
                0
            });
            this.numericUpDown_disp_off.Name = "numericUpDown_disp_off";
            this.numericUpDown_disp_off.Size = new System.Drawing.Size(56, 19);
            this.numericUpDown_disp_off.TabIndex = 6;
            this.numericUpDown_disp_off.Value = new decimal(new int[4]
            {
                48,
                0,
                0,
                0
            });
            this.label_disp_off.AutoSize = true;
            this.label_disp_off.Location = new System.Drawing.Point(7, 23);
            this.label_disp_off.Name = "label_disp_off";
            this.label_disp_off.Size = new System.Drawing.Size(47, 12);
            this.label_disp_off.TabIndex = 6;
            this.label_disp_off.Text = "オフセット";
            base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 12f);
            base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            base.ClientSize = new System.Drawing.Size(233, 237);
            base.Controls.Add(this.groupBox_display);
            base.Controls.Add(this.groupBox_grid_point);
            base.Controls.Add(this.button_cancel);
            base.Controls.Add(this.button_ok);
            base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "DlgSetting";
            base.ShowIcon = false;
            this.Text = "設定";
            base.FormClosing += new System.Windows.Forms.FormClosingEventHandler(DlgSetting_FormClosing);
            base.Load += new System.EventHandler(DlgSetting_Load);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_point_size)).EndInit();
            this.groupBox_grid_point.ResumeLayout(false);
            this.groupBox_grid_point.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_whole_move_speed)).EndInit();
            this.groupBox_display.ResumeLayout(false);
            this.groupBox_display.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_disp_off)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Assigning Value throws if a stored setting lies outside the spinner's range; for
        /// example, a point_size of 2 or 12 falls outside the 3–11 limits.
        /// </summary>
        private void DlgSetting_Load(object sender, EventArgs e)
        {
            numericUpDown_point_size.Value = cData.point_size;
            numericUpDown_whole_move_speed.Value = cData.whole_move_interval;
            numericUpDown_disp_off.Value = cData.dsp_off;
            groupBox_display.Visible = false;
        }

        private void DlgSetting_FormClosing(object sender, FormClosingEventArgs e)
        {
        }

        private void button_ok_Click(object sender, EventArgs e)
        {
            // Values are written straight into the shared CData instance, while Cancel skips this
            // step and leaves the stored settings unchanged.
            cData.point_size = (int)numericUpDown_point_size.Value;
            cData.whole_move_interval = (int)numericUpDown_whole_move_speed.Value;
            cData.dsp_off = (int)numericUpDown_disp_off.Value;
            Close();
        }

        private void button_cancel_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
