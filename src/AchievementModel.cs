/// <summary>
/// Plain holder for one achievement's id, text, progress percent, credit and jelly rewards and
/// state, filled in one call by SetData.
/// </summary>
public class AchievementModel{
    public AchievementModel()
    {
        
    }

    public int Id
    {
        get;
        set;
    }

    public string Name
    {
        get;
        set;
    }

    public string Description
    {
        get;
        set;
    }

    public int Percent
    {
        get;
        set;
    }

    public double RewardCredits
    {
        get;
        set;
    }

    public float RewardJellies
    {
        get;
        set;
    }

    public int State
    {
        get;
        set;
    }

    /// <summary>
    /// Sets every field except Percent, which keeps its previous value (0 on a new instance).
    /// </summary>
    public void SetData(int _id, string _name, string _description, double _credits, float _jellies, int _state)
    {
        this.Id = _id;
        this.Name = _name;
        this.Description = _description;
        this.RewardCredits = _credits;
        this.RewardJellies = _jellies;
        this.State = _state;
    }
}
