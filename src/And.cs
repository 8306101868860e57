/*
 * Combines two boolean inputs with a logical AND and raises onActivate or onDeactivate only when
 * the combined result changes.
 */
using UnityEngine;
using UnityEngine.Events;

public class And : MonoBehaviour
{
    public UnityEvent onActivate;
    public UnityEvent onDeactivate;

    private bool input1;
    private bool input2;

    private bool Active => input1 && input2;

    public void SetInput1(bool input1)
    {
        // The combined state is read before the write so UpdateState can compare old and new; e.g.
        // with input2 true, input1 going from false to true fires onActivate once, and repeating
        // the same value fires nothing.
        bool prevState = Active;
        this.input1 = input1;
        UpdateState(prevState);
    }

    public void SetInput2(bool input2)
    {
        bool prevState = Active;
        this.input2 = input2;
        UpdateState(prevState);
    }

    private void UpdateState(bool prevState)
    {
        if (prevState == Active)
            return;

        if (Active)
            onActivate.Invoke();
        else
            onDeactivate.Invoke();
    }
}
