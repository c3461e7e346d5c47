/*
 * Plays a victory sequence, then returns to the title level. At 0.6 s the ribbon animation is
 * enabled. At 1 s the player's Spine animation starts, its end time is read, and a voice line
 * chosen by _ID is scheduled. When that animation ends, IE_PlayStar pops each star in turn, and 4
 * s after the end the title level loads.
 */
using UnityEngine;
using System.Collections;
using Spine.Unity;
public class VictoryInterface : MonoBehaviour
{
    /// <summary>
    /// Selects the voice delay and clip set in PlayDinoAudio. Values outside 1–6 play no voice.
    /// </summary>
    public int _ID;

    public SkeletonAnimation _PlayerSke;
    public string _PlayerSkeAniName= string.Empty;
    public UI2DSpriteAnimation _CaiDaiAni;
    public GameObject[] _Stars;
    public GameObject[] _SmallStars;

    float m_AniTime;

    // Use this for initialization
    void Start()
    {
        App.MgrTool.YieldMethod(0.6f, () =>
        {
            _CaiDaiAni.enabled = true;
        });

        App.MgrTool.YieldMethod(1, () =>
         {
             _PlayerSke.state.SetAnimation(0, _PlayerSkeAniName, false);
             // animationEnd is the clip's end time in seconds. It is the delay for the star
             // sequence and, plus 4, for the title load.
             m_AniTime = _PlayerSke.state.SetAnimation(0, _PlayerSkeAniName, false).animationEnd;
             PlayDinoAudio();

             App.MgrTool.YieldMethod(m_AniTime, () =>
             {
                 StartCoroutine(IE_PlayStar());
             });

             // With a 2 s animation, the title loads 1 + 2 + 4 = 7 s after Start.
             App.MgrTool.YieldMethod(4f + m_AniTime, () =>
             {
                 App.MgrLevel.Load("title", 0.0f, LoadType.LoadingCacheStreamFadeAsync);
             });
         });
    }

    /// <summary>
    /// Each star takes 0.6 s: a 0.5 s scale tween, then its small stars show for 0.1 s. _SmallStars
    /// needs at least as many entries as _Stars.
    /// </summary>
    IEnumerator IE_PlayStar()
    {
        for (int i = 0; i < _Stars.Length; i++)
        {
            App.MgrAudio.MultPlay("coin_magic");
            TweenScale.Begin( _Stars[i], 0.5f, Vector3.one);
            yield return new WaitForSeconds(0.5f);
            _SmallStars[i].SetActive(true);
            yield return new WaitForSeconds(0.1f);
            _SmallStars[i].SetActive(false);
        }
    }
    private void PlayDinoAudio()
    {
        // ID 3 uses its own clip set after 1.5 s. The other IDs share one set, with delays from
        // 0.2 to 1.2 s.
        if (_ID == 1)
        {
            App.MgrTool.YieldMethod(0.2f, () =>
             {
                 App.MgrAudio.RandomPlay(new string[] { "m_aha_2", "m_aha_5", "m_aha_6" });
             });
        }
        else if (_ID == 2)
        {
            App.MgrTool.YieldMethod(1f, () =>
            {
                App.MgrAudio.RandomPlay(new string[] { "m_aha_2", "m_aha_5", "m_aha_6" });
            });
        }
        else if (_ID == 3)
        {
            App.MgrTool.YieldMethod(1.5f, () =>
            {
                App.MgrAudio.RandomPlay(new string[] { "aqie_3", "aqie_5", "aqie_6", "aqie_7", "aqie_8" });
            });
        }
        else if (_ID == 4)
        {
            App.MgrTool.YieldMethod(0.6f, () =>
            {
                App.MgrAudio.RandomPlay(new string[] { "m_aha_2", "m_aha_5", "m_aha_6" });
            });
        }
        else if (_ID == 5)
        {
            App.MgrTool.YieldMethod(1f, () =>
            {
                App.MgrAudio.RandomPlay(new string[] { "m_aha_2", "m_aha_5", "m_aha_6" });
            });
        }
        else if (_ID == 6)
        {
            App.MgrTool.YieldMethod(1.2f, () =>
            {
                App.MgrAudio.RandomPlay(new string[] { "m_aha_2", "m_aha_5", "m_aha_6" });
            });
        }
    }
}
