// Stand-in for the maker's shared library ZENLANIX.Library (not part of this source):
// only the member that both Configuration.cs read.
namespace ZENLANIX.Library.Resources.Defines
{
    /// <summary>
    /// バージョン情報
    /// </summary>
    public static class VersionInfo
    {
        /// <summary>
        /// レジストリのバージョン別キー名
        /// </summary>
        public const string Registry = "1.0";
    }
}
