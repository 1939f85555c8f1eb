/*
 * Gives the Image a new UI/CustomMask material with _mask as its _Mask texture, then every frame
 * updates _MaskUv from the base class's sprite UV bounds.
 */
using UnityEngine.UI;
using UnityEngine;
[ExecuteInEditMode]
[RequireComponent(typeof(Image))]
public class UICustomMask : UICustomSpriteMask
{
    public Texture2D _mask;

    void Start()
    {
        var graphic = GetComponent<Graphic>();
        if (graphic != null)
        {
            // Start runs once, so later changes to _mask are not applied.
            Material material = new Material(Shader.Find("UI/CustomMask"));
            graphic.material = material;
            material.SetTexture("_Mask",_mask);
        }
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
