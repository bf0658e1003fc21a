/*
 * Keeps the programmer's settings as named values under one key in the current user's registry
 * hive. Each method opens or creates the path anew and disposes both keys when it ends. No call
 * order is needed, and even the getters create the key if it is missing.
 */
using System;
using Microsoft.Win32;

namespace OneStopProgrammer
{
    public class OspReg
    {
        // Write value into a registry entry.
        // "CurrentUser\Software\Safeware\One-Stop Programmer"
        public static void SetString(string keyName, string stringValue)
        {
            // Open or Create SubKey
            using RegistryKey rootKey = Registry.CurrentUser.CreateSubKey("Software");
            using RegistryKey appKey = rootKey.CreateSubKey(@"Safeware\One-Stop Programmer");

            // Write String Value into the registry entry.
            appKey.SetValue(keyName, stringValue, RegistryValueKind.String);
        }

        public static void SetDWord(string keyName, int dwordValue)
        {
            // Open or Create SubKey
            using RegistryKey rootKey = Registry.CurrentUser.CreateSubKey("Software");
            using RegistryKey appKey = rootKey.CreateSubKey(@"Safeware\One-Stop Programmer");

            // Write DWord Value into the registry entry.
            appKey.SetValue(keyName, dwordValue, RegistryValueKind.DWord);
        }

        public static string GetString(string keyName)
        {
            using RegistryKey rootKey = Registry.CurrentUser.CreateSubKey("Software");
            using RegistryKey appKey = rootKey.CreateSubKey(@"Safeware\One-Stop Programmer");
            // Returns null when the value does not exist, and throws InvalidCastException if the
            // stored value is not a string.
            return (string)appKey.GetValue(keyName);
        }

        public static int GetDWord(string keyName)
        {
            using RegistryKey rootKey = Registry.CurrentUser.CreateSubKey("Software");
            using RegistryKey appKey = rootKey.CreateSubKey(@"Safeware\One-Stop Programmer");
            // The unboxing cast throws NullReferenceException when the value is missing, and
            // InvalidCastException when it is not a DWORD.
            return (int)appKey.GetValue(keyName);
        }
    }
}
