/// <summary>
/// Named state holding optional update and fixed-step callbacks; its Update and FixedUpdate invoke
/// each one only when it is assigned.
/// </summary>
public class State
{
    public SMDelegate onUpdate;
    public SMDelegate onFixedUpdate;

    public string name;

    public State(string name)
    {
        this.name = name;
    }	

    void Update () {
        if (onUpdate != null)
        {
            onUpdate();
        }
    }

    void FixedUpdate()
    {
        if (onFixedUpdate != null)
        {
            onFixedUpdate();
        }
    }
}
