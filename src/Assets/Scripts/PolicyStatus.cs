using UnityEngine;

public class PolicyStatus
{
    public int learned;//0 zatim nepochopeno, faction X-9 = ano
    public int learningTime;//0 zatim nepochopeno, faction X-9 = ano

    /// <summary>
    /// Both counters start at zero, the not-yet-learned state.
    /// </summary>
    public PolicyStatus()
    {
        learned = 0;
        learningTime = 0;
    }

}
