/*
 * Declares access to two path strings plus a text-logging method.
 */
using System;
namespace PriviRex.Services
{
    public interface IFilePathProvider
    {
        String GetFolder();

        String GetBundlePath();

        void WriteTextToLog(string text);
    }
}
