using System.Collections.Generic;
using UnityEngine;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Island
{
    /// <summary>
    ///     Root for <see cref="IslandConstructionController" />.
    /// </summary>
    public class IslandConstructionRoot : SceneRoot<IslandConstructionRoot, IslandConstructionController>
    {
        /// <summary>
        ///     Ordered list of construction prefabs.
        /// </summary>
        public List<GameObject> InitialConstructionPrefabs;

        /// <summary>
        ///     Ordered list of construction upgrade prefabs.
        /// </summary>
        public List<GameObject> UpgradeConstructionPrefabs;

        /// <summary>
        ///     Landmark construction prefabs.
        /// </summary>
        public List<GameObject> LandmarkConstructionPrefabs;
    }
}
