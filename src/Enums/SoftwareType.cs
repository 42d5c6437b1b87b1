/*
 * Names the product variants, whose numeric values are cast to int for native calls.
 */
namespace WelnoTix.Crypto.Enums
{
    public enum SoftwareType
    {
        Hydrolink = 0,
        Hydrocal = 1,
        Hydroclima = 2,
        HydroclimaBB = 3,
        Hydroclima2 = 4
    }
}
