using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Alsanor.Adv5.Journal
{
    /// <summary>
    /// A clue in the journal: its picture and name once found, a lock before.
    /// </summary>
    public class JournalClueView : MonoBehaviour
    {
        public Image ClueImage;
        public TextMeshProUGUI NameText;
        public GameObject FoundMark;
        public GameObject Locked;
        public Button Button;
    }
}
