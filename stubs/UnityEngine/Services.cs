// Stand-in for the Unity engine's services: time, input, application, device, logging, storage, resources, JSON and WWW.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }

        public static float time { get; internal set; }

        public static float timeScale { get; set; } = 1f;
    }

    public enum KeyCode
    {
        LeftArrow,
        RightArrow,
        UpArrow,
        LeftControl,
        Escape,
        Z,
        X,
        C
    }

    public static class Input
    {
        /// <summary>
        /// No touches are ever reported here, unlike Unity, which counts the touches on the screen.
        /// </summary>
        public static int touchCount => 0;

        public static bool GetKeyDown(KeyCode key) => Engine.keysDown.Contains(key);

        public static bool GetKeyUp(KeyCode key) => Engine.keysUp.Contains(key);
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public static class Application
    {
        /// <summary>
        /// The language of the current culture, by its English name ("German (Germany)" is German).
        /// </summary>
        public static SystemLanguage systemLanguage =>
            Enum.TryParse(CultureInfo.CurrentUICulture.EnglishName.Split(' ')[0], out SystemLanguage language) ? language : SystemLanguage.Unknown;

        /// <summary>
        /// The address is only printed here, unlike Unity, which opens it in the browser.
        /// </summary>
        public static void OpenURL(string url) => Engine.Print("open " + url);

        public static void Quit() => Engine.QuitRequested = true;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier =>
            Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName))).ToLowerInvariant();
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Print("log " + message);

        public static void LogWarning(object message) => Engine.Print("warning " + message);
    }

    /// <summary>
    /// Kept in a JSON file, so a second start sees what the first saved.
    /// </summary>
    public static class PlayerPrefs
    {
        static string path = System.IO.Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json");
        static Dictionary<string, string> data;

        public static string Path
        {
            get => path;
            set
            {
                path = value;
                data = null;
            }
        }

        static Dictionary<string, string> Data => data ??= File.Exists(path)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))
            : new Dictionary<string, string>();

        public static bool HasKey(string key) => Data.ContainsKey(key);

        public static int GetInt(string key, int defaultValue = 0) => HasKey(key) ? int.Parse(Data[key]) : defaultValue;

        public static void SetInt(string key, int value) => Data[key] = value.ToString();

        public static string GetString(string key) => HasKey(key) ? Data[key] : "";

        public static void SetString(string key, string value) => Data[key] = value;

        public static void Save() => File.WriteAllText(path, JsonSerializer.Serialize(Data));
    }

    /// <summary>
    /// Assets named by the files under Resources beside the build.
    /// </summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object, new()
        {
            return LoadAll<T>(System.IO.Path.GetDirectoryName(path)).FirstOrDefault(a => a.name == System.IO.Path.GetFileName(path));
        }

        public static T[] LoadAll<T>(string path) where T : Object, new()
        {
            var folder = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", path);

            return !Directory.Exists(folder) ? new T[0] : Directory.GetFiles(folder).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => new T { name = System.IO.Path.GetFileNameWithoutExtension(f) }).ToArray();
        }
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
    }

    /// <summary>
    /// Real HTTP through HttpClient (which honours http_proxy): GET, or POST of the bytes.
    /// </summary>
    public class WWW : IEnumerator
    {
        readonly Task<(string text, string error)> request;

        public WWW(string url, byte[] postData = null)
        {
            request = Send(url, postData);
        }

        public string text => request.Result.text;

        public string error => request.Result.error;

        public object Current => null;

        static async Task<(string, string)> Send(string url, byte[] postData)
        {
            try
            {
                using var client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
                using var response = postData == null ? await client.GetAsync(url) : await client.PostAsync(url, new ByteArrayContent(postData));
                var text = await response.Content.ReadAsStringAsync();
                return (text, response.IsSuccessStatusCode ? null : $"{(int)response.StatusCode} {response.ReasonPhrase}");
            }
            catch (Exception e)
            {
                return ("", e.Message);
            }
        }

        /// <summary>
        /// A coroutine that yields this waits until the request is done.
        /// </summary>
        public bool MoveNext()
        {
            // This blocks the calling thread until the response arrives, unlike Unity, where a
            // yielded WWW waits across frames without blocking.
            request.Wait();
            return false;
        }

        public void Reset()
        {
        }
    }
}
