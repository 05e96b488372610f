// Stand-in for the host program Photoshop CS2, CS3 and CS4 (namespaces ps2, ps3, ps4): opening a
// file checks that it is a readable TIFF and reports it on the console.
using System;
using System.IO;

namespace Photoshop
{
    internal static class TiffCheck
    {
        /// <summary>
        /// Reads the TIFF header and the first directory's image size; throws when the file is not
        /// a TIFF or ends early.
        /// </summary>
        internal static void Open(string argHost, string argFile)
        {
            byte[] lBytes = File.ReadAllBytes(argFile);
            bool lMotorola = lBytes.Length > 1 && lBytes[0] == 'M' && lBytes[1] == 'M';
            if (lBytes.Length < 8 || !(lMotorola || (lBytes[0] == 'I' && lBytes[1] == 'I')) || Read(lBytes, 2, 2, lMotorola) != 42)
            {
                throw new InvalidDataException(argFile + " is not a TIFF file.");
            }
            int lDirectory = (int)Read(lBytes, 4, 4, lMotorola);
            int lCount = (int)Read(lBytes, lDirectory, 2, lMotorola);
            uint lWidth = 0;
            uint lHeight = 0;
            for (int i = 0; i < lCount; i++)
            {
                int lEntry = lDirectory + 2 + i * 12;
                uint lTag = Read(lBytes, lEntry, 2, lMotorola);
                // a SHORT value sits in the first two bytes of the value field, a LONG fills it
                int lSize = Read(lBytes, lEntry + 2, 2, lMotorola) == 3 ? 2 : 4;
                uint lValue = Read(lBytes, lEntry + 8, lSize, lMotorola);
                if (lTag == 256)
                    lWidth = lValue;
                else if (lTag == 257)
                    lHeight = lValue;
            }
            if (lWidth == 0 || lHeight == 0)
            {
                throw new InvalidDataException(argFile + " holds no image.");
            }
            Console.WriteLine(argHost + " opened " + argFile + ": " + lWidth + " x " + lHeight);
        }

        private static uint Read(byte[] argBytes, int argOffset, int argSize, bool argMotorola)
        {
            if (argOffset < 0 || argOffset + argSize > argBytes.Length)
            {
                throw new InvalidDataException("The TIFF file ends early.");
            }
            uint rv = 0;
            for (int i = 0; i < argSize; i++)
            {
                int lByte = argMotorola ? argOffset + i : argOffset + argSize - 1 - i;
                rv = (rv << 8) | argBytes[lByte];
            }
            return rv;
        }
    }
}

namespace ps2
{
    public class Application
    {
        public void Open(string argFile, object argOptions)
        {
            Photoshop.TiffCheck.Open("Photoshop CS2", argFile);
        }
    }
}

namespace ps3
{
    public class Application
    {
        public void Open(string argFile, object argOptions, object argAsSmartObject)
        {
            Photoshop.TiffCheck.Open("Photoshop CS3", argFile);
        }
    }
}

namespace ps4
{
    public class Application
    {
        public void Open(string argFile, object argOptions, object argAsSmartObject)
        {
            Photoshop.TiffCheck.Open("Photoshop CS4", argFile);
        }
    }
}
