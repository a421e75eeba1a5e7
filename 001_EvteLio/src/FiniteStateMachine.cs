using System;
using System.Collections.Generic;

/// <summary>
/// A state machine over two enums, one of states and one of transitions. A transition applies
/// only from a state it was added for; any other is ignored. onStateChange hears every change,
/// with transition -1 when the state was set directly.
/// </summary>
public class FiniteStateMachine
{
    public delegate void StateChangeHandler(int fromStateId, int toStateId, int transId);

    public StateChangeHandler onStateChange;

    /// <summary>
    /// For each state, where each transition leads from it.
    /// </summary>
    private Dictionary<int, Dictionary<int, int>> transitions = new Dictionary<int, Dictionary<int, int>>();
    private int currentState;

    /// <summary>
    /// Registers the states of the enum; the machine starts in its first one.
    /// </summary>
    public void AddStates(Type statesType)
    {
        Array values = Enum.GetValues(statesType);
        foreach (object state in values)
        {
            transitions[Convert.ToInt32(state)] = new Dictionary<int, int>();
        }
        currentState = Convert.ToInt32(values.GetValue(0));
    }

    public void AddStateTransition(object fromState, object toState, object transition)
    {
        transitions[Convert.ToInt32(fromState)][Convert.ToInt32(transition)] = Convert.ToInt32(toState);
    }

    /// <summary>
    /// The same transition from each of the given states.
    /// </summary>
    public void AddGroupTransition(object transition, object toState, object[] fromStates)
    {
        foreach (object fromState in fromStates)
        {
            AddStateTransition(fromState, toState, transition);
        }
    }

    /// <summary>
    /// True if the transition was allowed from the current state and taken.
    /// </summary>
    public bool ApplyTransition(object transition)
    {
        int transId = Convert.ToInt32(transition);
        int toState;
        if (!transitions[currentState].TryGetValue(transId, out toState))
        {
            return false;
        }
        ChangeState(toState, transId);
        return true;
    }

    public int GetCurrentState()
    {
        return currentState;
    }

    public void SetCurrentState(object state)
    {
        ChangeState(Convert.ToInt32(state), -1);
    }

    private void ChangeState(int toState, int transId)
    {
        int fromState = currentState;
        currentState = toState;
        if (onStateChange != null)
        {
            onStateChange(fromState, toState, transId);
        }
    }
}
