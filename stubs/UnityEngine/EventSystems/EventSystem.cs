// Stand-in for UnityEngine.EventSystems.EventSystem: the current input event system, which keeps its settings and the selected object.
namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        public int pixelDragThreshold { get; set; } = 10;

        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected)
        {
            currentSelectedGameObject = selected;
        }

        /// <summary>No pointer is ever over the UI here.</summary>
        public bool IsPointerOverGameObject()
        {
            return false;
        }

        protected override void OnEnable()
        {
            if (current == null)
            {
                current = this;
            }
        }

        protected override void OnDisable()
        {
            if (current == this)
            {
                current = null;
            }
        }
    }
}
