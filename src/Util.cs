/*
 * Wraps the OptionsDictionary singleton with typed read and write helpers that catch exceptions
 * from the dictionary, except the singleton lookup in SetRegByteArray. Each getter asks the
 * dictionary for the named option and, on any exception, logs a STATUS message and returns the
 * caller's default. Each setter stores the value in the dictionary and then saves that single
 * option under the given full key, logging and swallowing any failure, so callers get no sign that
 * a write failed.
 */
using System;
using System.Text;
using Microsoft.Win32;

namespace ValdaRix.Viewer.Database
{
    /// <summary>
    /// Summary description for Util.
    /// </summary>
    public class Util
    {
        /// <summary>
        /// Reads by option name only, without the full key the setters need; as in every getter
        /// here, the caller cannot tell a stored value from the fallback.
        /// </summary>
        public static string GetRegString(string OptionName, string DefaultValue)
        {

            try
            {
                return ValdaRix.Config.OptionsDictionary.GetSingleton().GetString(OptionName);
            }
            catch (Exception ex)
            {

                ValdaRix.Common.Logger.RALNEZOLog.LogMessage(ValdaRix.Common.Logger.RALNEZOLog.LogMessageType.STATUS,
                                                        String.Format("OptionsDictionary GetString: %{0}, using Default: {1}",ex.Message, DefaultValue));

                return DefaultValue;
            }
        }
            
        /// <summary>
        /// The value goes into the dictionary before saving, so if SaveSingleOption throws, the new
        /// value stays in memory and the failure is only logged.
        /// </summary>
        public static void SetRegString(string FullRegKey, string OptionName, string value)
        {

            try
            {
                ValdaRix.Config.OptionsDictionary.GetSingleton()[OptionName] = value;
                ValdaRix.Config.OptionsDictionary.GetSingleton().SaveSingleOption(FullRegKey, OptionName);
            }
            catch (Exception ex)
            {

                ValdaRix.Common.Logger.RALNEZOLog.LogMessage(ValdaRix.Common.Logger.RALNEZOLog.LogMessageType.STATUS, "SetRegString", String.Format("OptionsDictionary SetRegString exception: {0}",ex.Message));
                
            }
        }

        /// <summary>
        /// Same fallback pattern as GetRegString, but through GetBool and with its own log source
        /// name.
        /// </summary>
        public static bool GetRegBool(string OptionName, bool DefaultValue)
        {

            try
            {

                return ValdaRix.Config.OptionsDictionary.GetSingleton().GetBool(OptionName);
            }
            catch (Exception ex)
            {

                ValdaRix.Common.Logger.RALNEZOLog.LogMessage(ValdaRix.Common.Logger.RALNEZOLog.LogMessageType.STATUS, "GetRegBool", String.Format("OptionsDictionary GetRegBool exception: {0}",ex.Message));

                return DefaultValue;
            }
        }

        /// <summary>
        /// Writes the bool as the text "TRUE" or "FALSE" through SetRegString, so it shares that
        /// method's save order and error logging.
        /// </summary>
        public static void SetRegBool(string FullRegKey, string OptionName, bool value)
        {


            Util.SetRegString(FullRegKey, OptionName, value ? "TRUE" : "FALSE");


        }

        /// <summary>
        /// Same fallback pattern, through GetInt32; the log message includes the default used.
        /// </summary>
        public static int GetRegInt32(string OptionName, int DefaultValue)
        {

            try
            {
                return ValdaRix.Config.OptionsDictionary.GetSingleton().GetInt32(OptionName);
            }
            catch (Exception ex)
            {

                ValdaRix.Common.Logger.RALNEZOLog.LogMessage(ValdaRix.Common.Logger.RALNEZOLog.LogMessageType.STATUS, "GetRegInt32",
                                                        String.Format("OptionsDictionary GetInt32: {0}, using Default: {1}", ex.Message, DefaultValue));

                return DefaultValue;
            }
        }

        /// <summary>
        /// Unlike SetRegBool, assigns the int itself to the entry instead of its text.
        /// </summary>
        public static void SetRegInt32(string FullRegKey, string OptionName, int value)
        {

            try
            {
                ValdaRix.Config.OptionsDictionary.GetSingleton()[OptionName] = value;
                ValdaRix.Config.OptionsDictionary.GetSingleton().SaveSingleOption(FullRegKey, OptionName);

                
            }
            catch (Exception ex)
            {

                ValdaRix.Common.Logger.RALNEZOLog.LogMessage(ValdaRix.Common.Logger.RALNEZOLog.LogMessageType.STATUS, "SetRegInt32", String.Format("OptionsDictionary SetRegInt32 exception: {0}",ex.Message));
            }

        }

        /// <summary>
        /// Logs the full exception text, not only the message, before returning DefaultValue, which
        /// is null if the caller passes null.
        /// </summary>
        public static string[] GetRegStringArray(string OptionName, string[] DefaultValue)
        {
            try
            {
                return ValdaRix.Config.OptionsDictionary.GetSingleton().GetStringArray(OptionName);

            }
            catch (Exception e)
            {
                ValdaRix.Common.Logger.RALNEZOLog.LogMessage(ValdaRix.Common.Logger.RALNEZOLog.LogMessageType.STATUS, "GetRegStringArray",
                                                        String.Format("Caught and exception <<<< {0} using Default {1}", e.ToString(), OptionName));

                return DefaultValue;
            }
        }

        /// <summary>
        /// Same set-then-save order as SetRegString; a failed save leaves the array in the
        /// dictionary and is only logged.
        /// </summary>
        public static void SetRegStringArray(string FullRegKey, string OptionName, string[] value)
        {

            try
            {
                ValdaRix.Config.OptionsDictionary.GetSingleton()[OptionName] = value;
                ValdaRix.Config.OptionsDictionary.GetSingleton().SaveSingleOption(FullRegKey, OptionName);

            }
            catch (Exception ex)
            {

                ValdaRix.Common.Logger.RALNEZOLog.LogMessage(ValdaRix.Common.Logger.RALNEZOLog.LogMessageType.STATUS,  String.Format("OptionsDictionary SetRegStringArray exception: {0}",ex.Message));
            }
        }

        /// <summary>
        /// Returns DefaultValue on any failure; the log message carries only the exception message,
        /// not the default.
        /// </summary>
        public static byte[] GetRegByteArray(string OptionName, byte[] DefaultValue)
        {

            try
            {
                return ValdaRix.Config.OptionsDictionary.GetSingleton().GetByteArray(OptionName);

            }
            catch (Exception ex)
            {

                ValdaRix.Common.Logger.RALNEZOLog.LogMessage(ValdaRix.Common.Logger.RALNEZOLog.LogMessageType.STATUS, "GetRegByteArray",
                                                        String.Format("OptionsDictionary GetByteArray: %{0}, using Default.", ex.Message));

                return DefaultValue;
            }

        }

        public static void SetRegByteArray(string FullRegKey, string OptionName, byte[] value)
        {

            
            // The singleton is fetched once, outside the try, so an exception from GetSingleton
            // reaches the caller here, unlike in the other setters.
            ValdaRix.Config.OptionsDictionary opt = ValdaRix.Config.OptionsDictionary.GetSingleton();
            

            try
            {
    
                opt[OptionName] = value;
                opt.SaveSingleOption(FullRegKey, OptionName);

                
            }
            catch (Exception ex)
            {

                ValdaRix.Common.Logger.RALNEZOLog.LogMessage(ValdaRix.Common.Logger.RALNEZOLog.LogMessageType.STATUS, "SetRegByteArray", String.Format("OptionsDictionary SetRegByteArray exception: {0}",ex.Message));
            }

        }
    }
}
