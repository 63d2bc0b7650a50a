using UnityEngine;

public class ScrollItem_fish : MonoBehaviour
{
    /// <summary> 물고기 아이디 </summary>
    public string FishID = string.Empty;

    /// <summary> 물고기 잠금 UI </summary>
    public GameObject Obj_LockFish = null;

    /// <summary>
    /// 잠금 UI 표시 - 얻은 물고기와 랜덤은 잠금 해제
    /// </summary>
    private void OnEnable()
    {
        // RANDOM is never locked; other fish are locked unless their id is in the got list, and
        // this is rechecked on each enable.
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
