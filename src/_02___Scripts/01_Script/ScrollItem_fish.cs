using UnityEngine;

public class ScrollItem_fish : MonoBehaviour
{
    //--------------------------------------------------------------------------
    // Value
    //--------------------------------------------------------------------------

    public string FishID = string.Empty;
    public GameObject Obj_LockFish = null;

    //--------------------------------------------------------------------------
    // Lock
    //--------------------------------------------------------------------------

    private void OnEnable()
    {
        if (FishID.Equals("RANDOM"))
        {
            Obj_LockFish.SetActive(false);
        }
        else
        {
            Obj_LockFish.SetActive(!InGameMgr.Instance.UserGameData.List_GotFishId.Contains(FishID));
        }
    }
}
