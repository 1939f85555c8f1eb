/*
 * Each frame, computes where the Image's sprite sits within its texture as normalized UV bounds
 * and writes them to the graphic material's _MaskUv vector.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class UICustomSpriteMask : MonoBehaviour
{
    protected Vector4 _maskUvVector;

    protected void CalculateSpriteUv()
    {
        var image = GetComponent<Image>();
        // Holds xMin, yMin, xMax, yMax over texture size; a 64..128 by 0..32 rect in a 256x128
        // texture gives (0.25, 0, 0.5, 0.25).
        _maskUvVector = new Vector4(image.sprite.textureRect.xMin / image.sprite.texture.width,
                                    image.sprite.textureRect.yMin / image.sprite.texture.height,
                                    image.sprite.textureRect.xMax / image.sprite.texture.width,
                                    image.sprite.textureRect.yMax / image.sprite.texture.height);
    }

    private void Update()
    {
        var graphic = GetComponent<Graphic>();
        if (graphic != null)
        {
            var material = GetComponent<Graphic>().material;
            CalculateSpriteUv();
            material.SetVector("_MaskUv", _maskUvVector);
        }
    }
}
