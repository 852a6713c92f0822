// Stand-in for the NGUI widgets that the game's screens use: labels, sprites and textures keep
// what they show, UIEventListener passes a click on, NGUITools.AddChild makes a prefab's copy under
// a parent. Nothing is drawn. Not NGUI's code.
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text = "";
}

public class UISprite : MonoBehaviour
{
    public string spriteName = "";

    /// <summary>Sizes the sprite to its art; there is no art here, so nothing changes.</summary>
    public void MakePixelPerfect() { }
}

public class UITexture : MonoBehaviour
{
    public Texture2D mainTexture;
}

public class TweenScale : MonoBehaviour { }

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);

    public VoidDelegate onClick;

    public static UIEventListener Get(GameObject go)
    {
        return go.GetComponent<UIEventListener>() ?? go.AddComponent<UIEventListener>();
    }

    void OnClick()
    {
        if (onClick != null) onClick(gameObject);
    }
}

public static class NGUITools
{
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Engine.Copy(prefab, parent.transform);
        Engine.Wake();
        return go;
    }
}
