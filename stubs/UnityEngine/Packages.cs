/*
 * Stand-ins for the outside packages the scripts name: the engine's UI package (Image, Text,
 * InputField, Outline, holding their values), its event system (pointer handler interfaces), the
 * text package (TextMeshProUGUI), the ads package (ready after Initialize; Show reports the
 * host-set result, Finished by default), the social share plug-in (prints what is shared), the
 * tween package (nothing of it is called) and the tile map package. The namespaces that the
 * scripts only name hold one internal marker type each.
 */
using System;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        [UnityEngine.SerializeField] float fillAmount_ = 1f;
        public float fillAmount { get { return fillAmount_; } set { fillAmount_ = Mathf.Clamp01(value); } }
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class InputField : MonoBehaviour
    {
        public string text = string.Empty;
    }

    public class Outline : MonoBehaviour
    {
        public Color effectColor = new Color(0, 0, 0, 0.5f);
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text = string.Empty;
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public PointerEventData(float x, float y) { position = new Vector2(x, y); }
        public Vector2 position { get; }
    }

    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        static bool initialized;

        /// <summary>Host setting: what the next shown ad reports.</summary>
        public static ShowResult HostResult = ShowResult.Finished;

        public static void Initialize(string gameId) { initialized = true; }
        public static bool IsReady() { return initialized; }

        public static void Show(string placementId, ShowOptions options)
        {
            Console.WriteLine("[ads] " + placementId + " shown: " + HostResult);
            options?.resultCallback?.Invoke(HostResult);
        }
    }
}

namespace SocialConnector
{
    public static class SocialConnector
    {
        public static void Share(string text, string url, string textureUrl)
        {
            Console.WriteLine("[share] " + text + " | " + url + " | " + textureUrl);
        }
    }
}

namespace UnityEngine.Tilemaps
{
    public class Tile : ScriptableObject { }
}

namespace DG.Tweening { internal static class NamedOnly { } }
namespace UnityEngine.Networking { internal static class NamedOnly { } }
namespace UnityEngine.SocialPlatforms { internal static class NamedOnly { } }
