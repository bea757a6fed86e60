/// <summary>
/// The environment that is currently in use
/// </summary>
[System.Serializable]
public enum Environments
{
    /// <summary>
    /// Members have no explicit values, so reordering them changes the stored numbers.
    /// </summary>
    Arctic,
	Beach,
	Clouds,
	CoralReef,
	DeciduousForest,
	FrozenLake,
	KelpForest,
	Mountains,
	PacificIsland,
	PineTreeForest,
    Prairie,
	Rainforest,
	RockyDesert,
	SandyDesert,
	Savannah,
	SnowyMountains,
	SolarSystem,
	Wetlands
}
