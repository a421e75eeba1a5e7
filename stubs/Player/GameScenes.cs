// Stand-in for the engine's scene file of the game scene (Scenes.Game): the mission's managers,
// cameras and in-game GUI, wired as the scene holds them.
using EvteLio.SpaceHulk.CameraSystem;
using EvteLio.SpaceHulk.GUI;
using GarroTix.NetworkedCombatSystem.Model;
using UnityEngine;
using Button = EvteLio.SpaceHulk.GUI.Button;

namespace Player
{
    public static class GameScenes
    {
        [Scene(Scenes.Game)]
        static void Game()
        {
            GameObject managers = Host.Root("Managers");
            Host.Child<SceneManager>(managers, "SceneManager").IsInGame = true;
            Host.Child<GameManager>(managers, "GameManager").lurkZonePrefab = LurkZonePrefab();
            Host.Child<EventManager>(managers, "EventManager");
            ViewManager views = Host.Child<ViewManager>(managers, "ViewManager");
            views.entryObjectPrefab = EntryPrefab();
            views.tileInfoView = Host.Child<TileInfoView>(views.gameObject, "TileInfo");
            views.tileInfoView.gameObject.SetActive(false);
            GameObject bolt = Host.Prefab("LightningBolt");
            bolt.AddComponent<LigthningBolt>();
            views.lightingBoltPrefab = Host.Asset(bolt);
            views.psychicStormPrefab = Host.Asset(Host.Prefab("PsychicStormFX"));
            AlienPrefab(UnitSHID.Genestealer);
            AlienPrefab(UnitSHID.Broodlord);
            Host.Child<Light>(managers, "AmbientLight").gameObject.AddComponent<AmbientManager>();
            Host.Child<EffectsManager>(managers, "EffectsManager");
            Host.Child<InputManager>(managers, "InputManager");
            Host.Child<HideRendererManager>(managers, "HideRendererManager");
            Host.Child<AudioHandler>(managers, "AudioHandler");
            Host.Child<MusicHandler>(managers, "MusicHandler");
            Host.Child<VoiceOverAudioManager>(managers, "VoiceOverAudioManager");

            CameraManager cameras = Cameras();

            GameObject gui = Host.Root("_GUI");
            UIRoot uiRoot = gui.AddComponent<UIRoot>();
            Camera uiCamera = Host.Child<Camera>(gui, "Camera");
            UICamera uiCam = uiCamera.gameObject.AddComponent<UICamera>();
            GUIAudio audio = gui.AddComponent<GUIAudio>();
            audio.HoverSound = Clip("Hover");
            audio.ClickSound = Clip("Click");
            audio.MovementSelect = Clip("MovementSelect");
            audio.MovementConfirm = Clip("MovementConfirm");
            gui.AddComponent<GUIGlobalColorManager>();

            IngameGUIManager manager = gui.AddComponent<IngameGUIManager>();
            manager.UIRoot = uiRoot;
            Host.Set(manager, "uiCam", uiCam);
            Host.Set(manager, "hotKeysPanel", Host.Child<UIPanel>(gui, "HotKeys"));
            Host.Set(manager, "fader", Fader(gui));
            GameObject anchors = Host.Child(gui, "Anchors");
            manager.BottomLeftAnchor = Host.Child(anchors, "BottomLeft");
            manager.BottomRightAnchor = Host.Child(anchors, "BottomRight");
            Host.Set(manager, "commonOverviewView", Host.Child(anchors, "CommonOverview"));
            Host.Set(manager, "strategicGUI", Host.Child(anchors, "StrategicGUI"));

            WorldspacePrefabs(manager);
            IngameMenu menu = IngameMenu(gui);
            manager.IngameMenu = menu;
            manager.toolsPanel = ToolsPanel(manager.BottomRightAnchor, menu);
            manager.toolsPanel.Back = Host.Child<GoBack>(gui, "GoBack");
            BattleLog(anchors, menu);
            ObjectivesList objectives = Host.Child<ObjectivesList>(anchors, "ObjectivesList");
            objectives.gameObject.AddComponent<UIPanel>();
            Host.Set(objectives, "paragraphText", Host.Child<UILabel>(objectives.gameObject, "Text"));
            manager.gameNotification = Notification(gui, manager);

            GameObject f1 = Host.Child(manager.BottomLeftAnchor, "Faction1");
            manager.faction1Elements.Root = f1;
            manager.faction1Elements.Overview = Host.Child(f1, "Overview");
            manager.faction1Elements.SquadPanel = SquadPanel(f1);
            manager.faction1Elements.UnitPanel = UnitPanel(f1, manager.faction1Elements.SquadPanel);
            Host.Set(manager.faction1Elements.SquadPanel, "unitPanel", manager.faction1Elements.UnitPanel);
            Host.Set(manager.faction1Elements.UnitPanel, "povPanel", POVPanel(Host.Child(anchors, "TopMiddle"), cameras.POVCamera));
            manager.faction1Elements.DeployPanel = DeployPanel(f1, "DeployPanel", "ConfirmButtonClicked");

            GameObject f2 = Host.Child(manager.BottomLeftAnchor, "Faction2");
            manager.faction2Elements.Root = f2;
            manager.faction2Elements.Overview = Host.Child(f2, "Overview");
            manager.faction2Elements.CurrentUnitPanel = CurrentUnitPanel(f2);
            manager.faction2Elements.UnitsPanel = UnitsPanel(f2, manager.faction2Elements.CurrentUnitPanel);
            manager.faction2Elements.DeployPanel = DeployPanel(f2, "GSDeployPanel", "ConfirmButtonClicked");
            manager.faction2Elements.RevealPanel = DeployPanel(f2, "RevealPanel", "RevealButtonClicked");

            Host.Child<NotificationManager>(gui, "NotificationManager");
            CursorHint hint = Host.Child<CursorHint>(gui, "CursorHint");
            Host.Set(hint, "uiPanel", hint.gameObject.AddComponent<UIPanel>());
            Host.Set(hint, "uiLabel", Host.Child<UILabel>(hint.gameObject, "Label"));
            GameObject globalNote = Host.Child(gui, "GlobalNotification");
            GlobalNotification global = globalNote.AddComponent<GlobalNotification>();
            Host.Set(global, "panel", globalNote.AddComponent<UIPanel>());
            Host.Set(global, "backSprite", Host.Child<UISprite>(globalNote, "Back"));
            Host.Set(global, "headingLabel", Host.Child<UILabel>(globalNote, "Heading"));
            Host.Set(global, "subHeadingLabel", Host.Child<UILabel>(globalNote, "SubHeading"));
            Host.Set(global, "descriptionLabel", Host.Child<UILabel>(globalNote, "Description"));
            Host.Set(global, "iconTexture", Host.Child<UISprite>(globalNote, "Icon"));
            Host.Set(global, "typeIconSprite", Host.Child<UISprite>(globalNote, "TypeIcon"));
            GameObject capture = Host.Child(gui, "CaptureMouseEvents");
            capture.AddComponent<BoxCollider>();
            Host.Set(capture.AddComponent<CaptureMouseEvents>(), "tint", Host.Child<UITweener>(capture, "Tint"));
            Host.Set(manager, "debriefingPanel", Debriefing(gui));
            RerollPanel reroll = Host.Child<RerollPanel>(gui, "RerollPanel");
            reroll.cpLabel = Host.Child<UILabel>(reroll.gameObject, "cpLabel");
            Btn<Button>(reroll.gameObject, "rerollBtn", reroll.gameObject, "onButtonClicked");
            Btn<Button>(reroll.gameObject, "cancelBtn", reroll.gameObject, "onButtonClicked");
            reroll.gameObject.SetActive(false);
        }

        static AudioClip Clip(string name)
        {
            // Unity's AudioClip has no public constructor and a read-only length, and a real clip
            // comes from an asset or AudioClip.Create. Here an empty clip is built directly, given
            // its name, and set to half a second.
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.length = 0.5f;
            return clip;
        }

        static GameObject LurkZonePrefab()
        {
            GameObject prefab = Host.Prefab("LurkZone");
            LurkZoneObject zone = prefab.AddComponent<LurkZoneObject>();
            Host.Set(zone, "indicatorPosition", Host.Child(prefab, "Indicator").transform);
            zone.radarBlip = Host.Asset(Host.Prefab("RadarBlip"));
            return Host.Asset(prefab);
        }

        static GameObject EntryPrefab()
        {
            GameObject prefab = Host.Prefab("LurkEntry");
            GenestealerEntry entry = prefab.AddComponent<GenestealerEntry>();
            entry.selection = Host.Child(prefab, "Selection");
            entry.selection.SetActive(false);
            entry.placeSelection = Host.Child(prefab, "PlaceSelection");
            entry.placeSelection.SetActive(false);
            return Host.Asset(prefab);
        }

        /// <summary>
        /// An alien's view as UnitManager loads it ("Units/&lt;SHID&gt;"): the bodies and effects its
        /// hit handler swaps in when it dies.
        /// </summary>
        static void AlienPrefab(UnitSHID shid)
        {
            GameObject prefab = Host.Prefab(shid.ToString());
            GenestealerHitHandler hit = prefab.AddComponent<GenestealerHitHandler>();
            hit.normalBody = Host.Child(prefab, "Body");
            hit.noUpperBody = Host.Child(prefab, "NoUpperBody");
            hit.noUpperBody.AddComponent<Animation>();
            hit.noUpperBody.SetActive(false);
            hit.genestealerBloodImpactFXPrefab = Host.Asset(Host.Prefab("BloodImpactFX"));
            hit.genestealerHeadExplodeFXPrefab = Host.Asset(Host.Prefab("HeadExplodeFX"));
            hit.explosionPrefab = Host.Asset(Host.Prefab("ExplosionFX"));
            hit.fullExplosionPrefab = Host.Asset(Host.Prefab("FullExplosionFX"));
            hit.powerHitImpactPrefab = Host.Asset(Host.Prefab("PowerHitFX"));
            hit.gsRangedDeathSounds = new System.Collections.Generic.List<AudioClip>();
            hit.gsFlamerDeathSounds = new System.Collections.Generic.List<AudioClip>();
            hit.gsMeleeDeathSounds = new System.Collections.Generic.List<AudioClip>();
            // Unity's Resources cannot add assets at run time; it only loads what the build ships
            // under a Resources folder. Here the prefab is registered so that
            // Resources.Load("Units/" + SHID) in UnitManager.GetInstance finds it.
            Resources.AddAsset("Units/" + shid, prefab, true);
        }

        /// <summary>
        /// The HUD items that follow a point of the board: an icon with a label, and a tile's cost.
        /// </summary>
        static void WorldspacePrefabs(IngameGUIManager manager)
        {
            GameObject icon = Host.Prefab("WorldPosition");
            GUIFromWorldspace item = icon.AddComponent<GUIFromWorldspace>();
            item.sprite = Host.Child<UISprite>(icon, "Sprite");
            item.label = Host.Child<UILabel>(icon, "Label");
            manager.worldPositionPrefab = Host.Asset(icon);

            GameObject cost = Host.Prefab("TileCost");
            cost.AddComponent<UIPanel>();
            GUIFromWorldspaceCost costItem = cost.AddComponent<GUIFromWorldspaceCost>();
            costItem.sprite = Host.Child<UISprite>(cost, "Sprite");
            costItem.label = Host.Child<UILabel>(cost, "Label");
            costItem.apLabel = Host.Child<UILabel>(cost, "AP");
            costItem.cpLabel = Host.Child<UILabel>(cost, "CP");
            costItem.iconSprite = Host.Child<UISprite>(cost, "Icon");
            manager.tileCostPrefab = Host.Asset(cost);
        }

        static CameraManager Cameras()
        {
            GameObject root = Host.Root("Cameras");
            CameraManager manager = root.AddComponent<CameraManager>();

            GameObject overviewContainer = Host.Child(root, "OverviewContainer");
            GameObject overview = Host.Child(overviewContainer, "OverviewCamera");
            overview.AddComponent<Camera>();
            Clips(overview.AddComponent<Animation>(), "OverviewZoom");
            // Above and behind the rig, aimed at it, where the zoom's art (not shipped) holds the camera.
            overview.transform.localPosition = new Vector3(0f, 16f, -10f);
            overview.transform.localRotation = Quaternion.Euler(58f, 0f, 0f);
            manager.OverviewCamera = overview.AddComponent<OverviewCamera>();
            manager.OverviewCamera.Container = overviewContainer.transform;

            GameObject strategicContainer = Host.Child(root, "StrategicContainer");
            GameObject strategic = Host.Child(strategicContainer, "StrategicCamera");
            strategic.AddComponent<Camera>();
            manager.StrategicCamera = strategic.AddComponent<StrategicCamera>();
            manager.StrategicCamera.Container = strategicContainer.transform;

            GameObject actionContainer = Host.Child(root, "ActionContainer");
            GameObject action = Host.Child(actionContainer, "ActionCamera");
            action.AddComponent<Camera>();
            Animation shots = action.AddComponent<Animation>();
            foreach (string side in new[] { "Left", "Right" })
                Clips(shots, side + "_00_JamSource", side + "_00_KillCDSource", side + "_00_KillCSource", side + "_01_KillCSource",
                    side + "_00a_ACSource", side + "_00b_ACTarget", side + "_00a_AC_OWSource", side + "_00b_AC_OWTarget",
                    side + "_00a_HFSource", side + "_00b_HFSource", side + "_00a_GSDeathTarget", side + "_00a_KillMSource",
                    side + "_00b_KillMTarget", side + "_01a_KillMSource", side + "_01b_KillMTarget", side + "_02a_KillMSource",
                    side + "_02b_KillMTarget", side + "_03a_KillMSource", side + "_03b_KillMTarget");
            manager.ActionCamera = action.AddComponent<ActionCamera>();
            manager.ActionCamera.Container = actionContainer.transform;

            GameObject pov = Host.Child(root, "POVCamera");
            pov.AddComponent<Camera>();
            manager.POVCamera = pov.AddComponent<POVCamera>();
            return manager;
        }

        /// <summary>
        /// Named clips of one second on the animation.
        /// </summary>
        internal static void Clips(Animation animation, params string[] names)
        {
            // Unity's AnimationClip has only a parameterless constructor, and its length is
            // read-only, taken from its curves. Here each clip is created with a name and a fixed
            // one-second length and has no curves.
            foreach (string name in names)
                animation.AddClip(new AnimationClip(name, 1f), name);
        }

        static GameObject Fader(GameObject gui)
        {
            // The fades play on the GUI manager's own object, where their end event is handled.
            GameObject fader = Host.Child(gui, "Fader");
            fader.AddComponent<MeshRenderer>();
            Clips(gui.AddComponent<Animation>(), "FadeIn", "FadeOut");
            return fader;
        }

        /// <summary>
        /// A widget button: its icon, a collider for clicks, and the release forwarded by name to
        /// the handler.
        /// </summary>
        static T Btn<T>(GameObject parent, string name, GameObject target, string handler) where T : Button
        {
            GameObject go = Host.Child(parent, name);
            go.AddComponent<BoxCollider>();
            Host.Set(go.AddComponent<T>(), "icon", Host.Child<UISprite>(go, "icon"));
            T button = go.GetComponent<T>();
            button.onReleased.Target = target;
            button.onReleased.FunctionName = handler;
            return button;
        }

        static LargeButton Large(GameObject parent, string name, GameObject target, string handler, string parameter = null)
        {
            GameObject go = Host.Child(parent, name);
            go.AddComponent<BoxCollider>();
            LargeButton button = go.AddComponent<LargeButton>();
            Host.Set(button, "icon", Host.Child<UISprite>(go, "icon"));
            Host.Set(button, "hilight", Host.Child<UISprite>(go, "hilight"));
            Host.Set(button, "label", Host.Child<UILabel>(go, "label"));
            ForwardEvent released = new ForwardEvent();
            released.Target = target;
            released.FunctionName = handler;
            released.IncludeParameter = parameter != null;
            released.Parameter = parameter ?? string.Empty;
            Host.Set(button, "onReleased", released);
            return button;
        }

        static PrevNextButtons PrevNext(GameObject panel, string previous, string next)
        {
            GameObject go = Host.Child(panel, "PrevNext");
            PrevNextButtons buttons = go.AddComponent<PrevNextButtons>();
            Host.Set(buttons, "previousButton", Btn<Button>(go, "Prev", go, "OnButtonClicked"));
            Host.Set(buttons, "nextButton", Btn<Button>(go, "Next", go, "OnButtonClicked"));
            ForwardEvent onPrevious = new ForwardEvent();
            onPrevious.Target = panel;
            onPrevious.FunctionName = previous;
            ForwardEvent onNext = new ForwardEvent();
            onNext.Target = panel;
            onNext.FunctionName = next;
            Host.Set(buttons, "onPreviousClick", onPrevious);
            Host.Set(buttons, "onNextClick", onNext);
            return buttons;
        }

        /// <summary>
        /// A row of point sprites (action or command points) that can blink to preview a cost.
        /// </summary>
        static UISprite[] Sprites(GameObject parent, string name, int count)
        {
            UISprite[] sprites = new UISprite[count];
            for (int i = 0; i < count; i++)
            {
                sprites[i] = Host.Child<UISprite>(parent, name + i);
                sprites[i].gameObject.AddComponent<BlinkSprite>();
            }
            return sprites;
        }

        static ToolsPanel ToolsPanel(GameObject anchor, IngameMenu menu)
        {
            GameObject go = Host.Child(anchor, "ToolsPanel");
            go.AddComponent<UIPanel>();
            ToolsPanel panel = go.AddComponent<ToolsPanel>();
            GameObject container = Host.Child(go, "Buttons");
            Host.Set(panel, "buttonContainer", container.transform);
            panel.optionsButton = Btn<Button>(container, "OptionsButton", go, "onButtonClicked");
            panel.strategicViewButton = Btn<Button>(container, "StrategicViewButton", go, "onButtonClicked");
            Hotkeys keys = panel.strategicViewButton.gameObject.AddComponent<Hotkeys>();
            Host.Set(keys, "hotkeys", new[] { panel.strategicViewButton.HotkeyCombo });
            Host.Set(keys, "onKeyPressed", Forward(go, "onButtonClicked"));
            panel.undoButton = Btn<Button>(container, "UndoButton", go, "onButtonClicked");
            panel.helpButton = Btn<Button>(container, "HelpButton", go, "OnHelpButtonDown");
            Host.Set(panel, "rotateLeft", Btn<Button>(container, "TurnLeft", go, "onButtonClicked"));
            Host.Set(panel, "rotateRight", Btn<Button>(container, "TurnRight", go, "onButtonClicked"));
            Host.Set(panel, "revealNumbersButton", Btn<Button>(container, "RevealNumbersButton", go, "onButtonClicked"));
            Btn<Button>(container, "ToogleBattleLog", go, "onButtonClicked");
            panel.endTurnButton = Large(go, "EndTurnButton", go, "onButtonClicked");
            Host.Set(panel, "optionsPanel", menu);
            Host.Set(panel, "timerLabel", Host.Child<UILabel>(go, "Timer"));
            Host.Set(panel, "pauseSprite", Host.Child<UISprite>(go, "Pause"));
            return panel;
        }

        /// <summary>
        /// The shoulder (POV) camera's window: switching the camera with it, C for the big view,
        /// its help button; built hidden, the unit panel shows it as the settings say.
        /// </summary>
        static UIPanel POVPanel(GameObject anchor, POVCamera camera)
        {
            GameObject go = Host.Child(anchor, "POVPanel");
            go.AddComponent<POVCamSwitcher>();
            POVCameraFullscreen fullscreen = go.AddComponent<POVCameraFullscreen>();
            fullscreen.renderTex = new RenderTexture(512, 512, 16);
            fullscreen.hudElement = Host.Child<UITexture>(go, "POVView").gameObject;
            fullscreen.hudElement.AddComponent<NGUISetRenderQueue>();
            GameObject frame = Host.Child(go, "POVFrame");
            Host.Set(camera, "povGUIPanel", frame);
            Btn<Button>(frame, "POVHelpButton", go, "OnHelpClicked");
            go.SetActive(false);
            return go.AddComponent<UIPanel>();
        }

        static void BattleLog(GameObject anchors, IngameMenu menu)
        {
            GameObject go = Host.Child(anchors, "BattleLog");
            go.AddComponent<UIPanel>();
            BattleLogPanel log = go.AddComponent<BattleLogPanel>();
            ScrollView scroll = Host.Child<ScrollView>(go, "ScrollView");
            // The newest line at the bottom, Up for older ones.
            scroll.ReverseList = true;
            UILabel text = Host.Child<UILabel>(scroll.gameObject, "Log");
            // A label's scale is its text size, as the widget library sets it (18-pixel text).
            text.transform.localScale = new Vector3(18f, 18f, 1f);
            Host.Set(scroll, "uiLabel", text);
            Host.Set(scroll, "upButton", Btn<Button>(scroll.gameObject, "UpButton", scroll.gameObject, "OnButtonClicked"));
            Host.Set(scroll, "downButton", Btn<Button>(scroll.gameObject, "DownButton", scroll.gameObject, "OnButtonClicked"));
            Host.Set(log, "scrollView", scroll);
            Host.Set(log, "optionsPanel", menu);
        }

        static GameNotification Notification(GameObject gui, IngameGUIManager manager)
        {
            GameObject go = Host.Child(gui, "GameNotification");
            GameNotification notification = go.AddComponent<GameNotification>();
            Host.Set(notification, "panel", go.AddComponent<UIPanel>());
            Host.Set(notification, "backSprite", Host.Child<UISprite>(go, "Back"));
            Host.Set(notification, "headingLabel", Host.Child<UILabel>(go, "Heading"));
            Host.Set(notification, "descriptionLabel", Host.Child<UILabel>(go, "Description"));
            Host.Set(notification, "pressAnyKeyLabel", Host.Child<UILabel>(go, "PressAnyKey"));
            manager.YesConfirmButton = Btn<Button>(go, "YesButton", go, "OnButtonClicked").gameObject;
            Host.Set(notification, "continueButton", manager.YesConfirmButton.transform);
            Button no = Btn<Button>(go, "NoButton", go, "OnButtonClicked");
            Host.Set(notification, "cancelButton", no.transform);
            // The pad answers with Cross and Circle.
            Button yes = manager.YesConfirmButton.GetComponent<Button>();
            yes.useGamePadButton = no.useGamePadButton = true;
            yes.HotkeyGamePadButton = Controls.Button.Cross;
            no.HotkeyGamePadButton = Controls.Button.Circle;
            go.SetActive(false);
            return notification;
        }

        static SquadPanel SquadPanel(GameObject faction)
        {
            GameObject go = Host.Child(faction, "SquadPanel");
            go.AddComponent<UIPanel>();
            SquadPanel panel = go.AddComponent<SquadPanel>();
            GameObject container = Host.Child(go, "Units");
            Host.Set(panel, "buttonContainer", container.transform);
            panel.commandPointsSprites = Sprites(go, "cp", 6);
            panel.commandPointsFrames = Sprites(go, "cpFrame", 6);
            panel.squadNameLabel = Host.Child<UILabel>(go, "SquadName");
            panel.squadNameLabelBack = Host.Child<UISprite>(go, "SquadNameBack");
            panel.unitButtons = new UnitButton[5];
            for (int i = 0; i < panel.unitButtons.Length; i++)
            {
                UnitButton unit = Btn<UnitButton>(container, "Unit " + (i + 1), go, "OnUnitClicked");
                unit.apSprites = Sprites(unit.gameObject, "ap", 4);
                unit.extraTurn = Host.Child<UISprite>(unit.gameObject, "extraTurn");
                unit.asyncIndicator = Host.Child<UISprite>(unit.gameObject, "async");
                unit.carryObjectIndicator = Host.Child<UISprite>(unit.gameObject, "carry");
                panel.unitButtons[i] = unit;
            }
            panel.rerolButton = Btn<Button>(go, "rerollBtn", go, "RerolButtonClicked");
            panel.BottomRight = Host.Child(go, "BottomRight");
            Host.Set(panel, "prevNextButtons", PrevNext(go, "PreviousSquadClicked", "NextSquadClicked"));
            Host.Set(panel, "modalPreventer", Host.Child<BoxCollider>(go, "ModalPreventer"));
            return panel;
        }

        static readonly string[] UnitActions =
        {
            "primaryWeapon", "secondaryWeapon", "interact", "overwatch", "guard", "unjam", "reload", "freeShot",
            "object", "activateObject", "revive", "actionZone", "librarianPrescience", "librarianForceBarrier",
            "librarianPsiStormTarget", "librarianPsiStormArea", "useLadder"
        };

        static readonly string[] UnitActionFields =
        {
            "primaryWeaponButton", "secondaryWeaponButton", "interactButton", "overwatchButton", "guardButton",
            "unjamButton", "reloadButton", "freeShotButton", "_objectButton", "activateObjectButton", "reviveButton",
            "actionZoneButton", "librarianPrescience", "librarianForceBarrier", "librarianPsiStormTarget",
            "librarianPsiStormArea", "useLadderButton"
        };

        static UnitPanel UnitPanel(GameObject faction, SquadPanel squadPanel)
        {
            GameObject go = Host.Child(faction, "UnitPanel");
            go.AddComponent<UIPanel>();
            UnitPanel panel = go.AddComponent<UnitPanel>();
            GameObject container = Host.Child(go, "Actions");
            Host.Set(panel, "buttonContainer", container.transform);
            for (int i = 0; i < UnitActions.Length; i++)
            {
                ActionButton button = Btn<ActionButton>(container, UnitActions[i], go, "ActionButtonClicked");
                button.ListPriority = i;
                Host.Set(panel, UnitActionFields[i], button);
            }
            Host.Set(panel, "nameLabel", Host.Child<UILabel>(go, "Name"));
            Host.Set(panel, "nameLabelBack", Host.Child<UISprite>(go, "NameBack"));
            Host.Set(panel, "psiPointsLabel", Host.Child<UILabel>(go, "PsiPoints"));
            Host.Set(panel, "actionPointsSprites", Sprites(go, "ap", 4));
            Host.Set(panel, "unlimitedAmmoSprite", Host.Child<UISprite>(go, "UnlimitedAmmo"));
            Host.Set(panel, "AmmoCount", Host.Child<UILabel>(go, "Ammo"));
            Host.Set(panel, "ammoIcon", Host.Child<UISprite>(go, "AmmoIcon"));
            Host.Set(panel, "modalPreventer", Host.Child<BoxCollider>(go, "ModalPreventer"));
            Host.Set(panel, "prevNextButtons", PrevNext(go, "PreviousUnitClicked", "NextUnitClicked"));
            Host.Set(panel, "squadPanel", squadPanel);
            panel.DpadL = Host.Child(go, "DpadL");
            panel.DpadR = Host.Child(go, "DpadR");
            return panel;
        }

        /// <summary>
        /// A deploy panel; its own Start replaces the panel's, which finds the widget panel that
        /// fading with the global alpha needs, so it does not fade (likewise the alien units panel).
        /// </summary>
        static DeployPanel DeployPanel(GameObject faction, string name, string confirm)
        {
            GameObject go = Host.Child(faction, name);
            go.AddComponent<UIPanel>();
            DeployPanel panel = go.AddComponent<DeployPanel>();
            panel.FadeWithGlobalPanelAlpha = false;
            GameObject container = Host.Child(go, "Units");
            Host.Set(panel, "buttonContainer", container.transform);
            Button[] units = new Button[5];
            for (int i = 0; i < units.Length; i++)
                units[i] = Btn<Button>(container, "Unit " + (i + 1), go, "OnUnitClicked");
            Host.Set(panel, "unitButtons", units);
            Host.Set(panel, "unitIndicators", Sprites(go, "indicator", 5));
            Host.Set(panel, "carryIndicators", Sprites(go, "carry", 5));
            panel.squadNameLabel = Host.Child<UILabel>(go, "SquadName");
            panel.squadNameLabelBack = Host.Child<UISlicedSprite>(go, "SquadNameBack");
            Host.Set(panel, "confirmBtn", Large(go, "ConfirmButton", go, confirm));
            Host.Set(panel, "prevNextButtons", PrevNext(go, "PreviousSquadClicked", "NextSquadClicked"));
            return panel;
        }

        static GSCurrentUnitPanel CurrentUnitPanel(GameObject faction)
        {
            GameObject go = Host.Child(faction, "GSCurrentUnitPanel");
            go.AddComponent<UIPanel>();
            GSCurrentUnitPanel panel = go.AddComponent<GSCurrentUnitPanel>();
            GameObject container = Host.Child(go, "Actions");
            Host.Set(panel, "buttonContainer", container.transform);
            Host.Set(panel, "primaryWeaponButton", Btn<ActionButton>(container, "attack", go, "ActionButtonClicked"));
            Host.Set(panel, "interactButton", Btn<ActionButton>(container, "interact", go, "ActionButtonClicked"));
            Host.Set(panel, "revealButton", Btn<ActionButton>(container, "reveal", go, "ActionButtonClicked"));
            Host.Set(panel, "revealBroodlordButton", Btn<ActionButton>(container, "revealBroodlord", go, "ActionButtonClicked"));
            Host.Set(panel, "exitLurkButton", Btn<ActionButton>(container, "exitLurk", go, "ActionButtonClicked"));
            Host.Set(panel, "useLadderButton", Btn<ActionButton>(container, "useLadder", go, "ActionButtonClicked"));
            Host.Set(panel, "endUnitTurnButton", Large(go, "EndUnitTurn", go, "OnButtonClicked", "EndUnitTurn"));
            Host.Set(panel, "nameLabel", Host.Child<UILabel>(go, "Name"));
            Host.Set(panel, "nameLabelBack", Host.Child<UISprite>(go, "NameBack"));
            Host.Set(panel, "actionPointsSprites", Sprites(go, "ap", 6));
            Host.Set(panel, "modalPreventer", Host.Child<BoxCollider>(go, "ModalPreventer"));
            Host.Set(panel, "prevNextButtons", PrevNext(go, "PreviousUnitClicked", "NextUnitClicked"));
            panel.DpadL = Host.Child(go, "DpadL");
            panel.DpadR = Host.Child(go, "DpadR");
            return panel;
        }

        static GSUnitsPanel UnitsPanel(GameObject faction, GSCurrentUnitPanel current)
        {
            GameObject go = Host.Child(faction, "GSUnitsPanel");
            go.AddComponent<UIPanel>();
            GSUnitsPanel panel = go.AddComponent<GSUnitsPanel>();
            panel.FadeWithGlobalPanelAlpha = false;
            UnitButton[] units = new UnitButton[6];
            for (int i = 0; i < units.Length; i++)
            {
                units[i] = Btn<UnitButton>(go, "Group unit " + (i + 1), go, "OnUnitClicked");
                units[i].onReleased.IncludeParameter = true;
                units[i].apSprites = Sprites(units[i].gameObject, "ap", 6);
                units[i].extraTurn = Host.Child<UISprite>(units[i].gameObject, "extraTurn");
                units[i].asyncIndicator = Host.Child<UISprite>(units[i].gameObject, "async");
                units[i].carryObjectIndicator = Host.Child<UISprite>(units[i].gameObject, "carry");
            }
            Host.Set(panel, "unitButtons", units);
            Host.Set(panel, "currentUnitPanel", current);
            Host.Set(panel, "headingLabel", Host.Child<UILabel>(go, "Heading"));
            Host.Set(panel, "emptyLabel", Host.Child<UILabel>(go, "Empty"));
            Host.Set(panel, "topFrame", Host.Child(go, "TopFrame").transform);
            Host.Set(panel, "lurkZoneSelector", Host.Child(go, "LurkZoneSelector"));
            panel.helpTransform = Host.Child(go, "Help").transform;
            Host.Set(panel, "prevNextButtons", PrevNext(go, "PreviousGroupClicked", "NextGroupClicked"));
            return panel;
        }

        static DebriefingPanel Debriefing(GameObject gui)
        {
            GameObject go = Host.Child(gui, "DebriefingPanel");
            go.AddComponent<UIPanel>();
            DebriefingPanel panel = go.AddComponent<DebriefingPanel>();
            Host.Set(panel, "headingUILabel", Host.Child<UILabel>(go, "Heading"));
            Host.Set(panel, "subCaption", Host.Child<UILabel>(go, "SubCaption"));
            GameObject buttons = Host.Child(go, "Buttons");
            Host.Set(panel, "buttonsContainer", buttons.transform);
            Host.Set(panel, "statsButton", Menu(buttons, "StatsButton", go));
            Host.Set(panel, "unlocksButton", Menu(buttons, "UnlocksButton", go));
            Host.Set(panel, "replayButton", Menu(buttons, "ReplayButton", go));
            Host.Set(panel, "nextMissionButton", Menu(buttons, "NextMissionButton", go));
            Menu(buttons, "MainMenuButton", go);
            Host.Set(panel, "debriefingPanelBottomRight", Host.Child(go, "BottomRight").transform);
            GameObject banner = Host.Child(go, "CampaignBanner");
            CampaignBannerConfiguratorNew configurator = banner.AddComponent<CampaignBannerConfiguratorNew>();
            configurator.baseRenderer = Host.Child<MeshRenderer>(banner, "Base");
            configurator.mainRenderer = Host.Child<MeshRenderer>(banner, "Main");
            configurator.lowerLeftRenderer = Host.Child<MeshRenderer>(banner, "LowerLeft");
            configurator.lowerCenterRenderer = Host.Child<MeshRenderer>(banner, "LowerCenter");
            configurator.lowerRightRenderer = Host.Child<MeshRenderer>(banner, "LowerRight");
            configurator.bloodAngelsPole = Host.Child<MeshRenderer>(banner, "BloodAngelsPole");
            configurator.spaceWolvesPole = Host.Child<MeshRenderer>(banner, "SpaceWolvesPole");
            configurator.genestealerHead = Host.Child(banner, "GenestealerHead");
            configurator.broodlordHead = Host.Child(banner, "BroodlordHead");
            Host.Set(panel, "campaignBanner", banner);
            DebriefingPanel.StatisticsView stats = new DebriefingPanel.StatisticsView();
            stats.rootContainer = Host.Child(go, "Statistics");
            stats.Turns = Host.Child<UILabel>(stats.rootContainer, "Turns");
            stats.CompletionTime = Host.Child<UILabel>(stats.rootContainer, "CompletionTime");
            stats.Kills = Host.Child<UILabel>(stats.rootContainer, "Kills");
            stats.Survivors = Host.Child<UILabel>(stats.rootContainer, "Survivors");
            Host.Set(panel, "statisticsView", stats);
            DebriefingPanel.UnlocksView unlocks = new DebriefingPanel.UnlocksView();
            unlocks.rootContainer = Host.Child(go, "Unlocks");
            Host.Set(panel, "unlocksView", unlocks);
            Host.Set(panel, "victoryMusic", Clip("Victory"));
            Host.Set(panel, "failureMusic", Clip("Failure"));
            go.SetActive(false);
            return panel;
        }

        /// <summary>
        /// A menu button whose release goes to the handler OnButtonClicked of the target.
        /// </summary>
        static MenuButton Menu(GameObject parent, string name, GameObject target)
        {
            GameObject go = Host.Child(parent, name);
            go.AddComponent<BoxCollider>();
            MenuButton button = go.AddComponent<MenuButton>();
            Host.Set(button, "label", Host.Child<UILabel>(go, "Label"));
            button.onReleasedEventHandler.Target = target;
            button.onReleasedEventHandler.FunctionName = "OnButtonClicked";
            return button;
        }

        static IngameMenu IngameMenu(GameObject gui)
        {
            GameObject go = Host.Child(gui, "IngameMenu");
            go.AddComponent<UIPanel>();
            IngameMenu menu = go.AddComponent<IngameMenu>();
            GameObject left = Host.Child(go, "LeftPanel");
            MenuButton saveButton = Menu(left, "SaveButton", go);
            MenuButton optionsButton = Menu(left, "OptionsButton", go);
            Host.Set(menu, "saveButton", saveButton);
            // The in-game Load button is never seen (IngameMenu): built hidden.
            MenuButton loadButton = Menu(left, "LoadButton", go);
            loadButton.gameObject.SetActive(false);
            Host.Set(menu, "loadButton", loadButton);
            Host.Set(menu, "optionsButton", optionsButton);
            Host.Set(menu, "restartButton", Menu(left, "RestartButton", go));
            Host.Set(menu, "quitButton", Menu(left, "QuitButton", go));
            Menu(left, "BackButton", go);
            menu.Options = optionsButton.gameObject.AddComponent<UIButtonKeys>();
            menu.Save = saveButton.gameObject.AddComponent<UIButtonKeys>();
            GameObject right = Host.Child(go, "RightPanel");
            Host.Set(menu, "optionsPanel", IngameOptions(right));

            GameObject save = Host.Child(right, "SavePanel");
            Host.Set(menu, "savePanel", save);
            Host.Set(menu, "saveGameSlotContainer", Host.Child<UIDraggablePanel>(save, "Slots"));
            Host.Set(menu, "saveEmptyLabel", Host.Child<UILabel>(save, "Empty"));
            Host.Set(menu, "saveGameOverwriteButton", SlotAction(save, "OverwriteButton", go, "overwrite"));
            GameObject load = Host.Child(right, "LoadPanel");
            Host.Set(menu, "loadPanel", load);
            Host.Set(menu, "loadGameSlotContainer", Host.Child<UIDraggablePanel>(load, "Slots"));
            Host.Set(menu, "loadEmptyLabel", Host.Child<UILabel>(load, "Empty"));
            Host.Set(menu, "loadGameButton", SlotAction(load, "LoadGameButton", go, "load"));
            GameObject sure = Host.Child(right, "AreYouSurePanel");
            Host.Set(menu, "areYouSurePanel", sure);
            Host.Set(menu, "areYouSureLabel", Host.Child<UILabel>(sure, "Label"));
            Menu(sure, "YesButton", go);
            sure.SetActive(false);

            GameObject slot = Host.Prefab("SaveSlot");
            slot.AddComponent<BoxCollider>();
            MenuButton slotButton = slot.AddComponent<MenuButton>();
            Host.Set(slotButton, "label", Host.Child<UILabel>(slot, "Label"));
            Host.Set(slotButton, "subLabel", Host.Child<UILabel>(slot, "SubLabel"));
            slotButton.onReleasedEventHandler.IncludeParameter = true;
            Host.Set(menu, "saveSlotButtonPrefab", Host.Asset(slot));
            menu.Selector = Host.Child(go, "Selector");
            menu.EmptyObject = Host.Child(go, "Empty");
            go.SetActive(false);
            return menu;
        }

        /// <summary>
        /// A save or load panel's button, sending its action word to the menu.
        /// </summary>
        static MenuButton SlotAction(GameObject parent, string name, GameObject menu, string action)
        {
            MenuButton button = Menu(parent, name, menu);
            button.onReleasedEventHandler.FunctionName = "OnSaveLoadGameButtonClick";
            button.onReleasedEventHandler.IncludeParameter = true;
            button.onReleasedEventHandler.Parameter = action;
            return button;
        }

        static GameObject IngameOptions(GameObject parent)
        {
            GameObject go = Host.Child(parent, "OptionsPanel");
            IngameOptionsPanel panel = go.AddComponent<IngameOptionsPanel>();
            Host.Set(panel, "objectivesListCheckBox", Check(go, "ObjectivesListCheckBox", "ObjectivesListChanged"));
            Host.Set(panel, "shoulderCameraCheckBox", Check(go, "ShoulderCameraCheckBox", "ShoulderCameraChanged"));
            Host.Set(panel, "endTurnCheckBox", Check(go, "EndTurnCheckBox", "EndTurnChanged"));
            Host.Set(panel, "actionCameraBar", Switch(go, "ActionCameraBar"));
            Host.Set(panel, "animationSpeedBar", Switch(go, "AnimationSpeedBar"));
            Host.Set(panel, "musicSlider", Slide(go, "MusicSlider", "MusicVolumeChanged"));
            Host.Set(panel, "sfxSlider", Slide(go, "SFXSlider", "SFXVolumeChanged"));
            Host.Set(panel, "ambientSlider", Slide(go, "AmbientSlider", "AmbientVolumeChanged"));
            Host.Set(panel, "voiceoverSlider", Slide(go, "VoiceoverSlider", "VoiceoverVolumeChanged"));
            return go;
        }

        static ForwardEvent Forward(GameObject target, string function)
        {
            ForwardEvent forward = new ForwardEvent();
            forward.Target = target;
            forward.FunctionName = function;
            return forward;
        }

        static Checkbox Check(GameObject panel, string name, string changed)
        {
            GameObject go = Host.Child(panel, name);
            go.AddComponent<BoxCollider>();
            Checkbox box = go.AddComponent<Checkbox>();
            Host.Set(box, "checkmark", Host.Child<UISprite>(go, "Checkmark"));
            Host.Set(box, "label", Host.Child<UILabel>(go, "Label"));
            Host.Set(box, "onChange", Forward(panel, changed));
            return box;
        }

        static SwitchBar Switch(GameObject panel, string name)
        {
            GameObject go = Host.Child(panel, name);
            SwitchBar bar = go.AddComponent<SwitchBar>();
            Host.Set(bar, "label", Host.Child<UILabel>(go, "Label"));
            Host.Set(bar, "onChange", new ForwardEvent());
            Menu(go, name + "Previous", go).onReleasedEventHandler.FunctionName = "Previous";
            Menu(go, name + "Next", go).onReleasedEventHandler.FunctionName = "Next";
            return bar;
        }

        static Slider Slide(GameObject panel, string name, string changed)
        {
            GameObject go = Host.Child(panel, name);
            Slider slider = go.AddComponent<Slider>();
            Host.Set(slider, "sliderHandle", Host.Child<UISprite>(go, "Handle"));
            UISprite background = Host.Child<UISprite>(go, "Background");
            background.transform.localScale = new Vector3(200f, 20f, 1f);
            Host.Set(slider, "background", background);
            Host.Set(slider, "onChange", Forward(panel, changed));
            return slider;
        }
    }
}
