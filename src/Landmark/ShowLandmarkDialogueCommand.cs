/*
 * Shows a landmark dialogue with only the lines for the item's current level, loaded into the
 * dialogue session before the base command runs.
 */
using System.Collections;
using System.Linq;
using Alsanor.Adv5.Dialogues;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Landmark
{
    public class ShowLandmarkDialogueCommand : ShowDialogueSceneCommand
    {
        readonly IsoItemState isoItem;

        public ShowLandmarkDialogueCommand(IsoItemState isoItem)
        {
            this.isoItem = isoItem;
        }

        [Inject]
        public DialogueConfigService DialogueConfigService { private get; set; }
        
        public override IEnumerator Execute()
        {
            // The trailing dot stops the prefix for level 1, such as "landmark.50-level-1.", from
            // matching keys for level 10.
            var prefix = string.Format(LandmarkConstants.DialogueLineLayout, isoItem.Id, isoItem.Level);
            var lines = DialogueConfigService.GetAllDialogueLines(isoItem.Config.LandmarkDialogueSetId())
                .Where(config => config.TextKey.StartsWith(prefix)).ToList();
            DialogueSession.Setup(lines);

            return base.Execute();
        }
    }
}
