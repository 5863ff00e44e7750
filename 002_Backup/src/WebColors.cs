using System;
using System.Text;
using System.IO;
using System.Drawing;
using System.Globalization;

namespace Backup
{
    // This class is responsible for fetching CSS style parameters from the
    // default.css file.  The web class uses the default.css file to determine
    // colors to use - allowing the customizer to have a single point to make changes.
    public class WebColors
    {
        private Global m_App;
        public WebColors( Global app )
        {
            m_App = app;
        }
        public String GetTabStripCssString()
        {
            // Each getter rereads default.css from disk; nothing is cached.
            return CssClassFromFile("default.css", "DefaultTabStrip");
        }
        public String GetTabStripHoverColors()
        {
            return CssClassFromFile("default.css", "TabStripItemHover");
        }
        public String GetTabStripSelectedColors()
        {
            return CssClassFromFile("default.css", "TabStripItemSelected");
        }
        public String GetGenericBackgroundColor()
        {
            return CssValueFromClass("default.css", "DefaultValues", "background");
        }
        public System.Drawing.Color GetDefaultBorderColor()
        {
            String sBorderColor = CssValueFromClass("default.css", "DefaultValues", "border-color");
            // An empty string means the class or key was not found, and then Color.Empty is
            // returned.
            if (sBorderColor.Length > 0)
                return GetColorFromHexString(sBorderColor);
            else
                return Color.Empty;

        }

        //
        // This function accepts a string like "#80ff00" and returns the color
        // built from its red, green, and blue components
        //
        public System.Drawing.Color GetColorFromHexString(string inputColorString)
        {
            // Check for valid strings
            if (inputColorString.Trim().Length != 7)
                return Color.Empty;
            // Only the trimmed "#rrggbb" form is accepted. Shorter forms such as "#rgb" give
            // Color.Empty.
            if (inputColorString.Trim()[0] != '#')
                return Color.Empty;

            string SrcString = inputColorString.Trim();
            int iTest;
            // Make Sure that each substring is a valid number
            try
            {
                // Parsing all six digits at once rejects non-hex input before the split, so the
                // three parses below cannot throw. For example "#80ff00" gives 0x80FF00.
                iTest = Int32.Parse(SrcString.Substring(1), NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowHexSpecifier);
            }
            catch
            {
                return Color.Empty;
            }
            int red = Int32.Parse(SrcString.Substring(1, 2),
                NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite |
                NumberStyles.AllowHexSpecifier);
            int green = Int32.Parse(SrcString.Substring(3, 2), NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowHexSpecifier);
            int blue = Int32.Parse(SrcString.Substring(5), NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowHexSpecifier);

            // "#80ff00" gives red 128, green 255, blue 0, with alpha 255.
            Color returnValue = Color.FromArgb(red, green, blue);
            return returnValue;
        }

        //
        // This function accepts a filename and a classname and uses "CssClassFromFile"
        // to get a given key (i.e. "background-color"), extracts the substring between
        //  the ":" and ";" and returns that string
        //
        public String CssValueFromClass(string fileName, string className, string key)
        {
            int iStart, iEnd, iColonValue;
            String contents = "";
            contents = CssClassFromFile(fileName, className);
            if (contents.Length == 0)
                return "";
            // Lower-casing makes the match case-insensitive, and the returned value is lower-case
            // too.
            contents = contents.ToLower();
            key = key.ToLower();
            // The first occurrence anywhere in the block wins. "background" also matches inside
            // "background-color" if that comes first.
            iStart = contents.IndexOf(key, 0);
            if (iStart == -1)
                return "";
            iColonValue = contents.IndexOf(":", iStart);
            if (iColonValue == -1)
                return "";
            // The semicolon is searched from the key. "border-color: #80ff00;" yields " #80ff00",
            // and GetColorFromHexString trims the leading space.
            iEnd = contents.IndexOf(";", iStart);
            if (iEnd == -1)
                return "";
            return contents.Substring(iColonValue + 1, iEnd - iColonValue - 1);
        }

        //
        // This function accepts a filename and a classname, and returns all of the strings between "{" and "}" 
        // for that classname
        //
        public String CssClassFromFile(string fileName, string className)
        {
            String contents, temp, path;
            uint rc = 0;
            if (fileName.Length == 0)
                fileName = "default.css";
            // Files are read from the winweb folder under installPath.
            path = m_App.installPath + "\\winweb\\" + fileName;
            contents = "";
            rc = LoadTextFile(path, ref contents);
            if (rc != 0)
            {
                // A load failure is reported through Check, and the caller gets an empty string.
                m_App.Check(rc);
                return "";
            }

            contents = contents.ToLower();
            className = className.ToLower();
            // Matches the first ".classname" text, which also hits a longer class name that starts
            // with it.
            int iClass = contents.IndexOf("." + className);
            if (iClass == -1)
                return "";
            int iStart = contents.IndexOf("{", iClass);
            if (iStart == -1)
                return "";
            // The block ends at the first closing brace after the opening one.
            int iEnd = contents.IndexOf("}", iStart);
            if (iEnd == -1)
                return "";
            temp = (contents.Substring(iStart + 1, iEnd - iStart - 1));
            // Line breaks and tabs are removed so the block is one line. Spaces are kept.
            temp = temp.Replace("\n", "");
            temp = temp.Replace("\r", "");
            temp = temp.Replace("\t", "");
            return temp;

        }
        //
        // This function accepts a file name and attempts to open that file and save the contents to the given
        // string reference
        //
        protected uint LoadTextFile( string fileName, ref string fileText )
        {
            try
            {
                // FileShare.ReadWrite allows reading while another process has the file open for
                // writing.
                FileStream stream = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);
                if (stream == null)
                    return 11;
                char[] charArray;
                byte[] byteArray;
                long streamLength;
                streamLength = stream.Length;
                // Both buffers are one longer than the file. The extra char stays '\0' and ends up
                // in the string: a 10-byte file gives an 11-char string.
                charArray = new char[streamLength + 1];
                byteArray = new byte[streamLength + 1];
                stream.Read(byteArray, 0, (int)streamLength);
                stream.Close();
                // ASCII decoding turns bytes above 127 into '?'.
                Encoding.ASCII.GetChars(byteArray, 0, (int)streamLength, charArray, 0);
                fileText = new String(charArray);
            }
            catch  
            {
                // Any exception, including a missing file, returns 11.
                return 11;
            }
            return 0;
        }



    }
}
