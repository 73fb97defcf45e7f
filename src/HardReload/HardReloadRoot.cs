/*
 * Empty scene root paired with the hard reload controller; it holds no references.
 */
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.HardReload
{
    public class HardReloadRoot : SceneRoot<HardReloadRoot, HardReloadController>
    {
    }
}
