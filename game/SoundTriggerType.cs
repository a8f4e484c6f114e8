/// <summary>
/// Serializable conditions for when a sound plays, plus a battle value.
/// </summary>
[System.Serializable]
public enum SoundTriggerType 
{
    onFirstEnter,
    onEnter,
    onStay,
    
    battle
}
