// Stand-in for Steamworks.NET: GameOverlayActivated_t (there is no overlay here, so none is ever raised).
namespace Steamworks
{
	public struct GameOverlayActivated_t
	{
		public byte m_bActive;
	}
}
