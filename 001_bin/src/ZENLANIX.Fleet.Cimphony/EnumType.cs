using System;

namespace ZENLANIX.Fleet.Cimphony
{
	/// <summary>
	/// ダウンロード/アップロードの完了時処理のデリゲート
	/// </summary>
	/// <param name="isError">true/falsse</param>
	/// <param name="isCancel">true/falsse</param>
	/// <param name="dataPath">データパス</param>
	public delegate void CompletedCallback(bool isError, bool isCancel, String dataPath);


	/// <summary>
	/// 施工データ区分
	/// </summary>
	public enum EnumDataType : byte
	{
		/// <summary>CADデータ</summary>
		Cad,
		/// <summary>簡単大臣データ</summary>
		SimpleOhdan,
	}
}
