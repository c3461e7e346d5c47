using UnityEngine;

// 游戏的标签清单
public class TagName : MonoBehaviour 
{
	// 道具物体
	public const string _Prop = "Prop";
    // UI 物体
    public const string _UI = "UI";
    // 锚点
    public const string _Stop = "Stop";
    // 列车
    public const string _Train = "Train";
    // 左轮
    public const string _LeftWheel = "LeftWheel";
    // 右轮
    public const string _RightWheel = "RightWheel";
    // 陆地
    public const string _Land = "Land";
    // 雪球
    public const string _SnowBall = "SnowBall";
    // 星星
    public const string _Star = "Star";
    // 平台
    public const string _Platform = "Platform";
    // 恐龙
    public const string _Dino = "Dino";
    // 备用轮胎
    public const string _Seat = "Seat";
    // 游览车
    public const string _Bus = "Bus";
    // 流星掉落后被水挡住的物体
    public const string _ShootStarStop = "ShootStarStop";
	// 障碍物
	public const string _Obs = "Obs";
}
