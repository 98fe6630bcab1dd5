using UnityEngine;

/// <summary>
/// The rear-view mirror; its texture size follows the graphics quality.
/// </summary>
public class MirrorScript : MonoBehaviour {

    public int[] textureSizes = { 128, 256, 512 };
    public int textureSize;

    public void ChangeTexture(int quality) {
        textureSize = textureSizes[Mathf.Clamp(quality, 0, textureSizes.Length - 1)];
    }
}
