/// <summary>
/// Survival music tracks; the int is the saved choice ("SurvivalMusic"), the name is shown by SwitchMusic
/// ("__" reads "' ", "_s" reads "'s").
/// </summary>
public enum e_Music
{
	Braying_In_The_Barn = 0,
	Chubbs__Theme = 1,
	Tempo_s_Theme = 2,
	Donut_s_Theme = 3,
	Troll_s_Theme = 4,
	Quick_Step = 5,
}
