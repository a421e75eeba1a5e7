/*
 * Calls a named method on a target object through SendMessage. Execute with a MonoBehaviour sender
 * passes either the sender itself or a SenderParameters that pairs it with the configured
 * Parameter string. A null Target makes both overloads do nothing.
 */
using UnityEngine;

/// <summary>
/// Serializable version of a message send to a specified game object
/// </summary>
[System.Serializable]
public class ForwardEvent {

    public GameObject Target;
    public string FunctionName;
    public bool IncludeParameter = false;
    public string Parameter = string.Empty;

    public void Execute(object parameters)
    {
        if (Target != null)
        {
            // RequireReceiver makes Unity log an error when no component on Target has a method
            // named FunctionName.
            Target.SendMessage(FunctionName, parameters, SendMessageOptions.RequireReceiver);
        }      
    }

    /// <summary>
    /// Callers that pass this from a component, such as Button and Checkbox, bind to this overload
    /// rather than the object one.
    /// </summary>
    public void Execute(MonoBehaviour sender)
    {
        if (Target != null)
        {
            if (IncludeParameter)
            {
                Target.SendMessage(FunctionName, new SenderParameters(sender, Parameter), SendMessageOptions.RequireReceiver);
            }
            else
            {
                Target.SendMessage(FunctionName, sender, SendMessageOptions.RequireReceiver);
            }
        }      
    }

    public class SenderParameters
    {
        public string Parameter;
        public MonoBehaviour Sender;
        public SenderParameters(MonoBehaviour sender, string parameter)
        {
            Sender = sender;
            Parameter = parameter;
        }
    }
}
