using GarroTix.NetworkedCombatSystem.Model;

public static class ViewHelper
{
    /// <summary>
    /// Splits a cost the way the model charges it: the unit's own AP first, the shortfall from
    /// the command points.
    /// </summary>
    public static void GetSplitCost(SHUnit unit, int cost, out int ap, out int cp)
    {
        ap = System.Math.Min(cost, unit.PersonalAP);
        cp = cost - ap;
    }

    /// <summary>
    /// A board angle (0 toward +J, 90 toward +I) as a yaw in the scene, where J runs along z and
    /// I along x.
    /// </summary>
    public static float GetViewAngle(double boardAngle)
    {
        return (float)boardAngle;
    }
}
