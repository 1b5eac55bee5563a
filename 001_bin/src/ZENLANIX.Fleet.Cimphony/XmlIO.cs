using System;
using System.Xml;

namespace ZENLANIX.Fleet.Cimphony
{
  /// <summary>
  /// XML 形式から各カスタム クラスを構築する独自のIOクラス
  /// </summary>
  public abstract class XmlIO
  {
    ////////////////////////////////////
    // 定数
    ////////////////////////////////////
    // 日時文字列のフォーマット
    protected const string DateFormat = "yyyy/MM/dd HH:mm:ss";

    /// <summary>
    /// 整数値を読み取る
    /// </summary>
    /// <param name="reader">XMLを読み取っているストリーム</param>
    /// <param name="tagName">対象となるタグの名称</param>
    /// <param name="def">値が不正の場合に返す値</param>
    /// <returns>整数値／不正な場合は<paramref name="def"/> の値</returns>
    protected int Read(XmlReader reader, string tagName, int def)
    {
      // Only empty or missing text gives def; text that is not a number makes int.Parse throw.
      string ret = reader.ReadString();
      if (!string.IsNullOrEmpty(ret))
        return int.Parse(ret);
      return def;
    }
    /// <summary>
    /// 符号なし整数値を読み取る
    /// </summary>
    /// <param name="reader">XMLを読み取っているストリーム</param>
    /// <param name="tagName">対象となるタグの名称</param>
    /// <param name="def">値が不正の場合に返す値</param>
    /// <returns>符号なし整数値／不正な場合は<paramref name="def"/> の値</returns>
    protected uint Read(XmlReader reader, string tagName, uint def)
    {
      string ret = reader.ReadString();
      // A negative value makes uint.Parse throw rather than return def.
      if (!string.IsNullOrEmpty(ret))
        return uint.Parse(ret);
      return def;
    }
    /// <summary>
    /// 符号なし長整数値を読み取る
    /// </summary>
    /// <param name="reader">XMLを読み取っているストリーム</param>
    /// <param name="tagName">対象となるタグの名称</param>
    /// <param name="def">値が不正の場合に返す値</param>
    /// <returns>符号なし長整数値／不正な場合は<paramref name="def"/> の値</returns>
    protected ulong Read(XmlReader reader, string tagName, ulong def)
    {
      string ret = reader.ReadString();
      if (!string.IsNullOrEmpty(ret))
        return ulong.Parse(ret);
      return def;
    }
    /// <summary>
    /// 真偽値を読み取る
    /// </summary>
    /// <param name="reader">XMLを読み取っているストリーム</param>
    /// <param name="tagName">対象となるタグの名称</param>
    /// <param name="def">値が不正の場合に返す値</param>
    /// <returns>真偽値／不正な場合は<paramref name="def"/> の値</returns>
    protected bool Read(XmlReader reader, string tagName, bool def)
    {
      string ret = reader.ReadString();
      // Only the exact spellings bool.ToString writes are accepted; for example "true" or "1"
      // gives def.
      if (ret == "True" || ret == "False")
        return bool.Parse(ret);
      return def;
    }
    /// <summary>
    /// 文字列を読み取る
    /// </summary>
    /// <param name="reader">XMLを読み取っているストリーム</param>
    /// <param name="tagName">対象となるタグの名称</param>
    /// <param name="def">値が不正の場合に返す値</param>
    /// <returns>文字列／不正な場合は<paramref name="def"/> の値</returns>
    protected string Read(XmlReader reader, string tagName, string def)
    {
      string ret = reader.ReadString();
      // Empty text gives def, so a string written as null or as "" both read back as def.
      if (!string.IsNullOrEmpty(ret))
        return ret;
      return def;
    }
    /// <summary>
    /// 日時を読み取る
    /// </summary>
    /// <param name="reader">XMLを読み取っているストリーム</param>
    /// <param name="tagName">対象となるタグの名称</param>
    /// <param name="def">値が不正の場合に返す値</param>
    /// <returns>日時／不正な場合は<paramref name="def"/> の値</returns>
    protected DateTime Read(XmlReader reader, string tagName, DateTime def)
    {
      string ret = reader.ReadString();
      // Parsed without DateFormat, so reading back depends on DateTime.Parse accepting that
      // layout.
      if (!string.IsNullOrEmpty(ret))
        return DateTime.Parse(ret);
      return def;
    }
    /// <summary>
    /// バイナリデータを読み取る
    /// </summary>
    /// <param name="reader">XMLを読み取っているストリーム</param>
    /// <param name="tagName">対象となるタグの名称</param>
    /// <param name="def">値が不正の場合に返す値</param>
    /// <param name="size">返却値の長さ</param>
    /// <returns>バイナリデータ</returns>
    protected byte[] Read(XmlReader reader, string tagName, byte[] def,
      ref int size)
    {
      // バッファを初期化
      byte[] value = new byte[size];
      for (uint i = 0, maxCounter = (uint)size; (i < maxCounter); i++)
        value[i] = 0;

      // XmlReaderからバイナリーデータを読み込む
      int checkLength = reader.ReadElementContentAsBase64(value, 0, size);
      // Reports the decoded length while the buffer keeps its full length. For example, with size
      // 16 and content that decodes to 10 bytes, size becomes 10, the array is still 16 long, and
      // bytes 10 to 15 stay 0.
      size = checkLength;
      return (value);
    }

    /// <summary>
    /// 整数値を書き込む
    /// </summary>
    /// <param name="writer">書き込むデータの XML ストリーム</param>
    /// <param name="tagName">書き込むタグの名称</param>
    /// <param name="value">値</param>
    protected void Write(XmlWriter writer, string tagName, int value)
    {
      writer.WriteStartElement(tagName);
      // Zero is written as an empty element, which Read turns into def. For example, writing 0 and
      // reading it back with def 5 gives 5.
      if (value != 0)
        writer.WriteString(value.ToString());
      writer.WriteEndElement();
    }
    /// <summary>
    /// 符号なし整数値を書き込む
    /// </summary>
    /// <param name="writer">書き込むデータの XML ストリーム</param>
    /// <param name="tagName">書き込むタグの名称</param>
    /// <param name="value">値</param>
    protected void Write(XmlWriter writer, string tagName, uint value)
    {
      writer.WriteStartElement(tagName);
      if (value != 0)
        writer.WriteString(value.ToString());
      writer.WriteEndElement();
    }
    /// <summary>
    /// 真偽値を書き込む
    /// </summary>
    /// <param name="writer">書き込むデータの XML ストリーム</param>
    /// <param name="tagName">書き込むタグの名称</param>
    /// <param name="value">値</param>
    protected void Write(XmlWriter writer, string tagName, bool value)
    {
      writer.WriteStartElement(tagName);
      // Writes "True" or "False", the only forms the bool Read accepts.
      writer.WriteString(value.ToString());
      writer.WriteEndElement();
    }
    /// <summary>
    /// 文字列を書き込む
    /// </summary>
    /// <param name="writer">書き込むデータの XML ストリーム</param>
    /// <param name="tagName">書き込むタグの名称</param>
    /// <param name="value">値</param>
    protected void Write(XmlWriter writer, string tagName, string value)
    {
      writer.WriteStartElement(tagName);
      if (value != null)
        writer.WriteString(value);
      writer.WriteEndElement();
    }
    /// <summary>
    /// 日時を書き込む
    /// </summary>
    /// <param name="writer">書き込むデータの XML ストリーム</param>
    /// <param name="tagName">書き込むタグの名称</param>
    /// <param name="value">値</param>
    protected void Write(XmlWriter writer, string tagName, DateTime value)
    {
      writer.WriteStartElement(tagName);
      // Uses the same pattern as DateFormat.
      writer.WriteString(value.ToString(DateFormat));
      writer.WriteEndElement();
    }
    /// <summary>
    /// バイナリデータを書き込む
    /// </summary>
    /// <param name="writer">書き込むデータの XML ストリーム</param>
    /// <param name="tagName">書き込むタグの名称</param>
    /// <param name="value">値</param>
    /// <param name="size">値の長さ</param>
    protected void Write(XmlWriter writer, string tagName, byte[] value,
      int size)
    {
      writer.WriteStartElement(tagName);
      // A null array or a size of 0 both give an empty element.
      if (value != null && size != 0)
        writer.WriteBase64(value, 0, size);
      writer.WriteEndElement();
    }
  }
}
