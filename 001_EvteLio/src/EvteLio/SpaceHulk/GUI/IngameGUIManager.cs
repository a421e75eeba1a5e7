/*
 * Drives the in-game NGUI interface as a scene singleton. It fades the scene in from black once
 * loading ends. On each UpdateGUI call it picks which faction's panels, overview or strategic
 * views, tools panel and battle log to show, going by the active camera type, the current player,
 * the game type and the model's phase. Other code reaches it through Instance to pass cost
 * previews, deployment choices, notifications, timer control and hotkey badges on to the matching
 * child panels. Awake needs SHModel.Instance to exist, and Start must run before SetActive(false),
 * because Start collects the panels that call walks through.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using GarroTix.NetworkedCombatSystem.Model.Phases;
using UnityEngine;
using EvteLio.Helpers;

namespace EvteLio.SpaceHulk.GUI
{
    public class IngameGUIManager : MonoBehaviour
    {        
        public GameObject BottomLeftAnchor;
        public GameObject BottomRightAnchor;

        [SerializeField]
        private UICamera uiCam;
        public UIRoot UIRoot;
        public GameObject InFrontOfEveryThing;
        [SerializeField]
        private UIPanel hotKeysPanel;
        public ToolsPanel toolsPanel;
        [SerializeField]
        private GameObject commonOverviewView;
        private StrategicViewPanel strategicViewPanel;
        [SerializeField]
        private GameObject strategicGUI;
        [SerializeField]
        private GameObject fader;

        [SerializeField]
        private DebriefingPanel debriefingPanel;

        [SerializeField]
        public Faction1Elements faction1Elements;
        [SerializeField]
        public Faction2Elements faction2Elements;
        public GameNotification gameNotification;

        public GameObject worldPositionPrefab;
        public GameObject tileCostPrefab;
        public GameObject hotKeyPrefab;
        public GameObject autoMessagePrefab;
        public GameObject openDoorClickablePrefab;
        public GameObject reticleClickablePrefab;

        public IngameMenu IngameMenu;
        public GameObject YesConfirmButton;

        /// <summary>
        /// Set when DisableGameNotification hid a notification that was waiting for confirmation,
        /// so that EnableGameNotification brings back only that one.
        /// </summary>
        private bool isActiveNotification = false;

        /// <summary>
        /// Badges created by RegisterHotKey, one per call; UnregisterHotKey removes the first one
        /// whose Button matches.
        /// </summary>
        private List<Hotkey> hotkeys = new List<Hotkey>();

        /// <summary>
        /// Net count of EnableHelpText calls minus DisableHelpText calls.
        /// </summary>
        private int helpTextCount;
        
        /// <summary>
        /// Set in Awake only when a model exists, and cleared in OnDestroy, so it stays null after
        /// a redirect to the main menu.
        /// </summary>
        public static IngameGUIManager Instance { get; private set; }

        /// <summary>
        /// Hotkeys are taken except while CaptureMouseEvents blocks the screen.
        /// </summary>
        public bool RecievesKeyboardInput { get; set; } = true;
        /// <summary>
        /// Awake starts this as true; OnGUI makes it false only while Space is held down.
        /// </summary>
        public bool GUIFromWorldspaceHidden { get; set; }

        /// <summary>
        /// Inspector-filled references for the first faction's interface; UpdateGUI, Hide and
        /// ShowDebriefing switch Root as a whole.
        /// </summary>
        [System.Serializable]
        public class Faction1Elements
        {
            public GameObject Root;
            public GameObject Overview;
            public DeployPanel DeployPanel;
            public UnitPanel UnitPanel;
            public SquadPanel SquadPanel;
        }

        /// <summary>
        /// RevealPanel is a second DeployPanel, reused for both the blip reveal phase and the lurk
        /// zone entry phase.
        /// </summary>
        [System.Serializable]
        public class Faction2Elements
        {
            public GameObject Root;
            public GameObject Overview;
            public GSUnitsPanel UnitsPanel;
            public GSCurrentUnitPanel CurrentUnitPanel;
            public DeployPanel DeployPanel;
            public DeployPanel RevealPanel;
        }

        private void Awake()
        {
	        // Without a model there is no game to show, so the scene is swapped for the main menu
	        // and Instance stays unset.
	        if(SHModel.Instance == null) {
	            Scenes.LoadLevelWithEmpty(Scenes.MainMenu);
	            return;
	        }
            Instance = this;
            // The fader starts as opaque black with render queue 10000, so it is drawn over the
            // scene until the fade-in animation ends.
            SetActive(fader, true);
            fader.GetComponent<Renderer>().material.renderQueue = 10000;
            fader.GetComponent<Renderer>().material.color = new Color(0, 0, 0, 1);
            // Both fade clips get an end event; OnAnimationEvent hides the fader when an event
            // named AnimationEnd arrives.
            GetComponent<Animation>()["FadeIn"].clip.AddEndEvent();
            GetComponent<Animation>()["FadeOut"].clip.AddEndEvent();

            // These objects are turned on here and off again in Start, so the components beneath
            // them are activated once while the screen is still black.
            SetActive(faction1Elements.Root, true);
            SetActive(faction2Elements.Root, true);
            SetActive(faction1Elements.Overview, true);
            SetActive(strategicGUI, true);
            GUIFromWorldspaceHidden = true;
        }

	    protected void OnDestroy()
	    {
	        Instance = null;
	    }
		
        private void Start()
        {
            SetActive(faction1Elements.Overview, false);
            SetActive(strategicGUI, false);

            SetActive(faction1Elements.Root, false);
            SetActive(faction2Elements.Root, false);
            // Input stays disabled here; nothing in this class turns InputManager back on.
            InputManager.Instance.DisableControls();
            faction1Elements.SquadPanel.State = SquadPanel.SquadPanelState.Hidden;
            // Collected with inactive objects included, so SetActive(bool) also reaches panels
            // that are hidden at the time; a SetActive(false) call before this line would iterate
            // a null array.
            panels = UIRoot.GetComponentsInChildren<Panel>(true);
        }

        public void FadeInOnGameStart()
        {
            StartCoroutine(TransitionIn());
        }

        /// <summary>
        /// Read from the turn controller on every use, so the faction checks follow turn changes
        /// without caching anything.
        /// </summary>
        Player currentPlayer
        {
            get
            {
                return SHTurnController.Instance.GetCurrentPlayer();
            }
        }

        /// <summary>
        /// Waits one second, then one more frame, because a non-null yield value in a Unity
        /// coroutine waits a frame. It then removes the loading screen if that is still present and
        /// starts FadeIn; the cursor comes back only when that clip's end event arrives.
        /// </summary>
        IEnumerator TransitionIn()
        {
            int cid = CoroutineAnalyzer.RegisterCoroutineStart("TransitionIn()");
            yield return new WaitForSeconds(1f);

            yield return 1;

            if(LevelLoadingController.Instance != null)
            {
                LevelLoadingController.Instance.Kill();
            }
            GetComponent<Animation>().Play("FadeIn");
        }

        /// <summary>
        /// Any camera type other than OVERVIEW or STRATEGIC leaves the panels as they are. Both
        /// toggles drive toolsPanel, so in each branch the hide call comes first and the later show
        /// call decides that the tools panel ends up visible.
        /// </summary>
        void UpdateFaction1UI()
        {
            if(CameraManager.Instance.GetActiveCameraType() == CameraType.OVERVIEW)
            {
                ToggleStrategicGUI(false);
                ToggleOverviewGUI(true);
                // During unit placement the deploy panel replaces the squad panel refresh.
                if(SHModel.Instance.IsPhase<PlaceUnitsPhase>())
                {
                    UpdateDeployPanel();
                }
                else
                {
                    SetActive(faction1Elements.DeployPanel.gameObject, false);
                    faction1Elements.SquadPanel.Redraw();
                    toolsPanel.UpdateGUI();
                }
            }
            else if(CameraManager.Instance.GetActiveCameraType() == CameraType.STRATEGIC)
            {
                ToggleOverviewGUI(false);
                ToggleStrategicGUI(true);
            }
        }

        /// <summary>
        /// Used while a teammate's Faction1 turn runs in co-op: the deploy panel is forced off and
        /// the squad panel shows only command points. Outside the overview camera it does nothing.
        /// </summary>
        void ShowFaction1SquadCP()
        {
            if(CameraManager.Instance.GetActiveCameraType() == CameraType.OVERVIEW)
            {
                SetActive(faction1Elements.DeployPanel.gameObject, false);
                ToggleStrategicGUI(false);
                ToggleOverviewGUI(true);
                SetActive(faction1Elements.SquadPanel.gameObject, true);
                faction1Elements.SquadPanel.ShowCPOnly();
            }
        }

        /// <summary>
        /// Unlike the first faction, the ACTION camera hides both views here. In the overview, each
        /// special phase shows one panel and hides the units and current unit panels; any other
        /// phase shows the units panel.
        /// </summary>
        void UpdateFaction2UI()
        {
            if(CameraManager.Instance.GetActiveCameraType() == CameraType.ACTION)
            {
                ToggleOverviewGUI(false);
                ToggleStrategicGUI(false);
            }
            else if(CameraManager.Instance.GetActiveCameraType() == CameraType.OVERVIEW)
            {
                ToggleStrategicGUI(false);
                ToggleOverviewGUI(true);
                if(SHModel.Instance.IsPhase<PlaceBlipsFromStackPhase>())
                {
                    // ToggleOverviewGUI has just shown the tools panel, so blip placement turns it
                    // off again.
                    SetActive(faction2Elements.DeployPanel.gameObject, true);
                    faction2Elements.DeployPanel.UpdateViewFaction2();
                    SetActive(faction2Elements.RevealPanel.gameObject, false);
                    SetActive(toolsPanel.gameObject, false);
                    SetActive(faction2Elements.UnitsPanel.gameObject, false);
                    SetActive(faction2Elements.CurrentUnitPanel.gameObject, false);
                }
                else if(SHModel.Instance.IsPhase<BlipRevealPhase>())
                {
                    SetActive(faction2Elements.DeployPanel.gameObject, false);
                    SetActive(faction2Elements.RevealPanel.gameObject, true);
                    faction2Elements.RevealPanel.UpdateReveal();
                    SetActive(faction2Elements.UnitsPanel.gameObject, false);
                    SetActive(faction2Elements.CurrentUnitPanel.gameObject, false);
                }
                else if (SHModel.Instance.IsPhase<EnterFromLurkZonePhase>())
                {
                    // Lurk zone entry reuses RevealPanel with its lurk zone view.
                    SetActive(faction2Elements.DeployPanel.gameObject, false);
                    SetActive(faction2Elements.RevealPanel.gameObject, true);
                    faction2Elements.RevealPanel.UpdateEnterLurkZone();
                    SetActive(faction2Elements.UnitsPanel.gameObject, false);
                    SetActive(faction2Elements.CurrentUnitPanel.gameObject, false);
                }
                else
                {
                    SetActive(faction2Elements.UnitsPanel.gameObject, true);
                    SetActive(faction2Elements.DeployPanel.gameObject, false);
                    SetActive(faction2Elements.RevealPanel.gameObject, false);
                    faction2Elements.UnitsPanel.UpdateGUI();
                    toolsPanel.UpdateGUI();
                }         
            }
            else if(CameraManager.Instance.GetActiveCameraType() == CameraType.STRATEGIC)
            {
                ToggleOverviewGUI(false);
                ToggleStrategicGUI(true);
            }
        }

        void UpdateDeployPanel()
        {          
            SetActive(faction1Elements.DeployPanel.gameObject, true);
            faction1Elements.DeployPanel.UpdateView();
        }

        /// <summary>
        /// Only the current player's faction overview is switched; the other faction's overview
        /// keeps whatever state it had.
        /// </summary>
        void ToggleOverviewGUI(bool show)
        {
            if(currentPlayer.Faction == UnitFaction.Faction1)
            {
                SetActive(faction1Elements.Overview, show);
            }
            else
            {
                SetActive(faction2Elements.Overview, show);
            }
            SetActive(commonOverviewView, show);
            SetActive(toolsPanel.gameObject, show);
        }

        void ToggleStrategicGUI(bool show)
        {
            SetActive(strategicGUI, show);            
            SetActive(toolsPanel.gameObject, show);
			// This only ever turns the battle log on; Hide(true) is what turns it off.
			if(BattleLogPanel.Instance.MustActivate)
                SetActive(BattleLogPanel.Instance.gameObject, true);
        }

        /// <summary>
        /// The debriefing panel is initialized before the one-second wait and the wait for
        /// GameManager's pending async events, and it is shown only after both have finished.
        /// </summary>
        IEnumerator ShowDebriefing_afterWait()
        {
            int cid = CoroutineAnalyzer.RegisterCoroutineStart("ShowDebriefing_afterWait");
            debriefingPanel.Init();
            yield return new WaitForSeconds(1f);
            yield return GameManager.Instance.StartCoroutine(GameManager.Instance.WaitAsyncEventsCoroutine());
            debriefingPanel.ShowDebriefing();
        }

        /// <summary>
        /// Central refresh, skipped while the debriefing is initialized, the ingame menu is open or
        /// a tutorial is showing. Otherwise input is restored and the first matching layout wins.
        /// The ACTION camera hides everything, battle log included. A co-op turn of another
        /// Faction1 player, seen by a local Faction1 player in GamePhase, shows only squad command
        /// points. Any other turn not owned locally hides all but the battle log, except in P2P
        /// games. In every other case the current player's faction UI is built.
        /// </summary>
        public void UpdateGUI()
        {
            if(debriefingPanel.Initted) return;
            if(IngameMenu.gameObject.activeInHierarchy) return;
            if(TutorialManager.Instance.IsTutotialShowing) return;
            // Re-enables UI camera input and every Panel; this returns at once if the GUI is
            // already active.
            SetActive(true);
            TutorialManager.Instance.Update(true);

            if(CameraManager.Instance.GetActiveCameraType() == CameraType.ACTION)
            {
                Hide(true);
            }
			else
			{   
				if (ObjectivesList.Instance != null) {
					ObjectivesList.Instance.UpdateGUI ();
                    // Objectives stay hidden when the user's ObjectivesList setting is off, even
                    // right after a refresh.
                    SetActive(ObjectivesList.Instance.gameObject, SystemSettings.Instance.ObjectivesList);
				}
				if (BattleLogPanel.Instance != null)
					BattleLogPanel.Instance.UpdateLog();
                // For example, in NetworkCOOP with two Faction1 players, the player who is not
                // acting lands here during GamePhase.
                if(currentPlayer.BelongsToMe() == false 
                    && SHModel.Instance.CurrentGameType == GameType.NetworkCOOP 
                    && currentPlayer.Faction == UnitFaction.Faction1
                    && SHModel.Instance.PlayerManagerInstance.GetMyPlayer().Faction == UnitFaction.Faction1
                    && SHModel.Instance.IsPhase<GamePhase>())
                {
                    SetActive(faction1Elements.Root, true);
                    SetActive(faction2Elements.Root, false);


                    ShowFaction1SquadCP();
                    SetActive(toolsPanel.gameObject, false); //no hotkeys for unit in faction 1
                }
				else if (currentPlayer.BelongsToMe() == false && SHModel.Instance.CurrentGameType != GameType.P2P) {

					Hide (false);

				} else {
					if (currentPlayer.Faction == UnitFaction.Faction1) {

						SetActive (faction1Elements.Root, true);
						SetActive (faction2Elements.Root, false);
						UpdateFaction1UI ();

					} else {
						SetActive (faction1Elements.Root, false);
						SetActive (faction2Elements.Root, true);

						UpdateFaction2UI ();
					}
					// The tools panel is forced on after the faction update, whatever that update
					// set.
					SetActive (toolsPanel.gameObject, true);
					toolsPanel.UpdateGUI ();
				}
			}
        }

        public void UpdateFaction1CP()
        {
            faction1Elements.SquadPanel.RedrawCommandPoints();
        }

        public void SquadChangedOnDeployment(int squadId)
        {
            faction1Elements.DeployPanel.SquadChanged(squadId);
        }

        public SHUnit GetUnitToDeploy()
        {
            return faction1Elements.DeployPanel.GetSelectedUnit();
        }

        /// <summary>
        /// True when either faction root's own active flag is set, regardless of its parents.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                if(faction1Elements.Root.activeSelf || faction2Elements.Root.activeSelf)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Routed by the current unit's faction, not the current player's.
        /// </summary>
        public void IndicateCost(int totalCost)
        {
            if(SHTurnController.Instance.GetCurrentUnit().Faction == UnitFaction.Faction1)
            {
                faction1Elements.UnitPanel.IndicateCost(totalCost);
            }
            else
            {
                faction2Elements.CurrentUnitPanel.IndicateCost(totalCost);
            }
        }

        /// <summary>
        /// The panel's own active state guards this. Before the delayed debriefing it switches to
        /// the overview camera and hides both faction roots and the tools panel.
        /// </summary>
        public void ShowDebriefing()
        {
            if(debriefingPanel.gameObject.activeSelf) return;
            Debugger.Log(4, "ShowDebriefing");
            ObjectivesList.Instance.UpdateGUI();
            CameraManager.Instance.SetActiveCamera(CameraType.OVERVIEW);
            SetActive(faction1Elements.Root, false);
            SetActive(faction2Elements.Root, false);
            SetActive(toolsPanel.gameObject, false);
            StartCoroutine(ShowDebriefing_afterWait());
        }

        public void SelectLurkZone(int tileId)
        {
            faction2Elements.UnitsPanel.SetCurrentLurkplace(tileId);
        }

        /// <summary>
        /// Adds a hotkey badge under hotKeysPanel, next to the button. A button without a
        /// HintContainer gets one built from its collider, which must be a BoxCollider. Its x is
        /// the collider centre plus the button's local x, and its y is half the collider height
        /// minus 20, so a 60-high collider gives y = 10. The badge goes to that point in world
        /// space, is raised 92 units in the panel's local space, flattened to z 0 and turned 45
        /// degrees. Each call adds a new badge.
        /// </summary>
        public void RegisterHotKey(Button button)
        {
            Hotkey hotKey = NGUITools.AddChild(hotKeysPanel.gameObject, hotKeyPrefab).GetComponent<Hotkey>();
            hotKey.Button = button;
            Vector3 targetPos = Vector3.zero;

            if(button.HintContainer == null)
            {
                BoxCollider col = (BoxCollider)button.GetComponent<Collider>();
                Bounds bounds = new Bounds(col.center + button.transform.localPosition, col.size);
                targetPos = new Vector3(bounds.center.x, bounds.extents.y - 20f, 0);
                button.HintContainer = new GameObject("hintPos").transform;
                button.HintContainer.parent = button.transform;
                button.HintContainer.transform.localPosition = targetPos;
            }
            hotKey.transform.position = button.HintContainer.transform.position;
            targetPos = hotKey.transform.localPosition + new Vector3(0, 92f, 0);
            targetPos.z = 0;
            hotKey.transform.localPosition = targetPos;
            hotKey.transform.localRotation = Quaternion.Euler(0, 0, 45);
            hotkeys.Add(hotKey);
        }

        /// <summary>
        /// Returns right after Remove, so the foreach never continues over a list it has changed.
        /// </summary>
        public void UnregisterHotKey(Button button)
        {
            if(hotkeys == null) return;
            if(button == null) return;
            foreach(Hotkey hk in hotkeys)
            {
                if(hk == null) return;
                if(hk.Button == null) return;
                if(hk.Button == button)
                {
                    if(hk.gameObject != null) Destroy(hk.gameObject);
                    hotkeys.Remove(hk);
                    return;
                }
            }
        }

        /// <summary>
        /// The panel's enabled flag counts as the shown state, so repeated calls with the same
        /// value do nothing. On show, each badge re-reads whether its button wants a hotkey, its
        /// tooltip text and its position before the panel is enabled; hiding leaves the badges
        /// untouched.
        /// </summary>
        public void ToggleShowHotKeys(bool show)
        {
            if(show == hotKeysPanel.enabled) return;
            if(show)
            {
                foreach(Hotkey hk in hotkeys)
                {
                    hk.enabled = hk.Button.ShouldShowHotKey();
                    hk.Text = hk.Button.ToolTipText;
                    hk.SetPosition();
                }
            }
            hotKeysPanel.enabled = show;
        }

        /// <summary>
        /// Help texts are counted rather than flagged: HasHelpTexts stays true until every
        /// EnableHelpText call has a matching DisableHelpText.
        /// </summary>
        public void EnableHelpText()
        {
            helpTextCount++;
        }

        public void DisableHelpText()
        {
            helpTextCount--;
        }

        public bool HasHelpTexts()
        {
            return helpTextCount > 0;
        }

        Panel[] panels;

        private bool isActive = true;
        /// <summary>
        /// Cached in isActive so that repeat calls cost nothing. It switches the UI camera's mouse,
        /// touch and keyboard input and every Panel collected in Start.
        /// </summary>
        public void SetActive(bool active)
        {
            if(isActive == active) return;
            isActive = active;
            if(uiCam != null)
            {
                uiCam.useMouse = active;
                uiCam.useTouch = active;
                uiCam.useKeyboard = active;
            }

            foreach(Panel p in panels)
            {
                p.Active = active;
            }
        }
                

        /// <summary>
        /// Both toggles run with false, so toolsPanel ends hidden either way. The battle log is
        /// hidden only when asked, which lets the case in UpdateGUI for turns not owned locally
        /// keep it.
        /// </summary>
        public void Hide(bool includeBattleLog)
        {
            ToggleStrategicGUI(false);
            ToggleOverviewGUI(false);

            SetActive(faction1Elements.Root, false);
            SetActive(faction2Elements.Root, false);
            SetActive(toolsPanel.gameObject, false);

            if(includeBattleLog && BattleLogPanel.Instance != null) SetActive(BattleLogPanel.Instance.gameObject.gameObject, false);
        }

        /// <summary>
        /// Acts only while YesConfirmButton is showing, and records that so EnableGameNotification
        /// restores only this case.
        /// </summary>
        public void DisableGameNotification()
        {
            if(YesConfirmButton.activeSelf)
            {
                isActiveNotification = true;
                gameNotification.gameObject.SetActive(false);
            }
        }

        public void EnableGameNotification()
        {
            if(isActiveNotification)
            {
                isActiveNotification = false;
                gameNotification.gameObject.SetActive(true);
            }
        }

        public void ShowNotification(string heading, string description, bool autofade)
        {
            gameNotification.Show(heading, description, autofade);
        }

        public void ShowNotification(string heading, string description, bool autofade, GameNotification.OnContinueDelegate onContinueHandler)
        {
            gameNotification.Show(heading, description, autofade, onContinueHandler);
        }

        public void ShowNotificationContinueCancel(string heading, GameNotification.OnContinueDelegate onContinueHandler, GameNotification.OnContinueDelegate onCancelHandler)
        {
            gameNotification.ShowContinueCancel(heading, onContinueHandler, onCancelHandler);
        }

        public void StartTmer()
        {
            toolsPanel.ContinueTimer();
        }

        public void SuspendTimer()
        {
            toolsPanel.SuspendTimer();
        }

        public void DisplayIngameHintText(string text)
        {
            if(CursorHint.Instance != null)
            {
                CursorHint.Instance.SetText(text);
            }
        }

        /// <summary>
        /// Holding Space shows the world-space GUI and releasing it hides it again. The key events
        /// are consumed, so later OnGUI handlers in the same pass see them as used.
        /// </summary>
        void OnGUI()
        {       
            if(Event.current.type == EventType.KeyDown && Event.current.keyCode == KeyCode.Space)
            {
                GUIFromWorldspaceHidden = false;
                Event.current.Use();
            } 
            else if(Event.current.type == EventType.KeyUp && Event.current.keyCode == KeyCode.Space)
            {
                GUIFromWorldspaceHidden = true;
                Event.current.Use();
            }
        }

        /// <summary>
        /// Calls SetActive only when the state changes; target must not be null.
        /// </summary>
        public static void SetActive(GameObject target, bool active)
        {
            if(target.activeSelf != active)
            {
                target.SetActive(active);
            }
        }

        /// <summary>
        /// Ends the fade: the fader, opaque since Awake, is turned off, and the cursor that
        /// LevelLoadingController hid is shown again.
        /// </summary>
        void OnAnimationEvent(string eventName)
        {
            if(eventName == "AnimationEnd")
            {
                fader.SetActive(false);
                Cursor.visible = true;
            }
        }
                
    }
}
