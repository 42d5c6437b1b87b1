/*
 * Implements the environment interface on Windows by passing each call straight to the common
 * application data folder, the file system and the current-user registry hive. The constructor is
 * private, so callers use the single shared Instance.
 */
using System;
using System.IO;
using Microsoft.Win32;

namespace WelnoTix.Crypto.Classes
{
    internal class WindowsSecondActivation : ISecondActivationEnv
    {
        //################ PRIVATE #######################
        private WindowsSecondActivation() { }

        internal static readonly WindowsSecondActivation Instance = new WindowsSecondActivation();

        public string GetCommonApplicationDataPath()
            => Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

        public bool FileExists(string path)
            => File.Exists(path);

        public DateTime GetFileCreationTime(string path)
            => new FileInfo(path).CreationTime;

        public string ReadCurrentUserValue(string subKeyPath, string valueName, string defaultValue)
        {
            // A missing subkey throws instead of returning the default. An existing key that lacks
            // the value, or holds null, yields defaultValue.
            using (var key = Registry.CurrentUser.OpenSubKey(subKeyPath, writable: false))
            {
                if (key == null)
                    throw new ArgumentNullException("key", "Problem z pobraniem klucza.");

                return key.GetValue(valueName, defaultValue)?.ToString() ?? defaultValue;
            }
        }
    }
}
