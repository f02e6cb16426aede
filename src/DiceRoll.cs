/*
 * Shows a set D6 result on a 3D die. The public methods pick the player or enemy animation object
 * for the first or second die. RollDice turns that object's "Dice" child to the orientation for
 * the value and then plays the parent's animation. DiceReset returns a named child to the first
 * frame of its clip.
 */
using UnityEngine;


//Class for dice rolling
public class DiceRoll : MonoBehaviour
{
    // Result of 3D D6 roll (1-6)
    int mnRollNo;

    //function to allocate DiceRoll1 animations
    public void DiceRoll1(int diceRoll, bool playerRoll)
    {
        // playerRoll chooses between the player and enemy copies of the first die; both then take
        // the same RollDice path.
        if (playerRoll)
            RollDice("Dice_Ani_01", diceRoll);
        else
            RollDice("Dice_Enemy_Ani_01", diceRoll);
    }

    //function to allocate DiceRoll2 animations
    public void DiceRoll2(int diceRoll, bool playerRoll)
    {
        if (playerRoll)
            RollDice("Dice_Ani_02", diceRoll);
        else
            RollDice("Dice_Enemy_Ani_02", diceRoll);
    }

    void RollDice(string diceParent, int diceRoll)
    {
        // The rotation is set before the animation plays so the die ends on the rolled value. A
        // value outside 1–6 matches no case, keeps the previous rotation and still plays the
        // animation.
        mnRollNo = diceRoll;

        switch (mnRollNo)
        {
            case 1:
                transform.FindChild(diceParent).FindChild("Dice").localRotation = Quaternion.LookRotation(Vector3.back);
                break;

            case 2:
                transform.FindChild(diceParent).FindChild("Dice").localRotation = Quaternion.LookRotation(Vector3.down);
                break;

            case 3:
                transform.FindChild(diceParent).FindChild("Dice").localRotation = Quaternion.LookRotation(Vector3.left);
                break;

            case 4:
                transform.FindChild(diceParent).FindChild("Dice").localRotation = Quaternion.LookRotation(Vector3.right);
                break;

            case 5:
                transform.FindChild(diceParent).FindChild("Dice").localRotation = Quaternion.LookRotation(Vector3.up);
                break;

            case 6:
                transform.FindChild(diceParent).FindChild("Dice").localRotation = Quaternion.LookRotation(Vector3.forward);
                break;
        }

        transform.FindChild(diceParent).animation.Play();
    }

    //function to reset dice animations back to frame 0
    public void DiceReset(string diceChild)
    {
        Animation diceAnimation = transform.FindChild(diceChild).GetComponent<Animation>();
        // Sampling the clip at time 0 puts the object in its first-frame pose without playing, so
        // the next roll starts from the same pose.
        diceAnimation.gameObject.SampleAnimation(diceAnimation.clip, 0);
    }
}
