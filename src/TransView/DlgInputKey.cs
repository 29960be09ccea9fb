/*
 * Collects a license key typed into four four-character boxes, checks it and stores it in the
 * current user's registry, or otherwise leaves the program in trial mode. Each box's KeyPress
 * handler filters characters through CheckInputKey. On Ctrl+V, KeyDown calls CheckPaste, which can
 * set the paste flag that lets the next character through. TextChanged moves focus forward and
 * enables Register only when all four boxes are full. Register joins the boxes and hands them to
 * RegInfoRegistory, which validates with Key, writes the registry and sets lisence_ok; licence
 * then decides at closing whether ev_ver is set.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace TransView
{
	public partial class DlgInputKey : System.Windows.Forms.Form
	{
		#region LCD_EXPORTRECORD

		unsafe tag_CHKREC* pRec = null;

		#endregion

		#region メンバ変数
		// ペースト（貼り付け）したかどうか
		private bool paste = false;
		// ライセンス認証
		private int licence = 0;

		#endregion

		private System.Windows.Forms.GroupBox groupBox_key_input;
		private System.Windows.Forms.Label label_3;
		private System.Windows.Forms.Label label_2;
		private System.Windows.Forms.Label label＿1;
		private System.Windows.Forms.TextBox textBox_input4;
		private System.Windows.Forms.TextBox textBox_input3;
		private System.Windows.Forms.TextBox textBox_input2;
		private System.Windows.Forms.TextBox textBox_input1;
		private System.Windows.Forms.Label label_msg_2;
		private System.Windows.Forms.Label label_msg1;
		private System.Windows.Forms.Button button_Registration;
		private System.Windows.Forms.Button button_cancel;
		private System.ComponentModel.Container components = null;

		public DlgInputKey()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Releases the designer container; reached only from Dispose(true).
		/// </summary>
		private void DisposeComponents()
		{ System.ComponentModel.Container components = this.components;
		  if (components != null)
		  {
		    ((System.IDisposable)(components)).Dispose();
		  }
		}

		private void InitializeComponent()
		{
			this.groupBox_key_input = new System.Windows.Forms.GroupBox();
			this.label_3 = new System.Windows.Forms.Label();
			this.label_2 = new System.Windows.Forms.Label();
			this.label＿1 = new System.Windows.Forms.Label();
			this.textBox_input4 = new System.Windows.Forms.TextBox();
			this.textBox_input3 = new System.Windows.Forms.TextBox();
			this.textBox_input2 = new System.Windows.Forms.TextBox();
			this.textBox_input1 = new System.Windows.Forms.TextBox();
			this.label_msg_2 = new System.Windows.Forms.Label();
			this.label_msg1 = new System.Windows.Forms.Label();
			this.button_Registration = new System.Windows.Forms.Button();
			this.button_cancel = new System.Windows.Forms.Button();
			this.groupBox_key_input.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox_key_input
			// 
			this.groupBox_key_input.Controls.Add(this.label_3);
			this.groupBox_key_input.Controls.Add(this.label_2);
			this.groupBox_key_input.Controls.Add(this.label＿1);
			this.groupBox_key_input.Controls.Add(this.textBox_input4);
			this.groupBox_key_input.Controls.Add(this.textBox_input3);
			this.groupBox_key_input.Controls.Add(this.textBox_input2);
			this.groupBox_key_input.Controls.Add(this.textBox_input1);
			this.groupBox_key_input.Controls.Add(this.label_msg_2);
			this.groupBox_key_input.Controls.Add(this.label_msg1);
			this.groupBox_key_input.Location = new System.Drawing.Point(12, 12);
			this.groupBox_key_input.Name = "groupBox_key_input";
			this.groupBox_key_input.Size = new System.Drawing.Size(368, 113);
			this.groupBox_key_input.TabIndex = 0;
			this.groupBox_key_input.TabStop = false;
			// 
			// label_3
			// 
			this.label_3.AutoSize = true;
			this.label_3.Location = new System.Drawing.Point(237, 54);
			this.label_3.Name = "label_3";
			this.label_3.Size = new System.Drawing.Size(17, 12);
			this.label_3.TabIndex = 8;
			this.label_3.Text = "－";
			// 
			// label_2
			// 
			this.label_2.AutoSize = true;
			this.label_2.Location = new System.Drawing.Point(165, 54);
			this.label_2.Name = "label_2";
			this.label_2.Size = new System.Drawing.Size(17, 12);
			this.label_2.TabIndex = 7;
			this.label_2.Text = "－";
			// 
			// label＿1
			// 
			this.label＿1.AutoSize = true;
			this.label＿1.Location = new System.Drawing.Point(89, 54);
			this.label＿1.Name = "label＿1";
			this.label＿1.Size = new System.Drawing.Size(17, 12);
			this.label＿1.TabIndex = 6;
			this.label＿1.Text = "－";
			// 
			// textBox_input4
			// 
			this.textBox_input4.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
			this.textBox_input4.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.textBox_input4.Location = new System.Drawing.Point(256, 48);
			this.textBox_input4.MaxLength = 4;
			this.textBox_input4.Name = "textBox_input4";
			this.textBox_input4.Size = new System.Drawing.Size(50, 23);
			this.textBox_input4.TabIndex = 5;
			this.textBox_input4.TextChanged += new System.EventHandler(this.textBox_input4_TextChanged);
			this.textBox_input4.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_input4_KeyDown);
			this.textBox_input4.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_input4_KeyPress);
			// 
			// textBox_input3
			// 
			this.textBox_input3.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
			this.textBox_input3.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.textBox_input3.Location = new System.Drawing.Point(184, 48);
			this.textBox_input3.MaxLength = 4;
			this.textBox_input3.Name = "textBox_input3";
			this.textBox_input3.Size = new System.Drawing.Size(50, 23);
			this.textBox_input3.TabIndex = 4;
			this.textBox_input3.TextChanged += new System.EventHandler(this.textBox_input3_TextChanged);
			this.textBox_input3.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_input3_KeyDown);
			this.textBox_input3.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_input3_KeyPress);
			// 
			// textBox_input2
			// 
			this.textBox_input2.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
			this.textBox_input2.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.textBox_input2.Location = new System.Drawing.Point(110, 48);
			this.textBox_input2.MaxLength = 4;
			this.textBox_input2.Name = "textBox_input2";
			this.textBox_input2.Size = new System.Drawing.Size(50, 23);
			this.textBox_input2.TabIndex = 3;
			this.textBox_input2.TextChanged += new System.EventHandler(this.textBox_input2_TextChanged);
			this.textBox_input2.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_input2_KeyDown);
			this.textBox_input2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_input2_KeyPress);
			// 
			// textBox_input1
			// 
			this.textBox_input1.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
			this.textBox_input1.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.textBox_input1.Location = new System.Drawing.Point(34, 48);
			this.textBox_input1.MaxLength = 4;
			this.textBox_input1.Name = "textBox_input1";
			this.textBox_input1.Size = new System.Drawing.Size(50, 23);
			this.textBox_input1.TabIndex = 2;
			this.textBox_input1.TextChanged += new System.EventHandler(this.textBox_input1_TextChanged);
			this.textBox_input1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_input1_KeyDown);
			this.textBox_input1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_input1_KeyPress);
			// 
			// label_msg_2
			// 
			this.label_msg_2.AutoSize = true;
			this.label_msg_2.Location = new System.Drawing.Point(90, 94);
			this.label_msg_2.Name = "label_msg_2";
			this.label_msg_2.Size = new System.Drawing.Size(249, 12);
			this.label_msg_2.TabIndex = 1;
			this.label_msg_2.Text = "試用版としてお使いの場合はキャンセルしてください。";
			// 
			// label_msg1
			// 
			this.label_msg1.AutoSize = true;
			this.label_msg1.Location = new System.Drawing.Point(13, 17);
			this.label_msg1.Name = "label_msg1";
			this.label_msg1.Size = new System.Drawing.Size(247, 12);
			this.label_msg1.TabIndex = 0;
			this.label_msg1.Text = "製品に付属されたライセンスキーを入力してください。";
			// 
			// button_Registration
			// 
			this.button_Registration.Location = new System.Drawing.Point(92, 131);
			this.button_Registration.Name = "button_Registration";
			this.button_Registration.Size = new System.Drawing.Size(75, 23);
			this.button_Registration.TabIndex = 1;
			this.button_Registration.Text = "登録";
			this.button_Registration.UseVisualStyleBackColor = true;
			this.button_Registration.Click += new System.EventHandler(this.button_Registration_Click);
			// 
			// button_cancel
			// 
			this.button_cancel.Location = new System.Drawing.Point(206, 131);
			this.button_cancel.Name = "button_cancel";
			this.button_cancel.Size = new System.Drawing.Size(75, 23);
			this.button_cancel.TabIndex = 2;
			this.button_cancel.Text = "キャンセル";
			this.button_cancel.UseVisualStyleBackColor = true;
			this.button_cancel.Click += new System.EventHandler(this.button_cancel_Click);
			// 
			// DlgInputKey
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(392, 164);
			this.Controls.Add(this.button_cancel);
			this.Controls.Add(this.button_Registration);
			this.Controls.Add(this.groupBox_key_input);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DlgInputKey";
			this.ShowIcon = false;
			this.Text = "ライセンス登録";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DlgInputKey_FormClosing);
			this.Load += new System.EventHandler(this.DlgInputKey_Load);
			this.groupBox_key_input.ResumeLayout(false);
			this.groupBox_key_input.PerformLayout();
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Register starts disabled until CheckRegistrationEnabel sees four full boxes, and paste
		/// and licence are cleared so a reshown dialog starts from no registration.
		/// </summary>
		private void DlgInputKey_Load(object sender, System.EventArgs e)
		{

			this.button_Registration.Enabled = false;
			this.paste = false;
			this.licence = 0;
		}

		private void DlgInputKey_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{


			// licence is still 0 only when the dialog closes without a successful registration and
			// without Cancel, which set 1 and -1 before closing, so the trial notice appears once
			// on each path.
			if (this.licence == 0)
			{
				MessageBox.Show(this, "試用版として動作します。",
				   "TransView", MessageBoxButtons.OK);
				// グローバル変数に評価版として動作する事を通知します。
				CData.getInstance().ev_ver = true;
				return;
			}


		}

		private unsafe void button_Registration_Click(object sender, System.EventArgs e)
		{
			sbyte* LicenceKey;
			string key;

			//ライセンスキーを取得
			key = ((this.textBox_input1.Text + this.textBox_input2.Text) + this.textBox_input3.Text) + this.textBox_input4.Text;

			// RegInfoRegistory and Key take a null-terminated ANSI pointer, so the joined text,
			// e.g. "ABCD"+"1234"+"EFGH"+"5678" as "ABCD1234EFGH5678", is copied to unmanaged
			// memory.
			LicenceKey = (sbyte*)(Marshal.StringToHGlobalAnsi(key));

			// Only 2 counts as success; on -1 or -99 a message was already shown and the dialog
			// stays open for another try.
			if (RegInfoRegistory(LicenceKey) == 2)
			{
				// Set before Close so FormClosing skips the trial notice.
				this.licence = 1;
				Close();
			}

		}

		private void button_cancel_Click(object sender, System.EventArgs e)
		{

			//待ったなし
			MessageBox.Show(this, "試用版として動作します。",
				   "TransView", MessageBoxButtons.OK);

			// グローバルに評価版として動作する事を通知
			CData.getInstance().ev_ver = true;
			// Nonzero, so FormClosing does not show the trial message a second time.
			this.licence = -1;
			Close();

		}

		private void CheckRegistrationEnabel()
		{
			// Each MaxLength is 4, so Register is enabled only when the key has exactly 16
			// characters.
			if (this.textBox_input1.TextLength == this.textBox_input1.MaxLength
				&& this.textBox_input2.TextLength == this.textBox_input2.MaxLength
				&& this.textBox_input3.TextLength == this.textBox_input3.MaxLength
				&& this.textBox_input4.TextLength == this.textBox_input4.MaxLength)
			{
				this.button_Registration.Enabled = true;
			}
			else
			{
				this.button_Registration.Enabled = false;
			}
		}

		private void textBox_input1_TextChanged(object sender, System.EventArgs e)
		{
			// Auto-advance: once a box holds four characters focus jumps to the next box; the
			// fourth box has no successor.
			if (this.textBox_input1.TextLength == this.textBox_input1.MaxLength)
			{
				this.textBox_input2.Focus();
			}

			CheckRegistrationEnabel();
		}

		private void textBox_input2_TextChanged(object sender, System.EventArgs e)
		{
			if (this.textBox_input2.TextLength == this.textBox_input2.MaxLength)
			{
				this.textBox_input3.Focus();
			}

			CheckRegistrationEnabel();
		}

		private void textBox_input3_TextChanged(object sender, System.EventArgs e)
		{
			if (this.textBox_input3.TextLength == this.textBox_input3.MaxLength)
			{
				this.textBox_input4.Focus();
			}

			CheckRegistrationEnabel();
		}

		private void textBox_input4_TextChanged(object sender, System.EventArgs e)
		{
			CheckRegistrationEnabel();
		}

		protected override void WndProc(ref Message m)
		{
			const int WM_PASTE = 0x0302, WM_CHAR = 0x0102;

			switch (m.Msg)
			{
				// keypressだけだとクリップ内容からペーストするときに
				// テキストボックスにテキストがセットされてから
				// textChangedイベントが発生してしまうため
				// ペースト機能を封じるようにしている。
				case WM_CHAR:
				// For both messages reaching the form, the clipboard text must be non-empty and
				// made only of digits and uppercase letters; otherwise returning before
				// base.WndProc swallows the message, e.g. a clipboard holding "ab12" or nothing.
				case WM_PASTE:
				{
					// クリップより文字列を取得
					string text = Clipboard.GetText();

					if (!(new Regex("^[0-9A-Z]+$").IsMatch(text)))
					{
						return;
					}
				}
				break;
				default:
				break;
			}
			base.WndProc(ref m);
		}

		/// <summary>
		/// キー入力のチェックを行います。
		/// </summary>
		/// <param name="key"></param>
		/// <returns>true:不正な入力</returns>
		private bool CheckInputKey(char key)
		{
			// 文字列を貼り付けたとき
			if (this.paste)
			{
				// The flag is consumed by a single keypress, so only the character right after
				// Ctrl+V skips the filter.
				this.paste = false;
				return false;
			}

			// Rejects only characters outside 0-9, A-Z and a-z, except backspace (8); e.g. '-' is
			// rejected while 'q' passes and CharacterCasing.Upper shows it as 'Q'.
			if ((key < '0') || ('9' < key))
			{
				if (key == 8)
				{
					return false;
				}
				if ((key < 'A') || ('Z' < key))
				{
					if ((key < 'a') || ('z' < key))
					{
						return true;
					}
				}
			}
			return false;

		}

		/// <summary>
		/// 貼り付けたかのチェックを行います。
		/// </summary>
		private void CheckPaste()
		{
			// クリップボードからの要素を取得
			IDataObject idat = Clipboard.GetDataObject();

			// With no clipboard object there is nothing to paste, so the flag is cleared.
			if (idat == null)
			{
				this.paste = false;
				return;
			}

			if (idat.GetDataPresent(DataFormats.Text))
			{
				// テキスト以外は受け付けない

				// クリップに入っている文字列を取得
				string text = (string)idat.GetData(DataFormats.Text);

				// Unlike the WndProc pattern, lowercase is accepted here; the flag is set only for
				// non-empty alphanumeric text and the text itself is not changed.
				if (new Regex("^[0-9a-zA-Z]+$").IsMatch(text))
				{
					this.paste = true;
					return;
				}
			}
			this.paste = false;
		}

		private void textBox_input1_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Handled set to true keeps the character out of the box.
			e.Handled = (CheckInputKey(e.KeyChar));
		}

		/// <summary>
		/// KeyData must equal exactly Ctrl+V, so Ctrl+Shift+V does not set the paste flag.
		/// </summary>
		private void textBox_input1_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// クリップボードからの貼り付けを確認する
			if (e.KeyData == (Keys.V | Keys.Control))
			{
				CheckPaste();
			}
		}

		private void textBox_input2_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			e.Handled = (CheckInputKey(e.KeyChar));
		}

		private void textBox_input2_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// クリップボードからの貼り付けを確認する
			if (e.KeyData == (Keys.V | Keys.Control))
			{
				CheckPaste();
			}
		}

		private void textBox_input3_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			e.Handled = (CheckInputKey(e.KeyChar));
		}

		private void textBox_input3_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// クリップボードからの貼り付けを確認する
			if (e.KeyData == (Keys.V | Keys.Control))
			{
				CheckPaste();
			}
		}

		private void textBox_input4_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			e.Handled = (CheckInputKey(e.KeyChar));
		}

		private void textBox_input4_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// クリップボードからの貼り付けを確認する
			if (e.KeyData == (Keys.V | Keys.Control))
			{
				CheckPaste();
			}
		}

		#region メソッド

		private unsafe int RegInfoRegistory(sbyte* KeyCode)
		{
			// A null pointer gives -99, distinct from the -1 returned for a rejected key.
			if (KeyCode == null)
			{
				MessageBox.Show(this, "ライセンス処理に失敗しました。",
					"TransView", MessageBoxButtons.OK);
				return -99;
			}

			// 登録番号をチェック
			if (Key(KeyCode) < 0)
			{
				// A negative result from Key means rejection; nothing is written to the registry
				// in that case.
				MessageBox.Show(this, "ライセンスキーが正しくありません。",
					"TransView", MessageBoxButtons.OK);
				return -1;
			}

			// 登録番号をレジストリに書き込み
			WriteRegistory(KeyCode);

			// メッセージ出力
			string keyStr = new string(KeyCode);
			MessageBox.Show(this, "ライセンス処理が完了しました。\n"
				+ "ライセンス登録番号：" + keyStr,
				"TransView", MessageBoxButtons.OK);

			// 正規ユーザーとしての動作許可
			CData.getInstance().lisence_ok = true;

			// 2 is the only value button_Registration_Click treats as success.
			return 2;
		}

		/// <summary>
		/// レジストリに登録済みのライセンスキーを検査します。
		/// </summary>
		/// <returns>true:正規ユーザー</returns>
		public unsafe bool CheckLicense()
		{
			// Reads the "Info" value that WriteRegistory stores; a missing subkey or value means
			// no registered license.
			RegistryKey regkey = Registry.CurrentUser.OpenSubKey(@"Software\KIT\Transview");
			if (regkey == null)
			{
				return false;
			}
			string keystr = regkey.GetValue("Info") as string;
			regkey.Close();
			if (keystr == null)
			{
				return false;
			}
			// The unmanaged copy is freed in finally so it is released even if Key throws.
			IntPtr key = Marshal.StringToHGlobalAnsi(keystr);
			try
			{
				return Key((sbyte*)key) >= 0;
			}
			finally
			{
				Marshal.FreeHGlobal(key);
			}
		}

		private unsafe int WriteRegistory(sbyte* key)
		{
			// CreateSubKey opens the subkey or creates it if absent, so first registration works.
			RegistryKey regkey = Registry.CurrentUser.CreateSubKey(@"Software\KIT\Transview");
			try
			{
				string keystr = new string(key);
				regkey.SetValue("Info", keystr);
				regkey.Close();
			}
			finally
			{
				regkey.Close();
			}
			return 0;
		}

		#endregion

		/// <summary>
		/// With disposing true, components are released first and finally guarantees
		/// base.Dispose(true) still runs if that throws.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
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
	}
}
