// The goats; the names are those of their prefabs (Prefabs/Characters/Goats/<name>) and of their save keys.
public enum e_Character {
	Tempo,
	Chubbs,
	Donut = 2,
	Noodles = 3,
	None
}
