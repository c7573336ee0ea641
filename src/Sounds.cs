/// <summary>
/// The one-shot sounds GameManager.PlaySound plays.
/// </summary>
public enum Sounds
{
    Heal,
    Death,
    NpcDeath,
    JoinSound,
    GameStart,
    GameEnd,
    Pause,
    Resume
}
