/// <summary>
/// Serializable trigger kinds for scripted procedures, each explicitly numbered, with numbers out
/// of declaration order.
/// </summary>
[System.Serializable]
public enum ScriptingProcedureTriggerType 
{
    onTriggerEnteredBySubject = 0,
    onTriggerExitedBySubject = 7,
    onCollisionWithSubject = 1,
    onSubjectsDestroyed = 2,
    onCreate = 3,
    onDestroy = 5,
    external = 4,
    subjectInNoEvilAround = 6
}
