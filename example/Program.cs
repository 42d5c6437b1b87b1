using System;
using WelnoTix.Crypto.Enums;

namespace WelnoTix.Crypto.Example
{
    /// <summary>
    /// Start-up of an application: checks the activation key, falls back to the second activation
    /// and fetches the AES key once either check passes.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.WriteLine("Usage: <activationKey> <numberId> <softwareType>");
                return 1;
            }

            try
            {
                var softwareType = (SoftwareType)Enum.Parse(typeof(SoftwareType), args[2]);
                bool activated = LicenseValidator.ValidateActivationKey(args[0], args[1], softwareType);
                Console.WriteLine("Activation key valid: " + activated);

                if (activated)
                {
                    LicenseValidator.CreateActivationSetAfterActivation(softwareType);
                }
                else
                {
                    activated = LicenseValidator.ValidateSecondActivation(softwareType);
                    Console.WriteLine("Second activation valid: " + activated);
                }

                // The key itself stays in memory; only its length is shown.
                if (activated)
                    Console.WriteLine("AES key length: " + LicenseValidator.GetAesKey().Length);
                return 0;
            }
            catch (Exception ex) when (ex is ArgumentException || ex is InvalidOperationException)
            {
                Console.WriteLine(ex.Message);
                return 1;
            }
        }
    }
}
