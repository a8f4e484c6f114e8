/// <summary>
/// Serializable pause menu buttons, plus an Outside value.
/// </summary>
[System.Serializable]
public enum PauseMenuButton 
{
    Rewind,
    Restart,
    Exit,
    Resume,
    Volume,
    Outside
}
