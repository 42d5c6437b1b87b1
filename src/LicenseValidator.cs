using System;
using WelnoTix.Crypto.Enums;

namespace WelnoTix.Crypto
{
    /// <summary>
    /// Provides functionality for license key validation and AES key derivation.
    /// </summary>
    public static class LicenseValidator
    {
        /// <summary>
        /// Native key buffer size; GetAesKey allocates exactly this many bytes and passes the same
        /// length to the native call.
        /// </summary>
        private const int AesKeyLength = 16;

        /// <summary>
        /// Validates an activation key based on numberId and softwareType.
        /// </summary>
        /// <param name="activationKey">The activation key provided by the user.</param>
        /// <param name="numberId">The unique numberId string used for validation.</param>
        /// <param name="softwareType">The software type involved in validation.</param>
        /// <returns>True if the activation key is valid, false otherwise.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown if activationKey or numberId is null.</exception>
        /// <exception cref="System.ArgumentException">Thrown if softwareType is invalid.</exception>
        /// <exception cref="System.InvalidOperationException">Thrown if the native call fails unexpectedly.</exception>
        public static bool ValidateActivationKey(string activationKey, string numberId, SoftwareType softwareType)
        {
            if (activationKey == null) throw new ArgumentNullException(nameof(activationKey));
            if (numberId == null) throw new ArgumentNullException(nameof(numberId));

            // The native side receives the enum member name, not its number, so renaming a
            // SoftwareType member changes what is validated.
            string typeString = softwareType.ToString();

            int result = NativeMethods.ValidateActivationKeyNative(activationKey, numberId, typeString);
            // Native result codes: 1 valid, 0 invalid, -200 unknown software type; any other code
            // is surfaced as an exception so a failure is never read as a plain "invalid".
            switch (result)
            {
                case 1: return true;
                case 0: return false;
                case -200: throw new ArgumentException("Invalid software type passed to native validation.", nameof(softwareType));
                default:
                    throw new InvalidOperationException($"Native ValidateActivationKeyNative failed with code {result}.");
            }
        }

        /// <summary>
        /// Validates the second activation timestamp saved on disk against the current software type.
        /// </summary>
        /// <param name="softwareType">Type of the software.</param>
        /// <returns>True if second activation is valid and file exists; false otherwise.</returns>
        /// <exception cref="System.ArgumentException">Thrown if the softwareType is invalid.</exception>
        /// <exception cref="System.InvalidOperationException">Thrown if the native call fails unexpectedly.</exception>
        public static bool ValidateSecondActivation(SoftwareType softwareType)
        {
            // Unlike ValidateActivationKey, this passes the numeric enum value, so the
            // SoftwareType numbers must stay in step with the native library.
            int result = NativeMethods.ValidateSecondActivationNative((int)softwareType);
            switch (result)
            {
                case 1: return true;
                case 0: return false;
                case -200: throw new ArgumentException("Invalid software type.", nameof(softwareType));
                default:
                    throw new InvalidOperationException($"Native ValidateSecondActivationNative failed with code {result}.");
            }
        }

        /// <summary>
        /// Validates second activation using an injectable environment implementation.
        /// This method is intended for testing and simulation scenarios.
        /// </summary>
        /// <param name="softType">Type of the software.</param>
        /// <param name="env">Environment provider implementing file system and registry access.</param>
        /// <returns>True if second activation is valid; false otherwise.</returns>
        internal static bool ValidateSecondActivation(SoftwareType softType, Classes.ISecondActivationEnv env)
        {
            if (env == null)
                throw new ArgumentNullException(nameof(env));

            // Both the path and the comparison below must match what CreateActivationFileNative
            // writes, or a real activation reads as invalid.
            string fileName = GetAesConfigFileName(softType);
            string fullPath = env.GetCommonApplicationDataPath() + fileName;
            if (!env.FileExists(fullPath))
                return false;

            // The default "" makes a missing value fall into the empty check below. A missing
            // subkey is different: the Windows environment throws instead.
            string b64 = env.ReadCurrentUserValue(
                @"Software\vendor.example\WelnoTix Hydrolink",
                "SecondProtection",
                "");

            if (string.IsNullOrEmpty(b64))
                return false;

            // Decrypt protection value using native code
            string plaintext = DecryptSecondProtection(b64);
            // An empty result covers both a decrypt failure and a stored empty stamp; either way
            // activation is refused.
            if (string.IsNullOrEmpty(plaintext))
                return false;

            DateTime creation = env.GetFileCreationTime(fullPath);
            string formatted = FormatCreationTime(creation);

            // The decrypted stamp must equal the file's creation time exactly, to the second, in
            // the FormatCreationTime layout; recreating or copying the file changes that time.
            return string.Equals(plaintext, formatted, StringComparison.Ordinal);
        }

        /// <summary>
        /// Performs second activation: builds/saves aes cfg file and persists encrypted timestamp in registry.
        /// </summary>
        /// <param name="softwareType">Type of the software.</param>
        /// <exception cref="System.ArgumentException">Thrown if the softwareType is invalid.</exception>
        /// <exception cref="System.InvalidOperationException">Thrown if the native call fails unexpectedly.</exception>
        public static void CreateActivationSetAfterActivation(SoftwareType softwareType)
        {
            int result = NativeMethods.CreateActivationFileNative((int)softwareType);
            // Both 1 and 0 count as success here; every negative code maps to an exception
            // describing the failed step.
            switch (result)
            {
                case 1: return;
                case 0: return;
                case -200: throw new ArgumentException("Invalid software type.", nameof(softwareType));
                case -10: throw new InvalidOperationException("Cannot access ProgramData folder.");
                case -11: throw new InvalidOperationException("Cannot create activation file.");
                case -12: throw new InvalidOperationException("Cannot read file creation time.");
                case -13: throw new InvalidOperationException("Cannot encrypt timestamp.");
                case -14: throw new InvalidOperationException("Cannot save to registry.");
                case -15: throw new InvalidOperationException("Cannot save to registry.");
                default:
                    throw new InvalidOperationException($"CreateActivationFileNative failed with code {result}.");
            }
        }

        /// <summary>
        /// Returns a clone of the AES key that was determined during validation.
        /// Must be called after a successful validation.
        /// </summary>
        /// <returns>A 16-byte array containing a clone of the AES key.</returns>
        /// <exception cref="System.InvalidOperationException">Thrown if the key is not available or invalid.</exception>
        public static byte[] GetAesKey()
        {
            var key = new byte[AesKeyLength];
            // Native code fills the buffer in place; 0 means success, -100 means no validation has
            // succeeded yet in this process.
            int result = NativeMethods.GetAesKeyNative(key, key.Length);

            if (result == -100)
                throw new InvalidOperationException("Activation key is not valid. Call ValidateActivationKey or ValidateSecondActivation successfully first.");
            // Each call returns a fresh array, so callers may clear or keep it without affecting
            // later calls.
            if (result == 0)
                return key;

            throw new InvalidOperationException($"Native GetAesKeyNative returned error {result}.");
        }

        /// <summary>
        /// Returns just the file name of the AES configuration file associated with a given software type.
        /// </summary>
        /// <param name="softType">The software type.</param>
        /// <returns>AES config file name.</returns>
        private static string GetAesConfigFileNameOnly(SoftwareType softType)
        {
            // Each software type keeps its own marker file, so activating one product does not
            // activate another.
            switch (softType)
            {
                case SoftwareType.Hydrolink:
                    return "AEScfg.data";
                case SoftwareType.Hydrocal:
                    return "HmAEScfg.data";
                case SoftwareType.Hydroclima:
                    return "HAEScfg.data";
                case SoftwareType.HydroclimaBB:
                    return "HAESBBcfg.data";
                case SoftwareType.Hydroclima2:
                    return "H2AEScfg.data";
                default:
                    throw new ArgumentOutOfRangeException(nameof(softType), "Nieobsługiwany typ aplikacji: " + softType);
            }
        }

        /// <summary>
        /// Returns the relative AES config file name (from the BCFG folder) for the given software type.
        /// </summary>
        /// <param name="softType">The software type.</param>
        /// <returns>AES config file path relative to ProgramData.</returns>
        private static string GetAesConfigFileName(SoftwareType softType)
        {
            return "\\BCFG\\" + GetAesConfigFileNameOnly(softType);
        }

        /// <summary>
        /// Every field is padded to four digits, so the string is always 24 characters: month 3
        /// gives "0003", hour 9 gives "0009". The time is local, as returned by
        /// FileInfo.CreationTime.
        /// </summary>
        private static string FormatCreationTime(DateTime dt)
            => dt.Year.ToString("D4")
             + dt.Month.ToString("D4")
             + dt.Day.ToString("D4")
             + dt.Hour.ToString("D4")
             + dt.Minute.ToString("D4")
             + dt.Second.ToString("D4");

        private static string DecryptSecondProtection(string base64)
        {
            if (string.IsNullOrEmpty(base64))
                return "";

            // Capacity passed to native code as the maximum output length; a longer plaintext
            // comes back as a native error and is treated as empty.
            const int bufferSize = 128;
            var sb = new System.Text.StringBuilder(bufferSize);

            int r = NativeMethods.DecryptSecondProtectionNative(base64, sb, bufferSize);
            // Zero and negative codes both mean no usable plaintext, and the caller treats "" as
            // not activated.
            if (r <= 0)
                return "";

            return sb.ToString();
        }
    }
}
