using Alsanor.Adv5.FacebookConnect;
using Alsanor.Adv5.Tutorial;
using Xunit;

namespace Adv5.Tests
{
    public class BootTests
    {
        [Fact]
        public void NewPlayerPlaysAsGuestIntoTheTutorial()
        {
            Game.Boot();
            var login = Game.Await<LoginRoot>();
            Game.Click(login.PlayButton);
            Game.Await<FunnelCaptionsRoot>();
        }

        [Fact]
        public void ReturningPlayerReachesTheIsland()
        {
            Game.BootReturningPlayer();
        }
    }
}
