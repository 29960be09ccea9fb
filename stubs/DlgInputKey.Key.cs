// 仮実装: ライセンスキー検査ライブラリの代わり。どのキーも受け付けない。
namespace TransView
{
	/// キー検査ライブラリのレコード
	internal struct tag_CHKREC
	{
	}

	public partial class DlgInputKey
	{
		/// ライセンスキーの検査。0 以上で正しいキー。この仮実装は常に -1（不正）を返す
		private unsafe int Key(sbyte* key)
		{
			return -1;
		}
	}
}
