using System.Text.RegularExpressions;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Loading;
using Alsanor.Services.SBS;

namespace Alsanor.Adv5.Start
{
    /// <summary>
    /// Shows the id of the logged-in player on the loading screen, in groups of four characters.
    /// </summary>
    public class UpdateLoadingScreenSBSIdCommand : ICommand
    {
        [Inject]
        public LoadingController LoadingController { private get; set; }

        public void Execute()
        {
            var sbsUserId = Authentication.GetUserContext().user_id;
            LoadingController.SetSbsId(string.Format("user id: {0}", Regex.Replace(sbsUserId, ".{4}(?!$)", "$0-")));
        }
    }
}
