/// <summary>
/// Stored as int in PlayerPrefs, JSON and the challenge link. PoloRWRC is the lowest and Polo the
/// highest car: RaceAnywhere.SetSelectedCarType clamps to that range.
/// </summary>
public enum CarType
{
    None = 0,
    PoloRWRC,
    PoloGTI,
    Polo
}
