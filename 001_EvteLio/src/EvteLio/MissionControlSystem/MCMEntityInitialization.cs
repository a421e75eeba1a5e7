using Game.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using Game;
using UnityEngine;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;

namespace EvteLio.MissionControlSystem {
	/// <summary>
	/// Mission Control Manager Entity Structure Initializer.
	/// </summary>
	public static class MCMEntityInitialization {
		
		/// <summary>
		/// Initializes the MCM data contained in the level as 
		/// entity structure, entities, expressions & triggers.
		/// </summary>
		/// <remarks>
		/// <para>When a new value is added here make sure you add it to the 
		/// the GUIStates class in script :</para>
		/// <para>&apos;MCMLegend View/MissionScriptEditorView/GUIStates.Init()&apos;</para>
		/// <para>This is so users see the new values when they start building their expressions.</para>
		/// </remarks>
		public static void Initialize() {
			
			MissionControlManager mcm = Manager.MissionControlManager;
			
			// Level
			// ===================
			mcm.Level = new Entity("Level");
			mcm.Level.Description = "All components placed in the leves will be found under this item";
			// Level is registered first because the mission objective getters look up zones as its
			// children.
			mcm.AddRootEntity(mcm.Level);
			
			// A constant defined to always return 0.
			// ===================
			Entity constantFalse = new Constant("False", 0.0f);
			constantFalse.Description = "A constant always returning 0. Cannot be set.";
			mcm.AddRootEntity(constantFalse);
			// This constant has a fixed value, so there is nothing to save with the game state.
			constantFalse.IsSerializable = false; // This one needs not be saved as a NVP
			
			// TrueConstant defined to always return 1.
			// ===================
			Entity constantTrue = new Constant("True", 1.0f);
			constantTrue.Description = "A constant always returning 1. Cannot be set.";
			mcm.AddRootEntity(constantTrue);
			constantTrue.IsSerializable = false; // This one needs not be saved as a NVP

			
			// Entity defined as the current turn number.
			// ===================
			EntityValue tempEv = new EntityValue("TurnCount");
			if (SHModel.Instance != null) {
				// MapData is possibly not initialized
				tempEv.CustomValueGet = delegate(EntityValue sender) {
						return SHTurnController.Instance.CurrentTurn;
					};
			}
			mcm.AddRootEntity(tempEv);
			tempEv.IsSerializable = false;


			// Variables
			// ==============
			tempEv = new EntityValue("Var1");
			mcm.AddRootEntity(tempEv);
			tempEv.IsSerializable = true;

			tempEv = new EntityValue("Var2");
			mcm.AddRootEntity(tempEv);
			tempEv.IsSerializable = true;

			tempEv = new EntityValue("Var3");
			mcm.AddRootEntity(tempEv);
			tempEv.IsSerializable = true;

			tempEv = new EntityValue("Var4");
			mcm.AddRootEntity(tempEv);
			tempEv.IsSerializable = true;

			tempEv = new EntityValue("Var5");
			mcm.AddRootEntity(tempEv);
			tempEv.IsSerializable = true;

			tempEv = new EntityValue("Var6");
			mcm.AddRootEntity(tempEv);
			// must be serializable as saving and loading of the game state
			// depends on storing its value
			tempEv.IsSerializable = true;


			// Game Settings
			// ==============
			// Set up GameType constants & entity
			tempEv = new EntityValue("GameTypeCoop", 0f);
			mcm.AddRootEntity(tempEv);
			tempEv = new EntityValue("GameTypeVS", 1f);
			mcm.AddRootEntity(tempEv);
			tempEv = new EntityValue("GameTypeSingle", 2f);
			mcm.AddRootEntity(tempEv);
			tempEv = new EntityValue("GameTypeHotseat", 3f);
			mcm.AddRootEntity(tempEv);
			tempEv = new EntityValue("GameType");
			mcm.AddRootEntity(tempEv);
			// The returned numbers match the GameTypeCoop to GameTypeHotseat constants above, so
			// expressions can compare GameType against them. The result is -1 with no model or for
			// any other game type.
			tempEv.CustomValueGet = delegate(EntityValue sender) {
				if (SHModel.Instance == null) {
					return -1;
				} else if (SHModel.Instance.CurrentGameType == GameType.NetworkCOOP) {
					return 0f;
				} else if (SHModel.Instance.CurrentGameType == GameType.NetworkVS) {
					return 1f;
				} else if (SHModel.Instance.CurrentGameType == GameType.Single) {
					return 2f;
				} else if (SHModel.Instance.CurrentGameType == GameType.P2P) {
					return 3f;
				}
				return -1f;
			};
			// Set up GameDifficulty constants & entity
			tempEv = new EntityValue("GameDifficulty");
			mcm.AddRootEntity(tempEv);
			tempEv.CustomValueGet = delegate(EntityValue sender) {
				if (SHModel.Instance == null) {
					return -1;
				}
				// This is the difficulty enum's underlying integer, or -1 when no model exists.
				return (int)SHModel.Instance.CurrentGameDifficulty;
			};


			// Space Marines
			// ==========
			mcm.SpaceMarines = new Entity("SpaceMarines");
			mcm.AddRootEntity(mcm.SpaceMarines);
			
			BoolEntity tempBE = new BoolEntity("HasWon");
			tempBE.CustomValueSet = hasWonSetter;
			mcm.SpaceMarines.AddChild(tempBE);
			tempBE.IsSerializable = false;
			
			tempEv = new EntityValue("ExitCount", 0f);
			if (SHModel.Instance != null) {
				// MapData is possibly not initialized
				tempEv.CustomValueGet = delegate(EntityValue sender) {
						// The count is read live from the model, which already keeps it in the
						// game state.
						return SHModel.Instance.GetExitUnits().Count;
					};
			}
			mcm.SpaceMarines.AddChild(tempEv);
			// should it be saved? - value is stored already directly in game state
			tempEv.IsSerializable = false;
			
			tempEv = new EntityValue("InPlayCount", 0f);
			if (SHModel.Instance != null) {
				tempEv.CustomValueGet = InPlayCountGetter;
			}
			mcm.SpaceMarines.AddChild(tempEv);
			// should not be saved as it is dependant on other era.
			tempEv.IsSerializable = false;
			
			tempEv = new EntityValue("KilledCount", 0f);
			if (SHModel.Instance != null) {
				// MapData is possibly not initialized
				tempEv.CustomValueGet = delegate(EntityValue sender) {
						return SHModel.Instance.GetDeadGameUnits(UnitFaction.Faction1).Count;
					};
			}
			mcm.SpaceMarines.AddChild(tempEv);
			// should it be saved? - value is stored already directly in game state
			tempEv.IsSerializable = false;
			
			tempEv = new EntityValue("RevivedCount", 0f);
			if (SHModel.Instance != null) {
				// MapData is possibly not initialized
				tempEv.CustomValueGet = delegate(EntityValue sender) {
						return SHModel.Instance.GetRevivedUnits().Count;
					};
			}
			mcm.SpaceMarines.AddChild(tempEv);
			// should it be saved? - value is stored already directly in game state
			tempEv.IsSerializable = false;
			
			tempEv = new EntityValue("SustainedFireEnabled", 1f);
			if (SHModel.Instance != null) {
				// MapData is possibly not initialized
				tempEv.CustomValueGet = delegate(EntityValue sender) {
						return (SHModel.Instance.SustainedFireEnabled ? 1 : 0);
					};
			}
			tempEv.CustomValueSet = delegate(EntityValue sender, float value) {
					// Only exactly 1.0 turns sustained fire on. Any other value, such as 2 or 0.5,
					// turns it off. The HasX setters instead treat any non-zero value as true.
					if (value == 1.0f) {
						SHModel.Instance.SustainedFireEnabled = true;
					} else {
						SHModel.Instance.SustainedFireEnabled = false;
					}
					return value;
				};
			tempEv.IsSerializable = false;
			mcm.SpaceMarines.AddChild(tempEv);
			
			tempBE = new BoolEntity("HasExitedWithSample");
			tempBE.CustomValueGet = delegate(EntityValue sender) {
					// Outside a game the sample state is not read, and the getter returns 0.
					if (!SceneManager.Instance.IsInGame) {
						return 0f;
					}
					return (SHModel.Instance.SampleHasExited() ? 1 : 0);
				};
			tempBE.IsSerializable = false;
			mcm.SpaceMarines.AddChild(tempBE);
			
			tempEv = new EntityValue("ExtractorsLeft");
			mcm.SpaceMarines.AddChild(tempEv);
			tempEv.CustomValueGet = ExtractorsLeft;
			tempEv.IsSerializable = false;
			
			
			// Genestealers
			// ==========
			Entity tyranids = new Entity("Tyranids");
			mcm.AddRootEntity(tyranids);
			
			tempBE = new BoolEntity("HasWon");
			tempBE.CustomValueSet = hasWonSetter;
			tyranids.AddChild(tempBE);
			tempBE.IsSerializable = false;
			
			tempBE = new BoolEntity("HasBroodlord");
			tempBE.CustomValueSet = delegate(EntityValue sender, float value) {
					// Any value whose magnitude exceeds epsilon counts as true. The value is
					// returned so it can be set inline.
					if (Mathf.Abs(value) > Mathf.Epsilon) {
						SHModel.Instance.GenestealerData.HasBroodlord = true;
					} else {
						SHModel.Instance.GenestealerData.HasBroodlord = false;
					}
					return value;
				};
			if (SHModel.Instance != null) {
				tempBE.CustomValueGet = delegate(EntityValue sender) {
						return SHModel.Instance.GenestealerData.HasBroodlord ? 1 : 0;
					};
			}
			tyranids.AddChild(tempBE);
			tempBE.IsSerializable = false;
			
			tempEv = new EntityValue("KilledCount");
			tempEv.CustomValueGet = delegate(EntityValue sender) {
					float deaths = 0;
					if (SHModel.Instance != null) {
						foreach (SHUnit unit in SHModel.Instance.Units) {
							// Blips are left out, so only revealed genestealers count as kills.
							if (unit.IsDead() && unit.Faction == UnitFaction.Faction2 && unit.ClassID != UnitClassID.Blip) {
								deaths = deaths + 1;
							}
						}
					}
					return deaths;
				};
			tyranids.AddChild(tempEv);
			tempEv.IsSerializable = false;
			// Blip Stack
			Entity blipStack = new Entity("BlipStack");
			tyranids.AddChild(blipStack);
			// Enabled/Disabled by bools.
			tempBE = new BoolEntity("Has1Blips");
			tempBE.CustomValueSet = blipsSetter;
			if (SHModel.Instance != null) {
				tempBE.CustomValueGet = blipsGetter;
			}
			blipStack.AddChild(tempBE);
			tempBE.IsSerializable = false;
			tempBE = new BoolEntity("Has2Blips");
			tempBE.CustomValueSet = blipsSetter;
			if (SHModel.Instance != null) {
				tempBE.CustomValueGet = blipsGetter;
			}
			blipStack.AddChild(tempBE);
			tempBE.IsSerializable = false;
			tempBE = new BoolEntity("Has3Blips");
			tempBE.CustomValueSet = blipsSetter;
			if (SHModel.Instance != null) {
				tempBE.CustomValueGet = blipsGetter;
			}
			blipStack.AddChild(tempBE);
			tempBE.IsSerializable = false;
			tempEv = new EntityValue("EmptyCount");
			blipStack.AddChild(tempEv);
			tempEv.Description = "Indicates how many times the blips stack has been emptied out.";
			if (SHModel.Instance != null) {
				tempEv.CustomValueGet = delegate(EntityValue sender) {
						return SHModel.Instance.GenestealerData.EmptyCount;
					};
			}
			tempEv.IsSerializable = false;
			tempBE = new BoolEntity("RefillEnabled");
			blipStack.AddChild(tempBE);
			tempBE.Description = ".";
			if (SHModel.Instance != null) {
				tempBE.CustomValueGet = delegate(EntityValue sender) {
						return (SHModel.Instance.GenestealerData.RefillStack ? 1 : 0);
					};
			}
			tempBE.CustomValueSet = delegate(EntityValue sender, float value) {
					// Any value whose magnitude exceeds epsilon enables refilling the blip stack
					// once it is emptied.
					if (Mathf.Abs(value) > Mathf.Epsilon) {
						SHModel.Instance.GenestealerData.RefillStack = true;
					} else {
						SHModel.Instance.GenestealerData.RefillStack = false;
					}
					return value;
				};
			tempBE.IsSerializable = false;
			tempEv = new EntityValue("InitialDraw", 2f);
			blipStack.AddChild(tempEv);
			tempEv.CustomValueSet = delegate(EntityValue sender, float value) {
					// Floors the value, so 2.7 gives 2 blips and -0.5 gives -1.
					int count = Mathf.FloorToInt(value);
					SHModel.Instance.GenestealerData.BlipsStart = count;
					return value;
				};
			if (SHModel.Instance != null) {
				tempEv.CustomValueGet = delegate(EntityValue sender) {
						return SHModel.Instance.GenestealerData.BlipsStart;
					};
			}
			tempEv.IsSerializable = false;
			tempEv = new EntityValue("DrawPerTurn", 2f);
			blipStack.AddChild(tempEv);
			tempEv.CustomValueSet = delegate(EntityValue sender, float value) {
					int count = Mathf.FloorToInt(value);
					SHModel.Instance.GenestealerData.BlipsGame = count;
					return value;
				};
			if (SHModel.Instance != null) {
				tempEv.CustomValueGet = delegate(EntityValue sender) {
						return SHModel.Instance.GenestealerData.BlipsGame;
					};
			}
			tempEv.IsSerializable = false;
			tempBE = new BoolEntity("EnableLurking");
			tyranids.AddChild(tempBE);
			tempBE.Description = "Indicate if lurking is possible (True) or not (False).";
			tempBE.CustomValueSet = delegate(EntityValue sender, float value) {
					if (Mathf.Abs(value) > Mathf.Epsilon) {
						Manager.SHModel.GenestealerData.EnabledLurking = true;
					} else {
						Manager.SHModel.GenestealerData.EnabledLurking = false;
					}
					return value;
				};
			if (SHModel.Instance != null) {
				tempBE.CustomValueGet = delegate(EntityValue sender) {
						return (Manager.SHModel.GenestealerData.EnabledLurking ? 1 : 0);
					};
			}
			tempBE.IsSerializable = false;
			tempBE = new BoolEntity("AllEntrancesBlocked");
			tyranids.AddChild(tempBE);
			tempBE.Description = "Indicate if all entrances are blocked (True) or not (False) by nearby marines.";
			if (SHModel.Instance != null) {
				tempBE.CustomValueGet = allEntrancesBlockedGetter;
			}
			tempBE.IsSerializable = false;
			
			
			// MCM specific
			tempBE = new BoolEntity("OneBlipInAreaPerTurn");
			tyranids.AddChild(tempBE);
			tempBE.CustomValueSet = delegate(EntityValue sender, float value) {
					if (Mathf.Abs(value) > Mathf.Epsilon) {
						Manager.SHModel.GenestealerData.OneBlipInAreaPerTurn = true;
					} else {
						Manager.SHModel.GenestealerData.OneBlipInAreaPerTurn = false;
					}
					return value;
				};
			tempBE.IsSerializable = false;
			// Mission specific stuff ends here <
			
			
			// GS specific
			tempEv = new EntityValue("FixedBlipsCount");
			blipStack.AddChild(tempEv);
			tempEv.CustomValueSet = delegate(EntityValue sender, float value) {
					// The cast truncates toward zero, so 2.9 gives 2 and -1.5 gives -1.
					// Mathf.FloorToInt, used for InitialDraw, would give -2 for -1.5.
					SHModel.Instance.GenestealerData.FixedBlipsCount = (int)value;
					return value;
				};
			tempEv.IsSerializable = false;
			tempEv = new EntityValue("FixedGSCount");
			blipStack.AddChild(tempEv);
			tempEv.CustomValueSet = delegate(EntityValue sender, float value) {
					SHModel.Instance.GenestealerData.FixedGSCount = (int)value;
					return value;
				};
			tempEv.IsSerializable = false;
			tempEv = new EntityValue("GenestealersLeft");
			tyranids.AddChild(tempEv);
			tempEv.IsSerializable = false;
			tempEv.CustomValueGet = delegate(EntityValue sender) {
					// Returns 0 when no model exists, so expressions can still be evaluated
					// outside a game.
					if (Manager.SHModel == null) {
						return 0;
					}
					return Manager.SHModel.GetGenestealersLeft();
				};
				
			
			// Map Objects
			// =======
			mcm.Objects = new Entity("Objects");
			mcm.Objects.Description = "The objects existing in the current mission";
			mcm.AddRootEntity(mcm.Objects);
			
			// CAT
			constantFalse = new Entity(WeaponKitID.CAT.ToString());
			mcm.Objects.AddChild(constantFalse);
			// CatIsExited
			tempEv = new EntityValue("IsExited");
			constantFalse.AddChild(tempEv);
			if (SHModel.Instance != null) {
				tempEv.CustomValueGet = delegate(EntityValue sender) {
						return (SHModel.Instance.ObjectHasExited(WeaponKitID.CAT.ToString()) ? 1 : 0);
					};
			}
			tempEv.IsSerializable = false;
			
			// Chalice
			constantFalse = new Entity(WeaponKitID.Chalice.ToString());
			mcm.Objects.AddChild(constantFalse);
			// ChaliceIsExited
			tempEv = new EntityValue("IsExited");
			constantFalse.AddChild(tempEv);
			if (SHModel.Instance != null) {
				tempEv.CustomValueGet = delegate(EntityValue sender) {
						return (SHModel.Instance.ObjectHasExited(WeaponKitID.Chalice.ToString()) ? 1 : 0);
					};
			}
			tempEv.IsSerializable = false;
			
			
			// Dead Marines 
			UnitEntity tempUE = new UnitEntity(UnitSHID.DeadSpaceMarine);
			mcm.Objects.AddChild(tempUE);
			
			
			// Vital Components
			constantFalse = new Entity(WeaponKitID.VitalComponent.ToString());
			mcm.Objects.AddChild(constantFalse);
			// IsExited
			tempEv = new EntityValue("IsExited");
			constantFalse.AddChild(tempEv);
			if (SHModel.Instance != null) {
				tempEv.CustomValueGet = delegate(EntityValue sender) {
						return (SHModel.Instance.ObjectHasExited(WeaponKitID.VitalComponent.ToString()) ? 1 : 0);
					};
			}
			// CarrierAlive
			tempEv = new EntityValue("CarrierAlive");
			constantFalse.AddChild(tempEv);
			if (SHModel.Instance != null) {
				tempEv.CustomValueGet = delegate(EntityValue sender) {
						// Returns 1 as soon as any living, non-object marine is carrying a vital
						// component.
						foreach (SHUnit unit in SHModel.Instance.Units) {
							if (unit.Faction != UnitFaction.Faction1 || unit.IsDead() || unit.ObjectUnit) {
							} else {
								if (unit.GetItem(WeaponKitID.VitalComponent.ToString()) != null) {
									return 1;
								}
							}
						}
						return 0;
					};
			}
			tempEv.IsSerializable = false;
			// ExitedCount
			tempEv = new EntityValue("ExitedCount");
			constantFalse.AddChild(tempEv);
			if (SHModel.Instance != null) {
				tempEv.CustomValueGet = delegate(EntityValue sender) {
						return SHModel.Instance.ObjectsExited(WeaponKitID.VitalComponent.ToString());
					};
			}
			// KilledCount
			tempEv = new EntityValue("KilledCount");
			constantFalse.AddChild(tempEv);
			if (SHModel.Instance != null) {
				tempEv.CustomValueGet = delegate(EntityValue sender) {
						int count = 0;
						foreach (SHUnit unit in SHModel.Instance.Units) {
							// This counts dead marines that still hold a vital component, leaving
							// out those that exited the map and object units.
							if (unit.Faction != UnitFaction.Faction1 || unit.IsDead() == false || unit.ExitedMap || unit.ObjectUnit) {
							} else {
								if (unit.GetItem(WeaponKitID.VitalComponent.ToString()) != null) {
									++count;
								}
							}
						}
						return count;
					};
			}
			tempEv.IsSerializable = false;
			
			
			// Map Objects End <<<<<<<<
			
			// Random
			// ======
			// Some ?math? for the MCM
			Entity rng = new Entity("Random");
			mcm.AddRootEntity(rng);
			// Set up entities
			tempEv = (EntityValue)rng.AddChild(new EntityValue("D6"));
			tempEv.CustomValueGet = delegate(EntityValue sender) {
					// range is exclusive so the max will never appear
					return UnityEngine.Random.Range(1, 7);
				};
			tempEv.IsSerializable = false;
			tempEv = (EntityValue)rng.AddChild(new EntityValue("D6x2"));
			tempEv.CustomValueGet = delegate(EntityValue sender) {
					// range is exclusive so the max will never appear
					return UnityEngine.Random.Range(1, 7) + UnityEngine.Random.Range(1, 7);
				};
			tempEv.IsSerializable = false;
			tempEv = (EntityValue)rng.AddChild(new EntityValue("D6x3"));
			tempEv.CustomValueGet = delegate(EntityValue sender) {
					// range is exclusive so the max will never appear
					return UnityEngine.Random.Range(1, 7) + 
						UnityEngine.Random.Range(1, 7) + UnityEngine.Random.Range(1, 7);
				};
			tempEv.IsSerializable = false;
			tempEv = (EntityValue)rng.AddChild(new EntityValue("D6x2_10"));
			tempEv.CustomValueGet = delegate(EntityValue sender) {
					// range is exclusive so the max will never appear
					return Mathf.Min((UnityEngine.Random.Range(1, 7) + UnityEngine.Random.Range(1, 7)), 10);
				};
			tempEv.IsSerializable = false;
			
			
			// Mission Objectives
			// ==================
			tempBE = new BoolEntity("M4_ZonesCleansed", false);
			// The entity is hidden from the editor but can still be evaluated by name.
			tempBE.Visible = false; // not useful to the editor
			mcm.AddRootEntity(tempBE);
			tempBE.CustomValueGet = M4_ZonesCleansedGetter;
			tempBE.IsSerializable = false;
			
			tempBE = new BoolEntity("M4_IsDeadOrAoutOfAmmo", false);
			tempBE.Visible = false; // not useful to the editor
			mcm.AddRootEntity(tempBE);
			tempBE.CustomValueGet = M4_IsDeadOrAoutOfAmmo;
			tempBE.IsSerializable = false;
			// <
			
			
			// Triggers
			// ========
			// If the space marines run out of units, let GS win without the game progressing
			Trigger trigger = new Trigger();
			trigger.WhenToExecute = TriggerType.OnTurnsEnd;
			// The priority is set above any designer trigger so the defeat check is evaluated
			// first.
			trigger.Priority = 9999; // Evaluate it first
			// The trigger fires at each turn's end. It reads InPlayCount, which counts only
			// conscious marines that have not exited. So it fires once every marine is dead,
			// unconscious or off the map, even if some exited.
			trigger.Condition = new Expression[1] { Expression.Parse("SpaceMarines.InPlayCount==0") };
			trigger.Effect = new Expression[1] { Expression.Parse("Tyranids.HasWon=True") };
			mcm.AddTrigger(trigger);
			
		}
		
		/// <summary>
		/// A custom Setter for the HasWon property.
		/// Since HasWon is shared by two factions (defined in this class),
		///  their Setters pass the (re)set through here. It allows a max of
		///  one faction to be set as winners at any point.
		/// </summary>
		/// <param name='sender'>
		/// The entity value setting the HasWon property.
		/// </param>
		/// <param name='value'>
		/// The value to which the has won property is being set.
		/// </param>
		private static float hasWonSetter(EntityValue sender, float value) {
			// (re)setting hasWon should overwrite everything
			// including True/False
			if (Mathf.Abs(value) <= Mathf.Epsilon) {
				Manager.MissionControlManager.GameWinState = 
					MissionControlManager.GameWinStates.None;
			} else {
				// The winner is chosen by the parent entity's name. Both HasWon entities share
				// this setter, so renaming the SpaceMarines entity would send marine wins to
				// Tyranids.
				if (sender.Parent.Name == "SpaceMarines") {
					Manager.MissionControlManager.GameWinState = 
						MissionControlManager.GameWinStates.SpaceMarines;
				} else {
					Manager.MissionControlManager.GameWinState = 
						MissionControlManager.GameWinStates.Tyranids;
				}
			}
			// allow inline setting of hasWon
			return value;
		}
		/// <summary>
		/// This is the setter shared by the three HasNBlips entities. Any value whose magnitude
		/// exceeds epsilon enables the matching blip, so -1 also enables it. The value is returned
		/// unchanged so that inline assignment still works.
		/// </summary>
		public static float blipsSetter(EntityValue sender, float value) {
			if (SHModel.Instance == null) {
				// should never happen; setting object is readonly during gameplay.
				return value;
			}
			bool changeValue = false;
			if (Mathf.Abs(value) > Mathf.Epsilon) {
				changeValue = true;
			}
			// The field is chosen by the entity's own name. A BlipStack entity whose name matches
			// no case is ignored here, and the getter reports 0 for it.
			switch (sender.Name) {
			case "Has1Blips":
				Manager.SHModel.GenestealerData.EnabledBlip1 = changeValue;
				break;
			case "Has2Blips":
				Manager.SHModel.GenestealerData.EnabledBlip2 = changeValue;
				break;
			case "Has3Blips":
				Manager.SHModel.GenestealerData.EnabledBlip3 = changeValue;
				break;
			}
			
			return value;
		}
		/// <summary>
		/// This is the getter shared by Has1Blips, Has2Blips and Has3Blips. It maps each name to
		/// its EnabledBlip flag as 1 or 0.
		/// </summary>
		public static float blipsGetter(EntityValue sender) {
			if (SHModel.Instance == null) {
				// should never happen; setting object is readonly during gameplay.
				return 1f;
			}
			bool returnValue = false;
			switch (sender.Name) {
			case "Has1Blips":
				returnValue = Manager.SHModel.GenestealerData.EnabledBlip1;
				break;
			case "Has2Blips":
				returnValue = Manager.SHModel.GenestealerData.EnabledBlip2;;
				break;
			case "Has3Blips":
				returnValue = Manager.SHModel.GenestealerData.EnabledBlip3;
				break;
			}
			if (returnValue) {
				return 1f;
			}
			return 0f;
		}
		private static float InPlayCountGetter(EntityValue sender)
		{
			// the 'in play count' is the number of alive sm-units, which have not exited.
			ArrayList SM = SHModel.Instance.GetAliveGameUnits(UnitFaction.Faction1);
			float count = 0.0f;
			foreach (SHUnit unit in SM) {
				// Unconscious marines and those that left the map are alive but not counted. This
				// count drives the defeat trigger.
				if (unit.Conscious && unit.ExitedMap == false) {
					count += 1.0f;
				}
			}
			return count;
		}
		public static float allEntrancesBlockedGetter(EntityValue sender) {
			// Returns 1 only if every lurk place has marines nearby. With no lurk places at all,
			// the result is 1.
			foreach (LurkPlace lp in Manager.SHModel.GenestealerData.LurkPlaces.Values) {
				if (lp.HasMarinesNear() == false) {
					return 0.0f;
				}
			}
			return 1.0f;
		}
	
		public static float M4_ZonesCleansedGetter(EntityValue sender) {
			if (SHModel.Instance == null) {
				return 0;
			}
			Entity levelEntity = Manager.MissionControlManager.Level;
			
			// These getters are meant only for the mission that defines Zone_RoomNorth. Without
			// that zone they return 0. The code then assumes Zone_RoomSouth and both fired-into
			// counters also exist.
			if (levelEntity.GetChild("Zone_RoomNorth") == null) {
				return 0;
			}
			ZoneEntity zoneDark = (ZoneEntity)levelEntity.GetChild("Zone_RoomNorth");
			ZoneEntity zoneCognMine = (ZoneEntity)levelEntity.GetChild("Zone_RoomSouth");
			float darkfd = ((EntityValue)zoneDark.GetChild("FlamerFiredIntoCount")).Value;
			float darkaa = ((EntityValue)zoneDark.GetChild("AssaultCannonFiredIntoCount")).Value;
			
			float minefd = ((EntityValue)zoneCognMine.GetChild("FlamerFiredIntoCount")).Value;
			float mineaa = ((EntityValue)zoneCognMine.GetChild("AssaultCannonFiredIntoCount")).Value;
			
			// A room counts as cleansed after at least one flamer shot into it, or at least two
			// assault cannon shots, since the check is count > 1.
			if (darkfd > 0 || darkaa > 1) {
				// Disabling the zone marks it as cleansed. It also ensures the log message and
				// achievement are sent only once, even though this getter runs on every
				// evaluation.
				if (zoneDark.Enabled) {
					zoneDark.Enabled = false;
					Debugger.LogInfo(DebugCategory.TRIGGERS, "NorthRoom");
					SHModel.Instance.GameLogMessage(Localizer.GetText("GAME_TEXT_MCMENTITY_CANNAVAROROOMCLEANSED"));

					Game.Model.Achievements.AchievementsHelper.SendRoomCleansedMessage("north");
				}
			}
			
			if (minefd > 0 || mineaa > 1) {
				if (zoneCognMine.Enabled) {
					zoneCognMine.Enabled = false;
					Debugger.LogInfo(DebugCategory.TRIGGERS, "SouthRoom");
					SHModel.Instance.GameLogMessage(Localizer.GetText("GAME_TEXT_MCMENTITY_AULETIOROOMCLEANSED"));
					Game.Model.Achievements.AchievementsHelper.SendRoomCleansedMessage("south");
				}
			}
			
			// Return 1 when all zones are cleansed
			if (zoneCognMine.Enabled == false && zoneDark.Enabled == false) {
				return 1.0f;
			}
			return 0f;
			
		}
		
		
		private static float M4_IsDeadOrAoutOfAmmo(EntityValue sender) {
			if (SHModel.Instance == null) {
				return 0;
			}
			Entity levelEntity = Manager.MissionControlManager.Level;
			Entity marineEntity = Manager.MissionControlManager.SpaceMarines;
			
			if (levelEntity.GetChild("Zone_RoomNorth") == null) {
				return 0;
			}
			
			// The child paths name specific marines. They are looked up under SpaceMarines, so
			// those units must exist in the mission. A value within epsilon of zero counts as dead
			// or out of ammo.
			bool ZaelDead = Mathf.Abs(((EntityValue)marineEntity.GetChild("Brother_Zael.IsAlive")).Value) <= Mathf.Epsilon;
			bool ZaelOut = Mathf.Abs(((EntityValue)marineEntity.GetChild("Brother_Zael.Weapon1.TotalAmmoLeft")).Value) <= Mathf.Epsilon;
			
			bool LeonDead = Mathf.Abs(((EntityValue)marineEntity.GetChild("Brother_Leon.IsAlive")).Value) <= Mathf.Epsilon;
			bool LeonOut = Mathf.Abs(((EntityValue)marineEntity.GetChild("Brother_Leon.Weapon1.TotalAmmoLeft")).Value) <= Mathf.Epsilon;

			// Returns 1 only when each of the two marines is either dead or out of ammo.
			if ((ZaelDead || ZaelOut) && (LeonDead || LeonOut)) {
				return 1.0f;
			}

			return 0;
		}

		
		
		/// <summary>
		/// A custom Getter for the ExtractorsLeft EntityValue.
		/// The entity value returns the number of Extractors with a live sample.
		/// </summary>
		/// <param name='sender'>
		/// The Entity Value requesting the custom value.
		/// </param>
		private static float ExtractorsLeft(EntityValue sender) {
			if (SHModel.Instance == null) {
				return 0; // safety return
			}

			ArrayList Units = SHModel.Instance.GetAliveGameUnits(UnitFaction.Faction1);
			
			float currentValue = 0.0f;
			foreach (SHUnit unit in Units) {
				// This counts living marines that can still extract a sample. The IsDead check
				// repeats the filter applied by GetAliveGameUnits.
				if (unit.CanExtractSample() == true && unit.IsDead() == false) {
					currentValue += 1.0f;
				}
			}
			return currentValue;
		}
	}
}
