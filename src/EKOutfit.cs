/// <summary>
/// One outfit as worn: the rider made from the outfit and its cape, if the bike needs one.
/// </summary>
public class EKOutfit
{
	public EKOutfitDef outfitDef;
	public EKMan man;
	public EKCape cape;
}
