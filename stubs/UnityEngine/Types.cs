// Stand-in for the Unity engine (not Unity itself): values, input, logging, the web request,
// textures and sprites that Rio4's scripts use.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    }

    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public static Quaternion Euler(Vector3 euler) { return new Quaternion { eulerAngles = euler }; }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color red { get { return new Color(1f, 0f, 0f); } }
        public static Color black { get { return new Color(0f, 0f, 0f); } }
        public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f); } }
        public static Color blue { get { return new Color(0f, 0f, 1f); } }
        public static Color white { get { return new Color(1f, 1f, 1f); } }
    }

    public struct Color32
    {
        public byte r, g, b, a;

        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
    }

    public static class Mathf
    {
        public static float Round(float f) { return (float)Math.Round(f); }
    }

    /// <summary>
    /// Only these six keys exist here, unlike Unity's full KeyCode, so a key line naming any other
    /// key fails to parse.
    /// </summary>
    public enum KeyCode { Tab, LeftShift, RightShift, Return, KeypadEnter, DownArrow }

    // Keys are set by the host: down (and held) for one frame, up in the next.
    public static class Input
    {
        static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static KeyCode[] pressed;

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }

        public static void Press(params KeyCode[] keys) { pressed = keys; }

        internal static bool pending { get { return pressed != null || held.Count > 0; } }

        internal static void Reset() { held.Clear(); down.Clear(); up.Clear(); pressed = null; }

        internal static void NextFrame()
        {
            up = held;
            held = new HashSet<KeyCode>();
            down = new HashSet<KeyCode>();
            if (pressed != null)
            {
                held.UnionWith(pressed);
                down.UnionWith(pressed);
                up.Clear();
                pressed = null;
            }
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Messages and exceptions go to standard error, apart from the answers Program writes to
        /// standard output, where Unity writes them to its own log.
        /// </summary>
        public static void Log(object message) { Console.Error.WriteLine(message); }

        public static void LogException(Exception exception) { Console.Error.WriteLine(exception); }
    }

    public static class Application
    {
        static string data, persistentData;

        /// <summary>
        /// Both paths are settable here and create their folder when set, unlike Unity, where they
        /// are read-only.
        /// </summary>
        public static string dataPath { get { return data; } set { data = value; Directory.CreateDirectory(value); } }

        public static string persistentDataPath { get { return persistentData; } set { persistentData = value; Directory.CreateDirectory(value); } }

        /// <summary>
        /// Only logs the address, where Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
    }

    // No animation is drawn: Play records the state.
    public class Animator : Behaviour
    {
        public string currentState { get; private set; }

        public void Rebind() { currentState = null; }

        public void Play(string stateName) { currentState = stateName; }
    }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public sealed class WaitForSeconds
    {
        internal readonly DateTime until;

        public WaitForSeconds(float seconds) { until = DateTime.UtcNow.AddSeconds(seconds); }
    }

    // Real HTTP through HttpClient, without blocking the frame loop.
    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient client = new HttpClient();
        readonly Task task;
        byte[] data = new byte[0];
        string failure;

        public WWW(string url)
        {
            task = Send(new HttpRequestMessage(HttpMethod.Get, url));
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, url) { Content = new ByteArrayContent(postData) };
            foreach (KeyValuePair<string, string> h in headers)
            {
                if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value)) request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
            }
            task = Send(request);
        }

        async Task Send(HttpRequestMessage request)
        {
            try
            {
                using (HttpResponseMessage response = await client.SendAsync(request))
                {
                    data = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                failure = e.Message;
            }
        }

        public bool isDone { get { return task.IsCompleted; } }
        public byte[] bytes { get { return data; } }
        public string text { get { return Encoding.UTF8.GetString(data); } }
        public string error { get { return failure; } }
        public override bool keepWaiting { get { return !isDone; } }

        public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
    }

    public class Texture2D : Object
    {
        byte[] png;

        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        public int width { get; private set; }
        public int height { get; private set; }

        // Decodes PNG or JPEG (any picture System.Drawing reads); false when it can't.
        public bool LoadImage(byte[] data)
        {
            try
            {
                using (var image = Image.FromStream(new MemoryStream(data)))
                using (var output = new MemoryStream())
                {
                    image.Save(output, ImageFormat.Png);
                    png = output.ToArray();
                    width = image.Width;
                    height = image.Height;
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Only a picture given to LoadImage is kept. Any other texture encodes as a blank picture
        /// of its size, at least 1x1, where Unity encodes the texture's pixels.
        /// </summary>
        public byte[] EncodeToPNG()
        {
            if (png != null) return png;
            using (var blank = new Bitmap(Math.Max(width, 1), Math.Max(height, 1)))
            using (var output = new MemoryStream())
            {
                blank.Save(output, ImageFormat.Png);
                return output.ToArray();
            }
        }
    }

    public static class ImageConversion
    {
        public static bool LoadImage(Texture2D tex, byte[] data) { return tex.LoadImage(data); }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        /// <summary>
        /// Rect and pivot are ignored here, unlike Unity, and only the texture is kept.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture }; }
    }
}
