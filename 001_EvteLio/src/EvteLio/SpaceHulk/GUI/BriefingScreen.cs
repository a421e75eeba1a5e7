/*
 * Runs a scripted mission briefing read from an XML resource named after GameStartData.LevelName,
 * then starts the game if the player continues. RunBriefing starts DoRunBriefing as a coroutine.
 * It walks the document's child elements in order and hands each one to a step: loading a map
 * prefab under an anchor, filling one of four labels with localized text, waiting, playing a clip,
 * or showing or hiding scene objects. Only Pause steps yield, so all steps between two pauses run
 * in the same frame. Back stops the routine, clears the screen and restores menu music. Continue
 * stops it, sets isGameSetToStart and calls Hide, which fades out and starts play after two
 * seconds.
 */
using Game.Model;
using System;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using GarroTix;
using GarroTix.Core;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using EvteLio.SpaceHulk.GUI;

namespace EvteLio.SpaceHulk.GUI
{
    public class BriefingScreen : GUIScreen
    {
        [SerializeField]
        private GUIScreen mainMenuScreen = null;

        [SerializeField]
        private UILabel header = null;

        [SerializeField]
        private UILabel mainbrief = null;

        [SerializeField]
        private UILabel objective = null;

        [SerializeField]
        private Transform objectiveHeader = null;

        [SerializeField]
        private UILabel maptext = null;

        [SerializeField]
        private Transform missionMapAnchor;

        [SerializeField]
        private MenuButton backButton;

        [SerializeField]
        private AudioClip briefingMusic;

        /// <summary>
        /// Resource path prefixes. For a level named "Mission1", the briefing script loads from
        /// "Data/Levels/Briefings/Mission1".
        /// </summary>
        private string PathToDataFiles = "Data/Levels/";

        private string PathToAudioFiles = "Audio/Briefings/";

        private string PathToMissionMapFiles = "Levels/Briefings/";

        private GUIScreen currentScreen;

        private MenuButton currentSelectedButton;

        /// <summary>
        /// Maps each ActivateObjects target name to the object found for it, including null when
        /// nothing was found.
        /// </summary>
        private Dictionary<string, GameObject> goCache;

        /// <summary>
        /// Instance created by the latest LoadMissionMap; Reset destroys it.
        /// </summary>
        private GameObject missionMap;

        /// <summary>
        /// Read by Hide to decide whether hiding leads on to game start; only the Continue button
        /// sets it to true.
        /// </summary>
        private bool isGameSetToStart = false;

        /// <summary>
        /// Handle to the running DoRunBriefing, kept so either button can stop it part-way.
        /// </summary>
        private Coroutine briefingRoutine;

        protected override void OnAwake()
        {
			GameController.InitGlobal();

            // Reset also creates goCache, so ActivateObjects has a dictionary even on the first
            // briefing.
            Reset();
        }

        public override void Show()
        {
            base.Show();

            // The back button is made active again on every Show.
            IngameGUIManager.SetActive(backButton.gameObject, true);
        }

        private void Reset()
        {
            header.text = string.Empty;
            mainbrief.text = string.Empty;
            objective.text = string.Empty;
            maptext.text = string.Empty;
            // goCache is created once and survives later resets, so lookups from earlier briefings
            // stay cached.
            if (goCache == null)
            {
                goCache = new Dictionary<string, GameObject>();
            }
            if (missionMap != null)
            {
                GameObject.Destroy(missionMap);
            }
        }

        private IEnumerator DoRunBriefing() 
        {
            // Clears texts and the map left by any earlier run before this one
            // starts.
            Reset();

			MusicHandler.Instance.PlayMusic(briefingMusic, true);

            // The briefing XML is read whole before any step runs; the order of its child nodes is
            // the order of the steps.
            XmlDocument briefingDoc = Storage.LoadXmlResource(PathToDataFiles + "Briefings/" + GameStartData.LevelName);
            XmlNode root = briefingDoc.DocumentElement;

            foreach (XmlNode briefingNode in root.ChildNodes)
            {
                // Comment nodes are skipped so authors can annotate the script without hitting the
                // unknown-node error below.
                if (briefingNode.NodeType == XmlNodeType.Comment)
                {
                    continue;
                }

                switch (briefingNode.Name)
                {
                    case "LoadMissionMap":
                        // Both attributes are read without a null check; if either is missing, the
                        // exception ends the coroutine and later steps do not run.
                        this.LoadMissionMap(briefingNode.InnerText, DataHelper.ParseInt(briefingNode.Attributes["scaleFactor"].InnerText), briefingNode.Attributes["reset"].InnerText);
                        break;
                    case "ShowText":
                        // When textKey is absent the label gets this key's text, but the target
                        // attribute is still required.
                        string textKey = "BRIEFING_TEXT_EMPTY";
                        if (briefingNode.Attributes["textKey"] != null)
                        {
                            textKey = briefingNode.Attributes["textKey"].InnerText;
                        }
                        this.ShowText(briefingNode.Attributes["target"].InnerText, Localizer.GetText(textKey));
                        break;
                    case "Pause":
                        // Yielding the nested coroutine holds the loop here until the pause has
                        // elapsed.
                        yield return StartCoroutine(Pause(briefingNode.Attributes["time"].InnerText));
                        break;
                    case "PlayAudio":
                        this.PlayAudio(briefingNode.InnerText);
                        break;
                    case "ShowObjects":
                        this.ActivateObjects(briefingNode.Attributes["target"].InnerText, true);
                        break;
                    case "HideObjects":
                        this.ActivateObjects(briefingNode.Attributes["target"].InnerText, false);
                        break;
                    default:
                        // Unknown node names are logged and skipped, and the briefing goes on with
                        // the next node.
                        Debug.LogError("Unknown briefing node in xml " + briefingNode.Name);
                        break;

                }
            }
        }
        /// <summary>
        /// Loads the prefab from "Levels/Briefings/" plus the file name and places it at the
        /// anchor's origin. Its local Y rotation is zeroed while X and Z rotation are kept.
        /// resetAxis flattens one axis, compared case-insensitively: scaleFactor 3 with "Y" gives
        /// scale (3, 0.1, 3), and with "z" gives (3, 3, 0.1). Any other value keeps the prefab's
        /// own scale.
        /// </summary>
        private void LoadMissionMap(string missionFile, int scaleFactor, string resetAxis)
        {
            GameObject missionMapPrefab = Resources.Load(PathToMissionMapFiles + missionFile) as GameObject;

            if (missionMapPrefab != null)
            {
                missionMap = Instantiate(missionMapPrefab) as GameObject;
                missionMap.transform.parent = missionMapAnchor;
                // Rotation and position are set after parenting, so they are relative to
                // missionMapAnchor.
                missionMap.transform.localEulerAngles = new Vector3(missionMap.transform.localEulerAngles.x, 0, missionMap.transform.localEulerAngles.z);
                missionMap.transform.localPosition = Vector3.zero;
                this.ChangeLayersRecursively(missionMap.transform, "NGUI");
                if (resetAxis.ToLower() == "y")
                {
                    missionMap.transform.localScale = new Vector3(scaleFactor, 0.1f, scaleFactor);
                }
                else if (resetAxis.ToLower() == "z")
                {
                    missionMap.transform.localScale = new Vector3(scaleFactor, scaleFactor, 0.1f);
                }
            }
            else
            {
                Debug.LogError("Not found map prefab " + PathToMissionMapFiles + missionFile);
            }
        }

        /// <summary>
        /// Sets the layer on the given transform and then on every descendant, depth first.
        /// </summary>
        private void ChangeLayersRecursively(Transform trans, string layerName)
        {
            trans.gameObject.layer = LayerMask.NameToLayer(layerName);
            foreach (Transform child in trans)
            {
                this.ChangeLayersRecursively(child, layerName);
            }
        }

        private void ShowText(string target, string text)
        {
            // Targets other than these four names are ignored without a log.
            switch (target)
            {
                case "header":
                    header.text = text;
                    break;
                case "mainbrief":
                    mainbrief.text = text;
                    break;
                case "objective":
                    objective.text = text;
                    // The objective header's y is 262.2818 plus the objective label's text height,
                    // so a height of 40 puts it at 302.2818.
                    objectiveHeader.transform.localPosition = new Vector3(objectiveHeader.transform.localPosition.x, 262.2818f + objective.TextSize().y, objectiveHeader.transform.localPosition.z);
                    break;
                case "maptext":
                    maptext.text = text;
                    break;
             }
        }

        private IEnumerator Pause(string time)
        {
            // The time attribute is read as seconds.
            float pauseTime = DataHelper.ParseFloat(time);            

            yield return new WaitForSeconds(pauseTime);
        }

        /// <summary>
        /// The first lookup for a name is cached, even when nothing is found, so GameObject.Find
        /// runs once per name. Reset keeps cached objects, so ones hidden earlier can be shown again.
        /// </summary>
        private void ActivateObjects(string target, bool isActive)
        {
            GameObject go = null;

            if (goCache.ContainsKey(target))
            {
                go = goCache[target];
            }
            else
            {
                // GameObject.Find returns only active objects, so a target inactive at its first
                // lookup is cached as null and stays unreachable.
                go = GameObject.Find(target);
                goCache.Add(target, go);

            }

            if (go != null)
            {
                go.SetActive(isActive);
            }
            else
            {
                Debug.LogError("Target for activation not found " + target);
            }
        }

        private void PlayAudio(string audioFile) {            
            // Clips load from "Audio/Briefings/" plus the node text. The briefing does not wait
            // for the clip, so the next step runs in the same frame.
            AudioClip clip = Resources.Load(PathToAudioFiles + audioFile) as AudioClip;

            if (clip != null)
            {
                AudioHandler.Instance.PlayAudio(clip);
            }
            else
            {
                Debug.LogError("Missing briefing audiofile " + PathToAudioFiles + audioFile);
            }            
        }

        private void InitSHModel()
        {
            Combat.Model = new SHModel();
            // P2P games always use Normal difficulty and the hotseat slot number; every other type
            // uses the chosen difficulty and slot -1.
            if (GameStartData.StartGameType == GameType.P2P)
                SHModel.Instance.Init(GameStartData.LevelName, GameStartData.StartGameType, GameDifficulty.Normal, SelectHotseatSlotScreen.SlotNum);
            else
                SHModel.Instance.Init(GameStartData.LevelName, GameStartData.StartGameType, GameStartData.GameDifficulty, -1);
        }

        public override void Hide()
        {
            base.Hide();
            // Any Hide while the flag is false, including calls from outside this class, only
            // hides the screen.
            if (!isGameSetToStart)
                return;
            MainMenuController.Instance.FadeOut();
            // The delay runs on MainMenuController.Instance, so it does not depend on this screen
            // staying active after base.Hide.
            MainMenuController.Instance.StartCoroutine(StartGameWhenFadedOut());
        }

        private IEnumerator StartGameWhenFadedOut()
        {
            yield return new WaitForSeconds(2.0f);
            // The model is set on Combat before PlayGame runs.
            InitSHModel();
            GameManager.PlayGame();
        }

        private IEnumerator StartMusic()
        {
            // Waits one frame before switching back to the main menu music.
            yield return null;
			MusicHandler.Instance.PlayMusic(MainMenuController.Instance.MainMenuMusic, true);
        }

        public void RunBriefing()
        {
            briefingRoutine = this.StartCoroutine(this.DoRunBriefing());
        }

        private void OnButtonClicked(MonoBehaviour sender)
        {
            // Clearing the flag first means a Hide reached while going back does not start the
            // game.
            if (sender.name == "BackButton")
            {
                isGameSetToStart = false;
                AudioHandler.Instance.StopAll();
                if (briefingRoutine != null)
                    this.StopCoroutine(briefingRoutine);
                Reset();
                this.StartCoroutine(this.StartMusic());
                GUIScreenManager.Instance.GotoPreviousState();
            }
            else if (sender.name == "ContinueButton")
            {
                AudioHandler.Instance.StopAll();
                if (briefingRoutine != null)
                    this.StopCoroutine(briefingRoutine);
                // Reset runs before the flag is set and Hide is called, so the texts and map are
                // cleared before the fade-out.
                Reset();
                isGameSetToStart = true;
                this.Hide();
            }
        }
    }
}
