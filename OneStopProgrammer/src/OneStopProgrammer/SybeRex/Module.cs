/*
 * Returns the application's base directory, and callers append file names directly to it.
 */
using System;

namespace OneStopProgrammer.SybeRex
{
    public class Module
    {
        public static string GetCurrentModuleFilePath()
        {
            return AppDomain.CurrentDomain.BaseDirectory;
        }
    }
}
