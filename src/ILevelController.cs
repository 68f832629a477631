/// <summary>
/// Contract for a level: index, start, reset and two resume forms.
/// </summary>
public interface ILevelController
{
    int GetLevelIndex();
    void StartGame();
    void Reset();
    bool ResumeGame();
    bool ResumeGame(float deltaTime);
}
