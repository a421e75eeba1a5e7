/*
 * Moves the hover between placement zones with the shoulder buttons while units are being placed.
 * It acts only when a turn controller exists, the current player is Faction1 and the model is in
 * PlaceUnitsPhase. R1 alone steps forward through Zones and L1 alone steps backward, wrapping at
 * both ends. Each step tries the grid tile under the zone with ActionManager.TileOvered and stops
 * at the first tile it accepts.
 */
using UnityEngine;

public class SwitchArea : MonoBehaviour
{
	GamepadController pad;
	public GameObject[] Zones;
    int zoneIndex = 0;
    IActionManager AManager;

    void Start ()
    {
        pad = GamepadController.Instance;
        AManager = ActionManager.Instance;
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (GarroTix.NetworkedCombatSystem.SHTurnController.Instance == null)
            return;

        if (GarroTix.NetworkedCombatSystem.SHTurnController.Instance.GetCurrentPlayer().Faction == GarroTix.NetworkedCombatSystem.UnitFaction.Faction1)
        {
            if (!GarroTix.NetworkedCombatSystem.Model.SHModel.Instance.IsPhase<GarroTix.NetworkedCombatSystem.Model.Phases.PlaceUnitsPhase>())
                return;
            GarroTix.NetworkedCombatSystem.GridTile to;
            bool isOvered = false;

            if (pad.IsPressed(Controls.Button.R1,ControllerDirector.Instance.CurrentController) && (!pad.IsPressed(Controls.Button.L1,ControllerDirector.Instance.CurrentController)))
            {
                // Tries at most Zones.Length zones. With 3 zones and zoneIndex 2, R1 tries 0, then
                // 1, then 2. If none is accepted the index ends where it started. An empty Zones
                // array runs no attempts.
                for (int i = Zones.Length; !isOvered && i > 0; --i)
                {
                    zoneIndex++;

                    if (zoneIndex >= Zones.Length)
                    {
                        zoneIndex = 0;
                    }
                    to = GameManager.Instance.Grid.GetTile(Zones[zoneIndex].transform.position);

                    if (AManager.TileOvered(to))
                    {
                        isOvered = true;
                    }

                }
            }

            // isOvered is shared with the R1 branch, but the two branches need opposite buttons,
            // so only one runs in a frame.
            if (pad.IsPressed(Controls.Button.L1,ControllerDirector.Instance.CurrentController) && (!pad.IsPressed(Controls.Button.R1,ControllerDirector.Instance.CurrentController)))
            {
                for (int i = Zones.Length; !isOvered && i > 0; --i)
                {
                    zoneIndex--;

                    if (zoneIndex < 0)
                    {
                        zoneIndex = Zones.Length - 1;
                    }
                    to = GameManager.Instance.Grid.GetTile(Zones[zoneIndex].transform.position);

                    if (AManager.TileOvered(to))
                    {
                        isOvered = true;
                    }
                }
            }
        }
    }
}
