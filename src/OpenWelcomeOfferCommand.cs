/*
 * Loads the welcome offer popup and initializes its controller, passing whether the popup was
 * opened from the island button.
 */
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Island;

public class OpenWelcomeOfferCommand : ICommand
{
    private readonly bool openedFromButton;

    public OpenWelcomeOfferCommand(bool openedFromButton)
    {
        this.openedFromButton = openedFromButton;
    }

    [Inject] public PopupLoader PopupLoader { private get; set; }

    public void Execute()
    {
        PopupLoader.Load<WelcomeOfferPopupRoot, WelcomeOfferPopupController>(
            controller => controller.InitAndAwaitClose(null, openedFromButton));
    }
}
