/*
 * Blurs a screenshot of the whole screen into a quarter-resolution RenderTexture and hands it out
 * through static methods backed by a single registered instance. Start registers the instance only
 * when the blur shader is supported; otherwise each request is answered at once with a small dark
 * fallback texture. A request with no texture yet sets _dirty, and OnPostRender starts a coroutine
 * that waits for the frame end, captures, blurs and calls the stored callback. Clear lowers the
 * callers' reference count and frees the texture when it reaches zero.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GaussianBlurTexture : MonoBehaviour
{
    public delegate void TexCallBack(Texture tex);

    public static bool isSupported;

    public Material gaussianBlur;

    [Range(0f, 2f)]
    public float BlurSize = 1f;

    private static GaussianBlurTexture _instance;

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
            // The last supported instance to start becomes the one all static calls use.
            _instance = this;
        }
        else
        {
            isSupported = false;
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


    void CreateGaussianTexture()
    {
        // The full-screen RGB24 capture is destroyed right after it is downsampled into temp.
        Texture2D sourceTex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        GameUtil.CaptureScreenshot(new Rect(0, 0, Screen.width, Screen.height), sourceTex);

        // Quarter resolution: 1280x720 becomes 320x180.
        int width = Screen.width >> 2;
        int height = Screen.height >> 2;

        if (_tex == null)
        {
            _tex = RenderTexture.GetTemporary(width, height, 0);
        }

        RenderTexture temp = RenderTexture.GetTemporary(width, height, 0);
        temp.filterMode = FilterMode.Bilinear;
        Graphics.Blit(sourceTex, temp);
        DestroyImmediate(sourceTex);

        // Two iterations of pass 0 then pass 1, with _blurSize rising from BlurSize to BlurSize +
        // 1; each replaced texture goes back to the temporary pool.
        for (int i = 0; i < 2; i++)
        {
            float iterationOffs = (i * 1f);
            gaussianBlur.SetFloat("_blurSize", BlurSize + iterationOffs);

            RenderTexture temp1 = RenderTexture.GetTemporary(width, height, 0);
            temp1.filterMode = FilterMode.Bilinear;
            Graphics.Blit(temp, temp1, gaussianBlur, 0);
            RenderTexture.ReleaseTemporary(temp);
            temp = temp1;
            temp1 = RenderTexture.GetTemporary(width, height, 0);
            temp1.filterMode = FilterMode.Bilinear;
            Graphics.Blit(temp, temp1, gaussianBlur, 1);
            RenderTexture.ReleaseTemporary(temp);
            temp = temp1;
        }

        Graphics.Blit(temp, _tex);
        RenderTexture.ReleaseTemporary(temp);
    }

    void GetGaussianBlurTexture(TexCallBack func)
    {
        _referenceCount++;
        // Overwrites any pending callback, so only the most recent requester is notified when the
        // texture is built.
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

    public static void GetGaussianBlur(TexCallBack func, bool _new = true)
    {
        if (isSupported)
        {
            // If the shader is supported but no instance has registered, the request is dropped
            // and func is never called.
            if (_instance != null)
            {
                if (_new)
                {
                    // Releases the caller's previous reference first; the texture is rebuilt only
                    // if that brings the count to zero.
                    Clear();
                }
                _instance.GetGaussianBlurTexture(func);
            }
        }
        else
        {
            func(_defaultTex);
        }
    }

    public static void Clear()
    {
        if (_instance != null)
        {
            _instance.Release();
        }
    }

    public static bool IsSupported()
    {
        return isSupported;
    }

    /// <summary>
    /// The texture argument is not used; one reference is released.
    /// </summary>
    public static void Clear(Texture tex)
    {
        if (_instance != null)
        {
            _instance.Release();
        }
    }
    [ContextMenu("生成高斯模糊图")]
    void Test()
    {
        Clear();
        GetGaussianBlur(new TexCallBack((Texture tex) =>
        {
            if (TestTexture != null)
            {
                TestTexture.texture = tex;
            }
        }), _new : true);
    }

}
