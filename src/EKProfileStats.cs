/// <summary>
/// The rider's three stats; the names are saved and used as text keys ("PStatAgility").
/// </summary>
public enum EKProfileStats
{
	Strength,
	Carisma,
	Agility
}
