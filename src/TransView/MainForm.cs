/*
 * Main window of a grid-based image warping tool. The input tab shows a loaded image with a grid
 * of points that the user drags, nudges with arrow keys or shifts as a whole. The output tab reads
 * the size fields, has the transform object build the warped pixels and shows them. All state
 * lives in the object returned by CData.getInstance(): mesh, image bytes and flags such as
 * set_rect, on_move, btn_undo and prm_changed. CMesh edits that mesh and keeps undo history. Load
 * must run before any other handler, because it creates cData, cMesh, cTrans and both bitmaps.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;


namespace TransView
{
	/// <summary>
	/// MainForm の概要の説明
	/// </summary>
	public partial class MainForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Display copy of the input image, drawn at offset (dsp_off, dsp_off); replaced by
		/// SetSrcImage and disposed on close.
		/// </summary>
		private Bitmap bmpSrc;
		/// <summary>
		/// Output image, recreated by MakeBitmap8bpp or MakeBitmapColor on each run; the copy and
		/// save buttons read it.
		/// </summary>
		private Bitmap bmpDst;
		private CMesh cMesh;			// メッシュオブジェクト
		private CData cData;
		private CTransform cTrans;		// 全体変形オブジェクト
		private ToolTip tooltip;
		/// <summary>
		/// Help texts shown as a tooltip when a point is grabbed; help_msg2 is used when Alt was
		/// held.
		/// </summary>
		private string help_msg1;
		private string help_msg2;
		/// <summary>
		/// Tooltip position relative to the form, in pixels.
		/// </summary>
		private int msg_x;
		private int msg_y;
		/// <summary>
		/// Tooltip display time in milliseconds; 600000 ms is ten minutes, and MouseUp hides it
		/// earlier.
		/// </summary>
		private int msg_disp_time;
		private System.Windows.Forms.GroupBox groupBox_in_state;
		private System.Windows.Forms.GroupBox groupBox_in_function;
		private System.Windows.Forms.Label label_xy1;
		private System.Windows.Forms.GroupBox groupBox_out_status;
		private System.Windows.Forms.GroupBox groupBox_out_function;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.PictureBox pictureBox_out;
		private System.Windows.Forms.Label label_prm_name_1;
		private System.Windows.Forms.Label label_prm_name_2;
		private System.Windows.Forms.SaveFileDialog saveFileDialog_img;
		private System.Windows.Forms.Button button_setting;
		private System.Windows.Forms.Button button_Reversal_left_right;
		private System.Windows.Forms.Button button_Reversal_up_down;
		private System.Windows.Forms.Timer timer_whole_move;
		private System.Windows.Forms.GroupBox groupBox_grid;
		private System.Windows.Forms.Button button_grid_area_set;
		private System.Windows.Forms.Button button_prm_save;
		private System.Windows.Forms.Button button_prm_open;
		private System.Windows.Forms.Label label_trial_ver_msg;
		private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel3;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label_xy2;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.PictureBox pictureBox_in;
		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.TabPage tabPage_input;
		private System.Windows.Forms.Label label_KIT_logo1;
		private System.Windows.Forms.CheckBox checkBox_grid_display1;
		private System.Windows.Forms.Button button_exit1;
		private System.Windows.Forms.GroupBox groupBox_Whole_movement;
		private System.Windows.Forms.Button button_move_down;
		private System.Windows.Forms.Button button_move_right;
		private System.Windows.Forms.Button button_move_left;
		private System.Windows.Forms.Button button_move_up;
		private System.Windows.Forms.GroupBox groupBox_in_proc;
		private System.Windows.Forms.Button button_pos_set;
		private System.Windows.Forms.Button button_reset;
		private System.Windows.Forms.Button button_line_color;
		private System.Windows.Forms.Button button_undo;
		private System.Windows.Forms.Button button_divide_set;
		private System.Windows.Forms.Button button_img_read;
		private System.Windows.Forms.GroupBox groupBox_prm;
		private System.Windows.Forms.TabPage tabPage_output;
		private System.Windows.Forms.StatusStrip statusStrip;
		private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
		private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel_input_img_size;
		private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel_input_img_path;
		private System.Windows.Forms.GroupBox groupBox_out_setting;
		private System.Windows.Forms.Label label_layout_size;
		private System.Windows.Forms.Label label_layout_sp;
		private System.Windows.Forms.Label label_whole_size;
		private System.Windows.Forms.TextBox textBox_layout_size_y;
		private System.Windows.Forms.TextBox textBox_layout_sp_y;
		private System.Windows.Forms.TextBox textBox_wholeSize_y;
		private System.Windows.Forms.TextBox textBox_layout_size_x;
		private System.Windows.Forms.TextBox textBox_layout_sp_x;
		private System.Windows.Forms.TextBox textBox_wholeSize_x;
		private System.Windows.Forms.Label label_y;
		private System.Windows.Forms.Label label_x;
		private System.Windows.Forms.Label label_KIT_logo2;
		private System.Windows.Forms.CheckBox checkBox_grid_display2;
		private System.Windows.Forms.Button button_exit2;
		private System.Windows.Forms.GroupBox groupBox_image;
		private System.Windows.Forms.Button button_img_save;
		private System.Windows.Forms.Button button_img_copy;
		private System.Windows.Forms.GroupBox groupBox_Transformation;
		private System.Windows.Forms.Button button_Trans_table_save;
		private System.Windows.Forms.Button button_Trans_execution;
		private System.Windows.Forms.CheckBox checkBox_bilinear_on;
		private System.Windows.Forms.OpenFileDialog openFileDialog_prm;
		private System.Windows.Forms.SaveFileDialog saveFileDialog_prm;
		private System.Windows.Forms.OpenFileDialog openFileDialog_img;
		private System.ComponentModel.IContainer components;


		/// <summary>
		/// Only builds controls and help strings; data objects are created later in MainForm_Load.
		/// </summary>
		public MainForm()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();

			help_msg1 = "グリッド位置微調整は（↑↓←→）キー、垂直・水平移動はCtrlキー";
			help_msg2 = "描画領域外のグリッド選択はAlt+クリック（切替はTab）";
		}

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the components container (timer and tooltip) is released here; bitmaps, mesh
			// and transform are disposed in MainForm_FormClosing instead.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows フォーム デザイナで生成されたコード
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager res = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
			panel1 = new System.Windows.Forms.Panel();
			pictureBox_in = new System.Windows.Forms.PictureBox();
			tabControl = new System.Windows.Forms.TabControl();
			tabPage_input = new System.Windows.Forms.TabPage();
			groupBox_in_state = new System.Windows.Forms.GroupBox();
			label_xy1 = new System.Windows.Forms.Label();
			label_prm_name_1 = new System.Windows.Forms.Label();
			groupBox_in_function = new System.Windows.Forms.GroupBox();
			groupBox_grid = new System.Windows.Forms.GroupBox();
			label1 = new System.Windows.Forms.Label();
			button_grid_area_set = new System.Windows.Forms.Button();
			checkBox_grid_display1 = new System.Windows.Forms.CheckBox();
			label_KIT_logo1 = new System.Windows.Forms.Label();
			button_exit1 = new System.Windows.Forms.Button();
			groupBox_Whole_movement = new System.Windows.Forms.GroupBox();
			button_move_down = new System.Windows.Forms.Button();
			button_move_right = new System.Windows.Forms.Button();
			button_move_left = new System.Windows.Forms.Button();
			button_move_up = new System.Windows.Forms.Button();
			groupBox_in_proc = new System.Windows.Forms.GroupBox();
			button_Reversal_up_down = new System.Windows.Forms.Button();
			button_Reversal_left_right = new System.Windows.Forms.Button();
			button_setting = new System.Windows.Forms.Button();
			button_pos_set = new System.Windows.Forms.Button();
			button_reset = new System.Windows.Forms.Button();
			button_line_color = new System.Windows.Forms.Button();
			button_undo = new System.Windows.Forms.Button();
			button_divide_set = new System.Windows.Forms.Button();
			button_img_read = new System.Windows.Forms.Button();
			groupBox_prm = new System.Windows.Forms.GroupBox();
			button_prm_save = new System.Windows.Forms.Button();
			button_prm_open = new System.Windows.Forms.Button();
			tabPage_output = new System.Windows.Forms.TabPage();
			panel2 = new System.Windows.Forms.Panel();
			pictureBox_out = new System.Windows.Forms.PictureBox();
			groupBox_out_function = new System.Windows.Forms.GroupBox();
			groupBox_out_setting = new System.Windows.Forms.GroupBox();
			label_trial_ver_msg = new System.Windows.Forms.Label();
			label_layout_size = new System.Windows.Forms.Label();
			label_layout_sp = new System.Windows.Forms.Label();
			label_whole_size = new System.Windows.Forms.Label();
			textBox_layout_size_y = new System.Windows.Forms.TextBox();
			textBox_layout_sp_y = new System.Windows.Forms.TextBox();
			textBox_wholeSize_y = new System.Windows.Forms.TextBox();
			textBox_layout_size_x = new System.Windows.Forms.TextBox();
			textBox_layout_sp_x = new System.Windows.Forms.TextBox();
			textBox_wholeSize_x = new System.Windows.Forms.TextBox();
			label_y = new System.Windows.Forms.Label();
			label_x = new System.Windows.Forms.Label();
			groupBox_Transformation = new System.Windows.Forms.GroupBox();
			button_Trans_table_save = new System.Windows.Forms.Button();
			button_Trans_execution = new System.Windows.Forms.Button();
			checkBox_bilinear_on = new System.Windows.Forms.CheckBox();
			label_KIT_logo2 = new System.Windows.Forms.Label();
			groupBox_image = new System.Windows.Forms.GroupBox();
			button_img_save = new System.Windows.Forms.Button();
			button_img_copy = new System.Windows.Forms.Button();
			checkBox_grid_display2 = new System.Windows.Forms.CheckBox();
			button_exit2 = new System.Windows.Forms.Button();
			groupBox_out_status = new System.Windows.Forms.GroupBox();
			label_prm_name_2 = new System.Windows.Forms.Label();
			label_xy2 = new System.Windows.Forms.Label();
			statusStrip = new System.Windows.Forms.StatusStrip();
			toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
			toolStripStatusLabel_input_img_size = new System.Windows.Forms.ToolStripStatusLabel();
			toolStripStatusLabel_input_img_path = new System.Windows.Forms.ToolStripStatusLabel();
			toolStripStatusLabel3 = new System.Windows.Forms.ToolStripStatusLabel();
			openFileDialog_prm = new System.Windows.Forms.OpenFileDialog();
			saveFileDialog_prm = new System.Windows.Forms.SaveFileDialog();
			openFileDialog_img = new System.Windows.Forms.OpenFileDialog();
			saveFileDialog_img = new System.Windows.Forms.SaveFileDialog();
			timer_whole_move = new System.Windows.Forms.Timer(this.components);
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox_in)).BeginInit();
			this.tabControl.SuspendLayout();
			this.tabPage_input.SuspendLayout();
			this.groupBox_in_state.SuspendLayout();
			this.groupBox_in_function.SuspendLayout();
			this.groupBox_grid.SuspendLayout();
			this.groupBox_Whole_movement.SuspendLayout();
			this.groupBox_in_proc.SuspendLayout();
			this.groupBox_prm.SuspendLayout();
			this.tabPage_output.SuspendLayout();
			this.panel2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox_out)).BeginInit();
			this.groupBox_out_function.SuspendLayout();
			this.groupBox_out_setting.SuspendLayout();
			this.groupBox_Transformation.SuspendLayout();
			this.groupBox_image.SuspendLayout();
			this.groupBox_out_status.SuspendLayout();
			this.statusStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left) 
				| AnchorStyles.Right);
			this.panel1.AutoScroll = true;
			this.panel1.BackColor = System.Drawing.Color.Blue;
			this.panel1.Controls.Add(this.pictureBox_in);
			this.panel1.Location = new System.Drawing.Point(-7, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(747, 539);
			this.panel1.TabIndex = 0;
			this.panel1.MouseDown += new MouseEventHandler(this.panel1_MouseDown);
			this.panel1.MouseMove += new MouseEventHandler(this.panel1_MouseMove);
			this.panel1.MouseUp += new MouseEventHandler(this.panel1_MouseUp);
			// 
			// pictureBox_in
			// 
			this.pictureBox_in.BackColor = System.Drawing.Color.Blue;
			this.pictureBox_in.Location = new System.Drawing.Point(0, 0);
			this.pictureBox_in.Name = "pictureBox_in";
			this.pictureBox_in.Size = new System.Drawing.Size(640, 480);
			this.pictureBox_in.TabIndex = 0;
			this.pictureBox_in.TabStop = false;
			this.pictureBox_in.Paint += new PaintEventHandler(this.pictureBox_in_Paint);
			this.pictureBox_in.MouseDown += new MouseEventHandler(this.pictureBox_in_MouseDown);
			this.pictureBox_in.MouseMove += new MouseEventHandler(this.pictureBox_in_MouseMove);
			this.pictureBox_in.MouseUp += new MouseEventHandler(this.pictureBox_in_MouseUp);
			// 
			// tabControl
			// 
			this.tabControl.Alignment = TabAlignment.Bottom;
			this.tabControl.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left) 
				| AnchorStyles.Right);
			this.tabControl.Controls.Add(this.tabPage_input);
			this.tabControl.Controls.Add(this.tabPage_output);
			this.tabControl.ItemSize = new System.Drawing.Size(60, 25);
			this.tabControl.Location = new System.Drawing.Point(0, 0);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(754, 733);
			this.tabControl.SizeMode = TabSizeMode.Fixed;
			this.tabControl.TabIndex = 1;
			this.tabControl.SelectedIndexChanged += new System.EventHandler(this.tabControl_SelectedIndexChanged);
			this.tabControl.Selecting += new TabControlCancelEventHandler(this.tabControl_Selecting);
			// 
			// tabPage_input
			// 
			this.tabPage_input.BackColor = System.Drawing.SystemColors.Control;
			this.tabPage_input.Controls.Add(this.panel1);
			this.tabPage_input.Controls.Add(this.groupBox_in_state);
			this.tabPage_input.Controls.Add(this.groupBox_in_function);
			this.tabPage_input.Location = new System.Drawing.Point(4, 4);
			this.tabPage_input.Name = "tabPage_input";
			this.tabPage_input.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage_input.Size = new System.Drawing.Size(746, 700);
			this.tabPage_input.TabIndex = 0;
			this.tabPage_input.Text = "入力";
			// 
			// groupBox_in_state
			// 
			this.groupBox_in_state.Anchor = ((AnchorStyles.Bottom | AnchorStyles.Left) 
				| AnchorStyles.Right);
			this.groupBox_in_state.Controls.Add(this.label_xy1);
			this.groupBox_in_state.Controls.Add(this.label_prm_name_1);
			this.groupBox_in_state.Location = new System.Drawing.Point(-3, 537);
			this.groupBox_in_state.Name = "groupBox_in_state";
			this.groupBox_in_state.Size = new System.Drawing.Size(743, 34);
			this.groupBox_in_state.TabIndex = 7;
			this.groupBox_in_state.TabStop = false;
			// 
			// label_xy1
			// 
			this.label_xy1.BackColor = System.Drawing.SystemColors.Window;
			this.label_xy1.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.label_xy1.ForeColor = System.Drawing.Color.Blue;
			this.label_xy1.Location = new System.Drawing.Point(573, 12);
			this.label_xy1.Name = "label_xy1";
			this.label_xy1.Size = new System.Drawing.Size(116, 18);
			this.label_xy1.TabIndex = 0;
			this.label_xy1.Text = "0, 0";
			this.label_xy1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// label_prm_name_1
			// 
			this.label_prm_name_1.AutoSize = true;
			this.label_prm_name_1.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.label_prm_name_1.ForeColor = System.Drawing.SystemColors.ActiveCaption;
			this.label_prm_name_1.Location = new System.Drawing.Point(6, 13);
			this.label_prm_name_1.Name = "label_prm_name_1";
			this.label_prm_name_1.Size = new System.Drawing.Size(0, 13);
			this.label_prm_name_1.TabIndex = 1;
			// 
			// groupBox_in_function
			// 
			this.groupBox_in_function.Anchor = ((AnchorStyles.Bottom | AnchorStyles.Left) 
				| AnchorStyles.Right);
			this.groupBox_in_function.BackColor = System.Drawing.SystemColors.Control;
			this.groupBox_in_function.Controls.Add(this.groupBox_grid);
			this.groupBox_in_function.Controls.Add(this.label_KIT_logo1);
			this.groupBox_in_function.Controls.Add(this.button_exit1);
			this.groupBox_in_function.Controls.Add(this.groupBox_Whole_movement);
			this.groupBox_in_function.Controls.Add(this.groupBox_in_proc);
			this.groupBox_in_function.Controls.Add(this.groupBox_prm);
			this.groupBox_in_function.Location = new System.Drawing.Point(-3, 566);
			this.groupBox_in_function.Name = "groupBox_in_function";
			this.groupBox_in_function.Size = new System.Drawing.Size(743, 129);
			this.groupBox_in_function.TabIndex = 6;
			this.groupBox_in_function.TabStop = false;
			// 
			// groupBox_grid
			// 
			this.groupBox_grid.Controls.Add(this.label1);
			this.groupBox_grid.Controls.Add(this.button_grid_area_set);
			this.groupBox_grid.Controls.Add(this.checkBox_grid_display1);
			this.groupBox_grid.Location = new System.Drawing.Point(539, 11);
			this.groupBox_grid.Name = "groupBox_grid";
			this.groupBox_grid.Size = new System.Drawing.Size(97, 88);
			this.groupBox_grid.TabIndex = 8;
			this.groupBox_grid.TabStop = false;
			this.groupBox_grid.Text = "グリッド";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.ForeColor = System.Drawing.Color.Red;
			this.label1.Location = new System.Drawing.Point(6, 65);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(53, 12);
			this.label1.TabIndex = 10;
			this.label1.Text = "β版機能";
			// 
			// button_grid_area_set
			// 
			this.button_grid_area_set.BackColor = System.Drawing.SystemColors.Control;
			this.button_grid_area_set.Location = new System.Drawing.Point(6, 39);
			this.button_grid_area_set.Name = "button_grid_area_set";
			this.button_grid_area_set.Size = new System.Drawing.Size(75, 23);
			this.button_grid_area_set.TabIndex = 9;
			this.button_grid_area_set.Text = "領域設定";
			this.button_grid_area_set.UseVisualStyleBackColor = false;
			this.button_grid_area_set.Click += new System.EventHandler(this.button_grid_area_set_Click);
			// 
			// checkBox_grid_display1
			// 
			this.checkBox_grid_display1.AutoSize = true;
			this.checkBox_grid_display1.Checked = true;
			this.checkBox_grid_display1.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBox_grid_display1.Location = new System.Drawing.Point(6, 17);
			this.checkBox_grid_display1.Name = "checkBox_grid_display1";
			this.checkBox_grid_display1.Size = new System.Drawing.Size(48, 16);
			this.checkBox_grid_display1.TabIndex = 4;
			this.checkBox_grid_display1.Text = "表示";
			this.checkBox_grid_display1.UseVisualStyleBackColor = true;
			this.checkBox_grid_display1.CheckedChanged += new System.EventHandler(this.checkBox_grid_display1_CheckedChanged);
			// 
			// label_KIT_logo1
			// 
			this.label_KIT_logo1.AutoSize = true;
			this.label_KIT_logo1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label_KIT_logo1.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.label_KIT_logo1.ForeColor = System.Drawing.Color.Blue;
			this.label_KIT_logo1.Location = new System.Drawing.Point(606, 102);
			this.label_KIT_logo1.Name = "label_KIT_logo1";
			this.label_KIT_logo1.Size = new System.Drawing.Size(119, 18);
			this.label_KIT_logo1.TabIndex = 5;
			this.label_KIT_logo1.Text = "BrireTec";
			// 
			// button_exit1
			// 
			this.button_exit1.Location = new System.Drawing.Point(659, 72);
			this.button_exit1.Name = "button_exit1";
			this.button_exit1.Size = new System.Drawing.Size(66, 23);
			this.button_exit1.TabIndex = 3;
			this.button_exit1.Text = "終了";
			this.button_exit1.UseVisualStyleBackColor = true;
			this.button_exit1.Click += new System.EventHandler(this.button_exit1_Click);
			// 
			// groupBox_Whole_movement
			// 
			this.groupBox_Whole_movement.Controls.Add(this.button_move_down);
			this.groupBox_Whole_movement.Controls.Add(this.button_move_right);
			this.groupBox_Whole_movement.Controls.Add(this.button_move_left);
			this.groupBox_Whole_movement.Controls.Add(this.button_move_up);
			this.groupBox_Whole_movement.Location = new System.Drawing.Point(441, 11);
			this.groupBox_Whole_movement.Name = "groupBox_Whole_movement";
			this.groupBox_Whole_movement.Size = new System.Drawing.Size(90, 113);
			this.groupBox_Whole_movement.TabIndex = 2;
			this.groupBox_Whole_movement.TabStop = false;
			this.groupBox_Whole_movement.Text = "全体移動";
			// 
			// button_move_down
			// 
			this.button_move_down.BackgroundImage = ((System.Drawing.Image)(res.GetObject("button_move_down.BackgroundImage")));
			this.button_move_down.Location = new System.Drawing.Point(29, 64);
			this.button_move_down.Name = "button_move_down";
			this.button_move_down.Size = new System.Drawing.Size(26, 26);
			this.button_move_down.TabIndex = 3;
			this.button_move_down.UseVisualStyleBackColor = true;
			this.button_move_down.MouseDown += new MouseEventHandler(this.button_move_down_MouseDown);
			this.button_move_down.MouseUp += new MouseEventHandler(this.button_move_down_MouseUp);
			// 
			// button_move_right
			// 
			this.button_move_right.BackgroundImage = ((System.Drawing.Image)(res.GetObject("button_move_right.BackgroundImage")));
			this.button_move_right.Location = new System.Drawing.Point(52, 41);
			this.button_move_right.Name = "button_move_right";
			this.button_move_right.Size = new System.Drawing.Size(26, 26);
			this.button_move_right.TabIndex = 2;
			this.button_move_right.UseVisualStyleBackColor = true;
			this.button_move_right.MouseDown += new MouseEventHandler(this.button_move_right_MouseDown);
			this.button_move_right.MouseUp += new MouseEventHandler(this.button_move_right_MouseUp);
			// 
			// button_move_left
			// 
			this.button_move_left.BackgroundImage = ((System.Drawing.Image)(res.GetObject("button_move_left.BackgroundImage")));
			this.button_move_left.Location = new System.Drawing.Point(6, 41);
			this.button_move_left.Name = "button_move_left";
			this.button_move_left.Size = new System.Drawing.Size(26, 26);
			this.button_move_left.TabIndex = 1;
			this.button_move_left.UseVisualStyleBackColor = true;
			this.button_move_left.MouseDown += new MouseEventHandler(this.button_move_left_MouseDown);
			this.button_move_left.MouseUp += new MouseEventHandler(this.button_move_left_MouseUp);
			// 
			// button_move_up
			// 
			this.button_move_up.BackgroundImage = ((System.Drawing.Image)(res.GetObject("button_move_up.BackgroundImage")));
			this.button_move_up.BackgroundImageLayout = ImageLayout.Center;
			this.button_move_up.Location = new System.Drawing.Point(29, 18);
			this.button_move_up.Name = "button_move_up";
			this.button_move_up.Size = new System.Drawing.Size(26, 26);
			this.button_move_up.TabIndex = 0;
			this.button_move_up.UseVisualStyleBackColor = true;
			this.button_move_up.MouseDown += new MouseEventHandler(this.button_move_up_MouseDown);
			this.button_move_up.MouseUp += new MouseEventHandler(this.button_move_up_MouseUp);
			// 
			// groupBox_in_proc
			// 
			this.groupBox_in_proc.Controls.Add(this.button_Reversal_up_down);
			this.groupBox_in_proc.Controls.Add(this.button_Reversal_left_right);
			this.groupBox_in_proc.Controls.Add(this.button_setting);
			this.groupBox_in_proc.Controls.Add(this.button_pos_set);
			this.groupBox_in_proc.Controls.Add(this.button_reset);
			this.groupBox_in_proc.Controls.Add(this.button_line_color);
			this.groupBox_in_proc.Controls.Add(this.button_undo);
			this.groupBox_in_proc.Controls.Add(this.button_divide_set);
			this.groupBox_in_proc.Controls.Add(this.button_img_read);
			this.groupBox_in_proc.Location = new System.Drawing.Point(102, 11);
			this.groupBox_in_proc.Name = "groupBox_in_proc";
			this.groupBox_in_proc.Size = new System.Drawing.Size(335, 113);
			this.groupBox_in_proc.TabIndex = 1;
			this.groupBox_in_proc.TabStop = false;
			// 
			// button_Reversal_up_down
			// 
			this.button_Reversal_up_down.BackColor = System.Drawing.SystemColors.Control;
			this.button_Reversal_up_down.Location = new System.Drawing.Point(249, 50);
			this.button_Reversal_up_down.Name = "button_Reversal_up_down";
			this.button_Reversal_up_down.Size = new System.Drawing.Size(75, 23);
			this.button_Reversal_up_down.TabIndex = 8;
			this.button_Reversal_up_down.Text = "上下反転";
			this.button_Reversal_up_down.UseVisualStyleBackColor = false;
			this.button_Reversal_up_down.Visible = false;
			this.button_Reversal_up_down.Click += new System.EventHandler(this.button_Reversal_up_down_Click);
			// 
			// button_Reversal_left_right
			// 
			this.button_Reversal_left_right.BackColor = System.Drawing.SystemColors.Control;
			this.button_Reversal_left_right.Location = new System.Drawing.Point(249, 18);
			this.button_Reversal_left_right.Name = "button_Reversal_left_right";
			this.button_Reversal_left_right.Size = new System.Drawing.Size(75, 23);
			this.button_Reversal_left_right.TabIndex = 7;
			this.button_Reversal_left_right.Text = "左右反転";
			this.button_Reversal_left_right.UseVisualStyleBackColor = false;
			this.button_Reversal_left_right.Visible = false;
			this.button_Reversal_left_right.Click += new System.EventHandler(this.button_Reversal_left_right_Click);
			// 
			// button_setting
			// 
			this.button_setting.Location = new System.Drawing.Point(249, 81);
			this.button_setting.Name = "button_setting";
			this.button_setting.Size = new System.Drawing.Size(75, 23);
			this.button_setting.TabIndex = 6;
			this.button_setting.Text = "設定...";
			this.button_setting.UseVisualStyleBackColor = true;
			this.button_setting.Click += new System.EventHandler(this.button_setting_Click);
			// 
			// button_pos_set
			// 
			this.button_pos_set.Location = new System.Drawing.Point(168, 50);
			this.button_pos_set.Name = "button_pos_set";
			this.button_pos_set.Size = new System.Drawing.Size(75, 23);
			this.button_pos_set.TabIndex = 5;
			this.button_pos_set.Text = "編集...";
			this.button_pos_set.UseVisualStyleBackColor = true;
			this.button_pos_set.Click += new System.EventHandler(this.button_pos_set_Click);
			// 
			// button_reset
			// 
			this.button_reset.Location = new System.Drawing.Point(87, 50);
			this.button_reset.Name = "button_reset";
			this.button_reset.Size = new System.Drawing.Size(75, 23);
			this.button_reset.TabIndex = 4;
			this.button_reset.Text = "座標リセット...";
			this.button_reset.UseVisualStyleBackColor = true;
			this.button_reset.Click += new System.EventHandler(this.button_reset_Click);
			// 
			// button_line_color
			// 
			this.button_line_color.Location = new System.Drawing.Point(6, 50);
			this.button_line_color.Name = "button_line_color";
			this.button_line_color.Size = new System.Drawing.Size(75, 23);
			this.button_line_color.TabIndex = 3;
			this.button_line_color.Text = "線色...";
			this.button_line_color.UseVisualStyleBackColor = true;
			this.button_line_color.Click += new System.EventHandler(this.button_line_color_Click);
			// 
			// button_undo
			// 
			this.button_undo.Location = new System.Drawing.Point(168, 18);
			this.button_undo.Name = "button_undo";
			this.button_undo.Size = new System.Drawing.Size(75, 23);
			this.button_undo.TabIndex = 2;
			this.button_undo.Text = "元に戻す";
			this.button_undo.UseVisualStyleBackColor = true;
			this.button_undo.Click += new System.EventHandler(this.button_undo_Click);
			// 
			// button_divide_set
			// 
			this.button_divide_set.Location = new System.Drawing.Point(87, 18);
			this.button_divide_set.Name = "button_divide_set";
			this.button_divide_set.Size = new System.Drawing.Size(75, 23);
			this.button_divide_set.TabIndex = 1;
			this.button_divide_set.Text = "分割設定...";
			this.button_divide_set.UseVisualStyleBackColor = true;
			this.button_divide_set.Click += new System.EventHandler(this.button_divide_set_Click);
			// 
			// button_img_read
			// 
			this.button_img_read.Location = new System.Drawing.Point(6, 18);
			this.button_img_read.Name = "button_img_read";
			this.button_img_read.Size = new System.Drawing.Size(75, 23);
			this.button_img_read.TabIndex = 0;
			this.button_img_read.Text = "画像読込...";
			this.button_img_read.UseVisualStyleBackColor = true;
			this.button_img_read.Click += new System.EventHandler(this.button_img_read_Click);
			// 
			// groupBox_prm
			// 
			this.groupBox_prm.Controls.Add(this.button_prm_save);
			this.groupBox_prm.Controls.Add(this.button_prm_open);
			this.groupBox_prm.Location = new System.Drawing.Point(3, 11);
			this.groupBox_prm.Name = "groupBox_prm";
			this.groupBox_prm.Size = new System.Drawing.Size(95, 114);
			this.groupBox_prm.TabIndex = 0;
			this.groupBox_prm.TabStop = false;
			this.groupBox_prm.Text = "パラメータ";
			// 
			// button_prm_save
			// 
			this.button_prm_save.Location = new System.Drawing.Point(9, 50);
			this.button_prm_save.Name = "button_prm_save";
			this.button_prm_save.Size = new System.Drawing.Size(75, 23);
			this.button_prm_save.TabIndex = 1;
			this.button_prm_save.Text = "保存...";
			this.button_prm_save.UseVisualStyleBackColor = true;
			this.button_prm_save.Click += new System.EventHandler(this.button_prm_save_Click);
			// 
			// button_prm_open
			// 
			this.button_prm_open.Location = new System.Drawing.Point(9, 17);
			this.button_prm_open.Name = "button_prm_open";
			this.button_prm_open.Size = new System.Drawing.Size(75, 23);
			this.button_prm_open.TabIndex = 0;
			this.button_prm_open.Text = "開く...";
			this.button_prm_open.UseVisualStyleBackColor = true;
			this.button_prm_open.Click += new System.EventHandler(this.button_prm_open_Click);
			// 
			// tabPage_output
			// 
			this.tabPage_output.BackColor = System.Drawing.SystemColors.Control;
			this.tabPage_output.Controls.Add(this.panel2);
			this.tabPage_output.Controls.Add(this.groupBox_out_function);
			this.tabPage_output.Controls.Add(this.groupBox_out_status);
			this.tabPage_output.Location = new System.Drawing.Point(4, 4);
			this.tabPage_output.Name = "tabPage_output";
			this.tabPage_output.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage_output.Size = new System.Drawing.Size(746, 700);
			this.tabPage_output.TabIndex = 1;
			this.tabPage_output.Text = "出力";
			// 
			// panel2
			// 
			this.panel2.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left) 
				| AnchorStyles.Right);
			this.panel2.AutoScroll = true;
			this.panel2.BackColor = System.Drawing.Color.Blue;
			this.panel2.Controls.Add(this.pictureBox_out);
			this.panel2.Location = new System.Drawing.Point(0, 0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(740, 539);
			this.panel2.TabIndex = 11;
			this.panel2.MouseMove += new MouseEventHandler(this.panel2_MouseMove);
			// 
			// pictureBox_out
			// 
			this.pictureBox_out.BackColor = System.Drawing.Color.Blue;
			this.pictureBox_out.Location = new System.Drawing.Point(0, 0);
			this.pictureBox_out.Name = "pictureBox_out";
			this.pictureBox_out.Size = new System.Drawing.Size(640, 480);
			this.pictureBox_out.TabIndex = 0;
			this.pictureBox_out.TabStop = false;
			this.pictureBox_out.Paint += new PaintEventHandler(this.pictureBox_out_Paint);
			this.pictureBox_out.MouseMove += new MouseEventHandler(this.pictureBox_out_MouseMove);
			// 
			// groupBox_out_function
			// 
			this.groupBox_out_function.Anchor = ((AnchorStyles.Bottom | AnchorStyles.Left) 
				| AnchorStyles.Right);
			this.groupBox_out_function.Controls.Add(this.groupBox_out_setting);
			this.groupBox_out_function.Controls.Add(this.groupBox_Transformation);
			this.groupBox_out_function.Controls.Add(this.label_KIT_logo2);
			this.groupBox_out_function.Controls.Add(this.groupBox_image);
			this.groupBox_out_function.Controls.Add(this.checkBox_grid_display2);
			this.groupBox_out_function.Controls.Add(this.button_exit2);
			this.groupBox_out_function.Location = new System.Drawing.Point(4, 566);
			this.groupBox_out_function.Name = "groupBox_out_function";
			this.groupBox_out_function.Size = new System.Drawing.Size(736, 129);
			this.groupBox_out_function.TabIndex = 10;
			this.groupBox_out_function.TabStop = false;
			// 
			// groupBox_out_setting
			// 
			this.groupBox_out_setting.Controls.Add(this.label_trial_ver_msg);
			this.groupBox_out_setting.Controls.Add(this.label_layout_size);
			this.groupBox_out_setting.Controls.Add(this.label_layout_sp);
			this.groupBox_out_setting.Controls.Add(this.label_whole_size);
			this.groupBox_out_setting.Controls.Add(this.textBox_layout_size_y);
			this.groupBox_out_setting.Controls.Add(this.textBox_layout_sp_y);
			this.groupBox_out_setting.Controls.Add(this.textBox_wholeSize_y);
			this.groupBox_out_setting.Controls.Add(this.textBox_layout_size_x);
			this.groupBox_out_setting.Controls.Add(this.textBox_layout_sp_x);
			this.groupBox_out_setting.Controls.Add(this.textBox_wholeSize_x);
			this.groupBox_out_setting.Controls.Add(this.label_y);
			this.groupBox_out_setting.Controls.Add(this.label_x);
			this.groupBox_out_setting.Location = new System.Drawing.Point(6, 11);
			this.groupBox_out_setting.Name = "groupBox_out_setting";
			this.groupBox_out_setting.Size = new System.Drawing.Size(252, 114);
			this.groupBox_out_setting.TabIndex = 0;
			this.groupBox_out_setting.TabStop = false;
			this.groupBox_out_setting.Text = "設定";
			// 
			// label_trial_ver_msg
			// 
			this.label_trial_ver_msg.AutoSize = true;
			this.label_trial_ver_msg.ForeColor = System.Drawing.Color.Red;
			this.label_trial_ver_msg.Location = new System.Drawing.Point(67, 2);
			this.label_trial_ver_msg.Name = "label_trial_ver_msg";
			this.label_trial_ver_msg.Size = new System.Drawing.Size(133, 12);
			this.label_trial_ver_msg.TabIndex = 17;
			this.label_trial_ver_msg.Text = "試用版では変更できません";
			this.label_trial_ver_msg.Visible = false;
			// 
			// label_layout_size
			// 
			this.label_layout_size.AutoSize = true;
			this.label_layout_size.Location = new System.Drawing.Point(172, 26);
			this.label_layout_size.Name = "label_layout_size";
			this.label_layout_size.Size = new System.Drawing.Size(58, 12);
			this.label_layout_size.TabIndex = 3;
			this.label_layout_size.Text = "割付サイズ";
			// 
			// label_layout_sp
			// 
			this.label_layout_sp.AutoSize = true;
			this.label_layout_sp.Location = new System.Drawing.Point(96, 26);
			this.label_layout_sp.Name = "label_layout_sp";
			this.label_layout_sp.Size = new System.Drawing.Size(53, 12);
			this.label_layout_sp.TabIndex = 2;
			this.label_layout_sp.Text = "割付始点";
			// 
			// label_whole_size
			// 
			this.label_whole_size.AutoSize = true;
			this.label_whole_size.Location = new System.Drawing.Point(26, 26);
			this.label_whole_size.Name = "label_whole_size";
			this.label_whole_size.Size = new System.Drawing.Size(58, 12);
			this.label_whole_size.TabIndex = 1;
			this.label_whole_size.Text = "全体サイズ";
			// 
			// textBox_layout_size_y
			// 
			this.textBox_layout_size_y.Location = new System.Drawing.Point(170, 83);
			this.textBox_layout_size_y.Name = "textBox_layout_size_y";
			this.textBox_layout_size_y.Size = new System.Drawing.Size(55, 19);
			this.textBox_layout_size_y.TabIndex = 7;
			this.textBox_layout_size_y.Text = "480";
			// 
			// textBox_layout_sp_y
			// 
			this.textBox_layout_sp_y.Location = new System.Drawing.Point(98, 83);
			this.textBox_layout_sp_y.Name = "textBox_layout_sp_y";
			this.textBox_layout_sp_y.Size = new System.Drawing.Size(55, 19);
			this.textBox_layout_sp_y.TabIndex = 6;
			this.textBox_layout_sp_y.Text = "0";
			// 
			// textBox_wholeSize_y
			// 
			this.textBox_wholeSize_y.Location = new System.Drawing.Point(28, 83);
			this.textBox_wholeSize_y.Name = "textBox_wholeSize_y";
			this.textBox_wholeSize_y.Size = new System.Drawing.Size(55, 19);
			this.textBox_wholeSize_y.TabIndex = 5;
			this.textBox_wholeSize_y.Text = "480";
			// 
			// textBox_layout_size_x
			// 
			this.textBox_layout_size_x.Location = new System.Drawing.Point(170, 44);
			this.textBox_layout_size_x.Name = "textBox_layout_size_x";
			this.textBox_layout_size_x.Size = new System.Drawing.Size(55, 19);
			this.textBox_layout_size_x.TabIndex = 4;
			this.textBox_layout_size_x.Text = "640";
			// 
			// textBox_layout_sp_x
			// 
			this.textBox_layout_sp_x.Location = new System.Drawing.Point(98, 44);
			this.textBox_layout_sp_x.Name = "textBox_layout_sp_x";
			this.textBox_layout_sp_x.Size = new System.Drawing.Size(55, 19);
			this.textBox_layout_sp_x.TabIndex = 3;
			this.textBox_layout_sp_x.Text = "0";
			// 
			// textBox_wholeSize_x
			// 
			this.textBox_wholeSize_x.Location = new System.Drawing.Point(28, 44);
			this.textBox_wholeSize_x.Name = "textBox_wholeSize_x";
			this.textBox_wholeSize_x.Size = new System.Drawing.Size(55, 19);
			this.textBox_wholeSize_x.TabIndex = 2;
			this.textBox_wholeSize_x.Text = "640";
			// 
			// label_y
			// 
			this.label_y.AutoSize = true;
			this.label_y.Location = new System.Drawing.Point(6, 86);
			this.label_y.Name = "label_y";
			this.label_y.Size = new System.Drawing.Size(12, 12);
			this.label_y.TabIndex = 1;
			this.label_y.Text = "Y";
			// 
			// label_x
			// 
			this.label_x.AutoSize = true;
			this.label_x.Location = new System.Drawing.Point(6, 47);
			this.label_x.Name = "label_x";
			this.label_x.Size = new System.Drawing.Size(12, 12);
			this.label_x.TabIndex = 0;
			this.label_x.Text = "X";
			// 
			// groupBox_Transformation
			// 
			this.groupBox_Transformation.Controls.Add(this.button_Trans_table_save);
			this.groupBox_Transformation.Controls.Add(this.button_Trans_execution);
			this.groupBox_Transformation.Controls.Add(this.checkBox_bilinear_on);
			this.groupBox_Transformation.Location = new System.Drawing.Point(264, 11);
			this.groupBox_Transformation.Name = "groupBox_Transformation";
			this.groupBox_Transformation.Size = new System.Drawing.Size(116, 113);
			this.groupBox_Transformation.TabIndex = 1;
			this.groupBox_Transformation.TabStop = false;
			this.groupBox_Transformation.Text = "変形";
			// 
			// button_Trans_table_save
			// 
			this.button_Trans_table_save.Location = new System.Drawing.Point(15, 75);
			this.button_Trans_table_save.Name = "button_Trans_table_save";
			this.button_Trans_table_save.Size = new System.Drawing.Size(88, 23);
			this.button_Trans_table_save.TabIndex = 2;
			this.button_Trans_table_save.Text = "テーブル保存...";
			this.button_Trans_table_save.UseVisualStyleBackColor = true;
			this.button_Trans_table_save.Click += new System.EventHandler(this.button_Trans_table_save_Click);
			// 
			// button_Trans_execution
			// 
			this.button_Trans_execution.Location = new System.Drawing.Point(15, 40);
			this.button_Trans_execution.Name = "button_Trans_execution";
			this.button_Trans_execution.Size = new System.Drawing.Size(88, 23);
			this.button_Trans_execution.TabIndex = 1;
			this.button_Trans_execution.Text = "実行";
			this.button_Trans_execution.UseVisualStyleBackColor = true;
			this.button_Trans_execution.Click += new System.EventHandler(this.button_Trans_execution_Click);
			// 
			// checkBox_bilinear_on
			// 
			this.checkBox_bilinear_on.AutoSize = true;
			this.checkBox_bilinear_on.Location = new System.Drawing.Point(15, 18);
			this.checkBox_bilinear_on.Name = "checkBox_bilinear_on";
			this.checkBox_bilinear_on.Size = new System.Drawing.Size(72, 16);
			this.checkBox_bilinear_on.TabIndex = 0;
			this.checkBox_bilinear_on.Text = "補間表示";
			this.checkBox_bilinear_on.UseVisualStyleBackColor = true;
			this.checkBox_bilinear_on.CheckedChanged += new System.EventHandler(this.checkBox_bilinear_on_CheckedChanged);
			// 
			// label_KIT_logo2
			// 
			this.label_KIT_logo2.AutoSize = true;
			this.label_KIT_logo2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label_KIT_logo2.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.label_KIT_logo2.ForeColor = System.Drawing.Color.Blue;
			this.label_KIT_logo2.Location = new System.Drawing.Point(606, 102);
			this.label_KIT_logo2.Name = "label_KIT_logo2";
			this.label_KIT_logo2.Size = new System.Drawing.Size(119, 18);
			this.label_KIT_logo2.TabIndex = 8;
			this.label_KIT_logo2.Text = "BrireTec";
			// 
			// groupBox_image
			// 
			this.groupBox_image.Controls.Add(this.button_img_save);
			this.groupBox_image.Controls.Add(this.button_img_copy);
			this.groupBox_image.Location = new System.Drawing.Point(398, 11);
			this.groupBox_image.Name = "groupBox_image";
			this.groupBox_image.Size = new System.Drawing.Size(90, 112);
			this.groupBox_image.TabIndex = 2;
			this.groupBox_image.TabStop = false;
			this.groupBox_image.Text = "画像";
			// 
			// button_img_save
			// 
			this.button_img_save.Location = new System.Drawing.Point(6, 75);
			this.button_img_save.Name = "button_img_save";
			this.button_img_save.Size = new System.Drawing.Size(67, 23);
			this.button_img_save.TabIndex = 4;
			this.button_img_save.Text = "保存...";
			this.button_img_save.UseVisualStyleBackColor = true;
			this.button_img_save.Click += new System.EventHandler(this.button_img_save_Click);
			// 
			// button_img_copy
			// 
			this.button_img_copy.Location = new System.Drawing.Point(6, 40);
			this.button_img_copy.Name = "button_img_copy";
			this.button_img_copy.Size = new System.Drawing.Size(67, 23);
			this.button_img_copy.TabIndex = 3;
			this.button_img_copy.Text = "コピー";
			this.button_img_copy.UseVisualStyleBackColor = true;
			this.button_img_copy.Click += new System.EventHandler(this.button_img_copy_Click);
			// 
			// checkBox_grid_display2
			// 
			this.checkBox_grid_display2.AutoSize = true;
			this.checkBox_grid_display2.Location = new System.Drawing.Point(550, 19);
			this.checkBox_grid_display2.Name = "checkBox_grid_display2";
			this.checkBox_grid_display2.Size = new System.Drawing.Size(80, 16);
			this.checkBox_grid_display2.TabIndex = 7;
			this.checkBox_grid_display2.Text = "グリッド表示";
			this.checkBox_grid_display2.UseVisualStyleBackColor = true;
			this.checkBox_grid_display2.CheckedChanged += new System.EventHandler(this.checkBox_grid_display2_CheckedChanged);
			// 
			// button_exit2
			// 
			this.button_exit2.Location = new System.Drawing.Point(659, 72);
			this.button_exit2.Name = "button_exit2";
			this.button_exit2.Size = new System.Drawing.Size(66, 23);
			this.button_exit2.TabIndex = 6;
			this.button_exit2.Text = "終了";
			this.button_exit2.UseVisualStyleBackColor = true;
			this.button_exit2.Click += new System.EventHandler(this.button_exit2_Click);
			// 
			// groupBox_out_status
			// 
			this.groupBox_out_status.Anchor = ((AnchorStyles.Bottom | AnchorStyles.Left) 
				| AnchorStyles.Right);
			this.groupBox_out_status.Controls.Add(this.label_prm_name_2);
			this.groupBox_out_status.Controls.Add(this.label_xy2);
			this.groupBox_out_status.Location = new System.Drawing.Point(4, 537);
			this.groupBox_out_status.Name = "groupBox_out_status";
			this.groupBox_out_status.Size = new System.Drawing.Size(736, 34);
			this.groupBox_out_status.TabIndex = 9;
			this.groupBox_out_status.TabStop = false;
			// 
			// label_prm_name_2
			// 
			this.label_prm_name_2.AutoSize = true;
			this.label_prm_name_2.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.label_prm_name_2.ForeColor = System.Drawing.SystemColors.ActiveCaption;
			this.label_prm_name_2.Location = new System.Drawing.Point(6, 13);
			this.label_prm_name_2.Name = "label_prm_name_2";
			this.label_prm_name_2.Size = new System.Drawing.Size(0, 13);
			this.label_prm_name_2.TabIndex = 2;
			// 
			// label_xy2
			// 
			this.label_xy2.BackColor = System.Drawing.SystemColors.Window;
			this.label_xy2.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.label_xy2.ForeColor = System.Drawing.Color.Blue;
			this.label_xy2.Location = new System.Drawing.Point(573, 12);
			this.label_xy2.Name = "label_xy2";
			this.label_xy2.Size = new System.Drawing.Size(116, 18);
			this.label_xy2.TabIndex = 0;
			this.label_xy2.Text = "0, 0";
			this.label_xy2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// statusStrip
			// 
			this.statusStrip.Items.AddRange(new ToolStripItem[] {
																	this.toolStripStatusLabel1,
																	this.toolStripStatusLabel_input_img_size,
																	this.toolStripStatusLabel_input_img_path,
																	this.toolStripStatusLabel3});
			this.statusStrip.Location = new System.Drawing.Point(0, 734);
			this.statusStrip.Name = "statusStrip";
			this.statusStrip.Size = new System.Drawing.Size(754, 27);
			this.statusStrip.TabIndex = 2;
			// 
			// toolStripStatusLabel1
			// 
			this.toolStripStatusLabel1.AutoSize = false;
			this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
			this.toolStripStatusLabel1.Size = new System.Drawing.Size(0, 22);
			// 
			// toolStripStatusLabel_input_img_size
			// 
			this.toolStripStatusLabel_input_img_size.AutoSize = false;
			this.toolStripStatusLabel_input_img_size.BorderSides = ToolStripStatusLabelBorderSides.All;
			this.toolStripStatusLabel_input_img_size.BorderStyle = Border3DStyle.SunkenOuter;
			this.toolStripStatusLabel_input_img_size.Name = "toolStripStatusLabel_input_img_size";
			this.toolStripStatusLabel_input_img_size.Size = new System.Drawing.Size(180, 22);
			this.toolStripStatusLabel_input_img_size.Text = "　";
			// 
			// toolStripStatusLabel_input_img_path
			// 
			this.toolStripStatusLabel_input_img_path.AutoSize = false;
			this.toolStripStatusLabel_input_img_path.BorderSides = ToolStripStatusLabelBorderSides.All;
			this.toolStripStatusLabel_input_img_path.BorderStyle = Border3DStyle.SunkenOuter;
			this.toolStripStatusLabel_input_img_path.Name = "toolStripStatusLabel_input_img_path";
			this.toolStripStatusLabel_input_img_path.RightToLeft = RightToLeft.No;
			this.toolStripStatusLabel_input_img_path.Size = new System.Drawing.Size(505, 22);
			this.toolStripStatusLabel_input_img_path.Spring = true;
			this.toolStripStatusLabel_input_img_path.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// toolStripStatusLabel3
			// 
			this.toolStripStatusLabel3.BorderSides = ToolStripStatusLabelBorderSides.All;
			this.toolStripStatusLabel3.BorderStyle = Border3DStyle.SunkenOuter;
			this.toolStripStatusLabel3.Name = "toolStripStatusLabel3";
			this.toolStripStatusLabel3.Size = new System.Drawing.Size(54, 22);
			this.toolStripStatusLabel3.Text = "Ver 2.0.0";
			// 
			// timer_whole_move
			// 
			this.timer_whole_move.Tick += new System.EventHandler(this.timer_whole_move_Tick);
			// 
			// MainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(754, 761);
			this.Controls.Add(this.statusStrip);
			this.Controls.Add(this.tabControl);
			this.Icon = ((System.Drawing.Icon)(res.GetObject("$this.Icon")));
			this.KeyPreview = true;
			this.Name = "MainForm";
			this.Text = "TransView";
			this.Activated += new System.EventHandler(this.MainForm_Activated);
			this.FormClosing += new FormClosingEventHandler(this.MainForm_FormClosing);
			this.Load += new System.EventHandler(this.MainForm_Load);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MainForm_KeyDown);
			this.PreviewKeyDown += new PreviewKeyDownEventHandler(this.MainForm_PreviewKeyDown);
			this.panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox_in)).EndInit();
			this.tabControl.ResumeLayout(false);
			this.tabPage_input.ResumeLayout(false);
			this.groupBox_in_state.ResumeLayout(false);
			this.groupBox_in_state.PerformLayout();
			this.groupBox_in_function.ResumeLayout(false);
			this.groupBox_in_function.PerformLayout();
			this.groupBox_grid.ResumeLayout(false);
			this.groupBox_grid.PerformLayout();
			this.groupBox_Whole_movement.ResumeLayout(false);
			this.groupBox_in_proc.ResumeLayout(false);
			this.groupBox_prm.ResumeLayout(false);
			this.tabPage_output.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox_out)).EndInit();
			this.groupBox_out_function.ResumeLayout(false);
			this.groupBox_out_function.PerformLayout();
			this.groupBox_out_setting.ResumeLayout(false);
			this.groupBox_out_setting.PerformLayout();
			this.groupBox_Transformation.ResumeLayout(false);
			this.groupBox_Transformation.PerformLayout();
			this.groupBox_image.ResumeLayout(false);
			this.groupBox_out_status.ResumeLayout(false);
			this.groupBox_out_status.PerformLayout();
			this.statusStrip.ResumeLayout(false);
			this.statusStrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		// 画面初期化
		private void MainForm_Load(object sender, System.EventArgs e)
		{
			// Every handler reads and writes this shared instance, so it must be set before any
			// other event fires.
			cData = CData.getInstance();
			cMesh = new CMesh();

			int	dsp_off2;

			// 変形オブジェクトスタンバイ(CTransformの共有データセット)
			cTrans = new CTransform();
			// Sets up the transform's shared data once; GetParam calls Init again whenever the
			// canvas size changes.
			cTrans.SetDef();

			// メインウィンドウが表示される前に呼ばれるため、picturebox初期化OK
			bmpSrc = new Bitmap(cData.src_width,cData.src_height);
			Graphics g = Graphics.FromImage(bmpSrc);
			RectangleF rect = g.VisibleClipBounds;
			g.FillRectangle(Brushes.Black,rect);
			g.Dispose();
			bmpDst = new Bitmap(cData.canvas_width,cData.canvas_height);
			g = Graphics.FromImage(bmpDst);
			rect = g.VisibleClipBounds;
			g.FillRectangle(Brushes.Black,rect);
			g.Dispose();

			// マージン
			dsp_off2 = cData.dsp_off * 2;
			// Each picture box grows by dsp_off on every side, so grid points on the image edge,
			// drawn at +dsp_off, stay visible; with dsp_off 10 a 640x480 box becomes 660x500.
			this.pictureBox_in.Width += dsp_off2;
			this.pictureBox_in.Height += dsp_off2;
			this.pictureBox_out.Width += dsp_off2;
			this.pictureBox_out.Height += dsp_off2;

			// [元に戻す]ボタンの初期化
			this.button_undo.Enabled=cData.btn_undo;
			// Leaves the transformation group disabled until an image is loaded (img_ok).
			UpdateEnableState();

			openFileDialog_img.InitialDirectory = cData.img_path;
			openFileDialog_prm.InitialDirectory = cData.prm_path;

			tooltip = new ToolTip(this.components);
			this.msg_x = 200;
			this.msg_y = 5;
			this.msg_disp_time = 600000;
			// Tooltips appear only while the form is active.
			tooltip.ShowAlways = false;

			// 子コントロールにフォーカスがあっても、矢印キー、Tabキーを KeyDown に渡す
			Stack<Control>	ctrls = new Stack<Control>();
			ctrls.Push(this);
			while(ctrls.Count > 0){
				foreach(Control c in ctrls.Pop().Controls){
					c.PreviewKeyDown += new PreviewKeyDownEventHandler(this.MainForm_PreviewKeyDown);
					ctrls.Push(c);
				}
			}
		}


		// 画面が閉じられようとしている.
		private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// パラメータ変更判定
			if(cData.prm_changed){
				DialogResult ret = MessageBox.Show(this,"パラメータ設定が変更されています。\n終了してもよろしいですか?",
					"TransView",MessageBoxButtons.YesNo,MessageBoxIcon.Information);
				// Any answer but Yes cancels the close, and the cleanup below is skipped.
				if(ret != DialogResult.Yes){
					e.Cancel = true;
				}
			}
			// Resources are released only once closing is certain; otherwise a cancelled close
			// would leave the form using disposed objects.
			if(!e.Cancel){
				if(cMesh != null)       cMesh.Dispose();
				if(cTrans != null)		cTrans.Dispose();
				if(bmpSrc != null)		bmpSrc.Dispose();
				if(bmpDst != null)		bmpDst.Dispose();

				//画像・設定ファイルの最終アクセス情報を保存
				cData.img_path = openFileDialog_img.FileName;
				cData.prm_path = openFileDialog_prm.FileName;

				//CDataオブジェクトの後処理
				if(cData != null)		cData.Dispose();
			}
		}


		// ライン色指定ボタンハンドラ
		private void button_line_color_Click(object sender, System.EventArgs e)
		{
			// Modal dialog; the grid is repainted afterwards so any change to line settings shows
			// at once.
			TColorSetDlg	dlg = new TColorSetDlg();
			dlg.StartPosition = FormStartPosition.CenterParent;
			dlg.ShowDialog();
			dlg.Dispose();

			// メッシュ再描画
			pictureBox_in.Invalidate();
		}


		// 分割設定ボタンハンドラ
		private void button_divide_set_Click(object sender, System.EventArgs e)
		{
			// Counts before the dialog, compared afterwards to see if the grid must be rebuilt.
			Int32	beforeNumX = cData.divnum_X;
			Int32	beforeNumY = cData.divnum_Y;
			DlgDivideSet	diag = new DlgDivideSet();
			diag.StartPosition = FormStartPosition.CenterParent;
			diag.ShowDialog();
			diag.Dispose();

			// 分割数が変更された場合はメッシュ初期化、Undoスタック初期化
			if((beforeNumX != cData.divnum_X) || (beforeNumY != cData.divnum_Y)){
				// A new division count makes the old points and reversal flags meaningless, so the
				// mesh is rebuilt and both flags are cleared.
				cMesh.SetDef();
				// 上下左右反転ボタンの反転指定を解除
				if(cData.reversal_h){
					cData.reversal_h = false;
					ReversalhUpdate();
				}
				if(cData.reversal_v){
					cData.reversal_v = false;
					ReversalvUpdate();
				}
				// 上下左右反転ボタン表示制御


				ReversalvUpdate();
			}
			// Undo button is re-read from cData.btn_undo after the possible rebuild.
			button_undo.Enabled=cData.btn_undo;

			// 再描画
			pictureBox_in.Invalidate();
		}


		// [座標リセット]ボタン押下
		private void button_reset_Click(object sender, System.EventArgs e)
		{
			// 確認のダイアログ表示。[OK] なら領域設定の座標を全リセット
			DialogResult ret = MessageBox.Show(this,"領域設定の座標をリセットします。よろしいですか？","TransView",MessageBoxButtons.YesNo,MessageBoxIcon.Information);
			if(ret == DialogResult.Yes){
				// On Yes the mesh returns to its defaults and reversal flags are cleared; on No
				// nothing changes.
				cMesh.ResetDefaults();
				button_undo.Enabled=cData.btn_undo;			// Undo ボタン更新
				// 上下左右反転ボタンの反転指定を解除
				if(cData.reversal_h){
					cData.reversal_h = false;
					ReversalhUpdate();
				}
				if(cData.reversal_v){
					cData.reversal_v = false;
					ReversalvUpdate();
				}
				pictureBox_in.Invalidate();			// 再描画
			}
		}


		// [元に戻す]ボタン押下(Undo)
		private void button_undo_Click(object sender, System.EventArgs e)
		{
			// The undone step may have been a reversal, so both reversal buttons are refreshed
			// from the flags afterwards.
			cMesh.Undo();
			button_undo.Enabled=cData.btn_undo;		// Undoボタン更新

			// 反転ボタン表示更新
			ReversalhUpdate();
			ReversalvUpdate();
			pictureBox_in.Invalidate();				// 再描画
		}


		// [編集...]ボタン押下
		private void button_pos_set_Click(object sender, System.EventArgs e)
		{
			DlgPosSet	diag = new DlgPosSet();
			diag.StartPosition = FormStartPosition.CenterParent;
			// Points edited by number cannot be undone step by step, so history is cleared only
			// when the dialog returns OK.
			if(diag.ShowDialog() == DialogResult.OK) {
				// 編集後は Undo 禁止
				cMesh.ClearUndo();
				cData.btn_undo = false;
				button_undo.Enabled = cData.btn_undo;
			}
			diag.Dispose();
			pictureBox_in.Invalidate();				// 再描画
		}


		// [設定]ボタン押下判定
		private void button_setting_Click(object sender, System.EventArgs e)
		{
			DlgSetting	diag = new DlgSetting();
			diag.StartPosition = FormStartPosition.CenterParent;
			diag.ShowDialog();
			diag.Dispose();

			// 再描画
			pictureBox_in.Invalidate();
		}


		// 左右反転ボタン押下
		private void button_Reversal_left_right_Click(object sender, System.EventArgs e)
		{
			// 反転フラグ
			cData.reversal_h = !cData.reversal_h;

			// ボタン表示更新(ボタン(動作反転)とは逆になるが、実際の処理を示すように表示する)
			ReversalhUpdate();

			// 座標を反転
			cMesh.ReversalLeftAndRight();

			// Undoスタックに保存
			cMesh.AddUndoStack(tag_ENABLE_ID.IDUD_BTN_REV_H);

			// 再描画
			pictureBox_in.Invalidate();

			// Undoボタン有効化
			cData.btn_undo = true;
			// A reversal is recorded as a tagged undo entry (IDUD_BTN_REV_H), so Undo can revert
			// it and its flag together.
			button_undo.Enabled = cData.btn_undo;
		}

		// 上下反転ボタン押下
		private void button_Reversal_up_down_Click(object sender, System.EventArgs e)
		{
			// 反転フラグ
			cData.reversal_v = !cData.reversal_v;

			// ボタン表示更新(ボタン(動作反転)とは逆になるが、実際の処理を示すように表示する)
			ReversalvUpdate();

			// 座標を反転
			cMesh.ReversalUpAndDown();

			// Undoスタックに保存
			cMesh.AddUndoStack(tag_ENABLE_ID.IDUD_BTN_REV_V);

			// 再描画
			pictureBox_in.Invalidate();

			// Undoボタン有効化
			cData.btn_undo = true;
			// Same as the left-right case, tagged IDUD_BTN_REV_V.
			button_undo.Enabled = cData.btn_undo;
		}


		// [領域設定]ボタン押下処理
		private void button_grid_area_set_Click(object sender, System.EventArgs e)
		{
			// Two-state toggle: the first click enters corner-setting mode, the next leaves it and
			// builds the grid from the four corners.
			if(!cData.set_rect){
				// 一つでも変更があったらリセット確認メッセージを表示する
				if(cData.prm_changed){
					DialogResult ret = MessageBox.Show(this,"パラメータ設定が変更されています。\nリセットしてもよろしいですか?",
						"TransView",MessageBoxButtons.YesNo,MessageBoxIcon.Information);
					// Declining keeps the current grid and stays out of the mode.
					if(ret != DialogResult.Yes){
						return;
					}
				}

				// パラメータ<設定>で [反転] の設定がされている場合、[反転]選択を解除しておく
				if(cData.reversal_h){
					cData.reversal_h = false;
					ReversalhUpdate();
				}
				if(cData.reversal_v){
					cData.reversal_v = false;
					ReversalvUpdate();
				}

				// 領域設定をクリックした時にグリッドを表示する
				checkBox_grid_display1.Checked = true;


				// 領域設定モードとする
				cMesh.InitSetRect();				// メッシュ情報初期化
				// While set_rect is true, MouseDown and MouseMove act on the four set_rect_point
				// corners, DrawMeshIn draws only the outline and tab switching is blocked.
				cData.set_rect = true;
				groupBox_prm.Enabled = false;
				groupBox_Whole_movement.Enabled = false;
				groupBox_in_proc.Enabled = false;
				groupBox_Whole_movement.Enabled = false;	// 全体移動が決められない
				checkBox_grid_display1.Enabled = false;		// 表示も切り替え不可に


				// ボタン背景を赤に変更
				button_grid_area_set.BackColor = Color.Red;
				button_grid_area_set.Text = "設定完了";
			}else{
				// 領域設定モードを解除
				groupBox_prm.Enabled = true;
				groupBox_Whole_movement.Enabled = true;
				groupBox_in_proc.Enabled = true;
				groupBox_Whole_movement.Enabled = true;
				checkBox_grid_display1.Enabled = true;		// 表示も切り替え可能に
				// The grid is regenerated from the corners before set_rect is cleared, so the next
				// paint already uses the new mesh.
				cMesh.CreateMesh();							// グリッド情報更新
				cData.set_rect = false;

				// ボタン背景を元に戻す
				button_grid_area_set.BackColor = System.Drawing.SystemColors.Control;
				button_grid_area_set.Text = "領域設定";
				button_undo.Enabled=cData.btn_undo;

				// パラメータ変更
				cData.prm_changed = true;
			}// if(!cData.set_rect)
			pictureBox_in.Invalidate();
		}


		// <終了>ボタンハンドラ(入力側)
		private void button_exit1_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		// <終了>ボタンハンドラ(出力側)
		private void button_exit2_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		// [実行]ボタン押下ハンドラ
		unsafe private void button_Trans_execution_Click(object sender, System.EventArgs e)
		{
			// Three stages, each returning a negative value on failure; nothing after a failing
			// stage runs and the old output image stays.
			if(GetParam() >= 0){
				if(cTrans.CnvImg() >= 0){
					// Indexed inputs are stored with bit_count 8 (one palette index per byte); all
					// others use three bytes per pixel.
					if(cData.bit_count == 8) {
						MakeBitmap8bpp(cData.convert_image_data,cData.canvas_width,cData.canvas_height);
					}else {
						MakeBitmapColor(cData.convert_image_data,cData.canvas_width,cData.canvas_height);
					}// if(cData.bit_count == 8) 

					// A finished run enables table saving and the image copy and save buttons.
					cData.tbl_ready = true;
					UpdateEnableState();

					// 左画面に結果表示
					pictureBox_out.Invalidate();
				}
			}// if(GetParam() >= 0)
		}

		// 出力/設定の値を読み込み、出力サイズと割付矩形を設定する
		private int GetParam()
		{
			// The order of this array fixes the meaning of val: 0-1 whole size, 2-3 area start,
			// 4-5 area size.
			TextBox[]	box = {textBox_wholeSize_x,textBox_wholeSize_y,textBox_layout_sp_x,
				textBox_layout_sp_y,textBox_layout_size_x,textBox_layout_size_y};
			int[]	val = new int[box.Length];

			for(int i = 0;i < box.Length;i++){
				// The first non-integer field stops validation with a message, and nothing is
				// changed.
				if(!int.TryParse(box[i].Text,out val[i])){
					MessageBox.Show(this,"'" + box[i].Text + "'は整数ではありません。","TransView",
						MessageBoxButtons.OK,MessageBoxIcon.Hand);
					return -1;
				}
			}
			// val: 全体サイズ x,y 割付始点 x,y 割付サイズ x,y
			if((val[0] < 1) || (val[1] < 1) || (val[4] < 1) || (val[5] < 1)){
				MessageBox.Show(this,"サイズには1以上の整数を指定してください。","TransView",
					MessageBoxButtons.OK,MessageBoxIcon.Hand);
				return -1;
			}
			// The long casts avoid int overflow; with whole width 640 and start 64, a size of 512
			// ends at 576 and passes, while start 200 ends at 712 and is rejected.
			if((val[2] < 0) || (val[3] < 0) || ((long)val[2] + val[4] > val[0]) || ((long)val[3] + val[5] > val[1])){
				MessageBox.Show(this,"割付領域が全体サイズの外に出ています。","TransView",
					MessageBoxButtons.OK,MessageBoxIcon.Hand);
				return -1;
			}

			// The transform is reinitialised only when the canvas size really changes.
			if((cData.canvas_width != val[0]) || (cData.canvas_height != val[1])){
				cData.canvas_width = val[0];
				cData.canvas_height = val[1];
				cTrans.Init();
			}
			cTrans.SetDstRect(val[2],val[3],val[4],val[5]);

			int	dsp_off2 = cData.dsp_off * 2;
			// The output box is resized to the new canvas plus margins, so the scroll panel
			// follows it.
			pictureBox_out.Width = cData.canvas_width + dsp_off2;
			pictureBox_out.Height = cData.canvas_height + dsp_off2;
			return 0;
		}

		// [テーブル保存...]ボタン押下
		private void button_Trans_table_save_Click(object sender, System.EventArgs e)
		{
			// A local dialog is used, so this save does not remember the folder between uses.
			SaveFileDialog	dlg = new SaveFileDialog();
			dlg.Filter = "変換テーブル|*.txt";
			if(dlg.ShowDialog() == DialogResult.OK){
				saveCnvTable(dlg.FileName);
			}
			dlg.Dispose();
		}

		// 変換テーブルを保存する（1行目 "幅 高さ"、以降 出力1画素ごとに入力画像の "x y"）
		private void saveCnvTable(string filename)
		{
			// cnv_tbl holds two ints per output pixel; the file has 1 + width*height lines, for
			// example 307201 lines for 640x480.
			int[]	tbl = cData.cnv_tbl;
			using(StreamWriter sw = new StreamWriter(filename)){
				sw.WriteLine("{0} {1}",cData.canvas_width,cData.canvas_height);
				for(int i = 0;i < cData.canvas_width * cData.canvas_height;i++){
					sw.WriteLine("{0} {1}",tbl[i * 2],tbl[i * 2 + 1]);
				}
			}
		}

		private void checkBox_bilinear_on_CheckedChanged(object sender, System.EventArgs e)
		{
			//	補完表示on/off
			if(this.checkBox_bilinear_on.Checked){
				// Only sets the flag in cData; the output image is not recomputed here.
				cData.iterpolation = 1;
			}
			else{
				cData.iterpolation = 0;
			}//if(this.checkBox_bilinear_on.Checked)
		}

		// [コピー]ボタン押下
		private void button_img_copy_Click(object sender, System.EventArgs e)
		{
			// 画像をクリップボードにコピー
			if(bmpDst != null)
				Clipboard.SetData("Bitmap",bmpDst);
		}

		// [保存...]ボタン押下
		private void button_img_save_Click(object sender, System.EventArgs e)
		{
			// 指定サイズをbmp形式で保存
			saveFileDialog_img.Filter = "画像ファイル|*.bmp";
			// Always written in BMP format, whatever extension the user types.
			if(saveFileDialog_img.ShowDialog() == DialogResult.OK){
				bmpDst.Save(saveFileDialog_img.FileName,ImageFormat.Bmp);
			}
		}

		// グリッド表示ハンドラ1
		private void checkBox_grid_display1_CheckedChanged(object sender, System.EventArgs e)
		{
			// Grid visibility is checked inside the Paint handler, so a repaint is enough.
			pictureBox_in.Invalidate();
		}

		// グリッド表示ハンドラ2
		private void checkBox_grid_display2_CheckedChanged(object sender, System.EventArgs e)
		{
			pictureBox_out.Invalidate();
		}

		// Mouse down handler
		private void pictureBox_in_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Picture box and panel events share parameterless helpers that read
			// Control.MousePosition themselves, so the event coordinates, which are relative to
			// different controls, are never used.
			MouseDown();
		}

		// 右画面だけペイントする様にしたが、Panelの押下処理を加えておく
		private void panel1_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			MouseDown();
		}

		// マウスドラッグによるメッシュ移動処理
		private void pictureBox_in_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			MouseMove();
		}

		private void panel1_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			MouseMove();
		}

		// 出力側のメッシュドラッグ再描画処理
		private void pictureBox_out_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			MouseMoveOutput();
		}
		private void panel2_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			MouseMoveOutput();
		}

		// マウスボタン解放処理
		private void pictureBox_in_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			MouseUp();
		}
		private void panel1_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			MouseUp();
		}

		// タブ切り替え処理
		private void tabControl_Selecting(object sender, System.Windows.Forms.TabControlCancelEventArgs e)
		{
			// タブ切替前データの操作中は切替なし
			if(cData.on_move == 1){
				// A drag in progress (on_move 1) blocks any tab change.
				e.Cancel = true;
				return;				// TabControl_Selecting
			}

			// 領域設定中は切り替えできない
			if(cData.set_rect){
				// 入力タブのまま、出力への切り替えを取り消す.
				tabControl.SelectedIndex = 0;
				// In corner-setting mode the output tab cannot be opened; the user stays on the
				// input tab.
				e.Cancel = true;
			}
		}
		private void tabControl_SelectedIndexChanged(object sender, System.EventArgs e)
		{
		}

		// [全体移動:左]ボタン押下処理
		private void button_move_left_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// One step happens at once on press; the timer repeats it while the button is held,
			// using direction codes 0-3 that timer_whole_move_Tick switches on.
			cMesh.XYposIncDec(-1,0);
			WholeMoveStart(0);
			pictureBox_in.Invalidate();
		}
		// [全体移動:左]ボタン解放処理
		private void button_move_left_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			WholeMoveStop();
		}

		// [全体移動:右]ボタン押下処理
		private void button_move_right_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			cMesh.XYposIncDec(1,0);
			WholeMoveStart(1);
			pictureBox_in.Invalidate();
		}
		// [全体移動:右]ボタン解放処理
		private void button_move_right_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			WholeMoveStop();
		}

		// [全体移動:上]ボタン押下処理
		private void button_move_up_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			cMesh.XYposIncDec(0,-1);
			WholeMoveStart(2);
			pictureBox_in.Invalidate();
		}
		// [全体移動:上]ボタン解放処理
		private void button_move_up_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			WholeMoveStop();
		}

		// [全体移動:下]ボタン押下処理
		private void button_move_down_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			cMesh.XYposIncDec(0,1);
			WholeMoveStart(3);
			pictureBox_in.Invalidate();
		}
		// [全体移動:下]ボタン解放処理
		private void button_move_down_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			WholeMoveStop();
		}

		// Paint イベント ハンドラ
		private void pictureBox_in_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// 原画面の画像を表示する
			DrawImageIn(e);

			// グリッドを表示する
			if(checkBox_grid_display1.Checked)
				DrawMeshIn(e);
		}
		/// <summary>
		/// Output image first, then the optional grid on top of it.
		/// </summary>
		private void pictureBox_out_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// 変形画面の画像を表示する
			DrawImageOut(e);

			// グリッドを表示する
			if(checkBox_grid_display2.Checked)
				DrawMeshOut(e);
		}

		// 原画面の画像を表示
		private void DrawImageIn(System.Windows.Forms.PaintEventArgs e)
		{
			// 画像の再描画
			if(bmpSrc != null) {
				// Destination is shifted by the margin so image pixel (0,0) sits at (dsp_off,
				// dsp_off), matching the grid offset.
				Rectangle	rect2 = new Rectangle(cData.dsp_off,cData.dsp_off,cData.src_width,cData.src_height);
				Rectangle	rect = new Rectangle(0,0,bmpSrc.Width,bmpSrc.Height);
				e.Graphics.DrawImage(bmpSrc,rect2,rect,GraphicsUnit.Pixel);
			}
		}

		// メッシュ再描画
		private void DrawMeshIn(System.Windows.Forms.PaintEventArgs e)
		{
			//	m_meshの定義を可視化
			Int32	div_x	= cData.divnum_X;
			Int32	div_y	= cData.divnum_Y;

			// メッシュの再描画
			Color		col = cData.line_color;

			// Used as alpha for all pens and the brush, so the grid can be drawn translucent.
			Int32	transparency = cData.transparency;

			CData.CPoint[][]	mesh = cData.mesh;
			Pen			pen = new Pen(Color.FromArgb(transparency,col.R,col.G,col.B));		// 元データの直線用のペン
			// Separate pens let vertical lines (pen2) and horizontal lines (pen3) be dashed
			// independently when a reversal flag is set.
			Pen			pen2 = new Pen(Color.FromArgb(transparency,col.R,col.G,col.B));		// Y方向へ繋がる分割線用のペン　変形反転の場合は点線になる
			Pen			pen3 = new Pen(Color.FromArgb(transparency,col.R,col.G,col.B));		// X方向へ繋がる分割線用のペン　変形反転の場合は点線になる
			SolidBrush	brush = new SolidBrush(Color.FromArgb(transparency,col.R,col.G,col.B));		// 節点用のブラシ
			Int32 pen_size = cData.point_size;
			//点線化に使用
			float[] dash_pattern = {3,5};
			CData.CPoint[] pt;
			Int32 dsp_off = cData.dsp_off;


			// Corner mode draws only the outline: pt[0]-pt[1], pt[0]-pt[2], pt[1]-pt[3],
			// pt[2]-pt[3], so pt[0] and pt[3] are opposite corners and are never joined.
			if(cData.set_rect){
				// 領域選択中は全体を四角形のポイントで囲む
				pt = cData.set_rect_point;
				e.Graphics.DrawLine(pen,pt[0].x+dsp_off,pt[0].y+dsp_off,pt[1].x+dsp_off,pt[1].y+dsp_off);
				e.Graphics.DrawLine(pen,pt[0].x+dsp_off,pt[0].y+dsp_off,pt[2].x+dsp_off,pt[2].y+dsp_off);
				e.Graphics.DrawLine(pen,pt[1].x+dsp_off,pt[1].y+dsp_off,pt[3].x+dsp_off,pt[3].y+dsp_off);
				e.Graphics.DrawLine(pen,pt[2].x+dsp_off,pt[2].y+dsp_off,pt[3].x+dsp_off,pt[3].y+dsp_off);

				// 節点は四角
				int x = dsp_off - (pen_size/2);
				e.Graphics.FillRectangle(brush,pt[0].x+x,pt[0].y+x,pen_size,pen_size);
				e.Graphics.FillRectangle(brush,pt[1].x+x,pt[1].y+x,pen_size,pen_size);
				e.Graphics.FillRectangle(brush,pt[2].x+x,pt[2].y+x,pen_size,pen_size);
				e.Graphics.FillRectangle(brush,pt[3].x+x,pt[3].y+x,pen_size,pen_size);

				pen.Dispose();
				pen2.Dispose();
				pen3.Dispose();
				brush.Dispose();
				return;						// DrawMeshIn
			}// if(!cData.set_rect)

			// 分割線は左上を原点とした格子状になっている
			// GDI オブジェクトにはマージンが加えてあるのでそれを抜いた座標に対して描画して調整
			if(cData.reversal_v){
				//上下反転の時は縦線を点線に
				pen2.DashPattern = dash_pattern;
			}
			// mesh is indexed [column][row], with divnum_X+1 columns of divnum_Y+1 points; each
			// column gets div_y segments.
			for(Int32 iy=0;iy<div_y;iy++){
				for(Int32 ix=0;ix<=div_x;ix++){
					// Y方向へ繋がる分割線用
					CData.CPoint[]	pts = mesh[ix];
					CData.CPoint	pP1 = pts[iy+1];
					CData.CPoint	pP2 = pts[iy];
					e.Graphics.DrawLine(pen2,pP2.x+dsp_off,pP2.y+dsp_off,pP1.x+dsp_off,pP1.y+dsp_off);
				}
			}

			if(cData.reversal_h){
				//左右反転の時は横線を点線に
				pen3.DashPattern = dash_pattern;
			}
			// Each of the div_y+1 rows gets div_x segments joining neighbouring columns.
			for(Int32 iy=0;iy<=div_y;iy++){
				for(Int32 ix=0;ix<div_x;ix++){
					// X方向へ繋がる分割線用
					CData.CPoint	pP1 = mesh[ix+1][iy];
					CData.CPoint	pP2 = mesh[ix][iy];
					e.Graphics.DrawLine(pen3,pP2.x+dsp_off,pP2.y+dsp_off,pP1.x+dsp_off,pP1.y+dsp_off);
				}
			}

			// 節点描画
			for(Int32 ix=0;ix<=div_y;ix++){
				for(Int32 iy=0;iy<=div_x;iy++){
					CData.CPoint	pt2 = mesh[iy][ix];
					int x = dsp_off - (pen_size/2);
					e.Graphics.FillRectangle(brush,pt2.x+x,pt2.y+x,pen_size,pen_size);
				}
			}
			pen.Dispose();
			pen2.Dispose();
			pen3.Dispose();
			brush.Dispose();
		}//DrawMeshIn

		// 変形画面の画像を表示
		private void DrawImageOut(System.Windows.Forms.PaintEventArgs e)
		{
			// 画像の再描画
			if(bmpDst != null) {
				Rectangle	rect2 = new Rectangle(cData.dsp_off, cData.dsp_off, cData.canvas_width, cData.canvas_height);
				Rectangle	rect = new Rectangle(0,0,bmpDst.Width,bmpDst.Height);
				e.Graphics.DrawImage(bmpDst,rect2,rect,GraphicsUnit.Pixel);
			}
		}

		// メッシュ再描画
		private void DrawMeshOut(System.Windows.Forms.PaintEventArgs e)
		{
			//	m_meshの定義を可視化
			Int32	div_x	= cData.divnum_X;
			Int32	div_y	= cData.divnum_Y;

			// メッシュの再描画
			Color		col = cData.line_color;
			int transparency = cData.transparency;
			// Draws the output-side grid from mesh_dst with one pen and no point markers.
			CData.CPoint[][]	mesh_dst = cData.mesh_dst;
			Pen			pen = new Pen(Color.FromArgb(transparency,col.R,col.G,col.B));		// 元データの直線用のペン
			Int32 dsp_off = cData.dsp_off;

			// Y方向に対して繋がっている線
			for(Int32 iy=0;iy<div_y;iy++){
				for(Int32 ix=0;ix<=div_x;ix++){
					CData.CPoint	pP1 = mesh_dst[ix][iy+1];
					CData.CPoint	pP2 = mesh_dst[ix][iy];
					e.Graphics.DrawLine(pen,pP2.x+dsp_off,pP2.y+dsp_off,pP1.x+dsp_off,pP1.y+dsp_off);
				}
			}

			// X方向に対して繋がっている線
			for(Int32 iy=0;iy<=div_y;iy++){
				for(Int32 ix=0;ix<div_x;ix++){
					CData.CPoint	pP1 = mesh_dst[ix+1][iy];
					CData.CPoint	pP2 = mesh_dst[ix][iy];
					e.Graphics.DrawLine(pen,pP2.x+dsp_off,pP2.y+dsp_off,pP1.x+dsp_off,pP1.y+dsp_off);
				}
			}
			pen.Dispose();
		}// void DrawMeshOut(System.Windows.Forms.PaintEventArgs e)

		// マウスボタン押下処理（格子点、領域設定中は四隅の選択）
		new unsafe private void MouseDown()
		{
			// Mouse position in picture box coordinates minus the margin gives image coordinates,
			// the space the mesh points use.
			Point	pos = pictureBox_in.PointToClient(Control.MousePosition);
			int		mx = pos.X - cData.dsp_off;
			int		my = pos.Y - cData.dsp_off;
			bool	alt = ((Control.ModifierKeys & Keys.Alt) == Keys.Alt);
			// Alt キーなしはポイントサイズ以内、ありは描画領域外でも一番近い点
			long	min = alt ? long.MaxValue : cData.point_size * cData.point_size;
			CData.CPoint	pt = null;
			int		x_idx = 0;
			int		y_idx = 0;

			// In corner mode the loops visit ix 0..3 with iy fixed at 0, i.e. the four
			// set_rect_point entries.
			for(int ix = 0;ix <= (cData.set_rect ? 3 : cData.divnum_X);ix++){
				for(int iy = 0;iy <= (cData.set_rect ? 0 : cData.divnum_Y);iy++){
					CData.CPoint	p = cData.set_rect ? cData.set_rect_point[ix] : cData.mesh[ix][iy];
					long	d = (long)(p.x - mx) * (p.x - mx) + (long)(p.y - my) * (p.y - my);
					// Using <= lets a later point win a tie, so among overlapping points the
					// highest index is picked.
					if(d <= min){
						min = d;
						pt = p;
						x_idx = ix;
						y_idx = iy;
					}
				}
			}
			// A press not near any point starts no drag, and on_move is left unchanged.
			if(pt == null){
				return;
			}

			cData.x_idx = x_idx;
			if(!cData.set_rect){
				cData.y_idx = y_idx;
			}
			// Start position of the drag, used for the Ctrl axis lock and as the undo value on
			// release.
			cData.edit_pt->x = pt.x;
			cData.edit_pt->y = pt.y;
			cData.on_move = 1;
			ShowHelpMessage(alt ? help_msg2 : help_msg1);
		}

		// マウス移動処理（座標表示、選択した点のドラッグ）
		new unsafe private void MouseMove()
		{
			Point	pos = pictureBox_in.PointToClient(Control.MousePosition);
			int		mx = pos.X - cData.dsp_off;
			int		my = pos.Y - cData.dsp_off;

			// The coordinate readout updates even when nothing is being dragged.
			label_xy1.Text = String.Format("{0}, {1}",mx,my);
			if(cData.on_move != 1){
				return;
			}

			// Ctrl キーは選択時の位置から移動量の大きい方向だけ
			if((Control.ModifierKeys & Keys.Control) == Keys.Control){
				// Locks the drag to the axis with the larger offset from the start; from (100,100)
				// to (130,110), x moved more, so y stays 100.
				if(Math.Abs(mx - cData.edit_pt->x) >= Math.Abs(my - cData.edit_pt->y)){
					my = cData.edit_pt->y;
				}else{
					mx = cData.edit_pt->x;
				}
			}
			// The selected point object is changed in place, so the next paint shows it with no
			// copy step.
			CData.CPoint	pt = cData.set_rect ? cData.set_rect_point[cData.x_idx] : cData.mesh[cData.x_idx][cData.y_idx];
			pt.x = mx;
			pt.y = my;
			cData.prm_changed = true;
			pictureBox_in.Invalidate();
		}

		// 出力画面のマウス座標表示
		private void MouseMoveOutput()
		{
			Point	pos = pictureBox_out.PointToClient(Control.MousePosition);
			label_xy2.Text = String.Format("{0}, {1}",pos.X - cData.dsp_off,pos.Y - cData.dsp_off);
		}

		// マウスボタン解放処理
		new unsafe private void MouseUp()
		{
			// Only real grid drags are recorded; corner drags in set_rect mode and clicks that
			// moved nothing add no undo entry.
			if((!cData.set_rect) && (cData.on_move == 1)){
				// 座標修正の動きがあったらUndoスタック追加
				if(((cData.edit_pt->x != cData.mesh[cData.x_idx][cData.y_idx].x)) ||
					((cData.edit_pt->y != cData.mesh[cData.x_idx][cData.y_idx].y))){
					// The entry stores the position from before the drag, which is what Undo
					// restores.
					cMesh.AddUndoStack(cData.x_idx,cData.y_idx,cData.edit_pt->x,cData.edit_pt->y);
					cData.btn_undo = true;
					button_undo.Enabled=cData.btn_undo;
				}// if(...
			}// if((!cData.set_rect) && (cData.on_move == 1))
			// Runs on every release, so on_move is cleared even when no point was selected.
			tooltip.Hide(this);
			cData.on_move = 0;

		}

		// ファイル名指定の読込み処理を行う
		private void loadImagefile(string filename)
		{
			Bitmap src = null;

			try {
				// Missing or unreadable files throw here; the message is shown and the current
				// image and mesh stay as they are.
				src = new Bitmap(filename);
			}catch(Exception e){
				MessageBox.Show(this,e.Message,"TransView",MessageBoxButtons.OK,
					MessageBoxIcon.Error);
				return;
			}

			PixelFormat	pf = src.PixelFormat;

			// Indexed formats become one palette index per byte; 24 and 32 bit formats become
			// three bytes per pixel, and 32 bit alpha or padding is dropped.
			if(pf == PixelFormat.Format4bppIndexed){
				// 16色画像
				get4bppImage(src);
			}
			else if(pf == PixelFormat.Format1bppIndexed){
				// モノクロ画像
				get1bppImage(src);
			}
			else if(pf == PixelFormat.Format24bppRgb){
				// フルカラー
				getRgbImage(src,3);
			}
			else if(
				(pf == PixelFormat.Format32bppRgb)
				|| (pf == PixelFormat.Format32bppArgb)
				|| (pf == PixelFormat.Format32bppPArgb)
				){
				//	バイナリにすると１：１：１：１
				getRgbImage(src,4);
			}
			else if(pf == PixelFormat.Format8bppIndexed){
				// 256色画像
				get8bppImage(src,1);
			}
			else{
				// Other formats, such as 16 bit ones, are refused and nothing is changed.
				MessageBox.Show(this,"未対応のピクセルフォーマットです。","TransView",MessageBoxButtons.OK,
					MessageBoxIcon.Error);
				src.Dispose();
				return;
			}
			// SetSrcImage makes its own copy of src, so src can be disposed right after.
			SetSrcImage(src,filename);
			if(src != null) {
				src.Dispose();
			}
		}
		// [画像読込...]ボタン押下
		private void button_img_read_Click(object sender, System.EventArgs e)
		{
			openFileDialog_img.Filter = "画像ファイル|*.bmp;*.png;*.jpg;*.jpeg;*.gif;*.tif;*.tiff|すべてのファイル|*.*";
			if(openFileDialog_img.ShowDialog() == DialogResult.OK){
				loadImagefile(openFileDialog_img.FileName);
			}
		}

		// パレット画像の読込み（1画素1バイトのパレット番号にする）
		private void get1bppImage(Bitmap src)
		{
			getIndexImage(src,1);
		}
		private void get4bppImage(Bitmap src)
		{
			getIndexImage(src,4);
		}
		private void get8bppImage(Bitmap src,int bytes)
		{
			getIndexImage(src,bytes * 8);
		}
		unsafe private void getIndexImage(Bitmap src,int bits)
		{
			int		width = src.Width;
			int		height = src.Height;
			// Output is packed with one byte per pixel and no row padding, so pixel (x,y) is at
			// y*width+x.
			byte[]	data = new byte[width * height];
			// Keeps the low bits bits of the shifted byte; 4 bits gives a mask of 15.
			int		mask = (1 << bits) - 1;

			BitmapData	srcData = src.LockBits(new Rectangle(0,0,width,height),ImageLockMode.ReadOnly,src.PixelFormat);
			for(int y = 0;y < height; y++){
				// Stride is the real row length in memory and may include padding beyond the pixel
				// bytes.
				byte*	line = (byte*)srcData.Scan0.ToPointer() + srcData.Stride * y;
				for(int x = 0;x < width; x++){
					// 1バイトの上位ビットが左の画素
					int	bit = x * bits;
					// Pixels fill each byte from its high bits; with 4 bits, x=2 reads byte 1
					// shifted by 4 (high nibble) and x=3 reads byte 1 shifted by 0 (low nibble).
					data[y * width + x] = (byte)((line[bit / 8] >> (8 - bits - (bit % 8))) & mask);
				}
			}
			src.UnlockBits(srcData);

			cData.src_image_data = data;
			// The palette is kept so MakeBitmap8bpp can give output indices the same colours.
			cData.src_pal = src.Palette;
			cData.bit_count = 8;
		}

		// フルカラー画像の読込み（1画素 B,G,R の3バイトにする）
		unsafe private void getRgbImage(Bitmap src,int bytes)
		{
			int		width = src.Width;
			int		height = src.Height;
			// Packed three bytes per pixel with no padding; the first three bytes of each source
			// pixel are copied, in the in-memory order B, G, R.
			byte[]	data = new byte[width * height * 3];

			BitmapData	srcData = src.LockBits(new Rectangle(0,0,width,height),ImageLockMode.ReadOnly,src.PixelFormat);
			for(int y = 0;y < height; y++){
				byte*	line = (byte*)srcData.Scan0.ToPointer() + srcData.Stride * y;
				for(int x = 0;x < width; x++){
					data[(y * width + x) * 3] = line[x * bytes];
					data[(y * width + x) * 3 + 1] = line[x * bytes + 1];
					data[(y * width + x) * 3 + 2] = line[x * bytes + 2];
				}
			}
			src.UnlockBits(srcData);

			cData.src_image_data = data;
			cData.bit_count = 24;
		}

		// 読み込んだ画像を入力画像にする
		private void SetSrcImage(Bitmap src,string filename)
		{
			cData.src_width = src.Width;
			cData.src_height = src.Height;
			cData.img_ok = true;
			// A new image invalidates any earlier conversion table until the transform runs again.
			cData.tbl_ready = false;

			if(bmpSrc != null){
				bmpSrc.Dispose();
			}
			// Copy of the loaded bitmap, so the caller can dispose the original.
			bmpSrc = new Bitmap(src);

			int	dsp_off2 = cData.dsp_off * 2;
			// Box resized to image plus margins so the panel's scroll range matches the new image.
			pictureBox_in.Width = cData.src_width + dsp_off2;
			pictureBox_in.Height = cData.src_height + dsp_off2;

			// 画像サイズでメッシュ初期化
			cMesh.SetDef();
			InitializeReversal();
			button_undo.Enabled = cData.btn_undo;

			toolStripStatusLabel_input_img_size.Text = String.Format("{0} x {1}",cData.src_width,cData.src_height);
			toolStripStatusLabel_input_img_path.Text = filename;
			UpdateEnableState();
			pictureBox_in.Invalidate();
		}

		// パラメータ[保存...]ボタン押下
		private void button_prm_save_Click(object sender, System.EventArgs e)
		{
			saveFileDialog_prm.Filter = "パラメータファイル|*.prm";
			// Cancelling the dialog writes nothing.
			if(saveFileDialog_prm.ShowDialog() == DialogResult.OK){
				saveParamfile(saveFileDialog_prm.FileName);
			}
		}

		// パラメータ[開く...]ボタン押下
		private void button_prm_open_Click(object sender, System.EventArgs e)
		{
			openFileDialog_prm.Filter = "パラメータファイル|*.prm|すべてのファイル|*.*";
			if(openFileDialog_prm.ShowDialog() == DialogResult.OK){
				// Any read or format error is shown as a message; loadParamfile checks the content
				// before changing anything.
				try {
					loadParamfile(openFileDialog_prm.FileName);
				}catch(Exception ex){
					MessageBox.Show(this,ex.Message,"TransView",MessageBoxButtons.OK,
						MessageBoxIcon.Error);
				}
			}
		}

		// パラメータファイルの書込み（分割数 X,Y、左右・上下反転、格子点 "x y" を行ごとに）
		private void saveParamfile(string filename)
		{
			// Format: divnum_X, divnum_Y, reversal_h and reversal_v as 0/1, then one "x y" line
			// per point, row by row; a 2x2 grid gives 4 + 9 = 13 lines.
			using(StreamWriter sw = new StreamWriter(filename)){
				sw.WriteLine(cData.divnum_X);
				sw.WriteLine(cData.divnum_Y);
				sw.WriteLine(cData.reversal_h ? 1 : 0);
				sw.WriteLine(cData.reversal_v ? 1 : 0);
				for(int y = 0;y <= cData.divnum_Y;y++){
					for(int x = 0;x <= cData.divnum_X;x++){
						sw.WriteLine("{0} {1}",cData.mesh[x][y].x,cData.mesh[x][y].y);
					}
				}
			}
			label_prm_name_1.Text = Path.GetFileName(filename);
			label_prm_name_2.Text = label_prm_name_1.Text;
			// A saved state counts as unchanged, so closing no longer asks for confirmation.
			cData.prm_changed = false;
		}

		// パラメータファイルの読込み（内容が正しくなければ何も変えずに FormatException）
		private void loadParamfile(string filename)
		{
			// A null separator splits on any whitespace, so line breaks do not matter, only the
			// order of the numbers.
			string[]	val = File.ReadAllText(filename).Split((char[])null,StringSplitOptions.RemoveEmptyEntries);
			int[]	num = new int[val.Length];
			bool	ok = true;

			for(int i = 0;i < val.Length;i++){
				// &= keeps ok false once any token fails to parse.
				ok &= int.TryParse(val[i],out num[i]);
			}
			// Division counts must be 1..32 and enough numbers present; a 2x2 grid needs 4 + 3*3*2
			// = 22 values, and extra values are ignored.
			if(!ok || (num.Length < 4) || (num[0] < 1) || (num[0] > 32) || (num[1] < 1) || (num[1] > 32)
				|| (num.Length < 4 + (num[0] + 1) * (num[1] + 1) * 2)){
				// Thrown before any assignment, so a bad file leaves the current parameters
				// untouched.
				throw new FormatException("パラメータファイルではありません。");
			}

			cData.divnum_X = num[0];
			cData.divnum_Y = num[1];
			cData.reversal_h = (num[2] != 0);
			cData.reversal_v = (num[3] != 0);
			ReversalhUpdate();
			ReversalvUpdate();
			int	n = 4;
			for(int y = 0;y <= cData.divnum_Y;y++){
				for(int x = 0;x <= cData.divnum_X;x++){
					// Read in the same row-by-row order that saveParamfile writes.
					cData.mesh[x][y].x = num[n++];
					cData.mesh[x][y].y = num[n++];
				}
			}

			// Loaded points replace the whole grid, so earlier undo history is dropped.
			cMesh.ClearUndo();
			cData.btn_undo = false;
			button_undo.Enabled = cData.btn_undo;
			label_prm_name_1.Text = Path.GetFileName(filename);
			label_prm_name_2.Text = label_prm_name_1.Text;
			cData.prm_changed = false;
			pictureBox_in.Invalidate();
		}

		//bitmap配列(必ず4byteアライン)を実体を分かって使えるようにビットマップに直します
		unsafe private void MakeBitmap8bpp(byte* imgdata,int width,int height)
		{
			// Source rows are packed width bytes apart, while the bitmap's rows are Stride bytes
			// apart; with width 641 the stride is 644 and the 3 extra bytes are not written.
			byte*	pImgData = imgdata;
			Bitmap	bmp;
			//	既に、bmpDstに張り付けたものはあるけどメモリ解放
			if(bmpDst != null)
			{
				bmpDst.Dispose();
				bmpDst = null;
			}

			//メインウィンドウが持つ変数に張り付ける場合は、Stride処理必要
			bmp = new Bitmap(width,height,PixelFormat.Format8bppIndexed);

			//画像をロックしてポインタを取得
			BitmapData	dataDst;
			dataDst = bmp.LockBits(new Rectangle(0,0,width,height),ImageLockMode.ReadWrite,
				bmp.PixelFormat);

			// Source palette reused so each index maps to the same colour as in the input image.
			bmp.Palette = cData.src_pal;

			IntPtr ptr = dataDst.Scan0;
			byte *buff = (byte *)ptr.ToPointer();

			for(int y = 0;y < height; y++){
				//読込み元がStrideなしなので、int型のまま処理可能
				for(int x = 0;x < width; x+= 1){
					buff[dataDst.Stride * y + x] = pImgData[x];
				}
				pImgData += width;
			}
			bmp.UnlockBits(dataDst);
			
			//退避
			bmpDst = bmp;
		}
		unsafe private void MakeBitmapColor(byte* imgdata,int width,int height)
		{
			byte*	pImgData = imgdata;
			//	既に、bmpDstに張り付けたものはあるけどメモリ解放
			if(bmpDst != null)
			{
				bmpDst.Dispose();
				bmpDst = null;
			}

			//メインウィンドウが持つ変数に張り付ける場合は、Stride処理必要
			bmpDst = new Bitmap(width,height,PixelFormat.Format24bppRgb);

			//画像をロックしてポインタを取得
			BitmapData	dataDst;
			dataDst = this.bmpDst.LockBits(new Rectangle(0,0,width,height),ImageLockMode.ReadWrite,
				this.bmpDst.PixelFormat);
			
			//アドレス取得
			IntPtr		ptrDst = dataDst.Scan0;
			byte*		buffDst = (byte*)ptrDst.ToPointer();

			for(int y = 0;y < height; y++){
				for(int x = 0;x < width * 3; x+= 3){
					buffDst[dataDst.Stride * y + x] = pImgData[x];
					buffDst[dataDst.Stride * y + (x + 1)] = pImgData[x+1];
					buffDst[dataDst.Stride * y + (x + 2)] = pImgData[x+2];
				}
				pImgData += width * 3;
			}
			this.bmpDst.UnlockBits(dataDst);
		}

		// 画面状態更新
		private void UpdateEnableState()
		{
			// Transformation needs a loaded image; table save and the image buttons need a
			// finished run (tbl_ready).
			groupBox_Transformation.Enabled	= cData.img_ok;
			button_Trans_table_save.Enabled	= cData.tbl_ready;		// [テーブル保存]ボタン
			groupBox_image.Enabled			= cData.tbl_ready;		// 画像制御ボタン群
		}
		// 左右反転の反映
		private void ReversalhUpdate()
		{
			// Red background with white text marks an active reversal; otherwise the system
			// colours are restored.
			if(cData.reversal_h){
				// 指定の場合、ボタンを赤くする
				button_Reversal_left_right.BackColor = Color.Red;
				button_Reversal_left_right.ForeColor = Color.White;
			}else{
				// 指定されてない場合、ボタンを元に戻す
				button_Reversal_left_right.BackColor = SystemColors.Control;
				button_Reversal_left_right.ForeColor = Color.Black;
			}
		}
		// 上下反転の反映
		private void ReversalvUpdate()
		{
			if(cData.reversal_v){
				// 指定の場合、ボタンを赤くする
				button_Reversal_up_down.BackColor = Color.Red;
				button_Reversal_up_down.ForeColor = Color.White;
			}else{
				// 指定されてない場合、ボタンを元に戻す
				button_Reversal_up_down.BackColor = SystemColors.Control;
				button_Reversal_up_down.ForeColor = Color.Black;
			}
		}
		// 新規ボタンで左右反転、上下反転の状態をリセットする
		private void InitializeReversal()
		{
			// Both flags and their button looks are reset together, so flags and buttons never
			// disagree.
			cData.reversal_v = false;
			cData.reversal_h = false;
			ReversalvUpdate();
			ReversalhUpdate();
		}
		// 設定ファイルから画面の設定を更新
		private void RefreshScreenSetting()
		{
			// マージン
			int	dsp_off2 = cData.dsp_off * 2;
			// Adds the margin to both picture boxes and both panels.
			this.pictureBox_in.Width += dsp_off2;
			this.pictureBox_in.Height += dsp_off2;
			this.panel1.Width += dsp_off2;
			this.panel1.Height += dsp_off2;
			this.pictureBox_out.Width += dsp_off2;
			this.pictureBox_out.Height += dsp_off2;
			this.panel2.Width += dsp_off2;
			this.panel2.Height += dsp_off2;
		}

		// 全体移動ボタン操作処理
		private void WholeMoveStart(Int32 dir)
		{
			// 押しっぱなしの処理をタイマーで行う
			timer_whole_move.Interval	= 500;				// 最初は進む速度を遅くしておく
			cData.whole_move_dir = dir;
			timer_whole_move.Start();
			button_undo.Enabled = cData.btn_undo;
		}
		// 全体移動ボタン解放処理
		private void WholeMoveStop()
		{
			// 4 is outside the 0-3 direction codes, so a tick already queued hits the default
			// branch and stops the timer.
			cData.whole_move_dir = 4;
			timer_whole_move.Stop();
		}

		// 全体移動タイマー処理
		private void timer_whole_move_Tick(object sender, System.EventArgs e)
		{
			// Each tick moves the whole grid one pixel in the stored direction.
			switch(cData.whole_move_dir){
				case 0:
					// 全体移動：左
					cMesh.XYposIncDec(-1,0);
					break;
				case 1:
					// 全体移動：右
					cMesh.XYposIncDec(1,0);
					break;
				case 2:
					// 全体移動：上
					cMesh.XYposIncDec(0,-1);
					break;
				case 3:
					// 全体移動：下
					cMesh.XYposIncDec(0,1);
					break;
				default:
					timer_whole_move.Stop();
					return;			// timer_whole_move_Tick
			}// switch(cData.whole_move_dir)

			// 処理が繰り返しになったら徐々に速度を上げて、押下の手応えを持たせる
			timer_whole_move.Interval = cData.GetWholeMoveInterval();

			// 再描画
			pictureBox_in.Invalidate();
		}

		// 矢印キーで選択中の格子点を1画素移動、Tabキーで次の格子点を選択
		private void MainForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Keys act only on the input tab, outside corner mode and not during a mouse drag.
			if((tabControl.SelectedIndex != 0) || cData.set_rect || (cData.on_move == 1)){
				return;
			}
			// 分割数が減っていたら範囲内に
			cData.x_idx = Math.Min(cData.x_idx,cData.divnum_X);
			cData.y_idx = Math.Min(cData.y_idx,cData.divnum_Y);

			int	dx = 0;
			int	dy = 0;
			switch(e.KeyCode){
				case Keys.Left:		dx = -1;	break;
				case Keys.Right:	dx = 1;		break;
				case Keys.Up:		dy = -1;	break;
				case Keys.Down:		dy = 1;		break;
				// Tab walks row by row: past the last column it wraps to column 0 of the next row,
				// and after the last point back to (0,0).
				case Keys.Tab:
					if(cData.x_idx < cData.divnum_X){
						cData.x_idx++;
					}else{
						cData.x_idx = 0;
						cData.y_idx = (cData.y_idx < cData.divnum_Y) ? cData.y_idx + 1 : 0;
					}
					e.Handled = true;
					return;
				default:
					return;
			}

			// The position before the move is pushed first, so each key press is its own undo
			// step.
			CData.CPoint	pt = cData.mesh[cData.x_idx][cData.y_idx];
			cMesh.AddUndoStack(cData.x_idx,cData.y_idx,pt.x,pt.y);
			pt.x += dx;
			pt.y += dy;
			cData.prm_changed = true;
			button_undo.Enabled = cData.btn_undo;
			pictureBox_in.Invalidate();
			e.Handled = true;
		}

		// 入力画面では矢印キー、Tabキーをフォーカス移動ではなく KeyDown に渡す
		private void MainForm_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			// On the output tab arrow and Tab keys keep their normal focus behaviour.
			if(tabControl.SelectedIndex != 0){
				return;
			}
			switch(e.KeyCode){
				case Keys.Left:
				case Keys.Right:
				case Keys.Up:
				case Keys.Down:
				case Keys.Tab:
					// Marking these as input keys stops focus navigation from taking them, so
					// KeyDown (KeyPreview is on) receives them.
					e.IsInputKey = true;
					break;
			}
		}

		// tooltipを使って、画面にメッセージを表示する
		private void ShowHelpMessage(string msg)
		{
			tooltip.Show(msg,this,msg_x,msg_y,msg_disp_time);
		}

		private void MainForm_Activated(object sender, System.EventArgs e)
		{
			// Runs on every activation; the check repeats until lisence_ok is set or ev_ver is
			// true.
			if(!cData.lisence_ok && !cData.ev_ver){
				DlgInputKey	key_dlg = new DlgInputKey();
				if(!key_dlg.CheckLicense()){
					key_dlg.StartPosition = FormStartPosition.CenterParent;
					key_dlg.ShowDialog();
				}
				else{
					cData.lisence_ok = true;
				}//if(!key_dlg.CheckLicense())
				key_dlg.Dispose();
			}//if(!cData.lisence_ok)

			//	評価版
			if(cData.ev_ver){
				// With ev_ver the output fields are fixed and disabled: 640x480 canvas with a
				// 512x384 area starting at (64,48), leaving 64 pixels on each side.
				textBox_wholeSize_x.Text = "640";
				textBox_wholeSize_x.Enabled = false;
				textBox_wholeSize_y.Text = "480";
				textBox_wholeSize_y.Enabled = false;
				textBox_layout_sp_x.Text = "64";
				textBox_layout_sp_x.Enabled = false;
				textBox_layout_sp_y.Text = "48";
				textBox_layout_sp_y.Enabled = false;
				textBox_layout_size_x.Text = "512";
				textBox_layout_size_x.Enabled = false;
				textBox_layout_size_y.Text = "384";
				textBox_layout_size_y.Enabled = false;
				label_trial_ver_msg.Visible = true;
			}//if(cData.ev_ver)
		}
	}
}
