// Stand-in for Steamworks.NET: EResult, the result codes the game checks.
namespace Steamworks
{
	public enum EResult
	{
		k_EResultOK = 1,
		k_EResultInvalidParam = 8
	}
}
