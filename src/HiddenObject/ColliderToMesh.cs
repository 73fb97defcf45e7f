/*
 * A MonoBehaviour that declares no members, so adding it to an object adds no behaviour beyond the
 * base class.
 */
using UnityEngine;

namespace Alsanor.Adv5.HiddenObject
{
    public class ColliderToMesh : MonoBehaviour
    {
    }
}
