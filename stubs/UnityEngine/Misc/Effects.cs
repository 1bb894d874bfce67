// Stand-in for the 2DxFX sprite effects (_2dxFX_Ice, _2dxFX_IcedFX, _2dxFX_Lightning) and SpriteDeformer's SpriteDeformerAnimation: plain components with the fields used; nothing is drawn. Not the packages.
using UnityEngine;

public class _2dxFX_Ice : MonoBehaviour
{
}

public class _2dxFX_IcedFX : MonoBehaviour
{
    /// <summary>Strength of the effect.</summary>
    public float Iced = 1f;
}

public class _2dxFX_Lightning : MonoBehaviour
{
}

namespace Medvedya.SpriteDeformerTools
{
    public class SpriteDeformerAnimation : MonoBehaviour
    {
    }
}
