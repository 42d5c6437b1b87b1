/*
 * Drives the ValidateSecondActivation overload that takes an ISecondActivationEnv, with
 * RecordingEnv logging each call and its arguments in order. The tests assert which lookups ran: a
 * missing file stops the check before the registry read, and an empty or unusable stored value is
 * refused before the file creation time is read.
 */
using System;
using System.Collections.Generic;
using WelnoTix.Crypto.Classes;
using WelnoTix.Crypto.Enums;
using Xunit;

namespace WelnoTix.Crypto.Tests
{
    /// <summary>
    /// The second-activation check that takes an environment, run over a fake that records what
    /// it is asked, so no file or registry is touched.
    /// </summary>
    public class SecondActivationEnvTests
    {
        /// <summary>
        /// Sub-key the Hydrocal case is expected to read; it is part of the asserted call string.
        /// </summary>
        private const string SubKey = @"Software\vendor.example\WelnoTix Hydrolink";

        private class RecordingEnv : ISecondActivationEnv
        {
            internal bool FilePresent;
            /// <summary>
            /// When this is null, ReadCurrentUserValue returns the default the validator passed.
            /// </summary>
            internal string StoredValue;
            /// <summary>
            /// Holds the call name and arguments for each call, in call order, and the tests
            /// compare the list whole.
            /// </summary>
            internal readonly List<string> Asked = new List<string>();

            /// <summary>
            /// Fixed root that the validator joins with a backslash path, giving entries like
            /// /data\BCFG\HAEScfg.data.
            /// </summary>
            public string GetCommonApplicationDataPath() => "/data";

            public bool FileExists(string path)
            {
                Asked.Add("FileExists " + path);
                return FilePresent;
            }

            public DateTime GetFileCreationTime(string path)
            {
                Asked.Add("GetFileCreationTime " + path);
                return DateTime.Now;
            }

            public string ReadCurrentUserValue(string subKeyPath, string valueName, string defaultValue)
            {
                Asked.Add($"ReadCurrentUserValue {subKeyPath}|{valueName}|{defaultValue}");
                return StoredValue ?? defaultValue;
            }
        }

        [Fact]
        public void RejectsNullEnvAndUndefinedType()
        {
            Assert.Throws<ArgumentNullException>("env",
                () => LicenseValidator.ValidateSecondActivation(SoftwareType.Hydrolink, null));
            // Unlike the overload without an environment, this one throws
            // ArgumentOutOfRangeException under the name softType.
            Assert.Throws<ArgumentOutOfRangeException>("softType",
                () => LicenseValidator.ValidateSecondActivation((SoftwareType)7, new RecordingEnv()));
        }

        [Fact]
        public void MissingFileOfTheTypeIsNotActivated()
        {
            var env = new RecordingEnv();

            Assert.False(LicenseValidator.ValidateSecondActivation(SoftwareType.Hydroclima, env));
            // Hydroclima maps to HAEScfg.data, and because FileExists returns false this is the
            // only call made.
            Assert.Equal(new[] { @"FileExists /data\BCFG\HAEScfg.data" }, env.Asked);
        }

        [Fact]
        public void EmptyStoredValueIsNotActivated()
        {
            var env = new RecordingEnv { FilePresent = true };

            Assert.False(LicenseValidator.ValidateSecondActivation(SoftwareType.Hydrocal, env));
            // The trailing bar shows an empty default, which the read returns; the check then ends
            // without reading the creation time.
            Assert.Equal(new[]
            {
                @"FileExists /data\BCFG\HmAEScfg.data",
                $"ReadCurrentUserValue {SubKey}|SecondProtection|"
            }, env.Asked);
        }

        [Fact]
        public void StoredValueWithoutPlaintextIsNotActivated()
        {
            var env = new RecordingEnv { FilePresent = true, StoredValue = "AAAAAAAAAAAAAAAAAAAAAA==" };

            Assert.False(LicenseValidator.ValidateSecondActivation(SoftwareType.Hydrolink, env));
            // Only the creation-time read is checked here; the file and registry calls before it
            // are not asserted.
            Assert.DoesNotContain(env.Asked, asked => asked.StartsWith("GetFileCreationTime"));
        }
    }
}
