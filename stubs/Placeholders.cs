// Placeholders so that the game's usings compile: Facebook's SDK (Facebook.Unity), JsonFx
// (JsonFx.Json) and Unity's Analytics, Rendering and SceneManagement. Nothing calls them.
namespace Facebook.Unity
{
    public static class FB
    {
    }
}

namespace JsonFx.Json
{
    public class JsonReader
    {
    }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off,
        On
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}
