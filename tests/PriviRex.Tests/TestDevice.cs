using System;
using System.IO;
using System.Runtime.CompilerServices;
using PriviRex.Helpers;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PriviRex.Tests
{
    /// <summary>
    /// Gives the test run its own stand-in device folder, so settings and the local DB start empty.
    /// </summary>
    internal static class TestDevice
    {
        public static string Folder { get; private set; }

        [ModuleInitializer]
        internal static void Init()
        {
            Folder = Path.Combine(Path.GetTempPath(), "privirex-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            Environment.SetEnvironmentVariable("ANDROID_STORAGE", Folder);
            // Where the main page puts the local DB: calvalia/database in the device storage.
            GlobalSettingsHelper.Instance.DbPath = Path.Combine(Folder, "sdcard", "calvalia", "database");
        }
    }

    /// <summary>
    /// Builds IINs whose control digit is right.
    /// </summary>
    internal static class Iin
    {
        public static string Of(DateTime birth)
        {
            return Of(birth.ToString("yyMMdd") + (birth.Year >= 2000 ? "5" : "3"));
        }

        /// <summary>
        /// The first seven digits given; the serial is the first that has a control digit.
        /// </summary>
        public static string Of(string first7)
        {
            for (var serial = 0; ; serial++)
            {
                var first11 = first7 + serial.ToString("D4");
                var control = Control(first11, 0);
                if (control == 10)
                {
                    control = Control(first11, 2);
                }
                if (control < 10)
                {
                    return first11 + control;
                }
            }
        }

        private static int Control(string digits, int offset)
        {
            var sum = 0;
            for (var i = 0; i < 11; i++)
            {
                sum += (digits[i] - '0') * ((i + offset) % 11 + 1);
            }
            return sum % 11;
        }
    }
}
