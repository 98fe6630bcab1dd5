using UnityEngine;

/// <summary>
/// Sprites by atlas and name. No art ships with this build: each sprite is a blank placeholder
/// named after its atlas and name.
/// </summary>
public class SpritesAtlas : MonoBehaviour {

    private static SpritesAtlas _instance;

    public static SpritesAtlas GetInstance() {
        if (_instance == null) {
            GameObject obj = GameObject.Find("SpritesAtlas");
            if (obj != null) _instance = obj.GetComponent<SpritesAtlas>();
        }
        return _instance;
    }

    public Sprite GetSprite(string atlas, string name) {
        return new Sprite { name = atlas + "/" + name };
    }
}
