using UnityEngine;

public class Ctr_Coin : MonoBehaviour
{
    //--------------------------------------------------------------------------
    // Animation
    //--------------------------------------------------------------------------

    public void SetAnimation_Idle()
    {
        gameObject.SetActive(true);

        Animator t_ani = GetComponent<Animator>();
        if (t_ani != null)
        {
            t_ani.Play("coin_idle");
        }
    }

    // hidden once the get animation has played, InGameMgr takes it back to the coin pool
    public void SetAnimation_Get()
    {
        Animator t_ani = GetComponent<Animator>();
        if (t_ani != null)
        {
            t_ani.Play("coin_get");
        }

        Invoke("Hide", 0.5f);
    }

    void Hide()
    {
        gameObject.SetActive(false);
    }
}
