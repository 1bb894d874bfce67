// Soldier indices passed uncast to Spawner.spawnSoldier, as the sibling levels pass them (0 hurler, 1 builder, 2 defender, 3 catapult).
public static class SnowManSoldierManager {
	public static class roleType {
		public const int Hurler = 0, Defender = 1, Medic = 2, Catapult = 3;
	}
}
