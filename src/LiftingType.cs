/// <summary>
/// リフティングの種類。Player compares these by order, so the order is part of the rules.
/// </summary>
public enum LiftingType
{
	normal,
	high,
	removeNormal,
	removeNormalHigh,
	trickXS,
	trickS,
	trickM,
	trickL,
	miniGameLift,
	// ミニゲームクリア時のトリック: the same lifts as Player.MiniGameEnd's trickM and trickL
	SittingOffWithOne = trickM,
	SittingOffWithThree = trickL,
}
