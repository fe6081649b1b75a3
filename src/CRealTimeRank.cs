/// <summary>
/// The player's score for the real-time ranking, kept up by CGame; the ranking's server is no part of
/// this project.
/// </summary>
public static class CRealTimeRank {
	static public ulong score = 0;
}
