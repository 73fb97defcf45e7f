using System;
using UnityEngine;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Hud
{
    /// <summary>
    /// Drives one resource counter of the HUD. Updates can be held back while rewards fly in and
    /// released again; ForceUpdateResource moves the counter on by an amount whatever the hold.
    /// </summary>
    public interface IHudViewController : IDisposable
    {
        void Init();

        void OnRegistered(ResourceHudView hudView, HudGroupType groupType);

        /// <summary>
        /// Where rewards of this resource fly to.
        /// </summary>
        Transform IconTransform { get; }

        void UpdateResource(bool animate);

        void ForceUpdateResource(int addValue);

        void PreventUpdate();

        void ContinueUpdate();

        void FlashIcon(bool flash);
    }
}
