using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace SOLMEREN.Modules.Configuration
{
    public static class Utilities
    {
        /// <summary>
        /// Assumes type is set - that we have a common ancestor we define as our types for these methods.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <param name="fileName"></param>
        public static void SerializeXml<T>(this object obj, string fileName)
        {
            var serializer = new System.Xml.Serialization.XmlSerializer(typeof(T));
            // append false means an existing file is overwritten, not added to.
            using (var textWriter = new StreamWriter(fileName, false))
            {
                serializer.Serialize(textWriter, obj);
            }
        }

        public static T DeserializeXml<T>(string filename)
        {
            var serializer = new System.Xml.Serialization.XmlSerializer(typeof(T));
            using (var textReader = new StreamReader(filename))
            {
                return (T)serializer.Deserialize(textReader);
            }
        }

        public static void SerializeJson(this object obj, string fileName)
        {
            // WriteAllText replaces the whole file. If serialization throws first, the old file is
            // left as it was.
            File.WriteAllText(fileName, JsonConvert.SerializeObject(obj, Formatting.Indented));
        }

        public static T DeserializeJson<T>(string filename)
        {
            using (var reader = File.OpenText(filename))
            {
                var serializer = new JsonSerializer();

                // Uses a plain JsonSerializer with default settings. An empty file gives null,
                // which callers must handle.
                return (T)serializer.Deserialize(reader, typeof(T));
            }
        }

        /// <summary>
        /// Do not use except for in situations where we have no other logging to rely on, since this service may be doing work to overwrite the logging library.
        /// </summary>
        /// <param name="message"></param>
        public static void LogLocal(string message)
        {
            // The folder is created before the writer is opened because StreamWriter will not
            // create missing directories. Writing under Program Files needs rights to that folder.
            if (!Directory.Exists(@"C:\Program Files\SOLMEREN Financial\SOLMEREN Logs\Updater\"))
                Directory.CreateDirectory(@"C:\Program Files\SOLMEREN Financial\SOLMEREN Logs\Updater\");
            using (var logfile = new StreamWriter(@"C:\Program Files\SOLMEREN Financial\SOLMEREN Logs\Updater\ModConfig.txt", true))
            {
                logfile.WriteLine($"{DateTime.Now}  {message}");
            }
        }

        public static string GetAllExceptionMessages(this Exception ex)
        {
            var message = ex.Message;
            if (ex.InnerException != null)
                message += "\nInner Exception \n" + ex.InnerException.GetAllExceptionMessages();
            else
                message += Environment.NewLine + ex.StackTrace;
            return message;
        }

        private static string _solmerenRegistrySubKey = @"SOFTWARE\SOLMEREN Financial";

        /// <summary>
        /// Gets the value from the application's registry key.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        public static string GetRegistryValue(string name)
        {
            // Returns an empty string when the key is missing. It returns null when the key exists
            // but the name does not.
            var value = "";
            // The 64-bit view is opened explicitly so a 32-bit process reads the same key a 64-bit
            // one does.
            RegistryKey x64Key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
            var key = x64Key.OpenSubKey(_solmerenRegistrySubKey);
            try
            {
                if (key != null)
                    value = (string)key.GetValue(name);
            }
            finally
            {
                key?.Close();
            }

            return value;
        }

        /// <summary>
        /// Creates or puts a value based on the existence of the key.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="value">The value.</param>
        public static void PutRegistryValue(string name, string value)
        {
            RegistryKey x64Key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
            // Opened writable. Creating under HKLM needs administrator rights.
            var key = x64Key.OpenSubKey(_solmerenRegistrySubKey, true);
            try
            {
                if (key == null)
                {
                    // The key returned by CreateSubKey is closed at once; the key is opened again
                    // to get a writable handle.
                    x64Key.CreateSubKey(_solmerenRegistrySubKey).Close();
                    key = x64Key.OpenSubKey(_solmerenRegistrySubKey, true);
                }
                key.SetValue(name, value);
            }
            finally
            {
                key.Close();
                key.Dispose();
                x64Key.Dispose();
            }
        }

    }
}
