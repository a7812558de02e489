/// <summary>
/// Walk-cycle versus grounded motion kinds, and the four phases of a leg cycle.
/// </summary>
[System.Serializable]
public enum MotionType
{
	WalkCycle = 0,
	Grounded = 1
}
public enum LegCyclePhase
{
	Stance = 0,
	Lift = 1,
	Flight = 2,
	Land = 3
}
