/*
 * Runs text console commands that change debug and cheat settings, open placement tools, post
 * notifications or change the game clock. The constructor fills a table that maps lowercase
 * command names to delegates, plus optional help text for some of them. Execute splits an input
 * line on spaces, finds the delegate by its lowercased first word and hands it the whole word
 * array, so arguments[1] is the first argument. Most commands set flags on SHModel.Instance.Cheats
 * or on other singletons, and several refuse to run outside the UserInput state.
 */
using EvteLio.MissionControlSystem;
using System;
using System.Collections.Generic;
using GarroTix.Core;
using Game.Model;

namespace GarroTix.NetworkedCombatSystem.Model
{
	public class CommandManager
	{
		private delegate void CommandDelegate(string[] arguments);
		
		/// <summary>
		/// Keys are written in lowercase because Execute lowercases the name it looks up, so a key
		/// containing capitals could never be reached.
		/// </summary>
		private Dictionary<string, CommandDelegate> commands;
		/// <summary>
		/// Help text by command name; only some commands have an entry, and help prints it under
		/// the name.
		/// </summary>
		private Dictionary<string, string> documentation;
		
		public CommandManager() 
		{
			Init();
		}
		
		private void Init()
		{
			commands = new Dictionary<string,CommandDelegate>();
			documentation = new Dictionary<string, string>();
			
			// Each enable and disable pair sets a flag to a fixed value, so repeating one leaves
			// the same state; devilcommander and debug flip their flag on every call.
			commands["closewin_enable"] = delegate(string[] arguments)
			{
			    SHModel.Instance.Cheats.CloseWin = true;
				Debugger.LW("Marines will always win close attacks !");
			};
			commands["closewin_disable"] = delegate(string[] arguments)
			{
			    SHModel.Instance.Cheats.CloseWin = false;
				Debugger.LW("Close attacks are now normal");
			};
			commands["fullammo"] = delegate(string[] arguments)
			{
                // Commands that act on units or open placement views are refused outside UserInput
                // and only log an error.
                if (StateManager.State != GameStates.UserInput)
                {
                    Debugger.LogError("Can only perform this in UserInput state");
                    return;
                }
			    var unit = SHTurnController.Instance.GetCurrentUnit();
                if (unit == null)
			        return;
                // The refill is a ReloadAction flagged Cheat and run through
                // ActionManager.PerformAction, not a direct change to the weapon's ammo.
                var weapon = unit.GetRangeWeapon();
                if (weapon == null || weapon.Ammo == 0)
			        return;
                var action = new GameActions.ReloadAction(unit, weapon);
                action.Cheat = true;
                ActionManager.Instance.PerformAction(action);
			};
			commands["genestealer"] = delegate(string[] arguments)
			{
                if (StateManager.State != GameStates.UserInput)
                {
                    Debugger.LogError("Can only perform this in UserInput state");
                    return;
                }
			    var direction = UnitDirections.North;
			    // Direction parsing ignores case. A missing argument and an unknown name both land
			    // in the catch and fall back to North; for example, "genestealer north" gives
			    // arguments[1] "north".
			    try
			    {
			        direction = (UnitDirections)Enum.Parse(typeof (UnitDirections), arguments[1], true);
			    }
			    catch
			    {
			        direction = UnitDirections.North;
			    }
			    ActionManager.Instance.SafeSelectActionView(typeof(CheatPlaceUnitActionView), UnitSHID.Genestealer, direction);
			};
			commands["broodlord"] = delegate(string[] arguments)
			{
                if (StateManager.State != GameStates.UserInput)
                {
                    Debugger.LogError("Can only perform this in UserInput state");
                    return;
                }
			    var direction = UnitDirections.North;
			    try
			    {
                    direction = (UnitDirections)Enum.Parse(typeof(UnitDirections), arguments[1], true);
			    }
			    catch
			    {
			        direction = UnitDirections.North;
			    }
			    ActionManager.Instance.SafeSelectActionView(typeof(CheatPlaceUnitActionView), UnitSHID.Broodlord, direction);
			};
			commands["blip"] = delegate(string[] arguments)
			{
                if (StateManager.State != GameStates.UserInput)
                {
                    Debugger.LogError("Can only perform this in UserInput state");
                    return;
                }
			    int num = 0;
			    // If reading or parsing the count throws, a value from Combat.Random.Next(1, 4) is
			    // used instead; the placed blip always faces North.
			    try
			    {
			        num = DataHelper.ParseInt(arguments[1]);
			    }
			    catch
			    {
			        num = Combat.Random.Next(1, 4);
			    }
			    var direction = UnitDirections.North;
			    ActionManager.Instance.SafeSelectActionView(typeof(CheatPlaceUnitActionView), UnitSHID.Blip, direction, num);
			};
			commands["distance"] = delegate(string[] arguments)
			{
                if (StateManager.State != GameStates.UserInput)
                {
                    Debugger.LogError("Can only perform this in UserInput state");
                    return;
                }
			    ActionManager.Instance.SafeSelectActionView(typeof(CheatTestDistanceActionView));
			};
			commands["jam_enable"] = delegate(string[] arguments)
			{
			    // NoJam is the reverse of the command name, so jam_enable sets it false and
			    // jam_disable sets it true.
			    SHModel.Instance.Cheats.NoJam = false;
				Debugger.LW("Jams are now enabled");
			};
			commands["jam_disable"] = delegate(string[] arguments)
			{
		        SHModel.Instance.Cheats.NoJam = true;
				Debugger.LW("Jams are now disabled");
			};
			commands["mal_enable"] = delegate(string[] arguments)
			{
                SHModel.Instance.Cheats.Malfunction = true;
				Debugger.LW("Assault cannon will explode now !");
			};
			commands["mal_disable"] = delegate(string[] arguments)
			{
                SHModel.Instance.Cheats.Malfunction = false;
				Debugger.LW("Malfunction cheat disabled");
			};
			commands["alwayshit_enable"] = delegate(string[] arguments)
			{
                SHModel.Instance.Cheats.AlwaysHit = true;
				Debugger.LW("Terminators will always hit enemies now !");
			};
			commands["alwayshit_disable"] = delegate(string[] arguments)
			{
                SHModel.Instance.Cheats.AlwaysHit = false;
				Debugger.LW("Normal hit mode restored");
			};
			
			commands["gui_enable"] = delegate(string[] arguments)
			{
			    UICamera.current.gameObject.SetActive(true);
				Debugger.LW("GUI shown");
			};
			commands["gui_disable"] = delegate(string[] arguments)
			{
			    UICamera.current.gameObject.SetActive(false);
				Debugger.LW("GUI hidden");
			};
			
			commands["ac_disable"] = delegate(string[] arguments)
			{
			    CameraManager.Instance.DEBUG_DeactivateActionCam = true;
				Debugger.LW("Action camera disabled !");
			};
			commands["ac_enable"] = delegate(string[] arguments)
			{
			    CameraManager.Instance.DEBUG_DeactivateActionCam = false;
				Debugger.LW("Action camera enabled !");
			};
			
			commands["devilcommander"] = delegate(string[] arguments)
			{
                SHModel.Instance.Cheats.DevilCommander = !SHModel.Instance.Cheats.DevilCommander;
				Debugger.LW("Devil commander mode: " + SHModel.Instance.Cheats.DevilCommander);
			};
			
			commands["debug"] = delegate(string[] arguments)
			{
                SHModel.Instance.DebugMode = !SHModel.Instance.DebugMode;
				Debugger.LW("Debug mode: " + SHModel.Instance.DebugMode);
			};
			
			commands["wallhiding"] = delegate(string[] arguments)
			{
			    // Subcommands are matched exactly and are case-sensitive, and an unrecognised one
			    // does nothing; facing reads its value from arguments[2].
			    if (arguments[1] == "info")
				    HideRendererManager.Instance.LogInfo();
				else if (arguments[1] == "all")
                    HideRendererManager.Instance.ShowAll();
				else if (arguments[1] == "facing")
                    HideRendererManager.Instance.SetFacing(DataHelper.ParseInt(arguments[2]));
			};
			documentation["wallhiding"] = "arguments:\n" +
			                              "- info : prints a list of all renderers and their direction.\n" + 
			                              "-all : Unhides all hidden objects.\n" +
			                              "- facing : Set the current facing.";
			
			// Prints the mission control tree twice, with true and then false, then every command
			// name with its documentation indented. Replacing the line breaks keeps multi-line
			// help text indented under its name.
			commands["help"] = delegate(string[] arguments)
			{
                Debugger.L(MissionControlManager.Instance.PrintTree(true));
                Debugger.L(MissionControlManager.Instance.PrintTree(false));

			    string helpText = "Commands:";
				// Commands appear in the Dictionary's enumeration order, which is not guaranteed
				// to match the order they were added.
				foreach(var key in commands.Keys)
				{
				    helpText += "\n\t" + key;

				    if (documentation.ContainsKey(key))
				    {
				        helpText += "\n\t\t" + documentation[key].Replace("\n", "\n\t\t");
				    }
				}
				
				Debugger.L(helpText);
			};
			documentation["help"] = "Displays a list all entities and a list of all the commands.";
			
			
		    commands["gamenotify"] = delegate(string[] arguments)
		    {
                string header = Localizer.GetText("GAME_TEXT_GAMENOTIFICATION");
                // Arguments replace the header and description by position. Because the input is
                // split on spaces, each replacement is one word: "gamenotify Hello world" sets
                // header "Hello" and description "world".
                if (arguments.Length > 1)
                {
                    header = arguments[1];
                }

                string description = Localizer.GetText("GAME_TEXT_GAMENOTIFICATION_FROMCOMMANDLINE");
                if (arguments.Length > 2)
                {
                    description = arguments[2];
                }

                Debugger.L("GameNotify: " + header + " - " + description);

                EvteLio.SpaceHulk.GUI.IngameGUIManager.Instance.ShowNotification(header, description, false);
		    };

		    commands["globalnotify"] = delegate(string[] arguments)
		    {
                string header = Localizer.GetText("GAME_TEXT_GLOBALNOTIFICATION");
                if (arguments.Length > 1)
                {
                    header = arguments[1];
                }

                string description = Localizer.GetText("GAME_TEXT_GLOBALNOTIFICATION_SUB");
                if (arguments.Length > 2)
                {
                    description = arguments[2];
                }

                // A third argument replaces the second description line; the icon path and the
                // notification type are fixed.
                string description2 = Localizer.GetText("GAME_TEXT_GLOBALNOTIFICATION_DESC");
                if (arguments.Length > 3)
                {
                    description2 = arguments[3];
                }

                Debugger.L("GlobalNotify: " + header + " - " + description + " - " + description2);

                EvteLio.SpaceHulk.GUI.GlobalNotification.Queue(header, description, description2, "Achievements/SH_Achievements/CLAWS", EvteLio.SpaceHulk.GUI.GlobalNotification.NotificationType.MultiplayerMessage);
		    };

		    commands["serialize"] = delegate(string[] arguments)
		    {
		        Debugger.L("Serializing entities...");
		        MissionControlManager.Instance.Serialize();
		    };

		    commands["timescale"] = delegate(string[] arguments)
		    {
		        // With no argument the scale goes back to 1.0; a value such as 0.5 makes scaled
		        // game time run at half speed through Time.timeScale.
		        float timescale = 1.0f;
		        if (arguments.Length > 1)
		        {
		            timescale = DataHelper.ParseFloat(arguments[1]);
		        }

		        Debugger.L("Setting timescale to " + timescale);
		        UnityEngine.Time.timeScale = timescale;
		    };

		    commands["updategui"] = delegate(string[] arguments)
		    {
		        EvteLio.SpaceHulk.GUI.IngameGUIManager.Instance.UpdateGUI();
		    };
		}
		
		/// <summary>
		/// Returns false for an unknown name without running anything. Only the name is lowercased,
		/// so arguments keep their case; repeated spaces produce empty entries that shift the
		/// arguments, so "blip  2" has an empty arguments[1].
		/// </summary>
		public bool Execute(string command)
		{
			var split = command.Split(' ');
			var commandName = split[0].ToLower();
			CommandDelegate commandDelegate;
			if (commands.TryGetValue(commandName, out commandDelegate))
			{
				commandDelegate(split);
				return true;
			}

			return false;
		}
	}
}
