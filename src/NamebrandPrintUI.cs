/*
 * Runs a prize wheel. Open shows the panel and starts StartRun, which draws a prize and sets the
 * step count; moveTag then walks SelectTag around the board nodes, slowing down as it goes, and
 * PrintReward grants the result. The draw fills mWinItemID, mWinItemCount and mWinIndex, and the
 * walk and the reward read them. Start must load the prize table and allCount before a walk runs.
 */
using UnityEngine;
using System.Collections;

public class NamebrandPrintUI : MonoBehaviour {
    //根节点
    public Transform[] NameBrandList;
    //根节点对应名牌ID
    public int[] NameBrandIDList;
    //偏移节点
    public Transform SelectTag;
    //停止时间，筛子的最大时间间隔
    public float mSleepTime;
    //定时曲线
    public AnimationCurve mSleepTimeCuve;
    //关闭控件
    public GameObject mCloseBtn;
    //奖励控件
    public GameObject mRewardTip;
    //显示奖励
    public UISprite RewardNameTag;
    public UILabel  RewardNameTagCount;
    public UILabel  RewardNameInfo;

    //当前步数
    private int mTempIndex;
    //一共跑多少
    private int mAllStep;
    //获奖的ID
    private int mWinItemID;
    //获奖的物品个数
    private int mWinItemCount;
    /// <summary>
    /// 获奖的索引
    /// </summary>
    private int mWinIndex = -1;
    /// <summary>
    /// Number of board nodes, set in Start. The walk uses it as a modulus so that it wraps around
    /// the board.
    /// </summary>
    private int allCount;

    /// <summary>
    /// Prize table whose items carry inclusive probability ranges. A roll from 1 to 10000 is
    /// matched against those ranges.
    /// </summary>
    private PrizeConfigData prizeConfigData;
	// Use this for initialization
	void Start () 
    {
        UIEventListener.Get(mCloseBtn).onClick += OnCloseBtn;
        int _prizeId = 6014;
        prizeConfigData = PrizeDataMgr.Instance.GetPrizeDataById(_prizeId);

        allCount = NameBrandList.Length;

        mRewardTip.SetActive(false);
        
	}

    public void Open() 
    {
        this.gameObject.SetActive(true);
        mRewardTip.SetActive(false);
        StartCoroutine(StartRun());
    }

    IEnumerator StartRun() 
    {
        yield return new WaitForSeconds(0.1f);
        calculateRandomItemId();

        mTempIndex = 0;
        // Random.Range excludes its upper bound for ints, so the wheel runs 2 to 4 full laps. With
        // 8 nodes, 3 laps and a win index of 5, that gives 29 steps, and 29 % 8 = 5, so the tag
        // stops on the winning node.
        mAllStep = Random.Range(2, 5)* allCount + mWinIndex;
        StartCoroutine(moveTag());
    }

    IEnumerator moveTag() 
    {
        mTempIndex = 0;        
        int indxName = 0;
        while (mTempIndex < mAllStep)
        {
            mTempIndex++;
            // Step 1 lands on node 1, so node 0 is reached only at the end of a full lap.
            indxName = mTempIndex % allCount;
            
            SelectTag.localPosition = NameBrandList[indxName].localPosition;
            SelectTag.localRotation = NameBrandList[indxName].localRotation;
            // The curve is sampled at the walk's progress, so the delay eases toward the stop.
            float sleepTimer = mSleepTime * mSleepTimeCuve.Evaluate((float)mTempIndex / mAllStep);
            // The curve can return zero or a negative value; the floor keeps a short wait on every
            // step.
            if (sleepTimer <= 0)
            {
                sleepTimer = 0.01f;
            }
            yield return new WaitForSeconds(sleepTimer);
        }
        // Hiding and reshowing the tag makes it blink once on the final node.
        SelectTag.gameObject.SetActive(false);
        yield return new WaitForSeconds(0.3f);
        SelectTag.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.5F);
        PrintReward();
    }

    bool calculateRandomItemId()
    {
        mWinIndex = -1;
        // The first item whose range contains the roll wins. If no range matches, mWinItemID and
        // mWinItemCount keep their earlier values.
        int rand = Random.Range(1, 10001);
        foreach (PrizeItem item in prizeConfigData.nPrizeItem)
        {
            if (item.nProbabilityMin <= rand && rand <= item.nProbabilityMax)
            {

                mWinItemID = item.nGoodsID;
                
                mWinItemCount = item.nGoodsNum;
                break;
            }
        }

        //确定奖励的图片位置
        for (int i = 0; i < NameBrandIDList.Length; i++)
        {
            // The first node with a matching ID becomes the win index; otherwise it stays -1.
            if (NameBrandIDList[i] == mWinItemID)
            {
                mWinIndex = i;
                break;
            }
        }
        if (mWinIndex != -1)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    //打印奖励
    void PrintReward() 
    {
        //判断是否存在，存在就奖励
        // 不存在就奖励碎片
        mRewardTip.SetActive(true);

        
        CharacterNameTagConfigData tagItem = null;
        // If the ID is missing, tagItem stays null and the next line throws.
        LoadConfigMgr.Instance.mCharacterNameTagConfigData.TryGetValue(mWinItemID, out  tagItem);
        RewardNameTag.spriteName = tagItem.strIcon;
        RewardNameTagCount.text = "X" + mWinItemCount;
        int cid = tagItem.nCharacterId;
        
        
        CharacterStats p = GameProfile.SharedInstance.GetActiveCharacterForID(cid);
        // If the character is already unlocked, the tags are turned into coins at 100 each, so 3
        // tags give 300 coins.
        if (p != null && p.unlocked)
        {
            int money = mWinItemCount * 100;
            RewardNameInfo.gameObject.SetActive(true);
            RewardNameInfo.text = "(已兑换成" + money + "个金币)";
            GameProfile.SharedInstance.Player.AddGameMoney(eItemType.ItemType_Coin, money, string.Empty, string.Empty);
            WndCharacterSelectUIMgr.Instance.UpdataCharMoney();
            GameProfile.SharedInstance.Serialize();

        }
        else {
            RewardNameInfo.gameObject.SetActive(false);
            // If the character is still locked, the tags are stored on the profile under the prize
            // ID.
            GameProfile.SharedInstance.AddCharacterNameTag(mWinItemID, mWinItemCount);
        }

        
        
    }

    void OnCloseBtn(GameObject go)
    {
        // The reward tip appears only in PrintReward, so closing is ignored while the wheel is
        // still spinning.
        if (!this.mRewardTip.gameObject.activeSelf)
        {
            return;
        }
        mWinItemID = -1;
        mAllStep = 0;
        this.gameObject.SetActive(false);
    }


}
