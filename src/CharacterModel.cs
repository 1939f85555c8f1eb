/// <summary>
/// State of the runner's skills during a run.
/// </summary>
public class CharacterModel : MonoSingleton<CharacterModel>
{
    /// <summary>
    /// While true the next hit only takes the shield away.
    /// </summary>
    public bool HasShield;

    /// <summary>
    /// Starts a run without a shield.
    /// </summary>
    public void ResetModel()
    {
        HasShield = false;
    }
}
