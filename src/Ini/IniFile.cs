/*
 * Reads and writes key=value entries under [Section] headers in a text file, loading the whole
 * file on each call. Lines are compared exactly and case-sensitively, with no trimming, and a key
 * matches when it equals the text before the first '='.
 */
using System;
using System.IO;

namespace Ini
{
    public class IniFile
    {
        public string path;

        public IniFile(string INIPath)
        {
            path = INIPath;
        }
        /// <summary>
        /// Write Data to the INI File
        /// </summary>
        /// <PARAM name="Section"></PARAM>
        /// Section name
        /// <PARAM name="Key"></PARAM>
        /// Key Name
        /// <PARAM name="Value"></PARAM>
        /// Value Name
        public void IniWriteValue(string Section, string Key, string Value)
        {
            // newSrc rebuilds the file: a matching key line in the section is replaced, otherwise
            // the entry goes in before the next header, otherwise at the end. Example: writing A,
            // y, 2 into [A], x=1, [B] gives [A], x=1, y=2, [B].
            string newSrc = "";
            string[] src = File.ReadAllLines(path);
            bool insideSection = false;
            bool alreadyWritten = false;
            foreach (string lineStr in src)
            {
                string[] lineData = lineStr.Split('=');
                if (lineStr == "[" + Section + "]")
                {
                    insideSection = true;
                }
                else if (insideSection && lineStr.IndexOf('[') == 0 && !alreadyWritten)
                {
                    newSrc += Key + "=" + Value + Environment.NewLine;
                    alreadyWritten = true;
                }
                if (insideSection && !alreadyWritten && lineData.Length > 0 && lineData[0] == Key)
                {
                    newSrc += Key + "=" + Value + Environment.NewLine;
                    alreadyWritten = true;
                }
                else
                {
                    newSrc += lineStr + Environment.NewLine;
                }
            }
            // A section not found is appended, followed by the entry.
            if (!insideSection)
            {
                newSrc += "[" + Section + "]" + Environment.NewLine;
                insideSection = true;
            }
            if (insideSection && !alreadyWritten)
            {
                newSrc += Key + "=" + Value + Environment.NewLine;
            }
            else if (!alreadyWritten)
            {
                newSrc += "[" + Section + "]" + Environment.NewLine;
                newSrc += Key + "=" + Value + Environment.NewLine;
            }
            // The whole file is rewritten with Environment.NewLine endings.
            File.WriteAllText(path, newSrc);
        }
        /// <summary>
        /// Read Data from the INI File
        /// </summary>
        public string IniReadValue(string Section, string Key)
        {
            string[] src = File.ReadAllLines(path);
            bool insideSection = false;

            string[] lineData;
            foreach (string lineStr in src)
            {
                lineData = lineStr.Split('=');
                if (lineStr == "[" + Section + "]")
                {
                    insideSection = true;
                }
                else if (insideSection && lineStr.IndexOf('[') == 0)
                {
                    // Reaching the next header ends the search, so a key is never read from a
                    // later section; an absent section also yields an empty string.
                    return "";
                }
                // Split always returns at least one element; the value is the text between the
                // first and second '=', so a value holding '=' comes back cut.
                if (insideSection && lineData.Length > 0 && lineData[0] == Key)
                {
                    if (lineData.Length > 1)
                    {
                        return lineData[1];
                    }
                    else
                    {
                        return "";
                    }
                }
            }
            return "";
        }
    }
}
