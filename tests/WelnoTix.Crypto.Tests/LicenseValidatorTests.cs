/*
 * Calls each public LicenseValidator entry point without an environment. Well-formed validation
 * requests return false, and bad arguments throw with the matching parameter name. The
 * key-dependent calls throw InvalidOperationException because nothing in the process has been
 * activated.
 */
using System;
using WelnoTix.Crypto.Enums;
using Xunit;

namespace WelnoTix.Crypto.Tests
{
    /// <summary>
    /// The public calls as a caller makes them, over the native stand-in that refuses every
    /// activation.
    /// </summary>
    public class LicenseValidatorTests
    {
        /// <summary>
        /// A cast number that the tests expect to be rejected as outside the defined SoftwareType
        /// members.
        /// </summary>
        private const SoftwareType Undefined = (SoftwareType)7;

        [Fact]
        public void ValidateActivationKeyRefusesAndChecksArguments()
        {
            Assert.False(LicenseValidator.ValidateActivationKey("ABCD-EFGH-IJKL-MNOP", "12345", SoftwareType.Hydroclima2));
            Assert.Throws<ArgumentNullException>("activationKey",
                () => LicenseValidator.ValidateActivationKey(null, "12345", SoftwareType.Hydrolink));
            Assert.Throws<ArgumentNullException>("numberId",
                () => LicenseValidator.ValidateActivationKey("ABCD-EFGH-IJKL-MNOP", null, SoftwareType.Hydrolink));
            // Assert.Throws matches the exact exception type, so this overload must throw
            // ArgumentException itself and not a subclass.
            Assert.Throws<ArgumentException>("softwareType",
                () => LicenseValidator.ValidateActivationKey("ABCD-EFGH-IJKL-MNOP", "12345", Undefined));
        }

        [Fact]
        public void ValidateSecondActivationRefusesAndChecksType()
        {
            Assert.False(LicenseValidator.ValidateSecondActivation(SoftwareType.HydroclimaBB));
            Assert.Throws<ArgumentException>("softwareType", () => LicenseValidator.ValidateSecondActivation(Undefined));
        }

        [Fact]
        public void CreateActivationSetFailsBeforeAnyActivation()
        {
            Assert.Throws<InvalidOperationException>(() => LicenseValidator.CreateActivationSetAfterActivation(SoftwareType.Hydrolink));
            // No activation has happened, yet this throws ArgumentException, which shows the type
            // is checked before the activation state.
            Assert.Throws<ArgumentException>("softwareType", () => LicenseValidator.CreateActivationSetAfterActivation(Undefined));
        }

        [Fact]
        public void GetAesKeyFailsBeforeAnyValidation()
        {
            // Relies on the static validator never having been activated; every validation in this
            // class returns false or throws.
            Assert.Throws<InvalidOperationException>(() => LicenseValidator.GetAesKey());
        }
    }
}
