/// <summary>
/// Each side has two names: Red and Snow both equal 0, Blue and Ice both equal 1, so either name of
/// a pair compares equal.
/// </summary>
public enum Faction { Red = 0, Snow = 0, Blue = 1, Ice = 1 }
