/*
 * Swaps the texture shown on the back RawImage between an indexed set and one fallback texture.
 */
using UnityEngine;

using UnityEngine.UI;

public class BackManager : MonoBehaviour {
    [SerializeField] private UITexture background;
    [SerializeField] private RawImage back;
    [SerializeField] private Texture2D[] textures;
    [SerializeField] private Texture2D other;

    /// <summary>
    /// num indexes textures directly, so it must lie within that array.
    /// </summary>
    public void ChangeBackground(int num) {
        back.texture = textures[num];
    }

    public void DefBackground() {
        back.texture = other;
    }
}
