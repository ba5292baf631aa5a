// Stand-in for Photon PUN: PhotonMessageInfo (the game only takes it in OnPhotonSerializeView; the stand-in's holds nothing).
public class PhotonMessageInfo
{
}
