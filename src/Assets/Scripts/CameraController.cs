/*
 * Keeps the main camera following one or two characters. Start collects the characters, picks
 * SINGLE or DOUBLE from how many it found, puts the camera at Height and -ZDistanceFromObject and
 * parents it to Target, and in survival mode records the water's starting height. Each frame
 * Update calls ManageStates, which acts only while the level manager reports INGAME. In DOUBLE it
 * centres Target between the two characters and pulls it back as they spread apart. In SINGLE it
 * tracks the first character. Target must be assigned before Start runs.
 */
using UnityEngine;

/// <summary>
/// Camera controller:
/// Handles the behaviours of 
/// the camera should do for 
/// each of the game states
/// </summary>
public class CameraController : MonoBehaviour
{
    public Transform Target;
    public GameObject[] Characters;
    public float ZDistanceFromObject;
    public float Height;
    Vector3 MidPoint;
    
    public float MinDistance;
    public float MaxDistance;
    public float ZDistanceOffset = 0;
    public bool MoveYaxis = false;
    
    public bool SetItemsTransparent = false;
    float _survivalWaterHeight;
    Transform _tfmSurvivalWater;

    public enum e_CameraType
    {
        SINGLE,
        DOUBLE
    }

    public e_CameraType CameraType;
    
    /// <summary>
    /// Initial setup
    /// </summary>
    void Start()
    {
        // Clears bit 17 of the main camera's culling mask, so objects on layer 17 are not drawn by
        // it.
        Camera.main.cullingMask &= ~(1 << 17);

        // Get Players
        MinDistance = 30.0f;
        MaxDistance = 100.0f;
        // The CharacterFactory array always has two entries, so the camera becomes DOUBLE whenever
        // the factory exists. Without the factory, every object tagged Character is used.
        if (CharacterFactory.Instance != null)
        {
            Characters = new[] { CharacterFactory.Instance.Player1, CharacterFactory.Instance.Player2 };
        }
        else
        {
            Characters = GameObject.FindGameObjectsWithTag("Character");
        }

        // Determine Camera Type based on number of characters
        if (Characters.Length > 1)
            CameraType = e_CameraType.DOUBLE;
        else
            CameraType = e_CameraType.SINGLE;

        // Adjust the camera
        if (CameraType == e_CameraType.DOUBLE)
        {
            MidPoint = ((Characters[0].transform.position) + Characters[1].transform.position) / 2.0f;
            Target.position = MidPoint;
            
            Camera.main.transform.position = new Vector3(Target.transform.position.x,
                                                         Height,
                                                         -ZDistanceFromObject);
            // Parenting makes the camera move along with Target; while INGAME, ManageStates then
            // sets the camera's world position directly each frame.
            Camera.main.transform.parent = Target.transform;
        }
        else if (CameraType == e_CameraType.SINGLE)
        {
            Target.position = Characters[0].transform.position;

            Camera.main.transform.position = new Vector3(Target.transform.position.x,
                                                         Height,
                                                         -ZDistanceFromObject);
            Camera.main.transform.parent = Target.transform;
        }

        if (Level_Manager.Instance != null && Level_Manager.Instance.IsSurvivalMode)
        {
            _tfmSurvivalWater = GameObject.FindObjectOfType<WaterBase>().transform;
            // The water's y is read once here so the DOUBLE branch can hold the water at that
            // height every frame.
            if (_tfmSurvivalWater != null)
            {
                _survivalWaterHeight = _tfmSurvivalWater.position.y;
            }
        }
    }
    
    void Update()
    {
        ManageStates();
    }
    
    /// <summary>
    /// Manages the states.
    /// </summary>
    void ManageStates()
    {
        if (CameraType == e_CameraType.DOUBLE)
        {
            // If either character is gone, the camera is left where it is.
            if (Characters[0] == null || Characters[1] == null)
            {
                return;
            }

            if (Level_Manager.Instance != null && Level_Manager.Instance.Game_State == e_GameState.INGAME)
            {
                // Calculate the midpoint between the two characters
                Vector3 Mid = (Characters[0].transform.position
                       + Characters[1].transform.position) / 2.0f;

                Vector3 TargetPosition = Mid;

                // Calculate the distance between the two characters
                Vector3 Hypot = Characters[1].transform.position
                        - Characters[0].transform.position;
                // Only the x/z distance counts, so a height difference between the characters does
                // not pull the camera back.
                Vector2 TempHypot = new Vector2(Hypot.x, Hypot.z);

                // Determine the distance between them,
                // then half it, and base the distance from the 
                // target from there.

                float HalfDist = TempHypot.magnitude / 2;

                // Target moves back in z by the larger of half the spacing and
                // ZDistanceFromObject. Example: with ZDistanceFromObject 30 and characters 40
                // apart, half is 20, so the pull-back stays 30; at 80 apart it grows to 40.
                TargetPosition.z = Mid.z - Mathf.Max(HalfDist, ZDistanceFromObject);
                Target.position = TargetPosition; // Set the Target midway.

                Vector3 temp = TargetPosition;

                // With MoveYaxis the camera sits Height above the midpoint; otherwise it is held
                // at the fixed world height Height.
                if (MoveYaxis)
                {
                    temp.y += Height;
                }
                else
                {
                    temp.y = Height;
                }

                // if using double play, keep the survival water at its original height
                if (Level_Manager.Instance.IsSurvivalMode && _tfmSurvivalWater != null)
                {
                    _tfmSurvivalWater.position = Brivetia.Utilities.GeneralUtilities.Y(_tfmSurvivalWater.position, _survivalWaterHeight);
                }
                // Adjust the position of the transform accordingly.
                Camera.main.transform.position = temp;
            }
        }
        else if (CameraType == e_CameraType.SINGLE)
        {
            // Single mode does nothing outside INGAME, or when no level manager exists.
            if (Level_Manager.Instance == null || Level_Manager.Instance.Game_State != e_GameState.INGAME) return;
            
            if (Characters[0] == null)
            {
                return;
            }
            
            Target.position = Characters[0].transform.position;
            
            float tempHeightY = Height;
            if (MoveYaxis)
                tempHeightY += Target.position.y;
            
            // The camera sits ZDistanceFromObject plus ZDistanceOffset behind the character in z.
            // Example: a character at z 10 with distance 30 and offset 5 puts the camera at z -25.
            Camera.main.transform.position = new Vector3(Target.transform.position.x,
                                                         tempHeightY,
                                                         Target.transform.position.z - (ZDistanceFromObject + ZDistanceOffset));
        }
    }
}
