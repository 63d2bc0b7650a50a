using UnityEngine;

public class Ctr_Fish : MonoBehaviour
{
    //--------------------------------------------------------------------------
    // Define
    //--------------------------------------------------------------------------

    public enum SwimState
    {
        angry,
        swim,
        toy_swim,
    }

    //--------------------------------------------------------------------------
    // Value
    //--------------------------------------------------------------------------

    public string FishID = string.Empty;
    public bool isLeft = false;
    public float speed_Fish = 0f;

    [SerializeField] GameObject Obj_SwimEffect = null;
    [SerializeField] GameObject Obj_SwimLocalEffect = null;
    [SerializeField] GameObject Obj_RootCenterFish = null;

    bool isPlayerFish = false;

    //--------------------------------------------------------------------------
    // State
    //--------------------------------------------------------------------------

    public void SetAniState(SwimState _state)
    {
        GetComponent<Animator>().Play(_state.ToString());
    }

    public void SetVisibleSwimEffect(bool _visible)
    {
        Obj_SwimEffect.SetActive(_visible);
    }

    public void SetVisibleSwimLocalEffect(bool _visible)
    {
        Obj_SwimLocalEffect.SetActive(_visible);
    }

    public void SetVisibleRootCenterFish(bool _visible)
    {
        Obj_RootCenterFish.SetActive(_visible);
    }

    //--------------------------------------------------------------------------
    // Player Fish
    //--------------------------------------------------------------------------

    public void SetPlayerFish()
    {
        isPlayerFish = true;
    }

    public void SetNonePlayerFish()
    {
        isPlayerFish = false;

        // hidden while it was the player's fish, shown again as an other fish
        SetVisibleRootCenterFish(true);
    }

    public void CheckPlayerFishSet()
    {
        if (!isPlayerFish)
        {
            SetPlayerFish();
        }
    }

    //--------------------------------------------------------------------------
    // Overlap
    //--------------------------------------------------------------------------

    private void OnTriggerEnter2D(Collider2D other)
    {
        Ctr_Fish t_otherFish = other.GetComponent<Ctr_Fish>();

        if (isPlayerFish)
        {
            if (t_otherFish != null)
            {
                if (!t_otherFish.isPlayerFish)
                {
                    InGameMgr.Instance.OverlapFish(this);
                }
                return;
            }

            Ctr_Coin t_coin = other.GetComponent<Ctr_Coin>();

            if (t_coin != null)
            {
                InGameMgr.Instance.OverlapCoin(t_coin);
            }
            else if (other.name.StartsWith("Fever"))
            {
                InGameMgr.Instance.OverlapFever();
            }
        }
        else if (t_otherFish != null && t_otherFish.isPlayerFish)
        {
            // touched by the player's fish
            InGameMgr.Instance.OverlapFish(this);
        }
    }
}
