// Stand-in for NGUI (labels, sprites, panels, inputs, the wrap content list, NGUITools) and LeanTween:
// plain data holders; a LeanTween move puts the object at its end point at once.
using System.Linq;
using UnityEngine;

public class UILabel : MonoBehaviour { public string text = ""; }
public class UISprite : MonoBehaviour { public string spriteName = ""; }
public class UIPanel : MonoBehaviour { public Vector2 clipOffset; }
public class UIInput : MonoBehaviour { }

public class UIWrapContent : MonoBehaviour
{
    /// <summary>Orders the children by their numeric names.</summary>
    public void SortArrayNum()
    {
        transform.Sort((a, b) => (int.TryParse(a.name, out int x) ? x : 0).CompareTo(int.TryParse(b.name, out int y) ? y : 0));
    }
}

public static class NGUITools
{
    public static GameObject AddChild(GameObject a_parent, GameObject a_prefab)
    {
        GameObject go = Resources.Clone(a_prefab);
        go.transform.parent = a_parent.transform;
        return go;
    }

    public static void DestroyChildren(Transform a_t)
    {
        foreach (Transform child in Enumerable.Range(0, a_t.childCount).Select(a_t.GetChild).ToList()) Object.Destroy(child.gameObject);
    }
}

public class LTDescr
{
    public LTDescr setEaseOutCubic() { return this; }
}

public static class LeanTween
{
    public static LTDescr moveLocal(GameObject a_obj, Vector3 a_to, float a_fTime)
    {
        a_obj.transform.localPosition = a_to;
        return new LTDescr();
    }
}
