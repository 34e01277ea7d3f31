// Stand-in for the Facebook SDK for Unity: sign-in of the local user and an in-memory Graph API answering the game's queries.
using System;
using System.Collections.Generic;
using System.Text;
using Facebook;
using SimpleJSON;
using UnityEngine;

namespace Facebook
{
    public enum HttpMethod { GET, POST, DELETE }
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
    static bool loggedIn;
    static readonly List<string> granted = new List<string>();
    static long? score;
    static JSONArray achievements = new JSONArray();
    static JSONArray photos = new JSONArray();
    static long lastId = 1000;
    // Graph answers come back over the network: they are delivered in the next frame's Update.
    static readonly List<Action> answers = new List<Action>();
    static GraphAnswers courier;

    public static string AppId { get { return "100000000000001"; } }
    public static bool IsLoggedIn { get { return loggedIn; } }
    public static string UserId { get { return loggedIn ? LocalId : ""; } }

    // For tests: a fresh graph, nobody signed in.
    public static void ResetStandIn()
    {
        loggedIn = false;
        granted.Clear();
        score = null;
        achievements = new JSONArray();
        photos = new JSONArray();
        lastId = 1000;
        answers.Clear();
        courier = null;
    }

    public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
    {
        if (onInitComplete != null) onInitComplete();
    }

    public static void Login(string scope = "", FacebookDelegate callback = null)
    {
        loggedIn = true;
        foreach (string p in (scope ?? "").Split(','))
            if (p.Trim() != "" && !granted.Contains(p.Trim())) granted.Add(p.Trim());
        Reply(callback, Obj("is_logged_in", true, "user_id", LocalId, "access_token", "local-token", "granted_scopes", string.Join(",", granted)));
    }

    public static void Logout()
    {
        loggedIn = false;
        granted.Clear();
    }

    public static void Feed(string toId = "", string link = "", string linkName = "", string linkCaption = "", string linkDescription = "",
        string picture = "", string mediaSource = "", string actionName = "", string actionLink = "", string reference = "",
        Dictionary<string, string[]> properties = null, FacebookDelegate callback = null)
    {
        string id = LocalId + "_" + NewId();
        Debug.Log("Facebook feed story " + id + ": " + linkName + " | " + linkCaption + " | " + linkDescription + " | " + link);
        Reply(callback, Obj("id", id));
    }

    public static void AppRequest(string message, string[] to = null, List<object> filters = null, string[] excludeIds = null,
        int? maxRecipients = null, string data = "", string title = "", FacebookDelegate callback = null)
    {
        string id = NewId();
        var toList = new JSONArray();
        foreach (string t in to ?? new string[0]) toList.Add(t);
        Debug.Log("Facebook app request " + id + ": " + title + " | " + message);
        Reply(callback, Obj("request", id, "to", toList));
    }

    public static void API(string query, HttpMethod method, FacebookDelegate callback = null, WWWForm formData = null)
    {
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
        if (!loggedIn)
            return Error("400 Bad Request: (#2500) An active access token must be used to query information about the current user.");
        int q = query.IndexOf('?');
        string[] path = (q < 0 ? query : query.Substring(0, q)).Trim('/').Split('/');
        string node = path[0] == "me" ? LocalId : path[0];
        string edge = path.Length == 2 ? path[1] : path.Length == 1 ? "" : null;
        bool get = method == HttpMethod.GET, post = method == HttpMethod.POST;

        if (node == AppId && edge == "scores" && get) return Ok(Data(Scores()));
        if (node != LocalId || edge == null) return Unknown(query, method);
        if (edge == "" && get) return Ok(Profile(q < 0 ? "" : query.Substring(q + 1)));
        if (edge == "permissions" && get)
        {
            var list = new JSONArray();
            foreach (string p in granted) list.Add(Obj("permission", p, "status", "granted"));
            return Ok(Data(list));
        }
        if (get && edge == "scores") return Ok(Data(Scores()));
        if (get && edge == "achievements") return Ok(Data(achievements));
        if (get && edge == "photos") return Ok(Data(photos));
        if (!post || (edge != "scores" && edge != "achievements" && edge != "photos")) return Unknown(query, method);

        if (!granted.Contains("publish_actions"))
            return Error("403 Forbidden: (#200) Requires extended permission: publish_actions");
        if (edge == "scores")
        {
            long value;
            if (!long.TryParse(Field(form, "score"), out value)) return Error("400 Bad Request: (#100) score must be an integer");
            score = value;
            return new FBResult("true");
        }
        if (edge == "achievements")
        {
            string url = Field(form, "achievement");
            if (string.IsNullOrEmpty(url)) return Error("400 Bad Request: (#100) achievement is required");
            string id = NewId();
            achievements.Add(Obj("id", id, "from", User(), "application", Obj("name", AppName, "id", AppId),
                "data", Obj("achievement", Obj("id", NewId(), "url", url, "type", "game.achievement", "title", url)),
                "type", "games.achieves"));
            return Ok(Obj("id", id));
        }
        string photoId = NewId();
        photos.Add(Obj("id", photoId, "from", User()));
        Debug.Log("Facebook photo posted: " + photoId);
        return Ok(Obj("id", photoId, "post_id", LocalId + "_" + photoId));
    }

    static JSONArray Scores()
    {
        var list = new JSONArray();
        if (score.HasValue)
            list.Add(Obj("user", User(), "score", score.Value, "application", Obj("name", AppName, "id", AppId), "type", "score"));
        return list;
    }

    static JSONClass Profile(string queryString)
    {
        string name = Environment.UserName;
        int space = name.IndexOf(' ');
        var all = Obj("id", LocalId, "name", name, "first_name", space < 0 ? name : name.Substring(0, space),
            "last_name", space < 0 ? "" : name.Substring(space + 1),
            "picture", Obj("data", Obj("url", "https://graph.facebook.com/" + LocalId + "/picture", "is_silhouette", true)));
        string fields = "id,name";
        foreach (string part in queryString.Split('&'))
            if (part.StartsWith("fields=")) fields = Uri.UnescapeDataString(part.Substring(7));
        var answer = new JSONClass();
        foreach (string f in fields.Split(','))
            if (all[f] != null) answer.Add(f, all[f]);
        return answer;
    }

    static JSONClass User() { return Obj("id", LocalId, "name", Environment.UserName); }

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

    static JSONClass Obj(params object[] pairs)
    {
        var o = new JSONClass();
        for (int i = 0; i < pairs.Length; i += 2)
        {
            object v = pairs[i + 1];
            o.Add((string)pairs[i], v is JSONNode ? (JSONNode)v : v is long ? new JSONData((long)v)
                : v is bool ? new JSONData((bool)v) : new JSONData(v.ToString()));
        }
        return o;
    }

    static JSONClass Data(JSONArray list) { return Obj("data", list); }
    static string NewId() { return (++lastId).ToString(); }
    static FBResult Ok(JSONNode json) { return new FBResult(json.ToString()); }
    static FBResult Error(string error) { return new FBResult(Obj("error", Obj("message", error)).ToString(), error); }
    static FBResult Unknown(string query, HttpMethod method)
    {
        return Error("400 Bad Request: (#100) Unsupported " + method + " request: " + query);
    }
    static void Reply(FacebookDelegate callback, JSONNode json) { if (callback != null) callback(new FBResult(json.ToString())); }
}

class GraphAnswers : MonoBehaviour
{
    void Update() { FB.Deliver(); }
}
