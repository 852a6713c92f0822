using UnityEngine;

/// <summary>
/// The map choice on the garage's chooseMapUI: an open rank starts its race, a locked one does
/// nothing.
/// </summary>
public class ChooseMap : MonoBehaviour
{
    public void press(int index)
    {
        if (Global.isRankLocked(index))
        {
            return;
        }
        Global.rankIndex = index;
        Global.pathIndex = Global.rankInfos[index].pathIndex;
        Global.setRank(Global.rankInfos[index].sceneName);
    }
}
