// Stands in for the PlayFab client SDK (PlayFab, PlayFab.ClientModels, PlayFab.Json): the game server that
// hands out content download addresses and runs cloud script functions. A plain stand-in written for this
// project, with no network: the "server" is a local content folder named by the environment variable
// PLAYFAB_CONTENT_DIR. A content key is a file path inside it, and cloudscript.json in it maps each cloud
// script function name to the object that function returns. Answers arrive on a later frame of the engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using PlayFab.ClientModels;
using PlayFab.Json;
using UnityEngine;

namespace PlayFab
{
    public class PlayFabError
    {
        internal string Message;
        public string GenerateErrorReport() => "PlayFab error: " + Message;
        public override string ToString() => GenerateErrorReport();
    }

    public static class PlayFabClientAPI
    {
        const string Setting = "PLAYFAB_CONTENT_DIR";

        public static void GetContentDownloadUrl(GetContentDownloadUrlRequest request,
            Action<GetContentDownloadUrlResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            string key = request.Key;
            Host.NextFrame(() =>
            {
                string dir = Environment.GetEnvironmentVariable(Setting);
                string path = string.IsNullOrEmpty(dir) ? null : Path.GetFullPath(Path.Combine(dir, key));
                if (path != null && File.Exists(path))
                    resultCallback(new GetContentDownloadUrlResult { URL = "file://" + path });
                else
                    errorCallback(Error("GetContentDownloadUrl: no content for key '" + key + "'" + Where(dir)));
            });
        }

        public static void ExecuteCloudScript(ExecuteCloudScriptRequest request,
            Action<ExecuteCloudScriptResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            string name = request.FunctionName;
            Host.NextFrame(() =>
            {
                string dir = Environment.GetEnvironmentVariable(Setting);
                string path = string.IsNullOrEmpty(dir) ? null : Path.Combine(dir, "cloudscript.json");
                if (path == null || !File.Exists(path))
                {
                    errorCallback(Error("ExecuteCloudScript: no cloudscript.json for function '" + name + "'" + Where(dir)));
                    return;
                }
                using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path));
                if (name != null && doc.RootElement.TryGetProperty(name, out JsonElement result))
                    resultCallback(new ExecuteCloudScriptResult { FunctionResult = Plain(result) });
                else
                    errorCallback(Error("ExecuteCloudScript: unknown function '" + name + "'"));
            });
        }

        static string Where(string dir) =>
            string.IsNullOrEmpty(dir) ? " (" + Setting + " is not set)" : " in content folder " + dir;

        static PlayFabError Error(string message) => new PlayFabError { Message = message };

        // A JSON value as plain .NET values: JsonObject, List<object>, string, long or double, bool, null.
        static object Plain(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var obj = new JsonObject();
                    foreach (JsonProperty p in e.EnumerateObject()) obj[p.Name] = Plain(p.Value);
                    return obj;
                case JsonValueKind.Array:
                    var list = new List<object>();
                    foreach (JsonElement item in e.EnumerateArray()) list.Add(Plain(item));
                    return list;
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.TryGetInt64(out long l) ? (object)l : e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }

        // Pending answers are posted with Host.NextFrame, which Host.Reset clears: nothing else is kept.
        internal static void ResetState() { }
    }
}

namespace PlayFab.ClientModels
{
    public class GetContentDownloadUrlRequest { public string Key; }
    public class GetContentDownloadUrlResult { public string URL; }

    public class ExecuteCloudScriptRequest
    {
        public string FunctionName;
        public object FunctionParameter;
        public bool? GeneratePlayStreamEvent;
    }

    public class ExecuteCloudScriptResult { public object FunctionResult; }
}

namespace PlayFab.Json
{
    public class JsonObject : Dictionary<string, object> { }

    public static class JsonWrapper
    {
        public static string SerializeObject(object obj) => JsonSerializer.Serialize(obj);
    }
}
