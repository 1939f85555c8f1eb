// Stand-in for the 2DxFX sprite effect components (the package is not available here; there is no
// rendering): the two effects src drives hold the settings it sets. The sky cloud scrolls its
// texture offset by its auto-scroll speed each frame, as the effect's Update does.
using UnityEngine;

public class _2dxFX_SkyCloud : MonoBehaviour
{
    [Range(0f, 1f)] public float _Alpha = 1f;
    public float _AutoScrollSpeedY;
    public float _OffsetY;

    private void Update()
    {
        _OffsetY = Mathf.Repeat(_OffsetY + _AutoScrollSpeedY * Time.deltaTime, 1f);
    }
}

public class _2dxFX_Teleportation : MonoBehaviour
{
    [Range(0f, 1f)] public float _Alpha = 1f;
}
