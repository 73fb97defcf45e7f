using UnityEngine;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Island
{
    /// <summary>
    /// Settings of one doober flight: what flies, from which screen point, above which sorting
    /// order, and whether input is blocked and a flourish plays on landing. KeepCollision lets the
    /// flying icons catch touches.
    /// </summary>
    public class DooberFlyConfig
    {
        public DooberFlyDirection Direction;
        public DooberResource Resource;
        public Vector2 ScreenPos;
        public int SortingOrder;
        public bool ShowFlourish;
        public bool KeepCollision;
        public bool BlockInput;
    }
}
