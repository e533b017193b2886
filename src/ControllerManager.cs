/*
 * Stores the latest values from Unity Input System action callbacks in plain fields that movement
 * and ability code poll each frame.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class ControllerManager : MonoBehaviour
{
    // MVT
    [HideInInspector] public Vector2 movement = Vector2.zero;
    [HideInInspector] public Vector2 aim = Vector2.zero;
    [HideInInspector] public bool jump = false;

    // ATTACK
    [HideInInspector] public bool lightAttack;
    [HideInInspector] public bool heavyAttack;

    public int controllerID;

    #region INPUTS
    //UNITY INPUT SYSTEM


    // MVT
    public void OnMove(InputAction.CallbackContext ctx)
    {
        movement = ctx.ReadValue<Vector2>();
    }

    public void OnAim(InputAction.CallbackContext ctx)
    {
        aim = ctx.ReadValue<Vector2>();
    }

    public void OnJump(InputAction.CallbackContext ctx)
    {
        // A button counts as pressed only when the value read is exactly 1, so partial trigger
        // values read as released; each flag keeps its value until the next callback for that
        // action.
        jump = (ctx.ReadValue<float>() == 1);
    }

    //ATTACK
    public void OnLightAttack(InputAction.CallbackContext ctx)
    {
        lightAttack = (ctx.ReadValue<float>() == 1);
    }
    public void OnHeavyAttack(InputAction.CallbackContext ctx)
    {
        heavyAttack = (ctx.ReadValue<float>() == 1);
       
    }
    #endregion
}
