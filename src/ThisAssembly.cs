/*
 * Holds the service base address as an internal assembly-wide constant.
 */
namespace VelraTro.HjcBim
{
    internal class ThisAssembly
    {
        internal const string BASE_ADDRESS = @"https://bim.axlyun.com";
    }
}
