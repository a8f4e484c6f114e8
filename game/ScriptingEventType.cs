/// <summary>
/// Serializable list of scripted event kinds, grouped by topic, each with an explicit number. The
/// numbers do not follow declaration order: shakeCamera is 33, fadeSound is 30 and
/// enableGravityInWholeHierarchy is 38, even though each sits among lower values. Unity stores
/// serialized enums as these numbers, so saved values depend on them. Changing a number, or reusing
/// one, changes what those saved values mean.
/// </summary>
[System.Serializable]
public enum ScriptingEventType 
{
    delay = 0,
    
    instantiateObject = 1,
    fadeIn = 2,
    fadeOut = 3,
    startScriptedProcedure = 4,
    
    assignMovement = 5,
    activateAll = 6,
    deactivateAll = 7,
    activateFollowers = 8,
    deactivateFollowers = 9,
    
    openGates = 10,
    closeGates = 11,
    
    disableAllColliders = 12,
    
    enableAttacking = 13,
    disableAttacking = 14,
    
    enableControls = 15,
    disableControls = 16,
    
    fixCamera = 17,
    freeCamera = 18,
    cutsceneOn = 19,
    cutsceneOff = 20,
    rezoom = 21,
    /// <summary>
    /// Numbered 33 even though it is listed between 21 and 22.
    /// </summary>
    shakeCamera = 33,
    
    playSound = 22,
    fadeSound = 30,
    
    assignGuardAreaToFollowers = 23,
    
    destroyAll = 24,
    rescale = 25,
    relocate = 26,
    
    loadNextLevel = 27,
    
    enableGravity = 28,
    /// <summary>
    /// Numbered 38, out of sequence with its neighbours 28 and 29.
    /// </summary>
    enableGravityInWholeHierarchy = 38,
    disableGravity = 29,
    
    addHeroCell = 31,
    removeHeroCell = 32,
    
    shakeHero = 34,
    
    enableEmissions = 35,
    disableEmissions = 36,
    
    changeAIMode = 37,
    
    applyDamage = 39,
    playExternalSound = 40,
    loadCheckpoint = 41,
    shrinkTentacles = 42,
    
    enableBuddyBehavior = 43,
    disableBuddyBehavior = 44,
    
    executeExternalEvent = 45,
    
    enterTunnel = 46,
    
    unlockAchievement = 47
}
