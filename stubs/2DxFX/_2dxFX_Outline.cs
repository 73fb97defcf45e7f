// Stand-in for 2DxFX's outline effect: keeps the outline colour and spread, draws nothing.
using UnityEngine;

public class _2dxFX_Outline : MonoBehaviour
{
    public Color _ColorX;
    public float _OutLineSpread;
}
