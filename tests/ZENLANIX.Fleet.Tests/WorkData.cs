/*
 * Builds a sample work data folder on disk for tests and reads any folder back as a map from
 * relative path to text. Create writes shared XML, then per page a drawing XML, a thumbnail and a
 * jpg, then profile and civil data, and returns the folder path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace ZENLANIX.Fleet.Tests
{
    /// <summary>
    /// A work data folder as the CAD program leaves it: field, route, drawing pages with their linked photo, civil data
    /// </summary>
    internal static class WorkData
    {
        public static readonly string[] Pages = { "Page1", "Page2", "Page10" };

        public static string Create(string root, string name = "Work1")
        {
            string data = Path.Combine(root, name);
            Write(data, "FieldData/Field.xml", "<Field>TS出来形</Field>");
            Write(data, "RouteData/Route.xml", "<Route>線形</Route>");
            Write(data, "CadData/Coord.xml", "<Coord>杭</Coord>");
            foreach (string page in Pages)
            {
                // Fresh GUIDs on each call make the drawing XML differ between two Create calls,
                // even for the same page.
                Write(data, "CadData/" + page + "/" + page + ".Xml", string.Format(
                    "<asciidrawdata><GENERAL><CIMPHONY CONNECTID=\"{0}\"/></GENERAL><LINKINFO><DATA FILENAME=\"{1}.jpg\" GUID=\"{2}\"/></LINKINFO></asciidrawdata>",
                    Guid.NewGuid(), page, Guid.NewGuid()));
                Directory.CreateDirectory(Path.Combine(data, "_THUMB"));
                // Only the thumbnail is written in Shift_JIS; every other file uses WriteAllText's
                // default UTF-8.
                File.WriteAllText(Path.Combine(data, "_THUMB", page + ".txt"), "サムネイル " + page, Encoding.GetEncoding("shift_jis"));
                Write(data, "_XLF/" + page + "/" + page + ".jpg", "JPEG " + page);
            }
            Write(data, "JudanData/judan.txt", "縦断");
            Write(data, "OudanData/oudan.txt", "横断");
            Write(data, "CivilOhdanData/ohdan.csv", "簡易出来高");
            return data;
        }

        private static void Write(string data, string file, string text)
        {
            string path = Path.Combine(data, file);
            // Makes any missing parent folders first, so nested paths such as
            // "_XLF/Page1/Page1.jpg" can be written.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
        }

        /// <summary>
        /// Every file under a folder, as relative path → text
        /// </summary>
        public static Dictionary<string, string> Files(string folder)
        {
            // The key drops the folder plus one separator, so pass the folder without a trailing
            // slash: "C:\w" and "C:\w\CadData\Coord.xml" give "CadData/Coord.xml".
            return Directory.GetFiles(folder, "*", SearchOption.AllDirectories)
                .ToDictionary(f => f.Substring(folder.Length + 1).Replace('\\', '/'), File.ReadAllText);
        }
    }
}
