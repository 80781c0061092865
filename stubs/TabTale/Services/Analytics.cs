// Stand-in for the maker's analytics service (framework not available here): every event is written at once as one
// JSON line, name and parameters, to analytics.log in the save folder.
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;

namespace TabTale.Analytics
{
    /// <summary>
    /// Analytics reports: custom JSON reports and named events with parameters.
    /// </summary>
    public interface IAnalyticsService
    {
        long Targets { get; set; }

        void CustomReport(string path, string json);

        void LogEvent(string eventName, IDictionary<string, object> parameters, bool isTimed);
    }

    /// <summary>
    /// Appends each event to analytics.log as <c>{"event":name,"parameters":{...}}</c>; the parameters are serialised
    /// when the call is made, so callers may reuse their dictionaries.
    /// </summary>
    public class AnalyticsService : IAnalyticsService
    {
        public long Targets { get; set; }

        public void CustomReport(string path, string json)
        {
            Write(path, w => JsonMapper.ToObject(json).ToJson(w));
        }

        public void LogEvent(string eventName, IDictionary<string, object> parameters, bool isTimed)
        {
            Write(eventName, w => JsonMapper.ToJson(parameters, w));
        }

        public void ReviveReport(string levelId, bool videoReady, bool ruleMet, bool watched, bool byCurrency, bool fromStore, int count, int value)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters["levelId"] = levelId;
            parameters["videoReady"] = videoReady;
            parameters["ruleMet"] = ruleMet;
            parameters["watched"] = watched;
            parameters["byCurrency"] = byCurrency;
            parameters["fromStore"] = fromStore;
            parameters["count"] = count;
            parameters["value"] = value;
            LogEvent("revive", parameters, false);
        }

        private static void Write(string eventName, Action<JsonWriter> writeParameters)
        {
            JsonWriter writer = new JsonWriter();
            writer.WriteObjectStart();
            writer.WritePropertyName("event");
            writer.Write(eventName);
            writer.WritePropertyName("parameters");
            writeParameters(writer);
            writer.WriteObjectEnd();
            Directory.CreateDirectory(Application.persistentDataPath);
            File.AppendAllText(Path.Combine(Application.persistentDataPath, "analytics.log"), writer + "\n");
        }
    }
}
