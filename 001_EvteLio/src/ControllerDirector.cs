/*
 * Lazily created single record mapping each of the two factions to a controller id, and picking
 * the id for whoever's turn it is in P2P games.
 */
using GarroTix.NetworkedCombatSystem.Model;
using GarroTix.NetworkedCombatSystem;

public class ControllerDirector
{
    private static ControllerDirector instance = null;

    /// <summary>
    /// Slot 0 serves the Terminator side, slot 1 the Genestealer side.
    /// </summary>
    public int[] PlayersController;

    public int TerminatorController
    {
        get { return PlayersController[0]; }
        set { PlayersController[0] = value; }
    }
    public int GenestealerController
    {
        get { return PlayersController[1]; }
        set { PlayersController[1] = value; }
    }

    public int CurrentController
    {
        get
        {
            // Outside P2P play, or before the model and turn controller exist, the answer is 0;
            // Faction2 reads slot 1, every other faction slot 0.
            if (SHModel.Instance != null && SHModel.Instance.CurrentGameType == GameType.P2P && SHModel.TurnController != null)
            {
                if (SHModel.TurnController.GetCurrentPlayer().Faction == UnitFaction.Faction2)
                    return PlayersController[1];
                else
                    return PlayersController[0];
            }
            else
            {
                return 0;
            }
        }
    }

    public int NumberOfControllers
    {
        get
        {
            // Equal ids mean one shared controller, so after Reset both 0 gives 1.
            if (PlayersController[0] != PlayersController[1])
                return 2;
            else
                return 1;
        }
    }

    public void Reset()
    {
        for (int i = 0; i < PlayersController.Length; i++)
        {
            PlayersController[i] = 0;
        }
    }

	public static ControllerDirector Instance
	{
        get
        {
            if (instance == null)
            {
                instance = new ControllerDirector();
            }
            return instance;
        }

	}

    private ControllerDirector()
    {
        instance = this;
        // The array must exist before Reset zeroes it.
        PlayersController = new int[2];
        Reset();
    }
}
