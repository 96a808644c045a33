using UnityEngine;
using System.Reflection;

/// <summary>
/// Calls the behaviour's methods named after the current state: State_Enter, State_Exit, and each
/// frame State_Update and State_FixedUpdate. A method the behaviour lacks is skipped.
/// </summary>
public class StateMachine<T> where T : struct
{
    private MonoBehaviour behaviour;

    public T State { get; private set; }

    public static StateMachine<T> Initialize(MonoBehaviour behaviour, T startState)
    {
        var fsm = new StateMachine<T>();
        fsm.behaviour = behaviour;
        fsm.State = startState;
        // The per-frame calls come from a runner on the behaviour's object.
        behaviour.gameObject.AddComponent<StateMachineRunner>().call = fsm.Call;
        fsm.Call("Enter");
        return fsm;
    }

    public void ChangeState(T state)
    {
        Call("Exit");
        State = state;
        Call("Enter");
    }

    private void Call(string step)
    {
        MethodInfo method = behaviour.GetType().GetMethod(State + "_" + step, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        if (method != null)
        {
            method.Invoke(behaviour, null);
        }
    }
}

public class StateMachineRunner : MonoBehaviour
{
    internal System.Action<string> call;

    void Update()
    {
        call("Update");
    }

    void FixedUpdate()
    {
        call("FixedUpdate");
    }
}
