/*
 * Holds arrays of child objects, images, texts and components so other code can reach them by
 * index.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ItemChildren : MonoBehaviour
{
    public int id;
    public string presentName;
    private Presenter presenter;

    public GameObject[] objList;
    public Image[] imgList;
    public RawImage[] rimgList;
    public Text[] textList;
    public TextMeshProUGUI[] textListEx;
    public ItemChildren[] children;
    public MonoBehaviour[] Monos;
    void ScrollCellIndex(int idx)
    {
        // The presenter is looked up only once, and only when presentName is set.
        if (presenter == null && !string.IsNullOrEmpty(presentName))
        {
            presenter = PresenterMgr.Instance.GetPresenter(presentName);
        }
    }
}
