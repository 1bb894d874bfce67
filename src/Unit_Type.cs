// Soldier indices passed to Spawner.spawnSoldier: Guardian is the catapult prefab (index 3), Catapult the defender (index 2).
public enum Unit_Type { Hurler = 0, Builder = 1, Catapult = 2, Guardian = 3 }
