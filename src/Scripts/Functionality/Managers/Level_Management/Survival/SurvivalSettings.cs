/*
 * Stores survival options in PlayerPrefs as ints: block material, floor, sky, music and the two
 * players' characters. The getters return 0 for keys never set.
 */
using UnityEngine;

public class SurvivalSettings : MonoBehaviour
{
  public static void SetBlockType(e_BlockMaterial BlockMaterial)
  {
    PlayerPrefs.SetInt("Survival Block Texture", (int) BlockMaterial);
  }

  /// <summary>
  /// Stores the name's position in the enum's name list. That matches the stored enum value only
  /// when the enum runs 0, 1, 2 without gaps. An unknown name writes nothing.
  /// </summary>
  public static void SetBlockType(string materialName)
  {
    for (int index = 0; index < System.Enum.GetValues(typeof (e_BlockMaterial)).Length; ++index)
    {
      if (materialName == System.Enum.GetNames(typeof (e_BlockMaterial))[index])
        PlayerPrefs.SetInt("Survival Block Texture", index);
    }
  }

  public static e_BlockMaterial GetBlockType()
  {
    return (e_BlockMaterial) PlayerPrefs.GetInt("Survival Block Texture");
  }

  public static void SetFloorTexture(e_FloorType FloorType)
  {
    PlayerPrefs.SetInt("Survival Floor Texture", (int) FloorType);
  }

  /// <summary>
  /// Same name lookup as the string SetBlockType.
  /// </summary>
  public static void SetFloorTexture(string materialName)
  {
    for (int index = 0; index < System.Enum.GetValues(typeof (e_FloorType)).Length; ++index)
    {
      if (materialName == System.Enum.GetNames(typeof (e_FloorType))[index])
        PlayerPrefs.SetInt("Survival Floor Texture", index);
    }
  }

  public static e_FloorType GetFloorType()
  {
    return (e_FloorType) PlayerPrefs.GetInt("Survival Floor Texture");
  }

  public static void SetSkyTexture(e_SkyType SkyType)
  {
    PlayerPrefs.SetInt("Survival Sky Texture", (int) SkyType);
  }

  /// <summary>
  /// Same name lookup as the string SetBlockType.
  /// </summary>
  public static void SetSkyTexture(string materialName)
  {
    for (int index = 0; index < System.Enum.GetValues(typeof (e_SkyType)).Length; ++index)
    {
      if (materialName == System.Enum.GetNames(typeof (e_SkyType))[index])
        PlayerPrefs.SetInt("Survival Sky Texture", index);
    }
  }

  public static e_SkyType GetSkyType()
  {
    return (e_SkyType) PlayerPrefs.GetInt("Survival Sky Texture");
  }

  /// <summary>
  /// Stores the name's index among e_Character's names; nothing is written when no name matches.
  /// </summary>
  public static void SetPlayerOne(string characterName)
  {
    for (int index = 0; index < System.Enum.GetValues(typeof (e_Character)).Length; ++index)
    {
      if (characterName == System.Enum.GetNames(typeof (e_Character))[index])
        PlayerPrefs.SetInt("Player 1", index);
    }
  }

  /// <summary>
  /// Returns the raw stored index, without the clash check that GetPlayerTwo applies.
  /// </summary>
  public static int GetPlayerOne()
  {
    return PlayerPrefs.GetInt("Player 1");
  }

  public static void SetPlayerTwo(string characterName)
  {
    for (int index = 0; index < System.Enum.GetValues(typeof (e_Character)).Length; ++index)
    {
      if (characterName == System.Enum.GetNames(typeof (e_Character))[index])
        PlayerPrefs.SetInt("Player 2", index);
    }
  }

  /// <summary>
  /// When both players hold the same character, player two is swapped: 0 becomes 1, and 1 and 2
  /// become 0. Any other shared value is returned unchanged. Only the returned value changes; the
  /// stored key does not.
  /// </summary>
  public static int GetPlayerTwo()
  {
    int playerOne = PlayerPrefs.GetInt("Player 1");
    int playerTwo = PlayerPrefs.GetInt("Player 2");
    if (playerOne == playerTwo)
    {
      switch (playerOne)
      {
        case 0:
          playerTwo = 1;
          break;
        case 1:
          playerTwo = 0;
          break;
        case 2:
          playerTwo = 0;
          break;
      }
    }
    return playerTwo;
  }

  public static int GetMusic()
  {
    return PlayerPrefs.GetInt("SurvivalMusic");
  }

  public static void SetMusic(int music)
  {
    PlayerPrefs.SetInt("SurvivalMusic", music);
  }
}
