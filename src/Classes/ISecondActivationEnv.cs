/*
 * Abstracts the file and current-user registry reads that second-activation checking needs, so
 * another implementation can replace them.
 */
using System;

namespace WelnoTix.Crypto.Classes
{
    internal interface ISecondActivationEnv
    {
        string GetCommonApplicationDataPath();
        bool FileExists(string path);
        DateTime GetFileCreationTime(string path);
        string ReadCurrentUserValue(string subKeyPath, string valueName, string defaultValue);
    }
}
