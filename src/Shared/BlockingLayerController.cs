using System.Collections;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Shared
{
    /// <summary>
    /// Shows the blocking layer while its scene is loaded; Close unloads it.
    /// </summary>
    public class BlockingLayerController : SceneController<BlockingLayerController, BlockingLayerRoot>
    {
        public override IEnumerator Init()
        {
            SceneRoot.gameObject.SetActive(true);
            SceneRoot.CanvasGroup.alpha = 1f;
            SceneRoot.CanvasGroup.blocksRaycasts = true;
            SceneRoot.Spinner.SetActive(true);
            return base.Init();
        }

        public void Close()
        {
            SceneLoader.Unload(typeof(BlockingLayerRoot));
        }
    }
}
