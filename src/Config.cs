/*
 * Holds the settings kept as JSON: Load parses a whole file into a new Config with
 * JavaScriptSerializer, and Save overwrites the file with every public field.
 */
using System.IO;
using System.Web.Script.Serialization;

namespace IxveRex {
    // 与 exe 同目录的 config.json；字段名即 JSON 的键名。
    internal class Config {
        public string server_url = "";
        public bool privacy_agreed;   // 已同意首次运行的隐私告知

        public static Config Load(string path) { return new JavaScriptSerializer().Deserialize<Config>(File.ReadAllText(path)); }
        public void Save(string path) { File.WriteAllText(path, new JavaScriptSerializer().Serialize(this)); }
    }
}
