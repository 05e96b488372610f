// Stand-in for the licensed outside DR tone-mapping engine. It has no way to validate a license,
// so it refuses every one it is given and tone-maps nothing.
using System;

namespace DrEngine
{
    public static class DrToneMapper
    {
        /// <summary>
        /// Would tone-map the luminance into the pixel plane once the license of userName,
        /// serialNumber and licenseFile were accepted; here it is always refused.
        /// </summary>
        public static unsafe void Run(string userName, string serialNumber, string licenseFile, float* luminance, float* pixels, int width, int height, float maximum, float gamma, float mid, float contrastStrength, float fillLight)
        {
            throw new UnauthorizedAccessException("The DR tone-mapping engine refused the license for user name \"" + userName + "\".");
        }
    }
}
