/*
 * Supplies Android storage locations: a database folder under external storage that is created on
 * demand, the asset URL prefix, and a log file appended to in that folder.
 */
using PriviRex.Services;
using Java.IO;
using System;
using System.IO;
using Xamarin.Forms;

[assembly: Dependency(typeof(PriviRex.Droid.Services.FilePathProvider))]
namespace PriviRex.Droid.Services
{
    public class FilePathProvider : IFilePathProvider
    {
        public string GetFolder()
        {
            var MyFilePath = System.IO.Path.Combine(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, "calvalia");
            var MyDataBaseFilePath = System.IO.Path.Combine(MyFilePath, "database");
            // Each level is checked and created in turn, so repeated calls return the same path
            // whether or not it already existed.
            if (!System.IO.Directory.Exists(MyFilePath))
            {
                System.IO.Directory.CreateDirectory(MyFilePath);
            }
            if (!System.IO.Directory.Exists(MyDataBaseFilePath))
            {
                System.IO.Directory.CreateDirectory(MyDataBaseFilePath);
            }
            return MyDataBaseFilePath;
        }

        public string GetBundlePath()
        {
            return "file:///android_asset/";
        }

        public void WriteTextToLog(string text)
        {
            var logFile = System.IO.Path.Combine(GetFolder(), "log.txt");
            // Each call writes one tab-separated line: general date and time, the Java thread id,
            // then the text.
            var s = string.Format("{0:G}\t{1}\t{2}\n", DateTime.Now, Java.Lang.Thread.CurrentThread().Id, text);
            System.IO.File.AppendAllText(logFile, s);
        }

    }
}
