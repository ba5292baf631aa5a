// Stand-in for Photon PUN: TypedLobby (the game passes null: the default lobby, the only one here).
public class TypedLobby
{
}
