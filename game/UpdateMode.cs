/// <summary>
/// Serializable update modes: onlyOnScreen, doubleScreen or always.
/// </summary>
[System.Serializable]
public enum UpdateMode {
    onlyOnScreen,
    doubleScreen,
    always,
}
