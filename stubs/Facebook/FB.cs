// Stand-in for the Facebook SDK for Unity: sign-in of the local user and a small Graph API answering the game's queries,
// kept in Facebook.json beside PlayerPrefs.txt so that the session and the user's data last between launches.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;
using Facebook;
using UnityEngine;

namespace Facebook
{
    public enum HttpMethod { GET, POST }
}

public delegate void FacebookDelegate(FBResult result);
public delegate void InitDelegate();
public delegate void HideUnityDelegate(bool isUnityShown);

public class FBResult
{
    public FBResult(string text, string error = null) { Text = text; Error = error; }
    public string Text { get; private set; }
    public string Error { get; private set; }
}

public static class FBSettings
{
    public static bool Logging = true;
}

public static class FB
{
    const string LocalId = "1";
    const string AppName = "App";
    // Whether signed in, the granted permissions, the user's score, posted achievements and photos, the last id given out.
    static JsonObject graph = NewGraph();
    // Graph answers come back over the network: they are delivered in the next frame's Update.
    static readonly List<Action> answers = new List<Action>();
    static GraphAnswers courier;

    /// <summary>
    /// A fixed id, whereas the SDK reads the app id from its settings.
    /// </summary>
    public static string AppId { get { return "100000000000001"; } }
    public static bool IsLoggedIn { get { return (bool)graph["signedIn"]; } }
    public static string UserId { get { return IsLoggedIn ? LocalId : ""; } }

    static JsonObject NewGraph()
    {
        return new JsonObject { ["signedIn"] = false, ["granted"] = new JsonArray(), ["score"] = null,
            ["achievements"] = new JsonArray(), ["photos"] = new JsonArray(), ["lastId"] = 1000L };
    }

    static string GraphFile { get { return Path.Combine(Application.persistentDataPath ?? "", "Facebook.json"); } }
    static void Save() { File.WriteAllText(GraphFile, graph.ToJsonString()); }
    static JsonArray Granted { get { return graph["granted"].AsArray(); } }
    static bool IsGranted(string permission) { return Granted.Any(p => (string)p == permission); }

    // For tests: nothing read yet, as in a new process.
    public static void ResetStandIn()
    {
        graph = NewGraph();
        answers.Clear();
        courier = null;
    }

    /// <summary>
    /// onHideUnity is never called here, since no Facebook screen ever covers the game; the SDK
    /// calls it when its dialogs hide or show the game.
    /// </summary>
    public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null)
    {
        graph = File.Exists(GraphFile) ? JsonNode.Parse(File.ReadAllText(GraphFile)).AsObject() : NewGraph();
        if (onInitComplete != null) onInitComplete();
    }

    /// <summary>
    /// Sign-in opens no dialog and always succeeds. It grants every permission named in scope and
    /// calls back before Login returns, whereas in the SDK the user may refuse and the answer comes
    /// later.
    /// </summary>
    public static void Login(string scope = "", FacebookDelegate callback = null)
    {
        graph["signedIn"] = true;
        foreach (string p in (scope ?? "").Split(',').Select(p => p.Trim()))
            if (p != "" && !IsGranted(p)) Granted.Add(p);
        Save();
        Reply(callback, new JsonObject { ["user_id"] = LocalId });
    }

    public static void Logout()
    {
        graph["signedIn"] = false;
        Granted.Clear();
        Save();
    }

    /// <summary>
    /// No dialog opens and nothing is shared: the story is only logged, and the callback gets an id
    /// before Feed returns.
    /// </summary>
    public static void Feed(string toId = "", string link = "", string linkName = "", string linkCaption = "", string linkDescription = "",
        string picture = "", string mediaSource = "", string actionName = "", string actionLink = "", string reference = "",
        FacebookDelegate callback = null)
    {
        string id = LocalId + "_" + NewId();
        Save();
        Debug.Log("Facebook feed story " + id + ": " + linkName + " | " + linkCaption + " | " + linkDescription + " | " + link);
        Reply(callback, new JsonObject { ["id"] = id });
    }

    /// <summary>
    /// No dialog opens here: every recipient in to is reported as sent to, and the callback runs
    /// before AppRequest returns.
    /// </summary>
    public static void AppRequest(string message, string[] to = null, List<object> filters = null, string[] excludeIds = null,
        int? maxRecipients = null, string data = "", string title = "", FacebookDelegate callback = null)
    {
        string id = NewId();
        Save();
        Debug.Log("Facebook app request " + id + ": " + title + " | " + message);
        Reply(callback, new JsonObject { ["request"] = id, ["to"] = new JsonArray((to ?? new string[0]).Select(t => (JsonNode)t).ToArray()) });
    }

    public static void API(string query, HttpMethod method, FacebookDelegate callback = null, WWWForm formData = null)
    {
        // Only the queries handled in Answer are understood. Any other path, and any query while
        // signed out, gets an error result instead of a Graph API call.
        FBResult result = Answer(query ?? "", method, formData);
        if (FBSettings.Logging) Debug.Log("FB.API " + method + " " + query + ": " + (result.Error ?? result.Text));
        if (callback == null) return;
        answers.Add(() => callback(result));
        if (courier == null)
        {
            var go = new GameObject("FacebookGraphAnswers");
            UnityEngine.Object.DontDestroyOnLoad(go);
            courier = go.AddComponent<GraphAnswers>();
        }
    }

    internal static void Deliver()
    {
        Action[] due = answers.ToArray();
        answers.Clear();
        foreach (Action a in due)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    static FBResult Answer(string query, HttpMethod method, WWWForm form)
    {
        if (!IsLoggedIn) return Error("400: nobody is signed in");
        int q = query.IndexOf('?');
        string[] path = (q < 0 ? query : query.Substring(0, q)).Trim('/').Split('/');
        string node = path[0] == "me" ? LocalId : path[0];
        string edge = path.Length == 2 ? path[1] : path.Length == 1 ? "" : null;
        bool get = method == HttpMethod.GET;

        if (node == AppId && edge == "scores" && get) return Data(Scores());
        if (node != LocalId || edge == null) return Unknown(query, method);
        if (edge == "" && get) return Ok(Profile(q < 0 ? "" : query.Substring(q + 1)));
        if (edge == "permissions" && get)
            return Data(new JsonArray(Granted.Select(p => (JsonNode)new JsonObject { ["permission"] = (string)p, ["status"] = "granted" }).ToArray()));
        if (get && edge == "scores") return Data(Scores());
        if (get && (edge == "achievements" || edge == "photos")) return Data(graph[edge].DeepClone().AsArray());
        if (get || (edge != "scores" && edge != "achievements" && edge != "photos")) return Unknown(query, method);

        if (!IsGranted("publish_actions")) return Error("403: publish_actions is not granted");
        if (edge == "scores")
        {
            long value;
            if (!long.TryParse(Field(form, "score"), out value)) return Error("400: the score is not a whole number");
            graph["score"] = value;
            Save();
            return new FBResult("true");
        }
        if (edge == "achievements")
        {
            string url = Field(form, "achievement");
            if (string.IsNullOrEmpty(url)) return Error("400: no achievement url");
            string id = NewId();
            graph["achievements"].AsArray().Add(new JsonObject { ["id"] = id, ["from"] = User(),
                ["application"] = new JsonObject { ["name"] = AppName, ["id"] = AppId },
                ["data"] = new JsonObject { ["achievement"] = new JsonObject { ["id"] = NewId(), ["url"] = url, ["type"] = "game.achievement", ["title"] = url } },
                ["type"] = "games.achieves" });
            Save();
            return Ok(new JsonObject { ["id"] = id });
        }
        string photoId = NewId();
        graph["photos"].AsArray().Add(new JsonObject { ["id"] = photoId, ["from"] = User() });
        Save();
        Debug.Log("Facebook photo posted: " + photoId);
        return Ok(new JsonObject { ["id"] = photoId, ["post_id"] = LocalId + "_" + photoId });
    }

    static JsonArray Scores()
    {
        var list = new JsonArray();
        if (graph["score"] != null)
            list.Add(new JsonObject { ["user"] = User(), ["score"] = (long)graph["score"],
                ["application"] = new JsonObject { ["name"] = AppName, ["id"] = AppId }, ["type"] = "score" });
        return list;
    }

    static JsonObject Profile(string queryString)
    {
        // The profile name comes from the operating system's user name, not from a Facebook
        // account.
        string name = Environment.UserName;
        int space = name.IndexOf(' ');
        var all = new JsonObject { ["id"] = LocalId, ["name"] = name, ["first_name"] = space < 0 ? name : name.Substring(0, space),
            ["last_name"] = space < 0 ? "" : name.Substring(space + 1),
            ["picture"] = new JsonObject { ["data"] = new JsonObject { ["url"] = "https://graph.facebook.com/" + LocalId + "/picture" } } };
        string fields = "id,name";
        foreach (string part in queryString.Split('&'))
            if (part.StartsWith("fields=")) fields = Uri.UnescapeDataString(part.Substring(7));
        var answer = new JsonObject();
        foreach (string f in fields.Split(','))
            if (all[f] != null) answer[f] = all[f].DeepClone();
        return answer;
    }

    static JsonObject User() { return new JsonObject { ["id"] = LocalId, ["name"] = Environment.UserName }; }

    // A text field of a form that WWWForm.data holds URL-encoded.
    static string Field(WWWForm form, string name)
    {
        if (form == null || form.data == null) return null;
        foreach (string pair in Encoding.UTF8.GetString(form.data).Split('&'))
        {
            int eq = pair.IndexOf('=');
            if (eq > 0 && Uri.UnescapeDataString(pair.Substring(0, eq)) == name)
                return Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
        }
        return null;
    }

    // The caller saves the graph.
    static string NewId()
    {
        long id = (long)graph["lastId"] + 1;
        graph["lastId"] = id;
        return id.ToString();
    }

    static FBResult Data(JsonArray list) { return Ok(new JsonObject { ["data"] = list }); }
    static FBResult Ok(JsonNode json) { return new FBResult(json.ToJsonString()); }
    static FBResult Error(string error) { return new FBResult(new JsonObject { ["error"] = new JsonObject { ["message"] = error } }.ToJsonString(), error); }
    static FBResult Unknown(string query, HttpMethod method) { return Error("400: the graph has no " + method + " " + query); }
    static void Reply(FacebookDelegate callback, JsonNode json) { if (callback != null) callback(new FBResult(json.ToJsonString())); }
}

class GraphAnswers : MonoBehaviour
{
    void Update() { FB.Deliver(); }
}
