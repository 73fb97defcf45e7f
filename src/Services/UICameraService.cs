/*
 * Stores the UI camera given to Init and switches it on or off by enabling its Camera component.
 */
using Alsanor.Adv5.Core;
using UnityEngine;

namespace Alsanor.Adv5.Services
{
    public class UICameraService
    {
        Camera uiCamera;

        public UICameraService()
        {
        }

        public Camera UICamera { get { return uiCamera; } }

        public void Init(Camera uiCamera)
        {
            this.uiCamera = uiCamera;
            // The camera is stored before the check, and a null camera fails the assertion.
            Assert.That(uiCamera != null, "UI Camera could not be found!");
        }

        public void SetActive(bool active)
        {
            uiCamera.enabled = active;
        }
    }
}
