// Fort levels as SnowFort.level holds them; ice is the top one.
public enum Level { ice = 3 }
