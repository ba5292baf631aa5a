// Stand-in for Photon PUN: PhotonMessageInfo (the game only passes it on; the stand-in sends no serialization updates).
public class PhotonMessageInfo
{
}
