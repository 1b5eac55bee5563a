// Stand-in for the maker's shared library ZENLANIX.Library (not part of this source):
// only the member that Service.cs calls.
using System.IO;

namespace ZENLANIX.Library.Tools
{
    /// <summary>
    /// パス操作の補助
    /// </summary>
    public static class PathEx
    {
        /// <summary>
        /// 一時ファイル名を取得する（一時フォルダに空のファイルを作成する）
        /// </summary>
        public static string GetTempFileName()
        {
            return Path.GetTempFileName();
        }
    }
}
