/*
 * Registers the game's named controls with cInput at startup. Each player gets left/right and
 * up/down key pairs, each pairing a keyboard key with a joystick axis direction. These pairs are
 * combined into horizontal and vertical axes, and each player also gets jump and slide buttons.
 * Continue and Escape are shared. Other code reads these by name, such as the Escape check in the
 * buy dialog.
 */
using UnityEngine;

public class InputSetup : MonoBehaviour {

	// Use this for initialization
	void Start () {
        
        cInput.SetKey("Tempo Left", "A", "Joy1 Axis 1-");
        cInput.SetKey("Tempo Right", "D", "Joy1 Axis 1+");
        // Given as left then right here, and down then up for the vertical axes, so every pair
        // runs low to high.
        cInput.SetAxis("Player1_Horizontal", "Tempo Left", "Tempo Right");
        // All four axes use gravity 1000 and sensitivity 10; change them together to keep both
        // players' movement alike.
        cInput.SetAxisGravity("Player1_Horizontal", 1000);
        cInput.SetAxisSensitivity("Player1_Horizontal", 10);

        cInput.SetKey("Tempo Up", "W", "Joy1 Axis 2-");
        cInput.SetKey("Tempo Down", "S", "Joy1 Axis 2+");
        cInput.SetAxis("Player1_Vertical", "Tempo Down", "Tempo Up");
        cInput.SetAxisGravity("Player1_Vertical", 1000);
        cInput.SetAxisSensitivity("Player1_Vertical", 10);

        cInput.SetKey("Tempo Jump", "LeftAlt", "Joystick1Button4");
        cInput.SetKey("Tempo Slide", "LeftShift", "Joystick1Button6");

        
        // Player 2 uses the right side of the keyboard and the same joystick, Joy1, on axes 3 and
        // 6 and buttons 5 and 7.
        cInput.SetKey("Chubbs Left", "L", "Joy1 Axis 3-");
        cInput.SetKey("Chubbs Right", "Quote", "Joy1 Axis 3+");
        cInput.SetAxis("Player2_Horizontal", "Chubbs Left", "Chubbs Right");
        cInput.SetAxisGravity("Player2_Horizontal", 1000);
        cInput.SetAxisSensitivity("Player2_Horizontal", 10);

        cInput.SetKey("Chubbs Up", "P", "Joy1 Axis 6-");
        cInput.SetKey("Chubbs Down", "Semicolon", "Joy1 Axis 6+");
        cInput.SetAxis("Player2_Vertical", "Chubbs Down", "Chubbs Up");
        cInput.SetAxisGravity("Player2_Vertical", 1000);
        cInput.SetAxisSensitivity("Player2_Vertical", 10);

        cInput.SetKey("Chubbs Jump", "RightAlt", "Joystick1Button5");
        cInput.SetKey("Chubbs Slide", "RightShift", "Joystick1Button7");

        cInput.SetKey("Continue", "Space", "Joystick1Button2");

        // DialogBuyItem polls this name to decline a purchase.
        cInput.SetKey("Escape", "Escape", "Joystick1Button0");

    }
}
