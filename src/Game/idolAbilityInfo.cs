/*
 * Extends BoyDataInfo with integer fields for ability values, ranks and rank changes. All of them
 * start at zero. No logic here sets or derives them, so they hold only what callers assign.
 */
using UnityEngine;

namespace Game
{
    public class idolAbilityInfo : BoyDataInfo
    {
    	//屬性
    	public int Vital = 0;
    	public int Fashion = 0;
    	public int Action = 0;
    	public int Beauty = 0;
    	/// <summary>
    	/// TotalValue is its own field and is not computed from the four values above.
    	/// </summary>
    	public int TotalValue = 0;
    	//排名&票數
    	public int tRank = 0;
    	public int tLose = 0;
    	public int bRank = 0;
    	public int bLose = 0;
    	public int fRank = 0;
    	public int fLose = 0;
    	public int vRank = 0;
    	public int vLose = 0;
    	public int aRank = 0;
    	public int aLose = 0;
    	//當日總榜
    	public int TotalRankVital = 0;
    	public int TotalRankFashion = 0;
    	public int TotalRankAction = 0;
    	public int TotalRankBeauty = 0;
    	public int TotalRankTotalValue = 0;
    	/// <summary>
    	/// These mirror the rank and lose fields above, with the TotalRank prefix.
    	/// </summary>
    	public int TotalRanktRank = 0;
    	public int TotalRanktLose = 0;
    	public int TotalRankbRank = 0;
    	public int TotalRankbLose = 0;
    	public int TotalRankfRank = 0;
    	public int TotalRankfLose = 0;
    	public int TotalRankvRank = 0;
    	public int TotalRankvLose = 0;
    	public int TotalRankaRank = 0;
    	public int TotalRankaLose = 0;
    	//排名變動
    	public int RankChangVital = 0;
    	public int RankChangFashion = 0;
    	public int RankChangAction = 0;
    	public int RankChangBeauty = 0;
    	public int RankChangTotalValue = 0;
    	
    	/// <summary>
    	/// These mirror the rank-change fields above for the TotalRank group.
    	/// </summary>
    	public int RankChangTotalRankVital = 0;
    	public int RankChangTotalRankFashion = 0;
    	public int RankChangTotalRankAction = 0;
    	public int RankChangTotalRankBeauty = 0;
    	public int RankChangTotalRankTotalValue = 0;
    }
}
