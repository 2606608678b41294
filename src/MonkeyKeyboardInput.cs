/*
 * Maps keyboard keys onto Monkey's input flags: a key press sets a flag and the key release clears
 * it. Z, X and C turn on headphones, boots and extra basket directly through the same setters used
 * by pickups, so pressing one again restarts that power-up.
 */
using UnityEngine;

public class MonkeyKeyboardInput : MonoBehaviour
{
    public Monkey monkey;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            monkey.MoveLeft = true;
        }

        if (Input.GetKeyUp(KeyCode.LeftArrow))
        {
            monkey.MoveLeft = false;
        }

        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            monkey.MoveRight = true;
        }

        if (Input.GetKeyUp(KeyCode.RightArrow))
        {
            monkey.MoveRight = false;
        }

        if (Input.GetKeyDown(KeyCode.LeftControl))
        {
            monkey.Sprint = true;
        }

        if (Input.GetKeyUp(KeyCode.LeftControl))
        {
            monkey.Sprint = false;
        }

        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            monkey.Jump = true;
        }

        if (Input.GetKeyUp(KeyCode.UpArrow))
        {
            // Monkey clears Jump itself when it starts a jump; releasing the key also clears a
            // press that was not used, such as one made in mid-air.
            monkey.Jump = false;
        }

        if (Input.GetKeyUp(KeyCode.Z))
        {
            monkey.HeadphonesEnabled = true;
        }

        if (Input.GetKeyUp(KeyCode.X))
        {
            monkey.BootsEnabled = true;
        }

        if (Input.GetKeyUp(KeyCode.C))
        {
            monkey.ExtraBasketEnabled = true;
        }
    }
}
