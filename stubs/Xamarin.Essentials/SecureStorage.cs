// Stand-in for Xamarin.Essentials SecureStorage: keeps the values in a JSON file in the data folder.
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class SecureStorage
    {
        static readonly object sync = new object();

        static string StorePath => Path.Combine(StandIn.DataFolder, "securestorage.json");

        public static Task<string> GetAsync(string key)
        {
            lock (sync)
            {
                Load().TryGetValue(key, out var value);
                return Task.FromResult(value);
            }
        }

        /// <summary>
        /// A null value is stored as is here, while the library's SetAsync throws
        /// ArgumentNullException.
        /// </summary>
        public static Task SetAsync(string key, string value)
        {
            lock (sync)
            {
                var values = Load();
                values[key] = value;
                Directory.CreateDirectory(StandIn.DataFolder);
                using (var stream = File.Create(StorePath))
                {
                    new DataContractJsonSerializer(typeof(Dictionary<string, string>), new DataContractJsonSerializerSettings { UseSimpleDictionaryFormat = true }).WriteObject(stream, values);
                }
            }
            return Task.CompletedTask;
        }

        static Dictionary<string, string> Load()
        {
            if (!File.Exists(StorePath))
                return new Dictionary<string, string>();
            using (var stream = File.OpenRead(StorePath))
            {
                return (Dictionary<string, string>)new DataContractJsonSerializer(typeof(Dictionary<string, string>), new DataContractJsonSerializerSettings { UseSimpleDictionaryFormat = true }).ReadObject(stream);
            }
        }
    }
}
