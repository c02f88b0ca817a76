/// <summary>
/// Named movement and posture states for a character, marked serializable so Unity can store
/// values.
/// </summary>
[System.Serializable]
public enum CharStates {
  IDLE,
  WALKING,
  CROUCHING,
  ASCENDING,
  DESCENDING,
  LANDING,
  HANGING
}
