// Stand-in for Unity's UI components, written from the project's own calls (not Unity's source).
// Nothing is drawn: they keep what the project sets and reads.
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>
    /// Keeps the alpha a UI Graphic is drawn with (CrossFadeAlpha moves it).
    /// </summary>
    public class CanvasRenderer : Component
    {
        float alpha = 1f;

        public float GetAlpha() { return alpha; }
        public void SetAlpha(float alpha) { this.alpha = alpha; }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : MonoBehaviour
    {
        public Color color = Color.white;

        bool fading;
        float fadeFrom;
        float fadeTo;
        float fadeTime;
        float fadeDuration;
        bool fadeIgnoreTimeScale;

        public RectTransform rectTransform { get { return GetComponent<RectTransform>(); } }

        public CanvasRenderer canvasRenderer
        {
            get
            {
                CanvasRenderer renderer = GetComponent<CanvasRenderer>();
                return renderer != null ? renderer : gameObject.AddComponent<CanvasRenderer>();
            }
        }

        /// <summary>
        /// Moves the canvas renderer's alpha (not color) to alpha over duration seconds, frame by
        /// frame while this graphic is active.
        /// </summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            fadeFrom = canvasRenderer.GetAlpha();
            fadeTo = alpha;
            fadeTime = 0f;
            fadeDuration = duration;
            fadeIgnoreTimeScale = ignoreTimeScale;
            fading = duration > 0f;
            if (!fading)
                canvasRenderer.SetAlpha(alpha);
        }

        void Update()
        {
            if (!fading)
                return;
            fadeTime += fadeIgnoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
            canvasRenderer.SetAlpha(Mathf.Lerp(fadeFrom, fadeTo, fadeTime / fadeDuration));
            if (fadeTime >= fadeDuration)
                fading = false;
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        float fill = 1f;

        public float fillAmount
        {
            get { return fill; }
            set { fill = Mathf.Clamp01(value); }
        }
    }

    public class Text : MaskableGraphic
    {
        public string text = "";

        /// <summary>Nothing is laid out here: an estimate of 7 units a character.</summary>
        public float preferredWidth { get { return (text ?? "").Length * 7f; } }
    }

    public struct ColorBlock
    {
        public Color normalColor;
        public Color highlightedColor;
        public Color pressedColor;
        public float colorMultiplier;
        public float fadeDuration;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        public ColorBlock colors;

        /// <summary>The graphic the button tints: the Image on its own object.</summary>
        public Image image
        {
            get { return GetComponent<Image>(); }
        }
    }

    public class Button : Selectable
    {
    }

    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content;
    }

    public class CanvasScaler : MonoBehaviour
    {
    }
}
