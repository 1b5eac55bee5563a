using System;

namespace ZENLANIX.Fleet.Cimphony
{
  /// <summary>
  /// サーバのステータスコードの例外
  /// </summary>
  class StatusCodeException : Exception
  {
    ////////////////////////////////////
    // メンバ変数
    ////////////////////////////////////
    private int code;

    /// <summary>
    /// コード 取得処理
    /// </summary>
    public int Code {
      get { return code; }
    }
    /// <summary>
    /// エラーメッセージ 取得処理
    /// </summary>
    public string ErrorText {
      // Worked out from the code on every get, so it always matches Code.
      get { return StatusCode.GetErrorText(code); }
    }
    /// <summary>
    /// エラーメッセージ 設定/取得処理
    /// </summary>
    public string ErrorMessage {
      // Separate from ErrorText and from Exception.Message, and stays null until a caller sets it.
      get;
      set;
    }

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="statusCode">サーバ ステータス コード</param>
    public StatusCodeException(int statusCode)
    {
      // No message is passed to Exception, so Message holds the base default.
      code = statusCode;
    }
  }
}
