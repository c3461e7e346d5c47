// Stands in for NGUI's UI2DSpriteAnimation (written from the game's calls and NGUI's documented
// behaviour, not NGUI's code): while enabled, cycles the SpriteRenderer's sprite through frames.
using UnityEngine;

public class UI2DSpriteAnimation : MonoBehaviour
{
    public int framesPerSecond = 30;
    public Sprite[] frames;
    float m_Time;

    void Update()
    {
        SpriteRenderer sr = GetComponent<SpriteRenderer>();
        if (frames == null || frames.Length == 0 || framesPerSecond <= 0 || sr == null) return;
        m_Time += Time.deltaTime;
        sr.sprite = frames[(int)(m_Time * framesPerSecond) % frames.Length];
    }
}
