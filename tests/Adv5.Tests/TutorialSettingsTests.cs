/*
 * Drives a booted game end to end through the tutorial captions and the settings popup. It clicks
 * UI elements, waits on scene roots through the Game helpers, and reads results from services
 * fetched with Game.Get. Several tests change volumes, notification toggles or the language, force
 * a save, wait for it to finish, then boot again with true and check what was persisted. Two
 * private helpers are shared: one opens the settings popup additively and waits until its tabs
 * respond, and the other captures the log written while the app is paused and resumed.
 */
using System;
using System.Linq;
using Alsanor.Adv5;
using Alsanor.Adv5.Dialogues;
using Alsanor.Adv5.FacebookConnect;
using Alsanor.Adv5.HiddenObject;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using Alsanor.Adv5.Settings;
using Alsanor.Adv5.Tutorial;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Assert = Xunit.Assert;

namespace Adv5.Tests
{
    /// <summary>
    /// xUnit builds a new instance for each test and disposes it afterwards, so Dispose runs once
    /// per test case, including each row of the theory.
    /// </summary>
    public class TutorialSettingsTests : IDisposable
    {
        /// <summary>
        /// A device language a test set goes back to English.
        /// </summary>
        public void Dispose()
        {
            Application.systemLanguage = SystemLanguage.English;
        }

        [Fact]
        public void NewPlayerReadsTheCaptionsIntoTheFirstScene()
        {
            Game.Boot();
            Game.Click(Game.Await<LoginRoot>().PlayButton);
            Game.Await<FunnelCaptionsRoot>();
            var dialogue = Game.Await<DialogueUIRoot>();
            // The caption dialogue may load before it is shown, so the test waits until it is
            // active in the hierarchy before reading its text.
            Game.Until(() => dialogue.gameObject.activeInHierarchy, 60f, "first caption");
            var captions = Game.Get<FunnelCaptionsController>();
            // Each Continue click must advance the index by exactly one: 0 before the first click,
            // 4 before the fifth. After the fifth click the hidden-object scene is expected to
            // load.
            for (int i = 0; i < 5; i++)
            {
                Assert.Equal(i, captions.CurrentCaptionIndex);
                // The caption's text, not its key.
                Assert.DoesNotContain("tutorial.", dialogue.LineText.text);
                Game.Click(dialogue.ContinueButton);
            }
            Game.Await<HiddenObjectRoot>();
        }

        [Fact]
        public void BasicSettingsSaveTheVolumesOpenTheFaqAndShowTheUser()
        {
            Game.Boot();
            Game.Await<LoginRoot>();
            var settings = OpenSettings();
            var basic = settings.BasicPanel;
            Assert.True(basic.gameObject.activeSelf);
            // The id must be eight groups of four lowercase hex digits joined by seven hyphens,
            // after the literal prefix.
            Assert.Matches("^user id: [0-9a-f]{4}(-[0-9a-f]{4}){7}$", basic.SbsUserIdText.text);
            // Only the prefix is checked: the local version, a space and an opening parenthesis.
            // Whatever follows inside is not checked.
            Assert.StartsWith(Game.Get<ClientConfigService>().LocalVersion + " (", basic.VersionText.text);

            // The FAQ action is verified only through the log. A listener collects every message
            // raised while the pointer-down handler runs, with null as event data, and is removed
            // before the assertion.
            string log = "";
            Application.LogCallback listen = (message, trace, type) => log += message + "\n";
            Application.logMessageReceived += listen;
            basic.HelpTouchInteractionReceiver.OnPointerDownAction(null);
            Application.logMessageReceived -= listen;
            Assert.Contains("showing the FAQs", log);

            // Sliders are set as fractions of their maximum, so a maximum of 4 gives 1 and 3. The
            // reloaded audio service is still expected to report 0.25 and 0.75, whatever the
            // slider range is.
            basic.MusicSlider.value = 0.25f * basic.MusicSlider.maxValue;
            basic.SFXSlider.value = 0.75f * basic.SFXSlider.maxValue;
            // The save runs as a task, and waiting for IsCompleted before rebooting keeps the
            // reboot from reading state that has not yet been written.
            var saved = Game.Get<IGameStateService>().ForceSaveGameState();
            Game.Until(() => saved.IsCompleted, 30f, "save");

            Game.Boot(true);
            Game.Await<LoginRoot>();
            Assert.Equal(0.25f, Game.Get<AudioService>().MusicVolume);
            Assert.Equal(0.75f, Game.Get<AudioService>().SFXVolume);
        }

        [Fact]
        public void TheConnectButtonLogsALoggedInPlayerOutResetsTheUserAndReloads()
        {
            Game.Boot();
            Game.Await<LoginRoot>();
            // Marks FB as logged in, so the connect button shows the logout text. The finally
            // block clears this even when an assertion fails.
            FB.SetLoggedInForTest("fb-player", "token");
            try
            {
                var settings = OpenSettings();
                Assert.Equal(Game.Get<LocalisationService>().GetText("popup.social.logout"), settings.BasicPanel.ConnectButtonText.text);
                // The current binder is kept so that the reload can be detected once
                // StartBehaviour holds a different one.
                var binder = StartBehaviour.Binder;
                settings.BasicPanel.ConnectButton.onClick.Invoke();

                // The test expects the logout to happen inside the click itself, before any wait.
                Assert.False(FB.IsLoggedIn);
                Game.Until(() => StartBehaviour.Binder != binder, 30f, "reload");
                Game.Await<LoginRoot>();
            }
            finally
            {
                FB.SetLoggedInForTest(null, null);
            }
        }

        [Fact]
        public void NotificationTogglesAreSavedAndTheProvidersRefreshed()
        {
            Game.Boot();
            Game.Await<LoginRoot>();
            var settings = OpenSettings();
            Game.Click(settings.AdvancedTabButton);
            var advanced = settings.AdvancedPanel;
            Assert.True(advanced.RetentionNotificationToggle.Toggle.isOn);
            // Retention starts enabled, so a pause and resume should log its schedule.
            Assert.Contains("notification.retention", NotificationsScheduledInTheBackground());

            advanced.EnergyRefillNotificationToggle.Toggle.isOn = false;
            advanced.UpgradeFinishedNotificationToggle.Toggle.isOn = false;
            advanced.CoinsNotificationToggle.Toggle.isOn = false;
            advanced.RetentionNotificationToggle.Toggle.isOn = false;
            // With all four toggles off, nothing should be scheduled. This is checked before any
            // save, so the toggles are expected to reach the providers at once.
            Assert.DoesNotContain("schedule notification", NotificationsScheduledInTheBackground());

            var saved = Game.Get<IGameStateService>().ForceSaveGameState();
            Game.Until(() => saved.IsCompleted, 30f, "save");
            Game.Boot(true);
            Game.Await<LoginRoot>();
            // Only two of the four switched-off settings are read back after the reboot.
            Assert.False(Game.Get<SettingsStateService>().GetRetentionNotificationEnabled());
            Assert.False(Game.Get<SettingsStateService>().GetEnergyRefillNotificationEnabled());
        }

        /// <summary>
        /// The device's language shows from the start, in the funnel's captions too, the one chosen
        /// in the settings after the reload.
        /// </summary>
        [Theory]
        [InlineData(SystemLanguage.Danish, "Spil", "For længe siden...", AlsanorSystemLanguage.French, "Recharger")]
        [InlineData(SystemLanguage.French, "Jouer", "Il y a bien longtemps...", AlsanorSystemLanguage.Danish, "Genindlæs")]
        public void AChosenLanguageIsSavedAndTheGameReloadsInIt(SystemLanguage device, string play, string firstCaption, AlsanorSystemLanguage chosen, string hardReload)
        {
            // Set before booting so that the first boot takes its language from the device.
            Application.systemLanguage = device;
            Game.Boot();
            Game.Click(Game.Await<LoginRoot>().PlayButton);
            var dialogue = Game.Await<DialogueUIRoot>();
            Game.Until(() => dialogue.gameObject.activeInHierarchy, 60f, "first caption");
            Assert.Equal(firstCaption, dialogue.LineText.text);
            Game.Click(dialogue.ContinueButton);
            Assert.Equal(1, Game.Get<FunnelCaptionsController>().CurrentCaptionIndex);

            Game.Boot();
            var login = Game.Await<LoginRoot>();
            // The cast and equality compare numeric values, so this relies on the two enums
            // sharing values for Danish and French.
            Assert.Equal((AlsanorSystemLanguage) device, Game.Get<LocalisationService>().CurrentLanguage);
            Assert.Equal(play, login.PlayButtonText.text);
            var settings = OpenSettings();
            Game.Click(settings.AdvancedTabButton);
            Game.Click(settings.AdvancedPanel.LanguageSelectionButton);
            var languages = Game.Await<LanguageSelectionPopupRoot>();
            // One second of engine loop lets the popup fill its list of language views before they
            // are searched.
            EngineLoop.Run(1f);
            // Single throws unless exactly one view shows the chosen language's enum name.
            var language = languages.Content.GetComponentsInChildren<LanguageView>().Single(view => view.Text.text == chosen.ToString());
            Game.Click(language.Button);
            Game.Click(languages.ConfirmButton);

            // Unity makes a destroyed object compare equal to null, so the old login root turning
            // null signals the reload.
            Game.Until(() => login == null, 30f, "reload");
            Game.Await<LoginRoot>();
            Assert.Equal(chosen, Game.Get<LocalisationService>().CurrentLanguage);
            // The choice is persisted as an ISO code, not as the enum value.
            Assert.Equal(chosen.ToIsoCode(), Game.Get<SettingsStateService>().GetUserLanguageIsoCode());
            Assert.Equal(hardReload, Game.Get<LocalisationService>().GetText("popup.settings.hard_reload_button"));
        }

        [Fact]
        public void DebugPanelResetsTheUserAndHardReloads()
        {
            Game.Boot();
            var login = Game.Await<LoginRoot>();
            var settings = OpenSettings();
            Game.Click(settings.AdvancedTabButton);
            // Retention is switched off and saved first, so that seeing it enabled after the reset
            // shows the saved settings were discarded.
            settings.AdvancedPanel.RetentionNotificationToggle.Toggle.isOn = false;
            var saved = Game.Get<IGameStateService>().ForceSaveGameState();
            Game.Until(() => saved.IsCompleted, 30f, "save");
            Game.Click(settings.DebugTabButton);
            Game.Click(settings.DebugPanel.ResetUserButton);
            Game.Until(() => login == null, 30f, "reset and reload");
            login = Game.Await<LoginRoot>();
            Assert.True(Game.Get<SettingsStateService>().GetRetentionNotificationEnabled());

            settings = OpenSettings();
            Game.Click(settings.DebugTabButton);
            Game.Click(settings.DebugPanel.HardReloadButton);
            Game.Until(() => login == null, 30f, "hard reload");
            Game.Await<LoginRoot>();
        }

        /// <summary>
        /// The game's log of sending it to the background and back.
        /// </summary>
        private static string NotificationsScheduledInTheBackground()
        {
            string log = "";
            Application.LogCallback listen = (message, trace, type) => log += message + "\n";
            Application.logMessageReceived += listen;
            // Pause and resume are simulated by sending the lifecycle messages to the object named
            // LifeCycle, which must exist in the loaded scenes.
            var lifeCycle = GameObject.Find("LifeCycle");
            lifeCycle.SendMessage("OnApplicationPause", true);
            lifeCycle.SendMessage("OnApplicationPause", false);
            Application.logMessageReceived -= listen;
            return log;
        }

        /// <summary>
        /// Opens the settings popup the way the island's settings button does.
        /// </summary>
        private static SettingsRoot OpenSettings()
        {
            // Additive loading keeps the login scene in place beneath the popup, so the tests can
            // treat the login root's destruction as the sign of a reload.
            Game.Get<PopupLoader>().Load<SettingsRoot, SettingsController>(LoadSceneMode.Additive, true,
                controller => controller.Init(null));
            var root = Game.Await<SettingsRoot>();
            // The basic tab is the one shown when the popup opens, so its activity marks the popup
            // as ready.
            Game.Until(() => root.BasicPanel.gameObject.activeInHierarchy, 10f, "settings");
            // The tabs answer once the popup has opened.
            EngineLoop.Run(1f);
            return root;
        }
    }
}
