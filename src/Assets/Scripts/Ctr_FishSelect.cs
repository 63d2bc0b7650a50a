/*
 * Runs a horizontal carousel for picking a fish. The items are the children of the scroll content,
 * placed in 400-unit steps, with padding so the first and last item can sit at the centre. Start
 * collects the items and sets the padding, then InitView moves to the stored choice. Update
 * watches the ScrollRect velocity and the touch state, enlarges the item nearest Trans_Center, and
 * snaps to it once a fling slows. ActiveBtns picks which action shows for the centred item, and
 * BtnClicked applies it to the shared user data in InGameMgr, then hides this object.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

public class Ctr_FishSelect : MonoBehaviour
{
    /// <summary> 물고기 가로 스크롤 </summary>
    [SerializeField]
    private ScrollRect Scroll_Fish;

    /// <summary> 물고기 가로 스크롤 레이아웃 </summary>
    [SerializeField]
    private HorizontalLayoutGroup ScrollHorizontalLayout;

    /// <summary> 물고기 가로 스크롤 센터 </summary>
    [SerializeField]
    private Transform Trans_Center;

    /// <summary> 물고기 선택됨 UI </summary>
    [SerializeField]
    private GameObject Obj_Selected;

    /// <summary> 선택하기 버튼 </summary>
    [SerializeField]
    private Button btn_select;

    /// <summary> 잠금 버튼 </summary>
    [SerializeField]
    private Button btn_lock;

    /// <summary> 광고로 얻기 버튼 </summary>
    [SerializeField]
    private Button btn_buyAds;

    /// <summary> 코인으로 얻기 버튼 </summary>
    [SerializeField]
    private Button btn_buyCoin;


    /// <summary> 물고기 스크롤 아이템 리스트 </summary>
    private List<ScrollItem_fish> List_fishScrollItem = new List<ScrollItem_fish>();

    /// <summary> 스타트 되었는지 </summary>
    private bool isStart;

    /// <summary> 스크롤이 움직이는지 </summary>
    private bool isScroll;

    /// <summary> 터치 중인지 </summary>
    private bool isTouch;

    /// <summary> 스크롤 뷰 전체 가로 길이 </summary>
    float scrollWidth = 720f;



    /// <summary>
    /// OnEnable runs before Start on the first activation, so isStart keeps InitView from reading
    /// an empty list then; later re-enables reset the view to the stored fish.
    /// </summary>
    private void OnEnable()
    {
        if(isStart)
            InitView();
    }

    void Start()
    {
        List_fishScrollItem.Clear();

        for (int i = 0; i < Scroll_Fish.content.childCount; i++)
        {
            List_fishScrollItem.Add(Scroll_Fish.content.GetChild(i).GetComponent<ScrollItem_fish>());
        }

        // The padding centres a 400-unit slot in the view; for a width of 720 this gives (720 -
        // 400) * 0.5 = 160 on each side.
        scrollWidth = Scroll_Fish.GetComponent<RectTransform>().rect.width;
        int offSet = (int)((scrollWidth - 400f) * 0.5f);
        ScrollHorizontalLayout.padding.right = offSet;
        ScrollHorizontalLayout.padding.left = offSet;

        isStart = true;
        InitView();
    }


    private void InitView()
    {
        // If no item matches SelectFish, nowId stays 0 and every item is drawn at 0.7 scale.
        int nowId = 0;

        for (int i = 0; i < List_fishScrollItem.Count; i++)
        {
            if (List_fishScrollItem[i].FishID.Equals(InGameMgr.Instance.UserGameData.SelectFish))
            {
                nowId = i;
                List_fishScrollItem[i].transform.localScale = Vector3.one;
            }
            else
            {
                List_fishScrollItem[i].transform.localScale = Vector3.one * 0.7f;
            }
        }

        // "RANDOM" puts the content at x = 0, the first item's position.
        if (InGameMgr.Instance.UserGameData.SelectFish.Equals("RANDOM"))
            Scroll_Fish.content.anchoredPosition = new Vector2(0, Scroll_Fish.content.anchoredPosition.y);
        else
            Scroll_Fish.content.anchoredPosition = new Vector2(400 * -nowId, Scroll_Fish.content.anchoredPosition.y);

        // The centred item is the stored choice, so only the selected marker is shown.
        btn_lock.gameObject.SetActive(false);
        btn_select.gameObject.SetActive(false);
        btn_buyAds.gameObject.SetActive(false);
        btn_buyCoin.gameObject.SetActive(false);
        Obj_Selected.SetActive(true);
    }



    /// <summary>
    /// 현재 고른 물고기 idx 반환
    /// </summary>
    /// <returns></returns>
    public int GetIndex_NowFish()
    {
        // The closest child to the centre marker is found by a linear scan over world positions.
        // Because the test is strictly less, a tie keeps the lower index. At least one child must
        // exist.
        float dist = Vector3.Distance(Trans_Center.position, Scroll_Fish.content.GetChild(0).position);
        int nowIdx = 0;

        for (int i = 1; i < Scroll_Fish.content.childCount; i++)
        {
            if (Vector3.Distance(Trans_Center.position, Scroll_Fish.content.GetChild(i).position) < dist)
            {
                nowIdx = i;
                dist = Vector3.Distance(Trans_Center.position, Scroll_Fish.content.GetChild(i).position);
            }
        }

        return nowIdx;
    }


    // Update is called once per frame
    void Update()
    {
        // The left mouse button, or the primary touch, sets isTouch, and snapping waits until it
        // is released.
        if (Input.GetMouseButtonDown(0))
        {
            isTouch = true;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            isTouch = false;
        }

        //스크롤 사이즈 조절
        if (isScroll)
        {
            // While scrolling, this runs every frame. The centred child goes to full size and the
            // rest to 0.7. List_fishScrollItem is indexed by child position, so it must match the
            // child order captured in Start.
            int nowIdx = GetIndex_NowFish();

            for (int i = 0; i < Scroll_Fish.content.childCount; i++)
            {
                if (i == nowIdx)
                {
                    if (Scroll_Fish.content.GetChild(i).localScale != Vector3.one)
                        Scroll_Fish.content.GetChild(i).localScale = Vector3.one;
                }
                else
                {
                    List_fishScrollItem[i].transform.localScale = Vector3.one * 0.7f;
                }

            }

            //버튼 조절
            ActiveBtns(nowIdx);
        }

        //스크롤 시작 확인
        if (!isScroll && Scroll_Fish.velocity.x != 0)
        {
            isScroll = true;
        }
        //스크롤 끝 조건 1 : 달렸는데 터치 때고 스크롤 멈추면
        else if (!isTouch && isScroll)
        {
            //양쪽 끝부분 예외 조건 처리
            //앞 쪽 끝 가야하면
            if (Scroll_Fish.content.anchoredPosition.x >= -1)
            {
                //역주행하여 끝 가면
                if (Scroll_Fish.velocity.x > 0)
                {
                    isScroll = false;
                    Scroll_Fish.velocity = Vector2.zero;
                    Scroll_Fish.content.anchoredPosition = new Vector2(0, Scroll_Fish.content.anchoredPosition.y);

                    ActiveBtns(GetIndex_NowFish());
                    return;
                }
            }

            //뒷 쪽 끝 가야하면
            if (Scroll_Fish.content.anchoredPosition.x <= -Scroll_Fish.content.sizeDelta.x + scrollWidth)
            {
                //역주행하여 끝 가면
                if (Scroll_Fish.velocity.x < 0)
                {
                    isScroll = false;
                    Scroll_Fish.velocity = Vector2.zero;
                    Scroll_Fish.content.anchoredPosition = new Vector2(-Scroll_Fish.content.sizeDelta.x + scrollWidth, Scroll_Fish.content.anchoredPosition.y);
                    ActiveBtns(GetIndex_NowFish());
                    return;
                }
            }

            // Once the speed is under 300 either way, the nearest item is picked. A 0.2 second
            // tween then brings it to 400 * -index, so index 2 lands at -800.
            if (Scroll_Fish.velocity.x < 300 && Scroll_Fish.velocity.x > -300)
            {
                isScroll = false;
                Scroll_Fish.velocity = Vector2.zero;
                int nowIdx = GetIndex_NowFish();

                ActiveBtns(nowIdx);

                //원하는 위치로 시간안에 이동하도록 수정
                Scroll_Fish.content.DOAnchorPosX(400 * -nowIdx, 0.2f);
            }
        }
    }

    /// <summary>
    /// 고른 인덱스에 따른 버튼 상태 조절
    /// </summary>
    /// <param name="_nowFishIdx"></param>
    private void ActiveBtns(int _nowFishIdx)
    {
        // Everything is hidden first, so each call shows just one control.
        btn_lock.gameObject.SetActive(false);
        Obj_Selected.SetActive(false);
        btn_select.gameObject.SetActive(false);
        btn_buyAds.gameObject.SetActive(false);
        btn_buyCoin.gameObject.SetActive(false);

        //잠겼으면
        if (List_fishScrollItem[_nowFishIdx].Obj_LockFish.activeSelf)
        {
            //잠겼는데 광고보고 얻는 물고기면 
            if (List_fishScrollItem[_nowFishIdx].FishID.Equals("F020"))
            {
                btn_buyAds.gameObject.SetActive(true);
            }
            //잠겼는데 코인으로 얻는 물고기면
            else if (List_fishScrollItem[_nowFishIdx].FishID.StartsWith("F15"))
            {
                btn_buyCoin.gameObject.SetActive(true);

                //코인이 5천보다 적으면
                if (InGameMgr.Instance.UserGameData.UserCoin.Number < 5000)
                    btn_buyCoin.interactable = false;
                else
                    btn_buyCoin.interactable = true;

            }
            //잠겼는데 그외 나머지면
            else
            {
                btn_lock.gameObject.SetActive(true);
            }
        }
        //잠기지 않았는데 선택되어있으면
        else if (List_fishScrollItem[_nowFishIdx].FishID.Equals(InGameMgr.Instance.UserGameData.SelectFish))
        {
            Obj_Selected.SetActive(true);
        }
        //잠기지 않았는데 그외 나머지면
        else
        {
            btn_select.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 버튼 눌림 이벤트
    /// </summary>
    /// <param name="_btn"></param>
    public void BtnClicked(Button _btn)
    {
        InGameMgr.Instance.PlayClickSound();

        if (_btn.Equals(btn_select))
        {
            // The ID of the centred item becomes the selection and is logged. The panel then
            // closes.
            InGameMgr.Instance.UserGameData.SelectFish = List_fishScrollItem[GetIndex_NowFish()].FishID;

            TORREREN_Helper.Instance.FA_LogEvent("Select_PlayFish", "FishID", InGameMgr.Instance.UserGameData.SelectFish);

            this.gameObject.SetActive(false);
        }
        else if (_btn.Equals(btn_buyAds))
        {
            if (TORREREN_Helper.Instance.isVideoAdsAble)
            {
                // The loading panel is hidden in the callback whether or not the ad finished. Only
                // a finished ad grants the fish and closes the panel.
                InGameMgr.Instance.Obj_PanLaoding.SetActive(true);

                TORREREN_Helper.Instance.ShowRewardedAds((bool _complete) =>
                {
                    InGameMgr.Instance.Obj_PanLaoding.SetActive(false);

                    if (_complete)
                    {
                        Check_BuyFishAds(true);
                        this.gameObject.SetActive(false);
                    }
                });
            }
        }
        else if (_btn.Equals(btn_buyCoin))
        {
            // Coins are checked again at click time before 5000 is taken. The centred fish is then
            // granted.
            if (InGameMgr.Instance.UserGameData.UserCoin.Number >= 5000)
            {
                InGameMgr.Instance.UserGameData.UserCoin.Number -= 5000;
                InGameMgr.Instance.Gacha_GetFish(List_fishScrollItem[GetIndex_NowFish()].FishID);
                this.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 물고기 얻기 - 광고시청 버튼 클릭시 동작
    /// </summary>
    /// <param name="_adsComplete"></param>
    public void Check_BuyFishAds(bool _adsComplete)
    {
        // Grants "F020", the fish that ActiveBtns marks as unlockable by ad.
        InGameMgr.Instance.Gacha_GetFish("F020");
    }
}
