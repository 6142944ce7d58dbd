/*
 * Produces a blurred, quarter-resolution copy of what this object's Camera renders, held in one
 * RenderTexture that callers borrow through GetGaussianBlur and give back through Clear. The
 * texture is built lazily. A request with no texture sets _dirty, and OnPostRender then starts a
 * coroutine that waits for the frame end, renders, blurs and invokes the stored callback. A
 * reference count decides when the texture is freed. If the material or its shader is unavailable,
 * callers get a small dark fallback texture instead.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GaussianBlurCameraTexture : MonoBehaviour
{
    public delegate void TexCallBack(Texture tex);

    /// <summary>
    /// Static, so the most recent Start decides support for every instance.
    /// </summary>
    public static bool isSupported;

    public Material gaussianBlur;

    [Range(0f, 2f)]
    public float BlurSize = 1f;

    private RenderTexture _tex;

    private static Texture2D _defaultTex;

    bool _dirty;

    TexCallBack _callback;

    int _referenceCount;

    public RawImage TestTexture;

    void Start()
    {
        if (gaussianBlur != null && gaussianBlur.shader.isSupported)
        {
            isSupported = true;
        }
        else
        {
            isSupported = false;
            // The fallback is a 3x3 black texture at 0.8 alpha, used in place of the blur.
            _defaultTex = new Texture2D(3, 3);
            Color[] colors = new Color[9];
            Color color = new Color(0f, 0f, 0f, 0.8f);
            for (int i = 0; i < 9; i++)
            {
                colors[i] = color;
            }
            _defaultTex.SetPixels(colors);
            _defaultTex.Apply();
            if (gaussianBlur == null || !gaussianBlur.shader.isSupported)
            {
                Logger.LogError("Init GaussianBlur Failed!");
            }
        }
    }
    public RenderTexture CreateGaussianTexture(RenderTexture source = null)
    {
        bool bc = false;
        // With no source, the camera is rendered into a screen-sized texture with a 24-bit depth
        // buffer, which is destroyed once downsampled.
        if (source == null)
        {
            Camera ca = this.gameObject.GetComponent<Camera>();
            if(ca == null)
            {
                return null;
            }
            bc = true;
            source = new RenderTexture(Screen.width, Screen.height, 24);
            ca.targetTexture = source;
            ca.Render();
        }
        // Quarter resolution: 1920x1080 becomes 480x270, and the shift rounds down.
        int width = Screen.width >> 2;
        int height = Screen.height >> 2;

        if (_tex == null)
        {
            _tex = RenderTexture.GetTemporary(width, height, 0);
        }

        RenderTexture tempTex = RenderTexture.GetTemporary(width, height, 0);
        tempTex.filterMode = FilterMode.Bilinear;
        Graphics.Blit(source, tempTex);
        if (bc)
        {
            DestroyImmediate(source);
        }
        
        // Two iterations, each running shader pass 0 then pass 1, with _blurSize of BlurSize and
        // then BlurSize + 1. Every intermediate texture is released as soon as the next one holds
        // its result.
        for (int i = 0; i < 2; i++)
        {
            float iterationOffs = (i * 1f);
            gaussianBlur.SetFloat("_blurSize", BlurSize + iterationOffs);

            RenderTexture temp1 = RenderTexture.GetTemporary(width, height, 0);
            temp1.filterMode = FilterMode.Bilinear;
            Graphics.Blit(tempTex, temp1, gaussianBlur, 0);
            RenderTexture.ReleaseTemporary(tempTex);
            tempTex = temp1;
            temp1 = RenderTexture.GetTemporary(width, height, 0);
            temp1.filterMode = FilterMode.Bilinear;
            Graphics.Blit(tempTex, temp1, gaussianBlur, 1);
            RenderTexture.ReleaseTemporary(tempTex);
            tempTex = temp1;
        }

        Graphics.Blit(tempTex, _tex);
        RenderTexture.ReleaseTemporary(tempTex);
        return _tex;
    }

    void GetGaussianBlurTexture(TexCallBack func)
    {
        _referenceCount++;
        // Only the latest callback is stored; if several requests arrive before the texture is
        // built, only the last one is called.
        _callback = func;
        if (_tex != null)
        {
            func(_tex);
        }
        else
        {
            _dirty = true;
        }
    }

    /// <summary>
    /// The shared texture is freed only once every reference is released.
    /// </summary>
    void Release()
    {
        if (_referenceCount > 0)
        {
            _referenceCount--;
        }
        if (_referenceCount <= 0 && _tex != null)
        {
            RenderTexture.ReleaseTemporary(_tex);
            _tex = null;
        }
    }

    void OnPostRender()
    {
        if (_dirty)
        {
            StartCoroutine(DrawGaussianTexture());
            _dirty = false;
        }
    }

    IEnumerator DrawGaussianTexture()
    {
        yield return new WaitForEndOfFrame();
        CreateGaussianTexture();
        if (_callback != null)
        {
            _callback(_tex);
        }
    }

    public void GetGaussianBlur(TexCallBack func, bool _new = true)
    {
        if (isSupported)
        {
            // With _new, one reference is released first. If that was the last one, _tex is freed
            // and a fresh capture is scheduled: a count of 1 drops to 0 and the texture is
            // rebuilt, while a count of 2 drops to 1 and the existing texture is returned at once.
            if (_new)
            {
                Clear();
            }
            GetGaussianBlurTexture(func);
        }
        else
        {
            func(_defaultTex);
        }
    }
    public void Clear()
    {
        Release();
    }

    public bool IsSupported()
    {
        return isSupported;
    }

    /// <summary>
    /// The texture argument is ignored; this releases one reference like Clear().
    /// </summary>
    public void Clear(Texture tex)
    {
        Release();
    }
    [ContextMenu("生成高斯模糊图")]
    void Test()
    {
        // Drives the static GaussianBlurTexture API and shows the result in TestTexture.
        GaussianBlurTexture.Clear();
        GaussianBlurTexture.GetGaussianBlur((Texture tex) =>
        {
            if (TestTexture != null)
            {
                TestTexture.texture = tex;
            }
        });
    }
}
