using System;
using System.Globalization;
using System.IO;
using BelveNo.Common;
using BelveNo.DataContracts;

namespace BelveNo.Recorders.Common
{
    public static class FileUtility
    {
        /// <summary>
        /// "Title\Title_yyyy-MM-dd_HH-mm" from the program's local start time.
        /// </summary>
        public static string BuildRecordingBaseFileName(UpcomingProgram program)
        {
            string title = Utility.MakeValidFileName(program.CreateProgramTitle());
            return Path.Combine(title, title + "_" + program.StartTime.ToString("yyyy-MM-dd_HH-mm", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// basePath + extension, or basePath + " (n)" + extension for the first n not yet taken;
        /// the name is shortened so that its UNC form (uncNameLength longer) stays under 260.
        /// </summary>
        public static string GetFreeFileName(string basePath, string extension, int uncNameLength)
        {
            int maxLength = 259 - uncNameLength - extension.Length - 5;
            if (basePath.Length > maxLength)
            {
                basePath = basePath.Substring(0, maxLength);
            }
            string fileName = basePath + extension;
            for (int count = 1; File.Exists(fileName); count++)
            {
                fileName = String.Format(CultureInfo.InvariantCulture, "{0} ({1}){2}", basePath, count, extension);
            }
            return fileName;
        }
    }
}
