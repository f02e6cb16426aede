/*
 * Declares a screen type that adds nothing to CGameScreen.
 */
using UnityEngine;

public class CLoadingScreen : CGameScreen 
{
}
