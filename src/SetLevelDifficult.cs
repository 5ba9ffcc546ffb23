/*
 * Sets the shared difficulty state from an age argument; only 2 and 5 map, and other values leave
 * it unchanged.
 */
using UnityEngine;

public class SetLevelDifficult : MonoBehaviour
{
    public void SetLevelDifficultClick(int age)
    {
        if(age == 2)
        {
            LevelDifficultStateManager.DifficultState = DifficultStates.two;
        }
        else if(age == 5)
        {
            LevelDifficultStateManager.DifficultState = DifficultStates.five;
        }
    }
}
