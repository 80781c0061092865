// Stand-in for the maker's framework data layer (not available here): config tables read from
// Config/<table>.json beside the assembly and state models kept as JSON files in the save folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;

namespace TabTale
{
    /// <summary>
    /// One row of a config table.
    /// </summary>
    public interface IConfigData
    {
        string GetTableName();

        string GetId();
    }

    /// <summary>
    /// The saved data of one state model.
    /// </summary>
    public interface IStateData
    {
        string GetStateName();
    }

    /// <summary>
    /// A pair of values that LitJson reads and writes as {"First":…, "Second":…}.
    /// </summary>
    [Serializable]
    public class Pair<T1, T2>
    {
        public T1 First;
        public T2 Second;

        public Pair()
        {
        }

        public Pair(T1 first, T2 second)
        {
            First = first;
            Second = second;
        }
    }

    /// <summary>
    /// Reads and writes JSON files with LitJson.
    /// </summary>
    internal static class JsonFiles
    {
        public static T Read<T>(string path, T whenAbsent)
        {
            if (!File.Exists(path))
            {
                return whenAbsent;
            }
            return JsonMapper.ToObject<T>(File.ReadAllText(path));
        }

        public static void Write(string path, object data)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonMapper.ToJson(data));
        }
    }

    /// <summary>
    /// The rows of one config table, loaded from Config/<GetTableName()>.json; an absent file gives no rows.
    /// </summary>
    public class ConfigModel<T> where T : IConfigData, new()
    {
        protected ICollection<T> _configs;

        public ConfigModel()
        {
            string path = Path.Combine(AppContext.BaseDirectory, "Config", new T().GetTableName() + ".json");
            _configs = JsonFiles.Read(path, new List<T>());
        }

        public T GetConfig(string id)
        {
            return _configs.FirstOrDefault(c => c.GetId() == id);
        }

        /// <summary>
        /// A new list on every call, so callers may remove from it.
        /// </summary>
        public List<T> GetAllConfigs()
        {
            return new List<T>(_configs);
        }
    }

    /// <summary>
    /// State kept in <persistentDataPath>/<GetStateName()>.json: read when the model is made, written by Save.
    /// </summary>
    public class StateModel<T> where T : class, IStateData, new()
    {
        protected T _data;

        public StateModel()
        {
            _data = JsonFiles.Read(FilePath(), new T());
        }

        public T GetState()
        {
            return _data;
        }

        protected void Save()
        {
            JsonFiles.Write(FilePath(), _data);
        }

        private string FilePath()
        {
            return Path.Combine(UnityEngine.Application.persistentDataPath, new T().GetStateName() + ".json");
        }
    }
}
