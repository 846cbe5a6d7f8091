// Stand-in for the ticket slip printer, a device: each slip is written as a text file into the
// folder that Folder names (the player sets it from PRINTER_DIR).
using System.IO;

namespace Printer
{
    public static class SlipPrinter
    {
        public static string Folder = "slips";
        /// <summary>
        /// Prints one slip; returns the file it was written to.
        /// </summary>
        public static string Print(string title, string text)
        {
            Directory.CreateDirectory(Folder);
            int number = Directory.GetFiles(Folder).Length + 1;
            string path = Path.Combine(Folder, number.ToString("D4") + "-" + title + ".txt");
            File.WriteAllText(path, text);
            return path;
        }
    }
}
