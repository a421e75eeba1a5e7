/*
 * Runs the campaign selection screen. Each time it is shown, it builds one button per campaign
 * from a prefab. Hovering a button fills the middle panel with that campaign's name, image and
 * description. Clicking an unlocked campaign moves on to the mission selection sub-screen.
 * Clicking a locked campaign opens the DLC overlay for it. While enabled, the screen listens for
 * DLC-installed purchase messages and rebuilds the list when one arrives while it is fully shown.
 */
using Game.Model;
using System.Collections.Generic;
using EvteLio.Helpers;
using Game.Model.DLC;
using GarroTix.Core;
using UnityEngine;

namespace EvteLio.SpaceHulk.GUI {
    public class SelectCampaign : GUIScreen, IMessageSubscriber {
        [SerializeField]
        private CampaignScreen campaignScreen;
        [SerializeField]
        private GUIScreen selectMissionScreen;
        [SerializeField]
        private UILabel campaignName;
        [SerializeField]
        private UILabel campaignDescription;
        [SerializeField]
        private UITexture campaignImage;
        [SerializeField]
        private GameObject middlePanel;
        /// <summary>
        /// Fetched from ScreenReferences in OnAwake, then hidden whenever campaign info is shown or
        /// this screen hides, so the two panels don't overlap.
        /// </summary>
        private ShopItemScreen shopItemScreen;
        /// <summary>
        /// Found by child path in OnAwake. The Show/Hide/Init button helpers search here, while
        /// UpdateList builds its buttons under campaignListPanel.
        /// </summary>
        private Transform campaignList;
        [SerializeField]
        private UIGrid campaignListPanel;
        [SerializeField]
        private GameObject campaignButtonPrefab;
        public UIButtonKeys SelectMissionButton;
        public GoBack PsCircle;

        private MenuButton currentSelectedButton;
        protected override void OnAwake() {
            campaignList = transform.Find("RightPanel/CampaignList");
            shopItemScreen = ScreenReferences.Instance.ShopItemScreen;
        }

        void Start() {
            // The info panel stays hidden until a campaign button is hovered.
            middlePanel.SetActive(false);
        }

        void OnEnable() {
            // Only DLCInstalled messages are requested; OnMessage rebuilds the list on them.
            MessageBroker.Instance.AddSubscriber(CombatViewQueues.PurchaseQueue, this, new List<int> { (int)PurchaseMessages.DLCInstalled });
        }

        void OnDisable() {
            MessageBroker.Instance.RemoveSubscriber(this);
        }

        void ShowCampaignButton(string name) {
            // The child is looked up as name plus "Button", so "Foo" finds "FooButton". A missing
            // child makes Find return null, and GetComponent then throws.
            var campaignButton = campaignList.Find(name + "Button").GetComponent<MenuButton>();
            campaignButton.State = MenuButton.ButtonState.Active;
        }

        void HideCampaignButton(string name) {
            var campaignButton = campaignList.Find(name + "Button").GetComponent<MenuButton>();
            campaignButton.State = MenuButton.ButtonState.Inactive;
        }

        void ShowCampaignInfo(string campaignKey, bool isOpen) {
            // The shop item screen is closed first so it doesn't cover the campaign details.
            if (shopItemScreen.gameObject.activeSelf) {
                shopItemScreen.Hide();
            }

            var campaign = MissionController.Instance.GetCampaign(campaignKey);
            campaignName.text = campaign.LocalizedCampaignName;
            // The texture path is built from the campaign's TextureKey. If no such resource loads
            // as a Texture2D, the cast gives null.
            campaignImage.mainTexture = Resources.Load("Levels/Textures/CampaignImage_" + campaign.TextureKey) as Texture2D;
            campaignDescription.text = campaign.LocalizedCampaignDescription;

            IngameGUIManager.SetActive(middlePanel, true);
        }

        void InitButtons() {
            var buttons = campaignList.GetComponentsInChildren<MenuButton>();
            foreach (var button in buttons) {
                button.ShowButtonImage = false;
            }
        }

        void SetButtonInfo(MenuButton button, string name, string text, string parameter, bool isUnlocked, bool isDownloaded) {
            button.name = name;
            button.Text = text;

            // Both events carry the campaign key as parameter and are sent to this object by
            // method name. The strings must match OnButtonClicked and OnButtonHover below.
            button.onReleasedEventHandler.Parameter = parameter;
            button.onReleasedEventHandler.Target = gameObject;
            button.onReleasedEventHandler.IncludeParameter = true;
            button.onReleasedEventHandler.FunctionName = "OnButtonClicked";

            button.onHoverEventHandler.Parameter = parameter;
            button.onHoverEventHandler.Target = gameObject;
            button.onHoverEventHandler.IncludeParameter = true;
            button.onHoverEventHandler.FunctionName = "OnButtonHover";

            // move lock or flag to button icon
            button.ButtonImage = button.Icon;
            button.Icon = null;
            // The moved image is shifted 40 units left of its prefab position.
            Vector3 pos = button.ButtonImage.transform.localPosition;
            pos.x -= 40;
            button.ButtonImage.transform.localPosition = pos;

            // Unlocked but not downloaded shows a Download sprite. Locked keeps the moved icon.
            // Unlocked and downloaded shows no image at all.
            if (isUnlocked && !isDownloaded) {
                button.ButtonImage.spriteName = "Download";
            }

            button.ShowButtonImage = !isUnlocked || !isDownloaded;
        }

        void UpdateList() {
            var campaignDictionary = MissionController.Instance.Campaigns;

            // Old buttons are destroyed first, so repeated Show calls or DLC messages don't stack
            // duplicates.
            TransformHelper.DestroyAllChildren(campaignListPanel.transform, true);

            // Names get a descending number prefix: the first campaign is "999_Key", the next
            // "998_Key", and so on.
            var i = 999;

            foreach (var campaign in campaignDictionary.Values) {
                // Because && binds tighter than ||, network mode skips campaigns without
                // Multiplayer, and "HarbingerOfTorment" is skipped in every mode.
                if (campaignScreen.IsNetworkMode && !campaign.Multiplayer || campaign.CampaignKey == "HarbingerOfTorment") {
                    continue;
                }

                var isUnlocked = MissionController.Instance.IsCampaignUnlocked(campaign.CampaignKey);
                var isDownloaded = MissionController.Instance.IsCampaignDownloaded(campaign.CampaignKey);
                var button = NGUITools.AddChild(campaignListPanel.gameObject, campaignButtonPrefab).GetComponent<MenuButton>();
                var gamepadController = GamepadController.Instance;
                SetButtonInfo(button, i + "_" + campaign.CampaignKey, campaign.LocalizedCampaignName.ToUpper(), campaign.CampaignKey, isUnlocked, isDownloaded);
                i--;
            }

            if (campaignScreen.IsNetworkMode) {
                var button = NGUITools.AddChild(campaignListPanel.gameObject, campaignButtonPrefab).GetComponent<MenuButton>();
                // In network mode, a random-mission button is added with parameter "?". It is
                // passed as unlocked and downloaded, so it shows no image.
                SetButtonInfo(button, i + "_AnyButton", Localizer.GetText("MENU_TEXT_CAMPAIGN_SELECT_CAMPAIGN_RANDOMMISSION"), "?", true, true);
                i--;
            }

            campaignListPanel.repositionNow = true;

            FocusToMeOnBack lastScript = null;
            UIButtonKeys lastButtonKeys = null;

            UIButtonKeys[] buttons = (campaignListPanel.gameObject).GetComponentsInChildren<UIButtonKeys>();

            // Links the buttons into a vertical chain for gamepad navigation. For buttons A, B, C:
            // A down goes to B, B up goes to A, B down goes to C, C up goes to B. Only the first
            // button starts selected.
            foreach (var button in buttons) {

                if (lastButtonKeys != null) {
                    lastButtonKeys.selectOnDown = button;
                    button.selectOnUp = lastButtonKeys;
                } else {
                    button.startsSelected = true;
                }

                // Each rebuilt button is new, so each gets one FocusToMeOnBack wired to PsCircle.
                lastScript = button.gameObject.AddComponent<FocusToMeOnBack>();
                lastScript.PsCircle = PsCircle;
                lastScript.pressBackWhenBackToMe = true;
                lastButtonKeys = button;
            }
        }

        public override void Show() {
            base.Show();

            // In network mode the info panel is hidden again on every Show until a button is
            // hovered.
            if (campaignScreen.IsNetworkMode) {
                middlePanel.SetActive(false);
            }

            UpdateList();
        }

        void OnButtonHover(ForwardEvent.SenderParameters parameters) {
            // The random-mission button has no campaign data, so hovering it just hides the panel.
            if (parameters.Parameter == "?") {
                middlePanel.SetActive(false);
            } else {
                ShowCampaignInfo(parameters.Parameter, MissionController.Instance.IsCampaignUnlocked(parameters.Parameter));
            }
        }

        void OnButtonClicked(ForwardEvent.SenderParameters parameters) {
            if (MissionController.Instance.IsCampaignUnlocked(parameters.Parameter)) {
                // A new GUI state is created before hiding and switching. The mission screen then
                // receives the campaign key through SetCampaign.
                GUIScreenManager.Instance.CreateNewState();
                Hide();
                campaignScreen.SwitchSubScreen(selectMissionScreen);
                selectMissionScreen.SendMessage("SetCampaign", parameters.Parameter);

            } else {
                var campaign = MissionController.Instance.GetCampaign(parameters.Parameter);
                // A DlcId of 0 is treated as not configured: the error is logged and no overlay is
                // opened.
                if (campaign.DlcId == 0) {
                    Debug.LogError("Steam DLC id is not specified for campaign: " + campaign.CampaignId);
                    return;
                }
                DLCSystem.Instance.CallDLCOverlay(campaign.DlcId);
            }
        }

        protected override void OnHideHandler() {
            base.OnHideHandler();
            // The shop item screen is closed along with this screen.
            if (shopItemScreen.gameObject.activeSelf) {
                shopItemScreen.Hide();
            }
        }

        public void OnMessage(string queueName, Message message) {
            // Messages are ignored unless the screen is fully in; the next Show rebuilds the list
            // anyway.
            if (this.State != ScreenStates.In) {
                return;
            }

            switch (queueName) {
                case CombatViewQueues.PurchaseQueue:
                    if (message.Is(PurchaseMessages.DLCInstalled)) {
                        UpdateList();
                    }
                    break;
            }
        }
    }
}
