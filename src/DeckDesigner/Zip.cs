/*
 * Wraps an Ionic.Zip ZipFile that replaces any file at the given path; entries come from disk or
 * from byte arrays, and the archive is written when Close calls Save.
 */
using Ionic.Zip;
using System.IO;

namespace DeckDesigner
{
    class Zip
    {
        ZipFile myZip;

        public Zip(string filename)
        {
            File.Delete(filename);
            myZip = new ZipFile(filename);
            // Names that plain zip names can't hold are stored as UTF-8, as the build file's are.
            myZip.AlternateEncoding = System.Text.Encoding.UTF8;
            myZip.AlternateEncodingUsage = ZipOption.AsNecessary;
        }

        public void AddFile(string file)
        {
            myZip.AddFile(file);
        }

        public void AddMemory(string name, byte[] mem)
        {
            AddMemory(name, "", mem);
        }

        public void AddMemory(string name, string dir, byte[] mem)
        {
            // An empty dir puts the entry at the root; otherwise dir "images" and name "a.jpg"
            // give the entry "images/a.jpg".
            myZip.AddEntry((dir == "" ? "" : dir + "/") + name, new MemoryStream(mem));
        }

        public void Close()
        {
            myZip.Save();
        }
    }
}
