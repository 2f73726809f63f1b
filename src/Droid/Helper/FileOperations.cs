/*
 * Two overloads report whether a file exists: one takes a full path, the other joins a file name
 * to a system special folder.
 */
using System;
using System.IO;

namespace Gold_Ticker.Droid.Helper
{
    class FileOperations
    {

        internal static bool IsFileDa(string filename, Environment.SpecialFolder specialfolder)
        {
            // File.Exists returns false rather than throwing when the file is missing or the
            // joined path is invalid.
            if (File.Exists(Path.Combine(Environment.GetFolderPath(specialfolder), filename)))
            {
                return true;
            }
            else
            {
                return false;
            }
        }


        internal static bool IsFileDa(string fullpath)
        {
            if (File.Exists(fullpath))
            {
                return true;
            }
            else {
                return false;
            }
        }
    }
}
