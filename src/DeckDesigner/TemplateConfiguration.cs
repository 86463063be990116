/*
 * Holds application settings as static methods over two ini files. The first is config.ini beside
 * the executable, read for the template folder. The second is a writable config.ini under the
 * common application data folder, seeded from the first on first run and used for every other
 * setting. When its file is absent, each getter returns a default ("", 95 or true) and each setter
 * does nothing. The current face is also held in memory and overrides the stored one.
 */
using System;
using System.Collections.Generic;
using Ini;
using System.Windows.Forms;
using System.IO;

namespace DeckDesigner
{
    public class TemplateConfiguration
    {
        private static String configDir = "";
        private static String configFile = "";
        private static IniFile iniDynamic = null;
        private static IniFile iniStatic = null;
        private const int MAX_RECENT_FILES = 5;
        private static string currentFace = "";

        /// <summary>
        /// Runs once, before any member is used. The copy happens only when no per-machine file
        /// exists yet, so stored choices survive. If neither file exists, both ini fields stay
        /// null.
        /// </summary>
        static TemplateConfiguration()
        {
            String sDir = Path.GetDirectoryName(Application.ExecutablePath);
            String configStatic = sDir + Path.DirectorySeparatorChar + "config.ini";
            configDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            configDir += Path.DirectorySeparatorChar + "DeckDesignerConfiguration";
            if (!Directory.Exists(configDir))
                Directory.CreateDirectory(configDir);
            configFile = configDir + Path.DirectorySeparatorChar + "config.ini";
            if (!File.Exists(configFile))
            {
                if(File.Exists(configStatic))
                    File.Copy(configStatic, configFile);
            }
            if (File.Exists(configFile))
                iniDynamic = new IniFile(configFile);
            if (File.Exists(configStatic))
                iniStatic = new IniFile(configStatic);
        }

        public static string GetTemplateDirectory()
        {
            String exePath = Path.GetDirectoryName(Application.ExecutablePath);
            if (iniStatic != null)
            {
                String section;
                String key;
                section = "Templates";
                key = "Directory";
                // The stored value is relative to the executable's folder. Backslashes in the
                // joined path become the platform separator, so a value such as
                // "Templates\Default" also resolves where the separator is '/'.
                string sTemplateDirectory = exePath + Path.DirectorySeparatorChar + 
                    iniStatic.IniReadValue(section, key);
                sTemplateDirectory = sTemplateDirectory.Replace("\\", "" + Path.DirectorySeparatorChar);
                return sTemplateDirectory;
            }
            else
                return "";
        }

        /// <summary>
        /// When GetTemplateDirectory returns "", there is no template folder and so no template.
        /// </summary>
        public static string[] GetTemplateDirectories()
        {
            string sTemplateDirectory = GetTemplateDirectory();
            if (sTemplateDirectory == "")
                return new string[0];
            return Directory.GetDirectories(sTemplateDirectory);
        }

        public static string GetSelectedTemplate()
        {
            if (iniDynamic != null)
            {
                String section;
                String key;
                section = "Templates";
                key = "SelectedTemplate";
                return iniDynamic.IniReadValue(section, key);
            }
            else
                return "";
        }

        public static string GetCurrentFace()
        {
            // A face set through SetCurrentFace wins and is never written to the ini. The empty
            // string means none was set, so the stored value is returned.
            if (currentFace != "")
                return currentFace;
            if (iniDynamic != null)
            {
                String section;
                String key;
                section = "Templates";
                key = "CurrentFace";
                return iniDynamic.IniReadValue(section, key);
            }
            else
                return "";
        }

        public static void SetCurrentFace(String szFace)
        {
            currentFace = szFace;
        }

        public static void SetCurrentSubtype(String szType)
        {
        }

        public static string GetCurrentSubtype()
        {
            if (iniDynamic != null)
            {
                String section;
                String key;
                section = "Templates";
                key = "CurrentSubtype";
                return iniDynamic.IniReadValue(section, key);
            }
            else
                return "";
        }

        public static void SetSelectedTemplate(string szTemplate)
        {
            if (iniDynamic != null)
                iniDynamic.IniWriteValue("Templates", "SelectedTemplate", szTemplate);
            // The deck is reset even when there is no writable ini to store the choice.
            TemplateDeck.ResetTemplateDeck();
        }

        public static List<String> GetRecentFiles()
        {
            List<String> rfList = new List<String>();

            // Keys Recent1 to Recent5 are read in order and blank ones are skipped. The list can
            // therefore be shorter than five, with later entries moved up.
            for(int i = 1; i <= MAX_RECENT_FILES; i++)
            {
                if (iniDynamic != null)
                {
                    string sRF = iniDynamic.IniReadValue("RecentFiles", "Recent"+i);
                    if (sRF.Trim() != "")
                        rfList.Add(sRF.Trim());
                }
            }

            return rfList;
        }

        public static void SetRecentFiles(List<String> recentFiles)
        {
            // Writes Recent1 to RecentN in list order. A blank entry is not written, which leaves
            // that key's earlier value.
            for (int i = 1; i <= recentFiles.Count; i++)
            {
                if (iniDynamic != null)
                {
                    if (recentFiles[i-1].Trim() != "")
                        iniDynamic.IniWriteValue("RecentFiles", "Recent" + i, recentFiles[i-1].Trim());
                }
            }
        }

        public static void AddRecentFile(String recentFile)
        {
            // Moves or adds the file to the front and keeps at most five. Example: [a, b, c] with
            // c added gives [c, a, b]; with five entries, a new f goes first and the fifth drops
            // off. Remove compares strings exactly, so paths that differ only in case stay as
            // separate entries.
            List<String> rf = GetRecentFiles();
            rf.Remove(recentFile);
            rf.Insert(0, recentFile);
            if (rf.Count > MAX_RECENT_FILES)
                rf.RemoveAt(rf.Count - 1);
            SetRecentFiles(rf);
        }

        public static long GetPdfJpegQuality()
        {
            long quality = 95;
            if (iniDynamic != null)
            {
                String stringQuality = iniDynamic.IniReadValue("Options", "PdfQuality");
                // TryParse sets quality to 0 on failure, so the default of 95 has to be restored
                // here.
                if (!long.TryParse(stringQuality, out quality))
                    quality = 95;
            }
            return quality;
        }

        public static void SetPdfJpegQuality(long quality)
        {
            if (iniDynamic != null)
            {
                String stringQuality = quality.ToString();
                iniDynamic.IniWriteValue("Options", "PdfQuality", stringQuality);
            }
        }

        public static Boolean GetPdfHQResampling()
        {
            Boolean quality = true;
            if (iniDynamic != null)
            {
                String stringQuality = iniDynamic.IniReadValue("Options", "PdfResampling");
                // Boolean.TryParse accepts "True" or "false" in any case, which matches what
                // ToString writes in the setter. A failed parse resets the value to true.
                if (!Boolean.TryParse(stringQuality, out quality))
                    quality = true;
            }
            return quality;
        }

        public static void SetPdfHQResampling(Boolean quality)
        {
            if (iniDynamic != null)
            {
                String stringQuality = quality.ToString();
                iniDynamic.IniWriteValue("Options", "PdfResampling", stringQuality);
            }
        }

        /// <summary>
        /// Same rules and defaults as the PDF settings, under the Vassal keys of the Options
        /// section.
        /// </summary>
        public static long GetVassalJpegQuality()
        {
            long quality = 95;
            if (iniDynamic != null)
            {
                String stringQuality = iniDynamic.IniReadValue("Options", "VassalQuality");
                if (!long.TryParse(stringQuality, out quality))
                    quality = 95;
            }
            return quality;
        }

        public static void SetVassalJpegQuality(long quality)
        {
            if (iniDynamic != null)
            {
                String stringQuality = quality.ToString();
                iniDynamic.IniWriteValue("Options", "VassalQuality", stringQuality);
            }
        }

        public static Boolean GetVassalHQResampling()
        {
            Boolean quality = true;
            if (iniDynamic != null)
            {
                String stringQuality = iniDynamic.IniReadValue("Options", "VassalResampling");
                if (!Boolean.TryParse(stringQuality, out quality))
                    quality = true;
            }
            return quality;
        }

        public static void SetVassalHQResampling(Boolean quality)
        {
            if (iniDynamic != null)
            {
                String stringQuality = quality.ToString();
                iniDynamic.IniWriteValue("Options", "VassalResampling", stringQuality);
            }
        }

    }
}
