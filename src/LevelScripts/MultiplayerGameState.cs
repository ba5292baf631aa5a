// Why a two-player level ended early: we lost the server, or the partner left.
public enum MultiplayerGameState {
	Disconnected,
	PartnerDisconnected
}
