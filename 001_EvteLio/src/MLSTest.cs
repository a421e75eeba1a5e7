/*
 * Unity start-up check that adds Num under Level, then logs a parsed expression.
 */
using EvteLio.MissionControlSystem;
using UnityEngine;

public class MLSTest : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        EntityValue test1 = new EntityValue("Num");
        test1.Value = 10;
        MissionControlManager.Instance.Level.AddChild(test1);

        // Evaluates to 5 and logs as (2+8)/2 = 5.
        Expression expression = Expression.Parse("(2+8)/2");

        Debug.Log(expression
            + " = " + expression.Value);
    }
}
