/*
 * Scene root for the captions scene, exposing the camera and the three caption panel views that
 * FunnelCaptionsController wires up in Init.
 */
using System;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Dialogues;

namespace Alsanor.Adv5.Tutorial
{
    public class FunnelCaptionsRoot : SceneRoot<FunnelCaptionsRoot, FunnelCaptionsController>
    {
        public Camera CaptionPanelCamera;
        public CaptionPanelView CaptionPanelShip;
        public CaptionPanelView CaptionPanelPicture;
        public CaptionPanelView CaptionPanelLocket;

        /// <summary>
        /// Declares the dialogue UI scene as the only sub-scene of the captions scene.
        /// </summary>
        public override Type[] GetSubScenes()
        {
            return new[] {
                typeof(DialogueUIRoot)
            };
        }
    }
}
