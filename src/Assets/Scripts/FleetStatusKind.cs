/// <summary>
/// Fleet status ids (Fleet.status, Informations.GetFleetStatus).
/// stun and contract are also the two steps of a supply shortage.
/// </summary>
public enum FleetStatusKind
{
	stun = 1,
	contract = 2,
	disorder = 3,
	blockSupport = 4,
	hold = 5,
	revenge = 6,
	reconnais = 7,
	actDone = 8,
	beforeTurnActOverFalse = 9,
	peace = 10
}
